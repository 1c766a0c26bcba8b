using EvneVex.Utility;
using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The Repeated Capability tag base class.
    /// </summary>
    /// <seealso cref="InstrumentCommandRepCapNameTag"/>
    /// <seealso cref="InstrumentCommandRepCapIndexTag"/>
    public abstract class InstrumentCommandRepCapTag : InstrumentCommandOrResponseToken,
        IEquatable<InstrumentCommandRepCapTag>
    {
        #region Private Data

        private string repCapName;

        #endregion

        #region Methods

        /// <summary>
        /// Returns the text of this tag with the repeated capability name set to
        /// <paramref name="repCapName"/>.
        /// </summary>
        /// <param name="repCapName">The repeated capability name to inject into this
        /// tag.</param>
        /// <returns>The text of this tag with the injected repeated capability name.</returns>
        public abstract string GetTextWithRepCapName(string repCapName);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentCommandRepCapTag"/>
        /// class.
        /// </summary>
        protected InstrumentCommandRepCapTag()
        {
            // Starts as empty, not null, so the tag text can test for a missing name with
            // IsNullOrEmpty.
            RepCapName = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The repeated capability name, e.g. "Channel" in "Channel&lt;n>.Command".
        /// </summary>
        public string RepCapName
        {
            get { return repCapName; }
            // The setter accepts null, and the tag text treats null the same as empty.
            set { repCapName = value; }
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override string ToString()
        {
            // The base text comes from Text with all white space removed, so spacing inside a tag
            // never changes its text.
            return StringUtility.RemoveWhiteSpace(Text);
        }

        /// <summary>
        /// Returns a value indicating whether two
        /// <see cref="InstrumentCommandRepCapTag"/> are considered equivalent.
        /// </summary>
        /// <param name="other">The other token to compare to.</param>
        /// <returns><b>true</b> if they are equivalent; <b>false</b> otherwise.</returns>
        public bool Equals(InstrumentCommandRepCapTag other)
        {
            // Throws NullReferenceException if other is null; only the name is compared here, and
            // subclasses add their own fields on top.
            return RepCapName == other.RepCapName;
        }
        #endregion
    }
}

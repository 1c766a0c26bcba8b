using System;
using System.Text;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The Repeated Capability Index tag type. A Repeated Capability Index tag has text
    /// such as "Trigger&lt;n>".
    /// </summary>
    public class InstrumentCommandRepCapIndexTag : InstrumentCommandRepCapTag,
        IEquatable<InstrumentCommandRepCapIndexTag>
    {
        #region Private Data

        private string fullModifier;
        private int offset;

        #endregion

        #region Constructors

        internal InstrumentCommandRepCapIndexTag()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// The modifier (including operator) string.
        /// </summary>
        public string FullModifier
        {
            get { return fullModifier; }
            internal set { fullModifier = value; }
        }

        /// <summary>
        /// The modifier offset (e.g. "+1" in "&lt;n+1>").
        /// </summary>
        public int Offset
        {
            get { return offset; }
            internal set { offset = value; }
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override string GetTextWithRepCapName(string repCapName)
        {
            if (repCapName == null)
            {
                throw new ArgumentNullException("repCapName");
            }

            // The tag's own name is swapped in only while ToString runs and then put back, so the
            // tag is left unchanged afterwards; this is not safe if other threads read the same
            // tag at the same time.
            string originalRepCapName = RepCapName;
            RepCapName = repCapName;
            string result = ToString();
            RepCapName = originalRepCapName;
            return result;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // open brace
            sb.Append('{');

            // RepCap name
            if (!string.IsNullOrEmpty(RepCapName))
            {
                sb.Append(RepCapName);
                sb.Append('.');
            }

            // index
            sb.Append("Index");
            // FullModifier is appended as stored, operator included, so a modifier of "+1" gives
            // "{Channel.Index+1}", and a null or empty modifier gives "{Channel.Index}".
            sb.Append(FullModifier);

            // close brace
            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Returns a value indicating whether two
        /// <see cref="InstrumentCommandRepCapIndexTag"/> are considered equivalent.
        /// </summary>
        /// <param name="other">The other token to compare to.</param>
        /// <returns><b>true</b> if they are equivalent; <b>false</b> otherwise.</returns>
        public bool Equals(InstrumentCommandRepCapIndexTag other)
        {
            // Offset is not compared, so two tags that differ only in Offset count as equal when
            // their FullModifier text matches.
            return base.Equals(other) &&
                FullModifier == other.FullModifier;
        }

        /// <inheritdoc/>
        public override bool Equals(InstrumentCommandOrResponseToken other)
        {
            // A token of a different type is never equal to an index tag.
            InstrumentCommandRepCapIndexTag indexTag = other as InstrumentCommandRepCapIndexTag;
            return indexTag != null && Equals(indexTag);
        }

        #endregion
    }
}

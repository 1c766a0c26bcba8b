using System;
using System.Text;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The Repeated Capability Name tag type. A Repeated Capability Name tag has text
    /// such as "Channel&lt;n>".
    /// </summary>
    public class InstrumentCommandRepCapNameTag : InstrumentCommandRepCapTag,
        IEquatable<InstrumentCommandRepCapNameTag>
    {
        #region Constructors

        internal InstrumentCommandRepCapNameTag() { }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override string GetTextWithRepCapName(string repCapName)
        {
            if (repCapName == null)
            {
                throw new ArgumentNullException("repCapName");
            }

            StringBuilder sb = new StringBuilder();

            // open brace
            sb.Append('{');

            // RepCap name
            if (!string.IsNullOrEmpty(repCapName))
            {
                sb.Append(repCapName);
                sb.Append('.');
            }

            // name
            sb.Append("Name");

            // close brace
            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Determines whether the specified <see cref="InstrumentCommandRepCapNameTag"/>
        /// is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="InstrumentCommandRepCapNameTag"/> to compare
        /// with this instance.</param>
        /// <returns><b>true</b> if the specified <see cref="InstrumentCommandRepCapNameTag"/>
        /// is equal to this instance; otherwise, <b>false</b>.</returns>
        public bool Equals(InstrumentCommandRepCapNameTag other)
        {
            // A name tag has no state of its own, so equality depends only on RepCapName.
            return base.Equals(other);
        }

        /// <inheritdoc/>
        public override bool Equals(InstrumentCommandOrResponseToken other)
        {
            // A token of some other type is never equal to a name tag.
            return (other == null || other is InstrumentCommandRepCapNameTag)
                && Equals((InstrumentCommandRepCapNameTag)other);
        }

        #endregion
    }
}

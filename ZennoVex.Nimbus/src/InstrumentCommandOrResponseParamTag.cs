using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EvneVex.Utility;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Interface for types that represent a parameter tag specifier embedded within instrument commands or responses.
    /// </summary>
    public abstract class InstrumentCommandOrResponseParamTag : InstrumentCommandOrResponseToken, IEquatable<InstrumentCommandOrResponseParamTag>
    {
        #region Accessors/Mutators

        /// <summary>
        /// Gets the name of the tag parameter.
        /// </summary>
        public string ParamName
        {
            // Whitespace around the captured name is ignored, so a name with spaces around it
            // compares equal to the same name without them.
            get { return ParamNameCapture.Value.Trim(); }
        }

        /// <summary>
        /// Gets the match on the parameter name.
        /// </summary>
        public Capture ParamNameCapture
        {
            get { return paramNameCapture; }
            internal set { paramNameCapture = value; }
        }

        /// <summary>
        /// Gets the tag parameter format that is embedded within the command or response.
        /// </summary>
        public FormatStringToken Format
        {
            get { return format; }
            internal set { format = value; }
        }

        /// <summary>
        /// Gets the match on the parameter format.
        /// </summary>
        public Capture FormatCapture
        {
            get { return formatCapture; }
            internal set { formatCapture = value; }
        }

        /// <summary>
        /// Gets a flag indicating whether this is a value parameter tag.
        /// </summary>
        public bool IsValueParamTag
        {
            // Compares the trimmed name to a fixed name, so surrounding spaces in the tag do not
            // change the result.
            get { return ParamName == StringDecoder.Decode("ᓟᓊᓕᓞᓎ"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets a string representation of the current instrument command or response parameter tag
        /// with new parameter name.
        /// </summary>
        /// <param name="paramName">The new parameter name.</param>
        /// <returns>A string representation of the current instrument command or response parameter tag.</returns>
        public string GetTextWithParameterName(string paramName)
        {
            if (paramName == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓊᓖᒷᓊᓖᓎ"));
            }

            // Initial capacity only; the builder grows as needed for the braces and format.
            StringBuilder text = new StringBuilder(2 * paramName.Length);
            text.Append('{');
            text.Append(paramName);
            // The format is written back as captured, untrimmed, so the result keeps the original
            // spacing; with no format the text is just the name in braces.
            if (FormatCapture != null)
            {
                text.Append(':');
                text.Append(FormatCapture.Value);
            }

            text.Append('}');

            return text.ToString();
        }

        /// <summary>
        /// Compares this parameter tag's formatting to another.
        /// </summary>
        /// <param name="other">The parameter tag to compare to.</param>
        /// <returns>
        /// A value indicating whether this tag has the same formatting as the one specified by <paramref name="other"/>.
        /// </returns>
        public bool HasSameFormat(InstrumentCommandOrResponseParamTag other)
        {
            // Two tags with no format match; a tag with a format never matches one without.
            // Formats are compared with all whitespace removed, so differences in spacing alone do
            // not count. The other tag must not be null.
            if (Format == null)
            {
                return other.Format == null;
            }
            else
            {
                return other.Format != null && Format.Text.RemoveWhiteSpace() == other.Format.Text.RemoveWhiteSpace();
            }
        }

        /// <summary>
        /// Checks if this object represents the same node as another object.
        /// </summary>
        /// <param name="other">The other object to compare to this object.</param>
        /// <returns>
        /// A flag indicating whether the current node represents the same node as <paramref name="other"/>.
        /// </returns>
        public bool Equals(InstrumentCommandOrResponseParamTag other)
        {
            // Equality is by trimmed name plus format ignoring whitespace, not by position in the
            // command.
            return ParamName == other.ParamName && HasSameFormat(other);
        }

        /// <summary>
        /// Checks if this object represents the same node as another object.
        /// </summary>
        /// <param name="other">The other object to compare to this object.</param>
        /// <returns>
        /// A flag indicating whether the current node represents the same node as <paramref name="other"/>.
        /// </returns>
        public override bool Equals(InstrumentCommandOrResponseToken other)
        {
            // A token of some other type is never equal to a parameter tag.
            return (other == null || other is InstrumentCommandOrResponseParamTag)
                && Equals((InstrumentCommandOrResponseParamTag) other);
        }

        /// <summary>
        /// Returns the Visa-formatted text of the token.
        /// </summary>
        /// <returns>The Visa-formatted text of the token.</returns>
        public override string ToString()
        {
            return Text.RemoveWhiteSpace();
        }

        #endregion

        #region Fields/Constants

        //Name of the value parameter tag.
        public const string ValueParamName = "value";

        private Capture paramNameCapture;
        private FormatStringToken format;
        private Capture formatCapture;

        #endregion
    }
}

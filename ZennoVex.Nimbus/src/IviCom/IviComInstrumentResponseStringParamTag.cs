using System;
using System.Globalization;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>Represents a legal value parameter tag or a string parameter tag in
    ///     an instrument response format.</summary>
    public class IviComInstrumentResponseStringParamTag : IviComInstrumentCommandOrResponseStringParamTag {
        #region Fields

        private bool quoted;
        private bool stripQuotes;
        private string charSet;

        #endregion


        #region Constructors

        /// <summary>Constructs an empty instance of the class.</summary>
        public IviComInstrumentResponseStringParamTag()
        {
        }


        /// <summary>Constructs an instance as a copy of the specified one.</summary>
        /// <param name="tag">Tag to copy. Must not be <see langword="null"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> was
        ///     <see langword="null"/>.</exception>
        public IviComInstrumentResponseStringParamTag(IviComInstrumentResponseStringParamTag tag)
                : base(tag) {
            // base(tag) runs before this check, so a null tag may fail in the base constructor
            // before this line is reached.
            if (tag == null) throw new ArgumentNullException("tag");
            // CharSet is copied along with the quoting settings, so a copy prints the same suffix.
            Quoted = tag.Quoted;
            CharSet = tag.CharSet;
            StripQuotes = tag.StripQuotes;
        }
        #endregion


        #region Instance properties

        /// <summary>TRUE if the string parameter is quoted in the instrument
        ///     response.</summary>
        public bool Quoted {
            get { return quoted; }
            set { quoted = value; }
        }

        public bool StripQuotes {
            get { return stripQuotes; }
            set { stripQuotes = value; }
        }

        public string CharSet {
            get { return charSet; }
            set { charSet = value; }
        }
        #endregion

        #region Instance methods

        /// <summary>
        /// Writes the tag back in format-string form. An explicit Format wins. Otherwise the text
        /// is built from the fields in the order width, separator, size, quote, charset. For
        /// example, width 10, comma array of size 4, stripped quotes and no charset give
        /// "{name/10,4QA}".
        /// </summary>
        public override string ToString() {
            string s = "{" + ParamName;
            if (!String.IsNullOrEmpty(Format)) {
                return s + "/" + Format + "}";
            }

            string suffix = string.Empty;
            if (Width > 0) suffix += Width.ToString(CultureInfo.InvariantCulture);
            if (IsArray) {
                // A comma is written bare, any other separator in parentheses, matching what the
                // parser accepts.
                if (ListSeparator == ',') suffix += ListSeparator.ToString();
                else suffix += "(" + ListSeparator.ToString(CultureInfo.InvariantCulture) + ")";
                if (ArraySize > 0) suffix += ArraySize.ToString(CultureInfo.InvariantCulture);
            }
            if (Quoted) {
                if (StripQuotes) suffix += "Q";
                else suffix += "q";
            }
            if (!String.IsNullOrEmpty(CharSet))
                s += "/" + suffix + CharSet + "}";
            else
                s += "/" + suffix + "A}";
            return s;
        }
        #endregion
    }
}

using System.Globalization;
using System;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is the parser for string parameter tags in instrument response.
    /// </summary>
    public class InstrumentResponseStringParamTag : InstrumentCommandOrResponseStringParamTag
    {
        #region Fields (3)

        private bool quoted; // whether the string is quoted
        private bool stripQuotes; // whether to remove quotes before conversion
        private string charSet; // the character set to use for conversion of the parameter tag

        #endregion Fields 

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentResponseStringParamTag"/> class.
        /// </summary>
        public InstrumentResponseStringParamTag()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentResponseStringParamTag"/> class.
        /// </summary>
        /// <param name="tag">The tag to copy.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// The <i>tag</i> parameter is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        public InstrumentResponseStringParamTag(InstrumentResponseStringParamTag tag)
            : base(tag)
        {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            Quoted = tag.Quoted;
            StripQuotes = tag.StripQuotes;
            CharSet = tag.CharSet;
        }

        #endregion Constructors 

        #region Properties (3)

        /// <summary>
        /// Gets or sets a value indicating whether the string is quoted.
        /// </summary>
        /// <value><see langword="true"/> if the string is quoted; <see langword="false"/> otherwise.</value>
        public bool Quoted { get { return quoted; } set { quoted = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether to remove quotes before converting the string to a .NET string value.
        /// </summary>
        /// <value><see langword="true"/> if quotes are to be removed; <see langword="false"/> otherwise.</value>
        public bool StripQuotes { get { return stripQuotes; } set { stripQuotes = value; } }

        /// <summary>
        /// Gets or sets the character set to use for conversion of the parameter.
        /// </summary>
        /// <value>The character set to use for conversion of the parameter.</value>
        public string CharSet { get { return charSet; } set { charSet = value; } }

        #endregion Properties 

        #region Methods (1)

        // Public Methods (1) 

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string s = "{" + ParamName; // begin the tag and append the parameter name

            string formatString = string.Empty;
            if (Width > 0) {
                formatString += Width.ToString(CultureInfo.InvariantCulture);
            }

            if (IsArray) {
                if (ListSeparator == ',') {
                    formatString += ListSeparator;
                } else {
                    // A comma is written bare and any other separator goes in parentheses, which
                    // matches the forms the parser strips back out.
                    formatString += '(' + ListSeparator.ToString(CultureInfo.InvariantCulture) + ')';
                }
                if (ArraySize > 0) {
                    formatString += ArraySize.ToString(CultureInfo.InvariantCulture);
                }
            }

            // Quoted with StripQuotes gives 'Q' and without it gives 'q', matching how the parser
            // sets StripQuotes from the case of that letter.
            if (Quoted) {
                if (StripQuotes) {
                    formatString += 'Q';
                } else {
                    formatString += 'q';
                }
            }

            // The character set goes right before the closing "S}", so a quoted list named Names
            // gives "{Names::,QutfS}" when the CharSet is "utf".
            if (!string.IsNullOrEmpty(CharSet)) {
                s += "::" + formatString + CharSet + "S}";
            } else {
                s += "::" + formatString + "S}";
            }

            return s;
        }

        #endregion Methods 
    }
}

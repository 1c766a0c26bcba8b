using System;
using System.Collections.Generic;
using System.Linq;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus {
    /// <summary>
    /// Interface for types that represent a parameter tag specifier embedded within instrument commands or responses.
    /// </summary>
    /// <typeparam name="TFormatToken">
    /// The type of token used to represents the parameter tag format specification.
    /// </typeparam>
    /// <typeparam name="TParameter">
    /// The type of parameter that can be accessed by the parameter tag.
    /// </typeparam>
    /// <typeparam name="TValueType">
    /// The type that defines all of the <typeparamref name="TParameter"/> kinds.
    /// </typeparam>
    /// <typeparam name="TNumericToken">
    /// The type of format string token that represents numeric formats.
    /// </typeparam>
    /// <typeparam name="TStringToken">
    /// The type of format string token that represents string formats.
    /// </typeparam>
    public abstract class InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken, TStringToken>
        : InstrumentCommandOrResponseParamTag
        where TFormatToken : FormatStringToken
        where TParameter : Entity
        where TValueType : Entity
        where TNumericToken : FormatStringToken
        where TStringToken : FormatStringToken
    {
        #region Accessors/Mutators

        /// <summary>
        /// Gets the tag parameter format that is embedded within the command or response.
        /// </summary>
        public new TFormatToken Format
        {
            // Hides the base property with a typed view; the cast throws if the base format was
            // set to another token type.
            get { return (TFormatToken) base.Format; }
            set { base.Format = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses a format into the appropriate type of format string token.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="message">When this method returns, contains the message or empty string.</param>
        /// <returns>The format string token, or null if the format could not be parsed.</returns>
        public abstract TFormatToken ParseFormat(string format, out string message);

        /// <summary>
        /// Validates the parameter tag against the specified parameters and updates it.
        /// </summary>
        /// <param name="parameters">The parameters to validate against.</param>
        /// <param name="valueType">The value type of the value parameter.</param>
        /// <param name="defaultIntegerFormat">The default format to use for integers.</param>
        /// <param name="defaultFloatFormat">The default format to use for floats.</param>
        /// <param name="defaultStringFormat">The default format to use for strings.</param>
        /// <param name="message">If validation failed, contains a message; otherwise empty.</param>
        /// <returns>True if the parameter tag is valid, false if not.</returns>
        internal abstract bool ValidateAndUpdate(IList<TParameter> parameters, TValueType valueType,
            TNumericToken defaultIntegerFormat, TNumericToken defaultFloatFormat, TStringToken defaultStringFormat,
            out string message);

        /// <summary>
        /// Tries to parse a format into the appropriate type of format string token.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="token">When this method returns, contains the format string token.</param>
        /// <param name="message">When this method returns, contains the message or empty string.</param>
        /// <returns>True if the token was successfully parsed, false if not.</returns>
        public bool TryParseFormat(string format, out TFormatToken token, out string message)
        {
            if (format == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓘᓛᓖᓊᓝ"));
            }

            // Outputs are set first so both are defined even when parsing throws.
            token = null;
            message = String.Empty;

            try
            {
                // Exceptions from ParseFormat become a false result with the exception's message,
                // so callers only need to check the return value.
                token = ParseFormat(format, out message);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }

            // A subclass may return null without a message; a generic message naming the format is
            // supplied so callers always get a reason on failure.
            if (token == null && !message.Any())
            {
                message = String.Format(StringDecoder.Decode("ᒼᓢᓗᓝᓊᓡᒉᓎᓛᓛᓘᓛᒉᓒᓗᒉᓏᓘᓛᓖᓊᓝᒉᓝᓘᓔᓎᓗᒣᒉᓤᒙᓦᒗ"), format);
                return false;
            }

            return token != null;
        }

        #endregion
    }
}

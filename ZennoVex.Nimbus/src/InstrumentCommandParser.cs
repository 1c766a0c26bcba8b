using System.Collections.Generic;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Public base type for instrument command parsers.
    /// </summary>
    /// <typeparam name="TSpecifier">
    /// The type of object to parse the instrument command into.
    /// </typeparam>
    /// <typeparam name="TParamTag">
    /// The type of token used to represent the parameter tag in the command.
    /// </typeparam>
    /// <typeparam name="TParameter">
    /// The type of parameter that can be accessed by the command.
    /// </typeparam>
    /// <typeparam name="TValueType">
    /// The type that defines all of the <typeparamref name="TParameter"/> kinds.
    /// </typeparam>
    public abstract class InstrumentCommandParser<TSpecifier, TParamTag, TParameter, TValueType>
        : InstrumentCommandOrResponseParser<TSpecifier, TParamTag, PrintfToken, TParameter, TValueType, PrintfNumericToken, ScanfStringToken>
        where TSpecifier : InstrumentCommandSpecifier<TParamTag, TParameter, TValueType>, new()
        where TParamTag : InstrumentCommandParamTag<TParameter, TValueType>, new()
        where TParameter : Entity
        where TValueType : Entity
    {
        #region Methods

        /// <summary>
        /// Parses an instrument command or query and validates it against specified parameters.
        /// </summary>
        public static TSpecifier ParseAndValidate(string command, IList<TParameter> parameters, TValueType valueType, PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat)
        {
            // Same as the overload below with the message dropped; null means invalid.
            string ignored;
            return ParseAndValidate(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, out ignored);
        }

        /// <summary>
        /// Parses an instrument command and validates it against specified parameters.
        /// </summary>
        /// <returns>
        /// An instrument command specifier object or null if the command is invalid.
        /// </returns>
        public static TSpecifier ParseAndValidate(string command, IList<TParameter> parameters, TValueType valueType,
            PrintfNumericToken defaultIntegerFormat, PrintfNumericToken defaultFloatFormat, out string message)
        {
            // Commands pass no default string format, so validation gets null for it; commands use
            // printf formats for integers and floats only.
            return InternalParseAndValidate(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, null, out message);
        }

        #endregion
    }
}

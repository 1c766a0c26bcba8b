namespace ZennoVex.Nimbus {
    /// <summary>
    /// Defines the public interface for a service that can parse a textual representation of a
    /// response for an instrument. All properties are get-only and all methods return new instances
    /// upon each call.
    /// </summary>
    /// <seealso cref="VisaNet.ScanfParser"/>
    public abstract class InstrumentResponseParser<TSpecifier, TParamTag, TParameter, TValueType> : 
        InstrumentCommandOrResponseParser<TSpecifier, TParamTag, VisaNet.ScanfToken, TParameter, TValueType,
        VisaNet.ScanfNumericToken, VisaNet.ScanfStringToken>
        
        where TSpecifier : InstrumentResponseSpecifier<TParamTag, TParameter, TValueType>, new()
        where TParamTag : InstrumentResponseParamTag<TParameter, TValueType>, new()
        where TParameter : Entity
        where TValueType : Entity {

    //==============================================================================================
    #region PUBLIC METHODS

        /// <summary>
        /// Parses the textual representation using the instrument response parser.
        /// </summary>
        /// <param name="command">The textual input to parse.</param>
        /// <param name="parameters">A list of parameters to which the text tags in the specifier may refer.</param>
        /// <param name="valueType">The value type to map to the query response.</param>
        /// <param name="defaultIntegerFormat">The default integer format, in case no formatting tag was provided in the response.</param>
        /// <param name="defaultFloatFormat">The default decimal format, in case no formatting tag was provided in the response.</param>
        /// <param name="defaultStringFormat">The default string format, in case no formatting tag was provided in the response.</param>
        /// <returns>Returns an instrument response specifier object that pretty prints the specified
        /// input.
        /// </returns>
        public static TSpecifier ParseAndValidate(string command,
                                                  System.Collections.Generic.IList<TParameter> parameters,
                                                  TValueType valueType,
                                                  VisaNet.ScanfNumericToken defaultIntegerFormat,
                                                  VisaNet.ScanfNumericToken defaultFloatFormat,
                                                  VisaNet.ScanfStringToken defaultStringFormat) {

            // This overload throws away the parser's message, so a caller that needs to learn why
            // a response was rejected must use the overload with an out parameter.
            string message;
            // Both public overloads end in the same inherited routine, so any validation change
            // there applies to each of them.
            return ParseAndValidate(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, 
                defaultStringFormat, out message);
        }

        /// <summary>
        /// Parses the textual representation using the instrument response parser.
        /// </summary>
        /// <param name="command">The textual input to parse.</param>
        /// <param name="parameters">A list of parameters to which the text tags in the specifier may refer.</param>
        /// <param name="valueType">The value type to map to the query response.</param>
        /// <param name="defaultIntegerFormat">The default integer format, in case no formatting tag was provided in the response.</param>
        /// <param name="defaultFloatFormat">The default decimal format, in case no formatting tag was provided in the response.</param>
        /// <param name="defaultStringFormat">The default string format, in case no formatting tag was provided in the response.</param>
        /// <param name="message">Receives a message from the parser indicating errors, if any.</param>
        /// <returns>Returns an instrument response specifier object that pretty prints the specified
        /// input.
        /// </returns>
        public static TSpecifier ParseAndValidate(string command,
                                                  System.Collections.Generic.IList<TParameter> parameters,
                                                  TValueType valueType,
                                                  VisaNet.ScanfNumericToken defaultIntegerFormat,
                                                  VisaNet.ScanfNumericToken defaultFloatFormat,
                                                  VisaNet.ScanfStringToken defaultStringFormat,
                                                  out string message) {

            // The three default formats stand in only for tags that give no format of their own,
            // with separate defaults for integer, floating-point and string values.
            return InternalParseAndValidate(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, 
                defaultStringFormat, out message);
        }
    #endregion

    //==============================================================================================
    #region CONSTRUCTORS

    /// <summary>
    /// Constructs a new <see cref="InstrumentResponseParser{TSpecifier,TParamTag,TParameter,TValueType}"/>. May only be called directly by
    /// derived classes.
    /// </summary>
    protected InstrumentResponseParser() {}
    #endregion
    }
}

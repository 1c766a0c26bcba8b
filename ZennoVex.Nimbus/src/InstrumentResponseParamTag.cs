namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This abstract class is the base type used to represent all arguments of a specific instrument
    /// command or response. The instrument command or response itself consists of a list of
    /// instances of <see cref="InstrumentCommandOrResponseParamTag{TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}"/>. Each arg is linked to an instance of <see cref="InstrumentCommandOrResponseParameter"/> in the owning project.
    /// </remarks>
    public abstract class InstrumentResponseParamTag<TParameter, TValueType> : InstrumentCommandOrResponseParamTag<
        VisaNet.ScanfToken, TParameter, TValueType,
        VisaNet.ScanfNumericToken, VisaNet.ScanfStringToken> 
        
        where TParameter : Entity
        where TValueType : Entity {

        /// <summary/>
        protected InstrumentResponseParamTag() {}

        /// <summary>
        /// This override uses scanf syntax because responses are read back from the instrument.
        /// </summary>
        public override VisaNet.ScanfToken ParseFormat(string format, out string message) {
            // The message is set to empty before parsing because an out parameter must be assigned
            // on every path; this method never reports a problem through it.
            message = string.Empty;
            return VisaNet.ScanfParser.ParseSpecifier(format);
        }
    }
}

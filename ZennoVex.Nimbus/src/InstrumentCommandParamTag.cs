namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This abstract class is the base type used to represent all arguments of a specific instrument
    /// command or response. The instrument command or response itself consists of a list of
    /// instances of <see cref="InstrumentCommandOrResponseParamTag{TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}"/>. Each arg 
    /// is linked to an instance of <see cref="InstrumentCommandOrResponseParameter"/> in the owning project.
    /// </remarks>
    public abstract class InstrumentCommandParamTag<TParameter, TValueType> : InstrumentCommandOrResponseParamTag<
        VisaNet.PrintfToken, TParameter, TValueType,
        VisaNet.PrintfNumericToken, VisaNet.ScanfStringToken> 
        
        where TParameter : Entity
        where TValueType : Entity {

    //==============================================================================================
    #region PROTECTED CONSTRUCTORS

    /// <summary/>
    protected InstrumentCommandParamTag() {}
    #endregion

    //==============================================================================================
    #region PUBLIC METHODS

    /// <summary/>
    public override VisaNet.PrintfToken ParseFormat(string format, out string message) {
        // Assigning the out parameter first meets the C# rule that it be set on every return path;
        // this override never reports a problem through it, so any failure has to come from the
        // printf parser itself.
        message = string.Empty;
        // Command tags are read with printf syntax because commands are written to the instrument.
        return VisaNet.PrintfParser.ParseSpecifier(format);
    }
    #endregion
    }

}

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>Specifies a parsed and validated instrument return value and associated
    ///     values. An instance of this class is returned by
    ///     <see cref="IviComInstrumentResponseParser.ParseAndValidateResponse(string,IviComParameter[],IviComType,bool,IviComInstrumentResponseNumericParamTag,IviComInstrumentResponseNumericParamTag,IviComInstrumentResponseStringParamTag,out string)"/>.
    ///     If the instrument response format specifies retrieval of parameters, these
    ///     retrieved parameters will be available in the
    ///     <see cref="IviComInstrumentCommandOrResponseSpecifier.AccessedParameterGenerators"/>
    ///     collection.</summary>
    /// <threadsafety static="true" instance="false"/>
    public class IviComInstrumentResponseSpecifier : IviComInstrumentCommandOrResponseSpecifier
    {
    }
}

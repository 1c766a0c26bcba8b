namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is used to specify the format of an instrument response.
    /// </summary>
    public class InstrumentResponseSpecifier: InstrumentCommandOrResponseSpecifier
    {
    }
}

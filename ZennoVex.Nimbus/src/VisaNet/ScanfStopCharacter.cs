using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    /// <summary>
    /// Where scanf input stops: nowhere special, at a linefeed, or at end of input.
    /// </summary>
    public enum ScanfStopCharacter
    {
        None,
        Linefeed,
        EndOfInput
    }
}

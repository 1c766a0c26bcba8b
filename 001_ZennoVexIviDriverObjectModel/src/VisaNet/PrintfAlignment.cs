using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    /// <summary>
    /// LeftJustified is the default value of an unset field.
    /// </summary>
    public enum PrintfAlignment
    {
        LeftJustified,
        RightJustified
    }
}

using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    /// <summary>
    /// Zeroes is the default value, so unset padding fills with zeroes.
    /// </summary>
    public enum PrintfPadding
    {
        Zeroes,
        Spaces
    }
}

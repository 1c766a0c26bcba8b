/*
 * Fill used for padded printf fields; the default value is Zeroes.
 */
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    public enum PrintfPadding
    {
        Zeroes,
        Spaces
    }
}

/*
 * Field justification for printf output; the default value is LeftJustified.
 */
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    public enum PrintfAlignment
    {
        LeftJustified,
        RightJustified
    }
}

/*
 * Numeric output forms; NR1 to NR3 are the IEEE 488.2 integer, fixed and exponential forms.
 */
namespace ZennoVex.Nimbus.VisaNet
{
    public enum FormatString488NumericFormat
    {
        None,
        NR1,
        NR2,
        NR3,
        Hex,
        Octal,
        Binary
    }
}

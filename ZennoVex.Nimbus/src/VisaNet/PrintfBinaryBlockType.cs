/*
 * Binary block length form, definite or indefinite; the default value is Definite.
 */
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    public enum PrintfBinaryBlockType
    {
        Definite,
        Indefinite
    }
}

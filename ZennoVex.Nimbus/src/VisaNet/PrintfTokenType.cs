using System;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    /// <summary>
    /// Printf token kinds; Invalid is value zero, so an unset or default PrintfTokenType reads as
    /// Invalid.
    /// </summary>
    public enum PrintfTokenType
    {
        Invalid,
        Literal,
        Numeric,
        NumericList,
        BinaryBlock,
        RawBinary,
        Char,
        String,
        StringList
    }
}

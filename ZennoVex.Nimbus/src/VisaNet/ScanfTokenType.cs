using System;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    /// <summary>
    /// Scanf token kinds, with strings split into without-whitespace and with-whitespace forms;
    /// value zero is Invalid.
    /// </summary>
    public enum ScanfTokenType
    {
        Invalid,
        Literal,
        Numeric,
        NumericList,
        BinaryBlock,
        RawBinary,
        Char,
        StringNoWhiteSpace,
        StringWithWhiteSpace,
        StringList
    }
}

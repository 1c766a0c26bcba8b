/*
 * Base printf token: its token kind plus an associated .NET data type.
 */
using System;

namespace ZennoVex.Nimbus.VisaNet
{
    public interface IPrintfToken
    {
        PrintfTokenType TokenType { get; set; }
        Type DataType { get; set; }
    }
}

/*
 * Scanf counterpart of the printf array token: a length plus unspecified and variable flags.
 */
using System;

namespace ZennoVex.Nimbus.VisaNet
{
    public interface IScanfArrayToken : IScanfToken
    {
        Int64 Length { get; set; }
        bool LengthIsUnspecified { get; }
        bool LengthIsVariable { get; }
    }
}

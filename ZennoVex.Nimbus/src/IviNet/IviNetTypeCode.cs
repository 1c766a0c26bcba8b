/*
 * Kinds of type an IVI.NET type can be; the default value is Unknown.
 */
using System;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
    public enum IviNetTypeCode
    {
        Unknown,
        Class,
        Delegate,
        Enum,
        Exception,
        GenericParameter,
        Interface,
        Reference,
        Struct
    }
}

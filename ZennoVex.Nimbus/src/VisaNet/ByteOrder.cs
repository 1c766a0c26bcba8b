/*
 * Byte order for binary data; the default value is BigEndian.
 */
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.VisaNet
{
    public enum ByteOrder
    {
        BigEndian,
        LittleEndian
    }
}

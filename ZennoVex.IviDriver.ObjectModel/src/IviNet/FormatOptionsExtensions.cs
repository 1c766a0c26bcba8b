/*
 * Bit tests on a FormatOptions value: HasFlag needs every bit of the mask set, HasAnyFlag needs at
 * least one.
 */
namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    public static class FormatOptionsExtensions
    {
        internal static bool HasFlag(this FormatOptions target, FormatOptions flag)
        {
            return (target & flag) == flag;
        }

        internal static bool HasAnyFlag(this FormatOptions target, FormatOptions flag)
        {
            // A zero mask gives false here, while HasFlag gives true for it.
            return (target & flag) != 0;
        }
    }
}

/*
 * Bit tests on FormatOptions: Any needs every bit of option set in value, while Some needs at
 * least one.
 */
namespace ZennoVex.Nimbus.IviNet {
    public static class FormatOptionsExtensions {

        internal static bool Any (this FormatOptions value, FormatOptions option) {
            return (value & option) == option;
        }

        internal static bool Some (this FormatOptions value, FormatOptions option) {
            return (value & option) != 0;
        }
    }
}

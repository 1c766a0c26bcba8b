using System.Globalization;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Text shared by the help pages of several driver kinds.
    /// </summary>
    public static class HelpUtility
    {
        /// <summary>
        /// The files a C program uses to call the driver library: its header and its import library.
        /// </summary>
        public static string GetDriverReferences(IviCLibrary library)
        {
            return string.Format(CultureInfo.InvariantCulture, "<p>Header file: {0}.h<br />Import library: {0}.lib</p>", library.Prefix);
        }
    }
}

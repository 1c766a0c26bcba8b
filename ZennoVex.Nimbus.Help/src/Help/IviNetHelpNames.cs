using System.Globalization;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The custom field types of the IVI.NET constructor and delegate pages: a help template
    /// manifest declares a page's custom fields under these names.
    /// </summary>
    public static class IviNetCustomFieldTypes
    {
        public const string ConstructorPage = "Constructor";
        public const string DelegatePage = "Delegate";
    }

    /// <summary>
    /// The format of the member signatures that the IVI.NET pages compare and show.
    /// </summary>
    public static class IviNetSignatureFormat
    {
        public const FormatOptions DisplayableOptions = FormatOptions.All;
    }

    /// <summary>
    /// Names of framework namespaces that the IVI.NET pages test types against.
    /// </summary>
    public static class MagicStrings
    {
        public const string SystemRuntimeInteropServicesNamespace = "System.Runtime.InteropServices";
    }

    /// <summary>
    /// Formatting of the texts the help generators build.
    /// </summary>
    public static class StringFormatExtensions
    {
        /// <summary>
        /// string.Format in the invariant culture.
        /// </summary>
        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}

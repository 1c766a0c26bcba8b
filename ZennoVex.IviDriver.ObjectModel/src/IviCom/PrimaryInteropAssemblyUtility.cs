/*
 * Reads a type library's primary interop assembly registration under HKEY_CLASSES_ROOT, keyed by
 * library UUID and major and minor version. It also derives the path of the XML documentation file
 * next to that assembly. GetAssemblyXmlDocPath builds on GetAssemblyCodeBasePath, which strips the
 * file URI prefix. A missing key or value gives an empty string rather than null.
 */
namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using Microsoft.Win32;

    public static class PrimaryInteropAssemblyUtility
    {
        public static string GetAssemblyName(Guid libid, int majorVersion, int minorVersion)
        {
            string assemblyFile = String.Empty;

            // The UUID is wrapped in braces before it is formatted into RegistryTypelib with the
            // versions. If OpenSubKey returns null, the result stays empty.
            using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(String.Format(CultureInfo.InvariantCulture, Constants.RegistryTypelib, "{" + libid.ToString() + "}", majorVersion, minorVersion)))
            {
                if (rk != null)
                {
                    // The cast expects a string value; a value stored as another registry type
                    // makes it throw InvalidCastException.
                    string keyValue = (string)rk.GetValue(Constants.RegistryPrimaryInteropAssemblyName);
                    if (keyValue != null)
                    {
                        assemblyFile = keyValue;
                    }
                }
            }

            return assemblyFile;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public static string GetAssemblyCodeBasePath(Guid libid, int majorVersion, int minorVersion)
        {
            string pathToCodebase = String.Empty;

            using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(String.Format(CultureInfo.InvariantCulture, Constants.RegistryTypelib, "{" + libid.ToString() + "}", majorVersion, minorVersion)))
            {
                if (rk != null)
                {
                    string keyValue = (string)rk.GetValue(Constants.RegistryPrimaryInteropAssemblyCodeBase);
                    if (keyValue != null)
                    {
                        pathToCodebase = keyValue;
                    }
                }
            }

            // 
            // If codebase starts with the file URI prefix remove those characters
            //
            string filePrefix = Constants.FileUri;
            // Only the comparison uses the lower-cased copy. Substring cuts the original, so the
            // rest of the path keeps its case.
            if (pathToCodebase.ToLowerInvariant().StartsWith(filePrefix, StringComparison.Ordinal))
            {
                pathToCodebase = pathToCodebase.Substring(filePrefix.Length);
            }

            return pathToCodebase;
        }

        public static string GetAssemblyXmlDocPath(Guid libid, int majorVersion, int minorVersion)
        {
            string xmlPath = String.Empty;

            string assemblyCodeBase = GetAssemblyCodeBasePath(libid, majorVersion, minorVersion);
            if (assemblyCodeBase.Length > 0)
            {
                // ChangeExtension swaps the code base's extension for XmlExtension, keeping the
                // same folder and base name.
                xmlPath = Path.ChangeExtension(assemblyCodeBase, Constants.XmlExtension);
            }

            return xmlPath;
        }
    }
}

/*
 * Reads primary interop assembly details for a COM type library from HKEY_CLASSES_ROOT\TypeLib,
 * keyed by library UUID and major.minor version. The name and code base lookups each open the
 * version key on their own and return an empty string when the key or value is missing.
 * GetAssemblyXmlDocPath builds on the code base path, giving the importer its documentation file
 * location.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace ZennoVex.Nimbus.IviCom
{
    public static class PrimaryInteropAssemblyUtility
    {
        /// <summary>
        /// Opens TypeLib\{uuid}\major.minor. The doubled braces in the format string produce
        /// literal braces around the Guid, and the version numbers are written in decimal.
        /// </summary>
        public static string GetAssemblyName(Guid libid, int majorVersion, int minorVersion)
        {
            string PIAName = string.Empty;

            // open key corresponding to TypeLib UUID
            RegistryKey typeLibKey = Registry.ClassesRoot.OpenSubKey(string.Format(CultureInfo.InvariantCulture,
                @"TypeLib\{{{0}}}\{1}.{2}", libid.ToString(), majorVersion, minorVersion));

            // OpenSubKey gives null for a missing key, which leaves the result empty.
            if (typeLibKey != null)
            {
                // Disposes the key once the value has been read.
                using (typeLibKey)
                {
                    // read the PrimaryInteropAssemblyName value under the version subkey
                    string PIANameValue = (string)typeLibKey.GetValue("PrimaryInteropAssemblyName");

                    if (PIANameValue != null)
                    {
                        PIAName = PIANameValue;
                    }
                }
            }

            return PIAName;
        }

        public static string GetAssemblyCodeBasePath(Guid libid, int majorVersion, int minorVersion)
        {
            string assemblyPath = string.Empty;

            // open key corresponding to TypeLib UUID
            RegistryKey typeLibKey = Registry.ClassesRoot.OpenSubKey(string.Format(CultureInfo.InvariantCulture,
                @"TypeLib\{{{0}}}\{1}.{2}", libid.ToString(), majorVersion, minorVersion));

            if (typeLibKey != null)
            {
                using (typeLibKey)
                {
                    // read the PrimaryInteropAssemblyCodeBase value under the version subkey
                    string PIACodeBase = (string)typeLibKey.GetValue("PrimaryInteropAssemblyCodeBase");

                    if (PIACodeBase != null)
                    {
                        assemblyPath = PIACodeBase;
                    }
                }
            }

            // remove file:/// prefix if on path
            const string FileUrlPrefix = "file:///";

            if (assemblyPath.ToLowerInvariant().StartsWith(FileUrlPrefix, StringComparison.Ordinal))
            {
                assemblyPath = assemblyPath.Substring(FileUrlPrefix.Length);
            }

            return assemblyPath;
        }

        public static string GetAssemblyXmlDocPath(Guid libid, int majorVersion, int minorVersion)
        {
            string PIAXmlDocPath = string.Empty;

            string codeBase = GetAssemblyCodeBasePath(libid, majorVersion, minorVersion);
            if (codeBase.Length > 0)
            {
                // Swaps the extension for .xml, so C:/Lib/Foo.Interop.dll becomes
                // C:/Lib/Foo.Interop.xml. Whether that file exists is not checked here.
                PIAXmlDocPath = System.IO.Path.ChangeExtension(codeBase, ".xml");
            }

            return PIAXmlDocPath;
        }
    }
}

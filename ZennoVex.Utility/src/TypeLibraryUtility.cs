using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
namespace ZennoVex.Utility
{
    /// <summary>
    /// Utility class with functions for working with type libraries.
    /// </summary>
    public static class TypeLibraryUtility
    {
        /// <summary>
        /// Retrieves all versions of a registered type library identified by its GUID.
        /// </summary>
        /// <param name="libid">Type library GUID.</param>
        /// <returns>Enumerator of the available versions.</returns>
        public static IEnumerable<Version> GetAvailableVersions(Guid libid)
        {
            // The "B" format gives the braced form {xxxxxxxx-...}, which matches how type library
            // keys are named under HKEY_CLASSES_ROOT\TypeLib.
            string libidString = $@"TypeLib\{libid.ToString("B", CultureInfo.InvariantCulture)}";
            using (RegistryKey libKey = Registry.ClassesRoot.OpenSubKey(libidString))
            {
                if (libKey == null)
                {
                    // Because this is an iterator, the registry is read only when enumeration
                    // starts, and an unregistered library gives an empty sequence rather than an
                    // error.
                    yield break;
                }

                foreach (string versionString in libKey.GetSubKeyNames())
                {
                    // Subkeys that Version cannot parse are skipped; a name such as "1.0" gives
                    // 1.0, but a one-part name like "1" fails to parse.
                    if (Version.TryParse(versionString, out var version))
                    {
                        yield return version;
                    }
                }
            }
        }
    }
}

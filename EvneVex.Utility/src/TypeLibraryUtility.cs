namespace EvneVex.Utility
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Utilities for handling type libraries.
    /// </summary>
    public static class TypeLibraryUtility
    {
        /// <summary>
        /// Gets the available versions of the given type library specified by guid.
        /// </summary>
        /// <param name="libid">GUID for the the given typelib.</param>
        /// <returns>Enumeration of available versions.</returns>
        public static IEnumerable<Version> GetAvailableVersions(Guid libid)
        {
            // The "B" format gives the braced form of the GUID that the registry uses for type
            // library keys.
            string keyName = String.Format(@"Typelib\{0}\", libid.ToString("B"));
            // Because this is an iterator, the key is opened only when enumeration starts and
            // stays open until it ends or is disposed.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName))
            {
                if (key != null)
                {
                    // Subkeys that do not parse as a Version are skipped rather than failing the
                    // enumeration.
                    var subKeyNames = key.GetSubKeyNames();
                    foreach (var subKeyName in subKeyNames)
                    {
                        Version subKeyVersion;
                        if (Version.TryParse(subKeyName, out subKeyVersion))
                        {
                            yield return subKeyVersion;
                        }
                    }
                }
            }
        }
    }
}

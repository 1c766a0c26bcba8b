namespace ZennoVex.Utility
{
    using Microsoft.Win32;
    /// <summary>
    /// Provides utility functions that work with the Windows registry to get options and flags that the client can
    /// use to query for Nimbus features and features that are driver/instrument-dependent.
    /// </summary>
    /// <remarks>
    /// This class is thread safe.
    /// </remarks>
    public static class NimbusRegistryInfo
    {
        /// <summary>
        /// Gets a value indicating whether a Nimbus global framework option is set.
        /// </summary>
        /// <param name="option">
        /// The option to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the option is set.
        /// </returns>
        public static bool IsOptionEnabled(string option)
        {
            // Any non-zero value counts as enabled; an absent key or value reads as 0.
            return GetOptionValue(option) != 0;
        }

        /// <summary>
        /// The caller owns the returned key and must dispose it. Null means the root key does not
        /// exist.
        /// </summary>
        private static RegistryKey GetRootRegistryKey()
        {
            return Registry.LocalMachine.OpenSubKey(RegistryPaths.Root);
        }

        /// <summary>
        /// Gets a string value under the Nimbus root key; empty when the key or value is absent.
        /// </summary>
        public static string GetValue(string name)
        {
            return GetStringOptionValue(name);
        }

        internal static string GetStringOptionValue(string option)
        {
            string value = string.Empty;

            using (RegistryKey rootKey = GetRootRegistryKey())
            {
                if (rootKey != null)
                {
                    // Data stored as a non-string type makes this cast throw.
                    value = (string)rootKey.GetValue(option, string.Empty);
                }
            }

            return value;
        }

        internal static int GetOptionValue(string option)
        {
            int value = 0;

            using (RegistryKey rootKey = GetRootRegistryKey())
            {
                if (rootKey != null)
                {
                    // Only REG_DWORD data unboxes to int; other types, such as REG_SZ, make this
                    // cast throw.
                    value = (int)rootKey.GetValue(option, 0);
                }
            }

            return value;
        }
    }
}

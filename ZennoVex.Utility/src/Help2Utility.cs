namespace ZennoVex.Utility
{
    using Microsoft.Win32;
    /// <summary>
    /// Provides utility functions that work with the Help 2 system.
    /// </summary>
    public static class Help2Utility
    {
        /// <summary>
        /// Gets a value indicating whether a compatible version of the Microsoft Help 2 system is
        /// installed.
        /// </summary>
        /// <value>
        /// A value indicating whether a compatible version of the Microsoft Help 2 system is
        /// installed.
        /// </value>
        public static bool Help2Installed
        {
            get
            {
                // The 32-bit view is opened explicitly so a 64-bit process finds the same key as a
                // 32-bit one.
                using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var help = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Help\v1.0"))
                {
                    // Only the key's presence is checked; no version value under it is read.
                    return help != null;
                }
            }
        }
    }
}

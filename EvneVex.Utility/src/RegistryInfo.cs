using System;
using Microsoft.Win32;

namespace EvneVex.Utility
{
    /// <summary>
    /// Basic Registry access
    /// </summary>
    public static class RegistryInfo
    {
        /// <summary>
        /// Company name read from the local machine registry.
        /// </summary>
        public static string CompanyName
        {
            get
            {
                var companyName = String.Empty;
                // A missing key gives an empty string rather than null.
                using (var cv = Registry.LocalMachine.OpenSubKey(a.eb("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒶᓒᓌᓛᓘᓜᓘᓏᓝᓅᓀᓒᓗᓍᓘᓠᓜᒉᒷᒽᓅᒬᓞᓛᓛᓎᓗᓝᒿᓎᓛᓜᓒᓘᓗ")))
                {
                    if (cv != null)
                    {
                        // The cast throws if the value exists but is not a string.
                        companyName = (String)cv.GetValue(a.eb("ᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍᒸᓛᓐᓊᓗᓒᓣᓊᓝᓒᓘᓗ"), String.Empty);
                    }
                }
                return companyName;
            }
        }

        /// <summary>
        /// Processor architecture of the machine.
        /// </summary>
        /// <remarks>x86 for 32-bit machines, AMD64 for 64-bit machines</remarks>
        public static string ProcessorArchitecture
        {
            get
            {
                var procArch = String.Empty;
                using (var envKey = Registry.LocalMachine.OpenSubKey(a.eb("ᒼᓢᓜᓝᓎᓖᓅᒬᓞᓛᓛᓎᓗᓝᒬᓘᓗᓝᓛᓘᓕᒼᓎᓝᓅᒬᓘᓗᓝᓛᓘᓕᓅᒼᓎᓜᓜᓒᓘᓗᒉᒶᓊᓗᓊᓐᓎᓛᓅᒮᓗᓟᓒᓛᓘᓗᓖᓎᓗᓝ")))
                {
                    if (envKey != null)
                    {
                        // There is no default here, so a missing value returns null, and
                        // Is64BitWindows would then throw.
                        procArch = (String)envKey.GetValue(a.eb("ᒹᒻᒸᒬᒮᒼᒼᒸᒻᓈᒪᒻᒬᒱᒲᒽᒮᒬᒽᒾᒻᒮ"));
                    }
                }
                return procArch;
            }
        }

        /// <summary>
        /// Determines whether we're running on 64 bit version of Windows
        /// </summary>
        /// <remarks>returns true also when running on 64 bit version of Windows
        /// with 32 bit process (so process's PROCESSOR_ARCHITECTURE == "x86"),
        /// boolean indicates whether this is not pure 32 bit version of Windows</remarks>
        public static bool Is64BitWindows
        {
            // This reads the machine-wide setting rather than the process one, so a 32-bit process
            // on 64-bit Windows still gets true.
            get { return ProcessorArchitecture.Contains("64"); }
        }

        /// <summary>
        /// Determines if an option in the EvneVex registry key is enabled or not
        /// </summary>
        /// <param name="option">The option to see if it is enabled.</param>
        /// <returns>True if the registry value is not 0, false otherwise.</returns>
        public static bool IsOptionEnabled(string option)
        {
            return (0 != RegistryInfo.GetOption(option));
        }

        private static RegistryKey OpenEvneVexRegistryKey()
        {
            // The key is opened read-only. The caller owns it and must dispose of it; a null
            // return means the key is absent.
            return Registry.LocalMachine.OpenSubKey(a.eb("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒯᓒᓛᓎᒰᓒᓊᓗᓝᓅᒱᓎᓊᓝᓀᓊᓟᓎᓅᒚᒗᒙ"));
        }

        /// <summary>
        /// Returns the string value with the given name from the EvneVex registry key
        /// </summary>
        internal static string GetString(string name)
        {
            var version = string.Empty;
            using (var env = RegistryInfo.OpenEvneVexRegistryKey())
            {
                if (env != null)
                {
                    // A missing key or value gives an empty string.
                    version = (string)env.GetValue(name, string.Empty);
                }
            }
            return version;
        }

        /// <summary>
        /// Returns the integer value with the given name from the EvneVex registry key
        /// </summary>
        internal static int GetOption(string name)
        {
            var option = 0;
            using (var env = RegistryInfo.OpenEvneVexRegistryKey())
            {
                if (env != null)
                {
                    // The unboxing cast needs a DWORD value; a string or QWORD value throws
                    // InvalidCastException.
                    option = (int)env.GetValue(name, 0);
                }
            }
            return option;
        }
    }
}

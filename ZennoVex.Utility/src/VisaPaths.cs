namespace ZennoVex.Utility
{
    using System.IO;
    using Microsoft.Win32;
    /// <summary>
    /// Provides information about the locations and file names for components of the VISA .NET
    /// Assemblies
    /// assembly.
    /// </summary>
    public static class VisaPaths
    {
        /// <summary>
        /// The file name of the IVI-VISA.NET Shared Components ivi.visa.dll assembly.
        /// </summary>
        public const string IviVisaDllFileName = "Ivi.Visa.dll";

        /// <summary>
        /// Gets the directory of the top-level folder for the VISA Library, v&lt;VISA library
        /// version&gt;.
        /// </summary>
        /// <value>
        /// The directory of the top-level folder for the VISA Library, v&lt;VISA library version&gt;.
        /// </value>
        public static string VisaRootDir
        {
            // Reads the registry through the process's own view, so 32-bit and 64-bit processes
            // can get different results.
            get
            {
                // Stays empty when the key is absent, so the derived paths become relative names
                // such as "VisaCom".
                string result = string.Empty;

                // The key is disposed even when the value is missing.
                using (var visaRootKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IVI Foundation\VISA"))
                {
                    // The cast throws if VISARootDir is stored as a non-string type. A missing
                    // value gives null, and Path.Combine then throws on it.
                    if (visaRootKey != null)
                        result = (string)visaRootKey.GetValue("VISARootDir");
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the path to the VisaCom folder in the VISA folder structure.
        /// </summary>
        /// <value>
        /// The path to the VisaCom folder in the VISA folder structure.
        /// </value>
        public static string VisaComDir
        {
            get
            {
                return Path.Combine(VisaRootDir, @"VisaCom");
            }
        }

        /// <summary>
        /// Gets the path to the program file for the VisaCOM Global Resource Manager.
        /// </summary>
        /// <value>
        /// The path to the program file for the VisaCOM Global Resource Manager.
        /// </value>
        public static string VisaComGlobalResourceManagerPath
        {
            get
            {
                // This file's existence is what IsVisaInstalled tests.
                return Path.Combine(VisaComDir, @"agvrm.dll");
            }
        }

        /// <summary>
        /// Gets the path to the IVI-VISA.NET Shared Components folder in the VISA folder
        /// structure.
        /// </summary>
        /// <value>
        /// The path to the IVI-VISA.NET Shared Components folder in the VISA folder structure.
        /// </value>
        public static string VisaNetStandardRootDir
        {
            get
            {
                // The trailing separator is kept in the returned path.
                return Path.Combine(VisaRootDir, @"IVI.NET\");
            }
        }

        /// <summary>
        /// Gets the path to the appropriate assembly folder page in the IVI-VISA.NET Shared
        /// Components folder structure to use for the framework version of the CLR that is
        /// currently loaded into the default application domain.
        /// </summary>
        /// <value>
        /// The path to the appropriate assembly folder page in the IVI-VISA.NET Shared Components
        /// folder structure to use for the framework version of the CLR that is currently loaded
        /// into the default application domain.
        /// </value>
        public static string VisaNetFrameworkDir
        {
            get
            {
                // The folder follows the process bitness, not the OS bitness.
                return Path.Combine(VisaNetStandardRootDir, Is32BitProcess ? "Framework" : "Framework64");
            }
        }

        private static bool Is32BitProcess
        {
            get
            {
                // A 4-byte pointer means a 32-bit process, including one running under WOW64.
                return System.IntPtr.Size == 4;
            }
        }
    }
}

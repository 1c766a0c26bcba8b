namespace ZennoVex.Utility
{
    using System.IO;
    using Microsoft.Win32;
    /// <summary>
    /// Provides information about the locations and file names for components of the NI-IVI
    /// Shared Components.
    /// </summary>
    public static class IviPaths
    {
        /// <summary>
        /// The file name of the IVI-C Shared Components IviSharedComponentVersion.dll assembly.
        /// </summary>
        public const string IviSharedComponentsVersionDllFileName = "IviSharedComponentVersion.dll";

        /// <summary>
        /// The file name of the IVI.NET Shared Components IviFoundationSharedComponentsVersion.dll
        /// assembly.
        /// </summary>
        public const string IviNetSharedComponentsVersionDllFileName = "IviFoundationSharedComponentsVersion.dll";

        /// <summary>
        /// Gets the path to the IVI-C Shared Components folder page in the IVI Shared Components
        /// folder structure.
        /// </summary>
        /// <value>
        /// The path to the IVI-C Shared Components folder page in the IVI Shared Components folder
        /// structure.
        /// </value>
        public static string IviStandardRootDir
        {
            get
            {
                // Stays empty when the key is missing, so IviBinDir becomes the relative path
                // "Bin".
                string result = string.Empty;

                // Read through the process's own registry view, so 32-bit and 64-bit processes can
                // see different keys.
                using (var iviKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IVI Foundation\IVI"))
                {
                    if (iviKey != null)
                    {
                        // Non-string data makes the cast throw. A missing value returns null,
                        // which makes Path.Combine throw.
                        result = (string)iviKey.GetValue("Driver_Setup_Path");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the path to the Bin folder page in the IVI Shared Components folder structure.
        /// </summary>
        /// <value>
        /// The path to the Bin folder page in the IVI Shared Components folder structure.
        /// </value>
        public static string IviBinDir
        {
            get
            {
                return Path.Combine(IviStandardRootDir, @"Bin");
            }
        }

        /// <summary>
        /// Gets the path to the IVI-C Shared Components sub-folder that contains the
        /// IviSharedComponentsVersion.dll assembly.
        /// </summary>
        /// <value>
        /// The path to the IVI-C Shared Components sub-folder that contains the
        /// IviSharedComponentsVersion.dll assembly.
        /// </value>
        public static string IviSharedComponentsVersionDllFilePath
        {
            get
            {
                // This literal file name is used here rather than the
                // IviSharedComponentsVersionDllFileName constant.
                return Path.Combine(IviBinDir, @"IviSharedComponentsVersion.dll");
            }
        }

        /// <summary>
        /// Gets the path to the IVI.NET Shared Components folder page in the IVI Shared
        /// Components folder structure.
        /// </summary>
        /// <value>
        /// The path to the IVI.NET Shared Components folder page in the IVI Shared
        /// Components folder structure.
        /// </value>
        public static string IviNetStandardRootDir
        {
            get
            {
                // Stays empty when the key is absent, which leaves IviNetFrameworkDir as a
                // relative "Framework" or "Framework64".
                string result = string.Empty;

                using (var iviKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IVI Foundation\IVI"))
                {
                    if (iviKey != null)
                    {
                        // Missing data gives null, and IviNetFrameworkDir then throws
                        // ArgumentNullException.
                        result = (string)iviKey.GetValue("DotNet_Driver_Setup_Path");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the path to the appropriate assembly folder page in the IVI.NET Shared Components
        /// folder structure to use for the framework version of the CLR that is currently loaded
        /// into the default application domain.
        /// </summary>
        /// <value>
        /// The path to the appropriate assembly folder page in the IVI.NET Shared Components
        /// folder structure to use for the framework version of the CLR that is currently loaded
        /// into the default application domain.
        /// </value>
        public static string IviNetFrameworkDir
        {
            get
            {
                // The folder follows the bitness of the current process.
                return Path.Combine(IviNetStandardRootDir, Is32BitProcess ? "Framework" : "Framework64");
            }
        }

        private static bool Is32BitProcess
        {
            get
            {
                // A 4-byte IntPtr means a 32-bit process.
                return System.IntPtr.Size == 4;
            }
        }
    }
}

namespace EvneVex.Utility
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Class with utility methods around quickly finding paths to locations in WiX.
    /// </summary>
    public static class WixPaths
    {
        /// <summary>
        /// The lookup runs once, on first access, and its result is cached for the process,
        /// including a null result. Registry changes made later are not seen.
        /// </summary>
        private static Lazy<string> wixInstallFolder = new Lazy<string>(WixPaths.FindWixInstallDirectory);

        /// <summary>
        /// Gets the install folder where WiX is installed.
        /// </summary>
        /// <returns>The install folder.</returns>
        public static string InstallFolder
        {
            get
            {
                return wixInstallFolder.Value;
            }
        }

        /// <summary>
        /// Gets the bin folder where WiX executable tools are installed.
        /// </summary>
        /// <returns>The tools path, the bin folder below the install folder.</returns>
        public static string BinFolder
        {
            get
            {
                // This returns null when no install folder was found, so callers must check for
                // null before building paths.
                if (!String.IsNullOrEmpty(InstallFolder))
                {
                    return Path.Combine(InstallFolder, "bin\\");
                }

                return null;
            }
        }

        private static string FindWixInstallDirectory()
        {
            // first try the 32-bit registry view
            string path = FindWixInstallDirectory(RegistryView.Registry32);

            // then try the 64-bit registry view
            if (String.IsNullOrEmpty(path))
            {
                path = FindWixInstallDirectory(RegistryView.Registry64);
            }

            if (!String.IsNullOrEmpty(path))
            {
                return path;
            }

            // Both an empty value and a missing value come back as null here.
            return null;
        }

        private static string FindWixInstallDirectory(RegistryView registryView)
        {
            string installDir = null;

            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                using (var key = hklm.OpenSubKey(@"SOFTWARE\EvneVex\WiX Toolset\4.0"))
                {
                    if (key != null)
                    {
                        // A value that is not a string, or is missing, leaves installDir null, so
                        // the fallback key below is tried.
                        installDir = key.GetValue("InstallFolder") as string;
                    }
                }

                if (String.IsNullOrEmpty(installDir))
                {
                    using (var key = hklm.OpenSubKey(@"SOFTWARE\EvneVex\HeatWave\Dev"))
                    {
                        if (key != null)
                        {
                            installDir = key.GetValue("EvneVexWixToolsFolder") as string;
                        }
                    }
                }
            }

            return installDir;
        }
    }
}

using System;
using System.Globalization;
using System.IO;

namespace EvneVex.Utility
{
    /// <summary>
    /// Paths to HeatWave directories and well-known files.
    /// </summary>
    public static class HeatWavePaths
    {
        /// <summary>
        /// Path to the current user's temp directory.
        /// </summary>
        public static string TempPath
        {
            get { return Path.GetTempPath(); }
        }

        /// <summary>
        /// Path to the HeatWave.dll used with Visual Studio 2010.
        /// </summary>
        public static string VisualStudio100DllPath
        {
            // This depends on InstallDir; if the registry value is empty, the result is just the
            // file name, relative to the current directory.
            get { return Path.Combine(InstallDir, a.eb("ᒯᓒᓛᓎᒰᓒᓊᓗᓝᒗᒿᓒᓜᓞᓊᓕᒼᓝᓞᓍᓒᓘᒗᒚᒙᒗᒙᒗᓍᓕᓕ")); }
        }

        /// <summary>
        /// Path to the HeatWave.dll used with Visual Studio 2012.
        /// </summary>
        public static string VisualStudio110DllPath
        {
            get { return Path.Combine(InstallDir, a.eb("ᒯᓒᓛᓎᒰᓒᓊᓗᓝᒗᒿᓒᓜᓞᓊᓕᒼᓝᓞᓍᓒᓘᒗᒚᒚᒗᒙᒗᓍᓕᓕ")); }
        }

        /// <summary>
        /// Path to the HeatWave.dll used with Visual Studio 2013.
        /// </summary>
        public static string VisualStudio120DllPath
        {
            get { return Path.Combine(InstallDir, a.eb("ᒯᓒᓛᓎᒰᓒᓊᓗᓝᒗᒿᓒᓜᓞᓊᓕᒼᓝᓞᓍᓒᓘᒗᒚᒛᒗᒙᒗᓍᓕᓕ")); }
        }

        /// <summary>
        /// Path to the common settings directory.
        /// </summary>
        public static string EvneVexCommonApplicationData
        {
            get
            {
                // This is the machine-wide data folder, shared by all users, not the per-user
                // roaming one.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), a.eb("ᒯᓒᓛᓎᒰᓒᓊᓗᓝ"));
            }
        }

        /// <summary>
        /// Path to the HeatWave common settings directory.
        /// </summary>
        public static string HeatWaveCommonApplicationData
        {
            get
            {
                return Path.Combine(EvneVexCommonApplicationData, a.eb("ᒱᓎᓊᓝᓀᓊᓟᓎ"));
            }
        }

        /// <summary>
        /// Path to the version-specific HeatWave common settings directory.
        /// </summary>
        public static string HeatWaveCurrentVersionCommonApplicationData
        {
            get
            {
                var version = HeatWaveVersions.Current;
                return Path.Combine(HeatWaveCommonApplicationData, version.Major.ToString(CultureInfo.InvariantCulture) + "." + version.Minor.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Path to the HeatWave install directory.
        /// </summary>
        public static string InstallDir
        {
            // This is read from the product registry key each time it is used; a missing key gives
            // an empty string.
            get { return RegistryInfo.GetString(a.eb("ᒲᓗᓜᓝᓊᓕᓕᒭᓒᓛ")); }
        }
    }
}

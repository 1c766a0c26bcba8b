namespace ZennoVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using EvneVex.Utility;
    using Microsoft.Win32;
    /// <summary>
    /// Provides utility functions that retrieve information about the IVI-VISA.NET installations
    /// that are present on the system.
    /// </summary>
    public static class VisaVersionUtility
    {
        /// <summary>
        /// Gets a value indicating whether a version of IVI-VISA.NET that is supported by this
        /// version of the NI-488.2 .NET Assemblies is installed.
        /// </summary>
        /// <value>
        /// A value indicating whether a version of IVI-VISA.NET that is supported by this version
        /// of the NI-488.2 .NET Assemblies is installed.
        /// </value>
        public static bool IsVisaInstalled
        {
            get
            {
                // False as well when the VISA root is not registered, because the path then
                // becomes relative to the current directory.
                return File.Exists(VisaPaths.VisaComGlobalResourceManagerPath);
            }
        }

        /// <summary>
        /// Gets the version of the IVI-VISA.NET Shared Components.
        /// </summary>
        /// <returns>
        /// The version of the IVI-VISA.NET Shared Components.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method gets the version of the IVI-VISA.NET Shared Components that is currently
        /// installed, as reported by Windows via
        /// <see cref="FileVersionInfo.FileVersion">FileVersionInfo.FileVersion</see> for the path
        /// returned by VisaPaths.<see cref="VisaPaths.VisaComGlobalResourceManagerPath">
        /// VisaComGlobalResourceManagerPath</see>.
        /// </para>
        /// </remarks>
        public static System.Version GetVisaSharedComponentVersion()
        {
            // Throws rather than returning null when the file is missing or its version cannot be
            // parsed.
            return new System.Version(StringUtility.RemoveWhiteSpace(FileVersionInfo.GetVersionInfo(VisaPaths.VisaComGlobalResourceManagerPath).FileVersion.Replace(',', '.')));
        }

        /// <summary>
        /// Gets a value indicating whether a version of IVI-VISA.NET Shared Components that is
        /// supported by this version of the NI-488.2 .NET Assemblies is installed.
        /// </summary>
        /// <value>
        /// A value indicating whether a version of IVI-VISA.NET Shared Components that is
        /// supported by this version of the NI-488.2 .NET Assemblies is installed.
        /// </value>
        public static bool IsVisaNetInstalled
        {
            get
            {
                // Any stops after the first entry, but it can still throw if that first
                // candidate's version cannot be parsed.
                return GetVisaNetSharedComponentVersions().Any();
            }
        }

        /// <summary>
        /// Constructs an enumerable collection that returns version information about the
        /// installed IVI-VISA.NET Shared Components.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerable{T}">IEnumerable</see> collection that returns version
        /// information about the IVI-VISA.NET Shared Components that are installed on the system.
        /// </returns>
        public static IEnumerable<VisaNetSharedComponentVersionInfo> GetVisaNetSharedComponentVersions()
        {
            // The check is deferred until enumeration starts, like every statement in this
            // iterator.
            if (!Directory.Exists(VisaPaths.VisaNetFrameworkDir))
                yield break;

            // Every Ivi.Visa.dll under the bitness-specific folder is a candidate, at any depth.
            foreach (var candidateFilePath in Directory.GetFiles(VisaPaths.VisaNetFrameworkDir, VisaPaths.IviVisaDllFileName, SearchOption.AllDirectories))
            {
                // Commas become dots and spaces are removed, so "5, 7, 0, 0" parses as 5.7.0.0.
                var candidateVersion = new System.Version(StringUtility.RemoveWhiteSpace(FileVersionInfo.GetVersionInfo(candidateFilePath).FileVersion.Replace(',', '.')));
                // The framework folder is taken to sit two levels above the DLL file.
                var directory = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(candidateFilePath)));

                System.Version candidateFrameworkVersion;
                // Candidates outside a "v<version>" folder are dropped without any error.
                if (!string.IsNullOrEmpty(directory) &&
                    directory[0] == 'v' &&
                    System.Version.TryParse(directory.Substring(1), out candidateFrameworkVersion))
                {
                    yield return new VisaNetSharedComponentVersionInfo
                    {
                        Version = candidateVersion,
                        FrameworkVersion = candidateFrameworkVersion,
                        FrameworkVersionFolder = directory,
                    };
                }
            }
        }
    }
}

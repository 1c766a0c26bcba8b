namespace ZennoVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using EvneVex.Utility;
    using Microsoft.Win32;
    /// <summary>
    /// Provides utility functions that retrieve information about the IVI installations that are
    /// present on the system.
    /// </summary>
    public static class IviVersionUtility
    {
        /// <summary>
        /// Gets the version of the IVI-C Shared Components.
        /// </summary>
        /// <returns>
        /// The version of the IVI-C Shared Components.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method gets the version of the IVI-C Shared Components that is currently
        /// installed, as reported by Windows via
        /// <see cref="FileVersionInfo.FileVersion">FileVersionInfo.FileVersion</see> for the path
        /// returned by IviPaths.<see cref="IviPaths.IviSharedComponentsVersionDllFilePath">
        /// IviSharedComponentsVersionDllFilePath</see>.
        /// </para>
        /// </remarks>
        public static System.Version GetIviSharedComponentVersion()
        {
            return new System.Version(StringUtility.RemoveWhiteSpace(FileVersionInfo.GetVersionInfo(IviPaths.IviSharedComponentsVersionDllFilePath).FileVersion.Replace(',', '.')));
        }

        /// <summary>
        /// Constructs an enumerable collection that returns version information about the
        /// installed IVI.NET Shared Components.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerable{T}">IEnumerable</see> collection that returns version
        /// information about the IVI.NET Shared Components that are installed on the system.
        /// </returns>
        public static IEnumerable<IviNetSharedComponentVersionInfo> GetIviNetSharedComponentVersions()
        {
            // The enumeration is lazy, so this check runs on the first MoveNext, not on the call
            // itself.
            if (!Directory.Exists(IviPaths.IviNetFrameworkDir))
                yield break;

            // The recursive search picks up every copy of the DLL, so each framework folder yields
            // its own entry.
            foreach (var candidateFilePath in Directory.GetFiles(IviPaths.IviNetFrameworkDir, IviPaths.IviNetSharedComponentsVersionDllFileName, SearchOption.AllDirectories))
            {
                // A file whose version cannot be parsed throws here and ends the enumeration.
                var candidateVersion = new System.Version(StringUtility.RemoveWhiteSpace(FileVersionInfo.GetVersionInfo(candidateFilePath).FileVersion.Replace(',', '.')));
                // Two levels up from the file: for ...\v4.0.30319\Bin\X.dll this gives
                // "v4.0.30319".
                var directory = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(candidateFilePath)));

                System.Version candidateFrameworkVersion;
                // Copies whose grandparent folder is not "v" followed by a version are skipped
                // silently.
                if (!string.IsNullOrEmpty(directory) &&
                    directory[0] == 'v' &&
                    System.Version.TryParse(directory.Substring(1), out candidateFrameworkVersion))
                {
                    yield return new IviNetSharedComponentVersionInfo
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

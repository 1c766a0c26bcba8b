namespace EvneVex.Utility
{
    using System;

    /// <summary>
    /// Utilities for dealing Wix and Heat version information.
    /// </summary>
    public static class HeatWaveVersions
    {
        /// <summary>
        /// Gets the current version of this assembly.
        /// </summary>
        public static Version Current
        {
            get
            {
                return typeof(HeatWaveVersions).Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Gets the release date from the specified version. 
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>Release date of the version.</returns>
        public static DateTime GetReleaseDateFromVersion(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // The build number's last two digits are the day and the digits before them count
            // months from a base of 1 = January 2013; for example 2905 gives 29 months, so May
            // 2015, day 5. A build below 100 leaves no month digits and Parse throws.
            var build = version.Build.ToString();
            var day = Int32.Parse(build.Substring(build.Length - 2));
            var monthsSinceBase = Int32.Parse(build.Substring(0, build.Length - 2));
            // Month 12 maps to December of the same year rather than rolling over: (12-1)%12+1 =
            // 12 and (12-1)/12 = 0.
            var month = (monthsSinceBase - 1) % 12 + 1;
            var year = 2013 + ((monthsSinceBase - 1) / 12);
            return new DateTime(year, month, day);
        }
    }
}

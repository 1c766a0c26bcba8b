namespace ZennoVex.Utility
{
    using System;
    /// <summary>
    /// Provides information about the version of the Nimbus framework.
    /// </summary>
    public static class NimbusVersions
    {
        /// <summary>
        /// Gets the current version of the Nimbus framework.
        /// </summary>
        /// <value>
        /// The current version of the Nimbus framework.
        /// </value>
        public static Version Current
        {
            get
            {
                // Comes from the assembly version, not the file version.
                return typeof(NimbusVersions).Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Gets the release date of a Nimbus framework version.
        /// </summary>
        /// <param name="version">
        /// The version number whose release date to get.
        /// </param>
        /// <returns>
        /// The release date of the specified Nimbus framework version.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="version">version</paramref> argument is <see langword="null"/>.
        /// </exception>
        public static DateTime GetReleaseDateFromVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            // The build number is split so its last two digits are the day and the digits before
            // them a month counter.
            string buildString = version.Build.ToString();
            // A build number below 10 has one digit, so this Substring call throws.
            int day = int.Parse(buildString.Substring(buildString.Length - 2));
            // With exactly two digits the month part is empty and int.Parse throws.
            int month = int.Parse(buildString.Substring(0, buildString.Length - 2));

            // The counter runs on from 2013. For example, build 1405 gives month 14, year 2014,
            // month 2, day 5.
            int year = 2013 + ((month - 1) / 12);
            // A counter that is a multiple of 12 gives December of the preceding year.
            month = ((month - 1) % 12) + 1;
            return new DateTime(year, month, day);
        }
    }
}

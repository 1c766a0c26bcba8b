namespace EvneVex.Utility
{
    /// <summary>
    /// Valid Visual Studio solution platform names.
    /// </summary>
    public static class VisualStudioSolutionPlatforms
    {
        /// <summary>
        /// Mixed Platforms solution configuration platform.
        /// </summary>
        public const string MixedPlatforms = "Mixed Platforms";

        /// <summary>
        /// x86 solution configuration platform.
        /// </summary>
        public const string x86 = "x86";

        /// <summary>
        /// x64 solution configuration platform.
        /// </summary>
        public const string x64 = "x64";
    }
}

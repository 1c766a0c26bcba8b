namespace EvneVex.Utility
{
    /// <summary>
    /// Valid Visual Studio project platform names.
    /// </summary>
    public static class VisualStudioProjectPlatforms
    {
        /// <summary>
        /// Managed
        /// </summary>
        public const string AnyCPU = "Any CPU";

        /// <summary>
        /// x86
        /// </summary>
        public const string x86 = "x86";

        /// <summary>
        /// x64
        /// </summary>
        public const string x64 = "x64";        
    }
}

namespace EvneVex.Utility
{
    /// <summary>
    /// Well-known Visual Studio configuration names.
    /// </summary>
    public static class VisualStudioConfigurations
    {
        /// <summary>
        /// Debug configuration name
        /// </summary>
        public const string Debug = "Debug";

        /// <summary>
        /// Release configuration name
        /// </summary>
        public const string Release = "Release";
    }
}

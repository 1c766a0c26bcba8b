namespace EvneVex.Utility
{
    /// <summary>
    /// Visual Studio versions.
    /// </summary>
    public enum VisualStudioVersion
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Visual Studio 2010
        /// </summary>
        VS100,

        /// <summary>
        /// Visual Studio 2012
        /// </summary>
        VS110,

        /// <summary>
        /// Visual Studio 2013
        /// </summary>
        VS120,

        /// <summary>
        /// Visual Studio 2015
        /// </summary>
        VS140
    }
}

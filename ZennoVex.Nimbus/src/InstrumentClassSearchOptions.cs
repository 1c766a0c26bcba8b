using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Flags enum. All has the value 3, equal to AllVersions | AllSpecifications.
    /// </summary>
    [Flags]
    public enum InstrumentClassSearchOptions
    {
        /// <summary>
        /// Default sets no flags, so it narrows the search.
        /// </summary>
        Default = 0,
        AllVersions = 1,
        AllSpecifications = 2,
        All = 3,
    }
}

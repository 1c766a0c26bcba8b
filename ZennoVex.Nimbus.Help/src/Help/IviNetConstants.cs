namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Content names that an IVI.NET help template manifest gives to a table of contents node, to
    /// have the driver's own entries added under it.
    /// </summary>
    public static class IviNetConstants
    {
        /// <summary>
        /// The hierarchy of the driver's interfaces, from the root interface down.
        /// </summary>
        public const string IviNetDriverNcl = "IviNetDriverHierarchy";

        /// <summary>
        /// The flat list of the driver's namespaces and their types.
        /// </summary>
        public const string IviNetDriverCcl = "IviNetDriverNamespaces";
    }
}

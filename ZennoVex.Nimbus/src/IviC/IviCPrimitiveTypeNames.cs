namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// Names of the IVI-C primitive types.
    /// </summary>
    public static class IviCPrimitiveTypeNames
    {
        public const string Attr = "Attr";
        public const string Boolean = "Boolean";
        public const string Byte = "Byte";
        public const string String = "String";
        /// <summary>
        /// Rsrc, Session and Status are kept in this short form.
        /// </summary>
        public const string Rsrc = "Rsrc";
        public const string Session = "Session";
        public const string Status = "Status";
        public const string Real32 = "Real32";
        public const string Real64 = "Real64";
        public const string Int8 = "Int8";
        public const string Int16 = "Int16";
        public const string Int32 = "Int32";
        public const string Int64 = "Int64";
        /// <summary>
        /// IUnknown is listed alongside the C primitive type names.
        /// </summary>
        public const string IUnknown = "IUnknown";
    }
}

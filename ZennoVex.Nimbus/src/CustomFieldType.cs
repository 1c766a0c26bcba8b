namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Keys for help custom fields, one for each kind of driver entity.
    /// </summary>
    public static class CustomFieldType
    {
        public const string IviNetAssembly = "IviNetAssembly";
        public const string IviNetInterface = "IviNetInterface";
        public const string IviNetClass = "IviNetClass";
        public const string IviNetStruct = "IviNetStruct";
        public const string IviNetEnum = "IviNetEnum";
        public const string IviNetDelegate = "IviNetDelegate";
        public const string IviNetMethod = "IviNetMethod";
        public const string IviNetProperty = "IviNetProperty";
        public const string IviNetEvent = "IviNetEvent";
        /// <summary>
        /// This key shares its text with IviNetClass, so the two keys cannot be told apart by
        /// value.
        /// </summary>
        public const string IviNetException = "IviNetClass";
        public const string IviNetConstructor = "IviNetConstructor";
        public const string IviComMethod = "IviComMethod";
        public const string IviComProperty = "IviComProperty";
        public const string IviComInterface = "IviComInterface";
        public const string IviComEnum = "IviComEnum";
        public const string IviComClass = "IviComClass";
        public const string IviComNamespace = "IviComNamespace";
        /// <summary>
        /// The IVI-C keys cover only functions and attributes.
        /// </summary>
        public const string IviCFunction = "IviCFunction";
        public const string IviCAttribute = "IviCAttribute";
    }
}

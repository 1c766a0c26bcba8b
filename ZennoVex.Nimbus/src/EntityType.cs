namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Explicit numbers keep the values stable. New entries belong at the end.
    /// </summary>
    public enum EntityType
    {
        IviNetAssembly = 0,
        IviNetClass = 1,
        IviNetDelegate = 2,
        IviNetEnum = 3,
        IviNetEnumMember = 4,
        IviNetEvent = 5,
        IviNetException = 6,
        IviNetGenericParameter = 7,
        IviNetInterface = 8,
        IviNetMethod = 9,
        IviNetParameter = 10,
        IviNetProperty = 11,
        IviNetPrimitiveType = 12,
        IviNetStruct = 13,
        IviNetTypeReference = 14,
        /// <summary>
        /// The IVI-COM kinds start at 15, right after the IVI.NET block.
        /// </summary>
        IviComClass = 15,
        IviComEnum = 16,
        IviComEnumMember = 17,
        IviComInterface = 18,
        IviComMethod = 19,
        IviComParameter = 20,
        IviComPrimitiveType = 21,
        IviComProperty = 22,
        IviComTypeLibrary = 23,
        /// <summary>
        /// The IVI-C kinds start at 24.
        /// </summary>
        IviCAttribute = 24,
        IviCBranch = 25,
        IviCEnum = 26,
        IviCEnumMember = 27,
        IviCError = 28,
        IviCFunction = 29,
        IviCFunctionParameter = 30,
        IviCLibrary = 31,
        IviCPrimitiveType = 32,
        IviCWarning = 33,
    }
}

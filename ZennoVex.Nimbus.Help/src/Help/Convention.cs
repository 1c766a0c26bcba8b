namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Content names that an IVI-COM help template manifest gives to a table of contents node, to
    /// have the driver's own entries added under it.
    /// </summary>
    public static class Convention
    {
        public const string _ComMethods_ = "ComMethods";
        public const string _ComMethodsAlphabetical_ = "ComMethodsAlphabetical";
        public const string _ComErrorsWarnings_ = "ComErrorsWarnings";
        public const string _IviCMethods_ = "IviCMethods";
        public const string _IviCMethodsAlphabetical_ = "IviCMethodsAlphabetical";
        public const string _IviCErrorsWarnings_ = "IviCErrorsWarnings";
        public const string _IviCAttributesAlphabetical_ = "IviCAttributesAlphabetical";
        public const string _IviCFunctionsAlphabetical_ = "IviCFunctionsAlphabetical";
    }
}

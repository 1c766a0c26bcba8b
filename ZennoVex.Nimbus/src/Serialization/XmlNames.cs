namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Element and attribute names of the project part of a design file, as XmlExporter writes them.
    /// </summary>
    internal static class ProjectXmlNames
    {
        public const string AssemblyNameAttribute = "AssemblyName";
        public const string AssemblySigningAttribute = "AssemblySigning";
        public const string AttributeIdBaseAttribute = "AttributeIdBase";
        public const string AuxPathAttribute = "AuxPath";
        public const string CategoryIdAttribute = "CategoryId";
        public const string CommandDefaultBooleanFalseAttribute = "CommandDefaultBooleanFalse";
        public const string CommandDefaultBooleanTrueAttribute = "CommandDefaultBooleanTrue";
        public const string CommandDefaultFloatSpecifierAttribute = "CommandDefaultFloatSpecifier";
        public const string CommandDefaultIntegerSpecifierAttribute = "CommandDefaultIntegerSpecifier";
        public const string CopyrightAttribute = "Copyright";
        public const string LxiElementName = "LXI";
        public const string IviCInstrumentClassElementName = "IviCInstrumentClass";
        public const string IviCapabilityGroupElementName = "IviCapabilityGroup";
        public const string IviComInstrumentClassElementName = "IviComInstrumentClass";
        public const string IviLxiSyncElementName = "IviLxiSync";
        public const string IviNetInstrumentClassElementName = "IviNetInstrumentClass";
        public const string LxiCapabilitiesElementName = "LXICapabilities";
        public const string DefaultInstrumentModelAttribute = "DefaultInstrumentModel";
        public const string DescriptionAttribute = "Description";
        public const string DesignValidationElementName = "DesignValidation";
        public const string EnabledAttribute = "Enabled";
        public const string ErrorCodeBaseAttribute = "ErrorCodeBase";
        public const string ExcludeRuleElementName = "DesignValidationExcludedRule";
        public const string GenerateSimulationCodeAttribute = "GenerateSimulationCode";
        public const string HelpSupportEmailAttribute = "HelpSupportEMail";
        public const string IdAttribute = "Id";
        public const string InstrumentFamilyElementName = "InstrumentFamily";
        public const string InstrumentManufacturerAttribute = "InstrumentManufacturer";
        public const string IsSupportedAttribute = "Supported";
        public const string IviCDriverElementName = "IviCDriver";
        public const string IviComDriverElementName = "IviComDriver";
        public const string IviInstrumentClassElementName = "IviInstrumentClass";
        public const string IviNetDriverElementName = "IviNetDriver";
        public const string LocalPathAttribute = "LocalPath";
        public const string ModelElementName = "InstrumentModel";
        public const string NameAttribute = "Name";
        public const string PrefixAttribute = "Prefix";
        public const string PrivateKeyFileAttribute = "PrivateKeyFilePath";
        public const string ProjectNameAttribute = "Name";
        public const string ProjectSettingsElementName = "ProjectSettings";
        public const string ProviderAttribute = "Provider";
        public const string PublicKeyFileAttribute = "PublicKeyFilePath";
        public const string RepeatedCapabilitiesElementName = "RepeatedCapability";
        public const string ResponseDefaultFloatSpecifierAttribute = "ResponseDefaultFloatSpecifier";
        public const string ResponseDefaultIntegerSpecifierAttribute = "ResponseDefaultIntegerSpecifier";
        public const string ResponseDefaultStringSpecifierAttribute = "ResponseDefaultStringSpecifier";
        public const string RootInterfaceAttribute = "RootInterface";
        public const string ScpiCompliantAttribute = "ScpiCompliant";
        public const string SourceCodeControlElementName = "Scc";
        public const string TypeLibNameAttribute = "TypeLibName";
        public const string VendorAttribute = "Vendor";
        public const string VersionAttribute = "Version";
        public const string WarningCodeBaseAttribute = "WarningCodeBase";
    }

    /// <summary>
    /// Element and attribute names of the driver parts of a design file, as XmlExporter writes them.
    /// </summary>
    internal static class DriverXmlNames
    {
        public const string AttrAllowNull = "AllowNull";
        public const string AttrAssemblyFileName = "AssemblyFileName";
        public const string AttrAssemblyName = "AssemblyName";
        public const string AttrAssociatedRepeatedCapability = "AssociatedRepeatedCapability";
        public const string AttrBaseInterface = "BaseInterface";
        public const string AttrCapabilityGroup = "CapabilityGroup";
        public const string AttrDefaultInterface = "DefaultInterface";
        public const string AttrDirection = "Direction";
        public const string AttrErrorCodeBase = "ErrorCodeBase";
        public const string AttrFileName = "FileName";
        public const string AttrGuid = "Guid";
        public const string AttrHelpContextId = "HelpContextId";
        public const string AttrHelpSummary = "HelpSummary";
        public const string AttrId = "Id";
        public const string AttrIdlIndex = "IdlIndex";
        public const string AttrImplementationStyle = "ImplementationStyle";
        public const string AttrInitRequired = "InitRequired";
        public const string AttrInterface = "Interface";
        public const string AttrIsArray = "IsArray";
        public const string AttrIviCFunction = "IviCFunction";
        public const string AttrIviCGetterParameter = "IviCGetterParameter";
        public const string AttrIviCParameter = "IviCParameter";
        public const string AttrIviCSetterParameter = "IviCSetterParameter";
        public const string AttrKind = "Kind";
        public const string AttrLibraryUuid = "LibraryUuid";
        public const string AttrName = "Name";
        public const string AttrNamespace = "Namespace";
        public const string AttrProgId = "ProgId";
        public const string AttrPublished = "Published";
        public const string AttrReplacedInterface = "ReplacedInterface";
        public const string AttrReturnValueHelpSummary = "ReturnValueHelpSummary";
        public const string AttrReturnValueIsArray = "ReturnValueIsArray";
        public const string AttrReturnValueIviCParameter = "ReturnValueIviCParameter";
        public const string AttrReturnValueType = "ReturnValueType";
        public const string AttrType = "Type";
        public const string AttrUseStandardPreamble = "UseStandardPreamble";
        public const string AttrVersionMajor = "VersionMajor";
        public const string AttrVersionMinor = "VersionMinor";
        public const string AttrWarningCodeBase = "WarningCodeBase";
        public const string ElemCustomField = "CustomField";
        public const string ElemIviComBaseInterface = "IviComBaseInterface";
        public const string ElemIviComClass = "IviComClass";
        public const string ElemIviComEnum = "IviComEnum";
        public const string ElemIviComErrorAndWarningCodesEnum = "ErrorAndWarningCodesEnum";
        public const string ElemIviComInterface = "IviComInterface";
        public const string ElemIviComMethod = "IviComMethod";
        public const string ElemIviComParameter = "IviComParameter";
        public const string ElemIviComProperty = "IviComProperty";
        public const string ElemIviComReferencedTypeLibrary = "IviComReferencedTypeLibrary";
        public const string ElemIviComTypeLibrary = "IviComTypeLibrary";
        public const string ElemMethodInstrumentCommand = "MethodInstrumentCommandMapEntry";
        public const string ElemSupported = "Supported";
    }

    /// <summary>
    /// Argument names given to ArgumentNullException.
    /// </summary>
    internal static class ArgumentNames
    {
        public const string ArgNameClass = "class";
        public const string ArgNameInfo = "info";
        public const string ArgNameIntf = "intf";
        public const string ArgNameMeth = "meth";
        public const string ArgNameMethOrProp = "methOrProp";
        public const string ArgNameParam = "param";
        public const string ArgNameParentMethodOrProperty = "parentMethodOrProperty";
        public const string ArgNameReader = "reader";
        public const string ArgNameType = "type";
        public const string ArgNameTypeLib = "typeLib";
    }
}

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The texts of the IVI-COM boilerplate pages: argument names, the tokens of the template
    /// fragments, the version formats, the model separators, and the type library of the IVI
    /// driver interfaces (IviDriverLib), whose root interface heads the hierarchy.
    /// </summary>
    public partial class IviComDriverBoilerplateGenerator
    {
        // argument names
        private const string NameArgument = "name";
        private const string DriverArgument = "driver";
        // tokens of the pages and fragments
        private const string IviComHierarchyListToken = "@@IVICOM_HIERARCHY_LIST@@";
        private const string IviDriverLibName = "IviDriverLib";
        private const string IviComRootInterfaceNameToken = "@@IVICOM_ROOT_INTERFACE_NAME@@";
        private const string IviComRootInterfaceLinkToken = "@@IVICOM_ROOT_INTERFACE_LINK@@";
        private const string FlatNamespaceListToken = "@@FLAT_NAMESPACE_LIST@@";
        private const string NamespaceNameToken = "@@NAMESPACE_NAME@@";
        private const string NamespaceLinkToken = "@@NAMESPACE_LINK@@";
        private const string InstallIviCFilesToken = "@@INSTALL_IVIC_FILES@@";
        private const string IviCPrefixToken = "@@IVIC_PREFIX@@";
        private const string IviCPrefixUpperToken = "@@IVIC_PREFIX_UPPER@@";
        private const string IviCPrefixLowerToken = "@@IVIC_PREFIX_LOWER@@";
        private const string CopyrightToken = "@@COPYRIGHT@@";
        private const string DriverNameToken = "@@DRIVER_NAME@@";
        private const string IviComAssemblyNameToken = "@@IVICOM_ASSEMBLY_NAME_MINUS_PATH_OR_EXTENSION@@";
        private const string IviComDllNameToken = "@@IVICOM_DLL_NAME_MINUS_PATH_OR_EXTENSION@@";
        private const string IviComNamespaceToken = "@@IVICOM_NAMESPACE@@";
        private const string VendorToken = "@@VENDOR@@";
        private const string DriverDescriptionToken = "@@DRIVER_DESCRIPTION@@";
        private const string DriverDocumentationFileNameToken = "@@DRIVER_DOCUMENTATION_FILE_NAME_NO_EXTEN@@";
        private const string DefaultModelToken = "@@DEFAULT_MODEL@@";
        private const string DriverVersionMajorDotMinorToken = "@@DRIVER_VERSION_MAJOR_DOT_MINOR@@";
        private const string DriverVersionMajorDotMinorDotBuildToken = "@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD@@";
        private const string DriverVersionMajorDotMinorDotBuildDotRevisionToken = "@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD_DOT_REVISION@@";
        private const string DriverVersionMajorToken = "@@DRIVER_VERSION_MAJOR@@";
        private const string DriverVersionMinorToken = "@@DRIVER_VERSION_MINOR@@";
        private const string SupportedModelsToken = "@@SUPPORTED_MODELS_NEWLINE_SEPARATED@@";
        private const string SupportedCapabilitiesListToken = "@@INTERNAL_BROWSABLE_SUPPORTED_CAPABILITIES_LIST@@";
        private const string RepCapListToken = "@@ACCESSING_REPCAPS_REPCAP_LIST@@";
        private const string RepCapDetailsTableToken = "@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_REPCAP_DETAILS_TABLE@@";
        private const string IviCRepCapDetailsTableToken = "@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_IVIC_REPCAP_DETAILS_TABLE@@";
        private const string ComplianceNameToken = "@@COMPLIANCE_NAME_INSTRUMENT_SPECIFIC@@";
        private const string InstrumentClassNameToken = "@@INSTRUMENT_CLASS_NAME@@";
        private const string InstrumentClassNameUpperToken = "@@INSTRUMENT_CLASS_NAME_IN_ALL_CAPS@@";
        private const string InstrumentClassNameLowerToken = "@@INSTRUMENT_CLASS_NAME_IN_ALL_LOWERCASE@@";
        private const string SpecVersionToken = "@@SPEC_VERSION_MAJOR_DOT_MINOR@@";
        private const string SupportedInstrumentClassesListToken = "@@SUPPORTED_INSTRUMENT_CLASSES_LIST@@";
        private const string CommandsSupportedByClassListToken = "@@INTERNAL_BROWSABLE_IVICOM_COMMANDS_SUPPORTED_BY_CLASS_LIST@@";
        private const string GroupNameToken = "@@GROUP_NAME@@";
        private const string GroupDescriptionToken = "@@GROUP_DESCRIPTION@@";
        private const string GroupSupportedToken = "@@GROUP_SUPPORTED@@";
        private const string RepCapNameToken = "###REPCAP_NAME###";
        private const string RepCapNameAnchorToken = "###REPCAP_NAME_ANCHOR###";
        private const string RepCapDynamicToken = "###REPCAP_DYNAMIC###";
        private const string RepCapIviComStyleToken = "###REPCAP_IVI_COM_STYLE###";
        private const string RepCapIviCStyleToken = "###REPCAP_IVI_C_STYLE###";
        private const string RepCapPhysicalNamesToken = "###REPCAP_PHYSICAL_NAMES###";
        private const string RepCapPhysicalNameToken = "###REPCAP_PHYSICAL_NAME###";
        private const string BoilerplateReferenceValuesToken = "###BOILERPLATE_REFERENCE_VALUES###";
        private const string BoilerplateCommandToken = "###BOILERPLATE_COMMAND###";
        private const string BoilerplateUseReferencesToken = "###BOILERPLATE_USE_REFERENCES###";
        private const string LinkHrefToken = "###LINK_HREF###";
        private const string BoilerplateCapabilityToken = "###BOILERPLATE_CAPABILITY###";
        // formats and separators
        private const string TwoPartVersionFormat = "{0}.{1}";
        private const string ThreePartVersionFormat = "{0}.{1}.{2}";
        private const string FourPartVersionFormat = "{0}.{1}.{2}.{3}";
        private const string ModelSeparator = ",";
        private const string HtmlModelSeparator = ", <br />";
        private const string ListItemFormat = "<li>{0}</li>";
        private const string MemberSeparator = ".";
        // class name shown for a driver with no default instrument class
        private const string CustomClassName = "Custom";
    }
}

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
        private const string key7 = "name";
        private const string key8 = "driver";
        // tokens of the pages and fragments
        private const string key9 = "@@IVICOM_HIERARCHY_LIST@@";
        private const string key10 = "IviDriverLib";
        private const string key11 = "@@IVICOM_ROOT_INTERFACE_NAME@@";
        private const string key12 = "@@IVICOM_ROOT_INTERFACE_LINK@@";
        private const string key13 = "@@FLAT_NAMESPACE_LIST@@";
        private const string key14 = "@@NAMESPACE_NAME@@";
        private const string key72 = "@@NAMESPACE_LINK@@";
        private const string key15 = "@@INSTALL_IVIC_FILES@@";
        private const string key16 = "@@IVIC_PREFIX@@";
        private const string key17 = "@@IVIC_PREFIX_UPPER@@";
        private const string key18 = "@@IVIC_PREFIX_LOWER@@";
        private const string key19 = "@@COPYRIGHT@@";
        private const string key20 = "@@DRIVER_NAME@@";
        private const string key21 = "@@IVICOM_ASSEMBLY_NAME_MINUS_PATH_OR_EXTENSION@@";
        private const string key22 = "@@IVICOM_DLL_NAME_MINUS_PATH_OR_EXTENSION@@";
        private const string key23 = "@@IVICOM_NAMESPACE@@";
        private const string key24 = "@@VENDOR@@";
        private const string key25 = "@@DRIVER_DESCRIPTION@@";
        private const string key26 = "@@DRIVER_DOCUMENTATION_FILE_NAME_NO_EXTEN@@";
        private const string key27 = "@@DEFAULT_MODEL@@";
        private const string key28 = "@@DRIVER_VERSION_MAJOR_DOT_MINOR@@";
        private const string key30 = "@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD@@";
        private const string key32 = "@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD_DOT_REVISION@@";
        private const string key34 = "@@DRIVER_VERSION_MAJOR@@";
        private const string key35 = "@@DRIVER_VERSION_MINOR@@";
        private const string key36 = "@@SUPPORTED_MODELS_NEWLINE_SEPARATED@@";
        private const string key39 = "@@INTERNAL_BROWSABLE_SUPPORTED_CAPABILITIES_LIST@@";
        private const string key40 = "@@ACCESSING_REPCAPS_REPCAP_LIST@@";
        private const string key41 = "@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_REPCAP_DETAILS_TABLE@@";
        private const string key42 = "@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_IVIC_REPCAP_DETAILS_TABLE@@";
        private const string key43 = "@@COMPLIANCE_NAME_INSTRUMENT_SPECIFIC@@";
        private const string key44 = "@@INSTRUMENT_CLASS_NAME@@";
        private const string key45 = "@@INSTRUMENT_CLASS_NAME_IN_ALL_CAPS@@";
        private const string key46 = "@@INSTRUMENT_CLASS_NAME_IN_ALL_LOWERCASE@@";
        private const string key47 = "@@SPEC_VERSION_MAJOR_DOT_MINOR@@";
        private const string key73 = "@@SUPPORTED_INSTRUMENT_CLASSES_LIST@@";
        private const string key51 = "@@INTERNAL_BROWSABLE_IVICOM_COMMANDS_SUPPORTED_BY_CLASS_LIST@@";
        private const string key56 = "@@GROUP_NAME@@";
        private const string key57 = "@@GROUP_DESCRIPTION@@";
        private const string key58 = "@@GROUP_SUPPORTED@@";
        private const string key59 = "###REPCAP_NAME###";
        private const string key60 = "###REPCAP_NAME_ANCHOR###";
        private const string key61 = "###REPCAP_DYNAMIC###";
        private const string key62 = "###REPCAP_IVI_COM_STYLE###";
        private const string key64 = "###REPCAP_IVI_C_STYLE###";
        private const string key63 = "###REPCAP_PHYSICAL_NAMES###";
        private const string key65 = "###REPCAP_PHYSICAL_NAME###";
        private const string key66 = "###BOILERPLATE_REFERENCE_VALUES###";
        private const string key67 = "###BOILERPLATE_COMMAND###";
        private const string key68 = "###BOILERPLATE_USE_REFERENCES###";
        private const string key69 = "###LINK_HREF###";
        private const string key70 = "###BOILERPLATE_CAPABILITY###";
        // formats and separators
        private const string key29 = "{0}.{1}";
        private const string key31 = "{0}.{1}.{2}";
        private const string key33 = "{0}.{1}.{2}.{3}";
        private const string key37 = ",";
        private const string key38 = ", <br />";
        private const string key50 = "<li>{0}</li>";
        private const string key71 = ".";
        // class name shown for a driver with no default instrument class
        private const string key54 = "Custom";
    }
}

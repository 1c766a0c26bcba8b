namespace ZennoVex.Nimbus.Build.Tasks.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written in the form StronglyTypedResourceBuilder gives, for Properties/Resources.resx
    // (embedded as ZennoVex.Nimbus.Build.Tasks.Properties.Resources.resources).
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.Nimbus.Build.Tasks.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Nimbus project file '{0}' has no NimbusProjectType element..
        /// </summary>
        internal static string Debug_NoDriverTypeInDriverProject {
            get {
                return ResourceManager.GetString("Debug_NoDriverTypeInDriverProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected driver kind '{0}' while loading the Nimbus design file..
        /// </summary>
        internal static string Debug_UnexpectedDriverTypeFile {
            get {
                return ResourceManager.GetString("Debug_UnexpectedDriverTypeFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected NimbusProjectType '{0}' in the Nimbus project file '{1}'..
        /// </summary>
        internal static string Debug_UnexpectedDriverTypeInProject {
            get {
                return ResourceManager.GetString("Debug_UnexpectedDriverTypeInProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected Nimbus project type '{0}'..
        /// </summary>
        internal static string Debug_UnexpectedNimbusProjectType {
            get {
                return ResourceManager.GetString("Debug_UnexpectedNimbusProjectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The driver key file '{0}' was not found..
        /// </summary>
        internal static string Error_KeyFileNotFound {
            get {
                return ResourceManager.GetString("Error_KeyFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Nimbus design file '{0}' does not exist..
        /// </summary>
        internal static string Error_NimbusDesignFileDNE {
            get {
                return ResourceManager.GetString("Error_NimbusDesignFileDNE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A Visual C++ tool failed:{0}{1}.
        /// </summary>
        internal static string Error_VcToolFailure {
            get {
                return ResourceManager.GetString("Error_VcToolFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Visual C++ tool '{0}' was not found..
        /// </summary>
        internal static string Error_VcToolNotFound {
            get {
                return ResourceManager.GetString("Error_VcToolNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content file not found: {0}.
        /// </summary>
        internal static string Message_Content_file_not_found_0 {
            get {
                return ResourceManager.GetString("Message_Content_file_not_found_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating Help from source {0} to {1} using manifest file {2}. HTML Help 3 compiled html help: {3}.
        /// </summary>
        internal static string Message_Generating_Help_from_source_0_to_1_using_manifest_file_2_HTML_Help_3_compiled_html_help_4 {
            get {
                return ResourceManager.GetString("Message_Generating_Help_from_source_0_to_1_using_manifest_file_2_HTML_Help_3_compiled_html_help_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manifest file not found: {0}.
        /// </summary>
        internal static string Message_Manifest_File_not_found_0 {
            get {
                return ResourceManager.GetString("Message_Manifest_File_not_found_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name collision: files included in this project cannot have the same name as a help topic: {0}.
        /// </summary>
        internal static string Message_Name_collision_Files_included_in_this_project_cannot_have_the_same_name_as_a_help_topic_0 {
            get {
                return ResourceManager.GetString("Message_Name_collision_Files_included_in_this_project_cannot_have_the_same_name_as_a_help_topic_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path '{0}' contains one or more invalid characters..
        /// </summary>
        internal static string Message_Path_0_contains_one_or_more_invalid_characters {
            get {
                return ResourceManager.GetString("Message_Path_0_contains_one_or_more_invalid_characters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown driver definition file format: {0}.
        /// </summary>
        internal static string Message_Unknown_driver_definition_file_format_0 {
            get {
                return ResourceManager.GetString("Message_Unknown_driver_definition_file_format_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating MATLAB wrapper files..
        /// </summary>
        internal static string Status_GeneratingMatlabWrapperFiles {
            get {
                return ResourceManager.GetString("Status_GeneratingMatlabWrapperFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading driver project '{0}'..
        /// </summary>
        internal static string Status_LoadingDriverProject {
            get {
                return ResourceManager.GetString("Status_LoadingDriverProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skipping task {0}: the Nimbus design file '{1}' does not exist..
        /// </summary>
        internal static string Warn_SkippingTaskNimbusDesignFileDNE {
            get {
                return ResourceManager.GetString("Warn_SkippingTaskNimbusDesignFileDNE", resourceCulture);
            }
        }
    }
}

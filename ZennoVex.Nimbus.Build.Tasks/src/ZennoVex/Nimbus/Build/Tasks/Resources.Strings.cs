namespace ZennoVex.Nimbus.Build.Tasks {
    /// <summary>
    ///   The strings the tasks look up on this class. Inside this namespace the name Resources
    ///   means this class, not <see cref="Properties.Resources"/>. The members in
    ///   Resources.Designer.cs read a resource set whose base name is hidden and which this tree
    ///   does not ship; these members read Properties/Resources.resx through
    ///   <see cref="Properties.Resources"/>.
    /// </summary>
    internal partial class Resources {
        
        internal static string Debug_NoDriverTypeInDriverProject => Properties.Resources.Debug_NoDriverTypeInDriverProject;
        
        internal static string Debug_UnexpectedDriverTypeFile => Properties.Resources.Debug_UnexpectedDriverTypeFile;
        
        internal static string Debug_UnexpectedDriverTypeInProject => Properties.Resources.Debug_UnexpectedDriverTypeInProject;
        
        internal static string Debug_UnexpectedNimbusProjectType => Properties.Resources.Debug_UnexpectedNimbusProjectType;
        
        internal static string Error_KeyFileNotFound => Properties.Resources.Error_KeyFileNotFound;
        
        internal static string Error_NimbusDesignFileDNE => Properties.Resources.Error_NimbusDesignFileDNE;
        
        internal static string Error_VcToolFailure => Properties.Resources.Error_VcToolFailure;
        
        internal static string Error_VcToolNotFound => Properties.Resources.Error_VcToolNotFound;
        
        internal static string Message_Content_file_not_found_0 => Properties.Resources.Message_Content_file_not_found_0;
        
        internal static string Message_Generating_Help_from_source_0_to_1_using_manifest_file_2_HTML_Help_3_compiled_html_help_4 => Properties.Resources.Message_Generating_Help_from_source_0_to_1_using_manifest_file_2_HTML_Help_3_compiled_html_help_4;
        
        internal static string Message_Manifest_File_not_found_0 => Properties.Resources.Message_Manifest_File_not_found_0;
        
        internal static string Message_Name_collision_Files_included_in_this_project_cannot_have_the_same_name_as_a_help_topic_0 => Properties.Resources.Message_Name_collision_Files_included_in_this_project_cannot_have_the_same_name_as_a_help_topic_0;
        
        internal static string Message_Path_0_contains_one_or_more_invalid_characters => Properties.Resources.Message_Path_0_contains_one_or_more_invalid_characters;
        
        internal static string Message_Unknown_driver_definition_file_format_0 => Properties.Resources.Message_Unknown_driver_definition_file_format_0;
        
        internal static string Status_GeneratingMatlabWrapperFiles => Properties.Resources.Status_GeneratingMatlabWrapperFiles;
        
        internal static string Status_LoadingDriverProject => Properties.Resources.Status_LoadingDriverProject;
        
        internal static string Warn_SkippingTaskNimbusDesignFileDNE => Properties.Resources.Warn_SkippingTaskNimbusDesignFileDNE;
    }
}

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Names shared by the help generators: the XPaths and attribute names of the help template
    /// manifest, the folder the HTML topics are written to, the variables replaced in titles and in
    /// the table of contents root topic, and the messages of the errors raised while the manifest is
    /// read.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Namespace of the help template manifest, bound to the "hm" prefix by
        /// <see cref="HtmlTemplate.ManifestNamespaceManager"/>.
        /// </summary>
        public const string ManifestNamespace = "urn:zennovex:nimbus:help-template-manifest";

        public const string BinaryDocumentXPath = "/hm:HelpTemplate/hm:Binaries/hm:Binary";
        public const string TopicDocumentXPath = "/hm:HelpTemplate/hm:Topics/hm:Topic";
        public const string TocDocumentXPath = "/hm:HelpTemplate/hm:TableOfContents";
        public const string TocChildNodes = "hm:Node";

        public const string FileAttribute = "File";
        public const string ConditionAttribute = "Condition";
        public const string OutputSubFolderAttribute = "OutputSubFolder";
        public const string UrlAttribute = "Url";
        public const string CleanUrlAttribute = "CleanUrl";
        public const string TitleAttribute = "Title";
        public const string ContentAttribute = "Content";

        /// <summary>
        /// Folder, under the output folder, that the manifest's topics are written to.
        /// </summary>
        public const string Images = "Html";

        /// <summary>
        /// Title of the help project: {0} is the vendor, {1} the driver's display name.
        /// </summary>
        public const string TopicFileTitle = "{0} - {1}";

        public const string DriverVariableToReplace = "@@DRIVER_NAME@@";
        public const string LibraryPrefixVariableToReplace = "@@LIBRARY_PREFIX@@";
        public const string TocLocalLinkVariableToReplace = "@@TOC_LOCAL_LINKS@@";
        public const string RootNodeVariableToReplace = "@@ROOT_NODE_F1_KEYWORD@@";

        /// <summary>
        /// Scheme prefix of Help 3 topic links ({0} of <see cref="TopicDivLink"/> is given without it).
        /// </summary>
        public const string ApplicationSchemeQualifier = "ms-xhelp:///?Id=";

        /// <summary>
        /// One link of the table of contents root topic: {0} is the URL, {1} the title.
        /// </summary>
        public const string TopicDivLink = "<div><a href=\"{0}\">{1}</a></div>";

        public const string ExceptionNoUrlOrContent = "A table of contents node of the help template manifest has neither a Url nor a Content attribute ({0}).";
        public const string ExceptionDuplicateUrl = "The help topic file name '{0}' is given more than once in the help template manifest.";
    }
}

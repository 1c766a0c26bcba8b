using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Base class of the driver help templates. A template is a set of files: one manifest (the
    /// .xml file among them) that lists the topics, binaries, table of contents and custom fields,
    /// and the HTML fragments and binaries that the generators read by name. The files are given as
    /// paths; a folder among the paths stands for every file in it. A fragment is found by its file
    /// name, or by its file name without the extension.
    /// </summary>
    public abstract class HtmlTemplate
    {
        private const string ManifestPrefix = "hm";
        private const string CustomFieldXPath = "/hm:HelpTemplate/hm:CustomFields/hm:CustomField";
        private const string CustomFieldTypeAttribute = "Type";
        private const string CustomFieldNameAttribute = "Name";

        private readonly Dictionary<string, string> filePaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string templateName;
        private readonly string helpName;
        private XmlDocument manifestDocument;
        private XmlNamespaceManager manifestNamespaceManager;

        /// <summary>
        /// Indexes the template files by file name. Two files of one name are an error: a fragment
        /// must have one source.
        /// </summary>
        /// <param name="templateFilePaths">Paths of the template files, or of folders holding them.</param>
        /// <param name="templateName">Name of the template, used in error messages.</param>
        /// <param name="helpName">Name of the help the template makes, used in error messages.</param>
        protected HtmlTemplate(IList<string> templateFilePaths, string templateName, string helpName)
        {
            if (templateFilePaths == null)
            {
                throw new ArgumentNullException("templateFilePaths");
            }

            this.templateName = templateName;
            this.helpName = helpName;

            foreach (var path in templateFilePaths)
            {
                var files = Directory.Exists(path) ? Directory.GetFiles(path) : new[] { path };
                foreach (var file in files)
                {
                    this.filePaths.Add(Path.GetFileName(file), file);
                }
            }
        }

        /// <summary>
        /// The manifest: the one .xml file among the template files, loaded on first use.
        /// </summary>
        public XmlDocument ManifestDocument
        {
            get
            {
                if (this.manifestDocument == null)
                {
                    var manifestPath = this.filePaths.Values.FirstOrDefault(p => string.Equals(Path.GetExtension(p), ".xml", StringComparison.OrdinalIgnoreCase));
                    if (manifestPath == null)
                    {
                        throw new FileNotFoundException(string.Format("The {0} help template ({1}) has no manifest (.xml) file.", this.helpName, this.templateName));
                    }

                    var document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(manifestPath);
                    this.manifestDocument = document;
                }

                return this.manifestDocument;
            }
        }

        /// <summary>
        /// Binds the "hm" prefix of the <see cref="Constants"/> XPaths to the manifest namespace.
        /// </summary>
        public XmlNamespaceManager ManifestNamespaceManager
        {
            get
            {
                if (this.manifestNamespaceManager == null)
                {
                    var manager = new XmlNamespaceManager(this.ManifestDocument.NameTable);
                    manager.AddNamespace(ManifestPrefix, Constants.ManifestNamespace);
                    this.manifestNamespaceManager = manager;
                }

                return this.manifestNamespaceManager;
            }
        }

        /// <summary>
        /// Returns the text of the fragment <paramref name="name"/>.
        /// </summary>
        /// <exception cref="FileNotFoundException">The template has no file of that name.</exception>
        public string GetHtmlFileContent(string name)
        {
            return File.ReadAllText(this.GetFilePath(name));
        }

        /// <summary>
        /// Returns the bytes of the binary file <paramref name="name"/>.
        /// </summary>
        /// <exception cref="FileNotFoundException">The template has no file of that name.</exception>
        public byte[] GetBinaryFileContent(string name)
        {
            return File.ReadAllBytes(this.GetFilePath(name));
        }

        /// <summary>
        /// Names of the custom fields that the manifest declares for <paramref name="fieldType"/>.
        /// </summary>
        public IEnumerable<string> GetCustomFieldNames(string fieldType)
        {
            return this.GetCustomFields(fieldType).Select(e => e.GetAttribute(CustomFieldNameAttribute)).ToList();
        }

        /// <summary>
        /// The fragment of a custom field (its @@-CUSTOM_REPLACEMENT-@@ token takes the field's
        /// text), or null when the manifest names no file for it.
        /// </summary>
        public string GetCustomFieldFileContent(string fieldType, string name)
        {
            var field = this.GetCustomFields(fieldType).FirstOrDefault(e => e.GetAttribute(CustomFieldNameAttribute) == name);
            var file = field == null ? null : field.GetAttribute(Constants.FileAttribute);
            return string.IsNullOrEmpty(file) ? null : this.GetHtmlFileContent(file);
        }

        private IEnumerable<XmlElement> GetCustomFields(string fieldType)
        {
            return this.ManifestDocument.SelectNodes(CustomFieldXPath, this.ManifestNamespaceManager)
                .OfType<XmlElement>()
                .Where(e => e.GetAttribute(CustomFieldTypeAttribute) == fieldType);
        }

        private string GetFilePath(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            string path;
            if (!this.filePaths.TryGetValue(name, out path))
            {
                path = this.filePaths.Where(p => string.Equals(Path.GetFileNameWithoutExtension(p.Key), name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
            }

            if (path == null)
            {
                throw new FileNotFoundException(string.Format("The {0} help template ({1}) has no file named {2}.", this.helpName, this.templateName, name), name);
            }

            return path;
        }

        // Fragments shared by the templates of every driver kind.
        public string HeaderTitle { get { return GetHtmlFileContent("Common_HeaderTitle"); } }
        public string CreatedWithNimbus { get { return GetHtmlFileContent("Common_CreatedWithNimbus"); } }
        public string Footer { get { return GetHtmlFileContent("Common_Footer"); } }
        public string FooterEmail { get { return GetHtmlFileContent("Common_FooterEmail"); } }
        public string CommonStyleSheetCss { get { return GetHtmlFileContent("Common_StyleSheet_Css"); } }
        public string CommonStyleSheetScript { get { return GetHtmlFileContent("Common_StyleSheet_Script"); } }
        public string CommonObjectCookie { get { return GetHtmlFileContent("Common_ObjectCookie"); } }
        public string CommonDevLangsDropdown { get { return GetHtmlFileContent("Common_DevLangs_Dropdown"); } }
        public string CommonDevLangsMenu { get { return GetHtmlFileContent("Common_DevLangs_Menu"); } }
        public string CommonIndexValue { get { return GetHtmlFileContent("Common_IndexValue"); } }
        public string CommonDesignParameterSummaryDefaultText { get { return GetHtmlFileContent("Common_Design_ParameterSummary_DefaultText"); } }
        public string CommonParameterDescription { get { return GetHtmlFileContent("Common_ParameterDescription"); } }
        public string CommonParameterDescriptionPrefix { get { return GetHtmlFileContent("Common_ParameterDescription_Prefix"); } }
        public string CommonModelsAll { get { return GetHtmlFileContent("Common_Models_All"); } }
        public string CommonModelsNone { get { return GetHtmlFileContent("Common_Models_None"); } }
        public string CommonModelsEntry { get { return GetHtmlFileContent("Common_Models_Entry"); } }
        public string CommonModelsEntryLast { get { return GetHtmlFileContent("Common_Models_EntryLast"); } }
        public string CommonRangesGreater { get { return GetHtmlFileContent("Common_Ranges_Greater"); } }
        public string CommonRangesGreaterOrEqual { get { return GetHtmlFileContent("Common_Ranges_GreaterOrEqual"); } }
        public string CommonRangesLess { get { return GetHtmlFileContent("Common_Ranges_Less"); } }
        public string CommonRangesLessOrEqual { get { return GetHtmlFileContent("Common_Ranges_LessOrEqual"); } }
        public string CommonRangesMinAndMax { get { return GetHtmlFileContent("Common_Ranges_MinAndMax"); } }
        public string CommonRangesMinOrMax { get { return GetHtmlFileContent("Common_Ranges_MinOrMax"); } }
        public string SupportedGroupCapabilityListEntry { get { return GetHtmlFileContent("Supported_GroupCapability_ListEntry"); } }
        public string SupportedGroupCapabilityListEntrySupported { get { return GetHtmlFileContent("Supported_GroupCapability_ListEntry_Supported"); } }
        public string SupportedGroupCapabilityListEntryNotSupported { get { return GetHtmlFileContent("Supported_GroupCapability_ListEntry_NotSupported"); } }
        public string AccessingRepCapsRepCapListItem { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_ListItem"); } }
        public string AccessingRepCapsRepCapDetailsPhysicalName { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_PhysicalName"); } }
        public string AccessingRepCapsRepCapDetailsDynamicYes { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_Dynamic_Yes"); } }
        public string AccessingRepCapsRepCapDetailsDynamicNo { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_Dynamic_No"); } }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Utility;
using System.IO;
using HtmlAgilityPack;
using System.Linq;
using System.Collections.Generic;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Generates HTML pages from a <see cref="DriverBase"/> source object
    /// using a <see cref="IviCDriverHtmlTemplate"/> template.
    /// </summary>
    /// <remarks>
    /// Derived generators create and manipulate a
    /// <see cref="StringBuilder"/> using the utility methods
    /// contained in this class (e.g., <see cref="ReplaceFooter"/>) and
    /// write the result to the HTML file.
    /// </remarks>
    public abstract class IviCDriverHtmlTemplatizedGenerator
    {
        /// <summary>
        /// The text string that is prepended and appended to text that needs
        /// to be changed in an instance.
        /// </summary>
        public const string EditHint = " (edit here) ";

        #region constructors

        /// <summary>
        /// Initializes a new instance of the object.
        /// </summary>
        protected IviCDriverHtmlTemplatizedGenerator(IviCDriverHtmlTemplate template)
        {
            if (template == null) throw new ArgumentNullException("template");
            this.template = template;
        }

        #endregion

        /// <summary>The template used to generate HTML pages from an object model.</summary>
        public IviCDriverHtmlTemplate Template
        {
            get { return template; }
        }

        /// <summary>
        /// Determines whether a reference to a given type should be
        /// represented as a hyperlink to a separate page that contains
        /// information about that type or no hyperlink.
        /// </summary>
        /// <param name="type">The type in question as part of a data type
        /// description.</param>
        /// <returns>true, if a reference to that type should be represented as a
        /// hyperlink, false otherwise.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="future implementation will depend on instance data")]
        protected bool ShouldLinkType(IviCType type)
        {
            if (type == null) throw new ArgumentNullException("type");

            // Types are not linked because users often mistake this for
            // linking type definitions or for linking to enumeration values,
            // and the base types (such as Int32) don't have a page anyway.
            return false;
        }

        /// <summary>
        /// Creates a hyperlink from a function to its documentation
        /// in a suitable HTML file.
        /// </summary>
        /// <param name="func">The function that is supposed to refer to its
        /// documentation.</param>
        /// <returns>A string containing HTML to construct such a link.</returns>
        protected string GetLink(IviCFunction func) {
            if (func == null) throw new ArgumentNullException("func");
            return HtmlFileGenerator.GetLink(func);
        }

        /// <summary>
        /// Creates a hyperlink from an attribute to its documentation
        /// in a suitable HTML file.
        /// </summary>
        /// <param name="attr">The attribute that is supposed to refer to its
        /// documentation.</param>
        /// <returns>A string containing HTML to construct such a link.</returns>
        protected string GetLink(IviCAttribute attr)
        {
            if (attr == null) throw new ArgumentNullException("attr");
            return HtmlFileGenerator.GetLink(attr);
        }

        /// <summary>
        /// Creates a hyperlink from a branch node to its documentation
        /// in a suitable HTML file.
        /// </summary>
        /// <param name="branch">The branch node that is supposed to refer to
        /// its documentation.</param>
        /// <returns>A string containing HTML to construct such a link.</returns>
        protected string GetLink(IviCBranchNode branch)
        {
            if (branch == null) throw new ArgumentNullException("branch");
            return HtmlFileGenerator.GetLink(branch);
        }

        /// <summary>
        /// Creates a hyperlink from the library to its documentation
        /// in a suitable HTML file.
        /// </summary>
        /// <param name="library">The library that is supposed to refer to
        /// its documentation.</param>
        /// <param name="kind">Determines the link's target in the file.</param>
        /// <returns>A string containing HTML to construct such a link.</returns>
        protected string GetLink(IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind kind)
        {
            if (library == null) throw new ArgumentNullException("library");
            return HtmlFileGenerator.GetLink(library, kind);
        }

        /// <summary>
        /// Wraps the <paramref name="text"/> in a design tag that makes it
        /// available in the visual editor. If <paramref name="design"/> is
        /// false, the text is returned unchanged.
        /// </summary>
        /// <param name="text">The text to be wrapped.</param>
        /// <param name="id">An ID that is unique for the design tag.</param>
        /// <param name="design">Whether to emit the design tags or not.</param>
        /// <returns>The wrapped text, or <paramref name="text"/> itself.</returns>
        protected string ReplaceDesignTags(string text, string id, bool design)
        {
            if (text == null) throw new ArgumentNullException("text");
            if (id == null) throw new ArgumentNullException("id");

            if (design)
            {
                // The id is inserted without escaping, so it must already be a valid attribute
                // value; the text is placed as raw markup.
                return string.Format("<gb:EditText runat=\"server\" id=\"{0}\">{1}</gb:EditText>", id, text);
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Replaces the header tags within the html source with the driver
        /// name, the header text, the Nimbus version and the common
        /// style sheet, cookie and language selection parts.
        /// </summary>
        /// <param name="driver">The driver that holds the info to replace
        /// the header placeholder values.</param>
        /// <param name="source">The html source which should contain the 
        /// header placeholders.</param>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source)
        {
            ReplaceHeader(driver, source, false);
        }

        /// <summary>
        /// Replaces the header tags within the html source with the driver
        /// name, the header text, the Nimbus version and the common
        /// style sheet, cookie and language selection parts.
        /// </summary>
        /// <param name="driver">The driver that holds the info to replace
        /// the header placeholder values.</param>
        /// <param name="source">The html source which should contain the 
        /// header placeholders.</param>
        /// <param name="design">Whether to emit the design tags or not.</param>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source, bool design)
        {
            if (driver == null) throw new ArgumentNullException("driver");
            if (source == null) throw new ArgumentNullException("source");

            // DriverName is replaced before the other tags, so any DriverName tag that appears
            // inside the header text or version inserted below stays in the output unreplaced.
            source.Replace("<?$DriverName?>",
                           driver.Name);
            source.Replace("<?$DriverVendor?>",
                           TextUtil.TextToHtmlNonBreakingSpace(GetHeaderText(driver)));
            source.Replace("<?$NimbusVersion?>",
                           TextUtil.TextToHtmlNonBreakingSpace(Template.CreatedWithNimbus));
            
            if (design)
            {
                // In design mode the style sheet is inlined as CSS and the cookie and language
                // selection parts are dropped, so the visual editor sees a static page.
                source.Replace("<?$CommonStyleSheetCss?>",
                               Template.CommonStyleSheetCss);
                source.Replace("<?$ObjectCookieAssignment?>",
                               String.Empty);
                source.Replace("<?$CommonDevLangsDropdown?>",
                               String.Empty);
                source.Replace("<?$CommonDevLangsMenu?>",
                               String.Empty);
            }
            else
            {
                source.Replace("<?$CommonStyleSheetCss?>",
                    Template.CommonStyleSheetScript);
                source.Replace("<?$ObjectCookieAssignment?>",
                    Template.CommonObjectCookie);
                source.Replace("<?$CommonDevLangsDropdown?>",
                    Template.CommonDevLangsDropdown);
                source.Replace("<?$CommonDevLangsMenu?>",
                    Template.CommonDevLangsMenu);
            }
        }

        /// <summary>
        /// Replaces the footer tag within the html source with the footer
        /// text built from the values contained in the driver info object.
        /// </summary>
        /// <param name="driver">The driver that holds the info to replace
        /// the footer placeholder values.</param>
        /// <param name="source">The html source which should contain the 
        /// footer placeholder.</param>
        protected void ReplaceFooter(DriverBase driver, StringBuilder source)
        {
            if (driver == null) throw new ArgumentNullException("driver");
            if (source == null) throw new ArgumentNullException("source");

            // The whole footer is inserted at the FooterEmailAddress placeholder in the page; the
            // same tag name is used again inside GetFooterEmail for the address itself.
            source.Replace("<?$FooterEmailAddress?>", GetFooterText(driver));
        }

        /// <summary>
        /// Fills each custom field placeholder of the given field type, such as
        /// "&lt;?$Type.Kind?&gt;", from customFields, resolving link tags in the value. A field
        /// with no value is blanked, but a field with a value and no field template keeps its
        /// placeholder in the output.
        /// </summary>
        protected void ReplaceCustomFields(DriverBase driver,
            Dictionary<string, string> customFields,
            StringBuilder source, string fieldType)
        {
            if (customFields == null) throw new ArgumentNullException("customFields");
            if (source == null) throw new ArgumentNullException("source");
            if (fieldType == null) throw new ArgumentNullException("fieldType");
            
            // Only field names known to the template are handled; extra keys in customFields are
            // ignored.
            foreach (string fieldKind in this.Template.GetCustomFieldNames(fieldType))
            {
                string placeholder = String.Format("<?${0}.{1}?>", fieldType, fieldKind);
                string value;

                if (customFields.TryGetValue(fieldKind, out value))
                {
                    string fieldTemplate = this.Template.GetCustomFieldTemplate(fieldType, fieldKind);
                    if (fieldTemplate != null)
                    {
                        // The value is parsed as HTML, so its href targets can be function or
                        // attribute names that become page links.
                        value = ResolveLinkTags(driver, value);
                        fieldTemplate = fieldTemplate.Replace("<?$SoftwareModuleCustomField.Value?>", value);
                        source.Replace(placeholder, fieldTemplate);
                    }

                }
                else
                {
                    // Missing values remove the placeholder so no raw tag reaches the page.
                    source.Replace(placeholder, String.Empty);
                }
            }
        }

        /// <summary>
        /// Returns value unchanged when it contains no href attribute; otherwise the document is
        /// rewritten by HtmlAgilityPack, which may change formatting compared with the input.
        /// </summary>
        private string ResolveLinkTags(DriverBase driver, string value)
        {
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            htmlDoc.LoadHtml(value);

            // DescendantsAndSelf includes the root, so every anchor in the fragment is visited,
            // including nested ones.
            var linkAttributes = htmlDoc.DocumentNode.DescendantsAndSelf("a")
               .SelectMany(n => n.Attributes)
               .Where(a => a.Name == "href")
            .ToList();

            if (!linkAttributes.Any()) {
                return value;   // Performance: No changes, so we don't have to stream back.
            }

            foreach (var a in linkAttributes) {
                a.Value = this.ResolveLinkTag(driver, a.Value);
            }

            using (var writer = new StringWriter()) {
                // Empty elements are written self-closed so the saved fragment stays well formed.
                htmlDoc.OptionWriteEmptyNodes = true;
                htmlDoc.Save(writer);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Resolution order is the hierarchy placeholder, then a function name, then an attribute
        /// name; a name matching both resolves to the function. Unknown names are returned
        /// unchanged, so ordinary URLs pass through.
        /// </summary>
        private string ResolveLinkTag(DriverBase driver, string linkName)
        {
            if (linkName == "<?$HierarchySourceUrl?>")
                return driver.IviC.Library.Prefix + "Attributes_Function_Hierarchy";

            // Resolve function names to the URL of the function
            var func = driver.IviC.Library.FindFunctionByName(linkName, false);
            if (func != null) {
                return this.GetLink(func);
            }

            var attr = driver.IviC.Library.FindAttributeByName(linkName, false);
            if (attr != null) {
                return this.GetLink(attr);
            }

            return linkName;
        }

        /// <summary>
        /// Builds an index entry from the common index template for the
        /// given function and key names.
        /// </summary>
        protected string GetIndexValue(string fName, string kName)
        {
            if (fName == null) throw new ArgumentNullException("fName");
            if (kName == null) throw new ArgumentNullException("kName");

            // Each call starts from a fresh copy of the index template, so the shared template
            // text is never modified.
            StringBuilder source = new StringBuilder(Template.CommonIndexValue);
            source.Replace("<?$FunctionName?>", fName);
            source.Replace("<?$KeyName?>", kName);
            return source.ToString();
        }

        /// <summary>
        /// Returns the anchor name of a repeated capability of the driver.
        /// </summary>
        protected string GetRepCapAnchorFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            // For example, a qualified name "Ch.Trace" gives the anchor "ChTrace"; a capability
            // not in the driver gives an empty anchor.
            return GetRepCapQualifiedNameFromDriver(driver, repCap)
                .Replace(".", ""); // Anchors don't support dots.
        }

        /// <summary>
        /// Returns the name of the repeated capability if the driver
        /// contains it, an empty string otherwise.
        /// </summary>
        protected string GetRepCapQualifiedNameFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            if (driver == null) throw new ArgumentNullException("driver");
            if (repCap == null) throw new ArgumentNullException("repCap");

            // The returned name is repCap.Name as is, without any driver qualification, even
            // though the method name suggests otherwise.
            if (driver.RepeatedCapabilities.Contains(repCap))
            {
                return repCap.Name;
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Extracts the HTML from the Header template file and replaces
        /// the tags with values from the driver supplied.
        /// </summary>
        /// <param name="driver">The driver that holds the specific values
        /// that the tags should be replaced with.</param>
        /// <returns>The string contianing the text for the header.</returns>
        private string GetHeaderText(DriverBase driver)
        {
            StringBuilder header = new StringBuilder(Template.HeaderTitle);
            header.Replace("<?$HeaderTitle?>", driver.Name);
            return header.ToString();
        }

        /// <summary>
        /// Extracts the HTML from the Footer template file and replaces
        /// the tags with values from the driver supplied.
        /// </summary>
        /// <param name="driver">The driver that holds the specific values
        /// that the tags should be replaced with.</param>
        /// <returns>The string containing the text for the footer.</returns>
        private string GetFooterText(DriverBase driver)
        {
            StringBuilder footer = new StringBuilder(Template.Footer);
            footer.Replace("<?$FooterSupport?>", GetFooterEmail(driver));
            footer.Replace("<?$FooterCopyright?>", driver.Copyright);
            footer.Replace("<?$FooterLink?>", driver.Vendor);
            return footer.ToString();
        }

        /// <summary>
        /// Extracts the HTML from the Footer template file to create a
        /// mailto field from a non-empty SoftwareModule.HelpSupportEmail.
        /// </summary>
        /// <param name="driver">The driver that holds the specific values
        /// that the tags should be replaced with.</param>
        private string GetFooterEmail(DriverBase driver)
        {
            StringBuilder footerEmail = new StringBuilder();
            // Throws if HelpSupportEmail is null; an empty address yields an empty string, so the
            // footer shows no mailto link.
            if (driver.HelpSupportEmail.Length > 0)
            {
                footerEmail.Append(Template.FooterEmail);
                footerEmail.Replace("<?$FooterEmailAddress?>", driver.HelpSupportEmail);
                // The driver name is filled in after the address, so a DriverName tag inside the
                // address text is also replaced.
                footerEmail.Replace("<?$DriverName?>", driver.Name);
            }
            return footerEmail.ToString();
        }

        #region fields

        /// <summary>
        /// Template used to generate HTML pages.
        /// </summary>
        private IviCDriverHtmlTemplate template;

        #endregion
    }
}

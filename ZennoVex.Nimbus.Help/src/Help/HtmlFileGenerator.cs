using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EvneVex.Utility;
using HtmlAgilityPack;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Abstract base class for HTML file writers.A<see cref="HtmlFileGenerator"/> performs substitutions on
    /// <see cref="HtmlTemplate"/> objects to generate complete HTML files.
    /// </summary>
    public abstract class HtmlFileGenerator
    {
        #region Fields

        /// <summary>
        /// Edit hint to include in all comment tags for design-time output.
        /// </summary>
        public const string EditHint = " (edit here) ";

        /// <summary>
        /// Non-modifiable copy of <see cref="HtmlTemplate"/> property data used in output generation.
        /// </summary>
        private readonly HtmlTemplate tmpl;

        #endregion // Fields

        #region Construction

        /// <summary>
        /// Construct an <see cref="HtmlFileGenerator"/> from an <see cref="HtmlTemplate"/>.
        /// </summary>
        /// <param name="template">
        /// An <see cref="HtmlTemplate"/> containing correctly populated output generation properties.
        /// </param>
        protected HtmlFileGenerator(HtmlTemplate template)
        {
            this.tmpl = template;
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        /// Gets a non-modifiable copy of the current HTML template being used in output generation.
        /// </summary>
        protected HtmlTemplate Template
        {
            get { return this.tmpl; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Replaces the design-time placehoder tags in <paramref name="text"/> with design-time tag sequences
        /// containing the <paramref name="text"/> argument.
        /// <param name="text">String to replace according to <paramref name="design"/>.</param>
        /// <param name="id">
        /// Identifier of type <see cref="System.String"/> that will be included in the design-time output.
        /// </param>
        /// <param name="design">
        /// Indicates whether to build design-time text as output (output will contain markup and edit hints)
        /// or to build deployment time text as output.
        /// </param>
        /// <returns>
        /// <paramref name="text"/> if <paramref name="design"/> is <see langword="false"/>.
        /// <para>-or-</para>
        /// <para>
        /// Design-time text including text markup tags with <paramref name="text"/> stored as the content
        /// of the data-* HTML attribute of each text markup tag if <paramref name="design"/> is
        /// <see langword="true"/>.
        /// </para>
        /// </returns>
        /// </summary>
        protected string ReplaceDesignTags(string text, string id, bool design)
        {
            string result;

            if (design)
            {
                // The design-time marker carries the text in its data-text attribute; the text is
                // HTML-encoded so quotes and markup characters stay inside the attribute.
                result = String.Format("<text id='{0}' data-text='{1}' (edit here) ></text>", id, WebUtility.HtmlEncode(text));
            }
            else
            {
                result = text;
            }

            return result;
        }

        /// <summary>
        /// Replaces the header placeholder tags in <paramref name="source"/> with header output.
        /// </summary>
        /// <param name="driver">Driver used to initialize header output.</param>
        /// <param name="source"><see cref="StringBuilder"/> containing the string to perform replacement on.</param>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source)
        {
            ReplaceHeader(driver, source, false);
        }

        /// <summary>
        /// Replaces the header placeholder tags in <paramref name="source"/> with header output.
        /// </summary>
        /// <param name="driver">Driver used to initialize header output.</param>
        /// <param name="source"><see cref="StringBuilder"/> containing the string to perform replacement on.</param>
        /// <param name="design">Boolean flag indicating if design-time output is desired.</param>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source, bool design)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The main header title takes the raw driver name, while the subtitle and created-with
            // lines go through the non-breaking-space conversion so they stay on one line.
            source.Replace("@@-CPH_Header_Main-@@", driver.Name);
            source.Replace("@@-CPH_Subtitle-@@", StringUtility.TextToHtmlNonBreakingSpace(this.GetHeaderTitle(driver)));
            source.Replace("@@-CPH_Created_With_Nimbus-@@", StringUtility.TextToHtmlNonBreakingSpace(this.Template.CreatedWithNimbus));

            // Design output inlines the style sheet CSS and blanks the cookie and
            // language-selector placeholders; deployment output uses the script form of the style
            // sheet and fills all three.
            if (design)
            {
                source.Replace("@@-CPH_StyleSheet-@@", this.Template.CommonStyleSheetCss);
                source.Replace("@@-CPH_Common_Object_Cookie-@@", String.Empty);
                source.Replace("@@-CPH_DevLang_Dropdown-@@", String.Empty);
                source.Replace("@@-CPH_DevLang_Menu-@@", String.Empty);
            }
            else
            {
                source.Replace("@@-CPH_StyleSheet-@@", this.Template.CommonStyleSheetScript);
                source.Replace("@@-CPH_Common_Object_Cookie-@@", this.Template.CommonObjectCookie);
                source.Replace("@@-CPH_DevLang_Dropdown-@@", this.Template.CommonDevLangsDropdown);
                source.Replace("@@-CPH_DevLang_Menu-@@", this.Template.CommonDevLangsMenu);
            }
        }

        /// <summary>
        /// Replaces the footer placeholder tags in <paramref name="source"/> with footer output.
        /// </summary>
        /// <param name="driver">Driver instance to use to populate substitutions in footer text.</param>
        /// <param name="source"><see cref="StringBuilder"/> containing the string to perform replacement on.</param>
        protected void ReplaceFooter(DriverBase driver, StringBuilder source)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            source.Replace("@@-CPH_Footer_Text-@@", this.GetFooterText(driver));
        }

        /// <summary>
        /// Replaces the custom placeholder tags in <paramref name="source"/> with custom output.
        /// </summary>
        /// <param name="driver">Driver instance to use to populate substitutions in custom field text.</param>
        /// <param name="customFields">
        /// A dictionary of custom field replacement text.  Must contain an entry for every custom field in the
        /// HTMLTemplates XML.
        /// </param>
        /// <param name="source"><see cref="StringBuilder"/> containing the string to perform replacement on.</param>
        /// <param name="fieldType">The custom field type to be processed.</param>
        protected void ReplaceCustomFields(
            DriverBase driver,
            Dictionary<string, string> customFields,
            StringBuilder source,
            string fieldType)
        {
            // Only field names declared by the template for this field type are visited, so
            // dictionary entries with no matching template field are ignored.
            foreach (var customFieldName in this.Template.GetCustomFieldNames(fieldType))
            {
                // The tag repeats the field name, e.g. type "Page" and name "Notes" give
                // "@@Page:Notes:Notes@@".
                var replacementTag = String.Format("@@{0}:{1}:{1}@@", fieldType, customFieldName);
                string replacementText;

                // A missing dictionary entry does not throw; its tag is removed from the output
                // instead.
                if (customFields.TryGetValue(customFieldName, out replacementText))
                {
                    var replacementFileContent = this.Template.GetCustomFieldFileContent(fieldType, customFieldName);

                    // When the dictionary has the field but the template has no file content for
                    // it, the tag is left in the output unchanged.
                    if (replacementFileContent != null)
                    {
                        // Links are rewritten before the text is placed into the field's file
                        // content, so only links written in the supplied text are rewritten, not
                        // links in the template file.
                        replacementText = this.ExpandReplacementTextLinks(driver, replacementText);
                        replacementFileContent = replacementFileContent.Replace(
                            "@@-CUSTOM_REPLACEMENT-@@",
                            replacementText);
                        source.Replace(replacementTag, replacementFileContent);
                    }
                }
                else
                {
                    //
                    // Field name was not found in the given dictionary, remove any references to it from the template
                    // output.
                    //
                    source.Replace(replacementTag, string.Empty);
                }
            }
        }

        /// <summary>
        /// Expand HTML element contents containing links (href elements) in replacement text.
        /// </summary>
        /// <param name="driver">Driver instance to use to populate substitutions in links.</param>
        /// <param name="content">Content to separate and expand links in.</param>
        /// <returns>A format string containing the input content with expanded links.</returns>
        private string ExpandReplacementTextLinks(DriverBase driver, string content)
        {
            var replacementHtml = new HtmlDocument();
            replacementHtml.LoadHtml(content);

            // Every element, including the document node itself, is searched, so href attributes
            // are found at any depth and on any element type.
            var hrefAttributes = replacementHtml.DocumentNode.DescendantsAndSelf("*")
                .SelectMany(node => node.Attributes)
                .Where<HtmlAttribute>(attribute => attribute.Name == "href")
                .ToList();

            // With no href attributes the original string comes back untouched, which avoids the
            // parse-and-save round trip that can change markup formatting.
            if (!hrefAttributes.Any())
            {
                return content;
            }

            foreach (var hrefAttribute in hrefAttributes)
            {
                hrefAttribute.Value = this.ExpandHrefAttribute(driver, hrefAttribute.Value);
            }

            var writer = new StringWriter();
            // Empty nodes are written in their closed form when the document is saved back to
            // text.
            replacementHtml.OptionWriteEmptyNodes = true;
            replacementHtml.Save(writer);
            return writer.ToString();
        }
        #endregion // Methods

        #region Utility methods

        /// <summary>
        /// Gets the correct file name for an index value found in HTML file names.
        /// </summary>
        /// <param name="fName">The value to use for the "Index&lt;<c>value for fName</c>&gt;" column.</param>
        /// <param name="kName">The value to use for the "Index&lt;<c>value for kName</c>&gt;" column.</param>
        /// <returns>An index value for instance names as they appear in HTML file names.</returns>
        protected string GetIndexValue(string fName, string kName)
        {
            // The template's index pattern supplies both markers, e.g. a pattern of
            // "@@-F_NAME-@@_@@-K_NAME-@@" with "a" and "b" gives "a_b".
            var indexValue = new StringBuilder(this.Template.CommonIndexValue);
            indexValue.Replace("@@-F_NAME-@@", fName);
            indexValue.Replace("@@-K_NAME-@@", kName);
            return indexValue.ToString();
        }

        /// <summary>
        /// Helper method to get HTML anchor name (elements containing attribute "a" with the "name" property set to
        /// a non-null value) of <paramref name="repCap"/> as it would appear in an HTML file name.
        /// </summary>
        /// <param name="driver">Driver instance to get repeated capabilities from.</param>
        /// <param name="repCap">Repeated capability reference.</param>
        /// <returns>An empty string if <paramref name="repCap"/> is null.</returns>
        protected string GetRepCapAnchorFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            // Hyphens are removed from the qualified name to form the anchor, e.g. "Ch-1" becomes
            // "Ch1"; a capability not in the driver gives an empty anchor.
            return GetRepCapQualifiedNameFromDriver(driver, repCap).Replace("-", string.Empty);
        }

        /// <summary>
        /// Helper method to get the qualified name (name, not including file extension) of
        /// <paramref name="repCap"/> from the Nimbus XML project file <paramref name="driver"/>.
        /// </summary>
        /// <param name="driver">Driver instance to get repeated capabilities from.</param>
        /// <param name="repCap">Repeated capability reference.</param>
        /// <returns>An empty string if <paramref name="repCap"/> is null.</returns>
        protected string GetRepCapQualifiedNameFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            // Only capabilities the driver itself lists yield a name; any other capability,
            // including one from a different driver, yields an empty string.
            if (driver.RepeatedCapabilities.Contains(repCap))
            {
                return repCap.Name;
            }

            return string.Empty;
        }
        #endregion // Utility methods

        #region Implementation methods

        /// <summary>
        /// Builds the header title string for the driver.
        /// </summary>
        /// <returns>Header HTML string.</returns>
        private string GetHeaderTitle(DriverBase driver)
        {
            // The header title template gets the driver name and a kind text supplied by the
            // derived class.
            var header = new StringBuilder(this.Template.HeaderTitle);
            header.Replace("@@-TITLE-@@", driver.Name);
            header.Replace("@@-DRIVER_KIND-@@", this.GetDriverKindText(driver));
            return header.ToString();
        }

        /// <summary>
        /// Builds the HTML string for the footer contents.
        /// </summary>
        /// <returns>Footer HTML string.</returns>
        private string GetFooterText(DriverBase driver)
        {
            var footerHtml = new StringBuilder(this.Template.Footer);
            // The email part is built first and may be empty, so a driver with no support email
            // leaves no email markup in the footer.
            footerHtml.Replace("@@-EMAIL-@@", GetEmail(driver));
            footerHtml.Replace("@@-COPYRIGHT-@@", driver.Copyright);
            footerHtml.Replace("@@-VENDOR-@@", driver.Vendor);

            return footerHtml.ToString();
        }

        /// <summary>
        /// Builds the HTML string for the email text.
        /// </summary>
        /// <returns>Email HTML string.</returns>
        private string GetEmail(DriverBase driver)
        {
            var email = new StringBuilder();

            // The email fragment is added only for a non-empty address; HelpSupportEmail must not
            // be null, because its Length is read.
            if (driver.HelpSupportEmail.Length > 0)
            {
                email.Append(Template.FooterEmail);
                email.Replace("@@-Email-@@", driver.HelpSupportEmail);
                email.Replace("@@-TITLE-@@", driver.Name);
            }

            return email.ToString();
        }

        /// <summary>
        /// Given a <see cref="DriverBase"/> return its kind as text.
        /// </summary>
        /// <returns>Text based value of the kind of driver.</returns>
        protected abstract string GetDriverKindText(DriverBase driver);

        /// <summary>
        /// Expands the content of HTML "href" elements in content.
        /// </summary>
        /// <param name="driver">Driver containing the content item.</param>
        /// <param name="hrefAttrValue">The content of an HTML element with the "href" attribute specified.</param>
        protected abstract string ExpandHrefAttribute(DriverBase driver, string hrefAttrValue);
        #endregion // Implementation methods
    }
}

/*
 * Builds the table-of-contents root page of an IviC driver's help from a named template, and
 * supplies the entry markup for table-of-contents topics. Each generator instance makes one root
 * node id at construction. GetTocRootFileContent writes that id into the template before filling
 * the header, footer and driver-specific tokens. GetTopicLink does not use that state; it only
 * formats one list item.
 */
using System;
using System.Text;

namespace ZennoVex.Nimbus.Help
{
    public class IviCDriverTocRootGenerator : IviCDriverHtmlFileGenerator
    {
        // Tokens of the table of contents root topic; they are the boilerplate pages' tokens of the
        // same meaning, so one template text serves both.
        private const string TEXT_TOC_ROOT_NODE_ID = "###TOC_ROOT_NODE_ID###";
        private const string TEXT_INSTALLATION_IVIC_FILES = "###INSTALLATION_IVIC_FILES###";
        private const string TEXT_PREFIX = "###DRIVER_IVI_FUNCTIONS_PREFIX###";
        private const string TEXT_UPPERCASE_PREFIX = "###DRIVER_IVI_FUNCTIONS_PREFIX_UPPER###";
        private const string TEXT_LOWERCASE_PREFIX = "###DRIVER_IVI_FUNCTIONS_PREFIX_LOWER###";
        private const string TEXT_COPYRIGHT = "###DRIVER_COPYRIGHT###";
        private const string TEXT_DRIVER_NAME = "###DRIVER_NAME###";
        private const string TEXT_VENDOR_NAME = "###DRIVER_VENDOR###";
        private const string TEXT_BRANCH_DESCRIPTION = "###DRIVER_LONG_DESCRIPTION###";
        private const string TEXT_DRIVER_DISPLAY_NAME = "###DRIVER_DESCRIPTION###";
        private const string TEXT_DRIVER_DEFAULT_INSTRUMENT_MODEL = "###DRIVER_INSTRUMENT_MODEL_ID_DEFAULT_VALUE###";
        private const string TEXT_DRIVER_VERSION_MAJOR_MINOR = "###DRIVER_VERSION_MAJORMINOR###";
        private const string TEXT_DRIVER_VERSION_MAJOR_MINOR_BUILD = "###DRIVER_VERSION_MAJORMINORBUILD###";
        private const string TEXT_DRIVER_VERSION_MAJOR_MINOR_BUILD_REVISION = "###DRIVER_VERSION_MAJORMINORBUILDREVISION###";
        private const string TEXT_DRIVER_VERSION_MAJOR = "###DRIVER_VERSION_MAJOR###";
        private const string TEXT_DRIVER_VERSION_MINOR = "###DRIVER_VERSION_MINOR###";
        private const string TEXT_DRIVER_SUPPORTED_INSTRUMENT_MODELS = "###DRIVER_MODEL_LIST###";

        // Scheme prefix stripped from topic links, as HelpTopicGenerator.GetTopicLink does.
        private const string TOPIC_FILE_EXTENSION = Constants.ApplicationSchemeQualifier;

        public IviCDriverTocRootGenerator(IviCDriverHtmlTemplate template)
            : base(template)
        {
            // The id is a fresh GUID in hyphenated 36-character form, made once per instance.
            // Every root page produced by the same generator therefore carries the same id, which
            // TocRootNodeId returns.
            TocRootNodeId = Guid.NewGuid().ToString("D");
        }

        public string GetTocRootFileContent(string name, DriverBase driver)
        {
            // An empty name is rejected the same way as a null one, with ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (driver == null)
                throw new ArgumentNullException("driver");

            // StringBuilder.Replace swaps every occurrence of a token, so a token used several
            // times in the template is filled at each place.
            var sb = new StringBuilder(Template.GetHtmlFileContent(name));

            sb.Replace(TEXT_TOC_ROOT_NODE_ID, TocRootNodeId);

            ReplaceHeader(driver, sb);
            ReplaceFooter(driver, sb);
            // Placeholders are replaced last, so any of their tokens that the header or footer
            // text carries are filled as well.
            ReplacePlaceholders(driver, sb);

            return sb.ToString();
        }

        private string _tocRootNodeId;
        public string TocRootNodeId 
        {
            get { return _tocRootNodeId; }
            private set { _tocRootNodeId = value; }
        }

        /// <summary>
        /// topicURL must not be null, since StartsWith is called on it.
        /// </summary>
        public string GetTopicLink(string topicTitle, string topicURL)
        {

            // The prefix test ignores case, and only one leading copy of the qualifier is removed.
            if (topicURL.StartsWith(TOPIC_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
                topicURL = topicURL.Substring(TOPIC_FILE_EXTENSION.Length);

            // Emits one sitemap list item in the HTML Help contents format. The title ({1})
            // becomes the Name parameter and the URL ({0}) becomes the Local path.
            return String.Format(@"<LI><OBJECT type=""text/sitemap"">
                                    <PARAM name=""ImageNumber"" value=""1"">
                                    <PARAM name=""Name"" value=""{1}"">
                                    <PARAM name=""Local"" value=""{0}"">
                                    </OBJECT>
                                    </LI>", topicURL, topicTitle);
        }

        /// <summary>
        /// No token's text occurs inside another token, so the order of these replacements does not
        /// change the result.
        /// </summary>
        private void ReplacePlaceholders(DriverBase driver, StringBuilder sb)
        {

            sb.Replace(TEXT_INSTALLATION_IVIC_FILES, Template.InstallationIviCFiles);
            sb.Replace(TEXT_PREFIX, driver.IviC.Library.Prefix);
            sb.Replace(TEXT_UPPERCASE_PREFIX, driver.IviC.Library.Prefix.ToUpper());
            sb.Replace(TEXT_LOWERCASE_PREFIX, driver.IviC.Library.Prefix.ToLower());
            sb.Replace(TEXT_COPYRIGHT, driver.Copyright);
            sb.Replace(TEXT_DRIVER_NAME, driver.Name);
            sb.Replace(TEXT_VENDOR_NAME, driver.Vendor);
            sb.Replace(TEXT_BRANCH_DESCRIPTION, driver.IviC.Description);
            // The display-name token is filled with driver.Name, the same text as the driver-name
            // token.
            sb.Replace(TEXT_DRIVER_DISPLAY_NAME, driver.Name);
            sb.Replace(TEXT_DRIVER_DEFAULT_INSTRUMENT_MODEL, driver.DefaultInstrumentModel);
            sb.Replace(TEXT_DRIVER_VERSION_MAJOR_MINOR, string.Format("{0}.{1}", 
                driver.IviC.Version.Major, driver.IviC.Version.Minor));
            sb.Replace(TEXT_DRIVER_VERSION_MAJOR_MINOR_BUILD, string.Format("{0}.{1}.{2}", 
                driver.IviC.Version.Major, driver.IviC.Version.Minor, driver.IviC.Version.Build));
            sb.Replace(TEXT_DRIVER_VERSION_MAJOR_MINOR_BUILD_REVISION, string.Format("{0}.{1}.{2}.{3}", 
                driver.IviC.Version.Major, driver.IviC.Version.Minor, driver.IviC.Version.Build, 
                driver.IviC.Version.Revision));
            sb.Replace(TEXT_DRIVER_VERSION_MAJOR, driver.IviC.Version.Major.ToString());
            sb.Replace(TEXT_DRIVER_VERSION_MINOR, driver.IviC.Version.Minor.ToString());
            // The comma-separated model list gains a space after each comma, so A,B,C is shown as
            // A, B, C.
            sb.Replace(TEXT_DRIVER_SUPPORTED_INSTRUMENT_MODELS, driver.SupportedModels.Replace(",", ", "));

        }

    }
}

using System;
using System.Text;
using System.Linq;
using ZennoVex.Nimbus.IviC;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// This class generates documentation files for IVI-C libraries
    /// </summary>
    public class IviCLibraryHtmlFileGenerator : IviCDriverHtmlFileGenerator
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="template"></param>
        public IviCLibraryHtmlFileGenerator(IviCDriverHtmlTemplate template)
            :
            base(template)
        {
            // all done
        }

        /// <summary>
        /// Gets the help file contents
        /// </summary>
        public string GetFileContent(IviCLibrary library, PageKind kind, DriverBase driver)
        {
            return GetFileContent(library, kind, driver, false);
        }

        /// <summary>
        /// Gets the help file contents
        /// </summary>
        public string GetFileContent(IviCLibrary library, PageKind kind, DriverBase driver, bool design)
        {
            // validate
            if (null == library)
            {
                throw new ArgumentNullException("library");
            }

            // validate
            if (null == driver)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder documentation = new StringBuilder();

            // get the appropriate template
            switch (kind)
            {
                case PageKind.FunctionsAndAttributes:

                    // get the template
                    documentation.Append(Template.IviCLibraryFileContent);

                    break;

                case PageKind.FunctionsOnly:

                    // get the template
                    documentation.Append(Template.IviCLibraryFunctionsFileContent);

                    break;

                case PageKind.AttributesOnly:

                    // get the template
                    documentation.Append(Template.IviCLibraryAttributesFileContent);

                    break;
            }

            // substitute header information
            ReplaceHeader(driver, documentation, design);

            // substitute footer information
            ReplaceFooter(driver, documentation);

            // substitute tokens
            documentation.Replace(@"##FrameworkCodePrefix##", library.Prefix + @"_");
            // Replace is case-sensitive, so this token is separate from ##FrameworkCodePrefix##.
            // For the prefix "ag" it becomes "AG_ATTR".
            documentation.Replace(@"##FRAMEWORKCODEPREFIX##", library.Prefix.ToUpper() + @"_" + "ATTR");
            documentation.Replace(@"##FC##", library.Prefix);
            // For the prefix "Ag", the macro form is "AG" and the function form is "ag".
            documentation.Replace(@"##FC_MACROPREFIX##", library.Prefix.ToUpper());
            documentation.Replace(@"##FC_FCNPREFIX##", library.Prefix.ToLower());

            // substitute custom tokens
            documentation.Replace(@"##IviCLibraryFunctionTable##", this.GetIviCLibraryFunctionTable(library));
            // Both tables are built for every kind of page. A template without a placeholder
            // simply leaves that table out.
            documentation.Replace(@"##IviCLibraryAttributeTable##", this.GetIviCLibraryAttributeTable(library));

            // return the result
            return documentation.ToString();
        }

        /// <summary>
        /// Gets the list of function entries
        /// </summary>
        private string GetIviCLibraryFunctionTable(IviCLibrary library)
        {
            StringBuilder entries = new StringBuilder();

            // Excluded functions are left out. The rest are sorted by Name rather than
            // PrefixedName, and OrderBy is stable, so equal names keep the order GetAllFunctions
            // gives them.
            foreach (IviCFunction function in library.GetAllFunctions().Where(x => !x.Excluded).OrderBy(x => x.Name))
            {
                // AppendLine puts a line break after every entry, including the last one.
                entries.AppendLine(this.GetIviCLibraryFunctionEntry(function));
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets the IviC library functions entry
        /// </summary>
        private string GetIviCLibraryFunctionEntry(IviCFunction function)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCLibraryFunction);
            entry.Replace(@"##IviCFunctionName##", function.PrefixedName);
            entry.Replace(@"##IviCFunctionDescription##", StringUtility.TextToHtmlAttribute(function.HelpSummary));
            entry.Replace(@"##IviCFunctionLink##", IviCDriverHtmlFileGenerator.GetLink(function));

            return entry.ToString();
        }

        /// <summary>
        /// Gets the list of attribute entries
        /// </summary>
        private string GetIviCLibraryAttributeTable(IviCLibrary library)
        {
            StringBuilder entries = new StringBuilder();

            // Excluded attributes are left out, and the rest are sorted by Name. Functions are
            // handled the same way above.
            foreach (IviCAttribute attribute in library.GetAllAttributes().Where(x => !x.Excluded).OrderBy(x => x.Name))
            {
                entries.AppendLine(this.GetIviCLibraryAttributeEntry(attribute));
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets the IviC library attribute entry
        /// </summary>
        private string GetIviCLibraryAttributeEntry(IviCAttribute attribute)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCLibraryAttribute);
            entry.Replace(@"##IviCAttributeName##", attribute.PrefixedName);
            entry.Replace(@"##IviCAttributeDescription##", StringUtility.TextToHtmlAttribute(attribute.HelpSummary));
            entry.Replace(@"##IviCAttributeLink##", IviCDriverHtmlFileGenerator.GetLink(attribute));

            return entry.ToString();
        }

        /// <summary>
        /// This chooses which library template GetFileContent uses: the combined page, functions
        /// only, or attributes only.
        /// </summary>
        /// <summary>
        /// Ends the file name of the functions-and-attributes page after the library prefix (see
        /// IviCDriverIdElements.GetLibraryIdElement).
        /// </summary>
        public const string LibraryTopicFileNameSuffix = "-lib-functions-attributes" + IviCDriverTopicNames.TopicFileExtension;

        public enum PageKind
        {
            FunctionsAndAttributes,
            FunctionsOnly,
            AttributesOnly,
        }
    }
}

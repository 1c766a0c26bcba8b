/*
 * Builds HTML help pages for one COM type library's namespace by filling placeholder tokens in
 * template strings taken from Template. Each of the four page methods starts from its own page
 * template and applies the header, footer and custom-field replacements. It then substitutes the
 * namespace name and one or more section blocks. Each section is built in two levels: per-item
 * nodes sorted by name are joined into a list, and that list is wrapped in a section template only
 * when it is non-empty. The overloads without a design flag pass false.
 */
using System;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
    public class IviComNamespaceHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {
        public IviComNamespaceHtmlFileGenerator(IviComDriverHtmlTemplate template) :
            base(template)
        {
        }

        /// <summary>
        /// Same as the three-argument overload with design set to false.
        /// </summary>
        public string GetFileContent(IviComTypeLibrary typeLib, DriverBase driver) {
            return GetFileContent(typeLib, driver, false);
        }

        /// <summary>
        /// Builds the full namespace page with summary, classes, interfaces and enums. The section
        /// lists are inserted after %%NAMESPACE%% has already been replaced, so any token text
        /// inside names or summaries stays unreplaced.
        /// </summary>
        public string GetFileContent(IviComTypeLibrary typeLib, DriverBase driver, bool design)
        {
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            // StringBuilder.Replace changes every occurrence, so a token that appears several
            // times in the template is filled everywhere.
            StringBuilder fileContent = new StringBuilder(Template.IviComNamespaceFileContent);
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, typeLib.CustomFields, fileContent, "TemplateAdvertisement");
            fileContent.Replace("%%NAMESPACE%%", typeLib.Namespace);
            // Only this namespace summary passes through ReplaceDesignTags with the design flag;
            // the per-item summaries below get TextToHtmlAttribute alone.
            fileContent.Replace("%%HELP_SUMMARY%%",
                ReplaceDesignTags(StringUtility.TextToHtmlAttribute(typeLib.HelpSummary), "DivID", design));
            fileContent.Replace("%%CLASSES%%", GetClasses(typeLib));
            fileContent.Replace("%%INTERFACES%%", GetInterfaces(typeLib));
            fileContent.Replace("%%ENUMS%%", GetEnums(typeLib));
            return fileContent.ToString();
        }

        public string GetClassesNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver) {
            return GetClassesNodeFileContent(typeLib, driver, false);
        }

        /// <summary>
        /// Builds a page listing only the classes. Unlike the full page, no %%HELP_SUMMARY%%
        /// replacement is made, so that token would stay if this template held it.
        /// </summary>
        public string GetClassesNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver, bool design) {
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            StringBuilder fileContent = new StringBuilder(Template.IviComNamespaceClassesNodeFileContent);
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, typeLib.CustomFields, fileContent, "TemplateAdvertisement");
            fileContent.Replace("%%NAMESPACE%%", typeLib.Namespace);
            fileContent.Replace("%%CLASSES%%", GetClasses(typeLib));
            return fileContent.ToString();
        }

        public string GetInterfacesNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver) {
            return GetInterfacesNodeFileContent(typeLib, driver, false);
        }

        /// <summary>
        /// Same steps as the classes page, but filling only %%INTERFACES%% from the interfaces
        /// template.
        /// </summary>
        public string GetInterfacesNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver, bool design) {
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            StringBuilder fileContent = new StringBuilder(Template.IviComNamespaceInterfacesNodeFileContent);
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, typeLib.CustomFields, fileContent, "TemplateAdvertisement");
            fileContent.Replace("%%NAMESPACE%%", typeLib.Namespace);
            fileContent.Replace("%%INTERFACES%%", GetInterfaces(typeLib));
            return fileContent.ToString();
        }

        public string GetEnumsNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver) {
            return GetEnumsNodeFileContent(typeLib, driver, false);
        }

        /// <summary>
        /// Same steps as the classes page, but filling only %%ENUMS%% from the enums template.
        /// </summary>
        public string GetEnumsNodeFileContent(IviComTypeLibrary typeLib, DriverBase driver, bool design) {
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            StringBuilder fileContent = new StringBuilder(Template.IviComNamespaceEnumsNodeFileContent);
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, typeLib.CustomFields, fileContent, "TemplateAdvertisement");
            fileContent.Replace("%%NAMESPACE%%", typeLib.Namespace);
            fileContent.Replace("%%ENUMS%%", GetEnums(typeLib));
            return fileContent.ToString();
        }

        /// <summary>
        /// Yields an empty string when the library has no classes, so %%CLASSES%% is removed
        /// instead of leaving an empty section. For example, zero classes gives "" from
        /// GetClassList, its length is 0, and nothing is appended.
        /// </summary>
        private string GetClasses(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            string classes = GetClassList(typeLib);
            if (classes.Length > 0) {
                output.Append(Template.IviComNamespaceClasses);
                // The section template is expected to carry %%CLASS_LIST%%, where the joined nodes
                // go.
                output.Replace("%%CLASS_LIST%%", classes);
            }

            return output.ToString();
        }

        /// <summary>
        /// Same empty-section rule as GetClasses, applied to interfaces.
        /// </summary>
        private string GetInterfaces(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            string interfaces = GetInterfacesList(typeLib);
            if (interfaces.Length > 0) {
                output.Append(Template.IviComNamespaceInterfaces);
                output.Replace("%%INTERFACE_LIST%%", interfaces);
            }

            return output.ToString();
        }

        /// <summary>
        /// Same empty-section rule as GetClasses, applied to enums and the %%ENUMS_LIST%% token.
        /// </summary>
        private string GetEnums(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            string enums = GetEnumsList(typeLib);
            if (enums.Length > 0) {
                output.Append(Template.IviComNamespaceEnums);
                output.Replace("%%ENUMS_LIST%%", enums);
            }

            return output.ToString();
        }


        /// <summary>
        /// Nodes are ordered by Name, and each one is followed by a line break, so a non-empty list
        /// always ends with a newline. For example, classes "B" and "A" produce A's node, a
        /// newline, B's node, a newline.
        /// </summary>
        private string GetClassList(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            foreach (IviComClass iviClass in typeLib.Classes.OrderBy(f => f.Name)) {
                output.AppendLine(GetClassNode(iviClass));
            }

            return output.ToString();
        }

        private string GetInterfacesList(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            foreach (IviComInterface iface in typeLib.Interfaces.OrderBy(f => f.Name)) {
                output.AppendLine(GetInterfaceNode(iface));
            }

            return output.ToString();
        }

        private string GetEnumsList(IviComTypeLibrary typeLib) {
            StringBuilder output = new StringBuilder();
            // Enums are collected through GetAllEnums(true) rather than a collection property,
            // then sorted by name like the other lists.
            foreach (IviComEnum enEnum in typeLib.GetAllEnums(true).OrderBy(f => f.Name)) {
                output.AppendLine(GetEnumNode(enEnum));
            }

            return output.ToString();
        }

        /// <summary>
        /// Fills one class entry. The name is inserted unchanged, while the summary is converted
        /// with TextToHtmlAttribute, and GetLink supplies the help file name.
        /// </summary>
        private string GetClassNode(IviComClass iviClass) {
            StringBuilder output = new StringBuilder(Template.IviComNamespaceClass);
            output.Replace("%%CLASS_NAME%%", iviClass.Name);
            output.Replace("%%CLASS_HELP_SUMMARY%%", StringUtility.TextToHtmlAttribute(iviClass.HelpSummary));
            output.Replace("%%CLASS_HELP_FILENAME%%", GetLink(iviClass));
            return output.ToString();
        }

        /// <summary>
        /// Same pattern as GetClassNode, using the interface template and tokens.
        /// </summary>
        private string GetInterfaceNode(IviComInterface iface) {
            StringBuilder output = new StringBuilder(Template.IviComNamespaceInterface);
            output.Replace("%%INTERFACE_NAME%%", iface.Name);
            output.Replace("%%INTERFACE_HELP_SUMMARY%%", StringUtility.TextToHtmlAttribute(iface.HelpSummary));
            output.Replace("%%INTERFACE_HELP_FILENAME%%", GetLink(iface));
            return output.ToString();
        }

        /// <summary>
        /// Same pattern as GetClassNode, using the enum template and tokens.
        /// </summary>
        private string GetEnumNode(IviComEnum iviEnum) {
            StringBuilder output = new StringBuilder(Template.IviComNamespaceEnum);
            output.Replace("%%ENUM_NAME%%", iviEnum.Name);
            output.Replace("%%ENUM_HELP_SUMMARY%%", StringUtility.TextToHtmlAttribute(iviEnum.HelpSummary));
            output.Replace("%%ENUM_HELP_FILENAME%%", GetLink(iviEnum));
            return output.ToString();
        }
    }
}

/*
 * Builds the HTML help pages for constructors by copying a page template from `Template` into a
 * `StringBuilder` and replacing its `{placeholder}` tokens with names, links, syntax blocks and
 * descriptions. There are two page kinds. One is a page for a single constructor. The other is an
 * overload page that lists every constructor of the parent type sharing the given constructor's
 * name, ordered by parameter count. Both take a `design` flag; when it is set, the Visual Basic
 * syntax block is left out and the design-tag handling of the summary changes. Class and struct
 * parents get separate list templates.
 */
using System;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Creates constructor help pages.
    /// </summary>
    public class IviNetConstructorHtmlFileGenerator : IviNetMethodAndPropertyHtmlFileGenerator
    {
        /// <summary>
        /// Initializes a new instance of the IviNetConstructorHtmlFileGenerator class.
        /// </summary>
        public IviNetConstructorHtmlFileGenerator(IviNetDriverHtmlTemplate template) : base(template)
        {
        }

        /// <summary>
        /// Gets the file content for a constructor node.
        /// </summary>
        public string GetFileContent(IviNetMethod ctor, DriverBase driver)
        {
            // Non-design page: the syntax section includes both the Visual Basic and the C#
            // blocks.
            return GetFileContent(ctor, driver, false);
        }

        /// <summary>
        /// Gets the file content for a constructor node.
        /// </summary>
        public string GetFileContent(IviNetMethod ctor, DriverBase driver, bool design)
        {
            if (ctor == null)
            {
                throw new ArgumentNullException("ctor");
            }
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The template is copied, so each call starts from the unfilled text.
            // `StringBuilder.Replace` substitutes every occurrence of a token, and a token absent
            // from the template is simply left alone.
            var fileContent = new StringBuilder(Template.IviNetConstructorFileContent);

            // Header, footer and custom fields are filled first. Because the later `Replace` calls
            // scan the whole builder, any of the following tokens carried in by that inserted text
            // are filled as well.
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, ctor.CustomFields, fileContent, IviNetCustomFieldTypes.ConstructorPage);
            // The display name passes `ctor.IsOverloaded` as the last argument, while the full
            // name below passes false, so the two can differ for an overloaded constructor.
            fileContent.Replace("{ctorName}", Environment.GetNimbusCSharp().GetName(ctor, false, ctor.IsOverloaded));
            // Qualified parent type name, a dot, then the constructor name. For example, a type
            // `A.B.Widget` with constructor name `Widget` gives `A.B.Widget.Widget`.
            fileContent.Replace("{ctorFullName}", string.Format("{0}.{1}", Environment.GetNimbusCSharp().GetNamespaceQualifiedName(ctor.ParentType), Environment.GetNimbusCSharp().GetName(ctor, false, false)));
            fileContent.Replace("{typeNamespace}", ctor.ParentType.Namespace);
            fileContent.Replace("{typeAssemblyLink}", GetLink(ctor.ParentType.Assembly));
            fileContent.Replace("{typeAssemblyName}", ctor.ParentType.Assembly.Name);
            fileContent.Replace("{typeAssemblyFileName}", ctor.ParentType.Assembly.FileName);
            fileContent.Replace("{typeName}", Environment.GetNimbusCSharp().GetName(ctor.ParentType));
            fileContent.Replace("{typeLink}", GetLink(ctor.ParentType));
            fileContent.Replace("{ctorSyntax}", GetSyntax(ctor, design));
            // The summary is first converted with `TextToHtmlAttribute`, then passed through
            // `ReplaceDesignTags` with the "SummaryMarker" key and the design flag.
            fileContent.Replace("{ctorDescription}", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(ctor.HelpSummary), "SummaryMarker", design));
            fileContent.Replace("{conditionalParameterDescriptions}", GetConditionalParametersDescriptions(ctor, design, driver));
            fileContent.Replace("{conditionalExceptions}", GetConditionalExceptions(ctor));
            fileContent.Replace("{typeKind}", GetParentTypeKind(ctor));
            
            return fileContent.ToString();
        }

        private string GetConditionalExceptions(IviNetMethod ctor)
        {
            // Returns an empty string, so the `{conditionalExceptions}` token is removed and no
            // exceptions text appears on the page.
            return string.Empty;
        }

        private string GetConditionalParametersDescriptions(IviNetMethod ctor, bool design, DriverBase driver)
        {
            var description = new StringBuilder();

            // With zero parameters this returns an empty string, so the whole parameter section
            // disappears rather than showing an empty list.
            if (ctor.Parameters.Count > 0)
            {
                description.Append(Template.IviNetConstructorParameterDescriptions);
                description.Replace("{ctorParameterDescriptions}", GetParameterDescriptionEntries(ctor, design, driver)); 
            }

            return description.ToString();
        }

        private string GetSyntax(IviNetMethod ctor, bool design)
        {
            var method = new StringBuilder();

            // In design mode only the C# block is emitted.
            if (!design)
            {
                method.Append(GetSyntaxVisualBasic(ctor));
            }

            method.Append(GetSyntaxCSharp(ctor));

            return method.ToString();
        }

        private string GetSyntaxVisualBasic(IviNetMethod ctor)
        {
            var method = new StringBuilder(Template.IviNetConstructorSyntaxVisualBasic);

            method.Replace("{ctorName}", Environment.GetNimbusVisualBasic().GetName(ctor, false, false));
            method.Replace("{ctorParameters}", GetSyntaxVisualBasicParameters(ctor));

            return method.ToString();
        }

        private string GetSyntaxCSharp(IviNetMethod ctor)
        {
            var method = new StringBuilder(Template.IviNetConstructorSyntaxCSharp);

            // The C# syntax block takes its name from `Environment.GetCSharp()`, while the page
            // titles use `GetNimbusCSharp()`.
            method.Replace("{ctorName}", Environment.GetCSharp().GetName(ctor, false, false));
            method.Replace("{ctorParameters}", GetSyntaxCSharpParameters(ctor));

            return method.ToString();
        }

        public string GetOverloadedConstructorNodeFileContent(IviNetMethod ctor, DriverBase driver)
        {
            return GetOverloadedConstructorNodeFileContent(ctor, driver, false);
        }

        /// <summary>
        /// Builds the overload page for a constructor name, using the same header, footer and
        /// custom-field steps as the single-constructor page, plus a list of all same-named
        /// constructors.
        /// </summary>
        public string GetOverloadedConstructorNodeFileContent(IviNetMethod ctor, DriverBase driver, bool design)
        {
            if (ctor == null)
            {
                throw new ArgumentNullException("ctor");
            }
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            var fileContent = new StringBuilder(Template.IviNetOverloadedConstructorNode);

            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, ctor.CustomFields, fileContent, IviNetCustomFieldTypes.ConstructorPage);
            fileContent.Replace("{typeNamespace}", ctor.ParentType.Namespace);
            fileContent.Replace("{typeAssemblyLink}", GetLink(ctor.ParentType.Assembly));
            // Both trailing flags are false here, unlike the single-constructor page, which passes
            // `IsOverloaded`.
            fileContent.Replace("{ctorNameWithGenericArguments}", Environment.GetNimbusCSharp().GetName(ctor, false, false));
            fileContent.Replace("{ctorFullName}", string.Format("{0}.{1}", Environment.GetNimbusCSharp().GetNamespaceQualifiedName(ctor.ParentType), Environment.GetNimbusCSharp().GetName(ctor, false, false)));
            fileContent.Replace("{typeAssemblyName}", ctor.ParentType.Assembly.Name);
            fileContent.Replace("{typeAssemblyFileName}", ctor.ParentType.Assembly.FileName);
            fileContent.Replace("{typeName}", Environment.GetNimbusCSharp().GetName(ctor.ParentType));
            fileContent.Replace("{typeLink}", GetLink(ctor.ParentType));
            fileContent.Replace("{overloadedConstructors}", GetOverloadedConstructorsSection(ctor));

            return fileContent.ToString();
        }

        private string GetOverloadedConstructorsSection(IviNetMethod ctor)
        {
            var section = new StringBuilder();
            // Each listed constructor ends with a line break, so the text is non-empty whenever at
            // least one constructor matched.
            var constructors = GetOverloadedConstructors(ctor);

            if (constructors.Length > 0)
            {
                // The class or struct wrapper template is chosen by the parent's type. For any
                // other parent kind, nothing is appended and the section stays empty.
                if (ctor.ParentType is IviNetClass)
                {
                    section.Append(Template.IviNetClassConstructors);
                    section.Replace("{classConstructorList}", constructors);
                }
                else if (ctor.ParentType is IviNetStruct)
                {
                    section.Append(Template.IviNetStructConstructors);
                    section.Replace("{structConstructorList}", constructors);
                }
                // Runs after the wrapper template is appended, so the title token inside it is the
                // one filled.
                section.Replace("{constructorListSectionTitle}", Resources.GetConstructorsSectionTitle());
            }

            return section.ToString();
        }

        private string GetOverloadedConstructors(IviNetMethod overloadedConstructor)
        {
            // Collects constructors from `GetAllMethods(true)`, sorted by parameter count, then by
            // `NameWithGenericArguments`. For example, constructors taking (), (string) and (int)
            // list the parameterless one first, then the two one-parameter ones ordered by that
            // name.
            var constructors = new StringBuilder();

            // Get all constructors with matching name
            foreach (var ctor in overloadedConstructor.ParentType.GetAllMethods(true).Where(c => c.IsConstructor && c.Name == overloadedConstructor.Name).OrderBy(c => c.Parameters.Count).ThenBy(c => c.NameWithGenericArguments))
            {
                constructors.AppendLine(GetOverloadedConstructor(ctor));
            }

            return constructors.ToString();
        }

        private string GetOverloadedConstructor(IviNetMethod ctor)
        {
            var constructor = new StringBuilder();

            // Picks the class or struct entry template from the parent's type. For any other kind,
            // the builder stays empty, the replacements below change nothing, and the entry is
            // blank.
            if (ctor.ParentType is IviNetClass)
            {
                constructor.Append(Template.IviNetClassConstructor);
                constructor.Replace("{ctorParentTypeName}", Environment.GetNimbusCSharp().GetName((IviNetClass)ctor.ParentType));
            }
            else if (ctor.ParentType is IviNetStruct)
            {
                constructor.Append(Template.IviNetStructConstructor);
                constructor.Replace("{ctorParentTypeName}", Environment.GetNimbusCSharp().GetName((IviNetStruct)ctor.ParentType));
            }
            // Passes true as the last argument, unlike the page-title calls, which pass false or
            // `IsOverloaded`.
            constructor.Replace("{ctorName}", Environment.GetNimbusCSharp().GetName(ctor, false, true));
            // The list entry uses the converted summary directly, without `ReplaceDesignTags`.
            constructor.Replace("{ctorDescription}", StringUtility.TextToHtmlAttribute(ctor.HelpSummary));
            constructor.Replace("{ctorLink}", GetLink(ctor, false));

            return constructor.ToString();
        }
    }
}

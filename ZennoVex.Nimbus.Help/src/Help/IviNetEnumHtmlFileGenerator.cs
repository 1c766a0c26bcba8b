#region Using Directives

using System;
using System.Text;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviNet;

#endregion

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    ///   Generates HTML file content for IVI-Net enum types.
    /// </summary>
    /// <remarks>
    ///   This class generates HTML file content for an IVI-Net enum type.
    /// </remarks>
    public class IviNetEnumHtmlFileGenerator : IviNetDriverHtmlFileGenerator
    {
        /// <summary>
        ///   Instantiate a file generator using the specified template.
        /// </summary>
        /// <param name="template">
        ///   The template to use when generating file content.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///   The <paramref name="template" /> argument is <see langword="null" />.
        /// </exception>
        public IviNetEnumHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
        }

        /// <summary>
        ///   Creates output for the specified IVI-Net enum type.
        /// </summary>
        public string GetFileContent(IviNetEnum enm, DriverBase driver)
        {
            // Non-design output. The Visual Basic syntax block is included and empty help stays
            // empty.
            return GetFileContent(enm, driver, false);
        }

        public string GetFileContent(IviNetEnum enm, DriverBase driver, bool design)
        {
            if (enm == null) throw new ArgumentNullException("enm");
            if (driver == null) throw new ArgumentNullException("driver");
            StringBuilder sb = new StringBuilder(this.Template.IviNetEnumFileContent);

            ReplaceHeader(driver, sb, design);
            ReplaceFooter(driver, sb);
            ReplaceCustomFields(driver, enm.CustomFields, sb, "!!ENUM!!");

            sb.Replace("??nimbus:link-to-containing-assembly/??", IviNetDriverHtmlFileGenerator.GetLink(enm.Assembly));
            sb.Replace("??nimbus:values-index/??", GetIndexValues(enm));
            // Runs before the value list is inserted. Only the page template's own values slot
            // receives the syntax block, while the value list fills its inner slot itself.
            sb.Replace("??nimbus:values/??", GetSyntax(enm, design));
            sb.Replace("??nimbus:containing-assembly-name/??", enm.Assembly.Name);
            sb.Replace("??nimbus:containing-assembly-filename/??", enm.Assembly.FileName);
            sb.Replace("??nimbus:help-summary/??", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(enm.HelpSummary), "_design_notes_", design));
            sb.Replace("??nimbus:value-list/??", GetValueList(enm, design));
            sb.Replace("??nimbus:containing-namespace/??", enm.Namespace);
            // The name placeholders are replaced last, so any left inside fragments inserted above
            // are filled as well.
            sb.Replace("??nimbus:name/??", NameFormatters.GetUnqualifiedFormatter().GetName(enm));
            sb.Replace("??nimbus:namespace-qualified-name/??", NameFormatters.GetUnqualifiedFormatter().GetNamespaceQualifiedName(enm));
            return sb.ToString();
        }

        private string GetIndexValues(IviNetEnum enm)
        {
            StringBuilder sb = new StringBuilder();
            // Entries follow the order of enm.Members, and each is followed by a newline.
            foreach (IviNetEnumMember value in enm.Members)
            {
                sb.AppendLine(GetIndexValue(value));
            }
            return sb.ToString();
        }

        private string GetIndexValue(IviNetEnumMember member)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetEnumIndexValue);
            sb.Replace("??nimbus:name/??", NameFormatters.GetUnqualifiedFormatter().GetName(member.ParentEnum));
            sb.Replace("??nimbus:member-name/??", member.Name);
            sb.Replace("??nimbus:member-namespace-qualified-name/??", member.NamespaceQualifiedName);
            return sb.ToString();
        }

        private string GetValueList(IviNetEnum enm, bool design)
        {
            StringBuilder sb = new StringBuilder();
            // An enum with no members yields an empty string, so the whole value section
            // disappears from the page.
            if (enm.Members.Count > 0)
            {
                sb.Append(this.Template.IviNetEnumValues);
                sb.Replace("??nimbus:name/??", NameFormatters.GetUnqualifiedFormatter().GetName(enm));
                sb.Replace("??nimbus:values/??", GetValues(enm, design));
            }
            return sb.ToString();
        }

        private string GetValues(IviNetEnum enm, bool design)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IviNetEnumMember value in enm.Members)
            {
                sb.AppendLine(GetValue(value, design));
            }
            return sb.ToString();
        }

        private string GetValue(IviNetEnumMember member, bool design)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetEnumValue);
            string helpText = StringUtility.TextToHtmlAttribute(member.HelpSummary);
            // In design mode an empty summary gets placeholder text so the entry stays visible.
            // Whitespace-only text counts as non-empty here.
            if (design && helpText.Length == 0) helpText = "No help available yet.";
            sb.Replace("??nimbus:member-name/??", member.Name);
            // Hexadecimal with upper-case digits, e.g. 255 gives "0xFF".
            sb.Replace("??nimbus:hex-value/??", String.Format("0x{0:X}", member.Value));
            // The design-tag key is built from the member name, e.g. member Off gives
            // "enum_value_Off".
            sb.Replace("??nimbus:help-summary/??", ReplaceDesignTags(helpText, "enum_value_" + member.Name, design));
            return sb.ToString();
        }

        /// <summary>
        ///   Generates syntax definition HTML for the specified item.
        /// </summary>
        /// <param name="member">
        ///   An IVI-Net enum type.
        /// </param>
        /// <returns>
        ///   A block of HTML.
        /// </returns>
        private string GetSyntax(IviNetEnum member, bool design)
        {
            StringBuilder sb = new StringBuilder();
            // Design mode shows only the C# syntax.
            if (!design)
            {
                sb.AppendLine(GetSyntaxVisualBasic(member));
            }
            sb.AppendLine(GetSyntaxCSharp(member));
            return sb.ToString();
        }

        /// <summary>
        ///   Generates syntax definition HTML for the specified item.
        /// </summary>
        /// <param name="member">
        ///   An IVI-Net enum type.
        /// </param>
        /// <returns>
        ///   A block of HTML.
        /// </returns>
        private string GetSyntaxVisualBasic(IviNetEnum member)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetEnumSyntaxVisualBasic);
            // Visual Basic syntax uses the file-safe name, while C# uses the reflection-style
            // name, so the two blocks can spell generic and array types differently.
            sb.Replace("??nimbus:name/??", NameFormatters.GetFileFormatter().GetName(member));
            return sb.ToString();
        }

        /// <summary>
        ///   Generates syntax definition HTML for the specified item.
        /// </summary>
        /// <param name="member">
        ///   An IVI-Net enum type.
        /// </param>
        /// <returns>
        ///   A block of HTML.
        /// </returns>
        private string GetSyntaxCSharp(IviNetEnum member)
        {
            StringBuilder sb = new StringBuilder(Template.IviNetEnumSyntaxCSharp);
            sb.Replace("??nimbus:name/??", NameFormatters.GetReflectionFormatter().GetName(member));
            return sb.ToString();
        }
    }
}

/*
 * Produces the HTML help page for one enumeration from the enum page template. The body is
 * assembled from smaller template fragments: an index row per member, a values table with one row
 * per member, and syntax blocks. The design flag, passed on from GetFileContent, limits the syntax
 * to C#, puts placeholder text in empty member summaries and supplies element IDs to
 * ReplaceDesignTags.
 */
using System;
using System.Linq;
using System.Text;

using ZennoVex.Nimbus.IviCom;

using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
	public class IviComEnumHtmlFileGenerator : IviComDriverHtmlFileGenerator
	{
		public IviComEnumHtmlFileGenerator(IviComDriverHtmlTemplate template) : base(template)
		{
		}

		public string GetFileContent(IviComEnum enm, DriverBase driver)
		{
			// The two-argument form always renders the non-design page.
			return (GetFileContent(enm, driver, false));
		}

		public string GetFileContent(IviComEnum enm, DriverBase driver, bool design)
		{
			if (enm == null) { throw new ArgumentNullException("enm"); }
			if (driver == null) { throw new ArgumentNullException("driver"); }

			StringBuilder text = new StringBuilder(this.Template.IviComEnumFileContent);

			ReplaceHeader(driver, text, design);
			ReplaceFooter(driver, text);
			ReplaceCustomFields(driver, enm.CustomFields, text, "@@ENUM_CUSTOM_FIELDS@@");
			text.Replace(@"@@TYPE_LIB_LINK_IF_EXISTS@@", GetLink(enm.TypeLibrary));
			text.Replace(@"@@ENUM_MEMBERS@@", GetEnumMemberIndexValues(enm));
			text.Replace(@"@@SYNTAX@@", GetSyntax(enm, design));
			text.Replace(@"@@ASM_NAME@@", enm.TypeLibrary.AssemblyName);
			text.Replace(@"@@ASM_FILE_NAME@@", enm.TypeLibrary.AssemblyFileName);
			text.Replace(@"@@SUMMARY@@", ReplaceDesignTags(enm.HelpSummary.TextToHtmlAttribute(), "summary-enum", design));
			text.Replace(@"@@ENUM_MEMBERS_LIST_OF_VALUES@@", GetEnumMemberListOfValues(enm, design));
			// Enum and namespace tokens are filled after the member, syntax and values fragments
			// have been inserted, so any of these tokens inside those fragments are filled too.
			text.Replace(@"@@ASM_NAME_SPACE@@", enm.TypeLibrary.Namespace);
			text.Replace(@"@@ENUM_NAME@@", enm.Name);
			text.Replace(@"@@ASM_NAME_SPACE_QUALIFIED_ENUM_NAME@@", enm.NamespaceQualifiedName);

			return (text.ToString());
		}

		private string GetEnumMemberIndexValues(IviComEnum enm)
		{
			StringBuilder buffer = new StringBuilder();

			foreach (var item in enm.Members)
			{
				buffer.AppendLine(GetEnumMemberIndexValue(item));
			}

			return (buffer.ToString());
		}

		private string GetEnumMemberIndexValue(IviComEnumMember member)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComEnumIndexValue);

			buffer.Replace(@"@@ENUM_NAME@@", member.ParentEnum.Name);
			buffer.Replace(@"@@ENUM_MEMBER_NAME@@", member.Name);
			buffer.Replace(@"@@ASM_NAME_SPACE_QUALIFIED_ENUM_MEMBER_NAME@@", member.NamespaceQualifiedName);
			
			return (buffer.ToString());
		}

		private string GetEnumMemberListOfValues(IviComEnum enm, bool design)
		{
			StringBuilder buffer = new StringBuilder();

			// An enum with no members yields an empty string, so the whole values section drops
			// out of the page instead of showing an empty list.
			if (enm.Members.Count > 0)
			{
				buffer.Append(Template.IviComEnumValues);

				buffer.Replace(@"@@ENUM_NAME@@", enm.Name);
				buffer.Replace(@"@@ENUM_MEMBER_VALUES_LIST@@", GetEnumMemberValuesList(enm, design));
			}

			return (buffer.ToString());
		}

		private string GetEnumMemberValuesList(IviComEnum enm, bool design)
		{
			StringBuilder buffer = new StringBuilder();

			foreach (var item in enm.Members)
			{
				buffer.AppendLine(GetEnumMemberValue(item, design));
			}

			return (buffer.ToString());
		}

		private string GetEnumMemberValue(IviComEnumMember member, bool design)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComEnumValue);
			string memberSummary = member.HelpSummary.TextToHtmlAttribute();

			// Only in design mode does an empty summary become the placeholder text; otherwise the
			// row keeps an empty summary.
			if (design && (memberSummary.Length == 0))
			{
				memberSummary = @"Summary not specified";
			}

			buffer.Replace(@"@@ENUM_MEMBER_NAME@@", member.Name);
			// The same argument is printed in decimal and then in uppercase hex, e.g. 255 gives
			// "255 (0xFF)".
			buffer.Replace(@"@@ENUM_MEMBER_VALUE_DEC_HEX@@", string.Format(@"{0} (0x{0:X})", member.Value));
			// Each member gets its own design ID by appending its name, e.g.
			// "summary-enummember-Off" for a member named Off.
			buffer.Replace(@"@@ENUM_MEMBER_SUMMARY@@", ReplaceDesignTags(memberSummary, "summary-enummember-" + member.Name, design));

			return (buffer.ToString());
		}

		private string GetSyntax(IviComEnum enm, bool design)
		{
			StringBuilder buffer = new StringBuilder();

			// Outside design mode the syntax runs Visual Basic, then C#, then C++; design mode
			// keeps only the C# block.
			if (!design)
			{
				buffer.AppendLine(GetVisualBasicSyntax(enm));
			}

			buffer.AppendLine(GetCSharpSyntax(enm));

			if (!design)
			{
				buffer.AppendLine(GetCppSyntax(enm));
			}

			return (buffer.ToString());
		}

		private string GetVisualBasicSyntax(IviComEnum enm)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComEnumSyntaxVisualBasic);

			buffer.Replace(@"@@ENUM_NAME@@", enm.Name);

			return (buffer.ToString());
		}

		private string GetCSharpSyntax(IviComEnum enm)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComEnumSyntaxCSharp);

			buffer.Replace(@"@@ENUM_NAME@@", enm.Name);

			return (buffer.ToString());
		}

		private string GetCppSyntax(IviComEnum enm)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComEnumSyntaxCpp);

			buffer.Replace(@"@@ENUM_NAME@@", enm.Name);

			return (buffer.ToString());
		}
	}
}

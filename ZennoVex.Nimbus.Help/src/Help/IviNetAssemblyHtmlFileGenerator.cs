/*
 * Builds the HTML help pages for one assembly by filling template text from the base generator: a
 * full overview page, plus one page each for its classes, exceptions, interfaces, enums, structs
 * and delegates. Each public entry point checks its arguments, stores the driver in _driver,
 * copies the matching template, and runs the base header, footer and custom-field replacements
 * before filling its own placeholders. Section builders wrap the per-type rows in a section
 * template, and each row comes from a per-kind row builder. Every list is filtered through the
 * IsExternalToBase overloads, which read _driver, so _driver must be assigned before any list is
 * built.
 */
using System;
using System.Text;
using System.Linq;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
	/// <summary>
	/// Inherits the Template property and the header, footer, custom-field and design-tag helpers
	/// used below, and adds the assembly-level pages on top of them.
	/// </summary>
	public class IviNetAssemblyHtmlFileGenerator : IviNetDriverHtmlFileGenerator
	{
		/// <summary>
		/// Driver from the most recent public call; the IsExternalToBase filters read it through
		/// its IviNetTypeCache, and it stays set after the call returns.
		/// </summary>
		private DriverBase _driver;

		/// <summary>
		/// Only hands the template to the base class; all per-page state is set later, by each
		/// public call.
		/// </summary>
		public IviNetAssemblyHtmlFileGenerator(IviNetDriverHtmlTemplate template) :
			base(template)
		{
			return;
		}

		/// <summary>
		/// Same as the three-argument overload with design set to false.
		/// </summary>
		public string GetFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetFileContent(asm, driver, false);
		}

		/// <summary>
		/// Produces the overview page: it fills header, footer and custom fields, then the
		/// namespace and summary, then the six section lists, each of which becomes an empty string
		/// when the assembly has no listed types of that kind.
		/// </summary>
		public string GetFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			// Assigned before any Get* section call, because the filters in those calls read
			// _driver; if this were moved later, the lists would be filtered against the previous
			// call's driver, or against none.
			_driver = driver;

			// The template string is copied into a new builder, so the shared template text itself
			// is never changed.
			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			// The "assembly" argument is passed to the base helper together with the assembly's
			// custom fields; each node page below makes the same call.
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			// The summary is first converted with TextToHtmlAttribute and then run through
			// ReplaceDesignTags with "span" and the design flag; the per-type summaries further
			// down get only the attribute conversion.
			sb.Replace("{asm-helpsummary}", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(asm.HelpSummary), "span", design));

			// StringBuilder.Replace replaces every occurrence, so a template may hold a
			// placeholder more than once.
			sb.Replace("{classes}", GetClasses(asm));
			sb.Replace("{exceptions}", GetExceptions(asm));
			sb.Replace("{interfaces}", GetInterfaces(asm));
			sb.Replace("{enums}", GetEnums(asm));
			sb.Replace("{delegates}", GetDelegates(asm));
			sb.Replace("{structs}", GetStructs(asm));

			return sb.ToString();
		}

		/// <summary>
		/// Same as the three-argument overload with design set to false.
		/// </summary>
		public string GetClassesNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetClassesNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// A narrower page than GetFileContent: the same header, footer and custom-field steps, but
		/// only the namespace and the class list are filled.
		/// </summary>
		public string GetClassesNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyClassesNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			sb.Replace("{classes}", GetClasses(asm));

			return sb.ToString();
		}

		public string GetExceptionsNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetExceptionsNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// Follows the same steps as the classes page, but starts from the exceptions node
		/// template.
		/// </summary>
		public string GetExceptionsNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyExceptionsNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			// The exception list is written into the {classes} placeholder of the exceptions node
			// template, not into {exceptions}.
			sb.Replace("{classes}", GetExceptions(asm));

			return sb.ToString();
		}

		public string GetInterfacesNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetInterfacesNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// Same steps as the classes page, using the interfaces template and the {interfaces}
		/// placeholder.
		/// </summary>
		public string GetInterfacesNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyInterfacesNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			sb.Replace("{interfaces}", GetInterfaces(asm));

			return sb.ToString();
		}

		public string GetEnumsNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetEnumsNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// Same steps, using the enums template and the {enums} placeholder.
		/// </summary>
		public string GetEnumsNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyEnumsNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			sb.Replace("{enums}", GetEnums(asm));

			return sb.ToString();
		}

		public string GetStructsNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetStructsNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// Same steps, using the structs template and the {structs} placeholder.
		/// </summary>
		public string GetStructsNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyStructsNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			sb.Replace("{structs}", GetStructs(asm));

			return sb.ToString();
		}

		public string GetDelegatesNodeFileContent(IviNetAssembly asm, DriverBase driver)
		{
			return GetDelegatesNodeFileContent(asm, driver, false);
		}

		/// <summary>
		/// Same steps, using the delegates template and the {delegates} placeholder.
		/// </summary>
		public string GetDelegatesNodeFileContent(IviNetAssembly asm, DriverBase driver, bool design)
		{
			if(asm == null)
				throw new ArgumentNullException(nameof(asm));
			if(driver == null)
				throw new ArgumentNullException(nameof(driver));

			_driver = driver;

			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyDelegatesNodeFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, asm.CustomFields, sb, "assembly");

			sb.Replace("{asm-namespace}", asm.DefaultNamespace);
			sb.Replace("{delegates}", GetDelegates(asm));

			return sb.ToString();
		}

		/// <summary>
		/// Returns the class section template with {inner} replaced by the rows, or an empty string
		/// when there are no rows. The other five section builders below follow the same pattern
		/// with their own templates.
		/// </summary>
		private string GetClasses(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetClassesInner(asm);
			// If there are no rows, the section heading and wrapper are left out entirely, so the
			// caller's placeholder is replaced by nothing.
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyClasses);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		private string GetExceptions(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetExceptionsInner(asm);
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyExceptions);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		private string GetInterfaces(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetInterfacesInner(asm);
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyInterfaces);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		private string GetEnums(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetEnumsInner(asm);
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyEnums);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		private string GetStructs(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetStructsInner(asm);
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyStructs);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		private string GetDelegates(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			string innerXml = GetDelegatesInner(asm);
			if(innerXml.Length > 0)
			{
				sb.Append(Template.IviNetAssemblyDelegates);
				sb.Replace("{inner}", innerXml);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Each kept class produces one row followed by a line break. Zero classes, or all of them
		/// filtered out, gives an empty string, and that empty result is what GetClasses tests.
		/// </summary>
		private string GetClassesInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			// Classes, exceptions and interfaces are ordered by NameWithGenericArguments, while
			// enums, structs and delegates below are ordered by NamespaceQualifiedName.
			foreach(IviNetClass v in asm.Classes.Where(IsExternalToBase).OrderBy(v => v.NameWithGenericArguments))
				sb.AppendLine(GetClassInner(v, Template.IviNetAssemblyClass));

			return sb.ToString();
		}

		private string GetExceptionsInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			// Exceptions use the class row builder with the exception row template, so an
			// IviNetException is passed where an IviNetClass is expected.
			foreach(IviNetException v in asm.Exceptions.Where(IsExternalToBase).OrderBy(v => v.NameWithGenericArguments))
				sb.AppendLine(GetClassInner(v, Template.IviNetAssemblyException));

			return sb.ToString();
		}

		private string GetInterfacesInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			foreach(IviNetInterface v in asm.Interfaces.Where(IsExternalToBase).OrderBy(v => v.NameWithGenericArguments))
				sb.AppendLine(GetInterfaceInner(v));

			return sb.ToString();
		}

		private string GetEnumsInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			// Ordered by the namespace-qualified name, unlike the class-like lists above.
			foreach(IviNetEnum v in asm.Enums.Where(IsExternalToBase).OrderBy(v => v.NamespaceQualifiedName))
				sb.AppendLine(GetEnumInner(v));

			return sb.ToString();
		}

		private string GetStructsInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			foreach(IviNetStruct v in asm.Structs.Where(IsExternalToBase).OrderBy(v => v.NamespaceQualifiedName))
				sb.AppendLine(GetStructInner(v));

			return sb.ToString();
		}

		private string GetDelegatesInner(IviNetAssembly asm)
		{
			StringBuilder sb = new StringBuilder();

			foreach(IviNetDelegate v in asm.Delegates.Where(IsExternalToBase).OrderBy(v => v.NamespaceQualifiedName))
				sb.AppendLine(GetDelegateInner(v));

			return sb.ToString();
		}

		/// <summary>
		/// Takes the row template as a parameter so it can serve both classes and exceptions. It
		/// fills the name from ModelUtilities, the summary as attribute-converted text, and the
		/// link from the base GetLink.
		/// </summary>
		private string GetClassInner(IviNetClass type, string templ)
		{
			StringBuilder sb = new StringBuilder(templ);
			sb.Replace("{name}", ModelUtilities.Instance.GetName(type));
			sb.Replace("{helpsummary}", StringUtility.TextToHtmlAttribute(type.HelpSummary));
			sb.Replace("{link}", GetLink(type));
			return sb.ToString();
		}

		/// <summary>
		/// Fills the same three placeholders as GetClassInner but always uses the interface row
		/// template; the enum, struct and delegate builders below differ only in their template.
		/// </summary>
		private string GetInterfaceInner(IviNetInterface type)
		{
			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyInterface);
			sb.Replace("{name}", ModelUtilities.Instance.GetName(type));
			sb.Replace("{helpsummary}", StringUtility.TextToHtmlAttribute(type.HelpSummary));
			sb.Replace("{link}", GetLink(type));
			return sb.ToString();
		}

		private string GetEnumInner(IviNetEnum type)
		{
			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyEnum);
			sb.Replace("{name}", ModelUtilities.Instance.GetName(type));
			sb.Replace("{helpsummary}", StringUtility.TextToHtmlAttribute(type.HelpSummary));
			sb.Replace("{link}", GetLink(type));
			return sb.ToString();
		}

		private string GetStructInner(IviNetStruct type)
		{
			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyStruct);
			sb.Replace("{name}", ModelUtilities.Instance.GetName(type));
			sb.Replace("{helpsummary}", StringUtility.TextToHtmlAttribute(type.HelpSummary));
			sb.Replace("{link}", GetLink(type));
			return sb.ToString();
		}

		private string GetDelegateInner(IviNetDelegate type)
		{
			StringBuilder sb = new StringBuilder(Template.IviNetAssemblyDelegate);
			sb.Replace("{name}", ModelUtilities.Instance.GetName(type));
			sb.Replace("{helpsummary}", StringUtility.TextToHtmlAttribute(type.HelpSummary));
			sb.Replace("{link}", GetLink(type));
			return sb.ToString();
		}

		/// <summary>
		/// Returns IsNclType checked against the current driver's type cache, or false when no
		/// driver has been set. The typed overloads below invert this, so the lists keep types for
		/// which this returns false.
		/// </summary>
		private bool IsExternalToBase(IviNetType type)
		{
			// With no driver, this returns false, so every typed overload returns true and nothing
			// is filtered out.
			if (_driver == null)
				return false;
			return type.IsNclType(_driver.IviNetTypeCache);
		}

		/// <summary>
		/// This is the overload picked when a method group is used on a class sequence; it keeps a
		/// class when the base check is false.
		/// </summary>
		private bool IsExternalToBase(IviNetClass type)
		{
			// The cast to IviNetType makes the call bind to the base overload. Without it, the
			// call would resolve to this same method and recurse without end. The other typed
			// overloads rely on the same cast.
			return !IsExternalToBase(type as IviNetType);
		}

		private bool IsExternalToBase(IviNetException type)
		{
			return !IsExternalToBase(type as IviNetType);
		}

		private bool IsExternalToBase(IviNetInterface type)
		{
			return !IsExternalToBase(type as IviNetType);
		}

		private bool IsExternalToBase(IviNetEnum type)
		{
			return !IsExternalToBase(type as IviNetType);
		}

		private bool IsExternalToBase(IviNetStruct type)
		{
			return !IsExternalToBase(type as IviNetType);
		}

		private bool IsExternalToBase(IviNetDelegate type)
		{
			return !IsExternalToBase(type as IviNetType);
		}
	}
}

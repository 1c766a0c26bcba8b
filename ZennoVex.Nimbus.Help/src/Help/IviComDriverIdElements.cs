/*
 * Builds the HTML id values for IVI-COM driver help pages: the overview and help pages,
 * type-library sections, interfaces, classes and members, plus the IVI-C library, branch, function
 * and attribute pages and the driver errors page. Each Element method returns bare id text and the
 * matching Attribute method wraps that text as id="...", so the two never diverge. Many ids come
 * from a namespace or namespace-qualified name with a fixed suffix. The IVI-C ones use the same
 * formats as IviCDriverIdElements, so given the same inputs both classes yield the same ids.
 */
using System;
using System.IO;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;

using HA = HtmlAgilityPack;


namespace ZennoVex.Nimbus.Help
{
    static internal class IviComDriverIdElements
    {
    	#region Id element and attribute methods
		/// <summary>
		/// Fixed id with no inputs, so every call returns the same value; the help page id below
		/// works the same way.
		/// </summary>
		internal static string GetIviComOverviewIdElement()
		{
			return @"UNREADABLE_ID_1";
		}

		internal static string GetIviComOverviewIdAttribute()
		{
			return string.Format(@"id=""{0}""", GetIviComOverviewIdElement());
		}

		internal static string GetIviComHelpIdElement()
		{
			return @"UNREADABLE_ID_2";
		}

		internal static string GetIviComHelpIdAttribute()
		{
			return string.Format(@"id=""{0}""", GetIviComHelpIdElement());
		}

		/// <summary>
		/// The type-library id is its bare namespace, and the section ids below append a distinct
		/// suffix to that namespace, so each section id differs from the library id for the same
		/// namespace.
		/// </summary>
		internal static string GetTypeLibraryIdElement(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"{0}", typeLibrary.Namespace);
		}

		internal static string GetTypeLibraryIdAttribute(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"id=""{0}""", GetTypeLibraryIdElement(typeLibrary));
		}

		internal static string GetPureVirtualClassesIdElement(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"{0}-pure-virtual-classes", typeLibrary.Namespace);
		}

		internal static string GetPureVirtualClassesIdAttribute(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"id=""{0}""", GetPureVirtualClassesIdElement(typeLibrary));
		}

		internal static string GetComClassesIdElement(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"{0}-com-classes", typeLibrary.Namespace);
		}

		internal static string GetComClassesIdAttribute(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"id=""{0}""", GetComClassesIdElement(typeLibrary));
		}

		internal static string GetEnumsIdElement(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"{0}-enums", typeLibrary.Namespace);
		}

		internal static string GetEnumsIdAttribute(IviComTypeLibrary typeLibrary)
		{
			return string.Format(@"id=""{0}""", GetEnumsIdElement(typeLibrary));
		}

		/// <summary>
		/// Methods and properties of one interface get separate ids by suffix: an interface
		/// qualified as "N.I" yields "N.I-methods" here and "N.I-properties" below.
		/// </summary>
		internal static string GetInterfaceMethodsIdElement(IviComInterface iviComInterface)
		{
			return string.Format(@"{0}-methods", iviComInterface.NamespaceQualifiedName);
		}

		internal static string GetInterfaceMethodsIdAttribute(IviComInterface iviComInterface)
		{
			return string.Format(@"id=""{0}""", GetInterfaceMethodsIdElement(iviComInterface));
		}

		internal static string GetInterfacePropertiesIdElement(IviComInterface iviComInterface)
		{
			return string.Format(@"{0}-properties", iviComInterface.NamespaceQualifiedName);
		}

		internal static string GetInterfacePropertiesIdAttribute(IviComInterface iviComInterface)
		{
			return string.Format(@"id=""{0}""", GetInterfacePropertiesIdElement(iviComInterface));
		}

		/// <summary>
		/// Takes any IviComType, not only classes, and returns its namespace-qualified name with no
		/// suffix.
		/// </summary>
		internal static string GetClassIdElement(IviComType iviComClass)
		{
			return string.Format(@"{0}", iviComClass.NamespaceQualifiedName);
		}

		internal static string GetClassIdAttribute(IviComType iviComClass)
		{
			return string.Format(@"id=""{0}""", GetClassIdElement(iviComClass));
		}

		/// <summary>
		/// Methods and properties share this one format, taken from their common base type, so
		/// callers need not know which kind the member is.
		/// </summary>
		internal static string GetMethodOrPropertyIdElement(IviComMethodAndPropertyBase member)
		{
			return string.Format(@"{0}", member.NamespaceQualifiedName);
		}

		internal static string GetMethodOrPropertyIdAttribute(IviComMethodAndPropertyBase member)
		{
			return string.Format(@"id=""{0}""", GetMethodOrPropertyIdElement(member));
		}

		#region IVI-C drivers only

		/// <summary>
		/// Driver errors ids use the driver name rather than a library prefix; a driver named "X"
		/// gets "X-errors".
		/// </summary>
		internal static string GetDriverErrorsIdElement(DriverBase driver)
		{
			return string.Format(@"{0}-errors", driver.Name);
		}

		internal static string GetDriverErrorsIdAttribute(DriverBase driver)
		{
			return string.Format(@"id=""{0}""", GetDriverErrorsIdElement(driver));
		}

		/// <summary>
		/// Same suffixes per page kind as GetLibraryIdElement in IviCDriverIdElements, but keyed on
		/// IviComDriverIviCLibraryHtmlFileGenerator.PageKind; an unhandled kind throws
		/// InvalidOperationException.
		/// </summary>
		internal static string GetDriverIviCIdElement(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
		{
			switch (kind)
			{
				case IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes:
					return string.Format(@"{0}-lib-functions-attributes", library.Prefix);

				case IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly:
					return string.Format(@"{0}-lib-functions", library.Prefix);

				case IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly:
					return string.Format(@"{0}-lib-attributes", library.Prefix);

				default:
					throw new InvalidOperationException("invalid IviComDriverIviCLibraryHtmlFileGenerator.PageKind");
			}
		}

		internal static string GetDriverIviCIdAttribute(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
		{
			return string.Format(@"id=""{0}""", GetDriverIviCIdElement(library, kind));
		}
		
		internal static string GetDriverIviCErrorsWarningsIdElement(IviCLibrary library)
		{
			return string.Format(@"{0}-lib-error-warn-info", library.Prefix);
		}

		internal static string GetDriverIviCErrorsWarningsIdAttribute(IviCLibrary library)
		{
			return string.Format(@"id=""{0}""", GetDriverIviCErrorsWarningsIdElement(library));
		}
		
		internal static string GetDriverIviCBranchIdElement(IviCBranchNode node)
        {
			// Original dots become "__" before slashes become dots, then leading and trailing dots
			// are trimmed: "/A/B.C" gives "/A/B__C", then ".A.B__C", then "A.B__C".
			return string.Format("{0}", node.Path.Replace(@".", @"__").Replace(@"/", @".").Trim('.'));
        }

		internal static string GetDriverIviCBranchIdAttribute(IviCBranchNode node)
		{
			return string.Format(@"id=""{0}""", GetDriverIviCBranchIdElement(node));
		}

		/// <summary>
		/// Function and attribute ids are their prefixed names as they stand, so a link to either
		/// page needs only the object's PrefixedName.
		/// </summary>
		internal static string GetDriverIviCFunctionIdElement(IviCFunction function)
        {
			return string.Format(@"{0}", function.PrefixedName);
        }

		internal static string GetDriverIviCFunctionIdAttribute(IviCFunction function)
		{
			return string.Format(@"id=""{0}""", GetDriverIviCFunctionIdElement(function));
		}
		
		internal static string GetDriverIviCAttributeIdElement(IviCAttribute attribute)
        {
			return string.Format(@"{0}", attribute.PrefixedName);
        }

		internal static string GetDriverIviCAttributeIdAttribute(IviCAttribute attribute)
		{
			return string.Format(@"id=""{0}""", GetDriverIviCAttributeIdElement(attribute));
		}
		#endregion
		#endregion
    }
}

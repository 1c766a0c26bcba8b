/*
 * Builds the HTML id values that IVI-C help pages use, from a library, branch node, function or
 * attribute. Each pair of methods works the same way: the Element method returns the bare id text
 * and the Attribute method wraps it as id="..." for insertion into markup, so the two are built
 * from one source and stay in step.
 */
using System;
using System.IO;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviC;

using HA = HtmlAgilityPack;


namespace ZennoVex.Nimbus.Help
{
    static internal class IviCDriverIdElements
    {
		static internal string GetLibraryIdElement(IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind pageKind)
		{
			// Library ids combine the library prefix with a suffix per page kind; for prefix "ab"
			// the functions-only page gets "ab-lib-functions".
			switch (pageKind)
			{
				case IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes:
					return string.Format(@"{0}-lib-functions-attributes", library.Prefix);

				case IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly:
					return string.Format(@"{0}-lib-functions", library.Prefix);

				case IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly:
					return string.Format(@"{0}-lib-attributes", library.Prefix);

				// Any PageKind value outside the three handled cases, such as an integer cast to
				// the enum, throws instead of producing an id.
				default:
					throw new InvalidOperationException("GetLibraryIdElement() invalid IviCLibraryHtmlFileGenerator.PageKind");
			}
		}

		static internal string GetLibraryIdAttribute(IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind kind)
		{
			return string.Format(@"id=""{0}""", GetLibraryIdElement(library, kind));
		}

		static internal string GetErrorsWarningsIdElement(IviCLibrary library)
		{
			return string.Format(@"{0}-lib-error-warn-info", library.Prefix);
		}

		static internal string GetErrorsWarningsIdAttribute(IviCLibrary library)
		{
			return string.Format(@"id=""{0}""", GetErrorsWarningsIdElement(library));
		}
		
		static internal string GetBranchIdElement(IviCBranchNode node)
        {
			// Dots already in the path become "__" before slashes become dots, so original dots
			// and path separators stay distinct; e.g. "/Root/Sub.Item" becomes "/Root/Sub__Item",
			// then ".Root.Sub__Item", and trimming gives "Root.Sub__Item".
			return string.Format("{0}", node.Path.Replace(@".", @"__").Replace(@"/", @".").Trim('.'));
        }
		
		static internal string GetBranchIdAttribute(IviCBranchNode node)
		{
			return string.Format(@"id=""{0}""", GetBranchIdElement(node));
		}

		static internal string GetFunctionIdElement(IviCFunction function)
        {
			return string.Format(@"{0}", function.PrefixedName);
        }

		static internal string GetFunctionIdAttribute(IviCFunction function)
		{
			return string.Format(@"id=""{0}""", GetFunctionIdElement(function));
		}

		static internal string GetAttributeIdElement(IviCAttribute attribute)
        {
			return string.Format(@"{0}", attribute.PrefixedName);
        }

		static internal string GetAttributeIdAttribute(IviCAttribute attribute)
		{
			return string.Format(@"id=""{0}""", GetAttributeIdElement(attribute));
		}

		static internal string GetFunctionOrAttributeIdElement(IviCFunctionAndAttributeBase node)
		{
			var function = node as IviCFunction;

			// Any node that is not an IviCFunction is cast to IviCAttribute, so a node of another
			// derived type throws InvalidCastException here.
			return (function != null)
                ? IviCDriverIdElements.GetFunctionIdElement(function)
                : IviCDriverIdElements.GetAttributeIdElement((IviCAttribute)node);
		}

		static internal string GetFunctionOrAttributeIdAttribute(IviCFunctionAndAttributeBase node)
		{
			return string.Format(@"id=""{0}""", GetFunctionOrAttributeIdElement(node));
		}
    }
}

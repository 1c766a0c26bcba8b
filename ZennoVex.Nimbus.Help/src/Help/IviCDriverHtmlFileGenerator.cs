/*
 * Produces help-page links for the IviC driver kind and resolves template href values against a
 * driver's IviC library. CanLinkToItem and GetLink(object) share one set of linkable kinds.
 * GetLink(object) dispatches to typed overloads, and each overload defers to IviCDriverTopicNames
 * for the URL. ExpandHrefAttribute reuses those same overloads, so template links and object links
 * resolve to the same topic names.
 */
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.Help;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviCDriverHtmlFileGenerator : HtmlFileGenerator
    {
        protected IviCDriverHtmlFileGenerator(IviCDriverHtmlTemplate template)
            : base(template)
        {

        }

        public new IviCDriverHtmlTemplate Template
        {
            get { return (IviCDriverHtmlTemplate)base.Template; }
        }

        protected override string GetDriverKindText(DriverBase driver)
        {
            return "IviC";
        }


        public static bool CanLinkToItem(object item)
        {
            // Only these four kinds get pages; GetLink(object) returns null for anything else,
            // null included.
            return item is IviCFunction || item is IviCAttribute || item is IviCBranchNode || item is IviCLibrary;
        }

        public static string GetLink(object item)
        {

            if (!CanLinkToItem(item))
                return null;

            // A library links to its functions-and-attributes page.
            var library = item as IviCLibrary;
            if (library != null)
                return GetLink(library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);

            var branch = item as IviCBranchNode;
            if (branch != null)
                return GetLink(branch);

            var function = item as IviCFunction;
            if (function != null)
                return GetLink(function);

            var attribute = item as IviCAttribute;
            if (attribute != null)
                return GetLink(attribute);

            return null;
        }

        public static string GetLink(IviCFunction func) 
        {
            return IviCDriverTopicNames.GetTopicUrlName(func);
        }

        public static string GetLink(IviCAttribute attr) 
        {
            return IviCDriverTopicNames.GetTopicUrlName(attr);
        }

        public static string GetLink(IviCBranchNode branch)
        {
            return IviCDriverTopicNames.GetTopicUrlName(branch);
        }

        public static string GetLink(IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return IviCDriverTopicNames.GetTopicUrlName(library, kind);
        }


        protected override string ExpandHrefAttribute(DriverBase driver, string hrefAttrValue)
        {
            // The reserved value HREF:Library maps to the library topic file: the library prefix
            // plus the suffix. It is checked before any name lookup.
            if (hrefAttrValue == "HREF:Library")
                return driver.IviC.Library.Prefix + IviCLibraryHtmlFileGenerator.LibraryTopicFileNameSuffix;

            // Functions are looked up before attributes, so a name shared by both links to the
            // function.
            IviCFunction func = driver.IviC.Library.FindFunctionByName(hrefAttrValue, false);
            if (func != null)
                return GetLink(func);

            IviCAttribute attr = driver.IviC.Library.FindAttributeByName(hrefAttrValue, false);
            if (attr != null)
                return GetLink(attr);

            // A name that matches nothing is returned as written, so the href keeps its original
            // text.
            return hrefAttrValue;

        }
    }
}

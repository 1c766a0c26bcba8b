/*
 * Produces help-page links for drivers with an IviCom part, which may sit alongside an IviC
 * library. It also resolves template href values, first against the driver's COM type libraries
 * and then against its IviC library. CanLinkToItem decides which objects get pages, and
 * GetLink(object) dispatches to typed overloads that defer to IviComDriverTopicNames.
 * ExpandHrefAttribute reuses those overloads. COM items from imported type libraries are not
 * linked.
 */
using System;
using System.Collections.Generic;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using System.Linq;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviComDriverHtmlFileGenerator : HtmlFileGenerator
    {

        protected IviComDriverHtmlFileGenerator(IviComDriverHtmlTemplate template)
            : base(template)
        {

        }

        public new IviComDriverHtmlTemplate Template
        {
            get { return (IviComDriverHtmlTemplate)base.Template; }
        }

        protected override string GetDriverKindText(DriverBase driver)
        {
            // A driver that also has an IviC part is labelled IviCCom; otherwise it is labelled
            // IviCom.
            if (driver.IviC != null)
                return "IviCCom";
            else
                return "IviCom";
        }

        /// <summary>
        /// Only user-defined types whose type library is not imported are linked. A null type, or
        /// any other IviComType, yields false.
        /// </summary>
        protected static bool ShouldLinkType(IviComType type)
        {
            var itype = type as IviComUserDefinedType;
            return itype != null && !itype.TypeLibrary.IsImported;
        }

        public static bool CanLinkToItem(object item)
        {
            // IviC items are linkable here with no import check.
            if (item is IviCFunctionAndAttributeBase || item is IviCBranchNode || item is IviCLibrary)
                return true;

            var itl = item as IviComTypeLibrary;
            if (itl != null)
                return !itl.IsImported;

            // A method or property is judged by its interface. Anything that is neither a type nor
            // such a member reaches ShouldLinkType as null and returns false.
            var type = item as IviComType ?? (item as IviComMethodAndPropertyBase)?.Interface;
            return ShouldLinkType(type);
        }

        public static string GetLink(object item)
        {
            if (!CanLinkToItem(item))
                return null;

            // Type libraries are tested first, then types, then COM members, then the IviC kinds;
            // the first kind that matches picks the overload.
            var tLib = item as IviComTypeLibrary;
            if (tLib != null)
                return GetLink(tLib);

            var type = item as IviComType;
            if (type != null)
                return GetLink(type);

            var itm = item as IviComMethodAndPropertyBase;
            if (itm != null)
                return GetLink(itm);

            var func = item as IviCFunction;
            if (func != null)
                return GetLink(func);

            var attr = item as IviCAttribute;
            if (attr != null)
                return GetLink(attr);

            var branch = item as IviCBranchNode;
            if (branch != null)
                return GetLink(branch);

            var library = item as IviCLibrary;
            if (library != null)
                return GetLink(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);

            return null;
        }

        public static string GetLink(IviComTypeLibrary typeLib)
        {
            return IviComDriverTopicNames.GetTopicUrlName(typeLib);
        }

        public static string GetLink(IviComType type) 
        {
            return IviComDriverTopicNames.GetTopicUrlName(type);
        }

        public static string GetLink(IviComMethodAndPropertyBase methOrProp) 
        {
            return IviComDriverTopicNames.GetTopicUrlName(methOrProp);
        }

        public static string GetLink(IviCFunction func)
        {
            return IviComDriverTopicNames.GetTopicUrlName(func);
        }

        public static string GetLink(IviCAttribute attr) 
        {
            return IviComDriverTopicNames.GetTopicUrlName(attr);
        }

        public static string GetLink(IviCBranchNode branch)
        {
            return IviComDriverTopicNames.GetTopicUrlName(branch);
        }

        public static string GetLink(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return IviComDriverTopicNames.GetTopicUrlName(library, kind);
        }


        protected override string ExpandHrefAttribute(DriverBase driver, string hrefAttrValue)
        {
            // HREF:Library maps to the driver name plus the library topic suffix, before any name
            // lookup.
            if (hrefAttrValue == "HREF:Library")
                return driver.Name + IviComDriverIviCLibraryHtmlFileGenerator.LibraryTopicFileNameSuffix;

            // A value with exactly one dot, such as IFoo.Bar, is read as Interface.Member, giving
            // parts[0] IFoo and parts[1] Bar. Values with no dot, or with two or more, are matched
            // whole against type names.
            if (hrefAttrValue.Count(c => c == '.') == 1)
            {
                var parts = hrefAttrValue.Split('.');
                // The driver's own type library is searched first, then every library it
                // references. FirstOrDefault takes the first name match, so a name in the driver's
                // library wins. If no interface matches, the ?. ends the chain and member stays
                // null.
                var member = (new[] { driver.IviCom.TypeLib }).Concat(driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
                                           .SelectMany(tl => tl.Interfaces)
                                           .FirstOrDefault(i => i.Name == parts[0])
                                           ?.GetAllMembers(false)
                                           .FirstOrDefault(m => m.Name == parts[1]);
                if (member != null)
                {
                    // Methods and properties have separate overloads; any member that is not a
                    // method is passed on as a property.
                    if (member is IviComMethod)
                        return GetLink(member);
                    else
                        return GetLink((IviComProperty)member);
                }
            }
            else
            {
                // The list is built once because it is scanned three times below.
                var typeLibs = (new[] { driver.IviCom.TypeLib }).Concat(driver.IviCom.TypeLib.GetAllReferencedTypeLibraries()).ToList();
                // Interfaces are searched before classes and enums, so a name shared across kinds
                // links to the interface.
                var type = typeLibs.SelectMany(tl => tl.Interfaces)
                                        .FirstOrDefault(i => i.Name == hrefAttrValue);
                if (type != null)
                    return GetLink(type);

                var klass = typeLibs.SelectMany(tl => tl.Classes)
                                        .FirstOrDefault(i => i.Name == hrefAttrValue);
                if (klass != null)
                    return GetLink(klass);

                var @enum = typeLibs.SelectMany(tl => tl.Enums)
                                    .FirstOrDefault(i => i.Name == hrefAttrValue);
                if (@enum != null)
                    return GetLink(@enum);
            }

            // Values the COM lookups did not resolve fall through to the IviC library when the
            // driver has one. This includes a one-dot value whose member search failed.
            if (driver.IviC != null)
            {
                if (hrefAttrValue == "HREF:Library")
                    return driver.IviC.Library.Prefix + IviCLibraryHtmlFileGenerator.LibraryTopicFileNameSuffix;

                IviCFunction func = driver.IviC.Library.FindFunctionByName(hrefAttrValue, false);
                if (func != null)
                    return GetLink(func);

                IviCAttribute attr = driver.IviC.Library.FindAttributeByName(hrefAttrValue, false);
                if (attr != null)
                    return GetLink(attr);
            }

            // Unresolved values come back unchanged.
            return hrefAttrValue;
        }
    }
}

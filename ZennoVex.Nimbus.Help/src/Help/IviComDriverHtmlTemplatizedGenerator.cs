/*
 * Fills the `<<<...>>>` placeholder tags of help-page HTML templates with text drawn from a driver
 * model, using one template object fixed at construction. Subclasses pass the page source as a
 * StringBuilder to the header, footer and custom-field methods, which edit it in place.
 * Custom-field values are parsed as HTML, and their href values are resolved into generated links.
 * Lookups try the driver's IVI-COM type libraries first, then its IVI-C library. The GetLink
 * overloads only reject null and delegate to a shared helper, so every page builds links the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;
using HtmlAgilityPack;
using System.IO;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviComDriverHtmlTemplatizedGenerator
    {
        public const string EditHint = " (edit here) ";

        /// <summary>
        /// Assigned once in the constructor and never null after it; every replacement method reads
        /// its template strings from here.
        /// </summary>
        private IviComDriverHtmlTemplate _template;

        protected IviComDriverHtmlTemplatizedGenerator(IviComDriverHtmlTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            _template = template;
        }

        public IviComDriverHtmlTemplate Template
        {
            get { return _template; }
        }


        /// <summary>
        /// True only for user-defined types whose type library is not imported, so built-in types
        /// and types from imported libraries are left as plain text.
        /// </summary>
        protected bool ShouldLinkType(IviComType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            IviComUserDefinedType userDefinedType = type as IviComUserDefinedType;
            return (userDefinedType != null) && !userDefinedType.ParentTypeLibrary.IsImported;
        }


        /// <summary>
        /// Each GetLink overload throws on a null argument and otherwise returns whatever the
        /// shared helper builds for that kind of item.
        /// </summary>
        protected string GetLink(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
            {
                throw new ArgumentNullException("typeLib");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(typeLib);
        }

        protected string GetLink(IviComClass cls)
        {
            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(cls);
        }

        protected string GetLink(IviComInterface intf)
        {
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(intf);
        }

        protected string GetLink(IviComEnum enm)
        {
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(enm);
        }

        protected string GetLink(IviComMethod meth)
        {
            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(meth);
        }

        protected string GetLink(IviComProperty prop)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(prop);
        }

        protected string GetLink(IviComType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(type);
        }


        protected string GetLink(IviCFunction func)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(func);
        }

        protected string GetLink(IviCAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(attr);
        }

        protected string GetLink(IviCBranchNode branch)
        {
            if (branch == null)
            {
                throw new ArgumentNullException("node");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(branch);
        }

        /// <summary>
        /// The page kind picks which of the library's generated pages the link points to.
        /// </summary>
        protected string GetLink(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            return IviComDriverHtmlFileGeneratorHelper.GetLink(library, kind);
        }


        /// <summary>
        /// In design mode the text becomes the visible part of an anchor whose span shows the
        /// template id and a close link. Format slot {1} takes the text and {0} the id, e.g. text
        /// "Init" with id "T5" shows "Init" followed by "TMPL_ID = T5 X". Outside design mode the
        /// text is returned unchanged.
        /// </summary>
        protected string ReplaceDesignTags(string text, string id, bool design)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (design)
            {
                return String.Format("<a class=\"cmtS\" href=\"#\">{1}<span>TMPL_ID = {0} <a class=\"cmtCls\" href=\"#\" onClick=\"this.parentNode.parentNode.style.display='none';return false;\">X</a></span></a>", id, text);
            }
            else
            {
                return text;
            }
        }


        protected void ReplaceHeader(DriverBase driver, StringBuilder source)
        {
            ReplaceHeader(driver, source, false);
        }

        /// <summary>
        /// StringBuilder.Replace swaps every occurrence of a tag, so a tag repeated in the page is
        /// filled everywhere. The title text has its own driver-name tag filled before insertion,
        /// because the source's driver-name pass has already run by then.
        /// </summary>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source, bool design)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            source.Replace("<<<header.driver-name>>>", driver.Name);
            source.Replace("<<<header.driver-title>>>", TextUtil.TextToHtmlNonBreakingSpace(_getTextForHeaderTitle(driver)));
            source.Replace("<<<header.provided-by-nimbus>>>", TextUtil.TextToHtmlNonBreakingSpace(Template.CreatedWithNimbus));

            // Design mode inserts only the style-sheet CSS and blanks the script, on-load and
            // on-click tags; otherwise those four tags take the script, cookie, dropdown and menu
            // templates.
            if (design)
            {
                source.Replace("<<<header.doc-style>>>", Template.CommonStyleSheetCss);
                source.Replace("<<<header.doc-script>>>", String.Empty);
                source.Replace("<<<header.doc-on-load>>>", String.Empty);
                source.Replace("<<<header.doc-on-click>>>", String.Empty);
            }
            else
            {
                source.Replace("<<<header.doc-style>>>", Template.CommonStyleSheetScript);
                source.Replace("<<<header.doc-script>>>", Template.CommonObjectCookie);
                source.Replace("<<<header.doc-on-load>>>", Template.CommonDevLangsDropdown);
                source.Replace("<<<header.doc-on-click>>>", Template.CommonDevLangsMenu);
            }
        }

        /// <summary>
        /// The footer text is assembled separately and then replaces every footer tag in the page.
        /// </summary>
        protected void ReplaceFooter(DriverBase driver, StringBuilder source)
        {
            if(driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if(source == null)
            {
                throw new ArgumentNullException("source");
            }

            source.Replace("<<<footer.other>>>", _getTextForFootmark(driver));
        }

        /// <summary>
        /// Only field names declared by the template for this field type are handled. For example,
        /// type "method" and name "Remarks" give the tag
        /// "&lt;&lt;&lt;custom.method.Remarks&gt;&gt;&gt;". A name missing from the dictionary has
        /// its tag removed. A name with a value but no template has its tag left in place.
        /// </summary>
        protected void ReplaceCustomFields(DriverBase driver, Dictionary<string, string> customFields, StringBuilder source, string fieldType)
        {
            if (customFields == null)
            {
                throw new ArgumentNullException("customFields");
            }
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (fieldType == null)
            {
                throw new ArgumentNullException("fieldType");
            }

            foreach (string name in Template.GetCustomFieldNames(fieldType))
            {
                string tag = String.Format("<<<custom.{0}.{1}>>>", fieldType, name);
                String value;
                if (customFields.TryGetValue(name, out value))
                {
                    string template = Template.GetCustomFieldTemplate(fieldType, name);
                    if (template != null)
                    {
                        // Links inside the value are resolved before it is put into the field
                        // template's <<<value>>> slot.
                        value = _processReferencesInRawHtml(driver, value);
                        template = template.Replace("<<<value>>>", value);
                        source.Replace(tag, template);
                    }
                }
                else
                {
                    source.Replace(tag, String.Empty);
                }
            }
        }


        /// <summary>
        /// Parses the value, rewrites the href of each `a` element (the root node included), then
        /// writes the document back out. With no links, the original string is returned as is, so
        /// its formatting is kept.
        /// </summary>
        private string _processReferencesInRawHtml(DriverBase driver, string rawHtml)
        {
            HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();

            htmlDoc.LoadHtml(rawHtml);

            // The list is built first, so the attributes are not changed while the query is still
            // enumerating them.
            List<HtmlAttribute> attrs =
                htmlDoc.DocumentNode.DescendantsAndSelf("a")
                .SelectMany(n => n.Attributes)
                .Where(a => a.Name == "href")
                .ToList();

            if (!attrs.Any())
            {
                // No links in the HTML string, so reutrn the string unchanged.
                return rawHtml;
            }

            foreach (HtmlAttribute attr in attrs)
            {
                attr.Value = _processHrefAttrValue(driver, attr.Value);
            }

            using (StringWriter sw = new StringWriter())
            {
                // Empty elements are written in closed form when the document is saved.
                htmlDoc.OptionWriteEmptyNodes = true;
                htmlDoc.Save(sw);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Tries each kind of reference in a fixed order and returns the first match. The
        /// "{!}driver-name" token becomes the plain text "&lt;Name&gt; driver" rather than a link.
        /// A value with exactly one dot is read as interface.member; other values are matched whole
        /// against interfaces, then classes, then enums. IVI-C functions and attributes are tried
        /// after that, and an unmatched value comes back unchanged.
        /// </summary>
        private string _processHrefAttrValue(DriverBase driver, string hrefAttrValue)
        {
            if (hrefAttrValue == "{!}driver-name")
            {
                return driver.Name + " driver";
            }

            // For example, "IFoo.Initialize" splits into interface "IFoo" and member "Initialize".
            // "A.B.C" has two dots, so it goes to the whole-name branch instead.
            if (hrefAttrValue.Count(c => c == '.') == 1)
            {
                // Probably an IVI-COM method or property.
                string[] parts = hrefAttrValue.Split('.');

                // The driver's own type library comes first, so its names win over those of
                // referenced libraries when names clash.
                IEnumerable<IviComTypeLibrary> typeLibraries =
                    new IviComTypeLibrary[] { driver.IviCom.TypeLib }
                    .Concat(driver.IviCom.TypeLib.GetAllReferencedTypeLibraries());

                IviComInterface intf =
                    typeLibraries
                    .SelectMany(tl => tl.Interfaces)
                    .FirstOrDefault(i => i.Name == parts[0]);

                if (intf != null)
                {
                    // Only the first member with a matching name is used.
                    IviComMethodAndPropertyBase methOrProp =
                        intf.GetAllMembers(false)
                        .FirstOrDefault(m => m.Name == parts[1]);

                    if (methOrProp != null)
                    {
                        IviComMethod meth = methOrProp as IviComMethod;
                        if (meth != null)
                        {
                            return this.GetLink(meth);
                        }
                        else
                        {
                            // Any member that is not a method is treated as a property here.
                            return this.GetLink((IviComProperty)methOrProp);
                        }
                    }
                }
            }
            else
            {
                List<IviComTypeLibrary> typeLibs = 
                    new IviComTypeLibrary[] { driver.IviCom.TypeLib }
                    .Concat(driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
                    .ToList();

                IviComInterface intf =
                    typeLibs
                    .SelectMany(tl => tl.Interfaces)
                    .FirstOrDefault(i => i.Name == hrefAttrValue);
 
                if (intf != null)
                {
                    return this.GetLink(intf);
                }
                
                IviComClass cls =
                    typeLibs
                    .SelectMany(tl => tl.Classes)
                    .FirstOrDefault(i => i.Name == hrefAttrValue);

                if (cls != null)
                {
                    return this.GetLink(cls);
                }

                IviComEnum enm =
                    typeLibs
                    .SelectMany(tl => tl.Enums)
                    .FirstOrDefault(i => i.Name == hrefAttrValue);

                if (enm != null)
                {
                    return this.GetLink(enm);
                }
            }

            // Also reached when the IVI-COM lookup found no interface or member, so COM-style
            // names can still match IVI-C items.
            if (driver.IviC != null)
            {
                if (hrefAttrValue == "{!}present-1002-or-later{.}driver-name")
                {
                    return driver.IviC.Library.Prefix + " driver";
                }

                // The false argument is passed to both IVI-C lookups.
                IviCFunction func = driver.IviC.Library.FindFunctionByName(hrefAttrValue, false);
                if (func != null)
                {
                    return this.GetLink(func);
                }

                IviCAttribute attr = driver.IviC.Library.FindAttributeByName(hrefAttrValue, false);
                if (attr != null)
                {
                    return this.GetLink(attr);
                }

            }

            // Unresolved values pass through, so external URLs and unknown names stay as written.
            return hrefAttrValue;
        }

        /// <summary>
        /// Returns a copy of the index-value template with both keyword tags filled; the template
        /// itself is not changed.
        /// </summary>
        protected string GetIndexValue(string fName, string kName)
        {
            if (fName == null)
            {
                throw new ArgumentNullException("fName");
            }

            if (kName == null)
            {
                throw new ArgumentNullException("kName");
            }

            StringBuilder indexValue = new StringBuilder(Template.CommonIndexValue);
            indexValue.Replace("<<<indexvalue.firstkeyword>>>", fName);
            indexValue.Replace("<<<indexvalue.secondkeyword>>>", kName);

            return indexValue.ToString();
        }

        /// <summary>
        /// The anchor is the qualified name with its dots removed, e.g. "Channel.Trace" becomes
        /// "ChannelTrace". It is empty when the capability does not belong to the driver.
        /// </summary>
        protected string GetRepCapAnchorFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            return GetRepCapQualifiedNameFromDriver(driver, repCap).Replace(".", "");
        }

        protected string GetRepCapQualifiedNameFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // A capability that is not in the driver's list gives an empty string rather than an
            // exception.
            if (driver.RepeatedCapabilities.Contains(repCap))
            {
                return repCap.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// The title says "IVI-COM/IVI-C" when the driver has an IVI-C part and "IVI-COM"
        /// otherwise.
        /// </summary>
        private string _getTextForHeaderTitle(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder(Template.HeaderTitle);

            sb.Replace("<<<header.driver-name>>>", driver.Name);
            sb.Replace("<<<header.driver-title>>>", (driver.IviC == null) ? "IVI-COM" : "IVI-COM/IVI-C");

            return sb.ToString();
        }

        private string _getTextForFootmark(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder(Template.Footer);

            sb.Replace("<<<footer.package-contact>>>", _getTextForPackageContact(driver));
            sb.Replace("<<<footer.driver-copyright>>>", driver.Copyright);
            sb.Replace("<<<footer.vendor-name>>>", driver.Vendor);

            return sb.ToString();
        }

        /// <summary>
        /// Gives an empty string when there is no support email, so the contact tag is erased.
        /// Otherwise it returns the email template with the email and the driver name filled in.
        /// </summary>
        private string _getTextForPackageContact(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder();

            if (driver.HelpSupportEmail.Length > 0)
            {
                sb.Append(Template.FooterEmail);
                sb.Replace("<<<footer.package-contact.email>>>", driver.HelpSupportEmail);
                sb.Replace("<<<header.driver-name>>>", driver.Name);
            }

            return sb.ToString();
        }
    }
}

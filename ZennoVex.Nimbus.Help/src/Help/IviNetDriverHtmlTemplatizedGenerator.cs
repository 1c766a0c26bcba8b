/*
 * Fills "$Name$" placeholder tokens in HTML help page text with snippets from a shared template
 * and with values from the driver model, for derived page generators to build on. The template
 * passed to the constructor is the only state, and the Replace methods rewrite a caller's
 * StringBuilder in place. The GetLink overloads first map a type, or a member of a constructed
 * generic type, back to its generic type definition before asking IviNetDriverHtmlGenerator for
 * the link, so every constructed form links like its definition. A design flag switches output to
 * an editable layout: text is wrapped in marked spans, the stylesheet comes from CSS, and cookie
 * and language menus are blanked.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using ZennoVex.Nimbus.IviNet;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviNetDriverHtmlTemplatizedGenerator
    {
        public const string EditHint = " (edit here) ";

        /// <summary>
        /// Set once in the constructor and never null afterwards, so the members below use it
        /// without checks.
        /// </summary>
        private IviNetDriverHtmlTemplate m_template;

        protected IviNetDriverHtmlTemplatizedGenerator(IviNetDriverHtmlTemplate template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            this.m_template = template;
        }

        public IviNetDriverHtmlTemplate Template
        {
            get { return m_template; }
        }

        /// <summary>
        /// Array-like types are judged by their root element type, so an array of an imported type
        /// is not linked either; generic parameters such as T never get a link.
        /// </summary>
        protected bool ShouldLinkType(IviNetType type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }
            if (type.HasElementType && type.RootElementType != null) { type = type.RootElementType; }
            return !IsImportedWithHack(type) && !type.IsGenericParameter;
        }

        private bool IsImportedWithHack(IviNetType type)
        {
            // A generic type counts as imported when its generic type definition is imported.
            if (type.IsImported) { return true; }
            return (type.GenericTypeDefinition != null && type.GenericTypeDefinition.IsImported);
        }

        /// <summary>
        /// Imported assemblies give an empty string instead of a link.
        /// </summary>
        protected string GetLink(IviNetAssembly asm)
        {
            if (asm == null) { throw new ArgumentNullException("asm"); }
            if (asm.IsImported) { return string.Empty; }
            return IviNetDriverHtmlGenerator.GetLink(asm);
        }

        /// <summary>
        /// A constructed generic type is replaced by its definition, so that every constructed form
        /// resolves to the definition's link; non-generic types and definitions pass through
        /// unchanged.
        /// </summary>
        protected string GetLink(IviNetType type)
        {
            if (type == null) { throw new ArgumentNullException("type"); }
            // If it is generic type, find generic type definition!
            if (type.GenericTypeDefinition != null && type != type.GenericTypeDefinition) { type = type.GenericTypeDefinition; }
            return IviNetDriverHtmlGenerator.GetLink(type);
        }

        protected string GetLink(IviNetClass cls)
        {
            if (cls == null) { throw new ArgumentNullException("cls"); }
            // If it is generic type, find generic type definition!
            if (cls.GenericTypeDefinition != null && cls != cls.GenericTypeDefinition) { cls = cls.GenericTypeDefinition; }
            return IviNetDriverHtmlGenerator.GetLink(cls);
        }

        protected string GetLink(IviNetInterface intf)
        {
            if (intf == null) { throw new ArgumentNullException("intf"); }
            // If it is generic type, find generic type definition!
            if (intf.GenericTypeDefinition != null && intf != intf.GenericTypeDefinition) { intf = intf.GenericTypeDefinition; }
            return IviNetDriverHtmlGenerator.GetLink(intf);
        }

        protected string GetLink(IviNetEnum enm)
        {
            if (enm == null) { throw new ArgumentNullException("enm"); }
            // If it is generic type, find generic type definition!
            if (enm.GenericTypeDefinition != null && enm != enm.GenericTypeDefinition) { enm = enm.GenericTypeDefinition; }
            return IviNetDriverHtmlGenerator.GetLink(enm);
        }

        /// <summary>
        /// Events of a constructed generic type are matched to the definition's events by name
        /// alone; the first match wins, and when none is found the constructed event itself is
        /// linked. ParentType is used without a null check.
        /// </summary>
        protected string GetLink(IviNetEvent evt)
        {
            if (evt == null) { throw new ArgumentNullException("evt"); }
            if (evt.ParentType.GenericTypeDefinition != null && evt.ParentType != evt.ParentType.GenericTypeDefinition)
            {
                // Find generic event if parent type is generic type and this is not an open generic type.
                NamedItemCollection<IviNetEvent> genericEvents = evt.ParentType.GenericTypeDefinition.Events;
                IviNetEvent genericEvent = genericEvents.Where(e => e.Name == evt.Name).FirstOrDefault();
                if (genericEvent != null) { evt = genericEvent; }
            }
            return IviNetDriverHtmlGenerator.GetLink(evt);
        }

        /// <summary>
        /// Unlike events, methods are matched by rendered signature so that overloads sharing a
        /// name stay apart; isOverloaded then picks the overload-page link form instead of the
        /// single-method link.
        /// </summary>
        protected string GetLink(IviNetMethod meth, bool isOverloaded)
        {
            if (meth == null) { throw new ArgumentNullException("meth"); }
            // Find generic method if parent type is generic type and this is not an open generic type.
            if (meth.ParentType.GenericTypeDefinition != null && meth.ParentType != meth.ParentType.GenericTypeDefinition)
            {
                IviNetMethod genericMeth = this.GetMethodForOpenGenericType(meth.ParentType.GenericTypeDefinition.Methods, meth);
                if (genericMeth != null) { meth = genericMeth; }
            }
            if (isOverloaded)
                return IviNetDriverHtmlGenerator.GetOverloadedLink(meth);
            else
                return IviNetDriverHtmlGenerator.GetLink(meth);
        }

        /// <summary>
        /// Renders both sides with the same format options and returns the first method whose
        /// signature string equals the reference's, or null when none does, in which case the
        /// caller keeps the original method. Each candidate is rendered again on every call.
        /// </summary>
        private IviNetMethod GetMethodForOpenGenericType(IviNetMethodCollection methods, IviNetMethod referenceMethod)
        {
            FormatOptions referenceMethodFormatOption = FormatOptions.Nested | FormatOptions.Reference | FormatOptions.Parameter | FormatOptions.Name;
            string referenceMethodSignature = referenceMethod.GetCSharpSignature(referenceMethodFormatOption);
            return methods.Where(m => m.GetCSharpSignature(referenceMethodFormatOption) == referenceMethodSignature).FirstOrDefault();
        }

        protected string GetLink(IviNetProperty prop)
        {
            if (prop == null) { throw new ArgumentNullException("prop"); }
            // Find generic property if parent type is generic type and this is not an open generic type.
            if (prop.ParentType.GenericTypeDefinition != null && prop.ParentType != prop.ParentType.GenericTypeDefinition)
            {
                IviNetProperty genericProp = this.GetPropertyForOpenGenericType(prop.ParentType.GenericTypeDefinition.Properties, prop);
                if (genericProp != null) { prop = genericProp; }
            }
            return IviNetDriverHtmlGenerator.GetLink(prop);
        }

        /// <summary>
        /// Same signature match as for methods, applied to properties, so indexers whose parameters
        /// differ are told apart; null means no match and the caller links the original property.
        /// </summary>
        private IviNetProperty GetPropertyForOpenGenericType(NamedItemCollection<IviNetProperty> properties, IviNetProperty referenceProp)
        {
            FormatOptions referencePropertyFormatOption = FormatOptions.Nested | FormatOptions.Reference | FormatOptions.Parameter | FormatOptions.Name;
            string referencePropertySignature = referenceProp.GetCSharpSignature(referencePropertyFormatOption);
            return properties.Where(p => p.GetCSharpSignature(referencePropertyFormatOption) == referencePropertySignature).FirstOrDefault();
        }

        /// <summary>
        /// Only class, struct and interface parents get a kind word; any other parent type, such as
        /// an enum, yields an empty string.
        /// </summary>
        protected string GetParentTypeKind(IviNetTypeMember member)
        {
            if (member == null) { throw new ArgumentNullException("member"); }

            if (member.ParentType is IviNetClass)
            {
                return "class";
            }
            else if (member.ParentType is IviNetStruct)
            {
                return "struct";
            }
            else if (member.ParentType is IviNetInterface)
            {
                return "interface";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// With design on, text "Foo" and id "p1" give &lt;span name="design"
        /// id="p1"&gt;&lt;code&gt;Foo&lt;/code&gt;&lt;/span&gt;; otherwise the text is returned
        /// unchanged.
        /// </summary>
        protected string ReplaceDesignTags(string text, string id, bool design)
        {
            if (text == null) { throw new ArgumentNullException("text"); }
            if (id == null) { throw new ArgumentNullException("id"); }
            if (design)
            {
                // Only for a page having design tags.
                return string.Format("<span name=\"design\" id=\"{0}\"><code>{1}</code></span>", id, text);
            }
            return text;
        }

        protected void ReplaceHeader(DriverBase driver, StringBuilder source)
        {
            this.ReplaceHeader(driver, source, false);
        }

        /// <summary>
        /// The $DriverName$ token in source is replaced before the header title is inserted, so a
        /// $DriverName$ inside the title would not be reached here; GetHeaderTitle resolves it
        /// itself. Title and the created-with text have spaces made non-breaking.
        /// </summary>
        protected void ReplaceHeader(DriverBase driver, StringBuilder source, bool design)
        {
            if (driver == null) { throw new ArgumentNullException("driver"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            source.Replace("$DriverName$", driver.Name);
            source.Replace("$HeaderTitle$", TextUtil.TextToHtmlNonBreakingSpace(this.GetHeaderTitle(driver)));
            source.Replace("$CreatedWithNimbus$", TextUtil.TextToHtmlNonBreakingSpace(m_template.CreatedWithNimbus));
            // Design pages take the CSS form of the stylesheet and get empty strings for the
            // cookie and language menu tokens, while normal pages take the script form and all
            // three menus.
            if (design)
            {
                source.Replace("$CommonStyleSheet$", m_template.CommonStyleSheetCss);
                // Hide
                source.Replace("$CommonObjectCookie$", string.Empty);
                // Hide
                source.Replace("$CommonDevLangsDropdown$", string.Empty);
                // Hide
                source.Replace("$CommonDevLangsMenu$", string.Empty);
            }
            else
            {
                source.Replace("$CommonStyleSheet$", m_template.CommonStyleSheetScript);
                source.Replace("$CommonObjectCookie$", m_template.CommonObjectCookie);
                source.Replace("$CommonDevLangsDropdown$", m_template.CommonDevLangsDropdown);
                source.Replace("$CommonDevLangsMenu$", m_template.CommonDevLangsMenu);
            }
        }

        /// <summary>
        /// The footer snippet is fully built before insertion, including its own $DriverName$ in
        /// the email part, so it does not depend on ReplaceHeader having run first or later.
        /// </summary>
        protected void ReplaceFooter(DriverBase driver, StringBuilder source)
        {
            if (driver == null) { throw new ArgumentNullException("driver"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            source.Replace("$Footer$", this.GetFooter(driver));
        }

        /// <summary>
        /// Loops over the field names the template declares for fieldType, not over the dictionary,
        /// so extra dictionary entries are ignored. For fieldType "Class" and field "Author" the
        /// token is "$Custom_Class_Author$". A field with a value but no template snippet leaves
        /// its token in the text.
        /// </summary>
        protected void ReplaceCustomFields(Dictionary<string, string> customFields, StringBuilder source, string fieldType)
        {
            if (customFields == null) { throw new ArgumentNullException("customFields"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            if (fieldType == null) { throw new ArgumentNullException("fieldType"); }

            foreach (string fieldName in m_template.GetCustomFieldNames(fieldType))
            {
                string tag = string.Format("$Custom_{0}_{1}$", fieldType, fieldName);
                string val;
                if (customFields.TryGetValue(fieldName, out val))
                {
                    string fieldTemplate = m_template.GetCustomFieldTemplate(fieldType, fieldName);
                    if (fieldTemplate != null)
                    {
                        fieldTemplate = fieldTemplate.Replace("$CustomValue$", val);
                        source.Replace(tag, fieldTemplate);
                    }
                }
                else
                {
                    // Not defined
                    source.Replace(tag, string.Empty);
                }
            }
        }

        /// <summary>
        /// For a generic type definition each generic argument gets a fresh copy of the
        /// per-parameter snippet, with name and summary filled in; the lines are joined with
        /// newlines and placed into the wrapper snippet. A definition with no arguments still gets
        /// the wrapper with an empty list; non-definitions just lose the token. type itself is not
        /// null-checked.
        /// </summary>
        protected void ReplaceTypeParameters(DriverBase driver, StringBuilder source, IviNetType type)
        {
            if (driver == null) { throw new ArgumentNullException("driver"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            if (type.IsGenericTypeDefinition)
            {
                StringBuilder typeParamListHtml = new StringBuilder();

                foreach (IviNetType typeParam in type.GenericArguments)
                {
                    StringBuilder typeParamDescription = new StringBuilder(this.GetCommonTypeParameterDescription(type));
                    typeParamDescription.Replace("$TypeParameter$", typeParam.Name);
                    typeParamDescription.Replace("$TypeParameterSummary$", typeParam.HelpSummary);
                    typeParamListHtml.AppendLine(typeParamDescription.ToString());
                }

                StringBuilder typeParamsDivHtml = new StringBuilder(this.GetCommonTypeParameterDescriptions(type));
                typeParamsDivHtml.Replace("$CommonTypeParameterDescriptions$", typeParamListHtml.ToString());
                source.Replace("$CommonTypeParameter$", typeParamsDivHtml.ToString());
            }
            else
            {
                source.Replace("$CommonTypeParameter$", string.Empty);
            }
        }

        /// <summary>
        /// Only classes, structs, interfaces and delegates may carry type parameters; any other
        /// kind throws ArgumentException naming its runtime class, which aborts
        /// ReplaceTypeParameters before source is touched.
        /// </summary>
        private string GetCommonTypeParameterDescriptions(IviNetType type)
        {
            if (type is IviNetClass || type is IviNetStruct || type is IviNetInterface || type is IviNetDelegate)
                return m_template.CommonTypeParameterDescriptions;
            else
                throw new ArgumentException(string.Format("{0} cannot have type parameter.", type.GetType().Name), "type");
        }

        /// <summary>
        /// Same kind check as above, repeated for each parameter, so it throws on the first loop
        /// pass for a disallowed kind.
        /// </summary>
        private string GetCommonTypeParameterDescription(IviNetType type)
        {
            if (type is IviNetClass || type is IviNetStruct || type is IviNetInterface || type is IviNetDelegate)
                return m_template.CommonTypeParameterDescription;
            else
                throw new ArgumentException(string.Format("{0} cannot have type parameter.", type.GetType().Name), "type");
        }

        /// <summary>
        /// Both names are substituted into a fresh copy of the template's index snippet, leaving
        /// the template text unchanged for the next call.
        /// </summary>
        protected string GetIndexValue(string fName, string kName)
        {
            if (fName == null) { throw new ArgumentNullException("fName"); }
            if (kName == null) { throw new ArgumentNullException("kName"); }

            // Set the primary keyword to the HTML "<object>" element.
            StringBuilder indexValue = new StringBuilder(m_template.CommonIndexValue);
            indexValue.Replace("$FName$", fName);
            indexValue.Replace("$KName$", kName);
            return indexValue.ToString();
        }

        /// <summary>
        /// Builds an anchor by removing every overload separator character from the qualified name;
        /// an empty qualified name gives an empty anchor.
        /// </summary>
        protected string GetRepCapAnchorFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            return this.GetRepCapQualifiedNameFromDriver(driver, repCap)
                   .Replace(IviNetDriverHtmlGenerator.OverloadedMethodAnchorIndexSeparatorChar.ToString(), string.Empty);
        }

        /// <summary>
        /// The name is returned only when the driver's own repeated capability collection contains
        /// repCap; a capability from another driver yields an empty string.
        /// </summary>
        protected string GetRepCapQualifiedNameFromDriver(DriverBase driver, RepeatedCapability repCap)
        {
            if (driver == null) { throw new ArgumentNullException("driver"); }
            if (repCap == null) { throw new ArgumentNullException("repCap"); }

            if (driver.RepeatedCapabilities.Contains(repCap))
            {
                return repCap.Name;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Works on a copy of the template title so the template keeps its token for the next
        /// driver.
        /// </summary>
        private string GetHeaderTitle(DriverBase driver)
        {
            StringBuilder headerTitle = new StringBuilder(m_template.HeaderTitle);
            headerTitle.Replace("$DriverName$", driver.Name);
            return headerTitle.ToString();
        }

        private string GetFooter(DriverBase driver)
        {
            StringBuilder footer = new StringBuilder(m_template.Footer);
            footer.Replace("$FooterEmail$", this.GetFooterEmail(driver));
            footer.Replace("$Copyright$", driver.Copyright);
            footer.Replace("$Vendor$", driver.Vendor);
            return footer.ToString();
        }

        /// <summary>
        /// An empty support address yields an empty string, so $FooterEmail$ simply disappears from
        /// the footer; otherwise the email snippet gets both address and driver name.
        /// </summary>
        private string GetFooterEmail(DriverBase driver)
        {
            StringBuilder footerEmail = new StringBuilder();
            if (driver.HelpSupportEmail.Length > 0)
            {
                footerEmail.Append(m_template.FooterEmail);
                footerEmail.Replace("$Email$", driver.HelpSupportEmail);
                footerEmail.Replace("$DriverName$", driver.Name);
            }
            return footerEmail.ToString();
        }
    }
}

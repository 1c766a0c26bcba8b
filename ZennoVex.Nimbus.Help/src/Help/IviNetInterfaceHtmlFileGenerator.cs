/*
 * Builds the HTML help pages for an IVI.NET interface by copying a template string from Template
 * into a StringBuilder and replacing HTML comment placeholders such as <!--IntfTypeName--> with
 * values taken from the interface, the driver and Cache. The four public overrides produce the
 * main interface page and the methods, properties and events node pages. They share the same
 * header, footer, custom-field and naming steps, and differ in the template they start from and in
 * which member sections they fill. The remarks hold a Visual Basic declaration followed by a C#
 * declaration, each with a base-interface list built one item at a time. The overrides at the end
 * give the base class the interface-specific templates for member rows.
 */
using System;
using System.Diagnostics.Contracts;
using System.Text;
using System.Linq;

using ZennoVex.Nimbus.IviNet;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help {
    /// <summary>
    /// Generates help for an <see cref="IviNetInterface"/>.
    /// </summary>
    public class IviNetInterfaceHtmlFileGenerator : IviNetTypeMemberContainerHtmlFileGenerator<IviNetInterface> {
        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="IviNetInterfaceHtmlFileGenerator"/>.
        /// </summary>
        /// <param name="template">
        /// Driver HTML template used to send output to the filesystem.  The
        /// parameter must not be <c>null</c>.
        /// </param>
        public IviNetInterfaceHtmlFileGenerator (IviNetDriverHtmlTemplate template) : base (template) {} // ctor

        #endregion Constructors

        #region public instance methods

        /// <summary>
        /// Returns the <see cref="IviNetInterface"/> help file content.
        /// </summary>
        /// <param name="intf">
        /// <see cref="IviNetInterface"/> to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET interface entry.
        /// </param>
        /// <param name="design">
        /// <c>true</c> if help is for designer use only.  <c>false</c>
        /// otherwise.
        /// </param>
        /// <returns>
        /// IVI.NET interface help file content.
        /// </returns>
        public override string GetFileContent (IviNetInterface intf, DriverBase driver, bool design) {
            // Both arguments are checked before any template work, so a missing argument fails
            // with its parameter name rather than with a NullReferenceException inside one of the
            // Replace calls below.
            if (intf == null) {
                throw new ArgumentNullException ("intf");
            }
            if (driver == null) {
                throw new ArgumentNullException ("driver");
            }

            // StringBuilder.Replace rewrites every occurrence of a placeholder. A placeholder that
            // appears twice in the template gets the same value both times, and a placeholder
            // missing from the template is skipped without error.
            var fileContent = new StringBuilder (Template.IviNetInterfaceFileContent);

            // header, footer
            ReplaceHeader (driver, fileContent, design);
            // Header and footer are filled from the driver before any interface-specific values
            // are written into the page.
            ReplaceFooter (driver, fileContent);

            // standard fields
            ReplaceCustomFields (driver, intf.CustomFields, fileContent, "INTF");
            // Only the main page fills type parameters. The three node pages skip this call, so a
            // type-parameter placeholder in a node template stays in their output.
            ReplaceTypeParameters (driver, fileContent, intf);
            fileContent.Replace ("<!--IntfTypeNamespaceName-->",
                intf.Namespace);
            fileContent.Replace ("<!--IntfTypeAssemblyFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (intf.Assembly));
            fileContent.Replace ("<!--IntfTypeName-->",
                Cache.Instance.GetName (intf));
            fileContent.Replace ("<!--IntfTypeQualifiedName-->",
                Cache.Instance.GetNamespaceQualifiedName (intf));
            // The remarks are the Visual Basic and C# declaration blocks built by getRemarks, not
            // free text from the interface.
            fileContent.Replace ("<!--IntfRemarks-->",
                getRemarks (intf, design));
            fileContent.Replace ("<!--IntfTypeAssemblyFileName-->",
                intf.Assembly.FileName);
            fileContent.Replace ("<!--IntfTypeAssemblyFullyQualifiedAssemblyName-->",
                intf.Assembly.Name);
            // Each section helper returns an empty string when the interface has no entries of
            // that kind, so the whole section placeholder disappears instead of leaving an empty
            // table.
            fileContent.Replace ("<!--IntfPropertyNodeFileName-->",
                getPropertyEntries (intf));
            fileContent.Replace ("<!--IntfMethodNodeFileName-->",
                getMethodEntries (intf));
            fileContent.Replace ("<!--IntfEventNodeFileName-->",
                getEventEntries (intf));
            // The summary is converted with TextToHtmlAttribute first and then passed to
            // ReplaceDesignTags with the "*" marker and the design flag, so design-only markup is
            // resolved after HTML conversion.
            fileContent.Replace ("<!--IntfSummary-->",
                ReplaceDesignTags (intf.HelpSummary.TextToHtmlAttribute (), "*", design));

            // The returned string still contains any placeholder that this method does not
            // replace.
            return fileContent.ToString ();
        } // GetFileContent

        /// <summary>
        /// Returns the IVI.NET interface methods node file content.
        /// </summary>
        /// <param name="intf">
        /// IVI.NET interface to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET interface entry.
        /// </param>
        /// <param name="design">
        /// <c>true</c> if help is for designer use only.  <c>false</c>
        /// otherwise.
        /// </param>
        /// <returns>
        /// IVI.NET interface help file content.
        /// </returns>
        public override string GetMethodsNodeFileContent (IviNetInterface intf,
                                                 DriverBase driver, bool design) {
            if (intf == null) {
                throw new ArgumentNullException ("intf");
            }
            if (driver == null) {
                throw new ArgumentNullException ("driver");
            }

            // Starts from the methods node template and repeats the main page's steps, but fills
            // only the property and method sections. No event section is filled and no type
            // parameters are set.
            var fileContent = new StringBuilder (Template.IviNetInterfaceMethodsNode);

            // header, footer
            ReplaceHeader (driver, fileContent, design);
            ReplaceFooter (driver, fileContent);

            // standard fields
            ReplaceCustomFields (driver, intf.CustomFields, fileContent, "INTF");
            // The same namespace, name, assembly and remarks values as on the main page are
            // written here, so node pages show identical header information for the interface.
            fileContent.Replace ("<!--IntfTypeNamespaceName-->",
                intf.Namespace);
            fileContent.Replace ("<!--IntfTypeAssemblyFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (intf.Assembly));
            fileContent.Replace ("<!--IntfTypeName-->",
                Cache.Instance.GetName (intf));
            fileContent.Replace ("<!--IntfTypeQualifiedName-->",
                Cache.Instance.GetNamespaceQualifiedName (intf));
            fileContent.Replace ("<!--IntfRemarks-->",
                getRemarks (intf, design));
            fileContent.Replace ("<!--IntfTypeAssemblyFileName-->",
                intf.Assembly.FileName);
            fileContent.Replace ("<!--IntfTypeAssemblyFullyQualifiedAssemblyName-->",
                intf.Assembly.Name);
            fileContent.Replace ("<!--IntfPropertyNodeFileName-->",
                getPropertyEntries (intf));
            fileContent.Replace ("<!--IntfMethodNodeFileName-->",
                getMethodEntries (intf));
            fileContent.Replace ("<!--IntfSummary-->",
                ReplaceDesignTags (intf.HelpSummary.TextToHtmlAttribute (), "*", design));

            return fileContent.ToString ();
        } // GetMethodsNodeFileContent

        /// <summary>
        /// Returns the IVI.NET interface properties node file content.
        /// </summary>
        /// <param name="intf">
        /// IVI.NET interface to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET interface entry.
        /// </param>
        /// <param name="design">
        /// <c>true</c> if help is for designer use only.  <c>false</c>
        /// otherwise.
        /// </param>
        /// <returns>
        /// IVI.NET interface help file content.
        /// </returns>
        public override string GetPropertiesNodeFileContent (IviNetInterface intf,
                                                 DriverBase driver, bool design) {
            if (intf == null) {
                throw new ArgumentNullException ("intf");
            }
            if (driver == null) {
                throw new ArgumentNullException ("driver");
            }

            // Starts from the properties node template, and only the property section is filled. A
            // method or event section placeholder left in this template is not replaced.
            var fileContent = new StringBuilder (Template.IviNetInterfacePropertiesNode);

            // header, footer
            ReplaceHeader (driver, fileContent, design);
            ReplaceFooter (driver, fileContent);

            // standard fields
            ReplaceCustomFields (driver, intf.CustomFields, fileContent, "INTF");
            fileContent.Replace ("<!--IntfTypeNamespaceName-->",
                intf.Namespace);
            fileContent.Replace ("<!--IntfTypeAssemblyFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (intf.Assembly));
            fileContent.Replace ("<!--IntfTypeName-->",
                Cache.Instance.GetName (intf));
            fileContent.Replace ("<!--IntfTypeQualifiedName-->",
                Cache.Instance.GetNamespaceQualifiedName (intf));
            fileContent.Replace ("<!--IntfRemarks-->",
                getRemarks (intf, design));
            fileContent.Replace ("<!--IntfTypeAssemblyFileName-->",
                intf.Assembly.FileName);
            fileContent.Replace ("<!--IntfTypeAssemblyFullyQualifiedAssemblyName-->",
                intf.Assembly.Name);
            // The property section is the only member listing on this page.
            fileContent.Replace ("<!--IntfPropertyNodeFileName-->",
                getPropertyEntries (intf));
            fileContent.Replace ("<!--IntfSummary-->",
                ReplaceDesignTags (intf.HelpSummary.TextToHtmlAttribute (), "*", design));

            return fileContent.ToString ();
        } // GetPropertiesNodeFileContent

        /// <summary>
        /// Returns the IVI.NET interface events node file content.
        /// </summary>
        /// <param name="intf">
        /// IVI.NET interface to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET interface entry.
        /// </param>
        /// <param name="design">
        /// <c>true</c> if help is for designer use only.  <c>false</c>
        /// otherwise.
        /// </param>
        /// <returns>
        /// IVI.NET interface help file content.
        /// </returns>
        public override string GetEventsNodeFileContent (IviNetInterface intf,
                                                DriverBase driver, bool design) {
            if (intf == null) {
                throw new ArgumentNullException ("intf");
            }
            if (driver == null) {
                throw new ArgumentNullException ("driver");
            }

            // Starts from the events node template, and only the event section is filled. The
            // method and property sections are not touched.
            var fileContent = new StringBuilder (Template.IviNetInterfaceEventsNode);

            // header, footer
            ReplaceHeader (driver, fileContent, design);
            ReplaceFooter (driver, fileContent);

            // standard fields
            ReplaceCustomFields (driver, intf.CustomFields, fileContent, "INTF");
            fileContent.Replace ("<!--IntfTypeNamespaceName-->",
                intf.Namespace);
            fileContent.Replace ("<!--IntfTypeAssemblyFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (intf.Assembly));
            fileContent.Replace ("<!--IntfTypeName-->",
                Cache.Instance.GetName (intf));
            fileContent.Replace ("<!--IntfTypeQualifiedName-->",
                Cache.Instance.GetNamespaceQualifiedName (intf));
            fileContent.Replace ("<!--IntfRemarks-->",
                getRemarks (intf, design));
            fileContent.Replace ("<!--IntfTypeAssemblyFileName-->",
                intf.Assembly.FileName);
            fileContent.Replace ("<!--IntfTypeAssemblyFullyQualifiedAssemblyName-->",
                intf.Assembly.Name);
            // With no events, getEventEntries returns an empty string and the page shows no event
            // listing.
            fileContent.Replace ("<!--IntfEventNodeFileName-->",
                getEventEntries (intf));
            fileContent.Replace ("<!--IntfSummary-->",
                ReplaceDesignTags (intf.HelpSummary.TextToHtmlAttribute (), "*", design));

            return fileContent.ToString ();
        } // GetEventsNodeFileContent

        #endregion public instance methods

        #region private instance methods

        /// <summary>
        /// Joins the Visual Basic layout and then the C# layout, each followed by a line break from
        /// AppendLine. The design flag does not change the output here.
        /// </summary>
        private string getRemarks (IviNetInterface intf, bool design) {
            var remarks = new StringBuilder ();

            // syntax
            remarks.AppendLine (getLayoutVisualBasic (intf));
            // The C# block always comes second, after the Visual Basic block.
            remarks.AppendLine (getLayoutCSharp (intf));

            return remarks.ToString (); 
        } // getRemarks

        /// <summary>
        /// Fills the Visual Basic declaration template with the interface's Visual Basic name and
        /// its list of base interfaces.
        /// </summary>
        private string getLayoutVisualBasic (IviNetInterface intf) {
            // Visual Basic layout
            var syntaxVB = new StringBuilder (Template.IviNetInterfaceSyntaxVisualBasic);
            // Names come from Cache.VisualBasic so the declaration uses Visual Basic spelling of
            // the type name.
            syntaxVB.Replace ("<!--IntfTypeName-->", Cache.VisualBasic.GetName (intf));
            syntaxVB.Replace ("<!--IntfExtendsList-->",
                getLayoutVisualBasicBaseInterfaces (intf));

            return syntaxVB.ToString ();
        } // getLayoutVisualBasic

        private string getLayoutVisualBasicBaseInterfaces (IviNetInterface intf) {
            // With no base interfaces, the helper returns an empty string and
            // <!--IntfExtendsList--> is removed entirely.
            if (intf.BaseInterfaces.Count <= 0) {
                return String.Empty;
            }

            var baseInterfaces = new StringBuilder ();
            // The first base interface gets a "First" template and every later one gets a "Next"
            // template. For example, with A linked and B unlinked, A uses
            // IviNetInterfaceSyntaxVisualBasicFirstBaseInterfaceLinked and B uses
            // IviNetInterfaceSyntaxVisualBasicNextBaseInterface.
            var first = true;
            // The foreach casts each item to IviNetInterface, so an item of any other type throws
            // InvalidCastException.
            foreach (IviNetInterface baseInterface in intf.BaseInterfaces) {
                // ShouldLinkType decides per interface whether its name becomes a link, and it
                // also picks between the linked and unlinked template variants.
                var linkNeeded = IviNetDriverHtmlFileGenerator.ShouldLinkType (baseInterface);
                string template;
                if (first) {
                    first = false;
                    template = linkNeeded ? Template.IviNetInterfaceSyntaxVisualBasicFirstBaseInterfaceLinked :
                                            Template.IviNetInterfaceSyntaxVisualBasicFirstBaseInterface;
                }
                else {
                    template = linkNeeded ? Template.IviNetInterfaceSyntaxVisualBasicNextBaseInterfaceLinked :
                                            Template.IviNetInterfaceSyntaxVisualBasicNextBaseInterface;
                }

                // add the list of base interfaces
                baseInterfaces.Append (template);

                // link
                if (linkNeeded) {
                    // Replace runs over the whole accumulated builder, not only the newly appended
                    // text. This is correct only because every earlier item's placeholders were
                    // already filled. If a template left a placeholder unfilled, the next
                    // iteration would write its own values into that earlier item.
                    baseInterfaces.Replace ("<!--IntfExtendsItemFileLink-->",
                                            IviNetDriverHtmlFileGenerator.GetLink (baseInterface));
                }

                // add the interface name
                baseInterfaces.Replace ("<!--IntfExtendsItemName-->",
                             Cache.VisualBasic.GetName (baseInterface));
            }

            // The result is the concatenated template items, one per base interface, in
            // BaseInterfaces order.
            return baseInterfaces.ToString ();
        } // getLayoutVisualBasicBaseInterfaces

        /// <summary>
        /// Mirrors the Visual Basic layout using the C# declaration template and Cache.CSharp
        /// names.
        /// </summary>
        private string getLayoutCSharp (IviNetInterface intf) {
            var syntax = new StringBuilder (Template.IviNetInterfaceSyntaxCSharp);

            // name
            syntax.Replace ("<!--IntfTypeName-->", Cache.CSharp.GetName (intf));

            // Base interfaces, etc.
            syntax.Replace ("<!--IntfExtendsList-->",
                getLayoutCSharpBaseInterfaces (intf));
            
            return syntax.ToString ();
        } // getLayoutCSharp

        private string getLayoutCSharpBaseInterfaces (IviNetInterface intf) {
            // No base interfaces gives an empty extends list, the same as in the Visual Basic
            // version.
            if (intf.BaseInterfaces.Count <= 0) {
                return String.Empty;
            }

            var baseInterfaces = new StringBuilder ();
            var first = true;
            // Each base interface is appended and then fully resolved before the next one, under
            // the same whole-builder Replace rule as the Visual Basic loop.
            foreach (IviNetInterface baseInterface in intf.BaseInterfaces) {
                var linkNeeded = IviNetDriverHtmlFileGenerator.ShouldLinkType (baseInterface);
                string template;
                if (first) {
                    first = false;
                    // The First and Next variants are chosen by position, and Linked or plain by
                    // ShouldLinkType.
                    template = linkNeeded ? Template.IviNetInterfaceSyntaxCSharpFirstBaseInterfaceLinked :
                                            Template.IviNetInterfaceSyntaxCSharpFirstBaseInterface;
                }
                else {
                    template = linkNeeded ? Template.IviNetInterfaceSyntaxCSharpNextBaseInterfaceLinked :
                                            Template.IviNetInterfaceSyntaxCSharpNextBaseInterface;
                }

                // add the list of base interfaces
                baseInterfaces.Append (template);

                // link
                if (linkNeeded) {
                    baseInterfaces.Replace ("<!--IntfExtendsItemFileLink-->",
                                            IviNetDriverHtmlFileGenerator.GetLink (baseInterface));
                }

                // add the interface name
                baseInterfaces.Replace ("<!--IntfExtendsItemName-->",
                             Cache.CSharp.GetName (baseInterface));
            }

            return baseInterfaces.ToString ();
        } // getLayoutCSharpBaseInterfaces

        /// <summary>
        /// GetMethodEntries builds the method rows in the base class. When that string is empty,
        /// the method returns an empty string so the methods section is left out.
        /// </summary>
        private string getMethodEntries (IviNetInterface intf) {
            var methodEntries = new StringBuilder ();
            var methodEntriesString = GetMethodEntries (intf);
            if (methodEntriesString.Length > 0) {
                // The section wrapper is added only when there are rows. Its entry placeholder
                // takes the rows, and its inherited-members placeholder takes the fixed Resources
                // text.
                methodEntries.Append (Template.IviNetInterfaceMethods);
                methodEntries.Replace ("<!--IntfMethodEntries-->", methodEntriesString);
                methodEntries.Replace ("<!--IntfMethodInheritedMembersEntry-->",
                                       Resources.IviNetInterfaceMethodInheritedMembersEntry);
            }
            return methodEntries.ToString ();
        } // getMethodEntries

        /// <summary>
        /// Works like getMethodEntries but has no inherited-members placeholder to fill.
        /// </summary>
        private string getPropertyEntries (IviNetInterface intf) {
            var propertyEntries = new StringBuilder ();
            var propertyEntriesString = GetPropertyEntries (intf);
            if (propertyEntriesString.Length > 0) {
                propertyEntries.Append (Template.IviNetInterfaceProperties);
                propertyEntries.Replace ("<!--IntfPropertyEntries-->", propertyEntriesString);
            }
            return propertyEntries.ToString ();
        } // getPropertyEntries

        /// <summary>
        /// Works like getPropertyEntries and wraps the event rows in Template.IviNetInterfaceEvents
        /// only when there are any.
        /// </summary>
        private string getEventEntries (IviNetInterface intf) {
            var eventEntries = new StringBuilder ();
            var eventEntriesString = GetEventEntries (intf);
            if (eventEntriesString.Length > 0) {
                eventEntries.Append (Template.IviNetInterfaceEvents);
                eventEntries.Replace ("<!--IntfEventEntries-->", eventEntriesString);
            }
            return eventEntries.ToString ();
        } // getEventEntries
        #endregion private instance methods

        #region Member Entry Template abstract method overrides

        /// <summary>
        /// Every method row on an interface page uses the same template, whatever the method.
        /// </summary>
        protected override string GetMethodEntryTemplate (IviNetMethod meth) {
            return Template.IviNetInterfaceMethod;
        } // GetMethodEntryTemplate

        /// <summary>
        /// Every property row uses Template.IviNetInterfaceProperty, whatever the property.
        /// </summary>
        protected override string GetPropertyEntryTemplate (IviNetProperty prop) {
            return Template.IviNetInterfaceProperty;
        } // GetPropertyEntryTemplate

        /// <summary>
        /// Every event row uses Template.IviNetInterfaceEvent, whatever the event.
        /// </summary>
        protected override string GetEventEntryTemplate (IviNetEvent evt) {
            return Template.IviNetInterfaceEvent;
        } // GetEventEntryTemplate

        /// <summary>
        /// The inherited-entry templates take no member argument, so all inherited rows of a kind
        /// share one template.
        /// </summary>
        protected override string GetInheritedMethodEntryTemplate () {
            return Template.IviNetInterfaceInheritedMethod;
        } // GetInheritedMethodEntryTemplate

        protected override string GetInheritedPropertyEntryTemplate () {
            return Template.IviNetInterfaceInheritedProperty;
        } // GetInheritedPropertyEntryTemplate

        protected override string GetInheritedEventEntryTemplate () {
            return Template.IviNetInterfaceInheritedEvent;
        } // GetInheritedEventEntryTemplate

        #endregion
    } // IviNetInterfaceHtmlFileGenerator
} // ZennoVex.Nimbus.Help

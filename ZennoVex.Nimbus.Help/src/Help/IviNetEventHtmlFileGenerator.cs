using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;

using ZennoVex.Nimbus.IviNet;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help {
    /// <summary>
    /// Generates help for a <see cref="IviNetEvent"/>.
    /// </summary>
    public class IviNetEventHtmlFileGenerator : IviNetMethodAndPropertyHtmlFileGenerator {
        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="IviNetEventHtmlFileGenerator"/>.
        /// </summary>
        /// <param name="template">
        /// Driver HTML template used to send output to the filesystem.  The
        /// parameter must not be <c>null</c>.
        /// </param>
        public IviNetEventHtmlFileGenerator (IviNetDriverHtmlTemplate template) : base (template) {} // ctor

        #endregion Constructors

        #region public instance methods

        /// <summary>
        /// Returns the <see cref="IviNetEvent"/> help file content.
        /// </summary>
        /// <param name="evt">
        /// <see cref="IviNetEvent"/> to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET event.
        /// </param>
        /// <returns>
        /// IVI.NET event help file content.
        /// </returns>
        public string GetFileContent (IviNetEvent evt, DriverBase driver) {
            // Non-design overload; the Visual Basic syntax block is included in the remarks.
            return GetFileContent (evt, driver, false);
        } // GetFileContent

        /// <summary>
        /// Returns the <see cref="IviNetEvent"/> help file content.
        /// </summary>
        /// <param name="evt">
        /// <see cref="IviNetEvent"/> to convert.
        /// </param>
        /// <param name="driver">
        /// The driver that defines the IVI.NET event.
        /// </param>
        /// <param name="design">
        /// <c>true</c> if documentation will be used during the design cycle.
        /// <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// IVI.NET event help file content.
        /// </returns>
        public string GetFileContent (IviNetEvent evt, DriverBase driver, bool design) {
            if (evt == null) {
                throw new ArgumentNullException ("evt");
            }
            if (driver == null) {
                throw new ArgumentNullException ("driver");
            }

            // Each call starts from a fresh copy of the template, so replacements never leak
            // between pages. StringBuilder.Replace swaps every occurrence of a marker, and a
            // marker absent from the template is left as is without error.
            var fileContent = new StringBuilder (Template.IviNetEventFileContent);
            
            // header, footer
            ReplaceHeader (driver, fileContent, design);
            // Header and footer go in before the Evt markers, so any of those markers that the
            // header or footer text carries is filled by the replacements below too.
            ReplaceFooter (driver, fileContent);

            // standard fields
            ReplaceCustomFields (driver, evt.CustomFields, fileContent, "EVT");
            fileContent.Replace ("<!--EvtName-->",
                Cache.Instance.GetName (evt));
            // Both the namespace-qualified name of the parent type and the event name go into one
            // linked-name resource format string, in that order.
            fileContent.Replace ("<!--EvtContainingClassQualifiedName-->",
                String.Format (Resources.TypeNameQualifiedLinkedHtmlNextSibling, Cache.Instance.GetNamespaceQualifiedName (evt.ParentType), Cache.Instance.GetName (evt)));
            // The parent type is cast to IviNetType here and in the lines below; a parent of
            // another type fails with InvalidCastException.
            fileContent.Replace ("<!--EvtContainingClassNamespace-->",
                evt.ParentType.Namespace);
            fileContent.Replace ("<!--EvtContainingClassAssemblyFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (evt.ParentType.Assembly));
            fileContent.Replace ("<!--EvtContainingClassAssemblyFileName-->",
                evt.ParentType.Assembly.FileName);
            fileContent.Replace ("<!--EvtContainingClassAssemblyFullyQualifiedAssemblyName-->",
                evt.ParentType.Assembly.Name);
            // getContainingClassName always returns an empty string, so this marker is removed
            // from the page.
            fileContent.Replace ("<!--EvtContainingClassName-->",
                getContainingClassName (evt));
            fileContent.Replace ("<!--EvtContainingClassTypeName-->",
                Cache.Instance.GetName (evt.ParentType));
            fileContent.Replace ("<!--EvtContainingClassFileLink-->",
                IviNetDriverHtmlFileGenerator.GetLink (evt.ParentType));
            // The summary is converted for HTML attribute use before ReplaceDesignTags, which also
            // receives the "*" marker and the design flag.
            fileContent.Replace ("<!--EvtSummary-->",
                ReplaceDesignTags (evt.HelpSummary.TextToHtmlAttribute (), "*", design));
            fileContent.Replace ("<!--EvtRemarks-->",
                getRemarks (evt, design));
            fileContent.Replace ("<!--EvtContainingClassTypeKindTextHtml-->",
                GetParentTypeKind (evt));

            return fileContent.ToString ();
        } // GetFileContent
        
        #endregion public instance methods

        #region private instance methods

        /// <summary>
        /// Always returns an empty string; neither argument is read.
        /// </summary>
        private string getContainingClassName (IviNetEvent evt) {
            return String.Empty;
        } // getContainingClassName

        /// <summary>
        /// Builds the syntax section. In design mode only the C# syntax is emitted; otherwise
        /// Visual Basic comes first, followed by C#.
        /// </summary>
        private string getRemarks (IviNetEvent evt, bool design) {
            var remarks = new StringBuilder ();

            // syntax
            if (!design) {
                remarks.Append (getSyntaxVisualBasic (evt));
            }
            remarks.Append (getSyntaxCSharp (evt));

            return remarks.ToString ();
        } // getRemarks

        private string getSyntaxVisualBasic (IviNetEvent evt) {
            // VB overloads
            var syntaxVB = new StringBuilder (Template.IviNetEventSyntaxVisualBasic);
            syntaxVB.Replace ("<!--EvtTypeForSyntax-->", GetSyntaxVisualBasicType (evt.Delegate, false));
            syntaxVB.Replace ("<!--EvtName-->", Cache.VisualBasic.GetName (evt));
            if (evt.IsStatic) {
                syntaxVB.Replace ("<!--EvtStaticKeyword-->", Template.CommonSyntaxVisualBasicStaticKeyword);
            }
            else {
                syntaxVB.Replace ("<!--EvtStaticKeyword--> /* ", String.Empty);
                syntaxVB.Replace ("<!--EvtStaticKeyword-->", String.Empty);
            }

            return syntaxVB.ToString ();
        } // getSyntaxVisualBasic

        private string getSyntaxCSharp (IviNetEvent evt) {
            // CSharp overloads
            var syntaxCSharp = new StringBuilder (Template.IviNetEventSyntaxCSharp);
            syntaxCSharp.Replace ("<!--EvtTypeForSyntax-->", GetSyntaxCSharpType (evt.Delegate, false));
            syntaxCSharp.Replace ("<!--EvtName-->", Cache.CSharp.GetName (evt));
            if (evt.IsStatic) {
                syntaxCSharp.Replace ("<!--EvtStaticKeyword-->", Template.CommonSyntaxCSharpStaticKeyword);
            }
            else {
                syntaxCSharp.Replace ("<!--EvtStaticKeyword--> /* ", String.Empty);
                syntaxCSharp.Replace ("<!--EvtStaticKeyword-->", String.Empty);
            }

            return syntaxCSharp.ToString ();
        } // getSyntaxCSharp

        #endregion private instance methods
    } // IviNetEventHtmlFileGenerator
} // ZennoVex.Nimbus.Help

/*
 * Builds the HTML help page for one COM class by copying a page template into a StringBuilder and
 * replacing its ##IviComClass...## tokens with the class's data. The base generator's header,
 * footer and custom-field steps run first. Then the class's names and type-library details are
 * filled in. Last comes the syntax block, which is assembled from per-language templates. The
 * design flag passes from GetFileContent into the header, the summary and the syntax block.
 */
using System;
using System.Text;
using ZennoVex.Nimbus.IviCom;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    public class IviComClassHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {
        #region Constructors

        public IviComClassHtmlFileGenerator ( IviComDriverHtmlTemplate template )
            : base ( template )
        {
        }

        #endregion

        #region Methods

        // Generating Code

        public string GetFileContent ( IviComClass cls, DriverBase driver )
        {
            // Delegates with design set to false, so the page is built in its normal form with all
            // three syntax blocks.
            return GetFileContent ( cls, driver, false );
        }

        public string GetFileContent ( IviComClass cls, DriverBase driver, bool design )
        {
            if ( cls == null )
                throw new ArgumentNullException ( "cls" );

            if ( driver == null )
                throw new ArgumentNullException ( "driver" );

            // Each call starts from a fresh builder holding the template text, so replacements
            // made for one class never carry over to the next page.
            StringBuilder stringBuilder = new StringBuilder ( Template.IviComClassFileContent );

            ReplaceHeader ( driver, stringBuilder, design );
            ReplaceFooter ( driver, stringBuilder );
            ReplaceCustomFields ( driver, cls.CustomFields, stringBuilder, "##IviComClass.CustomFields##" );

            // StringBuilder.Replace swaps every occurrence of a token, so a template may use the
            // same token in several places.
            stringBuilder.Replace ( "##IviComClass.Namespace##", cls.TypeLibrary.Namespace );
            stringBuilder.Replace ( "##IviComClass.Namespace.Link##", GetLink ( cls.TypeLibrary ) );
            stringBuilder.Replace ( "##IviComClass.Name##", cls.Name );
            stringBuilder.Replace ( "##IviComClass.NamespaceQualified.Name##", cls.NamespaceQualifiedName );
            stringBuilder.Replace ( "##IviComClass.AssemblyName##", cls.TypeLibrary.AssemblyName );
            stringBuilder.Replace ( "##IviComClass.AssemblyFileName##", cls.TypeLibrary.AssemblyFileName );
            // The summary is encoded for use in an HTML attribute before ReplaceDesignTags sees
            // it, and that call also receives the design flag.
            stringBuilder.Replace ( "##IviComClass.Summary##", ReplaceDesignTags ( cls.HelpSummary.TextToHtmlAttribute (), "turedDefinition", design ) );

            stringBuilder.Replace ( "##IviComClass.Syntaxes##", GetSyntaxes ( cls, design ) );

            return stringBuilder.ToString ();
        }

        /// <summary>
        /// Receives the design flag as omitComment. When it is true, only the C# syntax is emitted.
        /// When it is false, the order is Visual Basic, C#, C++, each followed by a line break.
        /// </summary>
        private string GetSyntaxes ( IviComClass cls, bool omitComment )
        {
            StringBuilder stringBuilder = new StringBuilder ();

            if ( !omitComment )
                stringBuilder.AppendLine ( GetSyntaxVisualBasic ( cls ) );

            stringBuilder.AppendLine ( GetSyntaxCSharp ( cls ) );

            if ( !omitComment )
                stringBuilder.AppendLine ( GetSyntaxCpp ( cls ) );

            return stringBuilder.ToString ();
        }

        private string GetSyntaxVisualBasic ( IviComClass cls )
        {
            StringBuilder stringBuilder = new StringBuilder ( Template.IviComClassSyntaxVisualBasic );
            stringBuilder.Replace ( "##IviComClass.Name##", cls.Name );

            return stringBuilder.ToString ();
        }

        private string GetSyntaxCSharp ( IviComClass cls )
        {
            StringBuilder stringBuilder = new StringBuilder ( Template.IviComClassSyntaxCSharp );
            stringBuilder.Replace ( "##IviComClass.Name##", cls.Name );

            return stringBuilder.ToString ();
        }

        private string GetSyntaxCpp ( IviComClass cls )
        {
            StringBuilder stringBuilder = new StringBuilder ( Template.IviComClassSyntaxCpp );
            stringBuilder.Replace ( "##IviComClass.Name##", cls.Name );

            return stringBuilder.ToString ();
        }

        #endregion
    }
}

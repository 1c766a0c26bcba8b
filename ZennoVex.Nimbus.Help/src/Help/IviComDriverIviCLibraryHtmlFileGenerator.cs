/*
 * Builds the HTML page that lists an IVI-C library's functions and attributes, in one of three
 * layouts chosen by PageKind. GetFileContent picks the page template and lets the base generator
 * fill the header and footer. It then replaces the prefix tokens and the two summary lists. Each
 * list sorts the library's items by Name, skips excluded ones and fills a per-item template with
 * the item's prefixed name, encoded summary and link.
 */
using System;
using System.Linq;
using System.Text;
using ZennoVex.Nimbus.IviC;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    public class IviComDriverIviCLibraryHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {
        #region Constructors

        public IviComDriverIviCLibraryHtmlFileGenerator ( IviComDriverHtmlTemplate template )
            : base ( template )
        {
        }

        #endregion

        #region Methods

        // Generating Code

        public string GetFileContent ( IviCLibrary library, PageKind kind, DriverBase driver )
        {
            // Delegates with design set to false, so the header is produced in its normal form.
            return GetFileContent ( library, kind, driver, false );
        }

        public string GetFileContent ( IviCLibrary library, PageKind kind, DriverBase driver, bool design )
        {
            if ( library == null )
                throw new ArgumentNullException ( "library" );

            if ( driver == null )
                throw new ArgumentNullException ( "driver" );

            StringBuilder stringBuilder = new StringBuilder ();
            // A kind outside the three listed cases appends nothing, which leaves the builder
            // empty when the header and footer steps begin.
            switch ( kind )
            {
                case PageKind.FunctionsAndAttributes: stringBuilder.Append ( Template.IviCLibraryFileContent ); break;
                case PageKind.FunctionsOnly: stringBuilder.Append ( Template.IviCLibraryFunctionsFileContent ); break;
                case PageKind.AttributesOnly: stringBuilder.Append ( Template.IviCLibraryAttributesFileContent ); break;
            }

            ReplaceHeader ( driver, stringBuilder, design );
            ReplaceFooter ( driver, stringBuilder );

            // Worked example: with Prefix "ab", the five prefix tokens become "ab_", "ab.", "ab",
            // "AB" and "ab", in the order listed.
            stringBuilder.Replace ( "##Library.Prefix.Delimited##", library.Prefix + "_" );
            stringBuilder.Replace ( "##Library.Prefix.Dotted##", library.Prefix + "." );
            stringBuilder.Replace ( "##Library.Prefix##", library.Prefix );
            stringBuilder.Replace ( "##Library.Prefix.Upper##", library.Prefix.ToUpper () );
            stringBuilder.Replace ( "##Library.Prefix.Lower##", library.Prefix.ToLower () );
            // Both lists are built for every kind, even when the chosen template lacks the
            // matching token, in which case that Replace call changes nothing.
            stringBuilder.Replace ( "##Library.FunctionSummaries##", GetFunctionSummaries ( library ) );
            stringBuilder.Replace ( "##Library.AttributeSummaries##", GetAttributeSummaries ( library ) );

            return stringBuilder.ToString ();
        }

        private string GetFunctionSummaries ( IviCLibrary library )
        {
            StringBuilder stringBuilder = new StringBuilder ();
            // Sorting happens before the Excluded check, so output order follows Name under the
            // default string comparer. Each kept function adds its filled template plus a line
            // break, and a library with no kept functions yields an empty string.
            foreach ( IviCFunction function in library.GetAllFunctions ().OrderBy ( function => function.Name ) )
                if ( !function.Excluded )
                    stringBuilder.AppendLine ( GetFunctionSummary ( function ) );

            return stringBuilder.ToString ();
        }

        private string GetFunctionSummary ( IviCFunction function )
        {
            StringBuilder stringBuilder = new StringBuilder ( Template.IviCLibraryFunction );
            stringBuilder.Replace ( "##IviCFunction.PrefixedName##", function.PrefixedName );
            // The summary is encoded for an HTML attribute before insertion, matching how
            // attribute summaries are handled.
            stringBuilder.Replace ( "##IviCFunction.HelpSummary##", function.HelpSummary.TextToHtmlAttribute () );
            stringBuilder.Replace ( "##IviCFunction.Link##", GetLink ( function ) );

            return stringBuilder.ToString ();
        }

        private string GetAttributeSummaries ( IviCLibrary library )
        {
            StringBuilder stringBuilder = new StringBuilder ();
            // Same pattern as the function list: sort by Name, drop excluded attributes, and emit
            // one filled template line per remaining attribute.
            foreach ( IviCAttribute attribute in library.GetAllAttributes ().OrderBy ( attribute => attribute.Name ) )
                if ( !attribute.Excluded )
                    stringBuilder.AppendLine ( GetAttributeSummary ( attribute ) );

            return stringBuilder.ToString ();
        }

        private string GetAttributeSummary ( IviCAttribute attribute )
        {
            StringBuilder stringBuilder = new StringBuilder ( Template.IviCLibraryAttribute );
            stringBuilder.Replace ( "##IviCAttribute.PrefixedName##", attribute.PrefixedName );
            stringBuilder.Replace ( "##IviCAttribute.HelpSummary##", attribute.HelpSummary.TextToHtmlAttribute () );
            stringBuilder.Replace ( "##IviCAttribute.Link##", GetLink ( attribute ) );

            return stringBuilder.ToString ();
        }

        /// <summary>
        /// Ends the file name of the functions-and-attributes page (see
        /// IviComDriverIdElements.GetDriverIviCIdElement).
        /// </summary>
        public const string LibraryTopicFileNameSuffix = "-lib-functions-attributes" + IviComDriverTopicNames.TopicFileExtension;

        /// <summary>
        /// Selects which of the three page templates GetFileContent starts from.
        /// </summary>
        public enum PageKind
        {
            FunctionsAndAttributes,
            FunctionsOnly,
            AttributesOnly
        }

        #endregion
    }
}

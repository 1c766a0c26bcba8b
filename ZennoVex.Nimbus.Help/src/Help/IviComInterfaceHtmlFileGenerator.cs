/*
 * Builds HTML help pages for an IVI-COM interface by copying a text template from the inherited
 * Template property into a StringBuilder and replacing ${...} placeholders with values from the
 * interface, its type library and the driver. Three public entry points (the interface page, the
 * methods node and the properties node) each start from their own template but run the same
 * substitution sequence, and their two-argument overloads pass design as false. Private helpers
 * assemble the Visual Basic, C# and C++ syntax blocks and the sorted method and property listings,
 * each from its own template fragment. The class keeps no state of its own: every helper works on
 * a fresh buffer and returns a string.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    ///     Component responsible for generating the HTML content for IVI-COM interface files.
    /// </summary>
    public class IviComInterfaceHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {
        #region Construction
        /// <summary>
        ///     Initializes a new instance.
        /// </summary>
        /// <param name="template">
        ///     Template used by the instance.
        /// </param>
        public IviComInterfaceHtmlFileGenerator( IviComDriverHtmlTemplate template )
            : base( template )
        {
        }
        #endregion


        #region Methods
        /// <summary>
        ///     Returns the content for a HTML help file representing a particular IVI-COM interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetFileContent( IviComInterface intf, DriverBase driver )
        {
            // Delegates with design set to false, so header and summary are rendered for normal,
            // non-design use.
            return GetFileContent( intf, driver, false );
        }


        /// <summary>
        ///     Returns the content for a HTML help file representing a particular IVI-COM interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <param name="design">
        ///     Value indicating if this is for design mode use.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetFileContent( IviComInterface intf, DriverBase driver, bool design )
        {
            // Both arguments are checked before any template work, so a null never yields a partly
            // filled page.
            if ( intf == null )
            {
                throw new ArgumentNullException( nameof( intf ) );
            }

            if ( driver == null )
            {
                throw new ArgumentNullException( nameof( driver ) );
            }

            // StringBuilder.Replace substitutes every occurrence of a placeholder, so a token used
            // several times in the template is filled everywhere. A token the template lacks is
            // simply left alone.
            var buffer = new StringBuilder( Template.IviComInterfaceFileContent );

            // Header, footer and custom fields are substituted first. If the text they insert
            // contains any of the placeholders below, the later replacements fill those too,
            // because they run afterwards.
            ReplaceHeader( driver, buffer, design );
            ReplaceFooter( driver, buffer );
            ReplaceCustomFields( driver, intf.CustomFields, buffer, "${Type.CustomFields}" );

            // intf.TypeLibrary is dereferenced here and below without a check, so the interface
            // must have a type library or this throws a NullReferenceException.
            buffer.Replace( "${Type.TypeLibrary.NamespaceName}", intf.TypeLibrary.Namespace );
            buffer.Replace( "${Type.TypeLibrary.Link}", GetLink( intf.TypeLibrary ) );
            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.NamespaceQualifiedName}", intf.NamespaceQualifiedName );
            // The syntax and listing fragments are built every time, whether or not the template
            // contains their placeholders.
            buffer.Replace( "${Interface.SyntaxContent}", GetSyntaxContent( intf ) );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyName}", intf.TypeLibrary.AssemblyName );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyFileName}", intf.TypeLibrary.AssemblyFileName );
            buffer.Replace( "${Interface.PropertyListingContent}", GetPropertyListingContent( intf ) );
            buffer.Replace( "${Interface.MethodListingContent}", GetMethodListingContent( intf ) );
            // The summary is run through TextToHtmlAttribute and then ReplaceDesignTags, with the
            // "<p>" tag and the design flag, before insertion. Because it is substituted last, any
            // ${...} text inside the summary itself stays as written.
            buffer.Replace( "${Interface.SummaryAttribute}", ReplaceDesignTags(
                StringUtility.TextToHtmlAttribute( intf.HelpSummary ), "<p>", design ) );

            return buffer.ToString();
        }


        /// <summary>
        ///     Returns the content for a HTML help file representing a node of a particular IVI-COM interface that lists the
        ///     methods of the interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetMethodsNodeFileContent( IviComInterface intf, DriverBase driver )
        {
            // Delegates with design set to false.
            return GetMethodsNodeFileContent( intf, driver, false );
        }


        /// <summary>
        ///     Returns the content for a HTML help file representing a node of a particular IVI-COM interface that lists the
        ///     methods of the interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <param name="design">
        ///     Value indicating if this is for design mode use.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetMethodsNodeFileContent( IviComInterface intf, DriverBase driver, bool design )
        {
            // Same null checks as GetFileContent. The arguments must be non-null.
            if ( intf == null )
            {
                throw new ArgumentNullException( nameof( intf ) );
            }

            if ( driver == null )
            {
                throw new ArgumentNullException( nameof( driver ) );
            }

            // Apart from starting from the methods-node template, this runs exactly the same
            // substitutions as GetFileContent, so a new placeholder must be added to all three
            // page methods to stay consistent.
            var buffer = new StringBuilder( Template.IviComInterfaceMethodsNode );

            ReplaceHeader( driver, buffer, design );
            ReplaceFooter( driver, buffer );
            ReplaceCustomFields( driver, intf.CustomFields, buffer, "${Type.CustomFields}" );

            buffer.Replace( "${Type.TypeLibrary.NamespaceName}", intf.TypeLibrary.Namespace );
            buffer.Replace( "${Type.TypeLibrary.Link}", GetLink( intf.TypeLibrary ) );
            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.NamespaceQualifiedName}", intf.NamespaceQualifiedName );
            buffer.Replace( "${Interface.SyntaxContent}", GetSyntaxContent( intf ) );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyName}", intf.TypeLibrary.AssemblyName );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyFileName}", intf.TypeLibrary.AssemblyFileName );
            buffer.Replace( "${Interface.PropertyListingContent}", GetPropertyListingContent( intf ) );
            buffer.Replace( "${Interface.MethodListingContent}", GetMethodListingContent( intf ) );
            buffer.Replace( "${Interface.SummaryAttribute}", ReplaceDesignTags(
                StringUtility.TextToHtmlAttribute( intf.HelpSummary ), "<p>", design ) );

            return buffer.ToString();
        }


        /// <summary>
        ///     Returns the content for a HTML help file representing a node of a particular IVI-COM interface that lists the
        ///     properties of the interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetPropertiesNodeFileContent( IviComInterface intf, DriverBase driver )
        {
            // Delegates with design set to false.
            return GetPropertiesNodeFileContent( intf, driver, false );
        }


        /// <summary>
        ///     Returns the content for a HTML help file representing a node of a particular IVI-COM interface that lists the
        ///     properties of the interface.
        /// </summary>
        /// 
        /// <param name="intf">
        ///     An IVI-COM interface.
        /// </param>
        /// 
        /// <param name="driver">
        ///     The driver that interface is part of.
        /// </param>
        /// 
        /// <param name="design">
        ///     Value indicating if this is for design mode use.
        /// </param>
        /// 
        /// <returns>
        ///     The HTML codeblock.
        /// </returns>
        public string GetPropertiesNodeFileContent( IviComInterface intf, DriverBase driver, bool design )
        {
            // Same null checks as the other page methods.
            if ( intf == null )
            {
                throw new ArgumentNullException( nameof( intf ) );
            }

            if ( driver == null )
            {
                throw new ArgumentNullException( nameof( driver ) );
            }

            // Uses the properties-node template, with the substitution sequence shared by the
            // other two page methods.
            var buffer = new StringBuilder( Template.IviComInterfacePropertiesNode );

            ReplaceHeader( driver, buffer, design );
            ReplaceFooter( driver, buffer );
            ReplaceCustomFields( driver, intf.CustomFields, buffer, "${Type.CustomFields}" );

            buffer.Replace( "${Type.TypeLibrary.NamespaceName}", intf.TypeLibrary.Namespace );
            buffer.Replace( "${Type.TypeLibrary.Link}", GetLink( intf.TypeLibrary ) );
            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.NamespaceQualifiedName}", intf.NamespaceQualifiedName );
            buffer.Replace( "${Interface.SyntaxContent}", GetSyntaxContent( intf ) );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyName}", intf.TypeLibrary.AssemblyName );
            buffer.Replace( "${Interface.TypeLibrary.AssemblyFileName}", intf.TypeLibrary.AssemblyFileName );
            buffer.Replace( "${Interface.PropertyListingContent}", GetPropertyListingContent( intf ) );
            buffer.Replace( "${Interface.MethodListingContent}", GetMethodListingContent( intf ) );
            buffer.Replace( "${Interface.SummaryAttribute}", ReplaceDesignTags(
                StringUtility.TextToHtmlAttribute( intf.HelpSummary ), "<p>", design ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Concatenates the three language blocks in a fixed order: Visual Basic, then C#, then
        /// C++. AppendLine puts a line break after each block.
        /// </summary>
        private string GetSyntaxContent( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            buffer.AppendLine( GetVisualBasicSyntax( intf ) );
            buffer.AppendLine( GetCSharpSyntax( intf ) );
            buffer.AppendLine( GetCppSyntax( intf ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Fills the Visual Basic syntax template with the interface name and its base-interface
        /// clause.
        /// </summary>
        private string GetVisualBasicSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceSyntaxVisualBasic );

            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.BaseInterfaceSyntax}", GetVisualBasicBaseInterfaceSyntax(
                intf ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Returns an empty string when there is no base interface, so
        /// ${Interface.BaseInterfaceSyntax} disappears from the syntax block. Otherwise it picks
        /// the linked or the plain fragment, depending on ShouldLinkType.
        /// </summary>
        private string GetVisualBasicBaseInterfaceSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            if ( intf.BaseInterface != null )
            {
                if ( ShouldLinkType( intf.BaseInterface ) )
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxVisualBasicBaseInterfaceLinked );
                    // The link is substituted only in the linked fragment. The buffer holds just
                    // this fragment, so Replace cannot touch anything else.
                    buffer.Replace( "${Interface.BaseInterface.Link}", GetLink( intf.BaseInterface ) );
                }
                else
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxVisualBasicBaseInterface );
                }

                // The name is filled after either branch, so both fragments share this
                // substitution. AppendLine leaves the clause ending in a line break.
                buffer.Replace( "${Interface.BaseInterface.Name}", intf.BaseInterface.Name );
            }

            return buffer.ToString();
        }


        /// <summary>
        /// Fills the C# syntax template in the same way as the Visual Basic one.
        /// </summary>
        private string GetCSharpSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceSyntaxCSharp );

            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.BaseInterfaceSyntax}", GetCSharpBaseInterfaceSyntax( intf ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Mirrors the Visual Basic base-clause logic with the C# fragments: empty without a base
        /// interface, linked only when ShouldLinkType allows.
        /// </summary>
        private string GetCSharpBaseInterfaceSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            if ( intf.BaseInterface != null )
            {
                if ( ShouldLinkType( intf.BaseInterface ) )
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxCSharpBaseInterfaceLinked );
                    buffer.Replace( "${Interface.BaseInterface.Link}", GetLink( intf.BaseInterface ) );
                }
                else
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxCSharpBaseInterface );
                }

                buffer.Replace( "${Interface.BaseInterface.Name}", intf.BaseInterface.Name );
            }

            return buffer.ToString();
        }


        /// <summary>
        /// Fills the C++ syntax template with the name and the C++ base clause.
        /// </summary>
        private string GetCppSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceSyntaxCpp );

            buffer.Replace( "${Interface.Name}", intf.Name );
            buffer.Replace( "${Interface.BaseInterfaceSyntax}", GetCppBaseInterfaceSyntax( intf ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Mirrors the other two base-clause builders with the C++ fragments.
        /// </summary>
        private string GetCppBaseInterfaceSyntax( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            if ( intf.BaseInterface != null )
            {
                if ( ShouldLinkType( intf.BaseInterface ) )
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxCppBaseInterfaceLinked );
                    buffer.Replace( "${Interface.BaseInterface.Link}", GetLink( intf.BaseInterface ) );
                }
                else
                {
                    buffer.AppendLine( Template.IviComInterfaceSyntaxCppBaseInterface );
                }

                buffer.Replace( "${Interface.BaseInterface.Name}", intf.BaseInterface.Name );
            }

            return buffer.ToString();
        }


        /// <summary>
        /// The whole methods section is emitted only when at least one entry exists. With no
        /// listable methods this returns "", and the page placeholder is removed entirely rather
        /// than showing an empty section.
        /// </summary>
        private string GetMethodListingContent( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            string results = GetMethodListingResults( intf );
            // Each entry is added with AppendLine, so even one entry whose template is empty gives
            // a length above zero and keeps the section.
            if ( results.Length > 0 )
            {
                buffer.Append( Template.IviComInterfaceMethods );
                buffer.Replace( "${Interface.MethodListingResults}", results );
            }

            return buffer.ToString();
        }


        /// <summary>
        /// Property counterpart of GetMethodListingContent: the section wrapper appears only when
        /// there is at least one listed property.
        /// </summary>
        private string GetPropertyListingContent( IviComInterface intf )
        {
            var buffer = new StringBuilder();

            string results = GetPropertyListingResults( intf );
            if ( results.Length > 0 )
            {
                buffer.Append( Template.IviComInterfaceProperties );
                buffer.Replace( "${Interface.PropertyListingResults}", results );
            }

            return buffer.ToString();
        }


        /// <summary>
        /// Methods are sorted by name with the default string comparer. OrderBy is stable, so
        /// methods with equal names keep the order GetAllMethods(true) returned.
        /// </summary>
        private string GetMethodListingResults( IviComInterface intf )
        {
            var results = new StringBuilder();

            foreach ( var method in intf.GetAllMethods( true ).OrderBy( l => l.Name ) )
            {
                // A method whose Interface equals intf (compared with ==) is listed as the
                // interface's own. A method from another interface is listed as inherited only
                // when ShouldLinkType approves that interface, and is otherwise left out. For
                // example, with a base interface that should not be linked, only the interface's
                // own methods appear.
                if ( method.Interface == intf )
                {
                    results.AppendLine( GetMethodListingResult( method ) );
                }
                else if ( ShouldLinkType( method.Interface ) )
                {
                    results.AppendLine( GetMethodListingResultInherited( method ) );
                }
            }

            return results.ToString();
        }


        /// <summary>
        /// Same selection and name ordering as the method listing, applied to the members returned
        /// by GetAllProperties(true).
        /// </summary>
        private string GetPropertyListingResults( IviComInterface intf )
        {
            var results = new StringBuilder();

            foreach ( var property in intf.GetAllProperties( true ).OrderBy( l => l.Name ) )
            {
                // Own properties use the plain entry template. Properties from other interfaces
                // appear only when ShouldLinkType allows linking to their interface.
                if ( property.Interface == intf )
                {
                    results.AppendLine( GetPropertyListingResult( property ) );
                }
                else if ( ShouldLinkType( property.Interface ) )
                {
                    results.AppendLine( GetPropertyListingResultInherited( property ) );
                }
            }

            return results.ToString();
        }


        /// <summary>
        /// Builds one own-method entry: the name, the summary converted to HTML attribute text, and
        /// the link to the method's page.
        /// </summary>
        private string GetMethodListingResult( IviComMethod method )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceMethod );

            buffer.Replace( "${Method.Name}", method.Name );
            buffer.Replace( "${Method.SummaryAttribute}", StringUtility.TextToHtmlAttribute( method.HelpSummary ) );
            buffer.Replace( "${Method.Link}", GetLink( method ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Builds one own-property entry with the same three substitutions as a method entry.
        /// </summary>
        private string GetPropertyListingResult( IviComProperty property )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceProperty );

            buffer.Replace( "${Property.Name}", property.Name );
            buffer.Replace( "${Property.SummaryAttribute}", StringUtility.TextToHtmlAttribute( property.HelpSummary ) );
            buffer.Replace( "${Property.Link}", GetLink( property ) );

            return buffer.ToString();
        }


        /// <summary>
        /// An inherited entry also carries the name of the interface that declares the method,
        /// taken from method.Interface rather than from the interface being documented.
        /// </summary>
        private string GetMethodListingResultInherited( IviComMethod method )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceInheritedMethod );

            buffer.Replace( "${Interface.Name}", method.Interface.Name );
            buffer.Replace( "${Method.Name}", method.Name );
            buffer.Replace( "${Method.SummaryAttribute}", StringUtility.TextToHtmlAttribute( method.HelpSummary ) );
            buffer.Replace( "${Method.Link}", GetLink( method ) );

            return buffer.ToString();
        }


        /// <summary>
        /// Property counterpart of the inherited method entry, naming the declaring interface from
        /// property.Interface.
        /// </summary>
        private string GetPropertyListingResultInherited( IviComProperty property )
        {
            var buffer = new StringBuilder( Template.IviComInterfaceInheritedProperty );

            buffer.Replace( "${Interface.Name}", property.Interface.Name );
            buffer.Replace( "${Property.Name}", property.Name );
            buffer.Replace( "${Property.SummaryAttribute}", StringUtility.TextToHtmlAttribute( property.HelpSummary ) );
            buffer.Replace( "${Property.Link}", GetLink( property ) );

            return buffer.ToString();
        }
        #endregion
    }
}

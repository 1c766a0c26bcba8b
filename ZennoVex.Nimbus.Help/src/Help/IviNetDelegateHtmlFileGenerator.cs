/*
 * Builds the HTML help page for a delegate by filling the delegate page template's `{placeholder}`
 * tokens. The content comes from the delegate's namespace, assembly, summary and its invoke
 * method's parameters and return type. Visual Basic and C# syntax blocks are generated from the
 * return type: a Visual Basic Function template for a non-void return and a Sub template for void,
 * while C# uses one template with either the return type or void filled in. The `design` flag
 * omits the Visual Basic block and is passed on to design-tag handling. Parameter and return
 * sections appear only when there are parameters or a non-void return.
 */
using System;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Creates delegate help pages.
    /// </summary>
    public class IviNetDelegateHtmlFileGenerator : IviNetMethodAndPropertyHtmlFileGenerator
    {
        /// <summary>
        /// Initializes a new instance of the IviNetDelegateHtmlFileGenerator class.
        /// </summary>
        public IviNetDelegateHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
        }

        /// <summary>
        /// Gets the file content for a delegate.
        /// </summary>
        public string GetFileContent(IviNetDelegate del, DriverBase driver)
        {
            // Non-design page: the syntax section includes both the Visual Basic and the C#
            // blocks.
            return GetFileContent(del, driver, false);
        }

        /// <summary>
        /// Gets the file content for a delegate.
        /// </summary>
        public string GetFileContent(IviNetDelegate del, DriverBase driver, bool design)
        {
            if (del == null)
            {
                throw new ArgumentNullException("del");
            }
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // A fresh copy of the template is filled for each call. `Replace` substitutes every
            // occurrence of a token.
            StringBuilder fileContent = new StringBuilder(Template.IviNetDelegateFileContent);

            // Header, footer, custom fields and type parameters are filled before the delegate
            // tokens, so those tokens are also filled if the inserted text contains them.
            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, del.CustomFields, fileContent, IviNetCustomFieldTypes.DelegatePage);
            ReplaceTypeParameters(driver, fileContent, del);
            fileContent.Replace("{DelegateNamespace}", del.Namespace);
            fileContent.Replace("{DelegateAssemblyLink}", GetLink(del.Assembly));
            fileContent.Replace("{DelegateName}", Environment.GetNimbusCSharp().GetName(del));
            fileContent.Replace("{DelegateFullName}", Environment.GetNimbusCSharp().GetNamespaceQualifiedName(del));
            fileContent.Replace("{delegateSyntax}", GetSyntax(del, design));
            // Parameters come from the delegate's invoke method, not from the delegate type
            // itself.
            fileContent.Replace("{delegateParameterDescriptions}", GetParameterDescriptions(del, design, driver));
            fileContent.Replace("{delegateReturnValue}", GetReturnValue(del, design));
            fileContent.Replace("{AssemblyName}", del.Assembly.Name);
            fileContent.Replace("{AssemblyLocation}", del.Assembly.FileName);
            // The summary is converted with `TextToHtmlAttribute`, then passed through
            // `ReplaceDesignTags` using the "SummaryMarker" key.
            fileContent.Replace("{delegateDescription}", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(del.HelpSummary), "SummaryMarker", design));
            fileContent.Replace("{delegateConditionalExceptions}", GetConditionalExceptions(del));
            return fileContent.ToString();
        }

        private string GetConditionalExceptions(IviNetDelegate del)
        {
            // Returns an empty string, so the `{delegateConditionalExceptions}` token is removed
            // from the page.
            return string.Empty;
        }

        private string GetSyntax(IviNetDelegate del, bool design)
        {
            var method = new StringBuilder();

            // In design mode only the C# syntax block is emitted.
            if (!design)
            {
                method.Append(GetSyntaxVisualBasic(del));
            }

            method.Append(GetSyntaxCSharp(del));

            return method.ToString();
        }

        private string GetSyntaxVisualBasic(IviNetDelegate del)
        {
            var method = new StringBuilder();

            // Visual Basic needs different templates for a value-returning delegate (Function,
            // with a return type token) and a void one (Sub, which has no return type to fill).
            if (del.InvokeMethodReturnValueType != IviNetPrimitiveType.Void)
            {
                method.Append(Template.IviNetDelegateSyntaxVisualBasicFunction);
                // The return type's `IsArray` flag is passed on for formatting the type name.
                method.Replace("{delegateReturnType}", GetSyntaxVisualBasicType(del.InvokeMethodReturnValueType, del.InvokeMethodReturnValueType.IsArray));
            }
            else
            {
                method.Append(Template.IviNetDelegateSyntaxVisualBasicSub);
            }

            method.Replace("{delegateName}", Environment.GetNimbusVisualBasic().GetName(del));
            method.Replace("{delegateParameters}", GetSyntaxVisualBasicParameters(del.InvokeMethodParameters));

            return method.ToString();
        }

        private string GetSyntaxCSharp(IviNetDelegate del)
        {
            var method = new StringBuilder(Template.IviNetDelegateSyntaxCSharp);

            // Unlike Visual Basic, C# uses one template. The return type token is always filled,
            // with the void form when the invoke method returns nothing.
            if (del.InvokeMethodReturnValueType != IviNetPrimitiveType.Void)
            {
                method.Replace("{delegateReturnType}", GetSyntaxCSharpType(del.InvokeMethodReturnValueType, del.InvokeMethodReturnValueType.IsArray));
            }
            else
            {
                method.Replace("{delegateReturnType}", GetSyntaxCSharpTypeVoid());
            }

            method.Replace("{delegateName}", Environment.GetCSharp().GetName(del));
            method.Replace("{delegateParameters}", GetSyntaxCSharpParameters(del.InvokeMethodParameters));

            return method.ToString();
        }

        private string GetReturnValue(IviNetDelegate del, bool design)
        {
            var description = new StringBuilder();

            // A void delegate gets an empty string here, so no returns section is shown. Otherwise
            // the return summary goes through the same conversion and design-tag steps as the main
            // summary, using "ReturnsMarker".
            if (del.InvokeMethodReturnValueType != IviNetPrimitiveType.Void)
            {
                description.Append(Template.IviNetDelegateReturns);
                description.Replace("{delegateReturnDescription}", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(del.InvokeMethodReturnValueHelpSummary), "ReturnsMarker", design));
            }

            return description.ToString();
        }

        private string GetParameterDescriptions(IviNetDelegate del, bool design, DriverBase driver)
        {
            var description = new StringBuilder();

            // With no invoke parameters the section is omitted entirely rather than rendered
            // empty.
            if (del.InvokeMethodParameters.Count > 0)
            {
                description.Append(Template.IviNetDelegateParameterDescriptions);
                description.Replace("{delegateParameterDescriptions}", GetParameterDescriptionEntries(del.InvokeMethodParameters, design, driver)); 
            }

            return description.ToString();
        }
    }
}

/*
 * Exposes a fixed set of named HTML template fragments, each as a read-only string property that
 * forwards a fixed key to the inherited GetHtmlFileContent. The class holds no state of its own;
 * the constructor hands the caller's list of template file paths to the HtmlTemplate base, along
 * with two identical literal arguments. Every later read of a property goes back through the base
 * lookup. Callers construct it once, then read whichever fragments they need, in any order.
 */
using System.Collections.Generic;

namespace ZennoVex.Nimbus.Help
{
    public class IviCDriverHtmlTemplate : HtmlTemplate
    {
        /// <summary>
        /// The path list is passed through unchanged, and nothing here checks it for null or
        /// emptiness, so how such lists are handled is decided entirely by the base constructor.
        /// </summary>
        public IviCDriverHtmlTemplate(IList<string> templateFilePaths)
            : base(templateFilePaths, @"IviCLibrary", @"IviCLibrary")
        {
        }

        /// <summary>
        /// Properties ending in FileContent pass their name without that suffix as the key, so
        /// IviCLibraryFileContent reads the entry keyed IviCLibrary. Most other properties use
        /// their own name as the key.
        /// </summary>
        public string IviCLibraryFileContent => GetHtmlFileContent("IviCLibrary");

        /// <summary>
        /// The plural Functions entry and the singular Function entry form a pair. The singular one
        /// has no FileContent suffix, so its key matches the property name exactly.
        /// </summary>
        public string IviCLibraryFunctionsFileContent => GetHtmlFileContent("IviCLibraryFunctions");
        public string IviCLibraryFunction => GetHtmlFileContent("IviCLibraryFunction");

        public string IviCLibraryAttributesFileContent => GetHtmlFileContent("IviCLibraryAttributes");
        public string IviCLibraryAttribute => GetHtmlFileContent("IviCLibraryAttribute");

        /// <summary>
        /// One FileContent entry heads this group, followed by separate Error and Warning
        /// fragments, each keyed by its full property name.
        /// </summary>
        public string IviCErrorsWarningsFileContent => GetHtmlFileContent("IviCErrorsWarnings");
        public string IviCErrorsWarningsError => GetHtmlFileContent("IviCErrorsWarningsError");
        public string IviCErrorsWarningsWarning => GetHtmlFileContent("IviCErrorsWarningsWarning");

        /// <summary>
        /// The Branch group has seven fragments: the IviCBranch page itself, plus plural and
        /// singular pieces for branches, functions and attributes.
        /// </summary>
        public string IviCBranchFileContent => GetHtmlFileContent("IviCBranch");
        public string IviCBranchBranches => GetHtmlFileContent("IviCBranchBranches");
        public string IviCBranchFunctions => GetHtmlFileContent("IviCBranchFunctions");
        public string IviCBranchAttributes => GetHtmlFileContent("IviCBranchAttributes");
        public string IviCBranchBranch => GetHtmlFileContent("IviCBranchBranch");
        public string IviCBranchFunction => GetHtmlFileContent("IviCBranchFunction");
        public string IviCBranchAttribute => GetHtmlFileContent("IviCBranchAttribute");

        /// <summary>
        /// Each property is expression-bodied, so every read calls GetHtmlFileContent again; this
        /// class keeps no copy of the returned string.
        /// </summary>
        public string IviCFunctionFileContent => GetHtmlFileContent("IviCFunction");
        public string IviCFunctionRequirements => GetHtmlFileContent("IviCFunctionRequirements");
        public string IviCFunctionCommandsSingle => GetHtmlFileContent("IviCFunctionCommandsSingle");
        /// <summary>
        /// The @ prefix on this and other keys makes no difference, because none of the key
        /// literals contain escape sequences. Keys written with and without it behave the same.
        /// </summary>
        public string IviCFunctionCommandsTable => GetHtmlFileContent(@"IviCFunctionCommandsTable");
        public string IviCFunctionCommandsTableEntry => GetHtmlFileContent(@"IviCFunctionCommandsTableEntry");
        public string IviCFunctionParameterDescriptions => GetHtmlFileContent("IviCFunctionParameterDescriptions");
        public string IviCFunctionParameterDescriptionRepCap => GetHtmlFileContent(@"IviCFunctionParameterDescriptionRepCap");
        public string IviCFunctionParameterDefinedValues => GetHtmlFileContent("IviCFunctionParameterDefinedValues");
        public string IviCFunctionParameterDefinedValue => GetHtmlFileContent("IviCFunctionParameterDefinedValue");
        public string IviCAttributeDefinedValues => GetHtmlFileContent("IviCAttributeDefinedValues");
        public string IviCAttributeDefinedValue => GetHtmlFileContent("IviCAttributeDefinedValue");
        public string IviCFunctionSyntax => GetHtmlFileContent(@"IviCFunctionSyntax");
        public string IviCFunctionSyntaxParameterEntry => GetHtmlFileContent(@"IvICFunctionSyntaxParameterEntry");
        public string IviCFunctionSyntaxParameterEntryLast => GetHtmlFileContent(@"IvICFunctionSyntaxParameterEntryLast");
        public string IviCFunctionSyntaxType => GetHtmlFileContent("IviCFunctionSyntaxType");
        public string IviCFunctionSyntaxTypeVoid => GetHtmlFileContent("IviCFunctionSyntaxTypeVoid");

        /// <summary>
        /// The attribute group mirrors the function group with Single, Table and TableEntry
        /// variants. It also adds ranges, discrete values, a commands separator and three rep-cap
        /// identifier variants.
        /// </summary>
        public string IviCAttributeFileContent => GetHtmlFileContent("IviCAttribute");
        public string IviCAttributeRequirements => GetHtmlFileContent("IviCAttributeRequirements");
        public string IviCAttributeCommandsSeparator => GetHtmlFileContent("IviCAttributeCommandsSeparator");
        public string IviCAttributeCommandsSingle => GetHtmlFileContent("IviCAttributeCommandsSingle");
        public string IviCAttributeCommandsTable => GetHtmlFileContent(@"IviCAttributeCommandsTable");
        public string IviCAttributeCommandsTableEntry => GetHtmlFileContent(@"IviCAttributeCommandsTableEntry");
        public string IviCAttributeRangesSingle => GetHtmlFileContent("IviCAttributeRangesSingle");
        public string IviCAttributeRangesTable => GetHtmlFileContent(@"IviCAttributeRangesTable");
        public string IviCAttributeRangesTableEntry => GetHtmlFileContent(@"IviCAttributeRangesTableEntry");
        public string IviCAttributeDiscreteValuesSingle => GetHtmlFileContent("IviCAttributeDiscreteValuesSingle");
        public string IviCAttributeDiscreteValuesTable => GetHtmlFileContent(@"IviCAttributeDiscreteValuesTable");
        public string IviCAttributeDiscreteValuesTableEntry => GetHtmlFileContent(@"IviCAttributeDiscreteValuesTableEntry");
        public string IviCAttributeSyntax => GetHtmlFileContent("IviCAttributeSyntax");
        public string IviCAttributeSyntaxAccessor => GetHtmlFileContent("IviCAttributeSyntaxAccessor");
        public string IviCAttributeRepCapIdentifierDescriptionRepCap => GetHtmlFileContent(@"IviCAttributeRepCapIdentifierDescriptionRepCap");
        public string IviCAttributeRepCapIdentifierDescriptionNestedRepCap => GetHtmlFileContent(@"IviCAttributeRepCapIdentifierDescriptionNestedRepCap");
        public string IviCAttributeRepCapIdentifierDescriptionNoRepCap => GetHtmlFileContent(@"IviCAttributeRepCapIdentifierDescriptionNoRepCap");
        public string IviCAttributeIdParameterDescription => GetHtmlFileContent("IviCAttributeIdParameterDescription");

        /// <summary>
        /// This key and the two compliance keys below stand alone rather than in a group, and each
        /// is read under its own property name.
        /// </summary>
        public string InstallationIviCFiles => GetHtmlFileContent(@"InstallationIviCFiles");

        public string ComplianceNameIviCSpecificDriver => GetHtmlFileContent(@"ComplianceNameIviCSpecificDriver");

        public string ComplianceNameIviCCustomSpecificDriver => GetHtmlFileContent(@"ComplianceNameIviCCustomSpecificDriver");

        /// <summary>
        /// Command reference values come as a list, a single value, and separate first-reference
        /// and next-reference fragments, each under its own key.
        /// </summary>
        public string IviCCommandReferenceValues => GetHtmlFileContent("IviCCommandReferenceValues");
        public string IviCCommandReferenceValue => GetHtmlFileContent("IviCCommandReferenceValue");
        public string IviCCommandReferenceValueFirstReference => GetHtmlFileContent(@"IviCCommandReferenceValueFirstReference");
        public string IviCCommandReferenceValueNextReference => GetHtmlFileContent(@"IviCCommandReferenceValueNextReference");

        public string IviCAccessingRepCapsRepCapDetailsTableRow => GetHtmlFileContent(@"IviCAccessingRepCapsRepCapDetailsTableRow");

        /// <summary>
        /// These last two keys start with AccessingRepCaps rather than IviC, but like most
        /// properties they still match their property names exactly.
        /// </summary>
        public string AccessingRepCapsRepCapDetailsIviCStyleSelector => GetHtmlFileContent(@"AccessingRepCapsRepCapDetailsIviCStyleSelector");
        public string AccessingRepCapsRepCapDetailsIviCStyleParameter => GetHtmlFileContent(@"AccessingRepCapsRepCapDetailsIviCStyleParameter");
    }
}

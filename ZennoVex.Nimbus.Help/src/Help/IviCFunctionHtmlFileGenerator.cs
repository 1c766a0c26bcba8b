using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus.Help
{
	/// <summary>
	/// Represents a generator for user documentation files that describe
	/// a function in an instrument driver. This class does not perform file I/O.
	/// </summary>
	/// <remarks>
	/// This class uses the IviCDriverHtmlTemplate class to get the template for a function help file,
	/// makes appropriate template substitutions, and returns the result as a string.
	/// </remarks>
	public class IviCFunctionHtmlFileGenerator : IviCFunctionAndAttributeHtmlFileGenerator
	{
		/// <summary>
		/// Creates an instance of IviCFunctionHtmlFileGenerator.
		/// </summary>
		/// <param name="template">HTML template</param>
		public IviCFunctionHtmlFileGenerator(IviCDriverHtmlTemplate template)
			:
			base(template)
		{
		}




		/// <summary>
		/// Returns the contents of the HTML file for a
		/// function in an instrument driver.
		/// </summary>
		/// <param name="func">The function</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>File content</returns>
		public string GetFileContent(IviCFunction func, DriverBase driver)
		{
			// This overload just determines the default value for the "design" argument

			return GetFileContent(func, driver, false);
		}




		/// <summary>
		/// Returns the contents of the HTML file for a
		/// function in an instrument driver.
		/// </summary>
		/// <param name="func">The function</param>
		/// <param name="driver">Instrument driver</param>
		/// <param name="design">When true, the output document will contain
		/// design information</param>
		/// <returns>File content</returns>
		public string GetFileContent(IviCFunction func, DriverBase driver,
			bool design)
		{
			// Both arguments are checked before the template is copied, so a null argument fails
			// before any substitution work is done.
			if (func == null)
				throw new ArgumentNullException("func");

			if (driver == null)
				throw new ArgumentNullException("driver");

			// The template string is copied into a fresh builder, so the shared template property
			// is never changed by the replacements below.
			StringBuilder retval = new StringBuilder(Template.IviCFunctionFileContent);

			// The header, footer and custom fields are substituted first, so any library or
			// function placeholders they bring in are also filled by the replacements that follow.
			ReplaceHeader(driver, retval, design);
			ReplaceFooter(driver, retval);
			ReplaceCustomFields(driver, func.CustomFields, retval,
				"CommonFunctionOrAttributeCustomFieldDescriptions");

			// Each Replace acts on every occurrence in the template. So the order matters only
			// where one placeholder name contains another, or where a substituted value could
			// itself contain a placeholder.
			retval.Replace("%LibPrefix%", func.Library.Prefix + "_");
			retval.Replace("%LibPrefixCap%", func.Library.Prefix + "_");
			retval.Replace("%LibPrefixLowerCase%", func.Library.Prefix);
			retval.Replace("%LibPrefixUpperCase%", func.Library.Prefix.ToUpper());
			// This has no effect, because the same placeholder was already replaced with the
			// unchanged prefix two lines above, and that earlier value is what remains in the
			// page.
			retval.Replace("%LibPrefixLowerCase%", func.Library.Prefix.ToLower());
			// This must run before %FunctionName% is replaced. Otherwise the two placeholders
			// would have to stay textually distinct; they are, but keeping the prefixed name first
			// is what leaves the prefixed value intact.
			retval.Replace("%FunctionNameWithLibPrefix%", func.PrefixedName);
			retval.Replace("%FunctionName%", func.Name);
			// The syntax block is inserted with its own placeholders already filled by
			// GetFunctionSyntax, so nothing later in this method needs to touch it.
			retval.Replace("%CommonTopics%", GetFunctionSyntax(func));
			retval.Replace("%FunctionSummaryWithAttributes%",
				ReplaceDesignTags(StringUtility.TextToHtmlAttribute(func.HelpSummary), "FunctionOrAttribute", design));
			retval.Replace("%HierarchyPath%", func.Path);
			retval.Replace("%FunctionParameterDescriptions%", GetParameterDescriptions(func, driver));
			retval.Replace("%FunctionDefinedValues%", GetParameterEnumDescriptions(func));
			retval.Replace("%FunctionModifiers%", GetFunctionModifiers(func));
			retval.Replace("%FunctionRequirements%", GetFunctionCommands(func, driver));
			retval.Replace("%FunctionSupportedModels%", GetSupportedModels(func, driver));
			// The function must have a parent branch and a library; a null ParentBranch or Library
			// throws a NullReferenceException here rather than producing an empty value.
			retval.Replace("%FunctionCategory%", func.ParentBranch.DisplayName);
			retval.Replace("%FunctionCategoryLink%", IviCDriverHtmlFileGenerator.GetLink(func.ParentBranch));
			retval.Replace("%LibraryPrefix%", func.Library.Prefix);
			retval.Replace("%LibraryLink%", IviCDriverHtmlFileGenerator.GetLink(func.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes));
			retval.Replace("%DriverReferences%", HelpUtility.GetDriverReferences(func.Library));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation content for any modifiers (e.g. repeated capability qualifiers)
		/// supported by the function. The return value is always blank.
		/// </summary>
		/// <param name="func">Node to document</param>
		/// <returns>Documentation content</returns>
		private string GetFunctionModifiers(IviCFunction func)
		{
			// This always returns an empty string, so %FunctionModifiers% is removed from the
			// page.
			return string.Empty;
		}




		/// <summary>
		/// Returns the documentation content for any supported models specified for
		/// the function. The return value is blank if the driver only supports a
		/// single model.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetSupportedModels(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder();

			// The models block only appears for drivers with two or more models. For a
			// single-model driver, or one with none, the placeholder is replaced with an empty
			// string.
			if (driver.SupportedModelsCount > 1)
			{
				// This information is not relevant unless the driver supports multiple
				// models

				retval.Append(this.Template.IviCFunctionRequirements);
				// The requirements template's %FunctionRequirements% placeholder is reused here
				// for the model list. This is the base-class overload that takes the supported
				// map, not this method calling itself.
				retval.Replace("%FunctionRequirements%", GetSupportedModels(func.SupportedMap, driver));
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for the instrument commands sent by the function.
		/// The return value is blank if the function sends no instrument commands.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetFunctionCommands(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder();

			// The map's count alone picks the layout. Zero entries gives an empty string, one
			// entry gives the single-command block, and more than one gives a per-family table.
			if (func.InstrumentCommandMap.Count == 1)
				retval.Append(GetSingleFunctionCommand(func, driver));

			else if (func.InstrumentCommandMap.Count > 1)
				retval.Append(GetMultipleFunctionCommands(func, driver));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for a function that sends a single instrument command.
		/// The return value is blank if the function sends no instrument commands.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetSingleFunctionCommand(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionCommandsSingle);
			// Only the empty-string key is looked up here. If the single entry in the map is keyed
			// by a family name, the indexer finds no such key and this call fails.
			GetInstrumentCommandInfo(func, string.Empty, func.InstrumentCommandMap[string.Empty], retval, driver);

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for a function that sends an instrument command for
		/// each instrument family supported by the driver.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetMultipleFunctionCommands(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionCommandsTable);
			retval.Replace("%TableRows%", GetMultipleFunctionCommandTableRows(func, driver));
			return retval.ToString();
		}




		/// <summary>
		/// Return the documentation rows (i.e. entries for individual instrument
		/// families) for a multi-family function command.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetMultipleFunctionCommandTableRows(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder();

			// Get the list of all instrument families supported by the function's driver,
			// including inherited families (note than the function's instrument command
			// map might only contain one command if all the command's instrument families
			// inherit from a common base family). To make the HTML file flow better, we
			// want to list the instrument families alphabetically rather than in the
			// order they appear in XML documents.

			SortedList<string, MethodInstrumentCommandInfo> commandMap = new SortedList<string, MethodInstrumentCommandInfo>();

			// Families come from each instrument family's Models, filtered by the function's
			// supported map. If the same name came from two families, SortedList.Add would throw
			// ArgumentException on the duplicate key.
			var instrumentFamilies = from family in driver.InstrumentFamilies
				from instrumentFamily in family.Models
				where driver.GetEffectiveItemSupported(func.SupportedMap, instrumentFamily)
				select instrumentFamily;

			foreach (string instrumentFamily in instrumentFamilies)
			{
				// The effective command is looked up per family rather than read from
				// InstrumentCommandMap directly. This lets one entry serve several families that
				// inherit from a common base, so the map's count can be smaller than the number of
				// rows produced.
				MethodInstrumentCommandInfo command = driver.
					GetEffectiveMethodInstrumentCommand(func.InstrumentCommandMap, instrumentFamily);

				// The SortedList keeps keys in ordinal-insensitive default string order, so the
				// rows come out alphabetically by family name, not in the order the driver lists
				// them.
				commandMap.Add(instrumentFamily, command);
			}

			foreach (string key in commandMap.Keys)	// These are instrument families
				retval.Append(GetMultipleFunctionCommandTableRow(func, key, commandMap[key], driver));

			return retval.ToString();
		}



		/// <summary>
		/// Docments a function that sends an instrument command for
		/// each instrument family supported by the driver.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="instrumentFamily">Instrument family</param>
		/// <param name="command">Command associated with instrument family</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetMultipleFunctionCommandTableRow(IviCFunction func, string instrumentFamily, MethodInstrumentCommandInfo command, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionCommandsTableEntry);
			GetInstrumentCommandInfo(func, instrumentFamily, command, retval, driver);
			return retval.ToString();
		}




		private void GetInstrumentCommandInfo(IviCFunction func, string instrumentFamily,
			MethodInstrumentCommandInfo command, StringBuilder text, DriverBase driver)
		{
			text.Replace("%InstrumentFamily%", instrumentFamily);
			text.Replace("%InstrumentCommands%", GetInstrumentCommands(func, command, instrumentFamily, driver));
		}




		/// <summary>
		/// Returns a string that represents an instrument command sent by the
		/// function, with various characters escaped for HTML.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="command">Instrument command template</param>
		/// <param name="family">Instrument family</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetInstrumentCommands(IviCFunction func, MethodInstrumentCommandInfo command,
			string family, DriverBase driver)
		{
			// Note that there is no need to wrap the command in <pre> tags; it's already
			// a preformatted element.

			StringBuilder retval = new StringBuilder(command.Command);

			// The parser may return null. In that case the raw command text is kept as is, and no
			// parameter or repeated-capability tags are substituted.
			IviCInstrumentCommandSpecifier specifier =
				InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag,
					PrintfToken, IviCFunctionParameter, IviCType, PrintfNumericToken, ScanfStringToken>.Parse(command.Command);

			if (specifier != null)
			{
				// Parameter tags are replaced before repeated-capability tags, both in the same
				// builder that was seeded with the raw command text.
				ReplaceCommandParamTags(func.Parameters, func.ReturnValueType,
					func.ReturnValueIsArray, retval, specifier, family, driver);

				ReplaceCommandRepCapTags(func, retval, specifier);
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for the parameters input or output by the function.
		/// The return value is blank if the function has no parameters.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetParameterDescriptions(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder();

			if (func.Parameters.Count > 0)
			{
				retval.Append(this.Template.IviCFunctionParameterDescriptions);
				retval.Replace("%ParameterDescriptionTableRows%", GetParameterDescriptionTableRows(func, driver));
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns the parameter descriptions for the parameters input or output by the function.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetParameterDescriptionTableRows(IviCFunction func, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder();

			foreach (IviCFunctionParameter param in func.Parameters)
				retval.Append(GetParameterDescriptionTableRow(param, driver));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the description for a parameter input or output by the function.
		/// </summary>
		/// <param name="param">Function parameter to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetParameterDescriptionTableRow(IviCFunctionParameter param, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder(this.Template.CommonParameterDescription);
			retval.Replace("%ParameterName%", param.Name);
			retval.Replace("%ParameterDescription%", GetParameterDescriptionTableRowText(param, driver));
			return retval.ToString();
		}




		/// <summary>
		/// Returns the text for a parameter input or output by the function.
		/// </summary>
		/// <param name="param">Function parameter to document</param>
		/// <param name="driver">Instrument driver</param>
		/// <returns>Documentation content</returns>
		private string GetParameterDescriptionTableRowText(IviCFunctionParameter param, DriverBase driver)
		{
			StringBuilder retval = new StringBuilder(StringUtility.TextToHtmlAttribute(param.HelpSummary));

			// The qualifier is added only when both conditions hold. A repeated-capability
			// parameter on a function that has no associated repeated capability gets just its
			// summary.
			if (param.Kind == ParameterKind.RepCapIdentifier && param.ParentFunction.AssociatedRepeatedCapability != null)
				retval.Append(GetParameterDescriptionTableRowQualifier(param, driver));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the qualifier text for a repeated capability function parameter.
		/// </summary>
		/// <param name="param">Repeated capability function parameter</param>
		/// <param name="driver">Instrument driver</param>
		private string GetParameterDescriptionTableRowQualifier(IviCFunctionParameter param, DriverBase driver)
		{
			// Note the properties set by the method apply to any driver; it makes no
			// difference which driver we pass them. Passing the driver just enables
			// the method to get names and anchor for inherited capabilities.

			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionParameterDescriptionRepCap);

			// The driver is passed only so that names and anchors can be resolved for capabilities
			// inherited from another driver.
			retval.Replace("%RepCapName%", GetRepCapQualifiedNameFromDriver(driver, param.ParentFunction.AssociatedRepeatedCapability));
			retval.Replace("%RepCapAnchor%", GetRepCapAnchorFromDriver(driver, param.ParentFunction.AssociatedRepeatedCapability));

			return retval.ToString();
		}




		/// <summary>
		/// Returns a string documenting the values defined for any enumerations
		/// referenced by parameters to the function. The return value is blank
		/// if the function has no parameters of an enumerated type.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <returns>Documentation content</returns>
		private string GetParameterEnumDescriptions(IviCFunction func)
		{
			StringBuilder retval = new StringBuilder();

			foreach (IviCFunctionParameter param in func.Parameters)
			{
				// Only parameters whose type is an IviCEnum get a defined-values table, one table
				// per parameter. Two parameters that share the same enum therefore produce two
				// tables.
				if (param.Type is IviCEnum)
					retval.Append(GetParameterEnumDescription(param));
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns the definitions for an enumerated type used as a
		/// function parameter.
		/// </summary>
		/// <param name="param">Function parameter</param>
		/// <returns>Documentation content</returns>
		private string GetParameterEnumDescription(IviCFunctionParameter param)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionParameterDefinedValues);

			retval.Replace("%ParameterName%", param.Name);
			retval.Replace("%TableRows%", GetParameterEnumMemberRows((IviCEnum)param.Type));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for the members of a single enumerated type.
		/// </summary>
		/// <param name="param">Enumerated type to document</param>
		/// <returns>Documentation content</returns>
		private string GetParameterEnumMemberRows(IviCEnum param)
		{
			StringBuilder retval = new StringBuilder();

			foreach (IviCEnumMember member in param.Members)
			{
				// Excluded members are omitted from the table. If every member is excluded, the
				// table still appears, with no rows.
				if (!member.Excluded)
					retval.Append(GetParameterEnumMemberRow(member));
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns the documentation for an individual member of an enumerated type.
		/// </summary>
		/// <param name="member">Member of an enumerated type to document</param>
		/// <returns>Documentation content</returns>
		private string GetParameterEnumMemberRow(IviCEnumMember member)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionParameterDefinedValue);

			retval.Replace("%DefinedValueName%", member.PrefixedName);
			// The value is rendered with ToString in the current culture, without HTML escaping.
			retval.Replace("%DefinedValueValue%", member.Value.ToString());
			// Unlike the member name and value, the member's help summary is escaped for use in an
			// HTML attribute.
			retval.Replace("%DefinedValueDescription%", StringUtility.TextToHtmlAttribute(member.HelpSummary));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the C syntax description of a function.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <returns>Documentation content</returns>
		private string GetFunctionSyntax(IviCFunction func)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionSyntax);

			// The return type is formatted as an input-direction type, so it gets no output
			// pointer decoration.
			retval.Replace("%FunctionReturnType%", IviCTypeFormatter.GetCppName(func.ReturnValueType, ParameterDirection.In));
			retval.Replace("%FunctionNameWithLibPrefix%", func.PrefixedName);
			retval.Replace("%FunctionSyntaxParameterList%", GetFunctionSyntaxParameterList(func));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the parameter list in the C syntax description of a function.
		/// </summary>
		/// <param name="func">Function to document</param>
		/// <returns>Documentation content</returns>
		private string GetFunctionSyntaxParameterList(IviCFunction func)
		{
			StringBuilder retval = new StringBuilder();

			for (int n = 0; n < func.Parameters.Count; ++n)
			{
				// Every parameter except the last uses the common entry template, and the last
				// uses the "Last" template, which presumably omits a trailing separator. A single
				// parameter gets only the Last template, and with no parameters the list is empty.
				if (n < (func.Parameters.Count - 1))
					retval.Append(GetCommonFunctionSyntaxParameterEntry(func.Parameters[n]));

				else
					retval.Append(GetFunctionSyntaxParameterEntryLast(func.Parameters[n]));
			}

			return retval.ToString();
		}




		/// <summary>
		/// Returns an entry in the C syntax description of a function.
		/// </summary>
		/// <param name="param">Parameter for which an entry will be created</param>
		/// <returns>Documentation content</returns>
		private string GetCommonFunctionSyntaxParameterEntry(IviCFunctionParameter param)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntry);

			retval.Replace("%ParameterName%", param.Name);
			retval.Replace("%ParameterTextForSyntax%", GetParameterText(param));

			return retval.ToString();
		}




		/// <summary>
		/// Returns an entry in the C syntax description of a function.
		/// </summary>
		/// <param name="param">Parameter for which an entry will be created</param>
		/// <returns>Documentation content</returns>
		private string GetFunctionSyntaxParameterEntryLast(IviCFunctionParameter param)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntryLast);

			retval.Replace("%ParameterName%", param.Name);
			retval.Replace("%ParameterTextForSyntax%", GetParameterText(param));

			return retval.ToString();
		}




		/// <summary>
		/// Returns the text for a parameter in the C syntax description of a function.
		/// </summary>
		/// <param name="param">Parameter for which an entry will be created</param>
		/// <returns>Documentation content</returns>
		private string GetParameterText(IviCFunctionParameter param)
		{
			StringBuilder retval = new StringBuilder(this.Template.IviCFunctionSyntaxType);

			// Return value of GetCppName is already escaped for HTML entitities,
			// and it can't contain any characters that are unsafe for an XML attribute.

			retval.Replace("%ParameterCppType%", IviCTypeFormatter.GetCppName(param.Type, param.Direction));
			// The pointer and array fragments are derived from the whole parameter, not just its
			// type, so that direction and array-ness are taken into account. Both are inserted
			// without further escaping.
			retval.Replace("%ParameterCppTypeReference%", IviCTypeFormatter.GetCppPointer(param));
			retval.Replace("%ParameterCppTypeArray%", IviCTypeFormatter.GetCppArray(param));

			return retval.ToString();
		}
	}
}

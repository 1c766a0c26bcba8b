using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Nimbus.VisaNet;
using ZennoVex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZennoVex.Nimbus.Help {
	
	#region IviNetPropertyHtmlFileGenerator

	/// <summary>
	/// Generates the HTML files for <see cref="IviNetProperty"/> entities.
	/// </summary>
	public class IviNetPropertyHtmlFileGenerator : IviNetMethodAndPropertyHtmlFileGenerator {
		
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="IviNetPropertyHtmlFileGenerator"/> class using 
		/// the specified HTML template.
		/// </summary>
		/// <param name="template">The HTML template.</param>
		public IviNetPropertyHtmlFileGenerator(IviNetDriverHtmlTemplate template)
		: base(template) { }

		#endregion

		#region GetFileContent Methods

		/// <summary>
		/// Gets the complete text content of the HTML file for the specified <see cref="IviNetProperty"/>.
		/// </summary>
		/// <param name="prop">The <see cref="IviNetProperty "/> for which to get the file content.</param>
		/// <param name="driver">The driver that owns the specified property.</param>
		/// <returns>The HTML file content.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetFileContent(IviNetProperty prop, DriverBase driver) {
			return GetFileContent(prop, driver, false);
		}

		/// <summary>
		/// Gets the complete text content of the HTML file for the specified <see cref="IviNetProperty "/>. 
		/// The content is adjusted for display within the extension design-time user interface if the 
		/// specified value for Boolean <paramref name="design"/> is <c>true</c>.
		/// </summary>
		/// <param name="prop">The <see cref="IviNetProperty "/> for which to get the file content.</param>
		/// <param name="driver">The driver that owns the specified property.</param>
		/// <param name="design">Flag specifying whether the content should be adjusted for display within 
		/// the extension design UI.</param>
		/// <returns>The HTML file content.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetFileContent(IviNetProperty prop, DriverBase driver, bool design) {
			
			if (prop == null)
				throw new ArgumentNullException("prop");
			if (driver == null)
				throw new ArgumentNullException("driver");

			StringBuilder fileContentBuilder = new StringBuilder(Template.IviNetPropertyFileContent);

			// StringBuilder.Replace replaces every occurrence. Any placeholder that appears
			// several times in the template is filled everywhere at once.
			ReplaceHeader(driver, fileContentBuilder, design);
			ReplaceFooter(driver, fileContentBuilder);
			// Custom fields are filled before the entity placeholders. Text that a custom field
			// inserts is therefore still subject to the entity replacements that follow.
			ReplaceCustomFields(driver, prop.CustomFields, fileContentBuilder, @"_Custom_Params_");

			fileContentBuilder.Replace(@"__Entity_Name__", NameServices.Default().GetName(prop));
			fileContentBuilder.Replace(@"__Entity_Namespace_Qualified_Name__",
				string.Format(@"{0}.{1}", NameServices.Default().GetNamespaceQualifiedName(prop.ParentType), NameServices.Default().GetName(prop)));
			fileContentBuilder.Replace(@"__Entity_Namespace_Name__", prop.ParentType.Namespace);
			fileContentBuilder.Replace(@"__Entity_Assembly_Href__", IviNetDriverHtmlFileGenerator.GetLink(prop.ParentType.Assembly));
			fileContentBuilder.Replace(@"__Entity_Assembly_Name__", prop.ParentType.Assembly.Name);
			fileContentBuilder.Replace(@"__Entity_Assembly_File_Name__", prop.ParentType.Assembly.FileName);
			fileContentBuilder.Replace(@"__Entity_Parent_Type_Name__", NameServices.Default().GetName(prop.ParentType));
			fileContentBuilder.Replace(@"__Entity_Parent_Type_Href__", IviNetDriverHtmlFileGenerator.GetLink(prop.ParentType));
			// The summary is HTML-encoded before design tags are processed, so the raw summary
			// text cannot inject markup into the page.
			fileContentBuilder.Replace(@"__Entity_Summary__",
				ReplaceDesignTags(StringUtility.TextToHtmlAttribute(prop.HelpSummary), @"HelpSummary", design));
			fileContentBuilder.Replace(@"__Entity_Syntax__", GetSyntax(prop, design));
			fileContentBuilder.Replace(@"__Entity_Parameter_Descriptions__", GetParameterDescriptions(prop, design, driver));
			// This placeholder is always replaced with an empty string for properties.
			fileContentBuilder.Replace(@"__Entity_Additional_Content__", GetAdditionalContent(prop));
			fileContentBuilder.Replace(@"__Entity_Property_Commands__", GetPropertyCommands(prop, driver));
			fileContentBuilder.Replace(@"__Entity_Requirements__", GetPropertyRequirements(prop, driver));
			fileContentBuilder.Replace(@"__Entity_Ranges__", GetPropertyRanges(prop, driver));
			// The property page always lists IVI-.NET enum member names. The IVI-C names are
			// available only to callers passing true.
			fileContentBuilder.Replace(@"__Entity_Discrete_Values__", GetPropertyDiscreteValues(prop, driver, false));
			
			fileContentBuilder.Replace(@"__Entity_Parent_Type_Kind__", GetParentTypeKind(prop));

			return fileContentBuilder.ToString();
		}

		/// <summary>
		/// Gets the additional content for the specified IVI-.NET property, which is always empty.
		/// </summary>
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>An empty string.</returns>
		private string GetAdditionalContent(IviNetProperty prop) {
			return string.Empty;
		}

		/// <summary>
		/// Gets the property commands specification for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property commands specification.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetPropertyCommands(IviNetProperty prop, DriverBase driver) {

			if (prop == null)
				throw new ArgumentNullException("prop");
			if (driver == null)
				throw new ArgumentNullException("driver");

			// Use the property from the associated implementation type (if appropriate).
			IviNetInterface iface = prop.ParentType as IviNetInterface;
			// For an interface marked as an implementation type, the commands live on the
			// implementing member in the driver assembly. If there is no interface, or the
			// interface is not an implementation type, the property itself is used. If no
			// implementing member is found, the result is null and the method returns an empty
			// section.
			IviNetProperty implementationProp = (iface == null) || !iface.IsImplementationType ? prop :
				driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetProperty>(prop).FirstOrDefault();
			if (implementationProp == null)
				return string.Empty;

			StringBuilder propertyCommandsBuilder = new StringBuilder();

			// Property is a single command.
			if (implementationProp.InstrumentCommandMap.Count == 1)
				propertyCommandsBuilder.Append(
					GetPropertyCommandsSingle(implementationProp, driver));

			// Property is a table of commands.
			else if (implementationProp.InstrumentCommandMap.Count > 1)
				propertyCommandsBuilder.Append(
					GetPropertyCommandsTable(implementationProp, driver));

			return propertyCommandsBuilder.ToString();
		}

		/// <summary>
		/// Gets the property commands specification for the property. The property model is a single 
		/// case.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property commands specification.</returns>
		private string GetPropertyCommandsSingle(IviNetProperty prop, DriverBase driver) {

			StringBuilder propertyCommandsSingleBuilder = new StringBuilder(
				Template.IviNetPropertyCommandsSingle);

			// Precondition: a map with exactly one entry is expected to hold it under the empty
			// key. Any other single key makes the indexer throw KeyNotFoundException. The empty
			// key also leaves the "case" column blank.
			GetPropertyCommandsTable(prop, string.Empty,
				prop.InstrumentCommandMap[string.Empty], propertyCommandsSingleBuilder, driver);

			return propertyCommandsSingleBuilder.ToString();
		}

		/// <summary>
		/// Gets the property commands specification for the property. The property model is a table of 
		/// families and is not specific to an instrument model.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property commands specification.</returns>
		private string GetPropertyCommandsTable(IviNetProperty prop, DriverBase driver) {

			StringBuilder propertyCommandsTableBuilder = new StringBuilder(
				Template.IviNetPropertyCommandsTable);

			propertyCommandsTableBuilder.Replace(
				@"__IviNetProperty_Commands_Table_Entries__",
				GetPropertyCommandsTableEntries(prop, driver));

			return propertyCommandsTableBuilder.ToString();
		}

		/// <summary>
		/// Gets the entries in the property commands table for the property. The property commands must vary
		/// by family. Individual instrument models within a family are derived from an entry.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property commands table entries.</returns>
		private string GetPropertyCommandsTableEntries(IviNetProperty prop,
			DriverBase driver) {

			// Get the property commands for each family or model and add them to the results.
			StringBuilder propertyCommandsTableEntriesBuilder = new StringBuilder();
			// The SortedList orders the table rows by model name with the default string comparer,
			// so the table order does not depend on family order.
			SortedList<string, PropertyInstrumentCommandInfo> commands = new SortedList<string, PropertyInstrumentCommandInfo>();
			// The rows are per model, not per family. Every model of every family is expanded and
			// then filtered by the property's effective support for that model.
			foreach (string item in driver.InstrumentFamilies.SelectMany(j => j.Models).Where(
				i => driver.GetEffectiveItemSupported(prop.SupportedMap, i))) {
				// The command is resolved for each model, so models that share a family entry each
				// get their own row with the same effective command.
				PropertyInstrumentCommandInfo command = driver.GetEffectivePropertyInstrumentCommand(
					prop.InstrumentCommandMap, item);
				// SortedList.Add throws ArgumentException on a duplicate key. A model listed in
				// more than one family therefore stops page generation.
				commands.Add(item, command);
			}
			foreach (string item in commands.Keys)
				propertyCommandsTableEntriesBuilder.Append(
					GetPropertyCommandsTableEntry(prop, item, commands[item], driver));

			return propertyCommandsTableEntriesBuilder.ToString();
		}

		/// <summary>
		/// Gets the property commands table entry for the property. The property commands must vary
		/// by case.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="instrumentCommand">The instrument command associated with the specified key.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property commands table entry.</returns>
		private string GetPropertyCommandsTableEntry(IviNetProperty prop, string instrumentCommandKey, 
			PropertyInstrumentCommandInfo instrumentCommand, DriverBase driver) {

			StringBuilder propertyCommandsTableEntryBuilder = new StringBuilder(
				Template.IviNetPropertyCommandsTableEntry);

			GetPropertyCommandsTable(prop, instrumentCommandKey, instrumentCommand,
				propertyCommandsTableEntryBuilder, driver);

			return propertyCommandsTableEntryBuilder.ToString();
		}

		/// <summary>
		/// Gets the property commands table for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="instrumentCommand">The instrument command associated with the specified key.</param>
		/// <param name="propertyCommandsTableBuilder">The property commands table.</param>
		/// <param name="driver">The driver being processed.</param>
		private void GetPropertyCommandsTable(IviNetProperty prop, string instrumentCommandKey,
			PropertyInstrumentCommandInfo instrumentCommand, StringBuilder propertyCommandsTableBuilder,
			DriverBase driver) {

			// Setter.
			string setterCommands = prop.IsWritable ?
				GetPropertyCommandSetter(prop, instrumentCommand, instrumentCommandKey, driver) :
				string.Empty;

			// Getter.
			string getterCommands = prop.IsReadable ?
				GetPropertyCommandGetter(prop, instrumentCommand, instrumentCommandKey, driver) :
				string.Empty;

			// Build the property commands table using everything we have accumulated.
			propertyCommandsTableBuilder.Replace(
				@"__IviNetProperty_Commands_Case__",
				instrumentCommandKey);
			propertyCommandsTableBuilder.Replace(
				@"__IviNetProperty_Commands_Setter__",
				setterCommands);
			propertyCommandsTableBuilder.Replace(
				@"__IviNetProperty_Commands_Getter__",
				getterCommands);
			// The separator is emitted only when both a setter and a getter command are present.
			// With only one of them there is nothing to separate.
			propertyCommandsTableBuilder.Replace(
				@"__IviNetProperty_Commands_Separator__",
				((getterCommands.Length > 0) && (setterCommands.Length > 0)) ?
				Template.IviNetPropertyCommandsSeparator : string.Empty);
		}

		/// <summary>
		/// Gets the getter command for the specified IVI-.NET property.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <param name="instrumentCommand">The instrument command information.</param>
		/// <param name="family">The instrument family to which the property applies, may be empty.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The command text.</returns>
		private string GetPropertyCommandGetter(IviNetProperty prop, PropertyInstrumentCommandInfo instrumentCommand,
			string family, DriverBase driver) {

			// Get the unprocessed text of the command.
			StringBuilder getterCommand = new StringBuilder(instrumentCommand.GetterCommand);

			// Break down the command text into tokens.
			IviNetInstrumentCommandSpecifier specifier;
			// If the getter text does not parse, the unprocessed command text is returned as is
			// rather than an empty string.
			if (InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag,
				PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.TryParse(
				instrumentCommand.GetterCommand, out specifier)) {

				// Replace parameter tags within command text with actual parameter name and type references.
				ReplaceCommandParamTags(
					prop.Parameters,
					prop.Type, prop.Type.IsArray, getterCommand, specifier, family, driver);

				// Replace repeated capability tags within command text with references to repeated 
				// capability parameters.
				ReplaceCommandRepCapTags(prop, getterCommand, specifier);
			}
			return getterCommand.ToString();
		}

		/// <summary>
		/// Gets the setter command for the specified IVI-.NET property.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <param name="instrumentCommand">The instrument command information.</param>
		/// <param name="family">The instrument family to which the property applies, may be empty.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The command text.</returns>
		private string GetPropertyCommandSetter(IviNetProperty prop, PropertyInstrumentCommandInfo instrumentCommand,
			string family, DriverBase driver) {

			// Break down the command text into tokens.
			IviNetInstrumentCommandSpecifier specifier;
			if (InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag,
				PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.TryParse(
				instrumentCommand.SetterCommand, out specifier)) {

				// From the command specifier, add a value tag if one isn't there so
				// that the property's value can be accepted as a parameter.
				StringBuilder setterCommand;
				// A setter without a value tag gets " <prop_val>" appended and is parsed again, so
				// the shown command displays where the property value goes.
				if (specifier.HasValueTag)
					setterCommand = new StringBuilder(instrumentCommand.SetterCommand);
				else {
					string commandWithValueTag = instrumentCommand.SetterCommand + @" <prop_val>";
					setterCommand = new StringBuilder(commandWithValueTag);
					// The second parse result is not checked here. The null test on the specifier
					// below decides whether the text is used.
					InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag,
						PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.TryParse(
						commandWithValueTag, out specifier);
				}

				// We need to check again in case the command is degenerate.
				if (specifier != null) {

					// Replace parameter tags within command text with actual parameter name and type references.
					ReplaceCommandParamTags(prop.Parameters,
						prop.Type, prop.Type.IsArray, setterCommand, specifier, family, driver);

					// Replace repeated capability tags within command text with references to repeated 
					// capability parameters.
					ReplaceCommandRepCapTags(prop, setterCommand, specifier);

					return setterCommand.ToString();
				}
			}
			// This is reached when the setter text does not parse, and the setter column then
			// stays empty.
			return string.Empty;
		}

		/// <summary>
		/// Gets the requirements specification for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The requirements specification.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetPropertyRequirements(IviNetProperty prop, DriverBase driver) {

			if (prop == null)
				throw new ArgumentNullException("prop");
			if (driver == null)
				throw new ArgumentNullException("driver");

			StringBuilder propertyRequirementsBuilder = new StringBuilder();

			// Only include the requirements if the driver supports multiple models.
			if (driver.SupportedModelsCount > 1) {
				propertyRequirementsBuilder.Append(Template.IviNetPropertyRequirements);

				// Use the property from the associated implementation type (if appropriate).
				IviNetInterface iface = prop.ParentType as IviNetInterface;
				// Unlike the other sections, a missing implementing member here falls back to the
				// interface property's own supported map instead of producing an empty section.
				IviNetProperty implementationProp = (iface == null) || !iface.IsImplementationType ? prop :
					driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetProperty>(prop).FirstOrDefault();

				// Use the supported models of the implementation property, if found.
				if (implementationProp != null)
					propertyRequirementsBuilder.Replace(@"__IviNetProperty_Requirements_Supported_Models__",
						GetSupportedModels(implementationProp.SupportedMap, driver));
				else
					propertyRequirementsBuilder.Replace(@"__IviNetProperty_Requirements_Supported_Models__",
						GetSupportedModels(prop.SupportedMap, driver));
			}
			return propertyRequirementsBuilder.ToString();
		}

		/// <summary>
		/// Gets the ranges specification for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The ranges specification.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetPropertyRanges(IviNetProperty prop, DriverBase driver) {

			if (prop == null)
				throw new ArgumentNullException("prop");
			if (driver == null)
				throw new ArgumentNullException("driver");
			
			// Use the property from the associated implementation type (if appropriate).
			IviNetInterface iface = prop.ParentType as IviNetInterface;
			// This resolves the implementing member in the same way as the command section. When
			// no member is found, the ranges section is empty.
			IviNetProperty implementationProp = (iface == null) || !iface.IsImplementationType ? prop :
				driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetProperty>(prop).FirstOrDefault();
			if (implementationProp == null)
				return string.Empty;

			StringBuilder propertyRangesBuilder = new StringBuilder();

			// Only proceed if in ranges mode.
			if (implementationProp.RangeCheck.Style == RangeCheckStyleEx.Continuous) {

				// One ranges entry or multiple?
				if (implementationProp.RangeCheck.DataMap.Count == 1)
					propertyRangesBuilder.Append(GetPropertyRangesSingle(implementationProp));
				else if (implementationProp.RangeCheck.DataMap.Count > 1)
					propertyRangesBuilder.Append(GetPropertyRangesTable(implementationProp, driver));
			}
			return propertyRangesBuilder.ToString();
		}

		/// <summary>
		/// Gets the ranges specification for the property. The property model is a single case.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <returns>The ranges specification.</returns>
		private string GetPropertyRangesSingle(IviNetProperty prop) {

			StringBuilder propertyRangesSingleBuilder = new StringBuilder(
				Template.IviNetPropertyRangesSingle);

			// This relies on the same precondition as the single-command case. The one DataMap
			// entry must use the empty key, or the indexer throws.
			GetPropertyRangesTable(prop, string.Empty,
				prop.RangeCheck.DataMap[string.Empty], propertyRangesSingleBuilder);

			return propertyRangesSingleBuilder.ToString();
		}

		/// <summary>
		/// Gets the ranges specification for the property. The property model is a table of 
		/// families and is not specific to an instrument model.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The ranges specification.</returns>
		private string GetPropertyRangesTable(IviNetProperty prop, DriverBase driver) {

			StringBuilder propertyRangesTableBuilder = new StringBuilder(
				Template.IviNetPropertyRangesTable);

			propertyRangesTableBuilder.Replace(
				@"__IviNetProperty_Ranges_Table_Entries__",
				GetPropertyRangesTableEntries(prop, driver));

			return propertyRangesTableBuilder.ToString();
		}

		/// <summary>
		/// Gets the entries in the property ranges table for the property. The property ranges must vary
		/// by family. Individual instrument models within a family are derived from an entry.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The property ranges table entries.</returns>
		private string GetPropertyRangesTableEntries(IviNetProperty prop, DriverBase driver) {

			// Get the property ranges for each family or model and add them to the results.
			StringBuilder propertyRangesTableEntriesBuilder = new StringBuilder();
			// This uses the same per-model expansion and duplicate-key rule as the command table.
			// A model in two families makes Add throw.
			SortedList<string, RangeCheckData> ranges = new SortedList<string, RangeCheckData>();
			foreach (string item in driver.InstrumentFamilies.SelectMany(j => j.Models).Where(
				i => driver.GetEffectiveItemSupported(prop.SupportedMap, i))) {
				// The range data is resolved for each model from the property's range check, so
				// inherited family values appear once per model.
				RangeCheckData command = driver.GetEffectiveRangeCheckData(
					prop.RangeCheck, item);
				ranges.Add(item, command);
			}
			foreach (string item in ranges.Keys)
				propertyRangesTableEntriesBuilder.Append(
					GetPropertyRangesTableEntry(prop, item, ranges[item]));

			return propertyRangesTableEntriesBuilder.ToString();
		}

		/// <summary>
		/// Gets the property ranges table entry for the property. The property ranges must vary
		/// by case.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="rangeCheckData">The range check data associated with the specified key.</param>
		/// <returns>The property ranges table entry.</returns>
		private string GetPropertyRangesTableEntry(IviNetProperty prop, string instrumentCommandKey, 
			RangeCheckData rangeCheckData) {

			StringBuilder propertyRangesTableEntryBuilder = new StringBuilder(
				Template.IviNetPropertyRangesTableEntry);

			GetPropertyRangesTable(prop, instrumentCommandKey, rangeCheckData, propertyRangesTableEntryBuilder);

			return propertyRangesTableEntryBuilder.ToString();
		}

		/// <summary>
		/// Gets the property ranges table for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="rangeCheckData">The range check data associated with the specified key.</param>
		/// <param name="propertyRangesTableBuilder">The property ranges table.</param>
		private void GetPropertyRangesTable(IviNetProperty prop, string instrumentCommandKey,
			RangeCheckData rangeCheckData, StringBuilder propertyRangesTableBuilder) {

			// Build the property ranges table using everything we have accumulated.
			propertyRangesTableBuilder.Replace(@"__IviNetProperty_Ranges_Case__", instrumentCommandKey);
			propertyRangesTableBuilder.Replace(@"__IviNetProperty_Ranges__", GetPropertyRangeCheckData(prop, rangeCheckData));
		}

		/// <summary>
		/// If the specified range check data specify a range, gets the property ranges.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="rangeCheckData">The range check data.</param>
		/// <returns>The property ranges.</returns>
		private string GetPropertyRangeCheckData(IviNetProperty prop, RangeCheckData rangeCheckData) {

			StringBuilder ranges = new StringBuilder();
			// Only an upper bound is set, so the "min or max" form is used with a single
			// comparison. For example, Min = -Infinity, Max = 10 and MaxInclusive gives the
			// less-or-equal comparison and 10.
			if ((rangeCheckData.Min == double.NegativeInfinity) && (rangeCheckData.Max != double.PositiveInfinity)) {
				ranges.Append(Template.CommonRangesMinOrMax);
				ranges.Replace(@"__Common_Comparison__", rangeCheckData.MaxInclusive ?
					Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
				// double.ToString uses the current culture, so the decimal separator on the page
				// follows the machine that generates it.
				ranges.Replace(@"__Common_Max__", rangeCheckData.Max.ToString());
			}
			else if ((rangeCheckData.Min != double.NegativeInfinity) && (rangeCheckData.Max == double.PositiveInfinity)) {
				ranges.Append(Template.CommonRangesMinOrMax);
				ranges.Replace(@"__Common_Comparison__", rangeCheckData.MinInclusive ?
					Template.CommonRangesGreaterOrEqual : Template.CommonRangesGreater);
				ranges.Replace(@"__Common_Min__", rangeCheckData.Min.ToString());
			}
			else {
				// This branch runs whenever the two cases above do not apply, including when both
				// bounds are finite. The value is shown as min, comparison, value, comparison,
				// max.
				ranges.Append(Template.CommonRangesMinAndMax);
				// The minimum is written to the left of the value, so "less" comparisons express
				// the lower bound. For example, 0 <= value < 10 results from MinInclusive = true
				// and MaxInclusive = false.
				ranges.Replace(@"__Common_Min_Comparison__", rangeCheckData.MinInclusive ?
					Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
				ranges.Replace(@"__Common_Max_Comparison__", rangeCheckData.MaxInclusive ?
					Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
				ranges.Replace(@"__Common_Min__", rangeCheckData.Min.ToString());
				ranges.Replace(@"__Common_Max__", rangeCheckData.Max.ToString());
			}

			return ranges.ToString();
		}

		/// <summary>
		/// Gets the discrete values specification for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		/// <returns>The discrete values specification.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="prop"/> is a null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> is a null reference 
		/// (Nothing in VB).</exception>
		public string GetPropertyDiscreteValues(IviNetProperty prop, DriverBase driver, bool useIviCEnumMemberNames) {

			if (prop == null)
				throw new ArgumentNullException("prop");
			if (driver == null)
				throw new ArgumentNullException("driver");
			
			// Use the property from the associated implementation type (if appropriate).
			IviNetInterface iface = prop.ParentType as IviNetInterface;
			// This resolves the implementing member in the same way. When no member is found, the
			// discrete values section is empty.
			IviNetProperty implementationProp = (iface == null) || !iface.IsImplementationType ? prop :
				driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetProperty>(prop).FirstOrDefault();
			if (implementationProp == null)
				return string.Empty;

			StringBuilder propertyDiscreteValuesResultBuilder = new StringBuilder();

			// Only proceed if in discrete values mode.
			if (implementationProp.RangeCheck.Style == RangeCheckStyleEx.Discrete) {

				// One entry or multiple?
				if (implementationProp.RangeCheck.DataMap.Count == 1)
					propertyDiscreteValuesResultBuilder.Append(GetPropertyDiscreteValuesSingle(implementationProp,
						useIviCEnumMemberNames));

				// One discrete values entry or multiple?
				else if (implementationProp.RangeCheck.DataMap.Count > 1)
					propertyDiscreteValuesResultBuilder.Append(GetPropertyDiscreteValuesTable(
						implementationProp, driver, useIviCEnumMemberNames));
			}
			return propertyDiscreteValuesResultBuilder.ToString();
		}

		/// <summary>
		/// Gets the discrete values specification for the property. The property does not span families
		/// or models.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		/// <returns>The discrete values specification.</returns>
		private string GetPropertyDiscreteValuesSingle(IviNetProperty prop, bool useIviCEnumMemberNames) {

			StringBuilder propertyDiscreteValuesSingleBuilder = new StringBuilder(
				Template.IviNetPropertyDiscreteValuesSingle);

			// The single discrete-values entry must likewise be stored under the empty key.
			GetPropertyDiscreteValuesTable(prop, string.Empty,
				prop.RangeCheck.DataMap[string.Empty], propertyDiscreteValuesSingleBuilder, useIviCEnumMemberNames);

			return propertyDiscreteValuesSingleBuilder.ToString();
		}

		/// <summary>
		/// Gets the discrete values specification for the property. The property model is a table of
		/// families or models.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		/// <returns>The discrete values specification.</returns>
		private string GetPropertyDiscreteValuesTable(IviNetProperty prop, DriverBase driver, bool useIviCEnumMemberNames) {

			StringBuilder propertyDiscreteValuesTableBuilder = new StringBuilder(
				Template.IviNetPropertyDiscreteValuesTable);

			propertyDiscreteValuesTableBuilder.Replace(
				@"__IviNetProperty_Discrete_Values_Table_Entries__",
				GetPropertyDiscreteValuesTableEntries(prop, driver, useIviCEnumMemberNames));

			return propertyDiscreteValuesTableBuilder.ToString();
		}

		/// <summary>
		/// Gets the entries in the property discrete values table for the property. The property discrete values must vary
		/// by family. Individual instrument models within a family are derived from an entry.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		/// <returns>The property discrete values table entries.</returns>
		private string GetPropertyDiscreteValuesTableEntries(IviNetProperty prop, DriverBase driver,
			bool useIviCEnumMemberNames) {

			// Get the discrete values for each family or model and add them to the results.
			StringBuilder propertyDiscreteValuesTableEntriesBuilder = new StringBuilder();
			// This uses the same per-model expansion as the range table. A duplicate model name
			// across families makes Add throw.
			SortedList<string, RangeCheckData> discreteValues = new SortedList<string, RangeCheckData>();
			foreach (string item in driver.InstrumentFamilies.SelectMany(j => j.Models).Where(
				i => driver.GetEffectiveItemSupported(prop.SupportedMap, i))) {
				RangeCheckData command = driver.GetEffectiveRangeCheckData(
					prop.RangeCheck, item);
				discreteValues.Add(item, command);
			}
			foreach (string item in discreteValues.Keys)
				propertyDiscreteValuesTableEntriesBuilder.Append(
					GetPropertyDiscreteValuesTableEntry(prop, item, discreteValues[item], useIviCEnumMemberNames));

			return propertyDiscreteValuesTableEntriesBuilder.ToString();
		}

		/// <summary>
		/// Gets the property discrete values table entry for the property. The property ranges must 
		/// vary by case.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="rangeCheckData">The range check data associated with the specified key.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		/// <returns>The property discrete values table entry.</returns>
		private string GetPropertyDiscreteValuesTableEntry(IviNetProperty prop, string instrumentCommandKey, 
			RangeCheckData rangeCheckData, bool useIviCEnumMemberNames) {

			StringBuilder propertyDiscreteValuesTableEntryBuilder = new StringBuilder(
				Template.IviNetPropertyDiscreteValuesTableEntry);

			GetPropertyDiscreteValuesTable(prop, instrumentCommandKey, rangeCheckData,
				propertyDiscreteValuesTableEntryBuilder, useIviCEnumMemberNames);

			return propertyDiscreteValuesTableEntryBuilder.ToString();
		}

		/// <summary>
		/// Gets the property discrete values table for the property.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="instrumentCommandKey">The instrument command map key,
		///  either family or model name.</param>
		/// <param name="rangeCheckData">The range check data associated with the specified key.</param>
		/// <param name="propertyDiscreteValuesTableBuilder">The property discrete values table.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum member names
		///  rather than IVI-NET enum member names.</param>
		private void GetPropertyDiscreteValuesTable(IviNetProperty prop, string instrumentCommandKey,
			RangeCheckData rangeCheckData, StringBuilder propertyDiscreteValuesTableBuilder,
			bool useIviCEnumMemberNames) {
			
			// Build the property discrete values table using everything we have accumulated.
			propertyDiscreteValuesTableBuilder.Replace(
				@"__IviNetProperty_Command_Case__",
				instrumentCommandKey);
			propertyDiscreteValuesTableBuilder.Replace(
				@"__IviNetProperty_Allowed_Values__",
				GetPropertyAllowedValues(prop, rangeCheckData.AllowedValues, useIviCEnumMemberNames));
		}

		/// <summary>
		/// Gets the allowed property values.
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <param name="allowedValues">The allowed values.</param>
		/// <param name="useIviCEnumMemberNames">Flag specifying whether to use IVI-C enum
		/// member names rather than IVI_NET enum member names.</param>
		/// <returns>The allowed property values.</returns>
		private string GetPropertyAllowedValues(IviNetProperty prop, IEnumerable<string> allowedValues,
			bool useIviCEnumMemberNames) {

			// Get each allowed value in appropriate representation.
			StringBuilder allowedValuesBuilder = new StringBuilder();
			foreach (string allowedValue in allowedValues) {
				string convertedAllowedValue = allowedValue;
				if (prop.Type == IviNetPrimitiveType.String) {
					// String values are HTML-encoded first and quoted afterwards, so the added
					// quote marks themselves are never encoded.
					convertedAllowedValue = StringUtility.TextToHtmlAttribute(convertedAllowedValue);
					convertedAllowedValue = @"""" + convertedAllowedValue + @"""";
				}

				// The property type may be an enum. Display an enum value as its IVI-NET name
				// or its IVI-C member name, depending on the specified options.
				else {
					IviNetEnum typeEnum = prop.Type as IviNetEnum;
					if (typeEnum != null) {

						// Lookup an enum value by its name.
						IviNetEnumMember enumValue = typeEnum.FindMemberByName(convertedAllowedValue,
							true);
						// If the allowed value does not name a member of the enum, the raw allowed
						// value text is kept unchanged.
						if (enumValue != null) {
							if (useIviCEnumMemberNames) {
								// When IVI-C names are requested and the member has no IVI-C
								// counterpart, the value becomes empty. The length check below
								// then drops it from the list instead of showing the IVI-.NET
								// name.
								if (enumValue.IviCEnumMember != null)
									convertedAllowedValue = enumValue.IviCEnumMember.PrefixedName;
								else
									convertedAllowedValue = string.Empty;
							}
							else
								convertedAllowedValue = enumValue.Name;
						}
					}
				}

				// Now accumulate the value in the result list.
				if (convertedAllowedValue.Length > 0) {
					allowedValuesBuilder.Append(convertedAllowedValue);
					allowedValuesBuilder.Append(@", ");
				}
			}
			// Each kept value is followed by ", ", so the trim strips the separator after the last
			// value. For example, "A, B, " becomes "A, B". The trim also drops leading commas or
			// spaces, which the quoting and enum naming above keep from mattering for string and
			// enum values. An empty or all-skipped list yields an empty string.
			return allowedValuesBuilder.ToString().Trim(new char[] { ',', ' ' });
		}

		/// <summary>
		/// Gets the parameter descriptions entry for the IVI-.NET property.
		/// </summary>
		/// <param name="prop">The <see cref="IviNetProperty"/> whose parameters are being processed.</param>
		/// <param name="hideSyntax">A Boolean flag indicating whether the offending syntax is to be
		/// hidden.</param>
		/// <param name="driver">The driver being processed.</param>
		/// <returns>The parameter descriptions entry.</returns>
		private string GetParameterDescriptions(IviNetProperty prop, bool hideSyntax, DriverBase driver) {

			StringBuilder parameterDescriptionEntryBuilder = new StringBuilder();

			// If there are parameters, get the result.
			if (prop.Parameters.Count > 0) {
				parameterDescriptionEntryBuilder.Append(Template.IviNetPropertyParameterDescriptions);
				parameterDescriptionEntryBuilder.Replace(
					@"__IviNetParam_Parameter_Descriptions__",
					GetParameterDescriptionEntries(prop, hideSyntax, driver));
			}
			return parameterDescriptionEntryBuilder.ToString();
		}

		/// <summary>
		/// Gets the syntax for the specified IVI-.NET property. The syntax is adjusted for 
		/// display within the extension design UI if the specified Boolean value for 
		/// <paramref name="design"/> is <c>true</c>.
		/// </summary>
		/// <param name="prop">The IVI-.NET property.</param>
		/// <param name="design">Flag specifying whether the syntax should be adjusted for 
		/// display within the extension design UI.</param>
		/// <returns>The syntax.</returns>
		private string GetSyntax(IviNetProperty prop, bool design) {
			StringBuilder syntaxBuilder = new StringBuilder();

			// Add the Visual Basic syntax.
			if (!design)
				syntaxBuilder.Append(GetSyntaxVisualBasic(prop));

			// Add the IVI.NET C# syntax.
			syntaxBuilder.Append(GetSyntaxCSharp(prop));

			return syntaxBuilder.ToString();
		}

		/// <summary>
		/// Gets the property syntax for Visual Basic .NET.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The syntax.</returns>
		private string GetSyntaxVisualBasic(IviNetProperty prop) {
			StringBuilder syntaxVisualBasicBuilder = new StringBuilder();

			// Does the property have parameters?
			if (prop.Parameters.Count > 0) {
				syntaxVisualBasicBuilder.Append(Template.IviNetPropertySyntaxVisualBasicWithParams);
				syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Params__",
					GetSyntaxVisualBasicParameters(prop));
			}

			// The property has no parameters.
			else
				syntaxVisualBasicBuilder.Append(Template.IviNetPropertySyntaxVisualBasicNoParam);

			// Rest of the syntax.
			syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Type__",
				GetSyntaxVisualBasicType(prop.Type, prop.Type.IsArray));
			syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Name__",
				NameServices.VisualBasic().GetName(prop));
			syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Access__",
				GetSyntaxVisualBasicAccess(prop.Access));
			if (prop.IsStatic)
				syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Static__",
				Template.CommonSyntaxVisualBasicStaticKeyword);
			else {
				// Order matters here. The pass that includes the trailing space removes the
				// placeholder together with its separating space, so a non-static property does
				// not get a doubled space in the syntax. The plain pass below then catches any
				// placeholder that has no trailing space. If these two were swapped, the plain
				// pass would match first and leave the stray space behind.
				syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Static__ ",
					string.Empty);
				// This catches a placeholder that was not followed by a space, for example at the
				// end of a line, so that no placeholder text ever reaches the page.
				syntaxVisualBasicBuilder.Replace(@"__IviNetProperty_Syntax_VisualBasic_Static__",
					string.Empty);
			}

			return syntaxVisualBasicBuilder.ToString();
		}

		/// <summary>
		/// Gets the Visual Basic .NET syntax for the specified property access.
		/// </summary>
		/// <param name="propertyAccess">The IVI-.NET property access.</param>
		/// <returns>The Visual Basic .NET syntax</returns>
		private string GetSyntaxVisualBasicAccess(PropertyAccess propertyAccess) {
			string result = string.Empty;
			// An access value outside the three listed cases yields an empty access text.
			switch (propertyAccess) {
				case PropertyAccess.ReadOnly:
					result = Template.IviNetPropertySyntaxVisualBasicAccessReadOnly;
					break;
				case PropertyAccess.WriteOnly:
					result = Template.IviNetPropertySyntaxVisualBasicAccessWriteOnly;
					break;
				case PropertyAccess.ReadWrite:
					result = Template.IviNetPropertySyntaxVisualBasicAccessReadWrite;
					break;
			}
			return result;
		}

		/// <summary>
		/// Gets the property syntax for C#.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The syntax.</returns>
		private string GetSyntaxCSharp(IviNetProperty prop) {
			StringBuilder syntaxCSharpBuilder = new StringBuilder();

			// Does the property have parameters?
			if (prop.Parameters.Count > 0) {
				// Indexers with parameters use the indexer syntax. Other parameterized properties
				// are shown as separate getter and setter methods, because C# properties cannot
				// take parameters.
				if (prop.IsIndexer) {
					syntaxCSharpBuilder.Append(Template.IviNetPropertySyntaxCSharpIndexer);
					syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Type__",
						GetSyntaxCSharpType(prop.Type, prop.Type.IsArray));
					syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Params__",
						GetSyntaxCSharpIndexerParameters(prop));
					syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Access__",
						GetSyntaxCSharpIndexerAccess(prop.Access));
				}
				else {
					syntaxCSharpBuilder.Append(Template.IviNetPropertySyntaxCSharpWithParams);
					syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Params__",
						GetSyntaxCSharpParameters(prop));
					syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_ParamNames__",
						GetSyntaxCSharpParams(prop));
				}
			}
			else {
				syntaxCSharpBuilder.Append(Template.IviNetPropertySyntaxCSharpNoParam);
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Type__",
					GetSyntaxCSharpType(prop.Type, prop.Type.IsArray));
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Name__",
					NameServices.CSharp().GetName(prop));
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Access__",
					GetSyntaxCSharpAccess(prop.Access));
			}

			// Rest of the syntax.
			if (prop.IsStatic)
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Static__",
					Template.CommonSyntaxCSharpStaticKeyword);
			else {
				// This works like the Visual Basic case. Removing "placeholder plus space" before
				// the bare placeholder keeps a single space between the remaining keywords when
				// the property is not static.
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Static__ ",
					string.Empty);
				// This removes any bare placeholder left after the pass above.
				syntaxCSharpBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_Static__",
					string.Empty);
			}

			return syntaxCSharpBuilder.ToString();
		}

		/// <summary>
		/// Gets the property getter syntax for C#.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The syntax.</returns>
		private string GetSyntaxCSharpParameters(IviNetProperty prop) {
			StringBuilder syntaxCSharpParametersBuilder = new StringBuilder();
			// The getter-method form is emitted only for readable access, as a "Get" + name method
			// returning the property type with all parameters.
			if (prop.Access != PropertyAccess.WriteOnly) {
				syntaxCSharpParametersBuilder.Append(Template.IviNetPropertySyntaxCSharpGetterSetter);
				syntaxCSharpParametersBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Name__",
					string.Format(@"Get{0}", NameServices.CSharp().GetName(prop)));
				syntaxCSharpParametersBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Type__",
					GetSyntaxCSharpType(prop.Type, prop.Type.IsArray));
				syntaxCSharpParametersBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Params__",
					GetSyntaxCSharpGetterParameters(prop));
			}
			return syntaxCSharpParametersBuilder.ToString();
		}

		/// <summary>
		/// Gets the C# getter parameters for the specified IVI-.NET property.
		/// </summary>
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The parameter syntax.</returns>
		private string GetSyntaxCSharpGetterParameters(IviNetProperty prop) {
			StringBuilder syntaxCSharpGetterParametersBuilder = new StringBuilder();

			// Get the result for each parameter in turn.
			foreach (IviNetParameter param in prop.Parameters) {
				// The last parameter is found by comparing against the list's final element, so it
				// is rendered with the "last" template that has no trailing separator.
				if (param == prop.Parameters[prop.Parameters.Count - 1])
					syntaxCSharpGetterParametersBuilder.Append(GetSyntaxCSharpParameterLast(param));
				else
					syntaxCSharpGetterParametersBuilder.Append(GetSyntaxCSharpParameter(param));
			}

			return syntaxCSharpGetterParametersBuilder.ToString();
		}

		/// <summary>
		/// Gets the C# indexer parameters for the specified IVI-.NET property.
		/// </summary>
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The parameter syntax.</returns>
		private string GetSyntaxCSharpIndexerParameters(IviNetProperty prop) {
			StringBuilder syntaxCSharpIndexerParametersBuilder = new StringBuilder();

			// Get the result for each parameter in turn.
			bool first = true;
			foreach (IviNetParameter param in prop.Parameters) {
				// The first indexer parameter uses its own template, so the separator appears only
				// between parameters and not before the first one.
				if (first) {
					first = false;
					syntaxCSharpIndexerParametersBuilder.Append(GetSyntaxCSharpIndexerParameterFirst(param));
				}
				else
					syntaxCSharpIndexerParametersBuilder.Append(GetSyntaxCSharpIndexerParameter(param));
			}
			return syntaxCSharpIndexerParametersBuilder.ToString();
		}

		/// <summary>
		/// Gets the index parameter syntax for the specified IVI-.NET parameter.
		/// </summary>
		/// <param name="param">The IVI-.NET parameter.</param>
		/// <returns>The documentation.</returns>
		protected string GetSyntaxCSharpIndexerParameterFirst(IviNetParameter param) {

			// This method is protected and can be called directly, so it checks its argument
			// itself.
			if (param == null)
				throw new ArgumentNullException("param");

			// Do the replacements and return the result.
			StringBuilder syntaxCSharpIndexerParameterFirstBuilder = new StringBuilder(
				Template.IviNetPropertySyntaxCSharpIndexerParameterFirst);
			syntaxCSharpIndexerParameterFirstBuilder.Replace(@"__IviNetParam_Syntax_CSharp_Name__", param.Name);
			syntaxCSharpIndexerParameterFirstBuilder.Replace(@"__IviNetParam_Syntax_CSharp_Type__",
				GetSyntaxCSharpType(param.Type, param.Type.IsArray));
			return syntaxCSharpIndexerParameterFirstBuilder.ToString();
		}

		/// <summary>
		/// Gets the index parameter syntax for the specified IVI-.NET parameter.
		/// </summary>
		/// <param name="param">The IVI-.NET parameter.</param>
		/// <returns>The documentation.</returns>
		protected string GetSyntaxCSharpIndexerParameter(IviNetParameter param) {

			// This method is protected, so it validates its argument independently of the internal
			// callers.
			if (param == null)
				throw new ArgumentNullException("param");

			// Do the replacements and return the result.
			StringBuilder syntaxCSharpIndexerParameterBuilder = new StringBuilder(
				Template.IviNetPropertySyntaxCSharpIndexerParameter);
			syntaxCSharpIndexerParameterBuilder.Replace(@"__IviNetParam_Syntax_CSharp_Name__", param.Name);
			syntaxCSharpIndexerParameterBuilder.Replace(@"__IviNetParam_Syntax_CSharp_Type__",
				GetSyntaxCSharpType(param.Type, param.Type.IsArray));
			return syntaxCSharpIndexerParameterBuilder.ToString();
		}

		/// <summary>
		/// Gets the C# indexer syntax for the specified property access.
		/// </summary>
		/// <param name="propertyAccess">The IVI-.NET property access.</param>
		/// <returns>The C# syntax</returns>
		private string GetSyntaxCSharpIndexerAccess(PropertyAccess propertyAccess) {
			string result = string.Empty;
			// An access value not listed here leaves the indexer access text empty.
			switch (propertyAccess) {
				case PropertyAccess.ReadOnly:
					result = Template.IviNetPropertySyntaxCSharpIndexerAccessReadOnly;
					break;
				case PropertyAccess.WriteOnly:
					result = Template.IviNetPropertySyntaxCSharpIndexerAccessWriteOnly;
					break;
				case PropertyAccess.ReadWrite:
					result = Template.IviNetPropertySyntaxCSharpIndexerAccessReadWrite;
					break;
			}
			return result;
		}

		/// <summary>
		/// Gets the property setter syntax for C#.
		/// </summary> 
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The syntax.</returns>
		private string GetSyntaxCSharpParams(IviNetProperty prop) {
			StringBuilder syntaxCSharpParamsBuilder = new StringBuilder();
			// The setter-method form is emitted only for writable access, as a "Set" + name method
			// returning void, with the value appended as the last parameter.
			if (prop.Access != PropertyAccess.ReadOnly) {
				syntaxCSharpParamsBuilder.Append(Template.IviNetPropertySyntaxCSharpGetterSetter);
				syntaxCSharpParamsBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Name__",
					string.Format(@"Set{0}", NameServices.CSharp().GetName(prop)));
				syntaxCSharpParamsBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Type__",
					GetSyntaxCSharpType(IviNetPrimitiveType.Void, false));
				syntaxCSharpParamsBuilder.Replace(@"__IviNetProperty_Syntax_CSharp_GetterSetter_Params__",
					GetSyntaxCSharpSetterParameters(prop));
			}
			return syntaxCSharpParamsBuilder.ToString();
		}

		/// <summary>
		/// Gets the C# setter parameters for the specified IVI-.NET property.
		/// </summary>
		/// <param name="prop">The IVI-.NET property.</param>
		/// <returns>The parameter syntax.</returns>
		private string GetSyntaxCSharpSetterParameters(IviNetProperty prop) {
			StringBuilder syntaxCSharpSetterParametersBuilder = new StringBuilder();

			// Get the result for each parameter in turn.
			foreach (IviNetParameter param in prop.Parameters)
				syntaxCSharpSetterParametersBuilder.Append(GetSyntaxCSharpParameter(param));

			// Add the property value to the end of the list.
			syntaxCSharpSetterParametersBuilder.Append(GetSyntaxCSharpParameterPropertyVal(prop.Type,
				prop.Type.IsArray, ParameterDirection.In));

			return syntaxCSharpSetterParametersBuilder.ToString();
		}

		/// <summary>
		/// Gets the C# syntax for the specified property access.
		/// </summary>
		/// <param name="propertyAccess">The IVI-.NET property access.</param>
		/// <returns>The C# syntax</returns>
		private string GetSyntaxCSharpAccess(PropertyAccess propertyAccess) {
			string result = string.Empty;
			// An access value not listed here leaves the C# access text empty.
			switch (propertyAccess) {
				case PropertyAccess.ReadOnly:
					result = Template.IviNetPropertySyntaxCSharpAccessReadOnly;
					break;
				case PropertyAccess.WriteOnly:
					result = Template.IviNetPropertySyntaxCSharpAccessWriteOnly;
					break;
				case PropertyAccess.ReadWrite:
					result = Template.IviNetPropertySyntaxCSharpAccessReadWrite;
					break;
			}
			return result;
		}

		#endregion
	}

	#endregion
}

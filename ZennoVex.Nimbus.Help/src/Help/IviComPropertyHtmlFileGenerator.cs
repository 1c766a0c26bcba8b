/*
 * Builds the HTML help page for one COM driver property by filling placeholder tokens in templates
 * taken from the base generator's Template. GetFileContent is the entry point: it starts from the
 * page template, replaces header, footer and custom fields, then substitutes each $token$ with
 * text from one helper group. The helper groups cover syntax in several languages, instrument
 * commands, model requirements, continuous ranges and discrete values. Each table-producing group
 * chooses between a single-entry template and a per-model table. A per-model table lists the
 * supported models of every instrument family, sorted by name, using the effective data the driver
 * resolves for that model.
 */
namespace ZennoVex.Nimbus.Help
{
	using EvneVex.Utility;
	using ZennoVex.Nimbus.IviCom;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;


	/// <summary>
	/// Generates property pages. It reuses the base class for headers, footers, custom fields,
	/// design tags and per-parameter syntax fragments, and adds only the property-specific token
	/// substitution.
	/// </summary>
	public class IviComPropertyHtmlFileGenerator : IviComMethodAndPropertyHtmlFileGenerator
	{
		#region Constructors

		/// <summary>
		/// The template supplies every HTML fragment used below, so the output shape is controlled
		/// entirely by it.
		/// </summary>
		public IviComPropertyHtmlFileGenerator(IviComDriverHtmlTemplate template) :
			base(template)
		{
		}

		#endregion

		#region Public/internal member functions and properties

		/// <summary>
		/// Convenience overload that renders the normal, non-design page.
		/// </summary>
		public string GetFileContent(IviComProperty prop, DriverBase driver)
		{
			return GetFileContent(prop, driver, false);
		}

		/// <summary>
		/// Returns the finished HTML text for the page. The design flag is passed to the header,
		/// summary and syntax helpers. When it is set, only the C# syntax block is emitted and
		/// design tags in the summary are handled for the design view.
		/// </summary>
		public string GetFileContent(IviComProperty prop, DriverBase driver, bool design)
		{
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			// StringBuilder.Replace substitutes every occurrence of a token, so a token repeated
			// in the template is filled everywhere with the same value.
			var sb = new StringBuilder(Template.IviComPropertyFileContent);

			ReplaceHeader(driver, sb, design);
			ReplaceFooter(driver, sb);
			ReplaceCustomFields(driver, prop.CustomFields, sb, "PropertyCustomField");
			// The property, interface and type library tokens take plain values straight from the
			// model, with no HTML encoding applied here.
			sb.Replace("$property_name$", prop.Name);
			sb.Replace("$property_namespace_qualified_name$", prop.NamespaceQualifiedName);
			sb.Replace("$type_library_namespace$", prop.Interface.TypeLibrary.Namespace);
			sb.Replace("$type_library_link$", IviComDriverHtmlFileGenerator.GetLink(prop.Interface.TypeLibrary));
			sb.Replace("$type_library_assembly_name$", prop.Interface.TypeLibrary.AssemblyName);
			sb.Replace("$type_library_assembly_filename$", prop.Interface.TypeLibrary.AssemblyFileName);
			sb.Replace("$interface_name$", prop.Interface.Name);
			sb.Replace("$interface_link$", IviComDriverHtmlFileGenerator.GetLink(prop.Interface));
			// The summary is HTML-attribute encoded first, and then its design tags are processed,
			// so the tag markers must survive that encoding.
			sb.Replace("$property_summary$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(prop.HelpSummary), "HelpCheckmark", design));
			sb.Replace("$property_syntax$", GetSyntax(prop, design));
			sb.Replace("$property_instrument_commands$", GetParameterDescriptions(prop, design, driver));
			sb.Replace("$property_supported_models$", GetPropertySupportedModels(prop));
			sb.Replace("$property_commands$", GetPropertyCommands(prop, driver));
			sb.Replace("$property_requirements$", GetPropertyRequirements(prop, driver));
			sb.Replace("$property_ranges$", GetPropertyRanges(prop, driver));
			// This page always passes false, so discrete enum values are shown by their COM member
			// names rather than their IVI-C prefixed names.
			sb.Replace("$property_discrete_values$", GetPropertyDiscreteValues(prop, driver, false));
			
			return sb.ToString();
		}

		private string GetPropertySupportedModels(IviComProperty prop)
		{
			return string.Empty;
		}

		/// <summary>
		/// Renders the instrument-command section. An empty map gives an empty string, one entry
		/// gives the single-command template, and several entries give a per-model table.
		/// </summary>
		public string GetPropertyCommands(IviComProperty prop, DriverBase driver)
		{
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			StringBuilder sb = new StringBuilder();

			// The count decides the layout. For example, a map holding only the empty key renders
			// one row with no model name, while a map with model-specific entries becomes a table
			// of every supported model.
			if (prop.InstrumentCommandMap.Count == 1)
			{
				sb.Append(GetPropertyCommandsSingle(prop));
			}
			else if (prop.InstrumentCommandMap.Count > 1)
			{
				sb.Append(GetPropertyCommandsTable(prop, driver));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Uses the command stored under the empty key and leaves the model cell blank, because the
		/// single template does not distinguish models.
		/// </summary>
		private string GetPropertyCommandsSingle(IviComProperty prop)
		{
			StringBuilder sb = new StringBuilder(Template.IviComPropertyCommandsSingle);

			AppendCommandTableRow(prop, string.Empty, prop.InstrumentCommandMap[string.Empty], sb);

			return sb.ToString();
		}

		/// <summary>
		/// Wraps the rows produced by GetPropertyCommandsTableRows in the table template.
		/// </summary>
		private string GetPropertyCommandsTable(IviComProperty prop, DriverBase driver)
		{
			var sb = new StringBuilder(Template.IviComPropertyCommandsTable);

			sb.Replace("$property_commands_rows$", GetPropertyCommandsTableRows(prop, driver));

			return sb.ToString();
		}

        /// <summary>
        /// Collects one effective command per supported model before rendering, so rows come out
        /// ordered by model name rather than by family order.
        /// </summary>
        private string GetPropertyCommandsTableRows(IviComProperty prop, DriverBase driver)
        {
            var theRows = new StringBuilder();

            var effectiveCommands = new SortedList<string, PropertyInstrumentCommandInfo>();

            // Flattens every family's models, then keeps those for which the driver reports the
            // property as effectively supported.
            foreach (var modelName in driver.InstrumentFamilies.SelectMany(f => f.Models).Where(m => driver.GetEffectiveItemSupported(prop.SupportedMap, m)))
            {
                var effectiveCommand = driver.GetEffectivePropertyInstrumentCommand(prop.InstrumentCommandMap, modelName);

                // SortedList.Add throws ArgumentException on a duplicate key, so a model name that
                // appears in two families stops rendering here.
                effectiveCommands.Add(modelName, effectiveCommand);
            }

            // Keys are enumerated in the list's sorted order, which uses the default string
            // comparer.
            foreach (string modelName in effectiveCommands.Keys)
            {
                theRows.Append(GetPropertyCommandsTableRow(prop, modelName, effectiveCommands[modelName]));
            }

            return theRows.ToString();
        }

        /// <summary>
        /// Each row starts from a fresh copy of the entry template, so its tokens can be replaced
        /// without touching other rows.
        /// </summary>
        private string GetPropertyCommandsTableRow(IviComProperty prop, string modelName, PropertyInstrumentCommandInfo command)
        {
            var sb = new StringBuilder(Template.IviComPropertyCommandsTableEntry);

            AppendCommandTableRow(prop, modelName, command, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Fills one command row shared by the single and table layouts. A read-only property
        /// leaves the setter blank, and a write-only property leaves the getter blank.
        /// </summary>
        private void AppendCommandTableRow(IviComProperty prop, string modelName, PropertyInstrumentCommandInfo command, StringBuilder sb)
        {
            // IsWritable and IsReadable choose which command text is rendered, whatever the
            // command info itself contains.
            string setter = prop.IsWritable ? GetSetterCommand(prop, command) : string.Empty;
            string getter = prop.IsReadable ? GetGetterCommand(prop, command) : string.Empty;

            sb.Replace("$property_commands_model$", modelName);
            sb.Replace("$property_commands_setter$", setter);
            sb.Replace("$property_commands_getter$", getter);
            // The separator appears only when both commands are non-empty. For example, a
            // read/write property with a setter and a getter shows both joined by the separator,
            // while an empty getter string drops it.
            sb.Replace("$property_commands_separator$", getter.Length > 0 && setter.Length > 0 ? Template.IviComPropertyCommandsSeparator : string.Empty);
        }

        /// <summary>
        /// Returns the getter command with its parameter and repeated-capability tags expanded.
        /// </summary>
        private string GetGetterCommand(IviComProperty prop, PropertyInstrumentCommandInfo command)
        {
            StringBuilder commandSb = new StringBuilder(command.GetterCommand);

            // Parsing works on the raw command text, while the replacements are applied to the
            // StringBuilder copy.
            var cmdSpec = IviComInstrumentCommandParser.ParseCommand(command.GetterCommand);

            // When the parser returns null, the command text is returned unchanged, with no tag
            // substitution.
            if (cmdSpec != null)
            {
                ReplaceCommandParamTags(prop.Parameters, prop.Type, prop.IsArray, command.EnumMemberCommands, commandSb, cmdSpec);
                ReplaceCommandRepCapTags(prop, commandSb, cmdSpec);
            }
            return commandSb.ToString();
        }

        /// <summary>
        /// Mirrors GetGetterCommand for the setter command text, using the same parameter,
        /// enum-command and repeated-capability substitutions.
        /// </summary>
        private string GetSetterCommand(IviComProperty prop, PropertyInstrumentCommandInfo command)
        {
            StringBuilder commandSb = new StringBuilder(command.SetterCommand);

            var cmdSpec = IviComInstrumentCommandParser.ParseCommand(command.SetterCommand);

            if (cmdSpec != null)
            {
                ReplaceCommandParamTags(prop.Parameters, prop.Type, prop.IsArray, command.EnumMemberCommands, commandSb, cmdSpec);
                ReplaceCommandRepCapTags(prop, commandSb, cmdSpec);
            }
            return commandSb.ToString();
        }

        #region Requirements functions
        /// <summary>
        /// Lists the supported models only for drivers with more than one supported model. For a
        /// single-model driver the section is an empty string, so its token vanishes from the page.
        /// </summary>
        public string GetPropertyRequirements(IviComProperty prop, DriverBase driver)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder sb = new StringBuilder();

            // SupportedModelsCount is the driver's own total, not the number of models that
            // support this property.
            if (driver.SupportedModelsCount > 1)
            {
                sb.Append(Template.IviComPropertyRequirements);
                sb.Replace("$property_requirements_supported_model$", GetSupportedModels(prop.SupportedMap, driver));
            }

            return sb.ToString();
        }
        #endregion

        #region Ranges functions
        /// <summary>
        /// Produces range text only for the Continuous check style. Discrete data is rendered by
        /// GetPropertyDiscreteValues, and any other style yields an empty string.
        /// </summary>
        public string GetPropertyRanges(IviComProperty prop, DriverBase driver)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder sb = new StringBuilder();

            // Both this method and the discrete-values method read the same RangeCheck, so at most
            // one of the two sections is non-empty for a given property.
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Continuous)
            {
                // An empty DataMap gives no section, one entry uses the single template, and more
                // than one entry builds the per-model table.
                if (prop.RangeCheck.DataMap.Count == 1)
                {
                    sb.Append(GetPropertyRangesSingle(prop));
                }
                else if (prop.RangeCheck.DataMap.Count > 1)
                {
                    sb.Append(GetPropertyRangesTable(prop, driver));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads the range stored under the empty key and leaves the model cell blank.
        /// </summary>
        private string GetPropertyRangesSingle(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder(Template.IviComPropertyRangesSingle);

            // The single template still contains the model token, so it is replaced with an empty
            // string here.
            AppendRangesTableRow(prop, string.Empty, prop.RangeCheck.DataMap[string.Empty], sb);

            return sb.ToString();
        }

        /// <summary>
        /// Places the per-model range rows into the table template.
        /// </summary>
        private string GetPropertyRangesTable(IviComProperty prop, DriverBase driver)
        {
            var sb = new StringBuilder(Template.IviComPropertyRangesTable);

            sb.Replace("$property_ranges_rows$", GetPropertyRangesTableRows(prop, driver));

            return sb.ToString();
        }

        /// <summary>
        /// Builds rows the same way as the command table, but each model's value is the effective
        /// range data the driver resolves for that model.
        /// </summary>
        private string GetPropertyRangesTableRows(IviComProperty prop, DriverBase driver)
        {
            var theRows = new StringBuilder();

            var effectiveRanges = new SortedList<string, RangeCheckData>();

            // Only models that effectively support the property get a row, even if the range map
            // holds entries for other models.
            foreach (var modelName in driver.InstrumentFamilies.SelectMany(f => f.Models).Where(m => driver.GetEffectiveItemSupported(prop.SupportedMap, m)))
            {
                var effectiveRange = driver.GetEffectiveRangeCheckData(prop.RangeCheck, modelName);

                // A model name listed in two families makes SortedList.Add throw
                // ArgumentException.
                effectiveRanges.Add(modelName, effectiveRange);
            }

            foreach (string modelName in effectiveRanges.Keys)
            {
                theRows.Append(GetPropertyRangesTableRow(prop, modelName, effectiveRanges[modelName]));
            }

            return theRows.ToString();
        }

        /// <summary>
        /// Builds one range row from a fresh copy of the entry template.
        /// </summary>
        private string GetPropertyRangesTableRow(IviComProperty prop, string modelName, RangeCheckData rangeCheckData)
        {
            var sb = new StringBuilder(Template.IviComPropertyRangesTableEntry);

            AppendRangesTableRow(prop, modelName, rangeCheckData, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Fills the model cell and the range cell of a row for either the single or the table
        /// layout.
        /// </summary>
        private void AppendRangesTableRow(IviComProperty prop, string modelName, RangeCheckData rangeCheckData, StringBuilder sb)
        {
            sb.Replace("$property_ranges_model$", modelName);
            sb.Replace("$property_ranges_range$", GetRangeText(prop, rangeCheckData));
        }

        /// <summary>
        /// Turns the bounds into text. Negative infinity as the minimum or positive infinity as the
        /// maximum marks an open side, which selects a one-sided template.
        /// </summary>
        private string GetRangeText(IviComProperty prop, RangeCheckData rangeCheckData)
        {
            StringBuilder sb = new StringBuilder();

            // The minimum is open and the maximum is finite, so a single comparison is shown. For
            // example, Max 10 with MaxInclusive true renders the less-or-equal operator and "10".
            if ((rangeCheckData.Min == Double.NegativeInfinity) && (rangeCheckData.Max != Double.PositiveInfinity))
            {
                sb.Append(Template.CommonRangesMinOrMax);
                sb.Replace("$func_min_max_operator$", rangeCheckData.MaxInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
                sb.Replace("$func_min_max_value$", rangeCheckData.Max.ToString());
            }
            else if ((rangeCheckData.Min != Double.NegativeInfinity) && (rangeCheckData.Max == Double.PositiveInfinity))
            {
                // The minimum is finite and the maximum is open, so only the lower bound is shown.
                // For example, Min 0 with MinInclusive false renders the greater operator and "0".
                sb.Append(Template.CommonRangesMinOrMax);
                sb.Replace("$func_min_max_operator$", rangeCheckData.MinInclusive ? Template.CommonRangesGreaterOrEqual : Template.CommonRangesGreater);
                sb.Replace("$func_min_max_value$", rangeCheckData.Min.ToString());
            }
            else
            {
                // Every other case uses the two-sided template, which reads as min, operator,
                // value, operator, max. For example, Min 1 inclusive and Max 5 exclusive render
                // less-or-equal before the value and less after it.
                sb.Append(Template.CommonRangesMinAndMax);
                sb.Replace("$func_min_name$", rangeCheckData.MinInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
                sb.Replace("$func_max_name$", rangeCheckData.MaxInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess);
                sb.Replace("$func_min_value$", rangeCheckData.Min.ToString());
                sb.Replace("$func_max_value$", rangeCheckData.Max.ToString());
            }

            return sb.ToString();
        }
        #endregion

        #region Discrete functions

        /// <summary>
        /// Renders the allowed discrete values for the Discrete check style. The flag selects IVI-C
        /// prefixed enum names instead of COM member names.
        /// </summary>
        public string GetPropertyDiscreteValues(IviComProperty prop, DriverBase driver, bool useIviCEnumMemberNames)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            var sb = new StringBuilder();

            // As with ranges, the DataMap count picks between no output, the single template, and
            // the per-model table.
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                if (prop.RangeCheck.DataMap.Count == 1)
                {
                    sb.Append(GetPropertyDiscreteValuesSingle(prop, useIviCEnumMemberNames));
                }
                else if (prop.RangeCheck.DataMap.Count > 1)
                {
                    sb.Append(GetPropertyDiscreteValuesTable(prop, driver, useIviCEnumMemberNames));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the data stored under the empty key and leaves the model cell blank.
        /// </summary>
        private string GetPropertyDiscreteValuesSingle(IviComProperty prop, bool useIviCEnumMemberNames)
        {
            StringBuilder sb = new StringBuilder(Template.IviComPropertyDiscreteValuesSingle);

            AppendDiscreteValuesTableRow(prop, string.Empty, prop.RangeCheck.DataMap[string.Empty], sb, useIviCEnumMemberNames);

            return sb.ToString();
        }

        /// <summary>
        /// Places the per-model discrete rows into the table template.
        /// </summary>
        private string GetPropertyDiscreteValuesTable(IviComProperty prop, DriverBase driver, bool useIviCEnumMemberNames)
        {
            var sb = new StringBuilder(Template.IviComPropertyDiscreteValuesTable);

            sb.Replace("$property_discrete_values_rows$", GetPropertyDiscreteValuesTableRows(prop, driver, useIviCEnumMemberNames));

            return sb.ToString();
        }

        /// <summary>
        /// Resolves each supported model's effective RangeCheckData and renders its AllowedValues.
        /// Rows are ordered by model name through the SortedList.
        /// </summary>
        private string GetPropertyDiscreteValuesTableRows(IviComProperty prop, DriverBase driver, bool useIviCEnumMemberNames)
        {
            var theRows = new StringBuilder();

            var effectiveDiscreteValues = new SortedList<string, RangeCheckData>();

            // The model filter is the same as for the command and range tables, so all three
            // tables list the same models.
            foreach (var modelName in driver.InstrumentFamilies.SelectMany(f => f.Models).Where(m => driver.GetEffectiveItemSupported(prop.SupportedMap, m)))
            {
                var effectiveDiscreteValue = driver.GetEffectiveRangeCheckData(prop.RangeCheck, modelName);

                effectiveDiscreteValues.Add(modelName, effectiveDiscreteValue);
            }

            foreach (string modelName in effectiveDiscreteValues.Keys)
            {
                theRows.Append(GetPropertyDiscreteValuesTableRow(prop, modelName, effectiveDiscreteValues[modelName], useIviCEnumMemberNames));
            }

            return theRows.ToString();
        }

        /// <summary>
        /// Builds one discrete-value row from a fresh copy of the entry template.
        /// </summary>
        private string GetPropertyDiscreteValuesTableRow(IviComProperty prop, string modelName, RangeCheckData rangeCheckData, bool useIviCEnumMemberNames)
        {
            var sb = new StringBuilder(Template.IviComPropertyDiscreteValuesTableEntry);

            AppendDiscreteValuesTableRow(prop, modelName, rangeCheckData, sb, useIviCEnumMemberNames);

            return sb.ToString();
        }

        /// <summary>
        /// Passes the flag through so that table rows and the single layout format enum values the
        /// same way.
        /// </summary>
        private void AppendDiscreteValuesTableRow(IviComProperty prop, string modelName, RangeCheckData rangeCheckData, StringBuilder sb, bool useIviCEnumMemberNames)
        {
            sb.Replace("$property_discrete_values_model$", modelName);
            sb.Replace("$property_discrete_values_discrete_value$", GetDiscreteValuesText(prop, rangeCheckData.AllowedValues, useIviCEnumMemberNames));
        }

        /// <summary>
        /// Joins the allowed values with ", " and then trims commas and spaces from both ends. For
        /// example, values A and B produce "A, B, ", which becomes "A, B".
        /// </summary>
        private string GetDiscreteValuesText(IviComProperty prop, IEnumerable<string> allowedValues, bool useIviCEnumMemberNames)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string s in allowedValues)
            {
                string valueText = s;

                // String values are HTML-attribute encoded and then wrapped in double quotes, so
                // an allowed value of abc displays as "abc".
                if (prop.Type == IviComPrimitiveType.String)
                {
                    valueText = StringUtility.TextToHtmlAttribute(valueText);

                    valueText = @"""" + valueText + @"""";
                }
                else
                {
                    // For enum-typed properties, each allowed value is looked up as a member name.
                    // Values of any other type, and names that match no member, are shown as
                    // written.
                    IviComEnum enumType = prop.Type as IviComEnum;

                    if (enumType != null)
                    {
                        IviComEnumMember member = enumType.FindMemberByName(valueText, true, true);

                        if (member != null)
                        {
                            // With the flag set, the IVI-C prefixed name is used. A member with no
                            // IVI-C counterpart becomes empty and is left out of the list.
                            if (useIviCEnumMemberNames)
                            {
                                if (member.IviCEnumMember != null)
                                {
                                    valueText = member.IviCEnumMember.PrefixedName;
                                }
                                else
                                {
                                    // The empty string here is what makes the length check below
                                    // drop this value entirely.
                                    valueText = string.Empty;
                                }
                            }
                            else
                            {
                                valueText = member.Name;
                            }
                        }
                    }
                }

                // Empty values are skipped, so an omitted member leaves no doubled separator in
                // the joined text.
                if (valueText.Length > 0)
                {
                    sb.Append(valueText);
                    sb.Append(@", ");
                }
            }

            // remove trailing comma
            return sb.ToString().Trim(',', ' ');
        }
        #endregion


        #region Supporting functions

        /// <summary>
        /// Emits the parameter-description block only when the property takes parameters. A
        /// parameterless property gives an empty string, and its token disappears from the page.
        /// </summary>
        private string GetParameterDescriptions(IviComProperty prop, bool design, DriverBase driver)
        {
            var sb = new StringBuilder();

            if (prop.Parameters.Count > 0)
            {
                sb.Append(Template.IviComPropertyParameterDescriptions);
                sb.Replace("$property_parameter_description_entries$", GetParameterDescriptionEntries(prop, design, driver));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Design mode produces only the C# syntax. Otherwise the output holds Visual Basic, C# and
        /// C++ blocks, in that order.
        /// </summary>
        private string GetSyntax(IviComProperty prop, bool design)
        {
            StringBuilder sb = new StringBuilder();

            // The two design checks surround the C# block so that the ordering is kept when all
            // three are emitted.
            if (!design)
            {
                sb.Append(GetSyntaxVisualBasic(prop));
            }

            sb.Append(GetSyntaxCSharp(prop));

            if (!design)
            {
                sb.Append(GetSyntaxCpp(prop));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Picks the with-parameters or no-parameter template. It then fills the type, name and
        /// access tokens, which both templates share.
        /// </summary>
        private string GetSyntaxVisualBasic(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            if (prop.Parameters.Count > 0)
            {
                sb.Append(Template.IviComPropertySyntaxVisualBasicWithParams);
                sb.Replace("$syntax_visual_basic_property_parameters$", GetSyntaxVisualBasicParameters(prop));
            }
            else
            {
                sb.Append(Template.IviComPropertySyntaxVisualBasicNoParam);
            }

            // The type, name and access tokens are replaced after either template is appended, so
            // both variants receive them.
            sb.Replace("$syntax_visual_basic_property_type$", GetSyntaxVisualBasicType(prop.Type, prop.IsArray));
            sb.Replace("$syntax_visual_basic_property_name$", prop.Name);
            sb.Replace("$syntax_visual_basic_access$", GetSyntaxVisualBasicAccess(prop.Access));

            return sb.ToString();
        }

        /// <summary>
        /// Maps the access kind to its Visual Basic modifier text. Any value other than the three
        /// listed cases gives an empty string.
        /// </summary>
        private string GetSyntaxVisualBasicAccess(PropertyAccess access)
        {
            string s = string.Empty;

            switch (access)
            {
                case PropertyAccess.ReadOnly:
                    s = Template.IviComPropertySyntaxVisualBasicAccessReadOnly;
                    break;

                case PropertyAccess.WriteOnly:
                    s = Template.IviComPropertySyntaxVisualBasicAccessWriteOnly;
                    break;

                case PropertyAccess.ReadWrite:
                    s = Template.IviComPropertySyntaxVisualBasicAccessReadWrite;
                    break;
            }

            return s;
        }


        /// <summary>
        /// A parameterless property uses the plain property template. A property with parameters is
        /// instead shown as separate get_ and set_ accessor methods, each of which may be empty
        /// depending on access.
        /// </summary>
        private string GetSyntaxCSharp(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            // Only the no-parameter branch fills the type, name and access tokens, so the
            // with-parameters template relies on the accessor fragments alone.
            if (prop.Parameters.Count > 0)
            {
                sb.Append(Template.IviComPropertySyntaxCSharpWithParams);
                sb.Replace("$syntax_csharp_property_setter_parameters$", GetSyntaxCSharpGetter(prop));
                sb.Replace("$syntax_csharp_property_getter_parameters$", GetSyntaxCSharpSetter(prop));
            }
            else
            {
                // The no-parameter C# form carries its type, name and access directly in the
                // template.
                sb.Append(Template.IviComPropertySyntaxCSharpNoParam);
                sb.Replace("$syntax_csharp_property_type$", GetSyntaxCSharpType(prop.Type, prop.IsArray));
                sb.Replace("$syntax_csharp_property_name$", prop.Name);
                sb.Replace("$syntax_csharp_access$", GetSyntaxCSharpAccess(prop.Access));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for write-only properties. Otherwise it renders a get_Name
        /// accessor that returns the property type and takes the property's parameters.
        /// </summary>
        private string GetSyntaxCSharpGetter(IviComProperty prop)
        {
            var sb = new StringBuilder();

            if (prop.Access != PropertyAccess.WriteOnly)
            {
                sb.Append(Template.IviComPropertySyntaxCSharpGetterSetter);
                // For example, a property named Frequency renders the accessor name get_Frequency.
                sb.Replace("$accessor_syntax_csharp_setter_get_type$", string.Format("get_{0}", prop.Name));
                sb.Replace("$accessor_syntax_csharp_return_type$", GetSyntaxCSharpType(prop.Type, prop.IsArray));
                sb.Replace("$accessor_syntax_csharp_property_parameters$", GetSyntaxCSharpGetterParameters(prop));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists the getter's parameters. The last one uses the base "last" fragment, so the list
        /// ends without the separator that the other parameters carry.
        /// </summary>
        private string GetSyntaxCSharpGetterParameters(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            foreach (IviComParameter p in prop.Parameters)
            {
                // The last parameter is found by comparing each item with the final element of the
                // list.
                if (p == prop.Parameters[prop.Parameters.Count - 1])
                {
                    sb.Append(GetSyntaxCSharpParameterLast(p));
                }
                else
                {
                    sb.Append(GetSyntaxCSharpParameter(p));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for read-only properties. Otherwise it renders a set_Name
        /// accessor with a void return.
        /// </summary>
        private string GetSyntaxCSharpSetter(IviComProperty prop)
        {
            var sb = new StringBuilder();

            if (prop.Access != PropertyAccess.ReadOnly)
            {
                sb.Append(Template.IviComPropertySyntaxCSharpGetterSetter);
                sb.Replace("$accessor_syntax_csharp_setter_get_type$", string.Format("set_{0}", prop.Name));
                // The setter's return type is void regardless of the property type.
                sb.Replace("$accessor_syntax_csharp_return_type$", GetSyntaxCSharpType(IviComPrimitiveType.Void, false));
                sb.Replace("$accessor_syntax_csharp_property_parameters$", GetSyntaxCSharpSetterParameters(prop));
            }

            return sb.ToString();
        }

        /// <summary>
        /// The setter takes all property parameters with the ordinary fragment, followed by the
        /// property value as an input parameter.
        /// </summary>
        private string GetSyntaxCSharpSetterParameters(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            foreach (IviComParameter p in prop.Parameters)
            {
                sb.Append(GetSyntaxCSharpParameter(p));
            }

            // The value parameter comes last, which is why none of the preceding parameters uses
            // the "last" fragment here.
            sb.Append(GetSyntaxCSharpParameterPropertyVal(prop.Type, prop.IsArray, ParameterDirection.In));

            return sb.ToString();
        }

        /// <summary>
        /// Maps the access kind to its C# accessor text. Any other value gives an empty string.
        /// </summary>
        private string GetSyntaxCSharpAccess(PropertyAccess access)
        {
            string s = string.Empty;

            switch (access)
            {
                case PropertyAccess.ReadOnly:
                    s = Template.IviComPropertySyntaxCSharpAccessReadOnly;
                    break;

                case PropertyAccess.WriteOnly:
                    s = Template.IviComPropertySyntaxCSharpAccessWriteOnly;
                    break;

                case PropertyAccess.ReadWrite:
                    s = Template.IviComPropertySyntaxCSharpAccessReadWrite;
                    break;
            }

            return s;
        }


        /// <summary>
        /// C++ syntax is always shown as accessor methods, whether or not the property has
        /// parameters. The getter is named get_Name and the setter put_Name.
        /// </summary>
        private string GetSyntaxCpp(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder(Template.IviComPropertySyntaxCpp);

            sb.Replace("$syntax_cpp_property_setter_parameters$", GetSyntaxCppGetter(prop));
            sb.Replace("$syntax_cpp_property_getter_parameters$", GetSyntaxCppSetter(prop));

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for write-only properties. Otherwise it renders the get_
        /// accessor.
        /// </summary>
        private string GetSyntaxCppGetter(IviComProperty prop)
        {
            var sb = new StringBuilder();

            if (prop.Access != PropertyAccess.WriteOnly)
            {
                sb.Append(Template.IviComPropertySyntaxCppGetterSetter);
                sb.Replace("$accessor_syntax_cpp_setter_get_type$", string.Format("get_{0}", prop.Name));
                sb.Replace("$accessor_syntax_cpp_property_parameters$", GetSyntaxCppGetterParameters(prop));
            }

            return sb.ToString();
        }

        /// <summary>
        /// In C++ the getter receives the property value through a trailing output parameter, after
        /// the property's own parameters.
        /// </summary>
        private string GetSyntaxCppGetterParameters(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            foreach (IviComParameter p in prop.Parameters)
            {
                sb.Append(GetSyntaxCppParameter(p));
            }

            // ParameterDirection.Out marks the value as returned through the argument rather than
            // as a return value.
            sb.Append(GetSyntaxCppParameterPropertyVal(prop.Type, prop.IsArray, ParameterDirection.Out));

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for read-only properties. Otherwise it renders the put_
        /// accessor.
        /// </summary>
        private string GetSyntaxCppSetter(IviComProperty prop)
        {
            var sb = new StringBuilder();

            if (prop.Access != PropertyAccess.ReadOnly)
            {
                sb.Append(Template.IviComPropertySyntaxCppGetterSetter);
                // For example, a property named Frequency renders the accessor name put_Frequency.
                sb.Replace("$accessor_syntax_cpp_setter_get_type$", string.Format("put_{0}", prop.Name));
                sb.Replace("$accessor_syntax_cpp_property_parameters$", GetSyntaxCppSetterParameters(prop));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists the property's parameters and then the new value as a trailing input parameter.
        /// </summary>
        private string GetSyntaxCppSetterParameters(IviComProperty prop)
        {
            StringBuilder sb = new StringBuilder();

            foreach (IviComParameter p in prop.Parameters)
            {
                sb.Append(GetSyntaxCppParameter(p));
            }

            // ParameterDirection.In marks the value as passed into the accessor.
            sb.Append(GetSyntaxCppParameterPropertyVal(prop.Type, prop.IsArray, ParameterDirection.In));

            return sb.ToString();
        }
        #endregion

        #endregion
    }
}

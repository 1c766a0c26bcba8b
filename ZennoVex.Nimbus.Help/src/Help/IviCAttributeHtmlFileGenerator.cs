/*
 * Builds the HTML help page text for one IviC attribute by copying an attribute page template and
 * replacing its %...% placeholders with values from the attribute, its library and the driver.
 * Each placeholder is filled by a private helper that starts from its own smaller template
 * fragment, fills that fragment's placeholders and returns the text, so the page is assembled from
 * nested fragments. Ranges, discrete values and instrument commands share one pattern. A map with
 * one entry gives a single-form fragment. A map with more entries gives a table with one row per
 * model the attribute supports, sorted by model name. An empty map gives nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.VisaNet;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help
{
	/// <summary>
	/// Class to aid generating the help file contents of an attribute.
	/// </summary>
	public class
	IviCAttributeHtmlFileGenerator :
	IviCFunctionAndAttributeHtmlFileGenerator
	{

		#region Constructor(s)
		//----------------------------------------------------------------------
		public
		IviCAttributeHtmlFileGenerator
		(
			//
			IviCDriverHtmlTemplate	template
		)
		: base ( template )
		{
		}
		#endregion Constructor(s)


		#region Method(s)
		//----------------------------------------------------------------------
		/// <summary>
		/// Generate the text content of an attribute help file.
		/// </summary>
		public string
		GetFileContent
		(
			//
			IviCAttribute	attr,
			DriverBase		driver
		)
		{
			// Delegates with design set to false. The flag only reaches ReplaceHeader and the
			// ReplaceDesignTags call for the summary.
			return
			GetFileContent
			(
				attr,
				driver,
				false
			);
		}

		/// <summary>
		/// Generate the text content of an attribute help file.
		/// </summary>
		public string
		GetFileContent
		(
			//
			IviCAttribute	attr,
			DriverBase		driver,
			bool			design
		)
		{
			// Only attr and driver are checked here. Members such as attr.Library,
			// attr.ParentBranch and attr.RangeCheck are dereferenced below without checks.
			if ( attr	== null )	{ throw new ArgumentNullException( "attr"			); }
			if ( driver	== null )	{ throw new ArgumentNullException( "driver"			); }

			// create content from template
			StringBuilder content = new StringBuilder( Template.IviCAttributeFileContent );

			// replace content for this attribute
			ReplaceHeader( driver, content, design );
			// Header, footer and custom fields are inserted before the attribute tokens are
			// replaced. Text they insert can therefore carry any of the tokens below, and those
			// tokens are then filled too.
			ReplaceFooter( driver, content );
			ReplaceCustomFields( driver, attr.CustomFields, content, "AttributeField" );
			// StringBuilder.Replace substitutes every occurrence in the whole builder, including
			// text added by earlier steps. Each token ends in %, so this shorter token does not
			// match inside the -ISIC token on the next line. For a prefix "ab", this gives "ab_",
			// and the next line gives "ab_I".
			content.Replace( "%ATTRIBUTE-LIBRARY-SHORT-POINTER%",				attr.Library.Prefix + "_" );
			content.Replace( "%ATTRIBUTE-LIBRARY-SHORT-POINTER-ISIC%",			attr.Library.Prefix + "_" + "I" );
			content.Replace( "%ATTRIBUTE-LIBRARY-POINTER%",						attr.Library.Prefix );
			// ToUpper and ToLower without arguments use the current culture's casing rules.
			content.Replace( "%ATTRIBUTE-LIBRARY-POINTER-UPPER%",				attr.Library.Prefix.ToUpper() );
			content.Replace( "%ATTRIBUTE-LIBRARY-POINTER-LOWER%",				attr.Library.Prefix.ToLower() );
			// The syntax and attribute-ID fragments are inserted after this line, so they fill
			// their own copy of this token inside GetSyntax and GetAttrIdDescription before their
			// text is returned.
			content.Replace( "%ATTRIBUTE-FULL-POINTER%",						attr.PrefixedName );
			content.Replace( "%ATTRIBUTE-PART-POINTER%",						attr.Name );
			content.Replace( "%ATTRIBUTE-SYNTAX%",								GetSyntax( attr ) );
			content.Replace( "%ATTRIBUTE-DEFINED-VALUES%",						GetDefinedValues( attr ) );
			// The summary is HTML-escaped first and only then passed through ReplaceDesignTags
			// with "h5" and the design flag.
			content.Replace( "%ATTRIBUTE-SUMMARY%",								ReplaceDesignTags(StringUtility.TextToHtmlAttribute(attr.HelpSummary), "h5", design) );
			content.Replace( "%ATTRIBUTE-COMPLETE-NAMESPACE-PATH%",				attr.Path );
			content.Replace( "%ATTRIBUTE-PARAMETER-DESCRIPTION-SECTION%",		this.GetParameterDescriptionSection( attr, driver ) );
			// GetRelativeNameLateBinding returns an empty string, so this step just removes the
			// token.
			content.Replace( "%ATTRIBUTE-RELATIVE-LATE-BINDING%",				GetRelativeNameLateBinding( attr ) );
			content.Replace( "%ATTRIBUTE-COMMANDS%",							GetCommands( attr, driver ) );
			// Yields an empty string unless the driver has more than one supported model.
			content.Replace( "%ATTRIBUTE-REQUIREMENTS%",						GetRequirements( attr, driver ) );
			content.Replace( "%ATTRIBUTE-RANGES%",								GetRanges( attr, driver ) );
			content.Replace( "%ATTRIBUTE-DISCRETE-VALUES%",						GetDiscreteValues( attr, driver ) );
			content.Replace( "%ATTRIBUTE-PARENT%",								attr.ParentBranch.DisplayName );
			content.Replace( "%ATTRIBUTE-PARENT-LINK%",							IviCDriverHtmlFileGenerator.GetLink( attr.ParentBranch ) );
			content.Replace( "%ATTRIBUTE-LIBRARY-LONG-POINTER%",				attr.Library.Prefix );
			// Links to the library page of kind FunctionsAndAttributes, where a different page
			// kind would point elsewhere in the library.
			content.Replace( "%ATTRIBUTE-LIBRARY-LINK%",						IviCDriverHtmlFileGenerator.GetLink( attr.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes ) );

			return content.ToString();
		}

		private string
		GetRequirements
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// With zero or one model, a per-model requirements list would add nothing, so the
			// token is replaced by empty text.
			if ( driver.SupportedModelsCount > 1 )
			{

				result.Append( Template.IviCAttributeRequirements );
				result.Replace( "%SUPPORTED-MODELS%", this.GetSupportedModels(attr.SupportedMap, driver) );

			}

			return result.ToString();

		}

		private string
		GetRanges
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// Only the Continuous style produces a ranges section; every other style leaves it
			// empty. Discrete data is handled separately by GetDiscreteValues.
			if ( attr.RangeCheck.Style == RangeCheckStyleEx.Continuous )
			{

				// Count 1 selects the single form and any larger count selects the per-model
				// table. Count 0 falls through and yields an empty string.
				if ( attr.RangeCheck.DataMap.Count == 1 )
				{

					result.Append( this.GetRangesSingle(attr) );

				}
				else if ( attr.RangeCheck.DataMap.Count > 1 )
				{

					result.Append( this.GetRangesMultiple(attr, driver) );

				}

			}

			return result.ToString();

		}

		private string
		GetRangesSingle
		(
			IviCAttribute	attr
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeRangesSingle );
			// The single form reads the entry keyed by the empty string, so a one-entry map is
			// expected to store its data under that key. The instrument name is filled with empty
			// text.
			this.GetRanges( attr, String.Empty, attr.RangeCheck.DataMap[String.Empty], result );

			return result.ToString();

		}

		private string
		GetRangesMultiple
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeRangesTable );
			// Every row is fully filled before being inserted into the table fragment's row token.
			result.Replace( "%ATTRIBUTE-RANGE-ROW%", this.GetRangesMultipleEntries(attr, driver) );

			return result.ToString();

		}

		private string
		GetRangesMultipleEntries
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder				result;
			SortedList<string, RangeCheckData>	searchedRanges;


			result			= new StringBuilder();
			searchedRanges	= new SortedList<string, RangeCheckData>();

			// Rows come from every model of every instrument family that GetEffectiveItemSupported
			// accepts for this attribute's SupportedMap, not from the map's keys. So the row count
			// can differ from DataMap.Count.
			foreach ( string model in driver.InstrumentFamilies.SelectMany(p => p.Models).Where(p => driver.GetEffectiveItemSupported(attr.SupportedMap, p)) )
			{

				RangeCheckData	ranges;


				ranges = driver.GetEffectiveRangeCheckData( attr.RangeCheck, model );
				// SortedList keeps keys ordered by the default string comparer, which puts the
				// rows in model-name order. Add throws ArgumentException if the same model name is
				// yielded twice across families.
				searchedRanges.Add( model, ranges );

			}


			foreach ( string model in searchedRanges.Keys )
			{
				result.Append( this.GetRangesMultipleEntry(attr, model, searchedRanges[model]) );
			}

			return result.ToString();

		}

		private string
		GetRangesMultipleEntry
		(
			IviCAttribute	attr,
			String			instrumentName,
			RangeCheckData	ranges
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeRangesTableEntry );
			// Shares the fill step with the single form; only the surrounding fragment differs.
			this.GetRanges( attr, instrumentName, ranges, result );

			return result.ToString();

		}

		private void
		GetRanges
		(
			IviCAttribute		attr,
			String				instrumentName,
			RangeCheckData		ranges,
			StringBuilder		result
		)
		{

			// Fills the fragment passed in, in place; the caller owns the builder and returns its
			// text.
			result.Replace( "%ATTRIBUTE-INSTRUMENT-NAME%",	instrumentName );
			result.Replace( "%ATTRIBUTE-RANGES%",			this.GetRange(attr, ranges) );

		}

		private string
		GetRange
		(
			IviCAttribute	attr,
			RangeCheckData	ranges
		)
		{

			StringBuilder	results;


			results = new StringBuilder();

			// Minus infinity with a finite Max is shown as a one-sided upper bound. For example,
			// Min = -inf, Max = 5 and MaxInclusive true give the MinOrMax fragment with the
			// less-or-equal sign and the value "5".
			if ( ranges.Min == Double.NegativeInfinity &&
				 ranges.Max != Double.PositiveInfinity )
			{

				results.Append( Template.CommonRangesMinOrMax );
				results.Replace( "%ATTRIBUTE-EQUALITY-SIGN%",	ranges.MaxInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess );
				results.Replace( "%ATTRIBUTE-RANGE-VALUE%",		ranges.Max.ToString() );

			}
			else if ( ranges.Min != Double.NegativeInfinity &&
					  ranges.Max == Double.PositiveInfinity )
			{

				results.Append( Template.CommonRangesMinOrMax );
				results.Replace( "%ATTRIBUTE-EQUALITY-SIGN%",	ranges.MinInclusive ? Template.CommonRangesGreaterOrEqual : Template.CommonRangesGreater );
				results.Replace( "%ATTRIBUTE-RANGE-VALUE%",		ranges.Min.ToString() );

			}
			else
			{

				results.Append( Template.CommonRangesMinAndMax );
				results.Replace( "%ATTRIBUTE-MIN-EQUALITY-SIGN%",		ranges.MinInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess );
				results.Replace( "%ATTRIBUTE-MAX-EQUALITY-SIGN%",		ranges.MaxInclusive ? Template.CommonRangesLessOrEqual : Template.CommonRangesLess );
				// Double.ToString() without arguments formats with the current culture, so the
				// decimal separator depends on it.
				results.Replace( "%ATTRIBUTE-MIN-VALUE%",				ranges.Min.ToString() );
				results.Replace( "%ATTRIBUTE-MAX-VALUE%",				ranges.Max.ToString() );

			}

			return results.ToString();

		}

		private string GetDiscreteValues
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// Mirrors GetRanges, but only the Discrete style produces output.
			if ( attr.RangeCheck.Style == RangeCheckStyleEx.Discrete )
			{

				if ( attr.RangeCheck.DataMap.Count == 1 )
				{

					result.Append( this.GetDiscreteValuesSingle(attr) );

				}
				else if ( attr.RangeCheck.DataMap.Count > 1 )
				{

					result.Append( this.GetDiscreteValuesMultiple(attr, driver) );

				}

			}

			return result.ToString();

		}

		private string GetDiscreteValuesSingle
		(
			IviCAttribute	attr
		)
		{

			StringBuilder	result;


			result = new StringBuilder( Template.IviCAttributeDiscreteValuesSingle );
			// Like the single range form, this expects the sole entry under the empty-string key.
			this.GetDiscreteValues( attr, String.Empty, attr.RangeCheck.DataMap[String.Empty], result );

			return result.ToString();

		}

		private string GetDiscreteValuesMultiple
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeDiscreteValuesTable );
			result.Replace( "%ATTRIBUTE-DISCRETE-VALUE-ROW%", this.GetDiscreteValuesMultipleEntries(attr, driver) );

			return result.ToString();

		}

		private string
		GetDiscreteValuesMultipleEntries
		(
			IviCAttribute		attr,
			DriverBase			driver
		)
		{

			StringBuilder		result;
			SortedList<string, RangeCheckData>	searchedValues;


			result			= new StringBuilder();
			searchedValues	= new SortedList<string, RangeCheckData>();

			// Uses the same supported-model filter and sorted-by-name ordering as the range table.
			// The values again come from GetEffectiveRangeCheckData.
			foreach ( string model in driver.InstrumentFamilies.SelectMany(p => p.Models).Where(p => driver.GetEffectiveItemSupported(attr.SupportedMap, p)) )
			{

				RangeCheckData	values;


				values = driver.GetEffectiveRangeCheckData( attr.RangeCheck, model );
				searchedValues.Add( model, values );

			}


			foreach ( string instrumentName in searchedValues.Keys )
			{
				result.Append( this.GetDiscreteValuesMultipleEntry(attr, instrumentName, searchedValues[instrumentName]) );
			}

			return result.ToString();

		}

		private string
		GetDiscreteValuesMultipleEntry
		(
			IviCAttribute	attr,
			String			instrumentName,
			RangeCheckData	values )
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeDiscreteValuesTableEntry );
			this.GetDiscreteValues( attr, instrumentName, values, result );

			return result.ToString();

		}

		private void
		GetDiscreteValues
		(
			IviCAttribute	attr,
			String			instrumentName,
			RangeCheckData	values,
			StringBuilder	result
		)
		{

			result.Replace( "%ATTRIBUTE-INSTRUMENT-NAME%",			instrumentName );
			// The list is built from AllowedValues of the effective data for this model.
			result.Replace( "%ATTRIBUTE-DISCRETE-VALUES%",			this.GetDiscreteValuesList(attr, values.AllowedValues) );

		}

		private string
		GetDiscreteValuesList
		(	
			IviCAttribute		attr,
			IEnumerable<string>	values
		)
		{

			StringBuilder	result;


			result = new StringBuilder();

			foreach ( string value in values )
			{

				string	str;


				str = value;

				// String values are HTML-escaped and then wrapped in double quotes. An empty
				// string therefore becomes two quote characters and is still listed.
				if ( attr.Type == IviCPrimitiveType.String )
				{
					str = StringUtility.TextToHtmlAttribute( str );
					str = "\"" + str + "\"";
				}
				else if ( attr.Type is IviCEnum )
				{

					IviCEnumMember	member;


					// For enum types, a value whose display name matches a member is replaced by
					// that member's PrefixedName. If no member matches, the raw value is kept.
					member = (attr.Type as IviCEnum).FindMemberByDisplayName( str, true );

					if ( member != null )
					{
						str = member.PrefixedName;
					}

				}

				// Values left empty by the steps above are skipped rather than producing a blank
				// ", " entry.
				if ( str.Length > 0 )
				{
					result.Append( str );
					result.Append( ", " );
				}

			}

			// Trim strips commas and spaces from both ends of the joined text. For example, "1, 2,
			// " becomes "1, 2", and any such characters at the start of the first value or the end
			// of the last value are also removed.
			return result.ToString().Trim(new char[] {',',' '});

		}

		private string GetCommands
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// The command map decides the form: one entry gives the single form, more entries give
			// the per-model table, and an empty map gives no commands section.
			if ( attr.InstrumentCommandMap.Count == 1 )
			{

				result.Append( this.GetCommandsSingle(attr, driver) );

			}
			else if ( attr.InstrumentCommandMap.Count > 1 )
			{

				result.Append( this.GetCommandsMultiple(attr, driver) );

			}

			return result.ToString();

		}

		private string
		GetCommandsSingle
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeCommandsSingle );
			// Reads the entry under the empty-string key, with an empty instrument name.
			this.GetCommands( attr, String.Empty, attr.InstrumentCommandMap[String.Empty], result, driver );

			return result.ToString();

		}

		private string
		GetCommandsMultiple
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeCommandsTable );
			result.Replace( "%ATTRIBUTE-COMMAND-ROW%", this.GetCommandsMultipleEntries(attr, driver) );

			return result.ToString();

		}

		private string
		GetCommandsMultipleEntries
		(
			IviCAttribute		attr,
			DriverBase			driver
		)
		{

			StringBuilder		result;
			SortedList<string, PropertyInstrumentCommandInfo>	searchedCommands;


			result			= new StringBuilder();
			searchedCommands = new SortedList<string, PropertyInstrumentCommandInfo>();

			foreach ( String model in driver.InstrumentFamilies.SelectMany(p => p.Models).Where(p => driver.GetEffectiveItemSupported(attr.SupportedMap, p)) )
			{

				PropertyInstrumentCommandInfo	commands;


				// The effective command info for each supported model is resolved by the driver
				// and then ordered by model name, as for ranges.
				commands = driver.GetEffectivePropertyInstrumentCommand( attr.InstrumentCommandMap, model );
				searchedCommands.Add( model, commands );

			}


			foreach ( String model in searchedCommands.Keys )
			{
				result.Append( this.GetCommandsMultipleEntry(attr, model, searchedCommands[model], driver) );
			}

			return result.ToString();

		}

		private string
		GetCommandsMultipleEntry
		(
			IviCAttribute			attr,
			String					instrumentName,
			PropertyInstrumentCommandInfo	commands,
			DriverBase				driver
		)
		{

			StringBuilder			result;

			result = new StringBuilder( Template.IviCAttributeCommandsTableEntry );
			this.GetCommands( attr, instrumentName, commands, result, driver );

			return result.ToString();

		}

		private void
		GetCommands
		(
			IviCAttribute			attr,
			String					instrumentName,
			PropertyInstrumentCommandInfo	commands,
			StringBuilder			result,
			DriverBase				driver
		)
		{

			String	getCommand;
			String	setCommand;


			// A getter is shown only for readable attributes and a setter only for writable ones.
			// Either can still come back empty from its helper.
			getCommand	= attr.IsReadable ? GetGetterCommand( attr, commands, instrumentName, driver ) : String.Empty;
			setCommand	= attr.IsWritable ? GetSetterCommand( attr, commands, instrumentName, driver ) : String.Empty;

			result.Replace( "%ATTRIBUTE-INSTRUMENT-NAME%",		instrumentName );
			result.Replace( "%ATTRIBUTE-COMMAND-SETTER%",		setCommand );
			result.Replace( "%ATTRIBUTE-COMMAND-GETTER%",		getCommand );
			// The separator appears only when both command strings are non-empty. For example, a
			// read-only attribute gets just the getter and no separator.
			result.Replace( "%ATTRIBUTE-COMMAND-SEPARATOR%",	getCommand.Length > 0 && setCommand.Length > 0 ? Template.IviCAttributeCommandsSeparator : String.Empty );

		}

		private String
		GetGetterCommand
		(
			IviCAttribute			attr,
			PropertyInstrumentCommandInfo	info,
			string					instrumentName,
			DriverBase				driver
		)
		{

			//	get command string from the command info
			StringBuilder				result = new StringBuilder( info.GetterCommand );


			//	create the specifier from the command
			IviCInstrumentCommandSpecifier		specifier;
			// Works on a copy of the raw getter text. If the parser returns null, that raw text is
			// returned unchanged.
			specifier = InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, PrintfToken, IviCFunctionParameter, IviCType, PrintfNumericToken, ScanfStringToken>.Parse( info.GetterCommand );


			if ( ( specifier	!= null ) )
			{

				//	replace parameter tags
				ReplaceCommandParamTags( new NamedItemCollection<IviCFunctionParameter>(p => p.Name), attr.Type, false, result, specifier, instrumentName, driver );
				ReplaceCommandRepCapTags( attr, result, specifier );

			}


			return result.ToString();

		}

		private String
		GetSetterCommand
		(
			IviCAttribute			attr,
			PropertyInstrumentCommandInfo	info,
			string					instrumentName,
			DriverBase				driver
		)
		{

			IviCInstrumentCommandSpecifier		specifier;

			//	create the specifier from the command
			specifier = InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, PrintfToken, IviCFunctionParameter, IviCType, PrintfNumericToken, ScanfStringToken>.Parse( info.SetterCommand );


			if ( specifier != null )
			{

				StringBuilder				result;


				// If the parsed specifier already reports a value tag, the stored setter text is
				// used as is.
				if ( specifier.HasValueTag == true )
				{

					//	we are done with the command string from the command info
					result = new StringBuilder( info.SetterCommand );

				}
				else
				{

					//	get command string from the command info
					var	temp	= info.SetterCommand	+ " %PVAL%";
					// Otherwise " %PVAL%" is appended and the text is parsed again, so a command
					// such as "CMD" becomes "CMD %PVAL%" and gains a value tag to replace.
					result		= new StringBuilder( temp );

					//	create the specifier from the command
					InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, PrintfToken, IviCFunctionParameter, IviCType, PrintfNumericToken, ScanfStringToken>.TryParse( temp, out specifier );

				}


				// If the re-parse leaves the specifier null, the method falls through and returns
				// an empty string.
				if ( specifier != null )
				{

					//	replace parameter tags
					ReplaceCommandParamTags( new NamedItemCollection<IviCFunctionParameter>(p => p.Name), attr.Type, false, result, specifier, instrumentName, driver );
					ReplaceCommandRepCapTags( attr, result, specifier );


					return result.ToString();

				}
			}


			return String.Empty;

		}

		private string
		GetRelativeNameLateBinding
		(
			IviCAttribute	attr
		)
		{
			// Always returns an empty string.
			return String.Empty;
		}

		private string
		GetParameterDescriptionSection
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	results;

			results = new StringBuilder( Template.IviCFunctionParameterDescriptions );
			// Wraps the entries from GetParameterDescriptions in the function-parameter
			// descriptions fragment.
			results.Replace( "%ATTRIBUTE-PARAMETER-DESCRIPTIONS%", this.GetParameterDescriptions( attr, driver ) );

			return results.ToString();

		}

		private string
		GetParameterDescriptions
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// Set or get?
			if ( attr.IsReadable )
			{

				IviCFunction	f;


				// Readable attributes are described from the getter's parameter list. The getter
				// is used without a null check, and the parameters are read by position.
				f = attr.Library.FindAttributeGetter( attr );

				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[0].Name,							this.GetDescription(f.Parameters[0])) );
				// The first three entries are fixed: parameter 0 uses its own help summary,
				// parameter 1 gets the repeated-capability text and parameter 2 gets the
				// attribute-ID text.
				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[1].Name,							this.GetRepCapIdentifierDescription(attr, driver) ));
				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[2].Name,							this.GetAttrIdDescription(attr) ));
				// String attributes document getter parameters 3 and 4; other types document only
				// parameter 3. So a string getter needs at least five parameters and any other
				// getter at least four.
				if ( attr.Type == IviCPrimitiveType.String )
				{
					result.Append( this.CreateParameterDescriptionEntry(f.Parameters[3].Name,							this.GetDescription(f.Parameters[3]) ));
					if ( attr.IsWritable )
					{
						// When the attribute is also writable, the getter's value parameter is
						// marked " (get/out)" to tell it apart from the setter entry added below.
						result.Append( this.CreateParameterDescriptionEntry(f.Parameters[4].Name + " (get/out)",			this.GetDescription(f.Parameters[4]) ));
					}
					else
					{
						result.Append( this.CreateParameterDescriptionEntry(f.Parameters[4].Name,							this.GetDescription(f.Parameters[4]) ));
					}
				}
				else
				{
					if ( attr.IsWritable )
					{
						result.Append( this.CreateParameterDescriptionEntry(f.Parameters[3].Name + " (get/out)",			this.GetDescription(f.Parameters[3]) ));
					}
					else
					{
						result.Append( this.CreateParameterDescriptionEntry(f.Parameters[3].Name,							this.GetDescription(f.Parameters[3]) ));
					}
				}

				if ( attr.IsWritable )
				{

					IviCFunction	s;


					s = attr.Library.FindAttributeSetter( attr );

					// Adds the setter's parameter 3 marked " (set/in)". A read/write integer
					// attribute therefore lists five entries: getter parameters 0 to 2, getter
					// parameter 3 (get/out) and setter parameter 3 (set/in).
					result.Append( this.CreateParameterDescriptionEntry(s.Parameters[3].Name + " (set/in)", this.GetDescription(s.Parameters[3]) ));

				}

			}
			else
			{

				IviCFunction	f;


				// A write-only attribute is described entirely from the setter's first four
				// parameters, with the same fixed texts for parameters 1 and 2.
				f = attr.Library.FindAttributeSetter( attr );

				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[0].Name,							this.GetDescription(f.Parameters[0])) );
				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[1].Name,							this.GetRepCapIdentifierDescription(attr, driver)) );
				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[2].Name,							this.GetAttrIdDescription(attr)) );
				result.Append( this.CreateParameterDescriptionEntry(f.Parameters[3].Name,							this.GetDescription(f.Parameters[3])) );

			}

			return result.ToString();

		}

		private string
		CreateParameterDescriptionEntry
		(
			string	name,
			string	description
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.CommonParameterDescription );
			// The name is inserted as given, while callers pass descriptions that are already
			// HTML-escaped.
			result.Replace( "%PARAMETER-NAME%",				name );
			result.Replace( "%PARAMETER-DESCRIPTION%",		description );

			return result.ToString();
		}

		private string
		GetDescription
		(
			IviCFunctionParameter	param
		)
		{
			// Returns the parameter's help summary HTML-escaped by TextToHtmlAttribute.
			return new StringBuilder( StringUtility.TextToHtmlAttribute(param.HelpSummary) ).ToString();
		}


		private string
		GetRepCapIdentifierDescription
		(
			IviCAttribute	attr,
			DriverBase		driver
		)
		{

			StringBuilder	result;
			RepeatedCapability repCap = attr.AssociatedRepeatedCapability;

			// Ordinary and selector attributes are addressed by their own repeated capability. Every
			// other kind is addressed through the parent of its associated repeated capability,
			// which may be null, and null leads to the no-repcap description.
			if ( repCap != null && attr.Kind != AttributeKind.RepCapSelector && attr.Kind != AttributeKind.Normal )
			{
				repCap = repCap.Parent;
			}


			result = new StringBuilder();

			// A top-level repeated capability, one without a parent, uses the plain template. A
			// nested one uses the nested template with its full name. For example, a non-Normal,
			// non-selector attribute tied to B, whose parent A is top level, ends up here with A
			// and gets A's plain description.
			if ( repCap != null )
			{

				if ( repCap.Parent == null )
				{
					result.Append( Template.IviCAttributeRepCapIdentifierDescriptionRepCap );
				}
				else
				{
					result.Append( Template.IviCAttributeRepCapIdentifierDescriptionNestedRepCap );
					result.Replace( "%ATTRIBUTE-REPEATED-CAPABILITY-NAME%", this.GetFullName(repCap) );
				}

				// Both templates receive the anchor link and the qualified name that the driver
				// gives for the chosen repeated capability.
				result.Replace( "%ATTRIBUTE-REPEATED-CAPABILITY-INSTANCE-LINK%",	GetRepCapAnchorFromDriver( driver, repCap ) );
				result.Replace( "%ATTRIBUTE-REPEATED-CAPABILITY-INSTANCE-QQ%",		GetRepCapQualifiedNameFromDriver( driver, repCap ) );

			}
			else
			{
				// Used when the attribute has no repeated capability, or when the step above moved
				// to a missing parent.
				result.Append( Template.IviCAttributeRepCapIdentifierDescriptionNoRepCap );
			}

			return result.ToString();

		}

		private String
		GetFullName
		(
			RepeatedCapability	repCap
		)
		{

			StringBuilder	result;
			List<RepeatedCapability>	all;


			result	= new StringBuilder();
			all		= new List<RepeatedCapability>();

			// The do-while dereferences repCap before any null check, so callers must pass a
			// non-null value. The only caller does so.
			do
			{

				// Inserting at the front reverses the walk, so the root comes first. For example,
				// C with parent B with parent A yields "A, B, C" after the trailing ", " is
				// trimmed.
				all.Insert( 0, repCap );
				repCap = repCap.Parent;

			}	while ( repCap != null );

			foreach ( RepeatedCapability rc in all )
			{

				result.Append( rc.Name );
				result.Append( ", " );

			}

			return result.ToString().Trim(new char[] {' ',','});

		}

		private String
		GetAttrIdDescription
		(
			IviCAttribute	attr
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeIdParameterDescription );
			// Fills the attribute-ID parameter description with the attribute's prefixed name.
			result.Replace( "%ATTRIBUTE-FULL-POINTER%", attr.PrefixedName );

			return result.ToString();

		}

		private string GetSyntax
		(
			IviCAttribute attr
		)
		{
			StringBuilder	result;

			result = new StringBuilder(Template.IviCAttributeSyntax);
			result.Replace("%ATTRIBUTE-FULL-POINTER%", attr.PrefixedName);
			// The numeric attribute ID is written with its default ToString form.
			result.Replace("%ATTRIBUTE-ATTRIBUTE-ID%", attr.AttributeId.ToString());
			result.Replace("%ATTRIBUTE-ACCESSOR-SYNTAX-GET%", this.GetSyntaxAccessorGet(attr));
			result.Replace("%ATTRIBUTE-ACCESSOR-SYNTAX-SET%", this.GetSyntaxAccessorSet(attr));
			result.Replace("%ATTRIBUTE-ACCESSOR-SYNTAX-SEPARATOR%", this.GetSyntaxAccessorSeparator(attr));

			return( result.ToString() );
		}

		private string GetSyntaxAccessorSeparator
		(
			IviCAttribute attr
		)
		{

			StringBuilder	result;


			result = new StringBuilder();

			// A line break separates the two accessor prototypes only when the attribute is both
			// readable and writable. The break comes from AppendLine, which uses
			// Environment.NewLine.
			if ( attr.IsWritable && attr.IsReadable )
			{
				result.AppendLine();
			}

			return result.ToString();

		}

		private string GetSyntaxAccessorGet
		(
			IviCAttribute attr
		)
		{
			StringBuilder result = new StringBuilder();
			if ( attr.IsReadable )
			{
				// Yields no text if the attribute is not readable or the library has no getter for
				// it. The return type is formatted as a C name with direction In.
				IviCFunction getter = attr.Library.FindAttributeGetter(attr);
				if (getter != null)
				{
					result.Append(Template.IviCAttributeSyntaxAccessor);
					result.Replace("%ATTRIBUTE-ACCESSOR-TYPE%", IviCTypeFormatter.GetCppName(getter.ReturnValueType, ParameterDirection.In));
					result.Replace("%PROTO-ATTRIBUTE-FULL-POINTER%", getter.PrefixedName);
					result.Replace("%ATTRIBUTE-ACCESSOR-PARAMETERS%", this.GetSyntaxParameterList(getter));
				}
			}
			return result.ToString();
		}

		private string GetSyntaxAccessorSet
		(
			IviCAttribute attr
		)
		{
			StringBuilder result = new StringBuilder();
			if ( attr.IsWritable )
			{
				// Same as the getter prototype, but built from the setter and only for writable
				// attributes.
				IviCFunction setter = attr.Library.FindAttributeSetter(attr);
				if (setter != null)
				{
					result.Append(Template.IviCAttributeSyntaxAccessor);
					result.Replace("%ATTRIBUTE-ACCESSOR-TYPE%", IviCTypeFormatter.GetCppName(setter.ReturnValueType, ParameterDirection.In));
					result.Replace("%PROTO-ATTRIBUTE-FULL-POINTER%", setter.PrefixedName);
					result.Replace("%ATTRIBUTE-ACCESSOR-PARAMETERS%", this.GetSyntaxParameterList(setter));
				}
			}
			return result.ToString();
		}

		private string GetSyntaxParameterList
		(
			IviCFunction function
		)
		{

			string	result = "";

			for (int i = 0; i < function.Parameters.Count; i++)
			{
				// Every parameter except the last uses the regular entry template, and the last
				// uses its own template. For example, four parameters give three regular entries
				// and one last entry, and zero parameters give an empty string.
				if (i < function.Parameters.Count - 1)
				{
					result += GetSyntaxParameterEntry(function.Parameters[i]);
				}
				else
				{
					result += GetSyntaxParameterEntryLast(function.Parameters[i]);
				}
			}

			return( result );
		}

		private String
		GetSyntaxParameterEntry
		(
			IviCFunctionParameter	param
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCFunctionSyntaxParameterEntry );
			result.Replace( "%PARAMETER-NAME%",		param.Name );
			// The type text comes from GetSyntaxType, which combines type name, pointer and array
			// parts.
			result.Replace( "%PARAMETER-TYPE%",		GetSyntaxType( param ) );

			return result.ToString();

		}

		private String
		GetSyntaxParameterEntryLast
		(
			IviCFunctionParameter	param
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCFunctionSyntaxParameterEntryLast );
			result.Replace( "%PARAMETER-NAME%",		param.Name );
			result.Replace( "%PARAMETER-TYPE%",		GetSyntaxType( param ) );

			return( result.ToString() );

		}

		private string
		GetSyntaxType
		(
			IviCFunctionParameter param
		)
		{

			StringBuilder	result;


			result = new StringBuilder( Template.IviCFunctionSyntaxType );
			// The type name depends on the parameter's direction. The pointer and array parts come
			// from IviCTypeFormatter and are based on the whole parameter.
			result.Replace( "%PARAMETER-CIVI-TYPE%",	IviCTypeFormatter.GetCppName(param.Type, param.Direction) );
			result.Replace( "%PARAMETER-POINTER%",		IviCTypeFormatter.GetCppPointer(param) );
			result.Replace( "%PARAMETER-ARRAY%",		IviCTypeFormatter.GetCppArray(param) );

			return result.ToString();

		}

		private string GetDefinedValues
		(
			IviCAttribute attr
		)
		{

			StringBuilder	result;

			result = new StringBuilder();
			
			// Only enum-typed attributes get a defined-values section; all other types yield an
			// empty string.
			if (attr.Type as IviCEnum != null)
			{

				result.Append( Template.IviCAttributeDefinedValues );
				result.Replace( "%ATTRIBUTE-DEFINED-VALUES-LIST%", this.GetDefinedValuesList((attr.Type as IviCEnum)) );

			}

			return result.ToString();

		}

		private string
		GetDefinedValuesList
		(
			IviCEnum e
		)
		{

			StringBuilder	result;

			result = new StringBuilder();

			// Members flagged Excluded are left out, and the rest keep the order of e.Members.
			foreach ( IviCEnumMember m in e.Members.Where(p => p.Excluded == false) )
			{
				result.Append( this.GetDefinedValue(m) );
			}

			return result.ToString();

		}

		private string
		GetDefinedValue
		(
			IviCEnumMember e
		)
		{

			StringBuilder	result;

			result = new StringBuilder( Template.IviCAttributeDefinedValue );
			result.Replace( "%VALUE-NAME%",			e.PrefixedName );
			// Each entry shows the member's prefixed name, its numeric value via ToString and its
			// HTML-escaped help summary.
			result.Replace( "%VALUE-MEMBER%",		e.Value.ToString() );
			result.Replace( "%VALUE-DESCRIPTION%",	StringUtility.TextToHtmlAttribute(e.HelpSummary) );

			return result.ToString();

		}
		#endregion Method(s)

	}

}

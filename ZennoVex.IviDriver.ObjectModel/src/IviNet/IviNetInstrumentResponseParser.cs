using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Linq;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
	using ZennoVex.IviDriver.ObjectModel.VisaNet;

	
	/// <summary>
	/// This class could have been called IviNetInstrumentResponseStringParser. It does the work of parsing
	/// a string that defines the parameter return values.
	/// </summary>
	public static class IviNetInstrumentResponseParser
	{
		/// <summary>
		/// These names must match the named groups in responseTagRE, which is built from them.
		/// </summary>
		private const string paramNameGroup = "paramName";
		private const string scanfGroup = "scanf";

		/// <summary>
		/// Parses an instrument response specifier string, and validates that the parameter   
		/// variables and formats referenced are appropriate for the data type given.
		/// </summary> 
		public static IviNetInstrumentResponseSpecifier ParseAndValidateResponse(string response, 
				IList<IviNetParameter> parameters, IviNetType valueType,
				ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat)
		{
			string message;

			// The validation message is discarded, so a null result gives no reason.
			return ParseAndValidateResponse(response, parameters, valueType, defaultIntegerFormat,
					defaultFloatFormat, out message);
		}


        public static IviNetInstrumentResponseSpecifier ParseAndValidateResponse(string response,
                IList<IviNetParameter> parameters, IviNetType valueType,
                ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat, out string message)
        {
            return ParseAndValidate(response, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, out message);
        }

		
		/// <summary>
		/// Parses an instrument response specifier string, and validates that the parameter   
		/// variables and formats referenced are appropriate for the data type given.
		/// </summary> 
		private static IviNetInstrumentResponseSpecifier ParseAndValidate(string response, 
				IList<IviNetParameter> parameters, IviNetType valueType,
				ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat,
                out string message)
		{
			message = string.Empty;
			IviNetInstrumentResponseSpecifier spec = new IviNetInstrumentResponseSpecifier();

			// Tags are added in the order they appear in the template, and the same name may
			// appear more than once. Text outside the ${...} tags is not recorded here.
			foreach (Match tagMatch in responseTagRE.Matches(response))
			{
				if (tagMatch.Groups[paramNameGroup].Success &&
						!AddTag(tagMatch, spec, parameters, valueType, defaultIntegerFormat, 
                        defaultFloatFormat, out message))
				{
					// The first bad tag ends parsing. The caller gets null and only that tag's
					// message, and tags added before it are dropped with the specifier.
					return null;
				}
			}

			return spec;
		}
		
		
		/// <summary>
		/// Parses a response string that returns return values, into an object that   
		/// describes the response string.
		/// </summary> 
		public static IviNetInstrumentResponseSpecifier ParseResponse(string response)
		{
			if (response == null)
			{
				throw new ArgumentNullException("response");
			}
			
			string message;
			
			// With null parameters no tag is validated and type stays null, so SetTagFormat only
			// checks that the scanf text parses. A tag with no scanf part keeps a null Format.
			return ParseAndValidate(response, null, null, null, null, out message);
		}

		
		/// <summary>
		/// Adds a response tag to the instrument response specifier.
		/// </summary> 
		private static bool AddTag(Match tagMatch, IviNetInstrumentResponseSpecifier instrumentResponse,         
				IList<IviNetParameter> parameters, IviNetType valueType,
				ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat,
                out string message)
		{
			message = string.Empty;
			
			IviNetInstrumentResponseParamTag tag =
				new IviNetInstrumentResponseParamTag { ParamName = tagMatch.Groups[paramNameGroup].Value, Match = tagMatch };

			IviNetType type = null;
			// Validation runs only when parameters is given, so the default-format step and its
			// type checks apply to ParseAndValidateResponse calls only.
			if (parameters != null && !ValidateTagParam(tag, parameters, valueType,
					defaultIntegerFormat, defaultFloatFormat, out type, out message))
			{
				return false;
			}
			
			// This runs after ValidateTagParam, so an explicit scanf format replaces the default
			// Format assigned there. Swapping the two steps would let defaults overwrite what the
			// template states.
			if (tagMatch.Groups[scanfGroup].Success && !SetTagFormat(tagMatch, tag, type, out message))
			{
				return false;
			}
			
			instrumentResponse.ParamTags.Add(tag);
			return true;
		}


		/// <summary>
		/// Determines if a response tag param is valid and populates its Format
		/// variable with a default value if not already set.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static bool ValidateTagParam(IviNetInstrumentResponseParamTag tag, IList<IviNetParameter> parameters,
				IviNetType valueType, ScanfNumericToken defaultIntegerFormat, ScanfNumericToken defaultFloatFormat,
				out IviNetType type, out string message)
		{
			type = null;
			message = string.Empty;

			// if param name is returnValue, then type is valueType
			if (tag.ParamName == "returnValue")
			{
				// A void method has no return value to fill, so a "returnValue" tag is rejected.
				if (valueType == IviNetPrimitiveType.Void)
				{
					message = string.Format(CultureInfo.CurrentCulture, Resources.E_VoidReturnValueDisallowed);
					return false;
				}

				type = valueType;
			}
			else
			{
				IviNetParameter param = parameters.FirstOrDefault(p => p.Name == tag.ParamName);
				if (param == null)
				{
					message = string.Format(CultureInfo.CurrentCulture,
							Resources.E_InvalidInstrumentResponseParameterName, tag.ParamName);
					return false;
				}
				
				// Only parameters that can carry a value back are accepted. Any direction other
				// than In passes.
				if (param.Direction == IviNetParameterDirection.In)
				{
					message = string.Format(CultureInfo.CurrentCulture,
							Resources.E_InvalidInstrumentResponseParameterDirection, tag.ParamName);
					return false;
				}
				
				type = param.Type;
				// A pointer or by-ref parameter is judged by the type it points to, so "ref int"
				// is treated as int.
				if (type.IsPointer || type.IsByRef)
				{
					type = type.ElementType;
				}
			}
			
			if (type.IsGenericParameter || type.IsGenericType)
			{
				message = string.Format(CultureInfo.CurrentCulture,  Resources.E_GenericTypeNotSupported, type.Name);
				return false;
			} 
			
			IviNetType baseType = type;
			if (type.IsArray)
			{
				// Only one-dimensional arrays are accepted. Multi-dimensional arrays are reported
				// with the same message as generic types.
				if (type.ArrayRank > 1)
				{
					message = string.Format(CultureInfo.CurrentCulture,  Resources.E_GenericTypeNotSupported, type.Name);
					return false;
				}
				
				baseType = type.ElementType;
			}
			
			// Enums, strings and booleans are read as text and converted afterwards. An array gets
			// a list token, and a single value reads up to the next white space.
			if (baseType is IviNetEnum || baseType == IviNetPrimitiveType.String || 
					baseType == IviNetPrimitiveType.Boolean)
			{
				if (type.IsArray)
				{
					tag.Format = new ScanfStringListToken((Match)null);
				}
				else
				{
					tag.Format = new ScanfStringNoWhiteSpaceToken((Match)null);
				}
				
				return true;
			}
			
			switch (baseType.NamespaceQualifiedName)
			{
				case "System.SByte":
				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
				case "System.Byte":
				case "System.UInt16":
				case "System.UInt32":
				case "System.UInt64":
					if (type.IsArray)
					{
						// The integer default is copied into a list token with its IEEE 488
						// format, size modifier, type code and width. This default must be
						// non-null whenever an integer array tag is validated.
						ScanfNumericToken numToken = defaultIntegerFormat;
						tag.Format = new ScanfNumericListToken(null)
							{ Ieee488Format = numToken.Ieee488Format, SizeModifier = numToken.SizeModifier,
							TypeCode = numToken.TypeCode, Width = numToken.Width };
					}
					else
					{
						// Scalars share the caller's default token instance rather than a copy.
						tag.Format = defaultIntegerFormat;
					}

					break;
				
				case "System.Single":
				case "System.Double":
					if (type.IsArray)
					{
						// The float default is copied into a list token in the same way as the
						// integer default.
						ScanfNumericToken numToken = defaultFloatFormat;
						tag.Format = new ScanfNumericListToken(null)
							{ Ieee488Format = numToken.Ieee488Format, SizeModifier = numToken.SizeModifier,
							TypeCode = numToken.TypeCode, Width = numToken.Width };
					}
					else
					{
						tag.Format = defaultFloatFormat;
					}
					
					break;
				
				// Types such as Decimal or Char, and structs, have no default format and are
				// rejected.
				default:
					message = string.Format(CultureInfo.CurrentCulture,  Resources.E_GenericTypeNotSupported, type.Name);
					return false;
			}
			
			return true;
		}


		/// <summary>
		/// Sets the format member of a response tag, based on the format string stored in 
		/// the tag, ensuring that the format string is valid.
		/// </summary>
        private static bool SetTagFormat(Match tagMatch, IviNetInstrumentResponseParamTag tag, IviNetType type, 
            out string message)
		{
			message = string.Empty;
            // Surrounding spaces and colons are stripped before scanning, so "${x| %d}" and
            // "${x|:%d}" both parse as "%d".
            string scanfFormatString = tagMatch.Groups[scanfGroup].Value.Trim(new[] { ' ', ':' });
            ScanfToken scanfToken = ScanfParser.ParseSpecifier(scanfFormatString);
			
			if (scanfToken == null)
			{
				message = string.Format(CultureInfo.CurrentCulture,  Resources.E_ScanfStringInvalid, scanfFormatString);
				return false;
			}
			
			if (type != null)
			{
				bool isValidScanfFormat = ValidateTagFormat(scanfToken, type);
				if (!isValidScanfFormat)
				{
					message = string.Format(CultureInfo.CurrentCulture,  Resources.E_ScanfStringIncompatibleWithParameterType,
							scanfFormatString, tag.ParamName);
					return false;
				}
			}
			
			tag.Format = scanfToken;
			return true;
		}


		/// <summary>
		/// Checks to make sure that a scanf format string and the type it is attached to
		/// are compatible.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private static bool ValidateTagFormat(ScanfToken scanfToken, IviNetType type)
		{
			IviNetType valueType = type;
			if (type.IsArray)
			{
				valueType = type.ElementType;
			}
			
			if (valueType is IviNetEnum || valueType == IviNetPrimitiveType.String ||
					valueType == IviNetPrimitiveType.Boolean)
			{
				if (type.IsArray)
				{
					return scanfToken is ScanfStringListToken;
				}
				else
				{
					// A single text value accepts a string or character token, but never a list
					// token.
					return (scanfToken is ScanfStringToken || scanfToken is ScanfCharacterToken) &&
							!(scanfToken is ScanfStringListToken);
				}
			}
				
			switch (valueType.NamespaceQualifiedName)
			{
				case "System.SByte":
				case "System.Int16":
				case "System.Int32":
				case "System.Int64":
				case "System.Byte":
				case "System.UInt16":
				case "System.UInt32":
				case "System.UInt64":
					if (type.IsArray)
					{
						// Integer arrays also accept raw binary. Float arrays below accept only a
						// list or a binary block.
						return scanfToken is ScanfNumericListToken || scanfToken is ScanfBinaryBlockToken
								|| scanfToken is ScanfRawBinaryToken;
					}
					else
					{
						// A scalar must use a single numeric token, so a list format is refused.
						return scanfToken is ScanfNumericToken && !(scanfToken is ScanfNumericListToken);
					}
				
				case "System.Single":
				case "System.Double":
					if (type.IsArray)
					{
						return scanfToken is ScanfNumericListToken || scanfToken is ScanfBinaryBlockToken;
					}
					else
					{
						return scanfToken is ScanfNumericToken && !(scanfToken is ScanfNumericListToken);
					}
				
				default:
					// Any other element type matches no format.
					return false;
			}
		}
	

#pragma warning disable 1584
#pragma warning disable 1658
		/// <summary>
		/// Regular expression for a response tag, of the form:
		/// ${ParamName|Scanf}
		///
		/// Groups:
		///   ParamName -- parameter name that refers to the instrument driver signature parameter
		///   scanf -- value returned as a string that can be scanf'ed into the parameter value
		///
		/// Example: ${paramName|%d}, ${paramName|%s,, %s,}
		/// </summary>
		private static readonly Regex responseTagRE = new Regex(
		@"\${ 
			(?<" + paramNameGroup + @">
					[A-Za-z]+
					[0-9A-Za-z_]*
			)
			(?:
					\|
					(?<" + scanfGroup  + @">
							[^$}]+
					)
			)?
		}", RegexOptions.IgnorePatternWhitespace);
        #pragma warning restore 1584
        #pragma warning restore 1658
	}
}

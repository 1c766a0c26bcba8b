using System;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// VISA command parser implementation that understands IVI.NET instrument-specific data types.
	/// </summary>
	/// <remarks>This is a Facade for the InstrumentCommandParser type, bound to IVI.NET.</remarks>
	public class IviNetInstrumentCommandParser :
		InstrumentCommandParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag,
			IviNetParameter, IviNetType>
	{
		/// <summary>
		/// Determines whether a type is a supported type.
		/// </summary>
		/// <param name="type">The IVI.NET type to examine.</param>
		/// <returns>true if the type is supported; false otherwise.</returns>
		/// <remarks>
		/// The following conditions result in unsupported types:
		/// 
		/// <list type="bullet">
		/// <item><description>Generic parameters</description></item>
		/// <item><description>Generic types</description></item>
		/// <item><description>Multidimensional arrays</description></item>
		/// <item><description>Pointers</description></item>
		/// </list>
		/// </remarks>
		public static bool IsTypeSupported(IviNetType type)
		{
			// Generic types, generic parameters, and pointers are not supported.
			if(type.IsGenericParameter || type.IsGenericType || type.IsPointer)
				return false;

			// Only one level of by-ref is stripped; the same generic and pointer checks are then
			// repeated on the referenced type, so a by-ref to a generic or pointer type is
			// rejected too.
			IviNetType baseType = type.IsByRef ? type.ElementType : type;

			// Generic types, generic parameters, and pointers are not supported.
			if(baseType.IsGenericParameter || baseType.IsGenericType || baseType.IsPointer)
				return false;

			// Multidimensional arrays are not supported.
			if(baseType.ArrayRank > 1)
				return false;

			// Enumerations, strings and booleans are supported.
			IviNetType nonArrayType = baseType.IsArray ? baseType.ElementType : baseType;
			// Enums, strings and booleans are accepted here whether they stand alone or as
			// one-dimensional array elements; the rank check above has already run.
			if(nonArrayType is IviNetEnum || nonArrayType == IviNetPrimitiveType.String ||
				nonArrayType == IviNetPrimitiveType.Boolean)
			{
				return true;
			}
			else
			{
				// Numeric types are matched by namespace-qualified name rather than by reference,
				// so every primitive named below is supported, as a scalar or as a one-dimensional
				// array.
				string typeName = nonArrayType.NamespaceQualifiedName;
				switch(typeName)
				{
					case "System.Byte":
					case "System.SByte":
					case "System.Int16":
					case "System.UInt16":
					case "System.Int32":
					case "System.UInt32":
					case "System.Int64":
					case "System.UInt64":
					case "System.Single":
					case "System.Double":
					case "System.TimeSpan":
						return true;
				}

				// PrecisionTimeSpan is no primitive, so it is matched through the simulatable type
				// name.
				if(typeName == IviNetSimulatableTypeNames.PrecisionTimeSpan)
					return true;
			}
			// Anything else is unsupported, for example System.Decimal, System.Char or a class
			// type.
			return false;
		}

		/// <summary>
		/// Determines whether a format specifier is a valid specifier for a specified type.
		/// </summary>
		/// <param name="token">A format token containing a format specifier to check.</param>
		/// <param name="type">An IVI.NET type to check against.</param>
		/// <returns>true if format specifier is valid for the type; false otherwise.</returns>
		public static bool IsFormatSpecifierValidForType(PrintfToken token, IviNetType type)
		{
			// by-ref types just have the ref part removed
			if(type.IsByRef)
				type = type.ElementType;

			// Unlike IsTypeSupported, this uses HasElementType and does not check ArrayRank, so
			// callers are expected to have rejected unsupported types with IsTypeSupported first.
			IviNetType nonArrayType = type.HasElementType ? type.ElementType : type;

			// the following types support %s, %s[], and %c
			if(nonArrayType is IviNetEnum || nonArrayType == IviNetPrimitiveType.String ||
				nonArrayType == IviNetPrimitiveType.Boolean || nonArrayType == IviNetPrimitiveType.TimeSpan ||
				nonArrayType.NamespaceQualifiedName == IviNetSimulatableTypeNames.PrecisionTimeSpan)
			{
				// An array of a text-like type may only be formatted as a string list (%s[]).
				if(type.IsArray)
				{
					return (token is PrintfStringListToken);
				}
				else
				{
					// The list token is excluded explicitly because the checks imply it may also
					// match the PrintfStringToken test; without the exclusion a scalar would
					// accept %s[].
					return ((token is PrintfStringToken || token is PrintfCharacterToken) &&
						!(token is PrintfStringListToken));
				}
			}

			switch(nonArrayType.NamespaceQualifiedName)
			{
				case "System.Byte":
				case "System.SByte":
				case "System.Int16":
				case "System.UInt16":
				case "System.Int32":
				case "System.UInt32":
				case "System.Int64":
				case "System.UInt64":
					// Integer arrays may be sent as a numeric list, as a binary block or as raw
					// binary.
					if(type.IsArray)
					{
						return (token is PrintfNumericListToken ||
							token is PrintfBinaryBlockToken || token is PrintfRawBinaryToken);
					}
					else
					{
						// A scalar integer needs a single numeric token; the list token is
						// excluded because the checks imply it may also be a PrintfNumericToken.
						if(token is PrintfNumericToken)
							return !(token is PrintfNumericListToken);
						else
							return false;
					}

				// Floating-point arrays accept a numeric list or a binary block, but never raw
				// binary, unlike the integer types.
				case "System.Single":
				case "System.Double":
					if(type.IsArray)
					{
						return (token is PrintfNumericListToken || token is PrintfBinaryBlockToken);
					}
					else
					{
						if(token is PrintfNumericToken)
							return !(token is PrintfNumericListToken);
						else
							return false;
					}
			}

			// A type outside every list above has no valid format specifier.
			return false;
		}
	}
}


namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// Provides the parser for instrument query responses.
	/// </summary>
	public class IviNetInstrumentResponseParser : InstrumentResponseParser<IviNetInstrumentResponseSpecifier,
		IviNetInstrumentResponseParamTag, IviNetParameter, IviNetType>
	{
		/// <summary>
		/// Determines whether the specified type can convert between a 
		/// scanf format string and a .NET type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>
		/// <see langword="true"/> if <paramref name="type"/> is supported by the
		/// appropriate type converter; otherwise, <see langword="false"/>.
		/// </returns>
		public new static bool IsTypeSupported(IviNetType type)
		{
			// Supported types are defined by the command parser, so both parsers accept the same
			// set of types.
			return IviNetInstrumentCommandParser.IsTypeSupported(type);
		}

		/// <summary>
		/// Determines whether the specified scanf token is a valid scanf token
		/// for the specified CLR type.
		/// </summary>
		/// <param name="token">The scanf token.</param>
		/// <param name="type">The type.</param>
		/// <returns>
		/// <see langword="true"/> if <paramref name="token"/> is a valid scanf token
		/// for <paramref name="type"/>: otherwise, <see langword="false"/>.
		/// </returns>
		public static new bool IsFormatSpecifierValidForType(ZennoVex.Nimbus.VisaNet.ScanfToken token, IviNetType type)
		{
			// By-ref is removed first, so a ref array is still seen as an array below.
			if (type.IsByRef)
			{
				type = type.ElementType;
			}
			// For an array, the token is checked against its element type and IsArray then chooses
			// between list and single tokens.
			IviNetType elementType = type.HasElementType ? type.ElementType : type;

			if (elementType is IviNetEnum 
				|| elementType == IviNetPrimitiveType.String
				|| elementType == IviNetPrimitiveType.Boolean
				|| elementType == IviNetPrimitiveType.TimeSpan
				|| elementType.NamespaceQualifiedName == "InstrNet::DateTime")
			{
				if (type.IsArray)
				{
					// Text-like arrays accept only a string list token.
					return token is ZennoVex.Nimbus.VisaNet.ScanfStringListToken;
				}
				else
				{
					return (token is ZennoVex.Nimbus.VisaNet.ScanfStringToken
						|| token is ZennoVex.Nimbus.VisaNet.ScanfCharacterToken)
						&& !(token is ZennoVex.Nimbus.VisaNet.ScanfStringListToken);
				}
			}
			else if (elementType == IviNetPrimitiveType.Int32
			|| elementType == IviNetPrimitiveType.SByte
			|| elementType == IviNetPrimitiveType.Int16
			|| elementType == IviNetPrimitiveType.Int64
			|| elementType == IviNetPrimitiveType.Double
			|| elementType == IviNetPrimitiveType.Single
			|| elementType.NamespaceQualifiedName == "InstrNet::Visa::Status"
			|| elementType.NamespaceQualifiedName == "InstrNet::Visa::Event"
			|| elementType.NamespaceQualifiedName == "InstrNet::Visa::ByteOrder")
			{
				if (type.IsArray)
				{
					// Signed and floating-point arrays also accept binary block and raw binary
					// data.
					return (token is ZennoVex.Nimbus.VisaNet.ScanfNumericListToken
						|| token is ZennoVex.Nimbus.VisaNet.ScanfBinaryBlockToken
						|| token is ZennoVex.Nimbus.VisaNet.ScanfRawBinaryToken);
				}
				else
				{
					if (token is ZennoVex.Nimbus.VisaNet.ScanfNumericToken)
					{
						// A numeric list token is rejected for a scalar, as for strings.
						return !(token is ZennoVex.Nimbus.VisaNet.ScanfNumericListToken);
					}
				}
			}
			else if (elementType == IviNetPrimitiveType.UInt32
			|| elementType == IviNetPrimitiveType.Byte
			|| elementType == IviNetPrimitiveType.UInt16
			|| elementType == IviNetPrimitiveType.UInt64)
			{
				if (type.IsArray)
				{
					// Unsigned arrays allow binary blocks but not raw binary, unlike the signed
					// types.
					return (token is ZennoVex.Nimbus.VisaNet.ScanfNumericListToken
						|| token is ZennoVex.Nimbus.VisaNet.ScanfBinaryBlockToken);
				}
				else
				{
					if (token is ZennoVex.Nimbus.VisaNet.ScanfNumericToken)
					{
						return !(token is ZennoVex.Nimbus.VisaNet.ScanfNumericListToken);
					}
				}
			}

			// Unlisted types, and scalars given a non-numeric token, are rejected.
			return false;
		}
	}
}

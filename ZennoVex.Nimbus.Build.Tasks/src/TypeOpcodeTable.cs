/*
 * Maps the ten mscorlib numeric types (signed and unsigned 8- to 64-bit integers, float and
 * double) to opcode sets for loading their constants, storing array elements and comparing values.
 * The constructor resolves each type through the driver context's MsCorLib and fills both
 * NumericTypes and OpcodeMap; nothing is cached across instances. GetOpcodeSet looks a type up in
 * the dictionary and yields null for anything unlisted, while ContainsType scans NumericTypes
 * comparing InternedKey values. The static FindOpcodeSet and HasType build a fresh table on every
 * call before asking it.
 */
using Microsoft.Cci;
using System;
using System.Collections.Generic;

internal class TypeOpcodeTable
{
	/// <summary>
	/// Keyed by the resolved type objects, so lookups use the dictionary's default equality for
	/// ITypeDefinition rather than InternedKey.
	/// </summary>
	protected internal Dictionary<ITypeDefinition, ConversionOpcodeSet> OpcodeMap { get; set; }

	/// <summary>
	/// Holds the same ten types as the OpcodeMap keys; ContainsType reads only this list.
	/// </summary>
	internal List<ITypeDefinition> NumericTypes { get; private set; }

	internal TypeOpcodeTable(IDriverContext codeGeneratorHost)
	{
		this.NumericTypes = new List<ITypeDefinition>()
		{
			codeGeneratorHost.MsCorLib.SystemInt8.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemUInt8.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemInt16.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemUInt16.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemInt32.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemUInt32.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemInt64.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemUInt64.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemFloat32.ResolvedType, 
			codeGeneratorHost.MsCorLib.SystemFloat64.ResolvedType
		};
		this.OpcodeMap = new Dictionary<ITypeDefinition, ConversionOpcodeSet>();
		// The float and double converters have no range check. The float cast turns a double
		// beyond float range into infinity, and NaN passes through, so neither converter returns
		// null.
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemFloat32.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_R4,
			StoreOpcode = OperationCode.Stelem_R4,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => (float)valueRaw
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemFloat64.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_R8,
			StoreOpcode = OperationCode.Stelem_R8,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => valueRaw
		});
		// Int8 and UInt8 share Stelem_I1 because CIL has a single one-byte array store; the I2, I4
		// and I8 stores are shared the same way below. All types of 32 bits or fewer load with
		// Ldc_I4 because that opcode takes a 32-bit operand.
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemInt8.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I1,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				// The variable is declared outside the try so the catch can return null instead.
				// The converted value is widened to int so it fits the Ldc_I4 operand.
				int result;
				try
				{
					checked
					{
						// A checked cast from double to sbyte truncates toward zero and throws for
						// NaN or for results outside -128..127. For example, 3.9 gives 3, while
						// 200.0 throws and the converter returns null.
						result = (sbyte)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemUInt8.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I1,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				int result;
				try
				{
					checked
					{
						// The range is 0..255, so 200.0 gives 200, while -1.0 or 256.0 makes the
						// converter return null.
						result = (byte)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemInt16.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I2,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				int result;
				try
				{
					checked
					{
						// The range is -32768..32767, so 40000.0 returns null here but passes the
						// UInt16 converter below.
						result = (short)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemInt32.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I4,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				int result;
				try
				{
					checked
					{
						// Int32 needs no widening; 2147483648.0 is one past int.MaxValue and
						// returns null.
						result = (int)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemInt64.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I8,
			StoreOpcode = OperationCode.Stelem_I8,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				// Int64 results stay long, which matches the 64-bit operand of Ldc_I8.
				long result;
				try
				{
					checked
					{
						result = (long)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemUInt16.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I2,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				int result;
				try
				{
					checked
					{
						// The range is 0..65535; the ushort is widened to int with no change of
						// value.
						result = (ushort)valueRaw;
					}
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemUInt32.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I4,
			StoreOpcode = OperationCode.Stelem_I4,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				int result;
				try
				{
					// The value is range-checked as uint, then its bits are reinterpreted as int
					// so it fits the signed Ldc_I4 operand. For example, 4294967295.0 becomes -1,
					// while -1.0 or 4294967296.0 returns null.
					result = unchecked((int)checked((uint)valueRaw));
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
		this.OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemUInt64.ResolvedType, new ConversionOpcodeSet()
		{
			LoadOpcode = OperationCode.Ldc_I8,
			StoreOpcode = OperationCode.Stelem_I8,
			BranchLessThan = OperationCode.Blt,
			BranchLessEqual = OperationCode.Ble,
			BranchLessThanUn = OperationCode.Blt_Un,
			BranchLessEqualUn = OperationCode.Ble_Un,
			BranchGreaterThan = OperationCode.Bgt,
			BranchGreaterEqual = OperationCode.Bge,
			BranchGreaterThanUn = OperationCode.Bgt_Un,
			BranchGreaterEqualUn = OperationCode.Bge_Un,
			Converter = (double valueRaw) => {
				long result;
				try
				{
					// The same reinterpretation happens at 64 bits: 9223372036854775808.0 (2^63)
					// passes the ulong check and becomes long.MinValue for Ldc_I8.
					result = unchecked((long)checked((ulong)valueRaw));
				}
				catch
				{
					return null;
				}
				return result;
			}
		});
	}

	/// <summary>
	/// Returns null for any type outside the ten keys added in the constructor, so callers must
	/// check the result before reading opcodes from it.
	/// </summary>
	internal ConversionOpcodeSet GetOpcodeSet(ITypeDefinition elementType)
	{
		if (this.OpcodeMap.ContainsKey(elementType))
		{
			return this.OpcodeMap[elementType];
		}
		return null;
	}

	internal bool ContainsType(ITypeDefinition elementType)
	{
		// Compares by InternedKey rather than by the dictionary equality GetOpcodeSet relies on,
		// and stops at the first match among the ten entries.
		uint internedKey = elementType.InternedKey;
		using (IEnumerator<ITypeDefinition> enumerator = this.NumericTypes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ITypeDefinition current = enumerator.Current;
				if (internedKey == current.InternedKey)
				{
					return true;
				}
			}
		}
		return false;
	}

	internal static ConversionOpcodeSet FindOpcodeSet(IDriverContext codeGeneratorHost, ITypeDefinition arrayElementType)
	{
		// Each call builds a new table, resolving all ten types again and adding all ten opcode
		// sets, so repeated calls repeat that work.
		TypeOpcodeTable builderElementTypeInfos = new TypeOpcodeTable(codeGeneratorHost);
		return builderElementTypeInfos.GetOpcodeSet(arrayElementType);
	}

	internal static bool HasType(IDriverContext codeGeneratorHost, ITypeDefinition arrayElementType)
	{
		// This also builds a fresh table just to run the InternedKey scan; the opcode sets it
		// creates are never read.
		TypeOpcodeTable builderElementTypeInfos = new TypeOpcodeTable(codeGeneratorHost);
		return builderElementTypeInfos.ContainsType(arrayElementType);
	}
}

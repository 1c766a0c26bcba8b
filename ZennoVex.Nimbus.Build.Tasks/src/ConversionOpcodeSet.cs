/*
 * Groups, for one numeric element type, the IL opcodes to load a constant, store an array element
 * and compare-and-branch, plus a converter from double to that type's constant.
 */
using Microsoft.Cci;
using System;

internal class ConversionOpcodeSet
{
	internal OperationCode LoadOpcode { get; set; }

	internal OperationCode StoreOpcode { get; set; }

	internal OperationCode BranchLessThan { get; set; }

	internal OperationCode BranchLessEqual { get; set; }

	internal OperationCode BranchLessThanUn { get; set; }

	internal OperationCode BranchLessEqualUn { get; set; }

	internal OperationCode BranchGreaterThan { get; set; }

	internal OperationCode BranchGreaterEqual { get; set; }

	internal OperationCode BranchGreaterThanUn { get; set; }

	internal OperationCode BranchGreaterEqualUn { get; set; }

	/// <summary>
	/// The integer converters in TypeOpcodeTable return null when the double falls outside the
	/// type's range.
	/// </summary>
	internal DoubleToObjectConverter Converter { get; set; }
}

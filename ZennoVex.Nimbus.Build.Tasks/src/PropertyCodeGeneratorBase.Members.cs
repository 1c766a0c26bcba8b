using Microsoft.Cci;

/// <summary>
/// The other names under which the setter generators reach the members of
/// <see cref="PropertyCodeGeneratorBase"/>.
/// </summary>
internal abstract partial class PropertyCodeGeneratorBase
{
	/// <summary>The opcode sets by property type.</summary>
	protected TypeOpcodeTable ConversionOpcodes
	{
		get { return OpcodeTable; }
	}

	/// <summary>The comparison of two doubles.</summary>
	protected IMethodDefinition DoubleComparer
	{
		get { return CompareMethod; }
	}

	/// <summary>The factory of the out-of-range exception (string, string, double, double, bool, bool).</summary>
	protected IMethodDefinition UnsupportedValidationMethodRange
	{
		get { return OutOfRangeExceptionMethod; }
	}

	/// <summary>
	/// Not joined: the getter called on the driver before the coerce and check calls belongs to a
	/// type named only by a hidden contract name, so it stays unknown (null).
	/// </summary>
	protected IMethodReference ContextValueGetter
	{
		get { return null; }
	}
}

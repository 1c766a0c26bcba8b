using Microsoft.Cci;

/// <summary>
/// The other names under which the generators reach the members of <see cref="CodeModifierBase"/>.
/// </summary>
internal abstract partial class CodeModifierBase
{
	/// <summary>The driver context, as the generators name it.</summary>
	protected IDriverContext Base
	{
		get { return CodeGeneratorHost; }
	}

	protected IDriverContext DriverContext
	{
		get { return CodeGeneratorHost; }
	}

	protected IDriverContext CodeGenerator
	{
		get { return CodeGeneratorHost; }
	}

	protected IDriverContext Host
	{
		get { return CodeGeneratorHost; }
	}

	/// <summary>
	/// The parameterless core-library method resolved in the constructor; the injected code calls it
	/// with nothing on the stack.
	/// </summary>
	protected IMethodDefinition CurrentMethodReference
	{
		get { return SyncLockInstrument_TypeDef_Dispose_Method; }
	}

	/// <summary>
	/// Not joined: the parameter type of the lock overload is named only by a hidden contract
	/// name, so it stays unknown (null) and only the parameterless overload can be found.
	/// </summary>
	protected ITypeReference LockParameterType
	{
		get { return null; }
	}
}

/*
 * Base for build-time code modifiers that rewrite instance method bodies in a CCI mutable code
 * model. Modify drops members marked to be skipped, as well as abstract, static and constructor
 * methods, then hands the rest to the subclass's GenerateCode. Subclasses use GetBody to collect a
 * body's Ret operations, InsertCodeAfter to turn one of them into a Nop followed by new code and a
 * fresh Ret, and ResolveDriverType to choose the instrumentation type a declaring type needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal abstract partial class CodeModifierBase
{
	private readonly TaskLoggingHelper _log;

	internal CodeModifierBase(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
	{
		CodeGeneratorHost = codeGeneratorHost;

		_log = log;

		// Both lookups run here, so each modifier instance resolves this core library type and its
		// parameterless method once, and subclasses only read the properties.
		SyncLockInstrument_TypeDef = CodeGeneratorHost.MsCorLib.ResolveTypeReference(new[]
			{
				ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
				ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓎᓏᓕᓎᓌᓝᓒᓘᓗ"),
				ShiftedTextInterner.ShiftCharsAndIntern("ᒶᓎᓝᓑᓘᓍᒫᓊᓜᓎ")
			}).ResolvedType;
		SyncLockInstrument_TypeDef_Dispose_Method = TypeHelper.GetMethod(
			SyncLockInstrument_TypeDef,
			CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒬᓞᓛᓛᓎᓗᓝᒶᓎᓝᓑᓘᓍ")),
			new ITypeReference[0]);
	}

	protected IDriverContext CodeGeneratorHost { get; private set; }
	protected ITypeDefinition SyncLockInstrument_TypeDef { get; private set; }
	protected IMethodDefinition SyncLockInstrument_TypeDef_Dispose_Method { get; private set; }

	protected TaskLoggingHelper Log
	{
		get { return _log; }
	}

	internal void Modify(
		MethodBody methodBody,
		List<IOperation> operations,
		IMethodDefinition method,
		ITypeDefinitionMember memberDef
	)
	{
		if (IsIgnoredMethod(method, memberDef))
		{
			return;
		}

		if (method.IsAbstract || method.IsStatic || method.IsConstructor || method.IsStaticConstructor)
		{
			return;
		}

		GenerateCode(methodBody, operations, method, memberDef);
	}

	private bool IsIgnoredMethod(IMethodDefinition methodDef, ITypeDefinitionMember memberDef)
	{
		try
		{
			var customAttributes = memberDef.Attributes.WhereAttributeType(
				CodeGeneratorHost.CciDriverTypes.NoSyncInstrumentsCodeGenerationCustomAttribute);
			// A member without the attribute at all is not ignored; it is skipped only when
			// the attribute is present and an instance of it has its flag set.
			if (!customAttributes.Any())
			{
				return false;
			}

			foreach (var customAttribute in customAttributes)
			{
				var noCodeGenAttribute = new FlagAttributeView(customAttribute);
				if (noCodeGenAttribute.Flag)
				{
					return true;
				}
			}
		}
		catch (Exception exception)
		{
			// Any failure while reading the attributes is logged as a warning instead of stopping
			// the build, and the member is then treated as ignored.
			Log.LogWarningFromException(exception);
			return true;
		}

		return false;
	}

	protected ITypeDefinition ResolveDriverType(ITypeDefinition type)
	{
		// The from-base driver is chosen when the type has an instrumented field from its base and
		// none of its own interfaces matches the instrumentation type by interned key. Otherwise a
		// type with its own instrumented field gets the plain driver, and null means neither
		// applies.
		if (type.Interfaces.FirstOrDefault(IsInterfaceImplementingFromBase) == null && CodeGeneratorHost.CciDriverTypes.TypeHasSyncInstrumentedFieldFromBase(type))
		{
			return CodeGeneratorHost.CciDriverTypes.AsyncLockFromBaseInstrumentation;
		}

		if (CodeGeneratorHost.CciDriverTypes.TypeHasSyncInstrumentedField(type))
		{
			return CodeGeneratorHost.CciDriverTypes.AsyncLockInstrumentation;
		}

		return null;
	}

	protected List<IOperation> GetBody(List<IOperation> operations)
	{
		if (operations.Count == 0)
		{
			return new List<IOperation>();
		}

		return GetRangeBetween(
			operations,
			operations[0],
			operations[operations.Count - 1]);
	}

	protected List<IOperation> GetRangeBetween(List<IOperation> operations, IOperation firstInstruction, IOperation lastInstruction)
	{
		if (operations.Count == 0)
		{
			return new List<IOperation>();
		}

		var indexOfFirstInstruction = operations.IndexOf(firstInstruction);
		var indexOfLastInstruction = operations.IndexOf(lastInstruction);
		// Only Ret operations whose list position lies between the two bounds are kept, sorted by
		// offset. For example, the list ldarg, ret, nop, ret with bounds at positions 0 and 3
		// yields both rets, while a missing last bound gives index -1 and an empty result.
		return operations.Where(x => operations.IndexOf(x) >= indexOfFirstInstruction &&
									 operations.IndexOf(x) <= indexOfLastInstruction &&
									 x.OperationCode == OperationCode.Ret)
			.OrderBy(x => x.Offset)
			.ToList();
	}

	/// <summary>
	/// The given operation is overwritten in place with a Nop that keeps its offset and location.
	/// The new operations and a closing Ret are then inserted directly after it.
	/// </summary>
	protected void InsertCodeAfter(
		List<IOperation> operations,
		IOperation instruction,
		List<Operation> mutableOperations)
	{
		// converting it to nop
		((Operation)instruction).Copy(new Operation
		{
			OperationCode = OperationCode.Nop,
			Offset = instruction.Offset,
			Location = instruction.Location
		}, null);

		// inserting the instructions after the nop
		operations.InsertRange(operations.IndexOf(instruction) + 1, mutableOperations.Concat(
			new[]
			{
				new Operation
				{
					OperationCode = OperationCode.Ret,
					Location = SourceDummy.PrimarySourceLocation
				}
			}));
	}

	protected abstract void GenerateCode(
		MethodBody methodBody,
		List<IOperation> operations,
		IMethodDefinition method,
		ITypeDefinitionMember memberDef
		);

	private bool IsInterfaceImplementingFromBase(ITypeReference type)
	{
		return type.ResolvedType.InternedKey == CodeGeneratorHost.CciDriverTypes.AsyncLockInstrumentation.InternedKey;
	}
}

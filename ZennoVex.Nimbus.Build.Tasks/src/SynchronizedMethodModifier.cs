/*
 * Decides whether an instance method that carries the method-call attribute gets instrumented,
 * reading the same options as the event and property modifiers. The constructor finds a named type
 * in a referenced unit of the driver assembly and two overloads of one method name on it, one with
 * no argument and one taking LockParameterType. A method that implements or overrides either
 * overload keeps its other options but never gets the lock.
 */
using System;
using System.Linq;

using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class SynchronizedMethodModifier : InstrumentationCodeGenerator
{
	private IMethodDefinition DriverMethodWithoutArgument { get; set; }
	private IMethodDefinition DriverMethodWithArgument { get; set; }

	protected internal SynchronizedMethodModifier(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
		: base(codeGeneratorHost, log)
	{
		var unitReference = CodeGeneratorHost.CciDriverAssembly.UnitReferences.FirstOrDefault(
			x => x.Name == CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓟᓒᒗᒭᓛᓒᓟᓎᓛ"))
		);

		var type = UnitHelper.FindType(
			CodeGeneratorHost.MetadataHost.NameTable,
			unitReference.ResolvedUnit,
			CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓟᓒᒗᒭᓛᓒᓟᓎᓛᒗᒲᒲᓟᓒᒭᓛᓒᓟᓎᓛᒾᓝᓒᓕᓒᓝᓢ")).Value);

		var methodName = CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒵᓘᓌᓔ"));

		DriverMethodWithoutArgument = TypeHelper.GetMethod(
			type,
			methodName,
			new ITypeReference[0]);

		// If either overload is not found, its property stays null, and ImplementsDriverMethod
		// then returns false for every method.
		DriverMethodWithArgument = TypeHelper.GetMethod(
			type,
			methodName,
			new ITypeReference[]
			{
				LockParameterType
			});
	}

	protected override bool ShouldModify(
		IMethodDefinition methodDef,
		ITypeDefinitionMember memberDef,
		out bool useLock,
		out double lockTimeout,
		out bool performObjectDisposedCheck,
		out bool pollInstrumentErrors)
	{
		useLock = performObjectDisposedCheck = pollInstrumentErrors = false;
		lockTimeout = 0;

		if (methodDef.IsStatic || !(memberDef is MethodDefinition))
		{
			return false;
		}

		var customAttribute = methodDef.Attributes.WhereAttributeType(
			CodeGeneratorHost.CciDriverTypes.SyncInstrumentsMethodCallCustomAttribute).FirstOrDefault();

		if (customAttribute == null)
		{
			return false;
		}

		var methodLockAttribute = new ObsoleteAttributeView(customAttribute);

		if (customAttribute != null)
		{
			useLock = methodLockAttribute.IsAllowed;
			performObjectDisposedCheck = !methodLockAttribute.Inherited;
			lockTimeout = Convert.ToDouble(methodLockAttribute.Timeout);
			pollInstrumentErrors = !methodLockAttribute.Debuggable;
		}

		// Locking is turned off for methods that implement the driver's own method, but the
		// disposed check and error polling still count toward the result. For example, allowed
		// plus Debuggable false gives useLock false yet still returns true.
		if (useLock && ImplementsDriverMethod(methodDef))
		{
			useLock = false;
		}

		return useLock |
			   performObjectDisposedCheck |
			   pollInstrumentErrors;
	}

	private bool ImplementsDriverMethod(IMethodDefinition methodDef)
	{
		if (DriverMethodWithoutArgument == null || DriverMethodWithArgument == null)
		{
			return false;
		}

		return methodDef.ImplicitlyImplements(DriverMethodWithArgument) ||
			   methodDef.ExplicitlyOverrides(DriverMethodWithArgument) ||
			   methodDef.ExplicitlyOverrides(DriverMethodWithoutArgument) ||
			   methodDef.ImplicitlyImplements(DriverMethodWithoutArgument);
	}
}

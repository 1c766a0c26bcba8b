/*
 * Decides whether an instance event that carries the event-sink attribute gets instrumented, and
 * with which options; the shared base class does the code generation.
 */
using System;
using System.Linq;

using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class SynchronizedEventModifier : InstrumentationCodeGenerator
{
	protected internal SynchronizedEventModifier(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
		: base(codeGeneratorHost, log)
	{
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

		if (methodDef.IsStatic || !(memberDef is EventDefinition))
		{
			return false;
		}

		var customAttribute =
			((EventDefinition)memberDef).Attributes.WhereAttributeType(
				CodeGeneratorHost.CciDriverTypes.SyncInstrumentsEventSinkCustomAttribute).FirstOrDefault();

		if (customAttribute == null)
		{
			return false;
		}

		// Options map from the view: lock when allowed, disposed check when not inherited, error
		// polling when not debuggable. The result is true if any flag is set; the timeout never
		// counts, so a timeout of 500 with all three flags false still returns false.
		var eventSinkLockAttribute = new FlagsAttributeView(customAttribute);
		useLock = eventSinkLockAttribute.IsAllowed;
		performObjectDisposedCheck = !eventSinkLockAttribute.Inherited;
		lockTimeout = Convert.ToDouble(eventSinkLockAttribute.Timeout);
		pollInstrumentErrors = !eventSinkLockAttribute.Debuggable;

		return useLock |
			   performObjectDisposedCheck |
			   pollInstrumentErrors;
	}
}

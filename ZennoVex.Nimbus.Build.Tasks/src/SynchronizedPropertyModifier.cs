/*
 * Decides whether an instance property that carries the property-access attribute gets
 * instrumented, and with which options; the shared base class does the code generation.
 */
using System;
using System.Linq;

using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class SynchronizedPropertyModifier : InstrumentationCodeGenerator
{
	protected internal SynchronizedPropertyModifier(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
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

		if (methodDef.IsStatic || !(memberDef is PropertyDefinition))
		{
			return false;
		}

		var customAttribute =
			((PropertyDefinition)memberDef).Attributes.WhereAttributeType(
				CodeGeneratorHost.CciDriverTypes.SyncInstrumentsPropertyAccessCustomAttribute).FirstOrDefault();

		if (customAttribute == null)
		{
			return false;
		}

		// Options map as in the other modifiers: lock when allowed, disposed check when not
		// inherited, polling when not debuggable. The timeout is converted to double but takes no
		// part in the true-or-false result.
		var pollingSynchronizedAttribute = new ConditionalAttributeView(customAttribute);
		useLock = pollingSynchronizedAttribute.IsAllowed;
		performObjectDisposedCheck = !pollingSynchronizedAttribute.Inherited;
		lockTimeout = Convert.ToDouble(pollingSynchronizedAttribute.Timeout);
		pollInstrumentErrors = !pollingSynchronizedAttribute.Debuggable;

		return useLock |
			   performObjectDisposedCheck |
			   pollInstrumentErrors;
	}
}

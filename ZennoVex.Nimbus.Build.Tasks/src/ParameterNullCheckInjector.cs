/*
 * Prepends null checks to a method body for each parameter that is not a value type and lacks the
 * marker attribute in _attributeTypeDefinition. The whole method is skipped when the method, or
 * the property it belongs to, carries that attribute. Each check loads the argument and branches
 * past the throw when it is non-null; otherwise it builds an object through _exceptionMethod from
 * the parameter name and throws it. Checks are inserted at index 0 one parameter at a time, so
 * they run in reverse parameter order and each branches to whatever was first before it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class ParameterNullCheckInjector : CodeModifierBase
{
    private ITypeDefinition _attributeTypeDefinition;
    private IMethodDefinition _exceptionMethod;

    internal ParameterNullCheckInjector(IDriverContext codeGeneratorHost, Microsoft.Build.Utilities.TaskLoggingHelper log)
        : base(codeGeneratorHost, log)
    {
        _attributeTypeDefinition = CodeGeneratorHost.CciDriverTypes.NotNullAttribute;
        // Resolved once per injector from mscorlib by interned names; the lookup requires a single
        // string parameter, which matches the one ldstr pushed before newobj.
        _exceptionMethod = TypeHelper.GetMethod(CodeGeneratorHost.MsCorLib.GetTypeByName(new[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒪᓛᓐᓞᓖᓎᓗᓝᒷᓞᓕᓕᒮᓡᓌᓎᓙᓝᓒᓘᓗ") }).ResolvedType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒗᓌᓝᓘᓛ")), CodeGeneratorHost.MetadataHost.PlatformType.SystemString);
    }

    protected sealed override void GenerateCode(MethodBody body, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        PropertyDefinition propertyDefinition = memberDef as PropertyDefinition;
        if (propertyDefinition != null && AttributeHelper.Contains(propertyDefinition.Attributes, _attributeTypeDefinition))
        {
            // property attribute was already processed, hence method does not need to be checked
            return;
        }
        if (AttributeHelper.Contains(method.Attributes, _attributeTypeDefinition))
        {
            // method attribute was already processed, hence method does not need to be checked
            return;
        }

        // Value-type parameters are left out because they cannot hold null, and so are parameters
        // that carry the attribute themselves.
        List<IParameterDefinition> parameters =
            method.Parameters.Where(p => !p.Type.IsValueType && !AttributeHelper.Contains(p.Attributes, _attributeTypeDefinition)).ToList();
        if (parameters.Count == 0)
        {
            return;
        }

        IOperation methodFirstOperation = operations[0];
        foreach (IParameterDefinition parameter in parameters)
        {
            // Captures the current first operation before inserting, so the brtrue below skips
            // exactly this parameter's throw sequence and lands on the previous check or on the
            // original first instruction.
            OperationWrapper operationUpdater = new OperationWrapper(operations[0]);
            int operationsInjected = 0;

            operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ldarg, Value = parameter, Location = SourceDummy.PrimarySourceLocation });
            if (parameter.Type is IGenericParameter)
            {
                // A generic-typed argument is boxed so that brtrue tests an object reference.
                operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Box, Value = parameter.Type.ResolvedType, Location = SourceDummy.PrimarySourceLocation });
            }
            operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Brtrue_S, Value = operationUpdater, Location = SourceDummy.PrimarySourceLocation });
            operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ldstr, Value = parameter.Name.Value, Location = SourceDummy.PrimarySourceLocation });
            operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Newobj, Value = _exceptionMethod, Location = SourceDummy.PrimarySourceLocation });
            operations.Insert(operationsInjected, new Operation { OperationCode = OperationCode.Throw, Location = SourceDummy.PrimarySourceLocation });
        }

        // One extra stack slot is enough because each check holds at most one value at a time: the
        // argument, then the name string, then the new object.
        body.MaxStack += 1;
    }
}

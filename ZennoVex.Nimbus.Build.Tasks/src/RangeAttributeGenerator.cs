/*
 * Injects range validation into property setters: for each RangeAttribute on a property it emits
 * IL that compares the incoming value with the minimum and maximum and, on failure, throws the
 * result of UnsupportedValidationMethodRange. The checks are built in a separate operation list,
 * with Nop operations wrapped in OperationWrapper serving as branch targets, and the list is then
 * passed to InjectCheckOperations with the setter body. Per-type load and compare opcodes come
 * from ConversionOpcodes, and a spec whose bounds its Converter can't convert emits nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal sealed class RangeAttributeGenerator : PropertyCodeGeneratorBase
{
    internal RangeAttributeGenerator(IDriverContext codeGeneratorHost, Microsoft.Build.Utilities.TaskLoggingHelper log) : base(codeGeneratorHost, log)
    {
    }

    protected sealed override ITypeDefinition CciAttributeType
    {
        get { return CodeGeneratorHost.CciDriverTypes.RangeAttribute; }
    }

    protected sealed override void GenerateCode(MethodBody body, List<IOperation> bodyOperations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        var propertyDef = memberDef as PropertyDefinition;
        // Returns before emitting anything when the setter is not supported, leaving the body
        // untouched.
        if (!IsSetterSupported(propertyDef, method))
        {
            return;
        }

        var insertOperations = new List<Operation>();
        var bodyEntryPoint = body.Operations[0];
        // Always equals insertOperations.Count, so every Insert below acts as an append in
        // emission order.
        var nextInsertOperation = 0;

        // One success target shared by all specs; it is appended once after the last spec's block,
        // so a jump to it passes every remaining range check.
        var firstSuccessLabel = new Operation { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
        var successLabel = new OperationWrapper(firstSuccessLabel);
        var typeSpecificProperties = ConversionOpcodes.GetOpcodeSet(propertyDef.Type.ResolvedType);
        // Each matching attribute becomes one RangeSpec, and each spec emits its own block in the
        // order returned.
        foreach (var rangeSpec in CollectMatchingAttributes(propertyDef, CciAttributeType, attribute => new RangeAttributeView(attribute), (attributeName, rangeView) => new RangeSpec { Name = attributeName, Minimum = rangeView.MinValue, Maximum = rangeView.MaxValue, MinimumInclusive = rangeView.Inclusive, MaximumInclusive = rangeView.Exclusive }))
        {
            // Per-spec target placed after that spec's throw; jumping here skips only this spec's
            // checks.
            var firstFailLabel = new Operation { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
            var failLabel = new OperationWrapper(firstFailLabel);
            var minimumValue = typeSpecificProperties.Converter(rangeSpec.Minimum);
            // If either bound can't be converted for the property type, the spec emits no code at
            // all.
            if (minimumValue != null)
            {
                var maximumValue = typeSpecificProperties.Converter(rangeSpec.Maximum);
                if (maximumValue != null)
                {
                    var firstErrorLabelNop = new Operation { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
                    var errorLabel = new OperationWrapper(firstErrorLabelNop);

                    // When FindAccessorMethod returns a method for this attribute name, the
                    // emitted code calls it on this with the name and jumps to failLabel if the
                    // result equals 0, skipping this spec.
                    var accessorMethod = FindAccessorMethod(method, rangeSpec.Name);

                    if (accessorMethod != null)
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldstr, Value = rangeSpec.Name, Location = SourceDummy.PrimarySourceLocation });
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Callvirt, Value = accessorMethod, Location = SourceDummy.PrimarySourceLocation });
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_I4_0, Location = SourceDummy.PrimarySourceLocation });
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ceq, Location = SourceDummy.PrimarySourceLocation });
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Brtrue, Value = failLabel, Location = SourceDummy.PrimarySourceLocation });
                    }

                    var supportedLabelNop = new Operation { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
                    var supportedLabel = new OperationWrapper(supportedLabelNop);

                    // True only for double properties; any other type gets a Conv_R8 first, so an
                    // int value 5 is pushed as 5.0 before DoubleComparer.
                    var isPropertyNumeric = TypeHelper.TypesAreEquivalent(propertyDef.Type.ResolvedType, CodeGeneratorHost.MsCorLib.SystemFloat64.ResolvedType);

                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation });
                    if (!isPropertyNumeric)
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Conv_R8, Location = SourceDummy.PrimarySourceLocation });
                    }
                    // Value and minimum go to DoubleComparer; a true result branches to
                    // supportedLabel when the minimum is inclusive, or to errorLabel when it is
                    // exclusive.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_R8, Value = rangeSpec.Minimum, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Call, Value = DoubleComparer, Location = SourceDummy.PrimarySourceLocation });
                    if (rangeSpec.MinimumInclusive)
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Brtrue, Value = supportedLabel, Location = SourceDummy.PrimarySourceLocation });
                    }
                    else
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Brtrue, Value = errorLabel, Location = SourceDummy.PrimarySourceLocation });
                    }

                    // Otherwise the raw value is compared with the converted minimum using the
                    // type's own opcodes; below it goes to errorLabel, otherwise execution falls
                    // through to the maximum test.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = typeSpecificProperties.LoadOpcode, Value = minimumValue, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = typeSpecificProperties.BranchLessThan, Value = errorLabel, Location = SourceDummy.PrimarySourceLocation });

                    // Marks where supportedLabel lands: the start of the maximum test.
                    insertOperations.Insert(nextInsertOperation++, supportedLabelNop);

                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation });
                    if (!isPropertyNumeric)
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Conv_R8, Location = SourceDummy.PrimarySourceLocation });
                    }
                    // Same shape for the maximum: a true DoubleComparer result jumps to the shared
                    // success label when the maximum is inclusive, else to errorLabel.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_R8, Value = rangeSpec.Maximum, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Call, Value = DoubleComparer, Location = SourceDummy.PrimarySourceLocation });
                    if (rangeSpec.MaximumInclusive)
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Brtrue, Value = successLabel, Location = SourceDummy.PrimarySourceLocation });
                    }
                    else
                    {
                        insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Brtrue, Value = errorLabel, Location = SourceDummy.PrimarySourceLocation });
                    }
                    // Then the typed compare: greater than the maximum fails, anything else
                    // branches to the shared success label.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = typeSpecificProperties.LoadOpcode, Value = maximumValue, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = typeSpecificProperties.BranchGreaterThan, Value = errorLabel, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Br, Value = successLabel, Location = SourceDummy.PrimarySourceLocation });

                    // The error block is reached only by branches, since the instruction before it
                    // is an unconditional Br.
                    insertOperations.Insert(nextInsertOperation++, firstErrorLabelNop);
                    // Pushes a string from ShiftedTextInterner, then looks up a parameterless
                    // method on the property type whose name also comes from ShiftedTextInterner.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldstr, Value = ShiftedTextInterner.ShiftCharsAndIntern("ᓟᓊᓕᓞᓎ"), Location = SourceDummy.PrimarySourceLocation });
                    var setMethod = TypeHelper.GetMethod(propertyDef.Type.ResolvedType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒼᓝᓛᓒᓗᓐ")), new ITypeReference[0]);
                    // Ldarga loads the address of the setter's declared value parameter (argument
                    // 1, after this), so the method found above runs on that value in place.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldarga, Value = method.Parameters.First(), Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Call, Value = setMethod, Location = SourceDummy.PrimarySourceLocation });
                    // Both bounds, then both inclusive flags as 1 or 0, follow as further
                    // arguments to UnsupportedValidationMethodRange, whose return value is thrown.
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_R8, Value = System.Convert.ToDouble(rangeSpec.Minimum), Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_R8, Value = System.Convert.ToDouble(rangeSpec.Maximum), Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_I4, Value = rangeSpec.MinimumInclusive ? 1 : 0, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Ldc_I4, Value = rangeSpec.MaximumInclusive ? 1 : 0, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Call, Value = UnsupportedValidationMethodRange, Location = SourceDummy.PrimarySourceLocation });
                    insertOperations.Insert(nextInsertOperation++, new Operation { OperationCode = OperationCode.Throw, Location = SourceDummy.PrimarySourceLocation });
                    // failLabel sits after the throw, so a skipped spec continues with the next
                    // spec's block or the final success label.
                    insertOperations.Insert(nextInsertOperation++, firstFailLabel);
                }
            }
        }

        // Appended even when no spec emitted code, so the list always ends with this Nop.
        insertOperations.Insert(nextInsertOperation++, firstSuccessLabel);
        // The assembled list is handed to InjectCheckOperations together with the body and its
        // operation list.
        InjectCheckOperations(body, bodyOperations, insertOperations);
    }

    /// <summary>
    /// Holder for one attribute's bounds and inclusivity, filled from RangeAttributeView in the
    /// query above; the bounds are also passed through Converter.
    /// </summary>
    private class RangeSpec
    {
        internal string Name;
        internal double Minimum;
        internal double Maximum;
        internal bool MinimumInclusive;
        internal bool MaximumInclusive;
    }
}

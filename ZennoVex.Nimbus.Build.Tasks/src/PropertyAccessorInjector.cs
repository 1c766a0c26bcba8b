/*
 * Prepends guard code to the accessors of instance properties, events and methods, and the guard
 * throws an error object built by the driver's exception factory. When the configurable-property
 * attribute yields no names, the inserted sequence has no branch, so the accessor throws before
 * its original code runs. Otherwise each collected name gets a check: a per-name method found by
 * FindAccessorMethod is called on this with the name. A true result falls into a throw sequence
 * from GetOperations, while false jumps past it. Checks keep the order returned by CollectNames,
 * and the lookups the generated IL uses are resolved once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class PropertyAccessorInjector : CodeGeneratorBase
{
    private IPropertyDefinition _listLastItem;
    private IMethodDefinition _listLastItemGetter;
    private IPropertyDefinition _configurablePropertyInfoGetter;
    private IMethodDefinition _hasErrorsMethod;
    private IMethodDefinition _createNewErrorInfo;

    internal PropertyAccessorInjector(IDriverContext codeGeneratorHost, Microsoft.Build.Utilities.TaskLoggingHelper log)
        : base(codeGeneratorHost, log)
    {
        // These members are resolved from mscorlib and the driver types by interned names and are
        // shared by every method this injector rewrites. The factory lookups fix their signatures
        // at two and three string parameters, matching the values pushed in the generated
        // sequences.
        ITypeDefinition listType = CodeGeneratorHost.MsCorLib.GetTypeByName(new[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓎᓏᓕᓎᓌᓝᓒᓘᓗ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒶᓎᓖᓋᓎᓛᒲᓗᓏᓘ") }).ResolvedType;
        _listLastItem = GetPropertyDefinition(listType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒷᓊᓖᓎ")));
        _listLastItemGetter = TypeHelper.GetMethod(CodeGeneratorHost.MsCorLib.SystemObject.ResolvedType, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒽᓢᓙᓎ")));

        _configurablePropertyInfoGetter = GetPropertyDefinition(CodeGeneratorHost.CciDriverTypes.ConfigurablePropertyInfo, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒶᓘᓍᓎᓕ")));
        _hasErrorsMethod = TypeHelper.GetMethod(CodeGeneratorHost.CciDriverTypes.ExceptionFactory, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒸᓙᓎᓛᓊᓝᓒᓘᓗᒷᓘᓝᒼᓞᓙᓙᓘᓛᓝᓎᓍ")), CodeGeneratorHost.MsCorLib.SystemString, CodeGeneratorHost.MsCorLib.SystemString);
        _createNewErrorInfo = TypeHelper.GetMethod(CodeGeneratorHost.CciDriverTypes.ExceptionFactory, CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒸᓙᓎᓛᓊᓝᓒᓘᓗᒷᓘᓝᒼᓞᓙᓙᓘᓛᓝᓎᓍᒯᓘᓛᒶᓘᓍᓎᓕ")), CodeGeneratorHost.MsCorLib.SystemString, CodeGeneratorHost.MsCorLib.SystemString, CodeGeneratorHost.MsCorLib.SystemString);
    }

    /// <summary>
    /// Matches the name case-insensitively (the second argument to GetMembersNamed) and returns the
    /// first property among the matches, or null when there is none.
    /// </summary>
    private static IPropertyDefinition GetPropertyDefinition(ITypeDefinition type, IName name)
    {
        return type.GetMembersNamed(name, true).OfType<IPropertyDefinition>().FirstOrDefault();
    }

    protected sealed override void GenerateCode(MethodBody body, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        IEnumerable<ICustomAttribute> configurablePropertyAttribs = MetadataAttributeExtensions.WhereAttributeType(memberDef.Attributes, CodeGeneratorHost.CciDriverTypes.ConfigurablePropertyAttribute);

        // Staticness comes from the property or event when memberDef is one, and from the accessor
        // method otherwise; the generated code loads this via ldarg.0, which a static member does
        // not have.
        bool isStatic;
        PropertyDefinition propertyDefinition = memberDef as PropertyDefinition;
        EventDefinition eventDefinition = memberDef as EventDefinition;
        if (propertyDefinition != null)
        {
            isStatic = PropertyDefinitionExtensions.IsStaticProperty(propertyDefinition);
        }
        else if (eventDefinition != null)
        {
            isStatic = EventDefinitionExtensions.IsStaticEvent(eventDefinition);
        }
        else
        {
            isStatic = method.IsStatic;
        }
        if (isStatic)
        {
            // We ignore static members
            return;
        }

        IOperation firstPropertyOperation = operations[0];
        int operationsInjected = 0;

        List<string> nameList = CollectNames(configurablePropertyAttribs);
        // A missing or empty name falls back to the unconditional throw sequence instead of
        // per-name checks.
        if (nameList.Count == 0 || nameList.Any(string.IsNullOrEmpty))
        {
            operations.InsertRange(operationsInjected++, InjectAttributeCodeForPropertyWithNoAttribute());
        }
        else
        {
            Operation nopOperation = new Operation { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
            OperationWrapper operationUpdater = new OperationWrapper(nopOperation);

            // Names without a matching method get no check; each found one is inserted after the
            // previous one, so checks run in list order.
            foreach (string attribArg in nameList)
            {
                IMethodDefinition hasErrorMethod = FindAccessorMethod(method, attribArg);

                // This nop is the branch target just after this name's throw sequence, letting a
                // passing check continue to the next one.
                Operation inverterOperation = new Operation{OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation};
                OperationWrapper inverterOperationUpdater = new OperationWrapper(inverterOperation);

                if (hasErrorMethod != null)
                {
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ldstr, Value = attribArg, Location = SourceDummy.PrimarySourceLocation });
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Callvirt, Value = hasErrorMethod, Location = SourceDummy.PrimarySourceLocation });
                    // Comparing the call's result with 0 yields 1 when it returned false, so
                    // brtrue skips the throw in that case and falls into it when the result is
                    // true.
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ldc_I4_0, Location = SourceDummy.PrimarySourceLocation });
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Ceq, Location = SourceDummy.PrimarySourceLocation });
                    operations.Insert(operationsInjected++, new Operation { OperationCode = OperationCode.Brtrue, Value = inverterOperationUpdater, Location = SourceDummy.PrimarySourceLocation });

                    List<Operation> processingOperations = GetOperations(body);
                    operations.InsertRange(operationsInjected, processingOperations);
                    operationsInjected += processingOperations.Count;

                    operations.Insert(operationsInjected++, inverterOperation);
                }
            }

            // The trailing nop marks the end of the injected block, ahead of the original first
            // operation.
            operations.Insert(operationsInjected++, nopOperation);
        }

        // Three slots cover the deepest point of GetOperations: two strings plus this before the
        // last two getters. For example, push s1, s2, this; a getter replaces this; a second
        // getter replaces that value; the factory call then collapses the three values to one.
        body.MaxStack += 3;
    }   

    /// <summary>
    /// Splits non-empty attribute values into required names (IsRequiredName) and other names
    /// accepted by IsIgnoredName, dropping values that match neither. Duplicates are kept, and the
    /// result lists every required name before the rest.
    /// </summary>
    protected List<string> CollectNames(IEnumerable<ICustomAttribute> configurablePropertyAttribs)
    {
        List<string> propertyNames = new List<string>();
        List<string> validationRequiredPropertyNames = new List<string>();

        foreach (ICustomAttribute customAttribute in configurablePropertyAttribs)
        {
            ListAttributeView itemInspector = new ListAttributeView(customAttribute);

            foreach (string name in itemInspector.Values)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    if (IsRequiredName(name))
                    {
                        validationRequiredPropertyNames.Add(name);
                    }
                    else if (IsIgnoredName(name))
                    {
                        propertyNames.Add(name);
                    }
                }
            }
        }

        List<string> result = new List<string>(validationRequiredPropertyNames.Count + propertyNames.Count);
        result.AddRange(validationRequiredPropertyNames);
        result.AddRange(propertyNames);
        return result;
    }

    /// <summary>
    /// Builds a throw sequence from three factory arguments. The first comes from this via two
    /// getter calls, the second from CurrentMethodReference via the same last getter, and the third
    /// from a property of the driver type resolved from the containing type, read through
    /// _configurablePropertyInfoGetter.
    /// </summary>
    private List<Operation> GetOperations(MethodBody body)
    {
        // The property is looked up on each call because it depends on the containing type of the
        // method being rewritten.
        IPropertyDefinition infoDefinition = GetPropertyDefinition(ResolveDriverType(body.MethodDefinition.ContainingTypeDefinition.ResolvedType), CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓎᓜᓜᓒᓘᓗ")));

        List<Operation> processingOperations = new List<Operation>
            {
                new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation },
                new Operation { OperationCode = OperationCode.Call, Value = _listLastItemGetter, Location = SourceDummy.PrimarySourceLocation },
                new Operation { OperationCode = OperationCode.Callvirt, Value = _listLastItem.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },

                new Operation { OperationCode = OperationCode.Call, Value = CurrentMethodReference, Location = SourceDummy.PrimarySourceLocation },
                new Operation { OperationCode = OperationCode.Callvirt, Value = _listLastItem.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },

                new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation },
                new Operation { OperationCode = OperationCode.Callvirt, Value = infoDefinition.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },

                new Operation { OperationCode = OperationCode.Callvirt, Value = _configurablePropertyInfoGetter.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },

                new Operation { OperationCode = OperationCode.Call, Value = _createNewErrorInfo, Location = SourceDummy.PrimarySourceLocation },
                new Operation { OperationCode = OperationCode.Throw, Location = SourceDummy.PrimarySourceLocation }
            };

        return processingOperations;
    }

    /// <summary>
    /// Pushes the same first two values as GetOperations, but passes them straight to the
    /// two-string factory method and throws its result with no condition; at most two values are on
    /// the stack.
    /// </summary>
    private List<Operation> InjectAttributeCodeForPropertyWithNoAttribute()
    {
        return new List<Operation>
            {
                 new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Call, Value = _listLastItemGetter, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Callvirt, Value = _listLastItem.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Call, Value = CurrentMethodReference, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Callvirt, Value = _listLastItem.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Call, Value = _hasErrorsMethod, Location = SourceDummy.PrimarySourceLocation },
                 new Operation { OperationCode = OperationCode.Throw, Location = SourceDummy.PrimarySourceLocation }
             };
    }
}

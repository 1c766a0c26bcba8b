using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Rewrites a getter body so that a runtime check on the driver runs first; when the check passes
/// control jumps to the original first instruction, otherwise the injected replacement returns
/// instead.
/// </summary>
internal sealed class PropertyGetterRewriter : CodeGeneratorBase
{
    private IPropertyDefinition _driverProperty;
    private IPropertyDefinition _customAttributeProvidersProperty;
    private IMethodDefinition _typeMethod;

    private ITypeDefinition _objectType;
    private ManagedPointerType _objectPointerType;

    internal PropertyGetterRewriter(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
        : base(codeGeneratorHost, log)
    {
        // These lookups return null when the member is not found, which surfaces later as a null
        // reference during rewriting.
        _driverProperty
            = FindProperty(Host.CciDriverTypes.DriverType(),
                Host.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓒᓝᒸᓙᓝᓒᓘᓗᓜ")));
        _customAttributeProvidersProperty
            = FindProperty(Host.CciDriverTypes.ProvidersType(),
                Host.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓒᓖᓞᓕᓊᓝᓒᓘᓗᒮᓗᓊᓋᓕᓎᓍ")));

        _typeMethod
            = TypeHelper.GetMethod(Host.MsCorLib.SystemType.ResolvedType,
                codeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒽᓢᓙᓎᒯᓛᓘᓖᒱᓊᓗᓍᓕᓎ")),
                new ITypeReference[]
                {
                    codeGeneratorHost.MsCorLib.GetTypeReference(new[]
                    {
                        ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
                        ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓞᓗᓝᓒᓖᓎᒽᓢᓙᓎᒱᓊᓗᓍᓕᓎ")
                    }).ResolvedType
                });

        _objectType = Host.MsCorLib.SystemObject.ResolvedType;

        _objectPointerType =
            ManagedPointerType.GetManagedPointerType(_objectType, Host.MetadataHost.InternFactory);
    }

    private ITypeDefinition TargetType
    {
        get { return Host.CciDriverTypes.TargetDriverType(); }
    }

    private bool HasValueType(ITypeDefinition type)
    {
        // Value types need boxing before being passed where an object is expected.
        return !type.IsReferenceType;
    }



    /// <summary>
    /// Inserts instructions at idx and advances it, so the caller's index points just past the
    /// injected block.
    /// </summary>
    private void AddReturnOpCode(MethodBody methodBody, List<Operation> newInstructions, ref int idx, IMethodDefinition appEntryPoint, IPropertyDefinition driverProperty, PropertyAccessorInfo targetType, string driverPropertyName)
    {
        var targetMethod = TypeHelper.GetMethod(ResolveDriverType(appEntryPoint.ContainingTypeDefinition.ResolvedType), Host.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓙᓍᓊᓝᓎᒬᓊᓌᓑᓎᒿᓊᓕᓞᓎ")), new ITypeReference[] { Host.MsCorLib.SystemObject });

        // The sequence loads this and the first argument, boxes the argument if its type is a
        // value type, calls the target method virtually, and returns its result.
        newInstructions.Insert(idx++, new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
        newInstructions.Insert(idx++, new Operation { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation });
        if (HasValueType(driverProperty.Type.ResolvedType))
        {
            newInstructions.Insert(idx++, new Operation { OperationCode = OperationCode.Box, Value = driverProperty.Type.ResolvedType, Location = SourceDummy.PrimarySourceLocation });
        }
        newInstructions.Insert(idx++, new Operation { OperationCode = OperationCode.Callvirt, Value = targetMethod, Location = SourceDummy.PrimarySourceLocation });
        newInstructions.Insert(idx++, new Operation { OperationCode = OperationCode.Ret, Location = SourceDummy.PrimarySourceLocation });
    }

    private void AddMethodBody(MethodBody methodBody, List<IOperation> oldInstructions, List<Operation> newinstructions)
    {
        // oldInstructions must be non-empty; its first operation is the branch target for the
        // passing path.
        var oldMethodBody = oldInstructions[0];

        var curIndex = 0;

        var targetType = ResolveDriverType(methodBody.MethodDefinition.ContainingTypeDefinition.ResolvedType);

        var targetProperty =
                FindProperty(targetType, Host.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓎᓜᓜᓒᓘᓗ")));

        // The wrapper is created before anything is inserted, so it keeps referring to the
        // original first instruction.
        var oldOperation = new OperationWrapper(oldInstructions[0]);

        if (methodBody.LocalVariables == null)
            methodBody.LocalVariables = new List<ILocalDefinition>();

        // Zeroed locals are required for the added bool local in verifiable IL.
        methodBody.LocalsAreZeroed = true;
        var localDefinition = new LocalDefinition { Type = Host.MsCorLib.SystemBoolean };
        methodBody.LocalVariables.Add(localDefinition);

        // The check pushes this, reads the target property, then chains the two static getters on
        // that result.
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Callvirt, Value = targetProperty.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });

        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Call, Value = _driverProperty.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Call, Value = _customAttributeProvidersProperty.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });

        // Comparing the result with 0 yields 1 when it is false, so Brtrue jumps to the original
        // code exactly when the check returned false.
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Ldc_I4_0, Location = SourceDummy.PrimarySourceLocation });
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Ceq, Location = SourceDummy.PrimarySourceLocation });
        // Storing to and reloading the local leaves the stack unchanged; the value also stays in
        // the local.
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Stloc, Value = localDefinition, Location = SourceDummy.PrimarySourceLocation });
        oldInstructions.Insert(curIndex++, new Operation { OperationCode = OperationCode.Ldloc, Value = localDefinition, Location = SourceDummy.PrimarySourceLocation });

        oldInstructions.Insert(curIndex++,
            new Operation { OperationCode = OperationCode.Brtrue, Value = oldOperation, Location = SourceDummy.PrimarySourceLocation });

        // The replacement block lands between the branch and the original code, so it runs only
        // when the branch is not taken.
        oldInstructions.InsertRange(curIndex, newinstructions);
        // Two extra slots cover the deepest point of the injected sequences beyond the original
        // maximum.
        methodBody.MaxStack += 2;
    }

    /// <summary>
    /// Rewrites the getter of an instance property that carries the property getter attribute:
    /// when the driver's providers say so, the getter returns the value read through the type the
    /// attribute names instead of running its own body.
    /// </summary>
    protected override void GenerateCode(MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        var property = memberDef as PropertyDefinition;
        if (property == null || !IsInstanceProperty(property, method) || property.Getter == null || property.Getter.ResolvedMethod != method || operations.Count == 0)
        {
            return;
        }

        var attribute = MetadataAttributeExtensions.WhereAttributeType(property.Attributes, Host.CciDriverTypes.PropertyGetterAttribute).FirstOrDefault();
        if (attribute == null)
        {
            return;
        }

        var view = new GenericAttributeView(attribute);
        var newInstructions = new List<Operation>();
        var idx = 0;
        AddReturnOpCode(methodBody, newInstructions, ref idx, method, property, view.TypeName, property.Name.Value);
        AddMethodBody(methodBody, operations, newInstructions);
    }

    private bool IsInstanceProperty(IPropertyDefinition getter, IMethodDefinition setter)
    {
        if (getter == null || PropertyDefinitionExtensions.IsStaticProperty(getter))
        {
            return false;
        }

        return true;
    }

    private IPropertyDefinition FindProperty(ITypeDefinition target, IName name)
    {
        // Inherited members are included; when several properties share the name, the first one
        // found is returned.
        return target.GetMembersNamed(name, true).OfType<IPropertyDefinition>().FirstOrDefault();
    }

    class AttributeEntry
    {
        public string Key { get; set; }
        public string Label { get; set; }
    }
}

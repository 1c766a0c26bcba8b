using System.Linq;
using System.Collections.Generic;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Provides a base implementation for code generators that inject checks into property setters.
/// </summary>
internal abstract partial class PropertyCodeGeneratorBase : CodeGeneratorBase
{
    private IPropertyDefinition DriverOptionsProperty { get; set; }

    private IPropertyDefinition CheckingEnabledProperty { get; set; }

    protected TypeOpcodeTable OpcodeTable { get; private set; }

    protected IMethodDefinition CompareMethod { get; private set; }

    protected IMethodDefinition OutOfRangeExceptionMethod { get; private set; }

    protected IMethodDefinition GetEnumConstructor { get; private set; }

    protected abstract ITypeDefinition CciAttributeType { get; }

    internal PropertyCodeGeneratorBase(IDriverContext codeGeneratorHost, TaskLoggingHelper log) : base(codeGeneratorHost, log)
    {
        OpcodeTable = new TypeOpcodeTable(codeGeneratorHost);
        // These members are found once per generator; a null from any lookup surfaces only when
        // InjectCheckOperations or the emitted calls use it.
        DriverOptionsProperty = FindProperty(DriverContext.CciDriverTypes.SettingsType(),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓒᓝᒸᓙᓝᓒᓘᓗᓜ")));
        CheckingEnabledProperty = FindProperty(DriverContext.CciDriverTypes.RangeCheckOptionsType(),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᓒᓗᓐᒮᓗᓊᓋᓕᓎᓍ")));
        CompareMethod = TypeHelper.GetMethod(DriverContext.CciDriverTypes.ComparisonType(),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒪᓕᓖᓘᓜᓝᒮᓚᓞᓊᓕ")), GetCompareParameterTypes());
        OutOfRangeExceptionMethod = TypeHelper.GetMethod(DriverContext.CciDriverTypes.ExceptionFactoryType(),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒸᓞᓝᒸᓏᒻᓊᓗᓐᓎ")), GetRangeExceptionParameterTypes());
        // Found under the same name as OutOfRangeExceptionMethod; only the parameter list (string,
        // string, Array) tells the two overloads apart.
        GetEnumConstructor = TypeHelper.GetMethod(DriverContext.CciDriverTypes.ExceptionFactoryType(),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒸᓞᓝᒸᓏᒻᓊᓗᓐᓎ")), GetSetExceptionParameterTypes());
    }

    private ITypeReference[] GetCompareParameterTypes()
    {
        return new ITypeReference[]
        {
            DriverContext.MsCorLib.SystemFloat64,
            DriverContext.MsCorLib.SystemFloat64
        };
    }

    private ITypeReference[] GetRangeExceptionParameterTypes()
    {
        return new ITypeReference[]
        {
            DriverContext.MsCorLib.SystemString,
            DriverContext.MsCorLib.SystemString,
            DriverContext.MsCorLib.SystemFloat64,
            DriverContext.MsCorLib.SystemFloat64,
            DriverContext.MsCorLib.SystemBoolean,
            DriverContext.MsCorLib.SystemBoolean
        };
    }

    private ITypeReference[] GetSetExceptionParameterTypes()
    {
        return new ITypeReference[]
        {
            DriverContext.MsCorLib.SystemString,
            DriverContext.MsCorLib.SystemString,
            DriverContext.MsCorLib.SystemArray
        };
    }

    private static IPropertyDefinition FindProperty(ITypeDefinition typeDef, IName name)
    {
        // Inherited members are included, and when several members match, the first property is
        // returned; no match gives null.
        return typeDef.GetMembersNamed(name, true).OfType<IPropertyDefinition>().FirstOrDefault();
    }

    protected bool IsSetterSupported(IPropertyDefinition property, IMethodDefinition method)
    {
        // The method must be the setter itself; a getter, or any other method of the same
        // property, is rejected.
        if (property == null || PropertyDefinitionExtensions.IsStaticProperty(property) || property.Setter == null || method != property.Setter.ResolvedMethod)
        {
            return false;
        }

        return IsSupportedType(property.Type.ResolvedType);
    }

    protected virtual bool IsSupportedType(ITypeDefinition typeDef)
    {
        return OpcodeTable.ContainsType(typeDef);
    }

    protected void InjectCheckOperations(MethodBody body, List<IOperation> bodyOperations, List<Operation> checkOperations)
    {
        var insertPos = 0;
        IPropertyDefinition driverProperty = FindProperty(ResolveDriverType(body.MethodDefinition.ContainingTypeDefinition.ResolvedType),
            DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓎᓜᓜᓒᓘᓗ")));
        // The label wraps the original first operation, so bodyOperations must be non-empty; the
        // branch below skips every injected check and lands on it.
        var originalStartLabel = new OperationWrapper(bodyOperations[0]);

        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Ldarg_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        // The driver property is dereferenced without a null test, so a driver type with no
        // matching property fails here at build time.
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Callvirt,
            Value = driverProperty.Getter.ResolvedMethod,
            Location = SourceDummy.PrimarySourceLocation
        });
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Call,
            Value = DriverOptionsProperty.Getter.ResolvedMethod,
            Location = SourceDummy.PrimarySourceLocation
        });
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Call,
            Value = CheckingEnabledProperty.Getter.ResolvedMethod,
            Location = SourceDummy.PrimarySourceLocation
        });
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Ldc_I4_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Ceq,
            Location = SourceDummy.PrimarySourceLocation
        });
        // When checking is disabled at run time, the gate jumps straight to the original body and
        // none of the injected checks run.
        bodyOperations.Insert(insertPos++, new Operation
        {
            OperationCode = OperationCode.Brtrue,
            Value = originalStartLabel,
            Location = SourceDummy.PrimarySourceLocation
        });

        // The check operations go after the gate and before the original body, so they run only
        // when checking is enabled.
        bodyOperations.InsertRange(insertPos, checkOperations);
        // Adds room on the evaluation stack for the injected sequences in addition to the stack
        // the original body already needed.
        body.MaxStack += 2;
    }
}

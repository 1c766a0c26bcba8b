using System.Linq;
using Microsoft.Cci;

/// <summary>
/// The names under which the generators and the config-store writer reach the contract types. A
/// name is joined to a ResolvedTypeN only where the code itself shows which contract name it is;
/// the contract names are hidden, and the others stay unknown (null): every lookup treats a null
/// type as "no such type", so the members, attributes and code that depend on them are skipped.
/// </summary>
internal partial class DriverTypeLocator
{
    /// <summary>The driver base class: members count as driver members only in concrete types assignable to it (see IsConcreteAssignableToResolvedType1).</summary>
    internal ITypeDefinition DriverBaseType
    {
        get { return ResolvedType1; }
    }

    /// <summary>The marker attribute put on woven assemblies and members; its missing constructor is reported under the same contract name (ContractNames.QualifiedNameG).</summary>
    internal ITypeDefinition DriverMarkerAttribute
    {
        get { return ResolvedType6; }
    }

    /// <summary>The driver base class, as the property getter rewriter names it.</summary>
    internal ITypeDefinition DriverType()
    {
        return ResolvedType1;
    }

    /// <summary>The filter attribute type (ContractNames.AttributeFilter) whose names the collector gathers.</summary>
    internal ITypeDefinition NimbusAttributeType()
    {
        return ResolvedType3;
    }

    /// <summary>A driver class is a concrete type assignable to the driver base class.</summary>
    internal bool IsCciDriverClass(ITypeDefinition type)
    {
        return IsConcreteAssignableToResolvedType1(type);
    }

    internal ITypeDefinition ExceptionFactoryType()
    {
        return ExceptionFactory;
    }

    /// <summary>Whether the type itself declares a field of the lock instrumentation type.</summary>
    internal bool TypeHasSyncInstrumentedField(ITypeDefinition type)
    {
        return AsyncLockInstrumentation != null && type.Fields.Any(f => TypeHelper.TypesAreEquivalent(f.Type, AsyncLockInstrumentation, false));
    }

    /// <summary>Whether a base class of the type declares a field of the lock instrumentation type.</summary>
    internal bool TypeHasSyncInstrumentedFieldFromBase(ITypeDefinition type)
    {
        return type.BaseClasses.Select(b => b.ResolvedType).Any(b => b != null && (TypeHasSyncInstrumentedField(b) || TypeHasSyncInstrumentedFieldFromBase(b)));
    }

    #region Not joined (hidden contract names)

    internal ITypeDefinition AllowedStringValuesAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition AllowedValuesAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition AllowedValuesCodeAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition AsyncLockFromBaseInstrumentation
    {
        get { return null; }
    }

    internal ITypeDefinition AsyncLockInstrumentation
    {
        get { return null; }
    }

    internal ITypeDefinition ConfigurablePropertyAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition ConfigurablePropertyInfo
    {
        get { return null; }
    }

    internal ITypeDefinition DefaultModel
    {
        get { return null; }
    }

    internal ITypeDefinition OtherModels
    {
        get { return null; }
    }

    internal ITypeDefinition DriverEventAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition DriverMethodAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition DriverPropertyAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition ExceptionFactory
    {
        get { return null; }
    }

    internal ITypeDefinition InjectedPropertyAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition NoSyncInstrumentsCodeGenerationCustomAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition NotNullAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition PropertyAccessorAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition PropertyGetterAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition RangeAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition SyncInstrumentsEventSinkCustomAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition SyncInstrumentsMethodCallCustomAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition SyncInstrumentsPropertyAccessCustomAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition ConfigurationAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition IndexedAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition NameValueAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition PairAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition TypeNameAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition TypedAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition ValueFlagAttribute
    {
        get { return null; }
    }

    internal ITypeDefinition ComparisonType()
    {
        return null;
    }

    internal ITypeDefinition DriverGenerateClassProxyAttributeType()
    {
        return null;
    }

    internal ITypeDefinition DriverProgramEntryPointAttributeType()
    {
        return null;
    }

    internal ITypeDefinition DriverTraverseIntoMethodType()
    {
        return null;
    }

    internal ITypeDefinition PropertyFieldUnsafeGetter()
    {
        return null;
    }

    internal ITypeDefinition PropertyFieldUnsafeSetter()
    {
        return null;
    }

    internal ITypeDefinition ProvidersType()
    {
        return null;
    }

    internal ITypeDefinition RangeCheckOptionsType()
    {
        return null;
    }

    internal ITypeDefinition SettingsType()
    {
        return null;
    }

    internal ITypeDefinition TargetDriverType()
    {
        return null;
    }

    #endregion
}

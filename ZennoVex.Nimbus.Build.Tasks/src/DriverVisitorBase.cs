using Microsoft.Cci;

/// <summary>
/// Walks metadata and hands methods, properties and events to the VisitDriver hooks only when both
/// the containing class is a driver class and the member carries its kind's marker attribute.
/// </summary>
internal abstract class DriverVisitorBase : MetadataTraverser
{
    private IDriverContext _host;

    protected IDriverContext Host
    {
        get { return _host; }
        private set { _host = value; }
    }


    private ITypeDefinition _driverTraverseIntoMethodType;
    private ITypeDefinition _driverProgramEntryPointAttributeType;
    private ITypeDefinition _driverGenerateClassProxyAttributeType;


    protected ITypeDefinition MethodAttributeType
    {
        get { return _driverTraverseIntoMethodType; }
        private set { _driverTraverseIntoMethodType = value; }
    }


    protected ITypeDefinition PropertyAttributeType
    {
        get { return _driverProgramEntryPointAttributeType; }
        private set { _driverProgramEntryPointAttributeType = value; }
    }


    protected ITypeDefinition EventAttributeType
    {
        get { return _driverGenerateClassProxyAttributeType; }
        private set { _driverGenerateClassProxyAttributeType = value; }
    }


    public DriverVisitorBase(IDriverContext codeGeneratorHost)
    {
        // Bodies are not traversed because only declarations and their attributes are inspected.
        PreorderVisitor = new MetadataVisitor();
        TraverseIntoMethodBodies = false;

        Host = codeGeneratorHost;

        // Marker types are resolved once here, so Host must already expose its driver types when a
        // subclass is constructed.
        MethodAttributeType = Host.CciDriverTypes.DriverTraverseIntoMethodType();
        PropertyAttributeType =
            Host.CciDriverTypes.DriverProgramEntryPointAttributeType();
        EventAttributeType =
            Host.CciDriverTypes.DriverGenerateClassProxyAttributeType();
    }


    public sealed override void TraverseChildren(IMethodDefinition methodDefinition)
    {
        // Children are traversed before the hook runs, so nested members are visited before their
        // owner.
        base.TraverseChildren(methodDefinition);

        if (!IsDriverMethod(methodDefinition))
        {
            return;
        }

        VisitDriverMethod(methodDefinition);
    }

    public sealed override void TraverseChildren(IPropertyDefinition propertyDefinition)
    {
        base.TraverseChildren(propertyDefinition);

        if (!IsDriverProperty(propertyDefinition))
        {
            return;
        }

        VisitDriverProperty(propertyDefinition);
    }

    public sealed override void TraverseChildren(IEventDefinition eventDefinition)
    {
        base.TraverseChildren(eventDefinition);

        if (!IsDriverEvent(eventDefinition))
        {
            return;
        }

        VisitDriverEvent(eventDefinition);
    }

    protected virtual void VisitDriverMethod(IMethodDefinition methodDefinition)
    {
    }

    protected virtual void VisitDriverProperty(IPropertyDefinition propertyDefinition)
    {
    }

    protected virtual void VisitDriverEvent(IEventDefinition eventDefinition)
    {
    }


    protected bool IsDriverMethod(IMethodDefinition methodDefinition)
    {
        return IsCciDriverMember(methodDefinition, MethodAttributeType);
    }

    protected bool IsDriverProperty(IPropertyDefinition propertyDefinition)
    {
        return IsCciDriverMember(propertyDefinition, PropertyAttributeType);
    }

    protected bool IsDriverEvent(IEventDefinition eventDefinition)
    {
        return IsCciDriverMember(eventDefinition, EventAttributeType);
    }

    /// <summary>
    /// Both conditions are required; a marked member in a non-driver class is ignored.
    /// </summary>
    private bool IsCciDriverMember(ITypeDefinitionMember member, ITypeDefinition attributeType)
    {
        var isEnclosingTypeSelected = Host.CciDriverTypes.IsCciDriverClass(member.ContainingTypeDefinition);
        var isAttributeDeclared = AttributeHelper.Contains(member.Attributes, attributeType);

        return isEnclosingTypeSelected && isAttributeDeclared;
    }
}

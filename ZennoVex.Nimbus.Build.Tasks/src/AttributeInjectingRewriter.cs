/*
 * Loads a compiled assembly from a path, deep-copies it into the mutable CCI code model and
 * rewrites it. Each method qualifies if it is a driver-marked method, or an accessor of a
 * driver-marked property or event, in a type that passes the CciDriverTypes check. A qualifying
 * method gets a parameterless marker attribute. The registered handlers whose attribute its member
 * carries then edit its operation list. Finally the operations are re-emitted through a fresh
 * ILGenerator, rebuilding branch labels, exception regions, sequence points and PDB scopes. The
 * assembly itself receives a versioned marker attribute. Per-method state (label caches, scope
 * stack, finally regions, generator) is reset before each body and cleared afterwards, so bodies
 * are rewritten one at a time after the constructor has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Passes itself to every handler as IDriverContext, so handlers reach the host, core types, the
/// copied assembly and the PDB reader through this object.
/// </summary>
internal sealed class AttributeInjectingRewriter : MetadataRewriter , IDriverContext
{
    #region Private Variables

    /// <summary>
    /// Handler bindings in registration order; RewriteWithNewIlGenerator runs them in this order.
    /// The same attribute type can appear in more than one binding.
    /// </summary>
    private List<AttributeHandlerBinding>    _attributesForTypeDefinitions;
    /// <summary>
    /// Marker attribute constructor taking one System.String; used for the assembly-level attribute
    /// that carries the task's version.
    /// </summary>
    private IMethodDefinition                _versionedAttributeConstructor;
    /// <summary>
    /// Parameterless marker attribute constructor; used for the attribute added to each rewritten
    /// method.
    /// </summary>
    private IMethodDefinition                _attributeConstructor;
    /// <summary>
    /// Exists only while one method body is being re-emitted; it is set to null again in the
    /// finally block of Rewrite(IMethodBody).
    /// </summary>
    private ILGenerator                      _ilGenerator;
    /// <summary>
    /// Enumerates the PDB local scopes of the current method, or is null when there is no PDB
    /// reader.
    /// </summary>
    private IEnumerator<ILocalScope>         _localScopeEnumerator;
    /// <summary>
    /// True while LocalScopeEnumerator.Current holds a scope that has not yet been opened on the
    /// generator; false once MoveNext has returned false.
    /// </summary>
    private bool                             _localScopeEnumerationIsValid;

    /// <summary>
    /// Scopes opened with BeginScope and not yet closed; the innermost scope is on top.
    /// </summary>
    private Stack<ILocalScope>                           _localScopeStack;
    /// <summary>
    /// One label per branch or switch target, keyed by the target operation object rather than by
    /// its offset, so targets survive handlers inserting or moving operations.
    /// </summary>
    private Dictionary<IOperation , ILGeneratorLabel>    _operationLabelCache;
    /// <summary>
    /// Labels for exception-handler boundaries, keyed by original IL offset; they are marked when
    /// an operation with that offset is emitted.
    /// </summary>
    private Dictionary<uint , ILGeneratorLabel>          _operationOffsetLabelCache;
    /// <summary>
    /// Finally regions whose try start has been seen but whose endfinally has not; nested regions
    /// close innermost first.
    /// </summary>
    private Stack<ExceptionRegion>                       _openFinallyBlocks;
    /// <summary>
    /// Completed finally regions, registered with the generator only after all operations are
    /// emitted.
    /// </summary>
    private List<ExceptionRegion>                        _finallyBlocksAwaitingHandling;
    private readonly TaskLoggingHelper                   _log;

    #endregion

    #region Private Properties

    private List<AttributeHandlerBinding> AttributesForTypeDefinitions
    {
        get { return _attributesForTypeDefinitions; }
        set { _attributesForTypeDefinitions = value; }
    }

    private IMethodDefinition VersionedAttributeConstructor
    {
        get { return _versionedAttributeConstructor; }
        set { _versionedAttributeConstructor = value; }
    }

    private IMethodDefinition AttributeConstructor
    {
        get { return _attributeConstructor; }
        set { _attributeConstructor = value; }
    }

    private ILGenerator ILGenerator
    {
        get { return _ilGenerator; }
        set { _ilGenerator = value; }
    }

    private IEnumerator < ILocalScope > LocalScopeEnumerator
    {
        get { return _localScopeEnumerator; }
        set { _localScopeEnumerator = value; }
    }

    private bool LocalScopeEnumerationIsValid
    {
        get { return _localScopeEnumerationIsValid; }
        set { _localScopeEnumerationIsValid = value; }
    }

    private Stack < ILocalScope > LocalScopeStack
    {
        get { return _localScopeStack; }
        set { _localScopeStack = value; }
    }

    private Dictionary<IOperation , ILGeneratorLabel> OperationLabelCache
    {
        get { return _operationLabelCache; }
        set { _operationLabelCache = value; }
    }

    private Dictionary<uint , ILGeneratorLabel> OperationOffsetLabelCache
    {
        get { return _operationOffsetLabelCache; }
        set { _operationOffsetLabelCache = value; }
    }

    private Stack<ExceptionRegion> OpenFinallyBlocks
    {
        get { return _openFinallyBlocks; }
        set { _openFinallyBlocks = value; }
    }

    private List<ExceptionRegion> FinallyBlocksAwaitingHandling
    {
        get { return _finallyBlocksAwaitingHandling; }
        set { _finallyBlocksAwaitingHandling = value; }
    }

    private TaskLoggingHelper Log
    {
        get { return _log; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// The order matters: the core library must be loaded before CorePlatformType can resolve
    /// System.String. The target is loaded and copied before the driver types are located in it,
    /// and the constructors are looked up on one of those types. A missing target, or both
    /// constructor lookups failing, throws from here.
    /// </summary>
    internal AttributeInjectingRewriter(IMetadataHost host , string targetAssemblyPath , PdbReader targetPDBReader , TaskLoggingHelper log)
        : base(host , false)
    {
        // Exposes the host held by the base rewriter through a public property.
        MetadataHost = this.host;
        PdbReader = targetPDBReader;
        _log = log;

        OperationOffsetLabelCache = new Dictionary<uint , ILGeneratorLabel>();
        OperationLabelCache = new Dictionary<IOperation , ILGeneratorLabel>();
        LocalScopeStack = new Stack<ILocalScope>();
        OpenFinallyBlocks = new Stack<ExceptionRegion>();
        FinallyBlocksAwaitingHandling = new List<ExceptionRegion>();

        // The core library is the driver's own, loaded among its references, so that platform types resolve.
        this.host.LoadAssembly( new AssemblyIdentity( this.host.CoreAssemblySymbolicIdentity , this.host.CoreAssemblySymbolicIdentity.Location ) );

        MsCorLib = new CorePlatformType( this.host );

        // The cast yields null when the unit loaded is not an assembly; the check below treats
        // that like a failed load.
        CciDriverAssembly = this.host.LoadUnitFrom( targetAssemblyPath ) as IAssembly;

        if ( CciDriverAssembly == null || CciDriverAssembly == Dummy.Assembly )
        {
            throw new FileLoadException( ShiftedTextInterner.ShiftCharsAndIntern( "ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓕᓘᓊᓍᒉᓍᓛᓒᓟᓎᓛᒉᓊᓜᓜᓎᓖᓋᓕᓢᒗ" ) , targetAssemblyPath );
        }

        // Replaces the loaded assembly with a deep copy in the mutable code model; handlers and
        // Rewrite(IAssembly) cast to the mutable types and change them in place.
        CciDriverAssembly = new MetadataDeepCopier( this.host ).Copy( CciDriverAssembly );

        CciDriverTypes = new DriverTypeLocator( CciDriverAssembly );

        // Each handler is built by reflection with this rewriter and the logger.
        // DriverPropertyAttribute is bound twice: the null-check injector is listed first, so it
        // modifies a property's accessor before the synchronized property modifier does.
        // DriverMethodAttribute is bound twice in the same way.
        AttributesForTypeDefinitions = new List<AttributeHandlerBinding>
                                       {
                                           AttributeHandlerBinding.Create<PropertyGetterRewriter>( this , CciDriverTypes.PropertyGetterAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<PropertyAccessorGenerator>( this , CciDriverTypes.PropertyAccessorAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<RangeAttributeGenerator>( this , CciDriverTypes.RangeAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<AllowedValuesCodeGenerator>( this , CciDriverTypes.AllowedValuesCodeAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<AllowedValuesGenerator>( this , CciDriverTypes.AllowedValuesAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<ParameterNullCheckInjector>( this , CciDriverTypes.DriverPropertyAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<ParameterNullCheckInjector>( this , CciDriverTypes.DriverMethodAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<PropertyAccessorInjector>( this , CciDriverTypes.InjectedPropertyAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<SynchronizedPropertyModifier>( this , CciDriverTypes.DriverPropertyAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<SynchronizedEventModifier>( this , CciDriverTypes.DriverEventAttribute , Log ) ,
                                           AttributeHandlerBinding.Create<SynchronizedMethodModifier>( this , CciDriverTypes.DriverMethodAttribute , Log )
                                       };

        // The lookup asks for a constructor that takes exactly one System.String; a Dummy.Method
        // result means no such overload exists.
        VersionedAttributeConstructor = TypeHelper.GetMethod( CciDriverTypes.DriverMarkerAttribute , host.NameTable.GetNameFor( ShiftedTextInterner.ShiftCharsAndIntern( "ᒗᓌᓝᓘᓛ" ) ) , MsCorLib.SystemString );

        if ( VersionedAttributeConstructor == null || VersionedAttributeConstructor == Dummy.Method )
        {
            throw new MissingMethodException( ContractNames.QualifiedNameG , ShiftedTextInterner.ShiftCharsAndIntern( "ᒗᓌᓝᓘᓛ" ) );
        }

        // Same constructor name with an empty parameter list, so this resolves the parameterless
        // overload.
        AttributeConstructor = TypeHelper.GetMethod( CciDriverTypes.DriverMarkerAttribute , MetadataHost.NameTable.GetNameFor( ShiftedTextInterner.ShiftCharsAndIntern( "ᒗᓌᓝᓘᓛ" ) ) , new ITypeReference[0] );

        if ( AttributeConstructor == null || AttributeConstructor == Dummy.Method )
        {
            throw new MissingMethodException( ContractNames.QualifiedNameG , ShiftedTextInterner.ShiftCharsAndIntern( "ᒗᓌᓝᓘᓛ" ) );
        }
    }

    #endregion

    #region Public Properties

    public IMetadataHost MetadataHost { get; private set; }

    public CorePlatformType MsCorLib { get; private set; }

    public IAssembly CciDriverAssembly { get; private set; }

    public PdbReader PdbReader { get; private set; }

    public DriverTypeLocator CciDriverTypes { get; private set; }

    /// <summary>
    /// Assigned by RewriteAssembly (a new empty dictionary) or by RewriteAssemblyWithCache (the
    /// caller's dictionary); null until one of them has run.
    /// </summary>
    public Dictionary<ITypeDefinitionMember , List<string>> CachedPropertyInvalidators { get; private set; }

    #endregion

    #region Private Methods

    /// <summary>
    /// Creates a label on first request for an offset and reuses it afterwards. For example, a try
    /// end at offset 0x20 and a handler start at 0x20 share one label, which is marked once when
    /// the operation at 0x20 is emitted.
    /// </summary>
    private ILGeneratorLabel GetOperationLabel(uint offset)
    {
        ILGeneratorLabel label;

        if(!OperationOffsetLabelCache.TryGetValue(offset , out label))
        {
            label = new ILGeneratorLabel();

            OperationOffsetLabelCache.Add(offset , label);
        }

        return label;
    }

    /// <summary>
    /// Assigns a label to every operation reached by a wrapped branch target or switch case.
    /// Existing entries are kept, so the second call after the handlers have run only adds labels
    /// for targets the handlers introduced.
    /// </summary>
    private void FillLabelCache(IEnumerable<IOperation> methodBodyOperations)
    {
        foreach(OperationWrapper target in methodBodyOperations.Where(o => o.Value is OperationWrapper).Select(o => (OperationWrapper) o.Value))
        {
            if(!(OperationLabelCache.ContainsKey(target.GetOperation())))
            {
                OperationLabelCache.Add(target.GetOperation() , new ILGeneratorLabel());
            }
        }

        foreach(OperationWrapper target in methodBodyOperations.Where(o => o.Value is OperationWrapper[]).SelectMany(o => ( OperationWrapper[] ) o.Value))
        {
            if(!(OperationLabelCache.ContainsKey(target.GetOperation())))
            {
                OperationLabelCache.Add(target.GetOperation() , new ILGeneratorLabel());
            }
        }
    }

    /// <summary>
    /// Needs ILGenerator to be set, because it registers the exception handlers on it. The caches
    /// are cleared first so labels from the previous method cannot leak in.
    /// </summary>
    private void PrepareRewriteOfMethodBody(IMethodBody originalMethodBody)
    {
        OperationLabelCache.Clear();
        OperationOffsetLabelCache.Clear();
        LocalScopeStack.Clear();

        OpenFinallyBlocks.Clear();
        FinallyBlocksAwaitingHandling.Clear();

        // Turns each branch operand from a raw offset into a wrapper around the target operation.
        // Emission then resolves targets by object identity, even after handlers have shifted
        // offsets. First throws if no operation sits at a target offset.
        foreach(Operation branchOperation in originalMethodBody.Operations.Where(op => OperationCodeExtensions.IsBranchOperation(op.OperationCode)))
        {
            if(branchOperation.OperationCode == OperationCode.Switch)
            {
                // A switch operand holds one offset per case; for example, offsets {0x10, 0x18}
                // become an array of two wrappers around the operations at those offsets.
                uint[] switchCaseOffsets = (uint[]) branchOperation.Value;
                OperationWrapper[] caseTargets = new OperationWrapper[switchCaseOffsets.Length];

                for(int caseIndex = 0; caseIndex < switchCaseOffsets.Length; caseIndex++)
                {
                    IOperation caseTarget = originalMethodBody.Operations.First(o => o.Offset == switchCaseOffsets[caseIndex]);
                    caseTargets[caseIndex] = new OperationWrapper(caseTarget);
                }

                branchOperation.Value = caseTargets;
            }
            else
            {
                IOperation branchTarget = originalMethodBody.Operations.First(o => o.Offset == (uint) branchOperation.Value);
                branchOperation.Value = new OperationWrapper(branchTarget);
            }
        }

        // Handlers from the original metadata keep their offset-based labels; a filter decision
        // label is requested only for filter handlers, and the other kinds pass null.
        foreach(IOperationExceptionInformation information in originalMethodBody.OperationExceptionInformation)
        {
            ILGenerator.AddExceptionHandlerInformation(information.HandlerKind , 
                                                       information.ExceptionType , 
                                                       GetOperationLabel(information.TryStartOffset) , 
                                                       GetOperationLabel(information.TryEndOffset) , 
                                                       GetOperationLabel(information.HandlerStartOffset) , 
                                                       GetOperationLabel(information.HandlerEndOffset) , 
                                                       information.HandlerKind == HandlerKind.Filter ? GetOperationLabel(information.FilterDecisionStartOffset) : null);
                
        }
    }

    /// <summary>
    /// Must run after the last operation has been emitted.
    /// </summary>
    private void FinishOfRewriteMethodBody(IMethodBody originalMethodBody)
    {
        // Scopes that run to the end of the method are never popped by ScopeLookup, because no
        // later operation passes their end; they are closed here.
        while(LocalScopeStack.Count > 0)
        {
            ILGenerator.EndScope();
            LocalScopeStack.Pop();
        }

        foreach(ExceptionRegion finallyInformation in FinallyBlocksAwaitingHandling)
        {
            // The try region of a rebuilt finally block ends where its handler starts, so
            // HandlerStart is passed both as try end and as handler start.
            ILGenerator.AddExceptionHandlerInformation(HandlerKind.Finally , null , finallyInformation.TryStart() , finallyInformation.HandlerStart() , finallyInformation.HandlerStart() , finallyInformation.HandlerEnd() , null);
        }
    }

    public bool HasAssemblyDriverAttribute()
    {
        // Checks the copied assembly's own attributes for the driver marker attribute type.
        return MetadataAttributeExtensions.HasAttributeOfType(CciDriverAssembly.AssemblyAttributes , CciDriverTypes.DriverMarkerAttribute);
    }

    public IAssembly RewriteAssembly()
    {
        // Starts with an empty invalidator dictionary for this pass.
        CachedPropertyInvalidators = new Dictionary<ITypeDefinitionMember , List<string>>();

        return Rewrite(CciDriverAssembly);
    }

    public IAssembly RewriteAssemblyWithCache(Dictionary<ITypeDefinitionMember , List<string>> propertyInvalidators)
    {
        // Reuses the caller's dictionary instead of creating a new one.
        CachedPropertyInvalidators = propertyInvalidators;

        return Rewrite( CciDriverAssembly );
    }

    /// <summary>
    /// Runs the base walk first, which calls RewriteChildren and Rewrite(IMethodBody) for members.
    /// If the result is not a mutable Assembly, it is returned without the version attribute.
    /// </summary>
    public override IAssembly Rewrite(IAssembly assembly)
    {
        assembly = base.Rewrite(assembly);
        Microsoft.Cci.MutableCodeModel.Assembly mutableAssembly = assembly as Microsoft.Cci.MutableCodeModel.Assembly;

        if ( mutableAssembly == null )
        {
            return assembly;
        }

        AddAttributeToCustomAttributes( mutableAssembly.AssemblyAttributes , GetType().Assembly.GetName().Version.ToString()); 

        return mutableAssembly;
    }

    #region IsNativeExport
    /// <summary>
    /// True only when the member's containing type passes the CciDriverTypes check and the member
    /// itself carries the given attribute type.
    /// </summary>
    private bool IsNativeExport(ITypeDefinitionMember member , ITypeDefinition attributeType)
    {
        bool parentIsDriverType = CciDriverTypes.IsConcreteAssignableToResolvedType1(member.ContainingTypeDefinition);
        bool memberHasAttribute = AttributeHelper.Contains(member.Attributes, attributeType);

        return parentIsDriverType & memberHasAttribute;
    }
    #endregion

    #region IsNativeExport

    private bool IsNativeExport(IMethodDefinition member)
    {
        return IsNativeExport(member , CciDriverTypes.DriverMethodAttribute);
    }

    #endregion

    #region IsNativeProperty
    private bool IsNativeProperty(IPropertyDefinition member)
    {
        return IsNativeExport(member, CciDriverTypes.DriverPropertyAttribute);
    }
    #endregion

    #region IsNativeEvent
    private bool IsNativeEvent(IEventDefinition member)
    {
        return IsNativeExport(member, CciDriverTypes.DriverEventAttribute);
    }
    #endregion

    #region AddAttributeToCustomAttributes
    /// <summary>
    /// Adds a new parameterless marker attribute to the list; calling it twice adds two attributes.
    /// </summary>
    private void AddAttributeToCustomAttributes(List<ICustomAttribute> attributeList)
    {
        CustomAttribute attribute = new CustomAttribute
                                    {
                                        Constructor = AttributeConstructor
                                    };

        attributeList.Add(attribute);
    }

    private void AddAttributeToCustomAttributes(List<ICustomAttribute> attributeList, string assemblyVersion)
    {
        // The string argument is typed as the resolved System.String so that it matches the
        // constructor's single parameter.
        var arg0 = new MetadataConstant { Type = MsCorLib.SystemString.ResolvedType, Value = assemblyVersion };

        CustomAttribute attribute = new CustomAttribute
        {
            Constructor = VersionedAttributeConstructor,
            Arguments = new List<IMetadataExpression> { arg0 }
        };

        attributeList.Add(attribute);
    }

    #endregion

    #region IsSameMethod
    /// <summary>
    /// Compares the interned keys of the two resolved methods. A null or unresolved reference gives
    /// false, which is the case for a property with no setter or an event with no remover.
    /// </summary>
    private bool IsSameMethod(IMethodDefinition self , IMethodReference other)
    {
        if ( self == null )
        {
            throw new ArgumentNullException( ShiftedTextInterner.ShiftCharsAndIntern( "ᓖᓎᓝᓑᓘᓍᒭᓎᓏ" ) );
        }

        if ( other == null || other.ResolvedMethod == null)
        {
            return false;
        }

        return other.ResolvedMethod.InternedKey == self.ResolvedMethod.InternedKey;
    }
    #endregion

    #region GetCorrespondingEvent
    private IEventDefinition GetCorrespondingEvent(IMethodDefinition methodDef)
    {
        // Returns the first event in the containing type whose adder or remover is this method, or
        // null if there is none.
        return methodDef.Container.Events.FirstOrDefault(member => IsSameMethod(methodDef , member.Adder) || IsSameMethod(methodDef , member.Remover));
    }
    #endregion

    #region GetCorrespondingProperty
    private IPropertyDefinition GetCorrespondingProperty(IMethodDefinition methodDef)
    {
        // Returns the first property in the containing type whose getter or setter is this method,
        // or null if there is none.
        return methodDef.Container.Properties.FirstOrDefault(member => IsSameMethod(methodDef, member.Getter) || IsSameMethod(methodDef, member.Setter));
    }
    #endregion

    #region RewriteChildren

    /// <summary>
    /// Only methods get the marker attribute; other members pass through the base rewrite
    /// unchanged.
    /// </summary>
    public override void RewriteChildren(TypeDefinitionMember typeDefinitionMember)
    {
        base.RewriteChildren(typeDefinitionMember);

        IMethodDefinition methodDef = typeDefinitionMember as IMethodDefinition;
        if (methodDef == null || methodDef == Dummy.Method)
        {
            return;
        }

        ITypeDefinitionMember member;
        if (GetMemberDefinitionForMethod(methodDef , out member))
        {
            // Creates the attribute list if the member has none, so that the add below has a list
            // to write to.
            if( typeDefinitionMember.Attributes == null )
            {
                typeDefinitionMember.Attributes = new List<ICustomAttribute>();
            }

            AddAttributeToCustomAttributes(typeDefinitionMember.Attributes);
        }
    }

    #endregion

    #region Rewrite
    /// <summary>
    /// Methods that don't qualify take the base path. Qualifying ones are rebuilt with a generator
    /// bound to the method. If anything throws, the error is logged with the method signature and
    /// the body passed in is returned.
    /// </summary>
    public override IMethodBody Rewrite(IMethodBody methodBody)
    {
        IMethodDefinition methodDef = methodBody.MethodDefinition;
        ITypeDefinitionMember member;

        if(!GetMemberDefinitionForMethod(methodDef , out member))
        {
            return base.Rewrite(methodBody);
        }

        try
        {
            ILGenerator = new ILGenerator(host , methodDef , null);

            if(PdbReader != null)
            {
                // Copies the PDB's used-namespace entries onto the new generator, so the rewritten
                // body's debug information keeps them.
                IEnumerable<INamespaceScope> namespaceScopes = PdbReader.GetNamespaceScopes(methodBody);

                foreach(INamespaceScope namespaceScope in namespaceScopes)
                {
                    foreach(IUsedNamespace usedNamespace in namespaceScope.UsedNamespaces)
                    {
                        ILGenerator.UseNamespace(usedNamespace.NamespaceName.Value);
                    }
                }
            }

            LocalScopeEnumerator = PdbReader == null ? null : PdbReader.GetLocalScopes( methodBody ).GetEnumerator();
            // Primes the enumerator, so LocalScopeEnumerator.Current is valid whenever the flag is
            // true. A method with no scopes leaves the flag false.
            LocalScopeEnumerationIsValid = LocalScopeEnumerator != null && LocalScopeEnumerator.MoveNext();

            RewriteWithNewIlGenerator(methodBody , member);

            // The new body keeps the original local variables, max stack and locals-zeroed flag,
            // and declares no private helper types. A null local list becomes an empty one.
            return new ILGeneratorMethodBody(ILGenerator , methodBody.LocalsAreZeroed , methodBody.MaxStack , methodDef , methodBody.LocalVariables ?? new List<ILocalDefinition>() , IteratorHelper.GetEmptyEnumerable<ITypeDefinition>());
        }
        catch
        {
            Log.LogError(ShiftedTextInterner.ShiftCharsAndIntern("ᒷᓒᓖᓋᓞᓜᒉᓌᓘᓍᓎᒉᓠᓎᓊᓟᓎᓛᒉᓎᓗᓌᓘᓞᓗᓝᓎᓛᓎᓍᒉᓊᒉᓏᓊᓝᓊᓕᒉᓎᓛᓛᓘᓛᒉᓠᓑᓒᓕᓎᒉᓙᓛᓘᓌᓎᓜᓜᓒᓗᓐᒉᓖᓎᓝᓑᓘᓍᒣᒉᓤᒙᓦ"), MemberHelper.GetMemberSignature(methodBody.MethodDefinition, NameFormattingOptions.SmartTypeName));

            return methodBody;
        }
        finally
        {
            // Resetting here, even on failure, keeps a stale generator or enumerator from being
            // used for the next method.
            ILGenerator = null;
            LocalScopeEnumerator = null;
            LocalScopeEnumerationIsValid = false;
        }
    }

    /// <summary>
    /// Chooses which member's attributes drive the handlers: property first, then event, then the
    /// method itself. For example, a getter that carries DriverMethodAttribute and belongs to a
    /// property marked with DriverPropertyAttribute yields the property.
    /// </summary>
    private bool GetMemberDefinitionForMethod(IMethodDefinition methodDef , out ITypeDefinitionMember member)
    {
        member = null;

        IPropertyDefinition propertyDefinition = GetCorrespondingProperty(methodDef);
        IEventDefinition eventDefinition = GetCorrespondingEvent(methodDef);

        bool isMethodToExport = IsNativeExport(methodDef);
        bool isPropertyToExport = propertyDefinition != null && IsNativeProperty(propertyDefinition);
        bool isEventToExport = eventDefinition != null && IsNativeEvent(eventDefinition);

        if(isPropertyToExport)
        {
            member = propertyDefinition;
        }
        else if(isEventToExport)
        {
            member = eventDefinition;
        }
        else if(isMethodToExport)
        {
            member = methodDef;
        }

        return member != null;
    }

    /// <summary>
    /// PrepareRewriteOfMethodBody must come before FillLabelCache, because the wrappers that
    /// FillLabelCache reads are created there.
    /// </summary>
    private void RewriteWithNewIlGenerator(IMethodBody methodBody , ITypeDefinitionMember member)
    {
        IMethodDefinition methodDef = methodBody.MethodDefinition;

        PrepareRewriteOfMethodBody(methodBody);

        List<IOperation> oldOperations = methodBody.Operations == null ? new List<IOperation>() : methodBody.Operations.ToList();

        FillLabelCache(oldOperations);
            
        // Captured before the handlers run, so the first original source location is still known
        // if a handler puts other operations at the front. An empty body falls back to the dummy
        // location.
        ILocation methodDefLocationToCompare = oldOperations.Count > 0 ? oldOperations[0].Location : SourceDummy.PrimarySourceLocation;

        foreach(AttributeHandlerBinding attributeForTypeDefinition in AttributesForTypeDefinitions)
        {
            // Each handler whose attribute the chosen member carries edits the mutable body and
            // the shared operation list in place; later handlers see earlier handlers' changes.
            if(AttributeHelper.Contains(member.Attributes , attributeForTypeDefinition.AttributeInspected))
            {
                attributeForTypeDefinition.Handler.Modify(methodBody as Microsoft.Cci.MutableCodeModel.MethodBody , oldOperations , methodDef , member);
            }
        }

        FillLabelCache(oldOperations);

        bool first = true;
        foreach(IOperation oldOperation in oldOperations)
        {
            // Sequence point and scope bookkeeping come before label marking and emission, so they
            // apply from the operation's first emitted byte.
            EmitSequencePoint(oldOperation , first, methodDefLocationToCompare);

            HandleTryCatchForOperationStart(oldOperation);

            // Operations of the DummyOperationBase family stand for exception-block boundaries;
            // they are translated into region labels instead of being emitted as they are.
            if(oldOperation is DummyOperationBase)
            {
                HandleExceptionBlockOperation(oldOperation);
            }
            else
            {
                EmitOperation(oldOperation);
            }

            first = false;
        }

        FinishOfRewriteMethodBody(methodBody);
    }

    #endregion

    #region HandleTryCatchForOperationStart
    /// <summary>
    /// Marks the branch-target label for this operation object, then the exception-boundary label
    /// for its offset. The offset label is marked only when the operation's location is not the
    /// dummy source location, so such an operation does not take an original offset's boundary.
    /// </summary>
    private void HandleTryCatchForOperationStart(IOperation originalOperation)
    {
        ILGeneratorLabel label;
        if(OperationLabelCache.TryGetValue(originalOperation , out label))
        {
            ILGenerator.MarkLabel(label);
        }

        if ( originalOperation.Location != SourceDummy.PrimarySourceLocation && OperationOffsetLabelCache.TryGetValue(originalOperation.Offset, out label))
        {
            ILGenerator.MarkLabel(label);
        }
    }

    #endregion

    #region HandleExceptionBlockOperation
    /// <summary>
    /// Builds finally regions from marker operations. A DefaultOperation opens a region at the
    /// current position, a PlaceholderOperation sets the innermost open region's handler start, and
    /// an EndFinallyOperation closes that region. A placeholder or end-finally with no open region
    /// emits nothing.
    /// </summary>
    private void HandleExceptionBlockOperation(IOperation originalOperation)
    {
        ILGeneratorLabel blockLabel = new ILGeneratorLabel();

        if(originalOperation is DefaultOperation)
        {
            ILGenerator.MarkLabel(blockLabel);

            ExceptionRegion region = new ExceptionRegion();
            region.SetTryStart(blockLabel);
            OpenFinallyBlocks.Push(region);
            return;
        }

        if(originalOperation is PlaceholderOperation && OpenFinallyBlocks.Count > 0)
        {
            ILGenerator.MarkLabel(blockLabel);

            OpenFinallyBlocks.Peek().SetHandlerStart(blockLabel);
            return;
        }

        if(originalOperation is EndFinallyOperation && OpenFinallyBlocks.Count > 0)
        {
            ExceptionRegion region = OpenFinallyBlocks.Pop();

            // The handler-end label is marked after the endfinally instruction is emitted, so the
            // handler region includes that instruction.
            region.SetHandlerEnd(blockLabel);

            ILGenerator.Emit(originalOperation.OperationCode);

            ILGenerator.MarkLabel(blockLabel);

            FinallyBlocksAwaitingHandling.Add(region);
        }
    }

    #endregion

    #region EmitOperation
    /// <summary>
    /// Branch operands become labels from OperationLabelCache; a target without a cached label
    /// throws KeyNotFoundException.
    /// </summary>
    private void EmitOperation(IOperation operation)
    {
        if (OperationCodeExtensions.IsBranchOperation(operation.OperationCode))
        {
            if (operation.Value is OperationWrapper[])
            {
                OperationWrapper[] caseTargets = (OperationWrapper[]) operation.Value;
                ILGeneratorLabel[] caseLabels = new ILGeneratorLabel[caseTargets.Length];

                for (int index = 0; index < caseTargets.Length; index++)
                {
                    caseLabels[index] = OperationLabelCache[caseTargets[index].GetOperation()];
                }

                ILGenerator.Emit(OperationCode.Switch , caseLabels);
                return;
            }

            if (operation.Value is OperationWrapper)
            {
                OperationWrapper branchTarget = (OperationWrapper) operation.Value;

                // Emits the long form of each branch, because inserted code can push a target
                // beyond the short form's signed byte range of -128 to 127.
                ILGenerator.Emit(ILGenerator.LongVersionOf(operation.OperationCode) , OperationLabelCache[branchTarget.GetOperation()]);
                return;
            }

            return;
        }

        switch (operation.OperationCode)
        {
            // Short and index-encoded local loads are re-emitted as the general Ldloc with the
            // operand's local, and Ldloca_S below becomes Ldloca; the generator then encodes the
            // operand.
            case OperationCode.Ldloc_0:
            case OperationCode.Ldloc_1:
            case OperationCode.Ldloc_2:
            case OperationCode.Ldloc_3:
            case OperationCode.Ldloc_S:
                ILGenerator.Emit(OperationCode.Ldloc , operation.Value);
                break;
            case OperationCode.Ldloca_S:
                ILGenerator.Emit(OperationCode.Ldloca , operation.Value);
                break;
            case OperationCode.Stloc_0:
            case OperationCode.Stloc_1:
            case OperationCode.Stloc_2:
            case OperationCode.Stloc_3:
            case OperationCode.Stloc_S:
            case OperationCode.Stloc:
                ILGenerator.Emit(operation.OperationCode , operation.Value);
                break;
            // These constants are encoded in the opcode itself, so they are emitted without an
            // operand.
            case OperationCode.Ldc_I4_M1:
            case OperationCode.Ldc_I4_0:
            case OperationCode.Ldc_I4_1:
            case OperationCode.Ldc_I4_2:
            case OperationCode.Ldc_I4_3:
            case OperationCode.Ldc_I4_4:
            case OperationCode.Ldc_I4_5:
            case OperationCode.Ldc_I4_6:
            case OperationCode.Ldc_I4_7:
            case OperationCode.Ldc_I4_8:
                ILGenerator.Emit(operation.OperationCode);
                break;

            default:

                // Operand-free instructions, for example ret, are emitted by opcode alone.
                if(operation.Value == null)
                {
                    ILGenerator.Emit(operation.OperationCode);
                    break;
                }

                // The runtime type code of the operand selects the matching Emit overload; every
                // reference operand reports TypeCode.Object.
                TypeCode typeCode = Convert.GetTypeCode(operation.Value);

                switch (typeCode)
                {
                    case TypeCode.Byte:
                        ILGenerator.Emit(operation.OperationCode , (byte)operation.Value);
                        break;

                    case TypeCode.Double:
                        ILGenerator.Emit(operation.OperationCode , (double)operation.Value);
                        break;

                    case TypeCode.Int16:
                        ILGenerator.Emit(operation.OperationCode , (short)operation.Value);
                        break;

                    case TypeCode.Int32:
                        ILGenerator.Emit(operation.OperationCode , (int)operation.Value);
                        break;

                    case TypeCode.Int64:
                        ILGenerator.Emit(operation.OperationCode , (long)operation.Value);
                        break;

                    case TypeCode.Object:
                        // Field, method and type references are passed through this rewriter's
                        // Rewrite overloads so the emitted tokens refer to the rewritten model.
                        // Locals, parameters and signatures are emitted as they are.
                        IFieldReference field = operation.Value as IFieldReference;
                        if(field != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , Rewrite(field));
                            break;
                        }

                        ILocalDefinition localDefinition = operation.Value as ILocalDefinition;
                        if(localDefinition != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , localDefinition);
                            break;
                        }

                        IMethodReference method = operation.Value as IMethodReference;
                        if(method != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , Rewrite(method));
                            break;
                        }

                        IParameterDefinition parameterDefinition = operation.Value as IParameterDefinition;
                        if(parameterDefinition != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , parameterDefinition);
                            break;
                        }

                        ISignature signature = operation.Value as ISignature;
                        if(signature != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , signature);
                            break;
                        }

                        ITypeReference type = operation.Value as ITypeReference;
                        if(type != null)
                        {
                            ILGenerator.Emit(operation.OperationCode , Rewrite(type));
                            break;
                        }

                        // Any other reference operand throws; the catch in Rewrite(IMethodBody)
                        // turns this into a logged error and the original body.
                        throw new Exception(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓑᓘᓞᓕᓍᒉᓗᓎᓟᓎᓛᒉᓐᓎᓝᒉᓑᓎᓛᓎᒣᒉᓗᓘᒉᓘᓝᓑᓎᓛᒉᒲᒸᓙᓎᓛᓊᓝᓒᓘᓗᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᓜᒉᓜᓑᓘᓞᓕᓍᒉᓎᓡᓒᓜᓝ"));

                    case TypeCode.SByte:
                        ILGenerator.Emit(operation.OperationCode , (sbyte)operation.Value);
                        break;

                    case TypeCode.Single:
                        ILGenerator.Emit(operation.OperationCode , (float)operation.Value);
                        break;

                    case TypeCode.String:
                        ILGenerator.Emit(operation.OperationCode , (string)operation.Value);
                        break;

                    // Value types not listed here, for example UInt32 or Boolean, throw the same
                    // way.
                    default:
                        throw new Exception(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓑᓘᓞᓕᓍᒉᓗᓎᓟᓎᓛᒉᓐᓎᓝᒉᓑᓎᓛᓎᒣᒉᓗᓘᒉᓘᓝᓑᓎᓛᒉᒲᒸᓙᓎᓛᓊᓝᓒᓘᓗᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᓜᒉᓜᓑᓘᓞᓕᓍᒉᓎᓡᓒᓜᓝ"));
                }
                break;
        }
    }

    #endregion

    #region EmitSequencePoint
    /// <summary>
    /// For the first emitted operation, if it is a real Operation whose location differs from the
    /// method's original first location, that original location is marked instead. A debugger then
    /// still maps method entry to the original first line.
    /// </summary>
    private void EmitSequencePoint(IOperation operation, bool isFirst, ILocation methodLocation)
    {
        if ( isFirst && operation.Location != methodLocation && operation is Operation )
        {
            ILGenerator.MarkSequencePoint(methodLocation);
        }
        else
        {
            ILGenerator.MarkSequencePoint(operation.Location);
        }

        ScopeLookup(operation);
    }
    #endregion

    #region ScopeLookup

    /// <summary>
    /// Expects the PDB scopes in ascending offset order with parents before children. For example,
    /// a scope at offset 0x10 with length 0x20 covers 0x10 to 0x2F: it is closed when an operation
    /// at 0x30 arrives, while a scope starting at 0x40 waits until an operation reaches 0x40.
    /// </summary>
    private void ScopeLookup(IOperation operation)
    {
        if(LocalScopeEnumerator == null)
        {
            return;
        }

        ILocalScope currentScope = null;

        // Closes every scope on top of the stack whose end lies at or before this operation's
        // offset, stopping at the first one that still contains it.
        while(LocalScopeStack.Count > 0)
        {
            currentScope = LocalScopeStack.Peek();

            if(operation.Offset < currentScope.Offset + currentScope.Length)
            {
                break;
            }

            LocalScopeStack.Pop();
            ILGenerator.EndScope();

            currentScope = null;
        }

        // Opens each pending scope that contains this offset; the first one that does not stops
        // the loop and stays as Current for a later operation.
        while(LocalScopeEnumerationIsValid)
        {
            currentScope = LocalScopeEnumerator.Current;

            if(currentScope.Offset > operation.Offset || operation.Offset >= currentScope.Offset + currentScope.Length)
            {
                break;
            }

            LocalScopeStack.Push(currentScope);
            ILGenerator.BeginScope();

            // Attaches the scope's variables and constants, so debuggers still see the locals of
            // the re-emitted body.
            foreach(ILocalDefinition variableInScope in PdbReader.GetVariablesInScope(currentScope))
            {
                ILGenerator.AddVariableToCurrentScope(variableInScope);
            }

            foreach(ILocalDefinition constantInScope in PdbReader.GetConstantsInScope(currentScope))
            {
                ILGenerator.AddConstantToCurrentScope(constantInScope);
            }

            LocalScopeEnumerationIsValid = LocalScopeEnumerator.MoveNext();
        }
    }

    #endregion

    #endregion

    #region Nested Types

    /// <summary>
    /// Pairs an attribute type with the handler that runs on members carrying it.
    /// </summary>
    private sealed class AttributeHandlerBinding
    {
        public ITypeDefinition AttributeInspected { get; private set; }

        public CodeModifierBase Handler { get; private set; }

        public static AttributeHandlerBinding Create<THandler>(IDriverContext driverContext , ITypeDefinition attributeType , TaskLoggingHelper log) where THandler : CodeModifierBase
        {
            AttributeHandlerBinding binding = new AttributeHandlerBinding();
            binding.AttributeInspected = attributeType;
            binding.Handler = CreateHandler<THandler>(driverContext , log);
            return binding;
        }

        /// <summary>
        /// Finds a public or non-public instance constructor taking (IDriverContext,
        /// TaskLoggingHelper). For a handler type without one, GetConstructor returns null and the
        /// Invoke call throws.
        /// </summary>
        private static CodeModifierBase CreateHandler<THandler>(IDriverContext driverContext , TaskLoggingHelper log) where THandler : CodeModifierBase
        {
            Type[] parameterTypes = new Type[] { typeof(IDriverContext) , typeof(TaskLoggingHelper) };

            return (CodeModifierBase) typeof(THandler).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic , null , parameterTypes , null).Invoke(new object[] { driverContext , log });
        }
    }

    /// <summary>
    /// Collects the labels of one finally block while its marker operations are emitted; the try
    /// end is taken to be the handler start.
    /// </summary>
    private sealed class ExceptionRegion
    {
        private ILGeneratorLabel _tryStart;
        private ILGeneratorLabel _handlerStart;
        private ILGeneratorLabel _handlerEnd;

        internal ILGeneratorLabel TryStart()
        {
            return _tryStart;
        }

        internal void SetTryStart(ILGeneratorLabel label)
        {
            _tryStart = label;
        }

        internal ILGeneratorLabel HandlerStart()
        {
            return _handlerStart;
        }

        internal void SetHandlerStart(ILGeneratorLabel label)
        {
            _handlerStart = label;
        }

        internal ILGeneratorLabel HandlerEnd()
        {
            return _handlerEnd;
        }

        internal void SetHandlerEnd(ILGeneratorLabel label)
        {
            _handlerEnd = label;
        }
    }

    #endregion
}

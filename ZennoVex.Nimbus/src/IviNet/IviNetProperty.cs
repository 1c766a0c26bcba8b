namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.VisaNet;

    /// <summary>
    /// A .NET property (or indexer, when it has parameters) of an interface, class or struct.
    /// </summary>
    public sealed class IviNetProperty : IviNetMethodAndPropertyBase, IStateCacheInvalidator
    {
        private IviNetType type;
        private PropertyAccess access;
        private AttributeKind kind;
        private IviNetTypeMemberVisibility getterVisibility;
        private IviNetTypeMemberVisibility setterVisibility;
        private IviCAttribute iviCAttribute;
        private RangeCheckInfo rangeCheck;
        private SimulationInfo simulation;
        private bool getterInitRequired;
        private bool setterInitRequired;
        private ModelSpecificCollection<PropertyInstrumentCommandInfo> instrumentCommandMap;

        public IviNetProperty()
            : this(null)
        {
        }

        public IviNetProperty(PropertyInfo importedProperty)
            : base(importedProperty)
        {
            // NOTE When adding properties to this type, make sure to update the CopyImplementationFrom method.
            this.Access = PropertyAccess.ReadWrite;
            this.Kind = AttributeKind.Normal;
            this.GetterVisibility = IviNetTypeMemberVisibility.Public;
            this.SetterVisibility = IviNetTypeMemberVisibility.Public;
            this.RangeCheck = new RangeCheckInfo();
            this.Simulation = new SimulationInfo();
            this.GetterInitRequired = true;
            this.SetterInitRequired = true;
            this.InstrumentCommandMap = new ModelSpecificCollection<PropertyInstrumentCommandInfo>();
        }

        public override EntityType EntityType
        {
            get { return EntityType.IviNetProperty; }
        }

        public PropertyInfo ImportedProperty
        {
            get { return (PropertyInfo)this.ImportedMember; }
        }

        public IviNetType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public PropertyAccess Access
        {
            get { return this.access; }
            set { this.access = value; }
        }

        public AttributeKind Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }

        public IviNetTypeMemberVisibility GetterVisibility
        {
            get { return this.getterVisibility; }
            set { this.getterVisibility = value; }
        }

        public IviNetTypeMemberVisibility SetterVisibility
        {
            get { return this.setterVisibility; }
            set { this.setterVisibility = value; }
        }

        public IviCAttribute IviCAttribute
        {
            get { return this.iviCAttribute; }
            set { this.iviCAttribute = value; }
        }

        public RangeCheckInfo RangeCheck
        {
            get { return this.rangeCheck; }
            set { this.rangeCheck = value; }
        }

        public SimulationInfo Simulation
        {
            get { return this.simulation; }
            set { this.simulation = value; }
        }

        /// <summary>
        /// Gets or sets whether the getter needs an initialized session.
        /// </summary>
        public bool GetterInitRequired
        {
            get { return this.getterInitRequired; }
            set { this.getterInitRequired = value; }
        }

        /// <summary>
        /// Gets or sets whether the setter needs an initialized session.
        /// </summary>
        public bool SetterInitRequired
        {
            get { return this.setterInitRequired; }
            set { this.setterInitRequired = value; }
        }

        public ModelSpecificCollection<PropertyInstrumentCommandInfo> InstrumentCommandMap
        {
            get { return this.instrumentCommandMap; }
            private set { this.instrumentCommandMap = value; }
        }

        public bool IsReadable
        {
            get { return this.Access != PropertyAccess.WriteOnly; }
        }

        public bool IsWritable
        {
            get { return this.Access != PropertyAccess.ReadOnly; }
        }

        /// <summary>
        /// Gets whether this is an indexer: a property that takes parameters.
        /// </summary>
        public bool IsIndexer
        {
            get { return this.Parameters.Count > 0; }
        }

        public IviNetProperty ImplementedProperty
        {
            get
            {
                if (this.ImplementedInterfaceMembers.Count > 1)
                {
                    throw new AmbiguousMatchException("The property implements more than one interface member.");
                }
                return this.ImplementedInterfaceMembers.OfType<IviNetProperty>().FirstOrDefault();
            }
        }

        public IviNetProperty GetInterfaceProperty()
        {
            return (IviNetProperty)this.GetInterfaceMember();
        }

        public IviNetProperty GetImplementationProperty(IviNetDriver driver)
        {
            return (IviNetProperty)this.GetImplementationMember(driver);
        }

        public bool IsRepeatedCapabilityManagementProperty
        {
            get
            {
                return this.Kind == AttributeKind.RepCapCount || this.Kind == AttributeKind.RepCapIndexer ||
                       this.Kind == AttributeKind.RepCapName || this.Kind == AttributeKind.RepCapSelector;
            }
        }

        /// <summary>
        /// Gets whether this read-only property returns one of the driver's own interfaces (a
        /// node of the driver hierarchy).
        /// </summary>
        public bool IsInterfaceReferenceProperty
        {
            get
            {
                IviNetInterface intf = this.Type as IviNetInterface;
                return intf != null && this.Access == PropertyAccess.ReadOnly && this.Parameters.Count == 0 && !intf.Assembly.IsImported;
            }
        }

        /// <summary>
        /// Gets whether this is the indexer of a repeated capability collection (this[string name]).
        /// </summary>
        public bool IsRepeatedCapabilityIndexer
        {
            get
            {
                return this.AssociatedRepeatedCapability != null && this.Kind == AttributeKind.RepCapIndexer &&
                       this.Type is IviNetInterface && this.Access == PropertyAccess.ReadOnly && this.Parameters.Count == 1;
            }
        }

        public bool IsRepeatedCapabilityCountProperty
        {
            get
            {
                return this.AssociatedRepeatedCapability != null && this.Kind == AttributeKind.RepCapCount &&
                       this.Type == IviNetPrimitiveType.Int32 && this.Access == PropertyAccess.ReadOnly;
            }
        }

        public bool IsRepeatedCapabilitySelectorProperty
        {
            get
            {
                return this.AssociatedRepeatedCapability != null && this.Kind == AttributeKind.RepCapSelector &&
                       this.Type == IviNetPrimitiveType.String && this.Access == PropertyAccess.ReadWrite;
            }
        }

        /// <summary>
        /// Gets whether the driver can simulate the property: a plain, non-indexed property of an
        /// enum with members or of one of the simulatable types (<see cref="IviNetSimulatableTypeNames"/>),
        /// looked up in <paramref name="typeCache"/>.
        /// </summary>
        public bool CanSimulate(IviNetTypeCache typeCache)
        {
            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            if (this.IsRepeatedCapabilityManagementProperty || this.IsInterfaceReferenceProperty || this.Type.IsArray || this.IsDirectIOMember || this.Parameters.Count > 0)
            {
                return false;
            }

            IviNetEnum enumType = this.Type as IviNetEnum;
            if (enumType != null)
            {
                return enumType.Members.Count > 0;
            }

            return IviNetSimulatableTypeNames.All.Any(name => typeCache.LookupType(name) == this.Type);
        }

        /// <summary>
        /// Gives the members reached through this property: those of the interface an interface
        /// reference property returns, and (when asked) of a repeated capability's item interface.
        /// </summary>
        public IEnumerable<IviNetTypeMember> GetChildTypeMembers(bool includeChildRepCaps)
        {
            IviNetInterface intf = this.Type as IviNetInterface;
            if (intf != null && (this.IsInterfaceReferenceProperty || (includeChildRepCaps && this.IsRepeatedCapabilityIndexer)))
            {
                return intf.GetAllMembersAndChildMembers(includeChildRepCaps);
            }
            return Enumerable.Empty<IviNetTypeMember>();
        }

        public override bool HasOutput
        {
            get { return this.IsReadable; }
        }

        public override bool IsDirectIOMember
        {
            get { return false; }
        }

        public override string GetCSharpSignature(FormatOptions options)
        {
            StringBuilder signature = new StringBuilder();
            if (options.HasFlag(FormatOptions.ReturnType))
            {
                signature.Append(this.Type.GetCSharpName(options));
                signature.Append(' ');
            }
            if (options.HasFlag(FormatOptions.ParentType))
            {
                signature.Append(this.ParentType.GetCSharpName(options));
                signature.Append('.');
            }
            // An indexer is written as "this[...]", as C# declares it.
            if (this.IsIndexer)
            {
                signature.Append("this[");
                signature.Append(string.Join(", ", this.Parameters.Select(p => p.GetCSharpName(options))));
                signature.Append(']');
            }
            else
            {
                signature.Append(this.Name);
            }
            return signature.ToString();
        }

        public override bool HasSignature(IviNetTypeMember typeMember, bool ignoreImplementedInterfaces, IEnumerable<IviNetGenericParameter> wildcardTypes)
        {
            if (typeMember == null)
            {
                throw new ArgumentNullException("typeMember");
            }

            IviNetProperty prop = typeMember as IviNetProperty;
            if (prop == null)
            {
                return false;
            }

            return this.HasSignature(
                prop.Name,
                prop.Parameters.Select(p => p.Type).ToList(),
                new IviNetGenericParameter[0],
                prop.GetImplementedInterfaces().FirstOrDefault(),
                ignoreImplementedInterfaces,
                wildcardTypes);
        }

        protected internal override bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes)
        {
            return base.IsReferencingType(type, visitedTypes) ||
                   this.Type.IsReferencingType(type, false, visitedTypes);
        }

        protected internal override void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes)
        {
            base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            this.Type.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
        }

        internal override void ReplaceGenericParametersInTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            foreach (IviNetParameter p in this.Parameters)
            {
                p.Type = p.Type.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
            }
            this.Type = this.Type.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
        }

        /// <summary>
        /// Copies range check, simulation and the command map beyond what the base copies;
        /// properties added to this class must be added here too.
        /// </summary>
        public override void CopyImplementationFrom(IviNetTypeMember member)
        {
            base.CopyImplementationFrom(member);

            IviNetProperty prop = (IviNetProperty)member;
            this.RangeCheck = (RangeCheckInfo)prop.RangeCheck.Clone();
            this.Simulation = (SimulationInfo)prop.Simulation.Clone();
            this.InstrumentCommandMap = (ModelSpecificCollection<PropertyInstrumentCommandInfo>)prop.InstrumentCommandMap.Clone();
        }

        internal override object Clone(Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
        {
            IviNetProperty prop = (IviNetProperty)base.Clone(clonedTypeCache, typeCache);
            prop.RangeCheck = (RangeCheckInfo)this.RangeCheck.Clone();
            prop.Simulation = (SimulationInfo)this.Simulation.Clone();
            prop.InstrumentCommandMap = (ModelSpecificCollection<PropertyInstrumentCommandInfo>)this.InstrumentCommandMap.Clone();
            return prop;
        }

        /// <summary>
        /// Getter and setter commands are parsed as printf strings; each one whose text changes is
        /// reported, and stored only when apply is true.
        /// </summary>
        public override IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
        {
            List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();
            foreach (var pair in this.InstrumentCommandMap)
            {
                string transformedGetterCommand = InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag, PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.Transform(pair.Value.GetterCommand, selector, transform);
                if (transformedGetterCommand != pair.Value.GetterCommand)
                {
                    string oldCommand = pair.Value.GetterCommand;
                    if (apply)
                    {
                        pair.Value.GetterCommand = transformedGetterCommand;
                    }
                    changes.Add(new InstrumentCommandChange(pair.Key, oldCommand, transformedGetterCommand, InstrumentCommandChangeKind.GetterCommand));
                }
            }
            foreach (var pair in this.InstrumentCommandMap)
            {
                string transformedSetterCommand = InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag, PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.Transform(pair.Value.SetterCommand, selector, transform);
                if (transformedSetterCommand != pair.Value.SetterCommand)
                {
                    string oldCommand = pair.Value.SetterCommand;
                    if (apply)
                    {
                        pair.Value.SetterCommand = transformedSetterCommand;
                    }
                    changes.Add(new InstrumentCommandChange(pair.Key, oldCommand, transformedSetterCommand, InstrumentCommandChangeKind.SetterCommand));
                }
            }
            return changes;
        }

        /// <summary>
        /// Getter responses are parsed as scanf strings, with the same dry-run rule as TransformCommands.
        /// </summary>
        public override IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
        {
            List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();
            foreach (var pair in this.InstrumentCommandMap)
            {
                string transformedResponse = InstrumentCommandOrResponseParser<IviNetInstrumentResponseSpecifier, IviNetInstrumentResponseParamTag, ScanfToken, IviNetParameter, IviNetType, ScanfNumericToken, ScanfStringToken>.Transform(pair.Value.GetterResponse, selector, transform);
                if (transformedResponse != pair.Value.GetterResponse)
                {
                    string oldResponse = pair.Value.GetterResponse;
                    if (apply)
                    {
                        pair.Value.GetterResponse = transformedResponse;
                    }
                    changes.Add(new InstrumentCommandChange(pair.Key, oldResponse, transformedResponse, InstrumentCommandChangeKind.GetterResponse));
                }
            }
            return changes;
        }

        public override void Validate(HashSet<IviNetType> validatedTypes, IviNetTypeMemberContainer parentType, DriverBase driver)
        {
            if (parentType == null)
            {
                throw new ArgumentNullException("parentType");
            }
        }

        string IStateCacheInvalidator.DisplayName
        {
            get { return string.Format(CultureInfo.InvariantCulture, "IviNetProperty '{0}.{1}'", this.ParentType.Name, this.Name); }
        }
    }
}

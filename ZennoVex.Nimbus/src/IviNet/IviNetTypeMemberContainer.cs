/*
 * Models a type that owns methods, properties and events plus a list of base interfaces, and
 * extends the base type's cloning, generic substitution, reference replacement, reference
 * collection and validation to cover those parts. For a generic constructed type, members are
 * filled in lazily. MakeGenericType marks a new construction as lacking members.
 * EnsureTypeMembersExist later either imports them or clones the generic type definition's members
 * into this type, using a map from the definition and its parameters to this type and its
 * arguments. Recursive walks share a visitedTypes set, which stops them from going round cycles
 * between types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The debugger shows the result of GetDebugDisplay: the C# name with generic arguments and the
    /// method, property and event counts.
    /// </summary>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public abstract class IviNetTypeMemberContainer : IviNetType
    {
        /// <summary>
        /// Backing flag for MembersExist. False means the member collections have not been
        /// populated yet; it only matters for generic constructed types.
        /// </summary>
        private bool _membersExist;
        private Collection<IviNetInterface> _baseInterfaces;
        private IviNetMethodCollection _methods;
        private NamedItemCollection<IviNetProperty> _properties;
        private NamedItemCollection<IviNetEvent> _events;

        /// <summary>
        /// Forwards the generic parameter names to the base type, then starts with empty member
        /// collections and no base interfaces.
        /// </summary>
        protected IviNetTypeMemberContainer(params string[] genericParamName)
            : base(genericParamName)
        {
            Initialize();
        }

        /// <summary>
        /// Wraps an imported reflection Type; members start empty here and are filled in by other
        /// code.
        /// </summary>
        protected IviNetTypeMemberContainer(Type importedType)
            : base(importedType)
        {
            Initialize();
        }

        /// <summary>
        /// Properties and events are keyed by their Name through the selector passed to
        /// NamedItemCollection; methods use their own collection type. MembersExist starts false,
        /// but the getter hides that for types that are not generic constructions.
        /// </summary>
        private void Initialize()
        {
            _membersExist = false;
            BaseInterfaces = new Collection<IviNetInterface>();
            Events = new NamedItemCollection<IviNetEvent>(e => e.Name);
            Methods = new IviNetMethodCollection();
            Properties = new NamedItemCollection<IviNetProperty>(p => p.Name);
        }

        public bool MembersExist
        {
            // Any type that is not a generic construction always reports true, so the lazy flag
            // only affects constructed generics. For a constructed generic with the flag false,
            // callers must run EnsureTypeMembersExist before relying on the member collections.
            get { return !IsGenericConstructedType || _membersExist; }
            internal set { _membersExist = value; }
        }

        public Collection<IviNetInterface> BaseInterfaces
        {
            get { return _baseInterfaces; }
            private set { _baseInterfaces = value; }
        }

        public IviNetMethodCollection Methods
        {
            get { return _methods; }
            private set { _methods = value; }
        }

        public NamedItemCollection<IviNetProperty> Properties
        {
            get { return _properties; }
            private set { _properties = value; }
        }

        public NamedItemCollection<IviNetEvent> Events
        {
            get { return _events; }
            private set { _events = value; }
        }

        /// <summary>
        /// True when DerivesFromType finds the common IEnumerable interface. In this class that
        /// means it appears somewhere in the transitive base interface set.
        /// </summary>
        public override bool IsEnumerable
        {
            get { return DerivesFromType(IviNetCommonType.IEnumerable); }
        }

        /// <summary>
        /// Routes a member into Methods, Properties or Events by its runtime kind. A member that is
        /// none of the three is silently ignored.
        /// </summary>
        public void AddMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            var meth = member as IviNetMethod;
            if (meth != null)
            {
                this.Methods.Add(meth);
                return;
            }

            var prop = member as IviNetProperty;
            if (prop != null)
            {
                this.Properties.Add(prop); 
                return;
            }

            var evt = member as IviNetEvent;
            if (evt != null)
            {
                this.Events.Add(evt);
            }
        }

        /// <summary>
        /// Mirrors AddMember: removes from the matching collection, and quietly does nothing for
        /// any other member kind.
        /// </summary>
        public void RemoveMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            var meth = member as IviNetMethod;
            if (meth != null)
            {
                this.Methods.Remove(meth);
                return;
            }

            var prop = member as IviNetProperty;
            if (prop != null)
            {
                this.Properties.Remove(prop);
                return;
            }

            var evt = member as IviNetEvent;
            if (evt != null)
            {
                this.Events.Remove(evt);
            }
        }

        /// <summary>
        /// Counts only members declared on this type; members inherited through base interfaces are
        /// not considered.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.Methods.Count == 0
                       && this.Properties.Count == 0
                       && this.Events.Count == 0;
            }
        }

        /// <summary>
        /// Hides the base property with a narrower type. The getter casts, so a definition that is
        /// not a member container throws InvalidCastException here.
        /// </summary>
        public new IviNetTypeMemberContainer GenericTypeDefinition
        {
            get { return (IviNetTypeMemberContainer)base.GenericTypeDefinition; }
            set { base.GenericTypeDefinition = value; }
        }

        /// <summary>
        /// Adds base interface traversal to the base check. A type already in visitedTypes returns
        /// false at once, which keeps cyclic references between types from recursing forever.
        /// </summary>
        protected internal override bool IsReferencingType(IviNetType type, bool searchBaseTypes,
                                                           HashSet<IviNetType> visitedTypes)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (visitedTypes == null)
            {
                throw new ArgumentNullException("visitedTypes");
            }

            if (visitedTypes.Contains(this))
            {
                return false;
            }

            if (base.IsReferencingType(type, searchBaseTypes, visitedTypes))
            {
                return true;
            }

            // Base interfaces are searched only when asked for and only on a type definition. Each
            // interface is called with searchBaseTypes false, so its own base interfaces are not
            // searched through this path.
            return searchBaseTypes
                   && this.IsTypeDefinition
                   && this.BaseInterfaces.Any(i => i.IsReferencingType(type, false,
                                                                       visitedTypes));
        }

        /// <summary>
        /// The base signature has no searchBaseTypes flag, so this entry point always includes base
        /// interfaces.
        /// </summary>
        protected internal override bool GetAllReferencedTypesFromAssembly(IviNetAssembly asm,
                                                                           HashSet<IviNetType> resultSet,
                                                                           HashSet<IviNetType> visitedTypes)
        {
            return GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, true);
        }

        /// <summary>
        /// Collects referenced types from the given assembly into resultSet, covering this type,
        /// its own members and, optionally, its direct base interfaces.
        /// </summary>
        protected internal virtual bool GetAllReferencedTypesFromAssembly(IviNetAssembly asm,
                                                                          HashSet<IviNetType> resultSet,
                                                                          HashSet<IviNetType> visitedTypes,
                                                                          bool searchBaseTypes)
        {
            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }

            if (visitedTypes == null)
            {
                throw new ArgumentNullException("visitedTypes");
            }

            // If the base pass returns false, members and interfaces are not visited and false is
            // passed up.
            if (!base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes))
            {
                return false;
            }

            foreach (var member in this.GetMembers())
            {
                member.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }

            if (searchBaseTypes)
            {
                foreach (var @interface in this.BaseInterfaces)
                {
                    // Passing false limits the walk to the direct base interfaces; their own base
                    // interfaces are not followed from here.
                    @interface.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Imported types, and constructions of an imported definition, never count as
        /// implementation types. Every other type defers to the abstract
        /// InternalIsImplementationType.
        /// </summary>
        public bool IsImplementationType
        {
            get
            {
                if (IsImported || (IsGenericConstructedType &&
                                             GenericTypeDefinition.IsImported))
                {
                    return false;
                }

                return InternalIsImplementationType;
            }
        }

        public bool IsImplementationInterface
        {
            get
            {
                return this is IviNetInterface && this.IsImplementationType;
            }
        }

        protected abstract bool InternalIsImplementationType
        {
            get;
        }

        /// <summary>
        ///     Constructs a generic implementation type using this type as the generic type definition, 
        ///     substituting the specified type arguments.
        /// </summary>
        /// <param name="typeCache">Cache to use when looking for existing types
        ///     in the generic instance.</param>
        /// <param name="typeArguments">
        ///     List of type arguments to substitute for this generic type's generic parameters.
        /// </param>
        /// <param name="createdNew">
        ///     Set to true if the type was newly constructed, or false if a matching type was 
        ///     already in the cache.
        /// </param>
        /// <returns>
        ///     The constructed type.
        /// </returns>
        /// <remarks>
        ///     If a generic implementation type with the same type arguments already exists in this 
        ///     type's generic type definition, the existing type is returned (i.e. a new type is not 
        ///     instantiated).
        /// </remarks>
        protected override IviNetType MakeGenericType(IviNetTypeCache typeCache, IList<IviNetType> typeArguments,
                                                      out bool createdNew)
        {
            // When the base returns a construction that was already cached, createdNew is false
            // and the existing type keeps its MembersExist state.
            var type = (IviNetTypeMemberContainer)base.MakeGenericType(typeCache, typeArguments, out createdNew);
            if (createdNew)
            {
                // A freshly constructed type has no members yet; EnsureTypeMembersExist will clone
                // or import them when first needed.
                type.MembersExist = false;
            }
            return type;
        }

        /// <summary>
        /// Substitutes generic parameters through this type, in order: base type data first, then
        /// each base interface, then member types. An already visited type is skipped, which breaks
        /// cycles.
        /// </summary>
        internal override void ReplaceGenericParameters(IDictionary<IviNetGenericParameter, IviNetType> argMap,
                                                        HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            if (visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceGenericParameters(argMap, visitedTypes, typeCache);

            for (var i = 0; i < this.BaseInterfaces.Count; ++i)
            {
                // Each base interface is replaced by index because the substitution may return a
                // different interface instance.
                this.BaseInterfaces[i]
                    = (IviNetInterface)this.BaseInterfaces[i].ReplaceGenericParametersInType(argMap, visitedTypes,
                                                                                          typeCache);
            }

            this.ReplaceGenericParametersInMemberTypes(argMap, visitedTypes, typeCache);
        }

        private void ReplaceGenericParametersInMemberTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap,
                                                           HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            // Uses GetAllMembers(false), so only members of this type are rewritten, not members
            // inherited from interfaces.
            foreach (var member in GetAllMembers(false))
            {
                member.ReplaceGenericParametersInTypes(argMap, visitedTypes, typeCache);
            }
        }

        /// <summary>
        /// Replaces every reference to oldType with newType in this type, its base interfaces and
        /// its member signatures. Imported types and already visited types are left alone.
        /// replacedType carries only what the base call reports.
        /// </summary>
        protected override void ReplaceTypeReferences(IviNetType oldType, IviNetType newType,
                                                      HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache,
                                                      out bool replacedType)
        {
            if (visitedTypes == null)
            {
                throw new ArgumentNullException("visitedTypes");
            }

            replacedType = false;

            if (IsImported || visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache, out replacedType);

            for (var i = 0; i < this.BaseInterfaces.Count; ++i)
            {
                this.BaseInterfaces[i]
                    = (IviNetInterface)this.BaseInterfaces[i].ReplaceTypeReferencesInType(oldType, newType,
                                                                                    visitedTypes, typeCache);
            }

            ReplaceTypeReferencesInMemberTypes(oldType, newType, visitedTypes, typeCache);
        }

        /// <summary>
        /// Rewrites each signature slot in place: method parameter and return types, property
        /// parameter and value types, and event delegates. Each slot is assigned whatever
        /// ReplaceTypeReferencesInType returns.
        /// </summary>
        private void ReplaceTypeReferencesInMemberTypes(IviNetType oldType, IviNetType newType,
                                                        HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            foreach (var meth in Methods)
            {
                foreach (var param in meth.Parameters)
                {
                    param.Type = param.Type.ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache);
                }
                meth.ReturnValueType = meth.ReturnValueType.ReplaceTypeReferencesInType(oldType, newType,
                                                                                       visitedTypes, typeCache);
            }
            
            foreach (var prop in Properties)
            {
                foreach (var param in prop.Parameters)
                {
                    param.Type = param.Type.ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache);
                }
                prop.Type = prop.Type.ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache);
            }

            foreach (var evt in Events)
            {
                evt.Delegate = (IviNetDelegate)evt.Delegate.ReplaceTypeReferencesInType(oldType, newType,
                                                                                       visitedTypes, typeCache);
            }
        }

        /// <summary>
        /// Keeps a generic construction in step when a member is added to its generic type
        /// definition, and returns the cloned member, already added to this type. The member's
        /// parent must be a generic type definition, this type must be a construction of exactly
        /// that definition, and otherwise InvalidOperationException is thrown.
        /// </summary>
        public IviNetTypeMember UpdateForAddGenericTypeDefinitionMember(IviNetTypeMember genericTypeDefinitionMember,
                                                                        IviNetTypeCache typeCache)
        {
            if (genericTypeDefinitionMember == null)
            {
                throw new ArgumentNullException("genericTypeDefinitionMember");
            }

            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            if (!genericTypeDefinitionMember.ParentType.IsGenericTypeDefinition)
            {
                throw new InvalidOperationException(Resources.ExceptionMemberParentTypeNotGenericTypeDefinitionText);
            }

            if (!this.IsGenericConstructedType)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeNotGenericConstructedTypeText);
            }

            if (this.GenericTypeDefinition != genericTypeDefinitionMember.ParentType)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeGenericTypeDefinitionMismatchText);
            }
			
            // If this construction has not populated its members yet, nothing is cloned now. When
            // EnsureTypeMembersExist runs later, it clones every member of the definition,
            // including the new one.
            if (!MembersExist)
            {
                return null;
            }

            // Maps the definition to this type and each definition parameter to the matching
            // argument. For example, a definition with parameter T constructed with argument A
            // gives {definition→this, T→A}. Duplicate keys would make Add throw.
            var genericTypeMap = new Dictionary<IviNetType, IviNetType>();

	        genericTypeMap.Add(this.GenericTypeDefinition, this);
            for (var i = 0; i < this.GenericTypeDefinition.GenericArguments.Count; ++i)
            {
	            genericTypeMap.Add(GenericTypeDefinition.GenericArguments[i],
	                               this.GenericArguments[i]);
            }
	        
            // Holds the same parameter-to-argument pairs, typed for
            // ReplaceGenericParametersInTypes. The cast requires every definition argument to be
            // an IviNetGenericParameter.
            var genericParamMap = new Dictionary<IviNetGenericParameter, IviNetType>();
	        
            for (var i = 0; i < this.GenericTypeDefinition.GenericArguments.Count; ++i)
            {
                genericParamMap.Add((IviNetGenericParameter)this.GenericTypeDefinition.GenericArguments[i],
                                    this.GenericArguments[i]);
            }

			IviNetTypeMember clonedMember = null;

            // Dispatches on member kind. Anything that is neither a method nor a property is cast
            // to IviNetEvent, so any other kind throws InvalidCastException.
            var genericTypeDefinitionMethod = genericTypeDefinitionMember as IviNetMethod;

			if (genericTypeDefinitionMethod != null)
			{
                // Generic method parameters are not cloned, so the method's own type parameters
                // map to themselves.
                clonedMember = CloneMethodMember(genericTypeDefinitionMethod, typeCache, this,
                                                 false, genericTypeMap);
			}
			else
			{
				var genericTypeDefinitionProperty = genericTypeDefinitionMember as IviNetProperty;

			    if (genericTypeDefinitionProperty != null)
                {
                    clonedMember = CloneProperty(genericTypeDefinitionProperty, typeCache,
                                                 this, genericTypeMap);
                }
                else
                {
                    clonedMember = CloneEvent((IviNetEvent)genericTypeDefinitionMember,
                                              typeCache, this, genericTypeMap);
                }
			}

            // A fresh visited set ensures no earlier traversal blocks substitution inside the new
            // member.
            clonedMember.ReplaceGenericParametersInTypes(genericParamMap, new HashSet<IviNetType>(),
                                                         typeCache);

	        return clonedMember;
        }

        /// <summary>
        /// Keeps a construction in step when a base interface is added to its generic type
        /// definition. The preconditions are the same as for members, and each violation throws
        /// InvalidOperationException.
        /// </summary>
        public IviNetInterface UpdateForAddGenericTypeDefinitionBaseInterface(
            IviNetTypeMemberContainer genericTypeDefinition, IviNetInterface baseInterface, IviNetTypeCache typeCache)
        {
            if (genericTypeDefinition == null)
            {
                throw new ArgumentNullException("genericTypeDefinition");
            }

            if (baseInterface == null)
            {
                throw new ArgumentNullException("baseInterface");
            }

            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            if (!genericTypeDefinition.IsGenericTypeDefinition)
            {
                throw new InvalidOperationException(Resources.ExceptionParameterNotGenericTypeDefinitionText);
            }

            if (!this.IsGenericConstructedType)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeNotGenericConstructedTypeText);
            }

            if (GenericTypeDefinition != genericTypeDefinition)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeGenericTypeDefinitionMismatchText);
            }

            // An interface with no generic parameters is the same for every construction, so it is
            // shared as is and null is returned to signal that nothing new was created.
            if (!baseInterface.ContainsGenericParameters)
            {
                BaseInterfaces.Add(baseInterface);
                return null;
            }

            // Select turns the arguments into their indices 0..n-1. ToDictionary then keys each
            // definition parameter to this type's argument at the same index; with two parameters
            // this gives {T0→A0, T1→A1}. Unlike the member map, the definition itself is not
            // included.
            var genericTypeMap = genericTypeDefinition.GenericArguments
                .Select((a, idx) => idx)
                .ToDictionary(k => genericTypeDefinition.GenericArguments[k], GenericArgumentMapFunc);

            // The interface is cloned with its members through the map, then registered in the
            // cache as a non-imported type before it is attached.
            var newInterface = (IviNetInterface)baseInterface.Clone(typeCache, IviNetTypeCloneOptions.CloneMembers,
                                                                    genericTypeMap);

            typeCache.AddNonImportedType(newInterface, false);
            BaseInterfaces.Add(newInterface);

            return newInterface;
        }

        /// <summary>
        /// Only interface targets can match here, and the check is against the whole transitive
        /// base interface set. A non-interface target returns false.
        /// </summary>
        public virtual bool DerivesFromType(IviNetTypeMemberContainer type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var @interface = type as IviNetInterface;

            return @interface != null && GetAllBaseInterfaces().Contains(@interface);
        }

        /// <summary>
        /// Tests against the IDriverNode type held in the driver's type cache, not against an
        /// imported reflection type.
        /// </summary>
        public bool DerivesFromIDriverNode(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            return DerivesFromType(driver.IviNetTypeCache.NimbusClassLibraryTypes.IDriverNode);
        }

        /// <summary>
        /// In this class the base types are exactly the transitive base interfaces.
        /// </summary>
        public virtual IEnumerable<IviNetTypeMemberContainer> GetAllBaseTypes()
        {
            foreach (var baseInterface in GetAllBaseInterfaces())
            {
                yield return baseInterface;
            }
        }

        /// <summary>
        /// Returns a HashSet, so an interface reached along several paths appears once, and the
        /// order is not meaningful.
        /// </summary>
        public IEnumerable<IviNetInterface> GetAllBaseInterfaces()
        {
            var interfaces = new HashSet<IviNetInterface>();

            GetAllBaseInterfaces(interfaces);

            return interfaces;
        }

        /// <summary>
        /// Adds all direct and indirect base interfaces of this type to the caller's set, which
        /// also serves as the record of what has already been gathered.
        /// </summary>
        protected void GetAllBaseInterfaces(HashSet<IviNetInterface> interfaces)
        {
            if (interfaces == null)
            {
                throw new ArgumentNullException("interfaces");
            }

            // Where is evaluated as the loop advances. An interface already added by an earlier
            // nested recursion is therefore skipped and not walked again.
            foreach (var baseInterface in BaseInterfaces.Where(i => !interfaces.Contains(i)))
            {
                interfaces.Add(baseInterface);

                // Each nested interface is added and then walked itself, so interfaces at any
                // depth are gathered.
                foreach (var nestedInterface in baseInterface.BaseInterfaces)
                {
                    interfaces.Add(nestedInterface);
                    nestedInterface.GetAllBaseInterfaces(interfaces);
                }
            }
        }

        /// <summary>
        /// Filters the abstract GetAllMembers by kind; the flag decides whether members inherited
        /// from interfaces are included.
        /// </summary>
        public IEnumerable<IviNetMethod> GetAllMethods(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetMethod>();
        }

        public IEnumerable<IviNetProperty> GetAllProperties(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetProperty>();
        }

        public IEnumerable<IviNetEvent> GetAllEvents(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetEvent>();
        }

        /// <summary>
        /// Implemented by each concrete kind. The flag decides whether members inherited through
        /// base interfaces are returned as well as this type's own.
        /// </summary>
        public abstract IEnumerable<IviNetTypeMember> GetAllMembers(bool includeInheritedInterfaceMembers);

        /// <summary>
        /// Lazily yields only members declared on this type, methods first, then properties, then
        /// events.
        /// </summary>
        protected IEnumerable<IviNetTypeMember> GetMembers()
        {
            foreach (var method in this.Methods)
            {
                yield return method;
            }

            foreach (var prop in this.Properties)
            {
                yield return prop;
            }

            foreach (var evt in this.Events)
            {
                yield return evt;
            }
        }

        /// <summary>
        /// Returns the first match in collection order, so with overloads only the earliest one is
        /// found. The comparison is ordinal, optionally ignoring case, and null is returned when
        /// nothing matches.
        /// </summary>
        public IviNetMethod FindMethodByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (var meth in this.Methods)
            {
                if (string.Compare(meth.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return meth;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search rules as FindMethodByName, applied to properties.
        /// </summary>
        public IviNetProperty FindPropertyByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (var prop in this.Properties)
            {
                if (string.Compare(prop.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return prop;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search rules as FindMethodByName, applied to events.
        /// </summary>
        public IviNetEvent FindEventByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (var evt in Events)
            {
                if (string.Compare(evt.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches own members only. When a name is shared, a method wins over a property and a
        /// property over an event.
        /// </summary>
        public IviNetTypeMember FindMemberByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            var meth = FindMethodByName(name, ignoreCase);

            if (meth != null)
            {
                return meth;
            }

            var prop = FindPropertyByName(name, ignoreCase);

            if (prop != null)
            {
                return prop;
            }

            var evt = FindEventByName(name, ignoreCase);

            if (evt != null)
            {
                return evt;
            }

            return null;
        }

        /// <summary>
        /// Delegates the naming scheme to StringUtility.GetUniqueName and supplies CanUseName as
        /// the test of whether a candidate is free.
        /// </summary>
        public string GetUniqueMemberName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            return StringUtility.GetUniqueName(baseName, this.CanUseName);
        }

        /// <summary>
        /// A name is free only if no member, including those inherited from interfaces, has it
        /// under exact, case-sensitive equality.
        /// </summary>
        private bool CanUseName(string name)
        {
            return !(this.GetAllMembers(true).Any(m => m.Name == name));
        }

        /// <summary>
        /// Fills the resource format with the C# name and the three member counts for the debugger
        /// view.
        /// </summary>
        private string GetDebugDisplay()
        {
            return string.Format(Resources.TypeDebugDisplayTextFormat, 
                this.GetCSharpName(FormatOptions.GenericArguments),
                Methods.Count, Properties.Count, Events.Count);
        }

        /// <summary>
        /// Thin wrapper that runs a base interface's own validation with the shared set of already
        /// validated types.
        /// </summary>
        private static void ValidateDerivedType(IviNetType type, HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            type.Validate(validatedTypes, driver);
        }

        /// <summary>
        /// Validates a member with this type passed as its owning context.
        /// </summary>
        private void ValidateMemberType(IviNetTypeMember member, HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            member.Validate(validatedTypes, this, driver);
        }

        /// <summary>
        /// Validates base interfaces first, then methods, properties and events. All calls share
        /// validatedTypes, so each type is checked only once across the graph.
        /// </summary>
        protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            foreach (var interfaceType in BaseInterfaces)
            {
                ValidateDerivedType(interfaceType, validatedTypes, driver);
            }

            foreach (var method in Methods)
            {
                ValidateMemberType(method, validatedTypes, driver);
            }

            foreach (var prop in Properties)
            {
                ValidateMemberType(prop, validatedTypes, driver);
            }

            foreach (var evt in Events)
            {
                ValidateMemberType(evt, validatedTypes, driver);
            }
        }

        /// <summary>
        /// Populates members on first use. For types that are not generic constructions
        /// MembersExist is already true, so only the base interface walk runs.
        /// </summary>
        public virtual void EnsureTypeMembersExist(IviNetTypeCache typeCache)
        {
            if (!MembersExist)
            {
                if (IsGenericConstructedType)
                {
                    // An imported construction gets its members from the assembly importer.
                    // typeCache is required only on the non-imported path.
                    if (IsImported)
                    {
                        IviNetAssemblyImporter.ImportTypeMembers(this);
                    }
                    else
                    {
                        if (typeCache == null)
                        {
                            throw new ArgumentNullException("typeCache");
                        }

                        // Determine the generic type map that will be common for the duration of creating this type's members
                        var typeMap = new Dictionary<IviNetType, IviNetType>();
                        typeMap.Add(GenericTypeDefinition, this);
                        for (var i = 0; i < GenericTypeDefinition.GenericArguments.Count; i++)
                        {
                            typeMap.Add(GenericTypeDefinition.GenericArguments[i], GenericArguments[i]);
                        }

                        // The clone helpers add each copy straight into this type's collections
                        // and point its ParentType at this type.
                        GenericTypeDefinition.CloneMethodMembers(typeCache, this, false, typeMap);
                        GenericTypeDefinition.CloneProperties(typeCache, this, typeMap);
                        GenericTypeDefinition.CloneEvents(typeCache, this, typeMap);

                        // Update ourselfs to reflect the use of generics (T..., etc.)
                        var argMap = new Dictionary<IviNetGenericParameter, IviNetType>();
                        for (var i = 0; i < GenericTypeDefinition.GenericArguments.Count; i++)
                        {
                            argMap.Add((IviNetGenericParameter)GenericTypeDefinition.GenericArguments[i],
                                       GenericArguments[i]);
                        }
                        this.ReplaceGenericParametersInMemberTypes(argMap,
                                                                   new HashSet<IviNetType>(),
                                                                   typeCache);
                    }
                }

                // Set only after population finishes. If cloning or importing throws, the flag
                // stays false and a later call will try again.
                MembersExist = true;
            }


            // Runs on every call, whether or not this type's members were already populated, so
            // the whole base interface graph is visited each time.
            foreach (var iface in this.BaseInterfaces)
            {
                iface.EnsureTypeMembersExist(typeCache);
            }
        }

        /// <summary>
        /// Clones the type, and its members only when the CloneMembers flag is set. clonedTypeCache
        /// maps original types to their clones and is used to rewrite member signatures.
        /// </summary>
        public override object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options,
                                     Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            var clone = (IviNetTypeMemberContainer) base.Clone(typeCache, options, clonedTypeCache);

            // The clone gets its own empty collections here, and the Clone helpers below fill
            // them.
            clone.Methods = new IviNetMethodCollection();
            clone.Properties = new NamedItemCollection<IviNetProperty>(p => p.Name);
            clone.Events = new NamedItemCollection<IviNetEvent>(e => e.Name);

            // Both options are bit flags tested by masking; CloneGenericMethodParameters only
            // matters when members are cloned.
            if ((options & IviNetTypeCloneOptions.CloneMembers) == IviNetTypeCloneOptions.CloneMembers)
            {
                var cloneGenericMethodParameters =
                    (options & IviNetTypeCloneOptions.CloneGenericMethodParameters) ==
                    IviNetTypeCloneOptions.CloneGenericMethodParameters;

                CloneMethodMembers(typeCache, clone, cloneGenericMethodParameters, clonedTypeCache);
                CloneProperties(typeCache, clone, clonedTypeCache);
                CloneEvents(typeCache, clone, clonedTypeCache);

                clone.MembersExist = true;
            }
            else
            {
                // Without members the flag is false. A constructed clone will then fill its
                // members lazily, while any other clone still reports true through the getter.
                clone.MembersExist = false;
            }
            
            // Base interfaces are always carried over, whichever options are set.
            CloneBaseInterfaces(typeCache, clone, clonedTypeCache);

            return clone;
        }

        private void CloneMethodMembers(IviNetTypeCache typeCache, IviNetTypeMemberContainer clone,
                                        bool cloneGenericMethodParameters, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            foreach (var meth in this.Methods)
            {
            	CloneMethodMember(meth, typeCache, clone, cloneGenericMethodParameters, clonedTypeCache);
            }
        }

        /// <summary>
        /// Clones one method onto clonedType and rewrites only the signature parts that depend on
        /// generic parameters that do not belong to the method itself.
        /// </summary>
        private static IviNetMethod CloneMethodMember(IviNetMethod meth, IviNetTypeCache typeCache, 
        		                                      IviNetTypeMemberContainer clonedType,
                                                      bool cloneGenericMethodParameters, Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            var clonedMethod = (IviNetMethod) meth.Clone(cloneGenericMethodParameters, clonedTypesCache, typeCache);
            clonedMethod.ParentType = clonedType;
            clonedType.Methods.Add(clonedMethod);

            // When method generic parameters are not cloned, each one is mapped to itself so
            // GetCloneType leaves it unchanged. Existing entries are kept as they are.
            if (!cloneGenericMethodParameters)
            {
                foreach (var genericParam in meth.GenericArguments)
                {
                    if (!clonedTypesCache.ContainsKey(genericParam))
                    {
                            clonedTypesCache.Add(genericParam, genericParam);
                    }
                }
            }

            // Selects parameters whose type involves generic parameters other than the method's
            // own, such as the declaring type's parameters. The matching cloned parameter is found
            // by name.
            var paramsWithGenericParams = meth.Parameters.Where(p => p.Type.GetContainedGenericParameters()
                .Except(meth.GenericArguments).Any());
            foreach (var p in paramsWithGenericParams)
            {
                clonedMethod.Parameters[p.Name].Type
                    = IviNetType.GetCloneType(typeCache, p.Type,
                                                            clonedTypesCache);
            }

            // The return type is rewritten under the same rule as the parameters.
            if (meth.ReturnValueType.GetContainedGenericParameters()
                .Except(meth.GenericArguments).Any())
            {
                clonedMethod.ReturnValueType
                    = IviNetType.GetCloneType(typeCache, meth.ReturnValueType,
                                                            clonedTypesCache);
            }

            return clonedMethod;
        }

        private void CloneProperties(IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
                                     Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            foreach (var prop in this.Properties)
            {
            	CloneProperty(prop, typeCache, clonedType, clonedTypesCache);
            }
        }

        /// <summary>
        /// Properties have no generic parameters of their own, so any generic parameter in a
        /// parameter type or the value type triggers a rewrite through the map.
        /// </summary>
        private static IviNetProperty CloneProperty(IviNetProperty prop, IviNetTypeCache typeCache, 
        		                                    IviNetTypeMemberContainer clonedType, Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            var clonedProperty = (IviNetProperty) prop.Clone(clonedTypesCache, typeCache);
            clonedProperty.ParentType = clonedType;
            clonedType.Properties.Add(clonedProperty);

            foreach (var p in prop.Parameters.Where(p => p.Type.ContainsGenericParameters))
            {
                clonedProperty.Parameters[p.Name].Type = IviNetType.GetCloneType(typeCache, p.Type, clonedTypesCache);
            }

            if (prop.Type.ContainsGenericParameters)
            {
                clonedProperty.Type = IviNetType.GetCloneType(typeCache, prop.Type, clonedTypesCache);
            }

            return clonedProperty;
        }

        private void CloneEvents(IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
                                 Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            foreach (var evt in this.Events)
            {
            	CloneEvent(evt, typeCache, clonedType, clonedTypesCache);
            }
        }

        /// <summary>
        /// Only the delegate type can depend on generic parameters, and it is rewritten only when
        /// it does.
        /// </summary>
        private static IviNetEvent CloneEvent(IviNetEvent evt, IviNetTypeCache typeCache, 
        		                              IviNetTypeMemberContainer clonedType, Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            var clonedEvent = (IviNetEvent)evt.Clone(clonedTypesCache, typeCache);
            clonedEvent.ParentType = clonedType;
            clonedType.Events.Add(clonedEvent);

            if (evt.Delegate.ContainsGenericParameters)
            {
                clonedEvent.Delegate = (IviNetDelegate)IviNetType.GetCloneType(typeCache, evt.Delegate, clonedTypesCache);
            }

            return clonedEvent;
        }

        /// <summary>
        /// Starts the clone with a new list. Interfaces without generic parameters are shared by
        /// reference, and the others are mapped through GetCloneType.
        /// </summary>
        private void CloneBaseInterfaces(IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
                                         Dictionary<IviNetType, IviNetType> clonedTypesCache)
        {
            clonedType.BaseInterfaces = new Collection<IviNetInterface>();

            foreach (var iface in this.BaseInterfaces)
            {
                IviNetInterface clonedInterface = iface;

                if (iface.ContainsGenericParameters)
                {
                    clonedInterface = (IviNetInterface) IviNetType.GetCloneType(typeCache, iface, clonedTypesCache);
                }
                
                clonedType.BaseInterfaces.Add(clonedInterface);
            }
        }

        /// <summary>
        /// Value selector for the map in UpdateForAddGenericTypeDefinitionBaseInterface: given
        /// index i, it returns this construction's i-th generic argument.
        /// </summary>
        private IviNetType GenericArgumentMapFunc(int index)
        {
            return this.GenericArguments[index];
        }
    }
}

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using ZennoVex.Utility;

    /// <summary>
    /// Base class for reference types in IviNet that may contain members
    /// (methods, properties, and events).
	/// </summary>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public abstract class IviNetTypeMemberContainer : IviNetType
    {
        private bool membersExist;
        private Collection<IviNetInterface> baseInterfaces;
        private IviNetMethodCollection methods;
        private NamedItemCollection<IviNetProperty> properties;
        private NamedItemCollection<IviNetEvent> events;

        /// <summary>
        /// Indicates whether the given instance is considered an "implementation type",
        /// that is, it may serve as the ParentType for an IviNetMethod.
        /// </summary>
        /// <remarks>
        /// This member is used to implement the public IsImplementationType member.
        /// </remarks>
        protected abstract bool InternalIsImplementationType { get; }

        /// <summary>
        /// Gets an enumerable collection of all members, including those inherited
        /// from base interfaces.
        /// </summary>
        public abstract IEnumerable<IviNetTypeMember> GetAllMembers(
            bool includeInheritedInterfaceMembers);
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="genericParamName">
        /// The name(s) of generic parameter(s), or null indicates a non-generic type.
        /// This will generally only be null if the type is generic,
        /// otherwise it should have a non-null value.
        /// </param>
        protected IviNetTypeMemberContainer(params string[] genericParamName)
            : base(genericParamName)
        {
			Init();
        }

        /// <summary>
        /// Constructor for imported reference types.
        /// </summary>
        /// <param name="importedType">
        /// The type that was imported that is represented by this IviNetType object.
        /// </param>
        protected IviNetTypeMemberContainer(Type importedType)
            : base(importedType)
        {
			Init();
        }

        void Init()
        {
            // This starts false, but it has effect only for generic constructed types, because
            // MembersExist returns true for all others.
            membersExist = false;
            this.BaseInterfaces = new Collection<IviNetInterface>();
			// Events and properties are keyed by name, so the collections index them by Name.
			this.Events = new NamedItemCollection<IviNetEvent>(m => m.Name);
            this.Methods = new IviNetMethodCollection();
			this.Properties = new NamedItemCollection<IviNetProperty>(p => p.Name);
        }

		/// <summary>
		/// Gets or sets a value that indicates whether this type's members
		/// are already present.
		/// </summary>
		/// <remarks>
        /// Imported types and generic construction types initially will not
        /// have their members imported yet.  This property indicates whether
        /// those members are present.  This would always be true for non-imported
        /// types.
		/// 
		/// This property is only intended for internal processing and is thus public
		/// but not accessible from outside the assembly.
		/// </remarks>
		public bool MembersExist
		{
            get
            {
                // If it's not a generic constructed type, then it will never be
                // imported, so just return true.
                if (!IsGenericConstructedType)
                {
                    return true;
                }

                return membersExist;
            }
			internal set { membersExist = value; }
		}

        /// <summary>
        /// Gets the collection of base interfaces of this type.
        /// </summary>
        public Collection<IviNetInterface> BaseInterfaces
		{
            get { return baseInterfaces; }
            private set { baseInterfaces = value; }
		}

        /// <summary>
        /// Gets the collection of methods that belong to this type.
        /// </summary>
        public IviNetMethodCollection Methods
		{
            get { return methods; }
            private set { methods = value; }
		}

        /// <summary>
        /// Gets the collection of properties that belong to this type.
        /// </summary>
        public NamedItemCollection<IviNetProperty> Properties
		{
            get { return properties; }
            private set { properties = value; }
		}

        /// <summary>
        /// Gets the collection of events that belong to this type.
        /// </summary>
        public NamedItemCollection<IviNetEvent> Events
		{
            get { return events; }
            private set { events = value; }
		}

        /// <summary>
        /// Returns true if this type is some form of IEnumerable<T> or derives from
        /// some IEnumerable<T>.
        /// </summary>
        public override bool IsEnumerable
        {
            // True only when IEnumerable is among the transitive base interfaces, because
            // DerivesFromType looks only at interfaces.
            get { return DerivesFromType(IviNetCommonType.IEnumerable); }
        }

        /// <summary>
        /// Adds the given member to the appropriate collection
        /// (depending on its type).
        /// </summary>
        /// <param name="member">The member to be added.</param>
        public void AddMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            // Type checks go method, then property, then event. A member of any other kind is
            // silently ignored.
            IviNetMethod meth = member as IviNetMethod;
            if (meth != null)
            {
                Methods.Add(meth);
                return;
            }

            IviNetProperty prop = member as IviNetProperty;
            if (prop != null)
            {
                Properties.Add(prop);
                return;
            }

            IviNetEvent evt = member as IviNetEvent;
            if (evt != null)
            {
                Events.Add(evt);
            }
        }

        /// <summary>
        /// Removes the given member from the appropriate collection
        /// (depending on its type).
        /// </summary>
        /// <param name="member">The member to be removed.</param>
        public void RemoveMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            // As with AddMember, a member that is none of the three kinds is silently ignored.
            IviNetMethod meth = member as IviNetMethod;
            if (meth != null)
            {
                Methods.Remove(meth);
                return;
            }

            IviNetProperty prop = member as IviNetProperty;
            if (prop != null)
            {
                Properties.Remove(prop);
                return;
            }

            IviNetEvent evt = member as IviNetEvent;
            if (evt != null)
            {
                Events.Remove(evt);
            }
        }

        /// <summary>
        /// Gets or determines whether the given class is "empty", meaning it has
        /// no methods, properties, or events.
        /// </summary>
        public bool IsEmpty
        {
            // Only this type's own members count. Inherited interface members do not make a type
            // non-empty.
            get { return Methods.Count == 0 && Properties.Count == 0 && Events.Count == 0; }
        }

        /// <summary>
        /// Gets or sets the IviNetType that is the generic definition of this type.
        /// </summary>
        public new IviNetTypeMemberContainer GenericTypeDefinition
        {
            get { return (IviNetTypeMemberContainer)base.GenericTypeDefinition; }
            set { base.GenericTypeDefinition = value; }
        }

        /// <summary>
        /// Indicates whether this type references the given type.
        /// </summary>
        internal protected override bool IsReferencingType(
            IviNetType type,
            bool searchBaseTypes,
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

            // Avoid infinite loops: if this type has already been visited,
            // just return false.
            if (visitedTypes.Contains(this))
            {
                return false;
            }

            if (base.IsReferencingType(type, searchBaseTypes, visitedTypes))
            {
                return true;
            }

            // Only search the collection of base interfaces if the caller has
            // indicated that they want to do this.
            if (searchBaseTypes && this.IsTypeDefinition)
            {
                return BaseInterfaces.Any(i => i.IsReferencingType(type, false, visitedTypes));
            }

            return false;
        }

        /// <summary>
        /// Indicate all types in the given IviNetAssembly whose types are referenced by this instance.
        /// The variables visitedTypes and resultSet are internal to the recursion algorithm and normally
        /// callers of this method will provide new, empty HashSets that will then be filled in when this
        /// method returns.  The visitedTypes variable keeps track of which types this method has already
        /// visited.  The resultSet variable contains that set of visited nodes that meet the caller's
        /// requirements - usually these are all and only nodes that are in the given assembly.  The
        /// variable IviNetType.isInRequestedAssembly is passed to all callees to indicate whether this
        /// type being visited is the same as the requested assembly.  The algorithm checks this variable
        /// only when determining if the type should be inserted into the result set.  This prevents it from
        /// being added to the result set if it only exists in the requested assembly because of a reference
        /// up the tree from a child of this type.  Referenced types that are not in the requested assembly
        /// but are children of this type are added to the result set, but will not recursively query their
        /// child references because the requested assembly is not one of their parent assemblies.  So those
        /// references will not be in the result set.
        /// </summary>
        /// <param name="asm">The IviNetAssembly under examination.</param>
        /// <param name="visitedTypes">The visited types for the algorithm (should usually be a new, empty HashSet).</param>
        /// <param name="resultSet">The set of types referenced by this type that are contained in the given assembly.</param>
        /// <returns></returns>
        internal protected override bool GetAllReferencedTypesFromAssembly(
            IviNetAssembly asm,
            HashSet<IviNetType> resultSet,
            HashSet<IviNetType> visitedTypes)
        {
            return GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, true);
        }

        /// <summary>
        /// Indicate all types in the given IviNetAssembly whose types are referenced by this instance.
        /// The variables visitedTypes and resultSet are internal to the recursion algorithm and normally
        /// callers of this method will provide new, empty HashSets that will then be filled in when this
        /// method returns.  The visitedTypes variable keeps track of which types this method has already
        /// visited.  The resultSet variable contains that set of visited nodes that meet the caller's
        /// requirements - usually these are all and only nodes that are in the given assembly.  The
        /// variable IviNetType.isInRequestedAssembly is passed to all callees to indicate whether this
        /// type being visited is the same as the requested assembly.  The algorithm checks this variable
        /// only when determining if the type should be inserted into the result set.  This prevents it from
        /// being added to the result set if it only exists in the requested assembly because of a reference
        /// up the tree from a child of this type.  Referenced types that are not in the requested assembly
        /// but are children of this type are added to the result set, but will not recursively query their
        /// child references because the requested assembly is not one of their parent assemblies.  So those
        /// references will not be in the result set.
        /// </summary>
        /// <param name="asm">The IviNetAssembly under examination.</param>
        /// <param name="visitedTypes">The visited types for the algorithm (should usually be a new, empty HashSet).</param>
        /// <param name="resultSet">The set of types referenced by this type that are contained in the given assembly.</param>
        /// <param name="searchBaseTypes">
        /// Indicates whether this method should search for referenced types in the given type's collection
        /// of base interfaces.
        /// </param>
        /// <returns></returns>
        internal protected virtual bool GetAllReferencedTypesFromAssembly(
            IviNetAssembly asm,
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

            // Stops without visiting members or bases when the base class returns false.
            if (!base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes))
            {
				return false;
            }

            foreach (IviNetTypeMember member in GetMembers())
            {
				member.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }

			// Only search the collection of base interfaces if the caller has
			// indicated that they want to do this.
			if (searchBaseTypes)
			{
				foreach (IviNetInterface i in BaseInterfaces)
				{
					// Passing false limits this to one level of base interfaces. Their own bases
					// are not searched.
					i.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, false);
				}
			}

            return true;
        }

        /// <summary>
        /// Indicates whether the given instance is considered an "implementation type",
        /// that is, it may serve as the ParentType for an IviNetMethod.
        /// </summary>
        /// <remarks>
        /// A type is an implementation type if and only if it is a reference type that
        /// is not "imported" (that is, it is actually implemented in managed
        /// code, not just used by the managed code)
        /// </remarks>
        public bool IsImplementationType
        {
            get
            {
                // A constructed type counts as imported when its generic definition is imported,
                // even if the constructed type itself is not.
                if (IsImported || (IsGenericConstructedType && GenericTypeDefinition.IsImported))
                {
                    return false;
                }

                return InternalIsImplementationType;
            }
        }

        /// <summary>
        /// Makes a generic type out of this generic type by applying the given
        /// generic arguments to it.
        /// </summary>
        /// <remarks>
        /// For reference types, this method will also set the MembersExist property
        /// on the new type to false.  This is because the members of the given type may
        /// reference the generic types, and at this point in the process those generic
        /// types have not yet been imported.  The MembersExist property will be set to
        /// true when needed to cause the new type's members to be imported
        /// </remarks>
        /// <param name="typeCache">The IviNetTypeCache that contains the given type.</param>
        /// <param name="typeArguments">A list of IviNetTypes representing arguments to this generic type.</param>
        /// <param name="createdNew">
        /// An output param that indicates whether the returned instance is newly created.
        /// If its value is <c>true</c> as a result of a method call, that indicates that
        /// a new type had to be instantiated by the method. If <c>false</c>, it indicates
        /// that the type in question had already been cached by typeCache and a reference
        /// to it was returned.
        /// </param>
        protected override IviNetType MakeGenericType(
            IviNetTypeCache typeCache,
            IList<IviNetType> typeArguments,
            out bool createdNew)
        {
            IviNetTypeMemberContainer newType =
                (IviNetTypeMemberContainer)base.MakeGenericType(typeCache, typeArguments, out createdNew);

            // Leave MembersExist false until it is needed - these types are currently
            // imported (if indeed anything of this type is imported at all).
            if (createdNew)
            {
                newType.MembersExist = false;
            }

            return newType;
        }

        /// <summary>
        /// Replaces the generic parameters of this type with the arguments given in the argMap.
        /// </summary>
        /// <param name="argMap">
        /// This is a mapping of generic parameters to their actual argument types.  This method
        /// is used to replace all of the generic parameters found within this type with the actual
        /// types given in the argMap.
        /// </param>
        /// <param name="visitedTypes">
        /// This method keeps track of visited nodes in order to prevent an infinite recursion loop.
        /// Callers can generally simply pass in an empty set.
        /// </param>
        /// <param name="typeCache">
        /// The IviNetTypeCache that contains this type and all the types in the argMap
        /// (if shared types are being used).  The typeCache is updated with any generic
        /// construction types that this method encounters.
        /// </param>
        internal override void ReplaceGenericParameters(
            IDictionary<IviNetGenericParameter, IviNetType> argMap,
            HashSet<IviNetType> visitedTypes,
            IviNetTypeCache typeCache)
        {
            // Check this first since this is a highly connected cyclical graph and
            // we want the code to finish before running out of stack space.
            if (visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceGenericParameters(argMap, visitedTypes, typeCache);

            // Items are replaced in place by index, because the replacement may be a different
            // instance, such as a newly constructed type.
            for (int i = 0; i < BaseInterfaces.Count; ++i)
            {
                BaseInterfaces[i] = (IviNetInterface)BaseInterfaces[i].ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
            }

			// Replace any generic parameters in types within member signatures.
            GetAllMembers(false).ForEach(m => m.ReplaceGenericParametersInTypes(argMap, visitedTypes, typeCache));
        }

        /// <summary>
        /// Replaces any generic parameters in types within the signatures of this type's members.
        /// </summary>
        private void ReplaceGenericParametersInMembers(
            IDictionary<IviNetGenericParameter, IviNetType> argMap,
            HashSet<IviNetType> visitedTypes,
            IviNetTypeCache typeCache)
        {
            GetAllMembers(false).ForEach(m => m.ReplaceGenericParametersInTypes(argMap, visitedTypes, typeCache));
        }

        /// <summary>
        /// This method replaces any references to one type (given by oldType) with corresponding
        /// references to a new type (given by newType).  This could be used to prepare certain
        /// types to be referenced by a different class library than they were before.  In a generation
        /// engine for example, this might be used to change references from "IDriver2" in the ZennoVex
        /// support library to equivalents in the shared, common base class library, NimbusClassLibrary.
        /// </summary>
        /// <param name="oldType">The type to be replaced.</param>
        /// <param name="newType">The type to replace the oldType.</param>
        /// <param name="visitedTypes">This parameter keeps track of types that the algorithm has previously visited - for
        /// internal use by the recursive algorithm only - callers will typically pass a new, empty set.</param>
        /// <param name="typeCache">The IviNetTypeCache that contains this instance.</param>
        /// <param name="replacedType">A flag indicating whether this type was changed by the algorithm.</param>
        protected override void ReplaceTypeReferences(
            IviNetType oldType,
            IviNetType newType,
            HashSet<IviNetType> visitedTypes,
            IviNetTypeCache typeCache,
            out bool replacedType)
        {
            if (visitedTypes == null)
            {
                throw new ArgumentNullException("visitedTypes");
            }

            replacedType = false;

            // Avoid infinite loops
            if (IsImported || visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache, out replacedType);

            for (int i = 0; i < BaseInterfaces.Count; ++i)
            {
                // Each type reference is reassigned, because the call may return a different
                // instance when oldType is found.
                BaseInterfaces[i] = (IviNetInterface)
                    BaseInterfaces[i].ReplaceTypeReferences(
                        oldType, newType, visitedTypes, typeCache);
            }

            foreach (IviNetMethod m in Methods)
            {
                foreach (IviNetParameter p in m.Parameters)
                {
                    p.Type = p.Type.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache);
                }
                m.ReturnValueType = m.ReturnValueType.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache);
            }

            foreach (IviNetProperty p in Properties)
            {
                foreach (IviNetParameter param in p.Parameters)
                {
                    param.Type = param.Type.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache);
                }
                p.Type = p.Type.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache);
            }

            foreach (IviNetEvent e in Events)
            {
                e.Delegate = (IviNetDelegate)
                    e.Delegate.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache);
            }
        }

        /// <summary>
        /// Given a type that is a member of this type's generic type definition (and must also
        /// be an immediate member of the generic type definition - not promoted from a generic
        /// member of a base interface), creates a member of this generic constructed type
        /// that represents the same member but has had its generic method parameters replaced
        /// with the generic types of this type (the same generic types as the generic type
        /// definition).  In the resulting member types will be the original generic types
        /// from the generic method definition, but their parent types will be this type.
        /// </summary>
        /// <param name="genericTypeDefinitionMember">
        /// The member from this type's generic definition for which a member should be created.
        /// </param>
        /// <param name="typeCache">
        /// The IviNetTypeCache instance that contains this type, the genericTypeDefinitionMember,
        /// and both of their constituent types (if shared types are being used).
        /// </param>
        /// <returns>
        /// The new member that represents the given generic member from this type's
        /// generic type definition.
        /// </returns>
        public IviNetTypeMember UpdateForAddGenericTypeDefinitionMember(
            IviNetTypeMember genericTypeDefinitionMember,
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
                throw new InvalidOperationException(Resources.ExceptionComparisonTypeMemberNotGenericTypeDefinitionMember);
            }
            if (!IsGenericConstructedType)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeNotGenericConstructedType);
            }
            if (!object.ReferenceEquals(GenericTypeDefinition, genericTypeDefinitionMember.ParentType))
            {
                throw new InvalidOperationException(Resources.ExceptionNotGenericTypeDefinitionOfGenericConstructedType);
            }

            // Returns null when this constructed type has not received its members yet. Those
            // members come later from EnsureTypeMembersExist, so cloning one now would add a
            // duplicate.
            if (!MembersExist)
            {
                return null;
            }

            // Replace any use of GenericTypeDefinition or its generic parameters
            // with this type or its corresponding generic arguments.					
            Dictionary<IviNetType, IviNetType> clonedTypeCache = new Dictionary<IviNetType, IviNetType>();
            // Same mapping as in EnsureTypeMembersExist: the definition maps to this type, and
            // each definition parameter maps to the argument at the same index.
            clonedTypeCache.Add(GenericTypeDefinition, this);

            for (int i = 0; i < GenericTypeDefinition.GenericArguments.Count; ++i)
            {
                clonedTypeCache.Add(GenericTypeDefinition.GenericArguments[i], GenericArguments[i]);
            }

            // The argMap keys must be generic parameters. The cast throws if a definition argument
            // is not an IviNetGenericParameter.
            Dictionary<IviNetGenericParameter, IviNetType> argMap = new Dictionary<IviNetGenericParameter, IviNetType>();
            for (int i = 0; i < GenericTypeDefinition.GenericArguments.Count; ++i)
            {
                argMap.Add((IviNetGenericParameter)GenericTypeDefinition.GenericArguments[i], GenericArguments[i]);
            }

            IviNetTypeMember genericConstructedMember = null;
            IviNetMethod genericMethodDefinitionMethod = genericTypeDefinitionMember as IviNetMethod;
            if (genericMethodDefinitionMethod != null)
            {
                // Generic method parameters are not cloned, so the method keeps the definition's
                // own method-level parameters while its type-level parameters are remapped.
                genericConstructedMember = CloneMethod(genericMethodDefinitionMethod, typeCache, this, false, clonedTypeCache);
            }
            else
            {
                IviNetProperty genericPropertyDefinitionProperty = genericTypeDefinitionMember as IviNetProperty;
                if (genericPropertyDefinitionProperty != null)
                {
                    genericConstructedMember = CloneProperty(genericPropertyDefinitionProperty, typeCache, this, clonedTypeCache);
                }
                else
                {
                    // Anything that is not a method or property is cast to an event. Any other
                    // member type throws InvalidCastException.
                    genericConstructedMember = CloneEvent((IviNetEvent)genericTypeDefinitionMember, typeCache, this, clonedTypeCache);
                }
            }

            // Replace any references of the original generic parameters from the definition
            // with our newly cloned ones.
            genericConstructedMember.ReplaceGenericParametersInTypes(argMap, new HashSet<IviNetType>(), typeCache);
            return genericConstructedMember;
        }

        /// <summary>
        /// Given an interface that is a base of this type's generic type definition
        /// (and must also be an immediate base interface, not a base of a base interface),
        /// creates a base interface of this generic constructed type that represents
        /// the same interface but has had its generic parameters replaced
        /// with the generic types of this type (the same generic types as the generic
        /// type definition).  In the resulting interface types will be the original generic
        /// types from the generic definition, but their parent types will be this type.
        /// </summary>
        /// <param name="genericTypeDefinition">The generic definition object whose base interface was changed.</param>
        /// <param name="baseInterface">
        /// The base interface from the generic definition that has been added - a base interface
        /// should be created for this instance that is an equivalent generic constructed type.
        /// </param>
        /// <param name="typeCache">
        /// The IviNetTypeCache instance that contains this type, the baseInterface,
        /// and both of their constituent types (if shared types are being used).
        /// </param>
        /// <returns>
        /// The new interface that represents the given generic interface from this type's
        /// generic type definition.
        /// </returns>
        public IviNetInterface UpdateForAddGenericTypeDefinitionBaseInterface(
            IviNetTypeMemberContainer genericTypeDefinition,
            IviNetInterface baseInterface,
            IviNetTypeCache typeCache)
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
                throw new InvalidOperationException(Resources.ExceptionBaseTypeMemberNotGenericTypeDefinition);
            }
            if (!IsGenericConstructedType)
            {
                throw new InvalidOperationException(Resources.ExceptionTypeNotGenericConstructedType);
            }
            if (!object.ReferenceEquals(GenericTypeDefinition, genericTypeDefinition))
            {
                throw new InvalidOperationException(Resources.ExceptionNotGenericTypeDefinitionOfGenericConstructedType);
            }

            // A closed base interface needs no remapping and is shared as is. The null result
            // tells the caller that no new interface was created.
            if (!baseInterface.ContainsGenericParameters)
            {
                BaseInterfaces.Add(baseInterface);
                return null;
            }

            // Replace any use of GenericTypeDefinition or its generic parameters
            // with this type or its corresponding generic arguments.					
            Dictionary<IviNetType, IviNetType> clonedTypeCache =
                Enumerable.Range(
                    0, genericTypeDefinition.GenericArguments.Count)
                          .ToDictionary(
                              i => genericTypeDefinition.GenericArguments[i],
                              i => GenericArguments[i]);

            IviNetInterface newBaseInterface =
                (IviNetInterface)baseInterface.Clone(typeCache, IviNetTypeCloneOptions.CloneMembers,
                    clonedTypeCache);
            // The clone is registered in the type cache before it joins BaseInterfaces, so the
            // cache holds the new constructed interface.
            typeCache.AddNonImportedType(newBaseInterface, false);
            BaseInterfaces.Add(newBaseInterface);
            return newBaseInterface;
        }

        /// <summary>
        /// Indicates whether this type, including its base interfaces, is derived
        /// from the given type.
        /// </summary>
        public virtual bool DerivesFromType(IviNetTypeMemberContainer type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            IviNetInterface inter = type as IviNetInterface;
            // Only interfaces can match. Passing a class always returns false.
            return (inter == null) ? false : GetAllBaseInterfaces().Contains(inter);
        }

        /// <summary>
        /// Indicates if this type is derived from IDriverNode.
        /// </summary>
        /// <param name="driver">The DriverBase instance containing this type.</param>
        public bool DerivesFromIDriverNode(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            return DerivesFromType(driver.IviNetTypeCache.NimbusClassLibraryTypes.IDriverNode);
        }

        /// <summary>
        /// Gets the entire collection of all base types. This includes the base class
        /// and all base interfaces. Note that there should always be a base class,
        /// because either a user class will inherit System.Object as the base class,
        /// or an imported interface will have no base class (and will then have all
        /// the interfaces as base interfases).
        /// </summary>
        public virtual IEnumerable<IviNetTypeMemberContainer> GetAllBaseTypes()
        {
            foreach (IviNetInterface inter in GetAllBaseInterfaces())
            {
                yield return inter;
            }
        }

        /// <summary>
        /// Gets the entire collection of all base interfaces.
        /// </summary>
        public IEnumerable<IviNetInterface> GetAllBaseInterfaces()
        {
            HashSet<IviNetInterface> interfaces = new HashSet<IviNetInterface>();
            GetAllBaseInterfaces(interfaces);
            return interfaces;
        }

        /// <summary>
        /// Gets the entire collection of all base interfaces and add it into the given interfaces
        /// collection.
        /// </summary>
        protected void GetAllBaseInterfaces(HashSet<IviNetInterface> interfaces)
        {
            if (interfaces == null)
            {
                throw new ArgumentNullException("interfaces");
            }

            // Interfaces already in the set are skipped, so shared bases are not walked again from
            // the top. Set semantics remove duplicates reached along other paths.
            foreach (
                IviNetInterface i in BaseInterfaces.Where(i => !interfaces.Contains(i)))
            {
                interfaces.Add(i);
                foreach (IviNetInterface baseInterface in i.BaseInterfaces)
                {
                    interfaces.Add(baseInterface);
                    baseInterface.GetAllBaseInterfaces(interfaces);
                }
            }
        }

        /// <summary>
        /// Gets an enumerable collection of all methods, including those inherited
        /// from base interfaces.
        /// </summary>
        public IEnumerable<IviNetMethod> GetAllMethods(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetMethod>();
        }

        /// <summary>
        /// Gets an enumerable collection of all properties, including those inherited
        /// from base interfaces.
        /// </summary>
        public IEnumerable<IviNetProperty> GetAllProperties(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetProperty>();
        }

        /// <summary>
        /// Gets an enumerable collection of all events, including those inherited
        /// from base interfaces.
        /// </summary>
        public IEnumerable<IviNetEvent> GetAllEvents(bool includeInheritedInterfaceMembers)
        {
            return GetAllMembers(includeInheritedInterfaceMembers).OfType<IviNetEvent>();
        }

        /// <summary>
        /// Gets an enumerable collection of all members, including methods, properties,
        /// and events, but NOT including inherited members.
        /// </summary>
        /// <remarks>
        /// This property is used internally and is present in this form so that callers
        /// can more selectively enumerate all inherited members.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        protected IEnumerable<IviNetTypeMember> GetMembers()
        {
            foreach (IviNetMethod m in this.Methods)
            {
                yield return m;
            }
            foreach (IviNetProperty p in this.Properties)
            {
                yield return p;
            }
            foreach (IviNetEvent e in this.Events)
            {
                yield return e;
            }
        }

        /// <summary>
        /// Searches the Methods collection of this type for a method with a 
        /// matching name and returns the first one.
        /// </summary>
        /// <param name="name">The name of the method to search for.</param>
        /// <param name="ignoreCase">
        /// <c>true</c> if the search is to be case-insensitive. Otherwise <c>false</c>.
        /// </param>
        /// <returns>
        /// The first instance of IviNetMethod with a matching method name,
        /// or null if no match was found.
        /// </returns>
        public IviNetMethod FindMethodByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (IviNetMethod meth in Methods)
            {
                // This is an ordinal comparison, so ignoreCase uses invariant ordinal case
                // folding, not culture rules.
                if (String.Compare(meth.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return meth;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the Propeties collection of this type for a property with a 
        /// matching name and returns the first one.
        /// </summary>
        /// <param name="name">The name of the property to search for.</param>
        /// <param name="ignoreCase">
        /// <c>true</c> if the search is to be case-insensitive. Otherwise <c>false</c>.
        /// </param>
        /// <returns>
        /// The first instance of IviNetProperty with a matching method name,
        /// or null if no match was found.
        /// </returns>
        public IviNetProperty FindPropertyByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (IviNetProperty prop in Properties)
            {
                if (String.Compare(prop.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return prop;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the Events collection of this type for an event with a 
        /// matching name and returns the first one.
        /// </summary>
        /// <param name="name">The name of the event to search for.</param>
        /// <param name="ignoreCase">
        /// <c>true</c> if the search is to be case-insensitive. Otherwise <c>false</c>.
        /// </param>
        /// <returns>
        /// The first instance of IviNetEvent with a matching method name,
        /// or null if no match was found.
        /// </returns>
        public IviNetEvent FindEventByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (IviNetEvent evt in Events)
            {
                if (String.Compare(evt.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the Methods, Propeties, and Events collections
        /// of this type for a member with a matching name and returns the
        /// first one.
        /// </summary>
        /// <param name="name">
        /// The name of the member to search for.
        /// </param>
        /// <param name="ignoreCase">
        /// <c>true</c> if the search is to be case-insensitive. Otherwise <c>false</c>.
        /// </param>
        /// <returns>
        /// The first instance of IviNetTypeMember with a matching member name,
        /// or null if no match was found.
        /// </returns>
        public IviNetTypeMember FindMemberByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Lookup order is methods, then properties, then events, so a method wins over a
            // property or event with the same name.
            IviNetMethod meth = FindMethodByName(name, ignoreCase);
            if (meth != null)
            {
                return meth;
            }

            IviNetProperty prop = FindPropertyByName(name, ignoreCase);
            if (prop != null)
            {
                return prop;
            }

            IviNetEvent evt = FindEventByName(name, ignoreCase);
            if (evt != null)
            {
                return evt;
            }

            return null;
        }

        /// <summary>
        /// Returns a member name that is derived from the given base name by including
        /// the minimum number of increasing integers on the end of it that will
        /// result in a unique member name (one that does not collide with any existing
        /// member name in this type).
        /// The given name is used as is (no member count info is appended).  Generally,
        /// this is the proper way to add a unique method to a class.  Simply pick
        /// a base name that should be the name of the method, and then use this method
        /// to append whatever is necessary to make the name unique - if it already is then
        /// it will just return your given base name.
        /// </summary>
        /// <param name="baseName">
        /// The base name to be used in formulating a unique member name.
        /// </param>
        public string GetUniqueMemberName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            // Uniqueness is checked against all members, including inherited ones, using a
            // case-sensitive equality test.
            return baseName.GetUniqueName(name => !GetAllMembers(true).Any(m => m.Name == name));
        }

        /// <summary>
        /// This property displays debug information about this instance and appears in
        /// the debug watch window.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private string GetDebugDisplay()
        {
            // Generic arguments are included in the name, so constructed types can be told apart
            // in the debugger.
            return String.Format(
                "Name={0}, Methods={1}, Properties={2}, Events={3}",
                GetCSharpName(FormatOptions.GenericArguments),
                Methods.Count,
                Properties.Count,
                Events.Count);
        }

        /// <summary>
        /// Validates items in the given container to look for insonsistencies and serious problems
        /// that may cause problems in generation algorithms downstream from this container.
        /// </summary>
        protected override void InternalValidate(
            HashSet<IviNetType> validatedTypes,
            DriverBase driver)
        {
        }

        /// <summary>
        /// Ensures that this type has type members.
        /// For imported types or for generic construction types whose generic
        /// type definitions are imported, they may not have type members until
        /// they are queried.  The first time this method is called in these cases,
        /// it will emit type member import code for the instance upon which it is called,
        /// and if it is a generic construction type it will call it on its generic type
        /// definition, add type members to itself that replace references to the generic
        /// type definition and arguments with references for this instance and its 
        /// generic constructed arguments.
        /// </summary>
        /// <param name="typeCache">
        /// The IviNetTypeCache instance that contains this type
        /// (if shared types are used).
        /// </param>
        public virtual void EnsureTypeMembersExist(IviNetTypeCache typeCache)
        {
            // Non-generic types always report MembersExist as true, so only generic constructed
            // types can reach the import or clone branch.
            if (!this.MembersExist)
            {
                if (this.IsGenericConstructedType)
                {
                    // Imported generic constructed types take their members from the importer and
                    // never need a type cache, so a null typeCache is accepted on this path.
                    if (this.IsImported)
                    {
                        // If this is an imported generic type, import members and
                        // exit since it can't have bases that exist in other namespaces.
                        IviNetAssemblyImporter.ImportTypeMembers(this);
                    }
                    else
                    {
                        // The type cache is needed only for the clone path, so the null check sits
                        // here rather than at entry.
                        if (typeCache == null)
                        {
                            throw new ArgumentNullException("typeCache");
                        }

                        // Maps the generic type definition to this constructed type and each
                        // definition parameter to the argument at the same index, so
                        // self-references in cloned members point here. For example, a definition
                        // with parameters T and U built with int and string maps T to int and U to
                        // string. The indexing relies on both argument lists having the same
                        // length.
                        Dictionary<IviNetType, IviNetType> clonedTypeCache = new Dictionary<IviNetType, IviNetType>();
                        clonedTypeCache.Add(GenericTypeDefinition, this);

                        for (int i = 0; i < GenericTypeDefinition.GenericArguments.Count; ++i)
                        {
                            clonedTypeCache.Add(GenericTypeDefinition.GenericArguments[i], GenericArguments[i]);
                        }

                        GenericTypeDefinition.AddMethodMembers(
                            typeCache, this, false, clonedTypeCache);

                        GenericTypeDefinition.AddPropertyMembers(
                            typeCache, this, clonedTypeCache);

                        GenericTypeDefinition.AddEventMembers(
                            typeCache, this, clonedTypeCache);

                        Dictionary<IviNetGenericParameter, IviNetType> argMap = new Dictionary<IviNetGenericParameter, IviNetType>();
                        for (int i = 0; i < GenericTypeDefinition.GenericArguments.Count; ++i)
                        {
                            argMap.Add((IviNetGenericParameter)GenericTypeDefinition.GenericArguments[i], GenericArguments[i]);
                        }

						// Members were just cloned from the generic type definition with its
						// generic parameters mapped to this type's arguments; this pass swaps any
						// generic parameters still left in member signatures for the actual
						// arguments, so a definition parameter T becomes, for example, the int
						// argument of this constructed type.
						ReplaceGenericParametersInMembers(argMap, new HashSet<IviNetType>(), typeCache);
                    }
                }

                // Set even when nothing was imported or cloned, so later calls skip the import and
                // clone work and only walk the base interfaces.
                this.MembersExist = true;
            }

            // Runs on every call, not only the first, so base interfaces whose members were not
            // yet present get them filled in as well.
            foreach (IviNetInterface interfaz in this.BaseInterfaces)
            {
                interfaz.EnsureTypeMembersExist(typeCache);
            }
        }

        /// <summary>
        /// Clones the type, up to the amount specified in the options parameter.
        /// </summary>
        /// <param name="typeCache">
        /// The IviNetTypeCache that contains the type being cloned, as well as any types referenced
        /// by that type.
        /// </param>
        /// <param name="clonedTypeCache">
        /// A mapping of original generic types to actual instances of types that will replace references
        /// to the generic types.
        /// </param>
        /// <returns>
        /// A clone of this instance based on the options and new type parameter mappings given.
        /// </returns>
        /// <seealso cref="IviNetTypeCloneOptions"/>
        public override object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            // The cast requires base.Clone to produce an instance of this same container type.
            IviNetTypeMemberContainer clonedType = (IviNetTypeMemberContainer)base.Clone(typeCache, options, clonedTypeCache);

            // Clear out the collections - we'll rebuild them below.
            clonedType.Methods = new IviNetMethodCollection();
            clonedType.Properties = new NamedItemCollection<IviNetProperty>(p => p.Name);
            clonedType.Events = new NamedItemCollection<IviNetEvent>(e => e.Name);

            // Without CloneMembers the clone stays empty and MembersExist is false. That flag has
            // effect only when the clone is a generic constructed type, because the getter returns
            // true otherwise.
            if ((options & IviNetTypeCloneOptions.CloneMembers) == IviNetTypeCloneOptions.CloneMembers)
            {
                bool cloneGenerics = (options & IviNetTypeCloneOptions.CloneGenericMethodParameters) == IviNetTypeCloneOptions.CloneGenericMethodParameters;
                AddMethodMembers(typeCache, clonedType, cloneGenerics, clonedTypeCache);
				AddPropertyMembers(typeCache, clonedType, clonedTypeCache);
				AddEventMembers(typeCache, clonedType, clonedTypeCache);
				clonedType.MembersExist = true;
            }
            else
            {
                clonedType.MembersExist = false;
            }

            // Base interfaces are rebuilt whether or not members were cloned.
            UpdateBaseInterfaces(typeCache, clonedType, clonedTypeCache);

            return clonedType;
        }

        private void AddMethodMembers(
            IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
            bool cloneGenerics, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            foreach (IviNetMethod meth in Methods)
            {
                CloneMethod(meth, typeCache, clonedType, cloneGenerics, clonedTypeCache);
            }
        }

        private static IviNetMethod CloneMethod(
            IviNetMethod meth, IviNetTypeCache typeCache,
            IviNetTypeMemberContainer clonedType, bool cloneGenerics, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            IviNetMethod clonedMeth = (IviNetMethod)meth.Clone(cloneGenerics, clonedTypeCache, typeCache);
            clonedMeth.ParentType = clonedType;
            clonedType.Methods.Add(clonedMeth);

            // When generic method parameters are not cloned, each one maps to itself. Later
            // signature cloning then keeps the method's own T rather than replacing it. Keys
            // already present are left as they are, so a mapping set by the caller wins.
            if (!cloneGenerics)
            {
                foreach (IviNetGenericParameter genArg in meth.GenericArguments)
                {
                    if (!clonedTypeCache.ContainsKey(genArg))
                    {
                        clonedTypeCache.Add(genArg, genArg);
                    }
                }
            }

            // Only parameters whose types hold generic parameters other than the method's own are
            // recloned through the cache. A parameter typed purely by the method's own T keeps the
            // type the member clone gave it.
            meth.Parameters
                .Where(p => p.Type.GetContainedGenericParameters().Except(meth.GenericArguments).Any())
                .ForEach(p => clonedMeth.Parameters[p.Name].Type = IviNetType.Clone(typeCache, p.Type, clonedTypeCache));

            // The return type follows the same rule as the parameters: it is recloned only when it
            // refers to generic parameters other than the method's own.
            if (meth.ReturnValueType.GetContainedGenericParameters().Except(meth.GenericArguments).Any())
            {
                clonedMeth.ReturnValueType = IviNetType.Clone(typeCache, meth.ReturnValueType, clonedTypeCache);
            }

            return clonedMeth;
        }

        private void AddPropertyMembers(
            IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
            Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            foreach (IviNetProperty prop in Properties)
            {
                CloneProperty(prop, typeCache, clonedType, clonedTypeCache);
            }
        }

        private static IviNetProperty CloneProperty(
            IviNetProperty prop, IviNetTypeCache typeCache,
            IviNetTypeMemberContainer clonedType, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            IviNetProperty clonedProp = (IviNetProperty)prop.Clone(clonedTypeCache, typeCache);
            clonedProp.ParentType = clonedType;
            clonedType.Properties.Add(clonedProp);

            // Properties have no generic parameters of their own, so any parameter type that holds
            // a generic parameter is recloned through the cache.
            prop.Parameters
                .Where(p => p.Type.ContainsGenericParameters)
                .ForEach(p => clonedProp.Parameters[p.Name].Type = IviNetType.Clone(typeCache, p.Type, clonedTypeCache));

            if (prop.Type.ContainsGenericParameters)
            {
                clonedProp.Type = IviNetType.Clone(typeCache, prop.Type, clonedTypeCache);
            }

            return clonedProp;
        }

        private void AddEventMembers(
            IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
            Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            foreach (IviNetEvent evt in Events)
            {
                CloneEvent(evt, typeCache, clonedType, clonedTypeCache);
            }
        }

        private static IviNetEvent CloneEvent(
            IviNetEvent evt, IviNetTypeCache typeCache,
            IviNetTypeMemberContainer clonedType, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            IviNetEvent clonedEvent = (IviNetEvent)evt.Clone(clonedTypeCache, typeCache);
            clonedEvent.ParentType = clonedType;
            clonedType.Events.Add(clonedEvent);

            // The delegate is recloned only when it is generic, so events with a closed delegate
            // type keep sharing the original delegate type.
            if (evt.Delegate.ContainsGenericParameters)
            {
                clonedEvent.Delegate = (IviNetDelegate)
                    IviNetType.Clone(typeCache, evt.Delegate, clonedTypeCache);
            }

            return clonedEvent;
        }

        private void UpdateBaseInterfaces(
            IviNetTypeCache typeCache, IviNetTypeMemberContainer clonedType,
            Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            // A fresh collection keeps the clone from sharing, and so mutating, the source type's
            // base interface list, which base.Clone may have copied by reference.
            clonedType.BaseInterfaces = new Collection<IviNetInterface>();
            foreach (IviNetInterface baseInterface in this.BaseInterfaces)
            {
                IviNetInterface clone = baseInterface;
                // Closed base interfaces are shared between the original and the clone, not
                // copied. Only open ones are cloned through the cache.
                if (baseInterface.ContainsGenericParameters)
                {
                    clone = (IviNetInterface)IviNetType.Clone(typeCache, baseInterface, clonedTypeCache);
                }
                clonedType.BaseInterfaces.Add(clone);
            }
        }
    }
}

namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    
    /// <summary>In-memory representation of .NET structures, IVI-NET interface definitions, and IVI-NET driver implementations.</summary>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public abstract class IviNetTypeMember : IviNetEntity
    {
        private bool resolved;              // set to true once type has been completely resolved
        private string name;                // textual identifier

        private MemberInfo importedMember;
        private IviNetTypeMemberContainer parentType;

        private bool isStatic;              // bool member indicating if the member is static
        private bool isAbstract;            // bool member indicating if the member is abstract
        private bool isVirtual;             // bool member indicating if the member is virtual
        private bool isSealed;              // bool member indicating if the member is sealed

        private CapabilityGroup capabilityGroup;       // reference to entry in the parent IVI type's Capability Groups collection

        private ModelSpecificCollection<SupportedInfo> supportedMap; // record of the supported hardware model strings

        private Collection<IviNetTypeMember> implementedInterfaceMembers;

        /// <summary>Determines if a <see cref="IviNetTypeMember"/> has the same formal parameters as this <see cref="IviNetTypeMember"/>.</summary>
        /// <param name="typeMember">Another <see cref="IviNetTypeMember"/>.</param>
        /// <param name="ignoreImplementedInterfaces">Ignore the value of <see cref="IviNetTypeMember.GetImplementedInterfaces"/> when comparing members.</param>
        /// <param name="wildcardTypes">A enumeration of generic parameters to use as wildcards when examining method signatures.</param>
        /// <returns>
        ///   <para><see langword="true" /> if <paramref name="typeMember" /> has the same signature as this <see cref="IviNetTypeMember"/>; otherwise, <see langword="false" />.</para>
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="typeMember" /> is <see langword="null" />.</exception>
        public abstract bool HasSignature(IviNetTypeMember typeMember, bool ignoreImplementedInterfaces = false, IEnumerable<IviNetGenericParameter> wildcardTypes = null);

        /// <summary>Returns a string that corresponds to the C# signature for this <see cref="IviNetTypeMember"/>.</summary>
        /// <param name="options">The <see cref="FormatOptions"/> for formatting signature.</param>
        /// <returns>A <see cref="System.String"/> that corresponds to the C# signature for the member.</returns>
        public abstract string GetCSharpSignature(FormatOptions options);

        /// <summary>Replaces any occurrence of a generic argument in any of the member's types.</summary>
        /// <param name="argMap">A dictionary map consisting of the generic argument and the argument that replaces it.</param>
        /// <param name="visitedTypes">A set of <see cref="IviNetType"/> objects that have already been visited.</param>
        /// <param name="typeCache">A cache of type objects.</param>
        internal abstract void ReplaceGenericParametersInTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache);

        /// <summary>Determines if any of the parameter or return types of the member reference the indicated <see cref="IviNetType"/>.</summary>
        /// <param name="type">The <see cref="IviNetType"/> to compare against the types referenced by the <see cref="IviNetTypeMember"/>.</param>
        /// <param name="visitedTypes">The <see cref="IviNetType"/> objects that have already been visited and determined not to reference the given type.</param>
        /// <returns>True if any of the parameters or return types reference the given <see cref="IviNetType"/>; otherwise, false.</returns>
        protected internal abstract bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes);

        /// <summary>Gets all of the referenced <see cref="IviNetType"/> objects independently of their assemblies.</summary>
        /// <param name="asm">The <see cref="IviNetAssembly"/> that the member must belong to.</param>
        /// <param name="resultSet">A set of <see cref="IviNetType"/> objects to populate with the referenced types.</param>
        /// <param name="visitedTypes">A set of <see cref="IviNetType"/> objects that have already been visited and should be excluded from the results.</param>
        protected internal abstract void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes);

        /// <summary>Initializes a new instance of the <see cref="IviNetTypeMember"/> class.</summary>
        /// <param name="importedMember">The member information the member is imported from, or <see langword="null"/> if the member is not imported.</param>
        protected IviNetTypeMember(MemberInfo importedMember)
        {
            // A member built in memory counts as resolved from the start; only an imported member
            // waits for resolution, and only an imported member may later change this flag.
            this.resolved = importedMember == null;

            if (importedMember != null)
            {
                // strip any qualifying prefix, such as from explicit interface implementations
                int lastDot = importedMember.Name.LastIndexOf('.');
                // The check is lastDot > 0, not >= 0, so a name that starts with a dot, such as
                // ".ctor", is kept whole instead of being cut to "ctor". For "IFoo.Bar" the stored
                // name is "Bar".
                if (lastDot > 0)
                {
                    this.name = importedMember.Name.Substring(lastDot + 1);
                }
                else
                {
                    this.name = importedMember.Name;
                }
            }
            else
            {
                // A member that is not imported starts with an empty name, and IsValidName rejects
                // it until the Name setter gives it a real one.
                this.name = string.Empty;
            }

            // ImportedMember has to be set before the IsImported test below, because IsImported
            // only checks this property for null.
            this.ImportedMember = importedMember;
            this.ImplementedInterfaceMembers = new Collection<IviNetTypeMember>();
            this.SupportedMap = new ModelSpecificCollection<SupportedInfo>();

            // A member that is not imported starts with one entry under the empty model key,
            // marked supported, so it applies to every model until a more specific entry is added.
            // An imported member starts with an empty map.
            if (!this.IsImported)
            {
                this.SupportedMap.Add(string.Empty, new SupportedInfo(true));
            }
        }

        /// <summary>Gets whether this <see cref="IviNetTypeMember"/> was directly imported from an <see cref="IInteropTypeMember"/>.</summary>
        public abstract bool IsDirectIOMember { get; }

        /// <summary>Gets a value indicating whether this instance is imported.</summary>
        /// <seealso cref="ImportedMember">ImportedMember</seealso>
        public bool IsImported
        {
            get { return this.ImportedMember != null; }
        }

        /// <summary>Gets a value indicating whether this instance is resolved.</summary>
        /// <seealso cref="ImportedMember">ImportedMember</seealso>
        /// <exception cref="System.InvalidOperationException">Attempted to set the value on a member that was not imported.</exception>
        public bool IsResolved
        {
            get
            {
                return resolved;
            }
            
            set
            {
                // Only an imported member may change its resolved state. The message uses
                // ParentType.ImportedType, so ParentType must be set before this setter is called
                // on a member that is not imported.
                if (!this.IsImported)
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.InvalidOperationException_AttemptedToSetNonImportedProperty,
                        "member in type",
                        this.ParentType.ImportedType.ToString(),
                        Convert.ToString(this.ImportedMember, CultureInfo.CurrentCulture)));
                }
                
                resolved = value;
            }
        }

        /// <summary>Gets the member information for the imported member.</summary>
        public MemberInfo ImportedMember
        {
            get { return importedMember; }
            private set { this.importedMember = value; }
        }

        /// <summary>Gets or sets the name of this member.</summary>
        /// <seealso cref="ImportedMember"></seealso>
        /// <exception cref="System.ArgumentNullException"><paramref name="value" /> is <see langword="null" />.</exception>
        /// <exception cref="System.InvalidOperationException">Attempted to set the name of another <see cref="IviNetTypeMember"/> that was imported
        /// from a .NET type.</exception>
        public virtual string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                
                // An imported member keeps the name taken from its MemberInfo, so renaming it is
                // rejected. Null is checked first, so a null value gives ArgumentNullException
                // whether or not the member is imported.
                if (this.IsImported)
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.InvalidOperationException_AttemptedToSetNonImportedProperty,
                        "member name",
                        this.ParentType.ImportedType.ToString(),
                        this.ImportedMember.ToString()));
                }

                this.name = value;
            }
        }

        /// <summary>Returns a string that corresponds to the C# signature for this <see cref="IviNetTypeMember"/>, including all elements.</summary>
        /// <remarks>
        ///   <para>This overloaded method is a shortcut method of <![CDATA[GetCSharpSignature(FormatOptions.All & ~FormatOptions.ParentType)]]>.</para>
        /// </remarks>
        /// <returns>A <see cref="System.String"/> that corresponds to the C# signature for the member.</returns>
        public string GetCSharpSignature()
        {
            FormatOptions options = FormatOptions.All;
            // Every format option except the parent type, so the signature reads as it would
            // inside the declaring type.
            options &= ~FormatOptions.ParentType;

            return GetCSharpSignature(options);
        }

        /// <summary>Gets or sets the type that owns this member.</summary>
        /// <seealso cref="ParentType"></seealso>
        public IviNetTypeMemberContainer ParentType
        {
            get { return this.parentType; }
            set { this.parentType = value; }
        }

        /// <summary>Gets or sets a value indicating whether the member is static or not.</summary>
        public bool IsStatic
        {
            get { return this.isStatic; }
            set { this.isStatic = value; }
        }

        /// <summary>Gets or sets a value indicating whether the member is abstract or not.</summary>
        public bool IsAbstract
        {
            get { return this.isAbstract; }
            set { this.isAbstract = value; }
        }
        
        /// <summary>Gets or sets a value indicating whether the member is virtual or not.</summary>
        /// <seealso cref="ParentType"></seealso>
        public bool IsVirtual
        {
            get { return this.isVirtual; }
            set { this.isVirtual = value; }
        }
        
        /// <summary>Gets or sets a value indicating whether the member is sealed or not.</summary>
        public bool IsSealed
        {
            get { return this.isSealed; }
            set { this.isSealed = value; }
        }

        /// <summary>Gets or sets the <see cref="CapabilityGroup"/> this <see cref="IviNetTypeMember"/> can assert.</summary>
        public CapabilityGroup CapabilityGroup
        {
            get { return this.capabilityGroup; }
            set { this.capabilityGroup = value; }
        }

        /// <summary>Gets the hardware model strings and values to compile in non-compliance with the IVI standard.</summary>
        /// <value>A <see cref="ModelSpecificCollection{SupportedInfo}"/> enumeration of the supported hardware model strings.</value>
        public ModelSpecificCollection<SupportedInfo> SupportedMap
        {
            get { return this.supportedMap; }
            private set { this.supportedMap = value; }
        }

        /// <summary>Gets if the member or its parent type should be published in the driver documentation.</summary>
        /// <value><see langword="true" /> if the member/type should be published in the driver documentation;
        ///   otherwise, <see langword="false" />.</value>
        public bool Published
        {
            // Publishing comes only from the parent type, so ParentType must be set before this is
            // read.
            get { return this.ParentType.Published; }
        }

        /// <summary>Gets the collection of members that the member implements.</summary>
        /// <remarks>
        ///   <para>This collection should be populated only by the IVI-NET drivers, and not transferred
        ///     as implementation information when writing IVI-COM drivers.</para>
        /// </remarks>
        public Collection<IviNetTypeMember> ImplementedInterfaceMembers
        {
            get { return this.implementedInterfaceMembers; }
            private set { this.implementedInterfaceMembers = value; }
        }

        /// <summary>Gets whether the member implements any interface members.</summary>
        /// <returns>
        ///   <para><see langword="true" /> if the member implements any interface members; otherwise, <see langword="false" />.</para>
        /// </returns>
        public bool IsImplementingAnyInterfaceMember
        {
            get { return this.ImplementedInterfaceMembers.Count > 0; }
        }

        /// <summary>Returns whether the member implements a specific interface member.</summary>
        /// <param name="member">The interface <see cref="IviNetTypeMember"/> to check against.</param>
        /// <returns>
        ///   <para><see langword="true" /> if the member implement the specified interface member;
        ///     otherwise, <see langword="false" />.</para>
        /// </returns>
        public bool IsImplementingInterfaceMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            // Contains uses the members' default equality, so it finds the same member object
            // unless the member types override Equals.
            return this.ImplementedInterfaceMembers.Contains(member);
        }

        /// <summary>If the parent type is a constructed generic type, returns the corresponding member in the generic type definition.</summary>
        /// <returns>
        ///   <para>If the parent type is a constructed generic type, returns the corresponding member in the generic type definition;
        ///     otherwise, it returns <see langword="null"/>.</para>
        /// </returns>
        public IviNetTypeMember GetGenericTypeDefinitionMember()
        {
            // A member of a non-generic type has no definition member, and a member of the open
            // generic definition is its own definition member.
            if (!this.ParentType.IsGenericType)
            {
                return null;
            }
            
            if (this.ParentType.IsGenericTypeDefinition)
            {
                return this;
            }

            // The matching member is found by signature, with the definition's generic arguments
            // used as wildcards so that closed types still match the open parameters. Single
            // throws if no member matches, or if more than one does.
            return this.ParentType.GenericTypeDefinition.GetAllMembers(false)
                .Single(m => m.HasSignature(this, false, this.ParentType.GenericTypeDefinition.GenericArguments.Cast<IviNetGenericParameter>()));
        }

        /// <summary>Returns whether the member implements a specific interface.</summary>
        /// <remarks>
        ///   <para>This method is a convenience method for indicating that a member implements an interface.</para>
        /// </remarks>
        /// <param name="intf">An <see cref="IviNetInterface"/> to check against.</param>
        /// <returns>
        ///   <para><see langword="true" /> if the member implement the specified interface member;
        ///     otherwise, <see langword="false" />.</para>
        /// </returns>
        public bool IsImplementingInterface(IviNetInterface intf)
        {
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            return this.GetImplementedInterfaces().Contains(intf);
        }

        /// <summary>Returns whether the member implements an inherent interface member.</summary>
        /// <remarks>
        ///   <para>This method is a convenience method for indicating that a member implements an inherent interface.</para>
        /// </remarks>
        /// <param name="inherentTypes">A set of IVI shared components inherent interfaces to check.</param>
        /// <returns>
        ///   <para><see langword="true" /> if the method is implemented from one of the inherent types; otherwise, <see langword="false" />.</para>
        /// </returns>
        public bool IsImplementingInherentInterface(IviNetInherentTypes inherentTypes)
        {
            if (inherentTypes == null)
            {
                throw new ArgumentNullException("inherentTypes");
            }

            // True if the member implements at least one of the five inherent interfaces, checked
            // in the order shown, stopping at the first match.
            return this.IsImplementingInterface(inherentTypes.IIviDriver) ||
                   this.IsImplementingInterface(inherentTypes.IIviComponentIdentity) ||
                   this.IsImplementingInterface(inherentTypes.IIviDriverIdentity) ||
                   this.IsImplementingInterface(inherentTypes.IIviDriverOperation) ||
                   this.IsImplementingInterface(inherentTypes.IIviDriverUtility);
        }

        /// <summary>Gets an enumeration of the <see cref="IviNetInterface"/> objects that this member implements.</summary>
        /// <returns>An <see cref="System.Collections.Generic.IEnumerable{T}" /> of <see cref="IviNetInterface"/> objects
        /// representing the interfaces implemented by this <see cref="IviNetTypeMember"/>.</returns>
        public IEnumerable<IviNetInterface> GetImplementedInterfaces()
        {
            // This cast assumes every implemented member's parent is an IviNetInterface; any other
            // parent throws InvalidCastException while the sequence is enumerated. Distinct
            // collapses several members of the same interface into one entry.
            return this.ImplementedInterfaceMembers.Select(t => (IviNetInterface)t.ParentType).Distinct();
        }

        /// <summary>Determines if any of the parameter or return types of the member reference the indicated <see cref="IviNetType"/>.</summary>
        /// <remarks>This is a convenience method that supplies the <paramref name="visitedTypes" /> parameter
        ///   of the overridden method as an empty set.</remarks>
        /// <param name="type">The <see cref="IviNetType"/> to compare against the types referenced by the <see cref="IviNetTypeMember"/>.</param>
        /// <returns>True if any of the parameters or return types reference the given <see cref="IviNetType"/>; otherwise, false.</returns>
        public bool IsReferencingType(IviNetType type)
        {
            // A fresh visited set is made on each call, so types visited in one check do not carry
            // over to the next.
            return this.IsReferencingType(type, new HashSet<IviNetType>());
        }

        /// <summary>Retrieves the interface member for the member.</summary>
        /// <returns>
        ///   <para>The interface member for the member or null if it no interface members are implemented
        ///     by or are the same as the member.</para>
        /// </returns>
        /// <remarks>
        ///   <para>Method invokes <see cref="IviNetTypeMember.ImplementedInterfaceMembers" />.Single() to grab
        ///     the member's interface member.  As such, it is assumed that only one interface is implemented
        ///     by the member.  Consequently, only use this method when the member exists in exactly
        ///     one type.</para>
        /// </remarks>
        public IviNetTypeMember GetInterfaceMember()
        {
            // Both this method and GetImplementationMember return null when the parent is not an
            // implementation type.
            if (!this.ParentType.IsImplementationType)
            {
                return null;
            }

            // this is a constructor so we don't return an interface
            IviNetMethod theMethod = this as IviNetMethod;
            // Constructors never implement interface members, so they are left out before the call
            // to Single below.
            if (theMethod != null && theMethod.IsConstructor)
            {
                return null;
            }

            // this is an implementation member, so return the interface member it implements
            if (!(this.ParentType is IviNetInterface))
            {
                // Single throws if the member implements no interface member, or more than one.
                return this.ImplementedInterfaceMembers.Single();
            }

            // this is the interface member, so let's return it
            return this;
        }

        /// <summary>Retrieves the implementation member for the member.</summary>
        /// <param name="driver">The IVI driver that is being examined.</param>
        /// <returns>
        ///   <para>The implementation member for the member or null if it no implementation members
        ///     are referenced to this member.</para>
        /// </returns>
        /// <remarks>
        ///   <para>Method invokes <see cref="IviNetType.Implements" /> to find the IVI specific
        ///     interface members that implement the driver.  As such it is assumed
        ///     that only one class implements the interface.  Consequently, only use this method
        ///     when the driver clearly only has one intended implementation.</para>
        /// </remarks>
        public IviNetTypeMember GetImplementationMember(IviNetDriver driver)
        {
            if (!this.ParentType.IsImplementationType)
            {
                return null;
            }

            // A member that is not in a class is looked up in the driver's assembly to find the
            // class member that implements it. Here driver must not be null.
            if (!(this.ParentType is IviNetClass))
            {
                return driver.IviNet.Assembly.FindMemberImplementingInterfaceMember<IviNetTypeMember>(this);
            }

            return this;
        }

        /// <summary>Copies the implementation from one interface member to another.</summary>
        /// <param name="member">The <see cref="IviNetTypeMember" /> to copy defaults from.</param>
        public virtual void CopyImplementationFrom(IviNetTypeMember member)
        {
            // This assigns the same map instance rather than a copy, so later changes to one
            // member's map show up in the other's.
            this.SupportedMap = member.SupportedMap;
        }

        /// <summary>Determines whether the specified name contains only valid characters.</summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if the specified name is a valid name for an IVI interface member or class;
        ///     otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name" />  is <see langword="null"/>.</exception>
        /// <example>
        ///   <code title="Using the IsValidName method to determine whether a name is valid."><![CDATA[
        /// static void IsValidNameExample(string member, string theClass)
        /// {
        ///     if (!IviNetTypeMember.IsValidName(member))
        ///     {
        ///         throw new ArgumentException(string.Format(
        ///             System.Globalization.CultureInfo.CurrentCulture,
        ///             Resources.ArgumentException_InvalidMemberName,
        ///             member,
        ///             theClass), "member");
        ///     }
        /// }
        ///   ]]></code>
        ///   <para>This code examines whether a member name is valid.  If the method determines that it's not a valid
        ///     name, an exception is thrown.</para>
        /// </example>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // An empty name is never valid; the check comes first so that name[0] below does not
            // throw.
            if (name.Length == 0)
            {
                return false;
            }

            // make sure first letter is an uppercase letter
            if (!char.IsLetter(name[0]))
            {
                return false;
            }

            if (!char.IsUpper(name[0]))
            {
                return false;
            }

            // we have to do a real procedural scan through the string due to the allowed use of accents
            if (!name.All(c => char.IsLetterOrDigit(c) || (c == '_')))
            {
                return false;
            }

            // return true
            return true;
        }

        /// <summary>Determines if a <see cref="IviNetTypeMember"/> has the given name and formal parameters.</summary>
        /// <param name="name">The name of the member to compare.</param>
        /// <param name="paramTypes">The list of parameter types to compare.</param>
        /// <param name="genericParameters">The list of generic parameters to compare.</param>
        /// <param name="implementedInterface">The interface to compare.</param>
        /// <param name="ignoreImplementedInterfaces">Ignore the value of <see cref="IviNetTypeMember.GetImplementedInterfaces"/> when comparing members.</param>
        /// <param name="wildcardTypes">A enumeration of generic parameters to use as wildcards when examining method signatures.</param>
        /// <returns>
        ///   <para><see langword="true" /> if this <see cref="IviNetTypeMember"/> has the specified name and signature; otherwise, <see langword="false" />.</para>
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="name" /> or <paramref name="paramTypes" /> is <see langword="null" />.</exception>
        public virtual bool HasSignature(string name, IList<IviNetType> paramTypes, IList<IviNetGenericParameter> genericParameters, IviNetInterface implementedInterface, bool ignoreImplementedInterfaces = false, IEnumerable<IviNetGenericParameter> wildcardTypes = null)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (paramTypes == null)
            {
                throw new ArgumentNullException("paramTypes");
            }
            
            // Names are compared with ordinal, case-sensitive equality, so "Reset" and "reset" do
            // not match. paramTypes, genericParameters and wildcardTypes are not used in this base
            // check.
            if (this.Name != name)
            {
                return false;
            }

            if (ignoreImplementedInterfaces)
            {
                return true;
            }

            // Any implemented interface may match the one given. A member that implements no
            // interface matches only when implementedInterface is null.
            if (implementedInterface == null ? this.GetImplementedInterfaces().Any() : !this.GetImplementedInterfaces().Contains(implementedInterface))
            {
                return false;
            }

            return true;
        }

        /// <summary>Validates the specified instance and output debug assertion information, if any information is not consistent.</summary>
        /// <param name="validatedTypes">A set of all types that have been validated so far.</param>
        /// <param name="parentType">The parent <see cref="IviNetTypeMemberContainer"/> of the <see cref="IviNetType"/>.</param>
        /// <param name="driver">The IVI driver being validated against or <see langword="null"/>, if the type is just being validated outside the context of a driver.</param>
        [Conditional("DEBUG")]
        public virtual void Validate(HashSet<IviNetType> validatedTypes, IviNetTypeMemberContainer parentType, DriverBase driver)
        {
            if (parentType == null)
            {
                throw new ArgumentNullException("parentType");
            }
        }
        
        /// <summary>Returns a new instance of this type derived from a modified deep copy of the current instance data.</summary>
        /// <param name="typeCache">A cache of type objects.</param>
        /// <returns>A new instance of this type.</returns>
        public virtual object Clone(IviNetTypeCache typeCache)
        {
            // Starts with an empty map of cloned types, which the overload below shares through
            // the whole clone.
            return this.Clone(new Dictionary<IviNetType, IviNetType>(), typeCache);
        }

        /// <summary>Returns a new instance of this type derived from a modified deep copy of the current instance data.</summary>
        /// <param name="clonedTypeCache">A cache of <see cref="IviNetType" /> and its clone objects so far.</param>
        /// <param name="typeCache">A cache of type objects.</param>
        /// <returns>A new instance of this type.</returns>
        internal virtual object Clone(Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
        {
            IviNetTypeMember member = (IviNetTypeMember)base.InternalClone();
            // The clone is not imported, so it can be renamed. Its resolved flag still comes from
            // the original, which leaves IsResolved unchangeable on a clone taken from an imported
            // member.
            member.ImportedMember = null;
            // The clone gets a collection of its own, so adding to it does not change the
            // original. The interface members inside are the same objects, not clones.
            member.ImplementedInterfaceMembers = new Collection<IviNetTypeMember>();

            foreach (IviNetTypeMember m in this.ImplementedInterfaceMembers)
            {
                member.ImplementedInterfaceMembers.Add(m);
            }
            
            // These copied custom fields are not attached to the clone, so the clone keeps
            // whatever InternalClone gave it.
            Dictionary<string, string> customFields = new Dictionary<string, string>();

            foreach (string key in this.CustomFields.Keys)
            {
                customFields.Add(key, this.CustomFields[key]);
            }

            // Unlike CopyImplementationFrom, the clone gets its own copy of the supported map.
            member.SupportedMap = (ModelSpecificCollection<SupportedInfo>)this.SupportedMap.Clone();

            return member;
        }

        private string GetDebugDisplay()
        {
            // The parent type is shown here so the debugger can tell apart members with the same
            // name in different types.
            return this.GetCSharpSignature(FormatOptions.GenericArguments | FormatOptions.ParameterTypes | FormatOptions.ParentType);
        }
    }
}

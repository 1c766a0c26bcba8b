using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ZennoVex.Utility;
using StringDecoder = global::c;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Represents a member within an <see cref="IviNetTypeMemberContainer"/>,
    /// such as firmware information, property, method, or event.
    /// </summary>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public abstract class IviNetTypeMember : IviNetEntity
    {
        #region Construction

        /// <summary>
        /// Creates a new member.
        /// </summary>
        /// <param name="importedMember">
        /// <see cref="MemberInfo"/> object containing the metadata
        /// imported for this member.
        /// </param>
        protected IviNetTypeMember(MemberInfo importedMember)
        {
            // A member built without metadata is being described rather than imported, so it
            // starts out resolved; an imported member starts unresolved until resolution marks it.
            _IsResolved = (importedMember == null) ? true : false;

            if (importedMember != null)
            {
                // Reflection names explicit interface implementations with their interface path,
                // so only the text after the last dot is kept. For "Ns.IFoo.Bar" the name becomes
                // "Bar".
                int index = importedMember.Name.LastIndexOf('.');

                // An index of 0 means a leading dot with nothing before it, and the full name is
                // kept in that case.
                if (index > 0)
                {
                    this._Name = importedMember.Name.Substring(index + 1);
                }
                else
                {
                    this._Name = importedMember.Name;
                }
            }
            else
            {
                // An empty name is a placeholder; it fails IsValidName until the name is set.
                this._Name = String.Empty;
            }          

            this.ImportedMember                = importedMember;
            this.ImplementedInterfaceMembers   = new Collection<IviNetTypeMember>();
            this.SupportedMap                  = new ModelSpecificCollection<SupportedInfo>();

            // A described member has no imported model data, so it gets one entry under the empty
            // model key marking it supported.
            if (!IsImported)
            {
                this.SupportedMap.Add(String.Empty, new SupportedInfo(true));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets reflection info from the compiled driver using
        /// the .NET metadata for this member.
        /// </summary>
        public MemberInfo ImportedMember
        {
            get
            {
                return this._ImportedMember;
            }
            private set
            {
                this._ImportedMember = value;
            }
        }

        private MemberInfo _ImportedMember;

        /// <summary>
        /// Gets a value indicating if the type has been imported.
        /// If this is <see langword="false"/>, the type's name can be
        /// set.
        /// </summary>
        public bool IsImported
        {
            get
            {
                return (ImportedMember != null);
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if this member is resolved or not.
        /// This is important since this object model is used both to
        /// import a driver, and to describe a new driver.
        /// </summary>
        public bool IsResolved
        {
            get
            {
                return _IsResolved;
            }
            set
            {
                // Only imported members carry a resolution state to change. Without metadata,
                // building the message dereferences ImportedMember, which is null here, so a
                // NullReferenceException would replace the intended exception.
                if (!IsImported)
                {
                    throw new InvalidOperationException(String.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ModelImportedOnly,
                        StringDecoder.a("ᒲᓜᒻᓎᓜᓘᓕᓟᓎᓍ"),
                        this.ParentType.ImportedType.ToString(),
                        this.ImportedMember.ToString()));
                }
                this._IsResolved = value;
            }
        }

        private bool _IsResolved;

        /// <summary>
        /// Gets/sets the short name of this object. For imported types,
        /// this returns the name without the full path. For non-imported
        /// types, this value can be set.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(StringDecoder.a("ᓟᓊᓕᓞᓎ"));
                }

                // Imported names come from the driver metadata and cannot be renamed. The name is
                // validated only for null, not with IsValidName.
                if (IsImported)
                {
                    throw new InvalidOperationException(String.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ModelImportedOnly,
                        StringDecoder.a("ᒷᓊᓖᓎ"),
                        this.ParentType.ImportedType.ToString(),
                        this.ImportedMember.ToString()));
                }
                this._Name = value;
            }
        }

        private string _Name;

        /// <summary>
        /// Gets the C# signature of this object.
        /// </summary>
        public string GetCSharpSignature()
        {
            // This mask without ExpandProperties is built but never passed on; the call below
            // always uses FormatOptions.All.
            FormatOptions options = FormatOptions.All;
            options &= ~FormatOptions.ExpandProperties;
            return GetCSharpSignature(FormatOptions.All);
        }

        /// <summary>
        /// Gets the C# signature of this object with the given options.
        /// </summary>
        public abstract string GetCSharpSignature(FormatOptions options);

        /// <summary>
        /// Gets/sets the <see cref="IviNetTypeMemberContainer"/> that
        /// contains this member.
        /// </summary>
        public IviNetTypeMemberContainer ParentType
        {
            get
            {
                return this._ParentType;
            }
            set
            {
                this._ParentType = value;
            }
        }

        private IviNetTypeMemberContainer _ParentType;

        /// <summary>
        /// Gets or sets whether this member is static or per-instance.
        /// </summary>
        public bool IsStatic
        {
            get
            {
                return this._IsStatic;
            }
            set
            {
                this._IsStatic = value;
            }
        }

        private bool _IsStatic;

        /// <summary>
        /// Gets or sets whether this member must be overridden by a subclass.
        /// </summary>
        public bool IsAbstract
        {
            get
            {
                return this._IsAbstract;
            }
            set
            {
                this._IsAbstract = value;
            }
        }

        private bool _IsAbstract;

        /// <summary>
        /// Gets or sets whether this member is virtual.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return this._IsVirtual;
            }
            set
            {
                this._IsVirtual = value;
            }
        }

        private bool _IsVirtual;

        /// <summary>
        /// Gets or sets whether this member is sealed.
        /// </summary>
        public bool IsSealed
        {
            get
            {
                return this._IsSealed;
            }
            set
            {
                this._IsSealed = value;
            }
        }

        private bool _IsSealed;

        /// <summary>
        /// Holds the grouping for this member (e.g. IviDC, Core, IviScope, etc.).
        /// </summary>
        public CapabilityGroup CapabilityGroup
        {
            get
            {
                return this._CapabilityGroup;
            }
            set
            {
                this._CapabilityGroup = value;
            }
        }

        private CapabilityGroup _CapabilityGroup;

        /// <summary>
        /// Gets the model-specific availability collection of
        /// this member.
        /// </summary>
        public ModelSpecificCollection<SupportedInfo> SupportedMap
        {
            get
            {
                return _SupportedMap;
            }
            private set
            {
                _SupportedMap = value;
            }
        }

        private ModelSpecificCollection<SupportedInfo> _SupportedMap;

        /// <summary>
        /// Indicates if this member is published and visible or not.
        /// </summary>
        public bool Published
        {
            get
            {
                // Visibility follows the parent type, so ParentType must be set before this is
                // read.
                return ParentType.Published;
            }
        }

        /// <summary>
        /// A collection of the interface members implemented by this member. During driver resolution, if this object is
        /// determined to implement an interface member by signature, it should have an entry in its corresponding
        /// <see cref="System.Collections.ObjectModel.Collection{IviNetTypeMember}" />. In addition, the corresponding
        /// <see cref="IviNetTypeMember.IsImplementingInterfaceMember(IviNetTypeMember)" /> method of that
        /// <see cref="IviNetTypeMember" /> should return <see langword="true" />. If the object is explicitly
        /// implementing an interface member, then the corresponding <see cref="IviNetTypeMember"/> should contain the
        /// explicitly implemented member instead.
        /// </summary>
        /// <remarks>
        /// If when debugging an object, the debugger shows this collection as being empty and the object is
        /// implementing an interface member, the resolution process probably has not yet completed.
        /// </remarks>
        public Collection<IviNetTypeMember> ImplementedInterfaceMembers
        {
            get
            {
                return _ImplementedInterfaceMembers;
            }
            private set
            {
                _ImplementedInterfaceMembers = value;
            }
        }

        private Collection<IviNetTypeMember> _ImplementedInterfaceMembers;

        /// <summary>
        /// Returns <see langword="true"/> if this object is implementing any
        /// interface members, <see langword="false"/> otherwise.
        /// </summary>
        public bool IsImplementingAnyInterfaceMember
        {
            get
            {
                return ImplementedInterfaceMembers.Count > 0;
            }
        }

        /// <summary>
        /// Returns <see langword="true"/> if this object is implementing the specified
        /// interface <see cref="IviNetTypeMember"/>, explicitly or by signature. Otherwise,
        /// returns <see langword="false"/>.
        /// </summary>
        /// <remarks>
        /// This object is considered to have implemented the specified interface member
        /// if any of the following conditions are met:
        /// 
        ///     - If the object's corresponding <see cref="IviNetTypeMemberContainer"/> explicitly
        ///       implements that interface member
        ///     - The object has been resolved by signature to implement the interface member
        /// </remarks>
        public bool IsImplementingInterfaceMember(IviNetTypeMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓖᓎᓖᓋᓎᓛ"));
            }

            // Matching is by reference equality in the collection, not by signature; an equivalent
            // but separate member object returns false.
            return ImplementedInterfaceMembers.Contains(member);
        }

        /// <summary>
        /// Gets the generic type definition member of the member.
        /// If the corresponding <see cref="IviNetTypeMemberContainer"/>
        /// is a non-generic type, <see langword="null"/> is returned.
        /// </summary>
        public IviNetTypeMember GetGenericTypeDefinitionMember()
        {
            // ParentType must be set, otherwise this throws a NullReferenceException.
            if (!ParentType.IsGenericType)
            {
                return null;
            }

            if (ParentType.IsGenericTypeDefinition)
            {
                return this;
            }

            // Single throws if no member, or more than one member, of the definition matches this
            // constructed member's signature.
            return ParentType.GenericTypeDefinition.GetAllMembers(false).Single(TypeArgMatch);
        }

        private bool TypeArgMatch(IviNetTypeMember member)
        {
            // The generic parameters of the definition act as wildcards, so a definition member
            // typed T matches this member typed with a concrete argument.
            return member.HasSignature(this, false, ParentType.GenericTypeDefinition.GenericArguments.Cast<IviNetGenericParameter>());
        }

        /// <summary>
        /// Determines if this object implements the specified interface.
        /// If the <see cref="IviNetInterface"/> is generic, all definitions must match.
        /// </summary>
        /// <param name="intf">
        /// Interface type to match against (required)
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if the <see cref="IviNetInterface"/> is implemented
        /// by this object. Otherwise, <see langword="false"/>.
        /// </returns>
        public bool IsImplementingInterface(IviNetInterface intf)
        {
            if (intf == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓒᓗᓝᓏ"));
            }

            return GetImplementedInterfaces().Contains(intf);
        }

        /// <summary>
        /// Determines if this object implements the any interface that exists
        /// in <see cref="IviNetInherentTypes"/>.
        /// </summary>
        /// <param name="inherentTypes">
        /// Object containing inherent IVI data types (e.g. IIviDriver, IIviComponentIdentity, etc.)
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if this object implements any of the values in <paramref name="inherentTypes"/>;
        /// otherwise returns <see langword="false"/>.
        /// </returns>
        public bool IsImplementingInherentInterface(IviNetInherentTypes inherentTypes)
        {
            if (inherentTypes == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓒᓗᓑᓎᓛᓎᓗᓝᒽᓢᓙᓎᓜ"));
            }

            // Short-circuits on the first inherent interface found; each test rebuilds the
            // implemented interface list.
            return
                IsImplementingInterface(inherentTypes.IIviDriver) ||
                IsImplementingInterface(inherentTypes.IIviComponentIdentity) ||
                IsImplementingInterface(inherentTypes.IIviDriverIdentity) ||
                IsImplementingInterface(inherentTypes.IIviDriverOperation) ||
                IsImplementingInterface(inherentTypes.IIviDriverUtility);
        }

        /// <summary>
        /// Returns an <see cref="IEnumerable{IviNetInterface}"/> of all interfaces that this object
        /// is implementing.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="IEnumerable{IviNetInterface}"/> of all interfaces that this
        /// object is implementing.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<IviNetInterface> GetImplementedInterfaces()
        {
            // Every implemented member's parent is cast to IviNetInterface, so a member whose
            // parent is another container type throws InvalidCastException. Distinct removes the
            // repeats when several members come from the same interface.
            return ImplementedInterfaceMembers.Select(member => (IviNetInterface)member.ParentType).Distinct();
        }

        #endregion

        #region Methods      

        /// <summary>
        /// Determines if this object contains the specified <paramref name="type"/>
        /// (either as a return type, parameter, etc.). For example, if this member is
        /// a method with a return type of System.String, and the <paramref name="type"/>
        /// is a custom <see cref="IviNetEnum"/> type named CustomEnum, then this method
        /// will return <see langword="false"/>. However, if the return type of System.String
        /// is replaced with CustomEnum, then this method will return <see langword="true"/>.
        /// </summary>
        /// <param name="type">
        /// <see cref="IviNetType"/> to check against. This value can be an array of
        /// custom types (e.g. CustomEnum[]).
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if this object contains the specified
        /// <paramref name="type"/> in its signature or as a parent type (but only
        /// if this type is an <see cref="IviNetClass"/>). Returns <see langword="false"/>
        /// otherwise.
        /// </returns>
        public bool IsReferencingType(IviNetType type)
        {
            // A fresh visited set keeps cyclic type graphs from recursing forever.
            return IsReferencingType(type, new HashSet<IviNetType>());
        }

        /// <summary>
        /// Determines if this object contains the specified <paramref name="type"/>
        /// (either as a return type, parameter, etc.). For example, if this member is
        /// a method with a return type of System.String, and the <paramref name="type"/>
        /// is a custom <see cref="IviNetEnum"/> type named CustomEnum, then this method
        /// will return <see langword="false"/>. However, if the return type of System.String
        /// is replaced with CustomEnum, then this method will return <see langword="true"/>.
        /// </summary>
        /// <param name="type">
        /// <see cref="IviNetType"/> to check against. This value can be an array of
        /// custom types (e.g. CustomEnum[]). This value must not be null.
        /// </param>
        /// <param name="visitedTypes">
        /// <see cref="HashSet{IviNetType}"/> containing the types that have already
        /// been visited. This value can be null.
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if this object contains the specified
        /// <paramref name="type"/> in its signature or as a parent type (but only
        /// if this type is an <see cref="IviNetClass"/>). Returns <see langword="false"/>
        /// otherwise.
        /// </returns>
        protected internal abstract bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes);

        /// <summary>
        /// Returns all the custom resulting .NET classes from this member. For example, if
        /// this member were a method with a return type of Type, the returned array would contain Type.
        /// If the return type of this member is an array (e.g. Type[]), the resulting array would also
        /// contain the Type item. If this member, however, contained an actual array (e.g. int[]),
        /// the <paramref name="resultSet"/> would be empty.
        /// </summary>
        /// <param name="asm">
        /// <see cref="IviNetAssembly"/> used to map from type to member. This value must not be null.
        /// </param>
        /// <param name="resultSet">
        /// <see cref="HashSet{IviNetType}"/> where new types are added. If no types are found or
        /// all the types in <paramref name="resultSet"/> are replaced, this method is considered
        /// to return an empty <see cref="HashSet{IviNetType}"/>. This value must not be null.
        /// </param>
        /// <param name="visitedTypes">
        /// <see cref="HashSet{IviNetType}"/> containing the types that have already
        /// been visited. This value can be null.
        /// </param>
        protected internal abstract void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes);

        /// <summary>
        /// Determines if the specified member is equal to this member by signature.
        /// If this method returns <see langword="true"/>, both the <see cref="IviNetTypeMember"/>
        /// objects are identical in all ways. For example, if this member is a method, the
        /// member's parameters, parent type, etc., must all match.
        /// </summary>
        /// <param name="typeMember">
        /// Member against which to compare against (required)
        /// </param>
        /// <param name="ignoreImplementedInterfaces">
        /// Value indicating if the interface implementation should not be compared against as well.
        /// </param>
        /// <param name="wildcardTypes">
        /// Collection of <see cref="IviNetGenericParameter"/> objects that should be
        /// considered to match with any generic type. This argument can be <see langword="null"/>.
        /// Wildcard types match with another wildcard type.
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if the types match; otherwise <see langword="false"/>.
        /// </returns>
        public abstract bool HasSignature(IviNetTypeMember typeMember, bool ignoreImplementedInterfaces = false, IEnumerable<IviNetGenericParameter> wildcardTypes = null);

        /// <summary>
        /// Determines if the specified name is a valid member name: it must start with
        /// an upper-case letter and contain only letters, digits and underscores.
        /// </summary>
        /// <param name="name">
        /// Name to check (required)
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if the name is valid; otherwise <see langword="false"/>.
        /// </returns>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓗᓊᓖᓎ"));
            }

            if (name.Length == 0)
            {
                return false;
            }

            // IsUpper alone accepts some non-letter characters, so the letter test comes first.
            // "Voltage_2" is valid; "voltage", "_V" and "2V" are not.
            if (!char.IsLetter(name[0]))
            {
                return false;
            }

            if (!char.IsUpper(name[0]))
            {
                return false;
            }

            if (!name.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the specified member is equal to this member by name.
        /// </summary>
        /// <param name="name">
        /// Name to match against (required)
        /// </param>
        /// <param name="paramTypes">
        /// Collection of parameter types that this member's type should match (required)
        /// </param>
        /// <param name="genericParameters">
        /// Collection of generic type arguments
        /// </param>
        /// <param name="implementedInterface">
        /// Interface type that this member should otherwise implement. If this is <see langword="null"/>,
        /// then only direct matches of the member are resolved. Else, the member's type must implement
        /// the specified interface.
        /// </param>
        /// <param name="ignoreImplementedInterfaces">
        /// Value indicating if the interface implementation should not be compared against as well.
        /// </param>
        /// <param name="wildcardTypes">
        /// Collection of <see cref="IviNetGenericParameter"/> objects that should be
        /// considered to match with any generic type.This argument can be <see langword="null"/>.
        /// Wildcard types match with another wildcard type.
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if the types match; otherwise <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="name"/> or <paramref name="paramTypes"/>
        /// is <see langword="null"/>
        /// </exception>
        public virtual bool HasSignature(String name, IList<IviNetType> paramTypes, IList<IviNetGenericParameter> genericParameters, IviNetInterface implementedInterface, bool ignoreImplementedInterfaces = false, IEnumerable<IviNetGenericParameter> wildcardTypes = null)
        {
            if (name == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓗᓊᓖᓎ"));
            }

            if (paramTypes == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓙᓊᓛᓊᓖᒽᓢᓙᓎᓜ"));
            }

            // Name comparison is ordinal and case-sensitive. The parameter types and generic
            // parameters are not compared here; overrides may compare them.
            if (this.Name != name)
            {
                return false;
            }

            if (ignoreImplementedInterfaces)
            {
                return true;
            }

            // Any implemented interface may match the one given. A null interface
            // matches only a member implementing none.
            if (implementedInterface == null ? GetImplementedInterfaces().Any() : !GetImplementedInterfaces().Contains(implementedInterface))
            {
                return false;
            }

            return true;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private string GetDebugSignature()
        {
            return GetCSharpSignature(FormatOptions.GenericArguments | FormatOptions.ParameterTypes | FormatOptions.ParentType);
        }

        /// <summary>
        /// Replaces all instances of the specified <see cref="IviNetGenericParameter"/> with
        /// the specified type. The resulting type can be any <see cref="IviNetType"/>.
        /// This method will never replace types in a <see cref="IviNetClass"/>'s
        /// <see cref="IviNetClass.ParentType"/> member.
        /// </summary>
        /// <param name="argMap">
        /// The mapping of arguments to type replacements containing the types to be replaced.
        /// </param>
        /// <param name="visitedTypes">
        /// Lookup table containing all the types that have been visited.
        /// </param>
        /// <param name="typeCache">
        /// The cache of types to be used when creating a new graph.
        /// </param>
        internal abstract void ReplaceGenericParametersInTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache);

        #endregion

        #region Validation

        /// <summary>
        /// Runs validation rules to ensure that this object is in a valid state.
        /// This method should always be restricted to very simple operations.
        /// </summary>
        /// <param name="validatedTypes">
        /// <see cref="HashSet{T}"/> containing the types that already have been validated.
        /// This parameter can be <see langword="null" />.
        /// </param>
        /// <param name="parentType">
        /// Parent <see cref="IviNetTypeMemberContainer"/> type that owns this member. This
        /// value must not be <see langword="null" />.
        /// </param>
        /// <param name="driver">
        /// Driver object used to determine the model capabilities and other characteristics.
        /// </param>
        [Conditional("DEBUG")]
        public virtual void Validate(HashSet<IviNetType> validatedTypes, IviNetTypeMemberContainer parentType, DriverBase driver)
        {
            // Runs only in DEBUG builds; in release builds calls to this method are removed,
            // including by overrides.
            if (parentType == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᓙᓊᓛᓎᓗᓝᒽᓢᓙᓎ"));
            }
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Creates a deep clone of this object.
        /// </summary>
        /// <param name="typeCache">
        /// The cache of types to be used when creating a new graph.
        /// </param>
        public virtual object Clone(IviNetTypeCache typeCache)
        {
            // A new map per top-level clone, so types cloned in one clone operation are shared
            // only within that operation.
            return Clone(new Dictionary<IviNetType, IviNetType>(), typeCache);
        }

        /// <summary>
        /// Creates a clone of this object. This value must not be <see langword="null" />.
        /// </summary>
        /// <param name="clonedTypeCache">
        /// <see cref="Dictionary{IviNetType,IviNetType}"/> 
        /// containing the types that have been cloned, with the key being
        /// the original type and the value being the cloned type. This
        /// object is used to prevent an endless cloning loop if something
        /// within this member's object graph points back to a type in the
        /// cloned type cache.
        /// </param>
        /// <param name="typeCache">
        /// The cache of types to be used when creating a new graph.
        /// </param>
        internal virtual object Clone(Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
        {
            // The base clone copies fields shallowly, so the reference fields are replaced below
            // to keep the clone from sharing them with the original.
            IviNetTypeMember clone = (IviNetTypeMember)base.InternalClone();

            // The clone is a newly described member, so it has no metadata and IsImported is
            // false, making its Name settable. IsResolved keeps the copied value.
            clone._ImportedMember                = null;
            clone._ImplementedInterfaceMembers   = new Collection<IviNetTypeMember>();

            // The list is new, but the interface members themselves are shared with the original,
            // not cloned.
            foreach (IviNetTypeMember member in this.ImplementedInterfaceMembers)
            {
                clone._ImplementedInterfaceMembers.Add(member);
            }

            // Cloning the map keeps support changes on the clone from altering the original.
            clone._SupportedMap                  = (ModelSpecificCollection<SupportedInfo>)this.SupportedMap.Clone();

            return clone;
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Type metadata for IVI.NET instrument driver classes
    /// </summary>
    /// 
    /// <remarks>
    /// Instances of <see cref="IviNetClass"/> class represent classes (types) in the instrument
    /// driver.
    /// 
    /// This type corresponds roughly to a subset of the System.RuntimeType class in the .NET
    /// Framework... with the exception that it represents not only the type itself, but also includes
    /// all of the type's members within the same data object.
    /// </remarks>
    /// 
    /// <threadsafety static="true" instance="false"/>
    public class IviNetClass : IviNetTypeMemberImplementer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetClass"/> class.
        /// </summary>
        /// 
        /// <param name="genericParamName">
        /// Optional names of the type parameters for this generic type.
        /// </param>
        /// 
        /// <remarks>
        /// This constructor is only meant for use by <see cref="IviDriverParser"/> and by the
        /// <see cref="Clone"/> method.
        /// </remarks>
        public IviNetClass(params string[] genericParamName)
            :
            base(genericParamName)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetClass"/> class from a
        /// <see cref="System.Type"/> object.
        /// </summary>
        /// 
        /// <param name="importedType">
        /// The CLR type being imported.
        /// </param>
        public IviNetClass(System.Type importedType)
            :
            base(importedType)
        {
        }


        /// <summary>
        /// Returns the type of this entity.
        /// </summary>
        /// 
        /// <returns>
        /// Returns an <see cref="EntityType"/> value that specifies the type of this entity.
        /// </returns>
        /// 
        /// <remarks>
        /// <para>
        /// The <see cref="EntityType"/> enumeration contains values that uniquely specify all
        /// existing IVI.NET object model types (<see cref="IviNetEnum"/>, <see cref="IviNetMethod"/>,
        /// etc.).  This method allows clients to discover the IVI.NET object model type of an entity.
        /// </para>
        /// 
        /// <para>
        /// The IVI.NET object model does not urilize inheritance for the top-level object type
        /// hierarchy, and so this method gives a (relatively) efficient way to determine the
        /// IVI.NET object model type that an entity derives from.
        /// </para>
        /// </remarks>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.IviNetClass;
            }
        }


        /// <summary>
        /// Gets or sets the base class of this class.
        /// </summary>
        public IviNetClass BaseClass
        {
            get
            {
                return this._baseClass;
            }
            set
            {
                // Arrays take their shape from the element type, so a base class on an array would
                // be an extra parent that the element type does not have. Only element-less types
                // may carry one.
                if (this.HasElementType)
                {
                    throw new System.InvalidOperationException(Resources.IviNetClass_BaseClassCannotBeSetForArrayTypes);
                }

                this._baseClass = value;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this class can stand alone from a .NET
        /// perspective.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// In the core IVI.NET object model, all <see cref="IviNetTypeMemberImplementer"/>-derived
        /// types (struct,enum, class, interface) have this read-only property.  However, only
        /// instances of the <see cref="IviNetEnum"/>, <see cref="IviNetStruct"/>, and
        /// <see cref="IviNetDelegate"/> derived classes return true for stand-alone types.
        /// </para>
        /// 
        /// <para>
        /// Instances of the <see cref="IviNetClass"/> class derive <see cref="IsFreestanding"/>
        /// from the <see cref="IsDriverNode"/> property (since they are implemented to describe
        /// driver nodes).  Instances of the <see cref="IviNetInterface"/> class implement this
        /// property as a constant false.
        /// </para>
        /// </remarks>
        public override bool IsFreestanding
        {
            get
            {
                // Driver nodes are emitted as part of the driver's object tree, while other
                // classes, such as helper or imported types, stand alone. The result therefore
                // flips whenever a class becomes or stops being a root, repcap or repcap
                // collection class.
                return !this.IsDriverNode;
            }
        }


        // ****************************************************************************************
        // Core IVI.NET object model drivernode type helpers
        // ****************************************************************************************


        /// <summary>
        /// Returns a value indicating whether or not this class represents an IVI.NET driver node.
        /// </summary>
        public bool IsDriverNode
        {
            get
            {
                return this.IsRootClass || this.IsRepCapClass || this.IsRepCapCollectionClass;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this class represents the driver's IVI.NET
        /// root class.
        /// </summary>
        /// 
        /// <remarks>
        /// A driver's "root class" can be identified in at least two ways:
        /// 
        /// 1. It has no base class, and is the only class in the driver which doesn't appear
        /// as a parameter type or property type of any repeated capability ID interface or
        /// repeated capability collection interface.
        /// 
        /// 2.  It is the class type pointed to by the
        /// <see cref="IviNetAssembly.RootClass"/> property.
        /// </remarks>
        public bool IsRootClass
        {
            get
            {
                // Equality here is reference identity. A cloned copy of the root class is not the
                // root unless the assembly's RootClass is repointed to it. A class with no parent
                // assembly is never the root.
                return this.ParentAssembly != null && this.ParentAssembly.RootClass == this;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this class represents an IVI.NET
        /// repeated capability class.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// A repeated capability class is a driver (not imported) class which is neither the root
        /// class nor a repeated capability collection class, and which implements or derives
        /// from any class which implements
        /// <see cref="IIviRepeatedCapabilityIdentification"/>.
        /// </para>
        /// 
        /// <para>
        /// In the IVI.NET implementation, some repeated capability classes explicitly derive from
        /// or implement the C# language interface
        /// <see cref="IIviRepeatedCapabilityIdentification"/>.  Other repeated capability classes
        /// do not, but derive from a class which derive from
        /// <see cref="IIviRepeatedCapabilityIdentification"/>.
        /// </para>
        /// </remarks>
        public bool IsRepCapClass
        {
            get
            {
                // ParentAssembly is dereferenced without a null check, so this throws for a class
                // that has not been attached to an assembly yet. IsDriverNode and IsFreestanding
                // inherit that precondition. The root-class exclusion keeps the root out even if
                // it implements the identification interface.
                return
                    !this.ParentAssembly.IsImported && !this.IsRootClass
                    &&
                    this.DerivesFromIIviRepeatedCapabilityIdentification;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this class represents an IVI.NET repeated
        /// capability collection node.
        /// </summary>
        /// 
        /// <remarks>
        /// A repeated capability class is a driver (not imported) class which is neither the
        /// root class nor a repeated capability class, and which implements or derives
        /// from any class which implements <see cref="IIviRepeatedCapabilityCollection"/>.
        /// </remarks>
        public bool IsRepCapCollectionClass
        {
            get
            {
                // The same non-null ParentAssembly precondition as IsRepCapClass applies here. A
                // class implementing both identification and collection interfaces would report
                // true from both properties, and nothing here keeps the two apart.
                return
                    !this.ParentAssembly.IsImported && !this.IsRootClass
                    &&
                    this.DerivesFromIIviRepeatedCapabilityCollection;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this class should be listed as an
        /// ImplementationType in the IviNetType metadata.
        /// </summary>
        protected override bool InternalIsImplementationType
        {
            get
            {
                return this.IsDriverNode;
            }
        }


        /// <summary>
        /// Returns a value indicating whether or not this type references another specified
        /// <see cref="IviNetType"/> either directly or indirectly.
        /// </summary>
        /// 
        /// <param name="type">
        /// The other <see cref="IviNetType"/> to compare against.
        /// </param>
        /// 
        /// <param name="searchBaseTypes">
        /// A value indicating whether or not to also search base classes of this class and the
        /// other class for references.
        /// </param>
        /// 
        /// <param name="visitedTypes">
        /// Contains a list of types which have already been visited for the purpose of avoiding
        /// infinite recursion during processing of this method.  For top-level calls, this
        /// parameter should be set to a new <see cref="HashSet{IviNetType}"/> object.
        /// </param>
        /// 
        /// <returns>
        /// Returns true if this type references another specified <see cref="IviNetType"/> either
        /// directly or indirectly.
        /// </returns>
        protected internal override bool IsReferencingType(
            IviNetType type,
            bool searchBaseTypes,
            HashSet<IviNetType> visitedTypes
            )
        {
            if (type == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.type);
            }

            if (visitedTypes == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.visitedTypes);
            }

            // An already visited type counts as "not referencing" rather than "unknown". This cuts
            // cycles such as a class whose member type points back to it, and the first visit
            // decides the answer.
            if (visitedTypes.Contains(this))
            {
                return false;
            }

            // The base call is expected to add this type to visitedTypes. Otherwise the check
            // above could not stop recursion through member types.
            if (base.IsReferencingType(type, searchBaseTypes, visitedTypes))
            {
                return true;
            }

            // Only type definitions walk their base class. A constructed generic shares its base
            // chain with its definition, so searching it again would be redundant. The base class
            // is searched with searchBaseTypes false because this class's own visit covers the
            // interfaces. The chain still continues one level at a time through each base's own
            // override only when that flag is true, so only the immediate base is searched here.
            return
                searchBaseTypes
                && this.BaseClass != null
                && this.IsTypeDefinition
                && this.BaseClass.IsReferencingType(type, false, visitedTypes);
        }


        /// <summary>
        /// Gets the C# keyword which should be used to declare this type in C#.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// This property is mostly intended for use by the IviDriverScriptingCodeGenerator
        /// class.
        /// </para>
        /// 
        /// <para>
        /// This property returns the word "class".
        /// </para>
        /// 
        /// <para>
        /// Descendent classes such as IviNetStruct must override this property to return a
        /// different value if appropriate (e.g. the word "struct").
        /// </para>
        /// </remarks>
        public override string CSharpDeclarationKeyword
        {
            get
            {
                return DriverScriptingCoreStrings.class_;
            }
        }


        /// <summary>
        /// Gets all of the referenced assemblies for the given type while excluding all types residing
        /// in the specified source assembly.
        /// </summary>
        /// 
        /// <param name="asm">
        /// The source assembly which is excluded from the result set.
        /// </param>
        /// 
        /// <param name="resultSet">
        /// The result set variable.
        /// </param>
        /// 
        /// <param name="visitedTypes">
        /// Contains a list of types which have already been visited for the purpose of avoiding
        /// infinite recursion during processing of this method.  For top-level calls, this
        /// parameter should be set to a new <see cref="HashSet{IviNetType}"/> object.
        /// </param>
        /// 
        /// <param name="searchBaseTypes">
        /// A value indicating whether or not to also search base classes of this class for
        /// references.
        /// </param>
        /// 
        /// <returns>
        /// Returns true if this type (including member types) references the <paramref name="asm"/>
        /// assembly either directly or indirectly.
        /// </returns>
        protected internal override bool GetAllReferencedTypesFromAssembly(
            IviNetAssembly asm,
            HashSet<IviNetType> resultSet,
            HashSet<IviNetType> visitedTypes,
            bool searchBaseTypes
            )
        {
            if (asm == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.asm);
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.resultSet);
            }

            if (visitedTypes == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.visitedTypes);
            }

            // A false result from the base means this type was already visited or does not touch
            // asm. In that case the base class is skipped too, which keeps one traversal per type.
            if (!base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, searchBaseTypes))
            {
                return false;
            }

            if (this.BaseClass != null)
            {
                // The base class's result is ignored. It is called only so its referenced types
                // are added to resultSet, and this class's answer has already been decided as
                // true.
                this.BaseClass.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, false);
            }

            return true;
        }


        /// <summary>
        /// Returns a value indicating whether or not this class is derived from the specified
        /// <see cref="IviNetTypeMemberContainer"/>.
        /// </summary>
        /// 
        /// <param name="type">
        /// The <see cref="IviNetTypeMemberContainer"/> to test this instance against.
        /// </param>
        /// 
        /// <returns>
        /// Returns a value indicating whether or not this class is derived from the specified
        /// <see cref="IviNetTypeMemberContainer"/>.
        /// </returns>
        public override bool DerivesFromType(IviNetTypeMemberContainer type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.type);
            }

            // The base implementation covers interfaces. The base-class chain is checked only when
            // that fails, so interface matches short-circuit the class walk.
            var result = base.DerivesFromType(type);

            if (!result && this.BaseClass != null)
            {
                // The direct comparison is by reference, so a clone of the target class in the
                // chain does not match.
                result = this.BaseClass == type || this.BaseClass.DerivesFromType(type);
            }

            return result;
        }


        /// <summary>
        /// Gets a value indicating whether or not this type represents a class, interface,
        /// or struct which explicitly derives from
        /// <see cref="IIviRepeatedCapabilityIdentification"/>.
        /// </summary>
        public bool DerivesFromIIviRepeatedCapabilityIdentification
        {
            get
            {
                // The parameterless GetAllBaseInterfaces is used, which is not the
                // includeBaseClassInterfaces overload below. Whether inherited-class interfaces
                // count therefore depends on that inherited method.
                return this.GetAllBaseInterfaces().Any(i => i.IsIIviRepeatedCapabilityIdentification);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not this type represents a class, interface,
        /// or struct which explicitly derives from
        /// <see cref="IIviRepeatedCapabilityCollection"/>.
        /// </summary>
        public bool DerivesFromIIviRepeatedCapabilityCollection
        {
            get
            {
                return this.GetAllBaseInterfaces().Any(i => i.IsIIviRepeatedCapabilityCollection);
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="IviNetClass"/> object corresponding to the generic type
        /// definition from which this type was constructed.
        /// </summary>
        /// 
        /// <remarks>
        /// This property must be null if <see cref="IsTypeDefinition"/> is true.  Otherwise,
        /// this property must refer to a valid containing type.
        /// </remarks>
        public new IviNetClass GenericTypeDefinition
        {
            get
            {
                // The cast assumes base.GenericTypeDefinition was set only to an IviNetClass. Any
                // other container type stored through the base property throws
                // InvalidCastException here.
                return (IviNetClass)base.GenericTypeDefinition;
            }
            set
            {
                base.GenericTypeDefinition = value;
            }
        }


        /// <summary>
        /// Ensures that all type member collections have at least been evaluated for this
        /// type.
        /// </summary>
        /// 
        /// <param name="typeCache">
        /// The <see cref="IviNetTypeCache"/> object to be used to look up IVI.NET
        /// <see cref="IviNetType"/> objects for any types which do not have
        /// <see cref="IviNetType"/> metadata yet.
        /// </param>
        /// 
        /// <exception cref="InvalidOperationException">
        /// Exceptions of this type can be thrown if this object represents a type in an
        /// imported driver assembly, and if this type does not exist for any reason in the
        /// generating driver assembly.
        /// </exception>
        /// 
        /// <remarks>
        /// <para>
        /// Calling this method ensures that all of the type's members have been evaluated
        /// from the imported CLR type, including those of the base class.
        /// </para>
        /// 
        /// <para>
        /// This method is used by the IviDriverScriptingCodeGenerator class in the
        /// Ivi.Driver.BuildTasks project to evaluate all types and members of all types
        /// of an imported driver assembly and all of its referenced driver assemblies in the
        /// process of performing a single input-to-output transformation.
        /// </para>
        /// </remarks>
        public override void EnsureTypeMembersExist(IviNetTypeCache typeCache)
        {
            base.EnsureTypeMembersExist(typeCache);

            // The base class's members are evaluated too, so code generation can resolve inherited
            // members on imported types without a second pass.
            if (this.BaseClass != null)
            {
                this.BaseClass.EnsureTypeMembersExist(typeCache);
            }
        }


        /// <summary>
        /// Performs the specified replacement of a <see cref="IviNetType"/>  in place of any
        /// <see cref="IviNetGenericParameter"/>that occur in this <see cref="IviNetType"/>.
        /// </summary>
        /// 
        /// <param name="argMap">
        /// A dictionary of type <see cref="IviNetGenericParameter"/>-to-<see cref="IviNetType"/>
        /// replacement semantics.
        /// </param>
        /// 
        /// <param name="visitedTypes">
        /// Contains a list of types which have already been visited and replaced for the purpose
        /// of avoiding infinite recursion during processing of this method.
        /// </param>
        /// 
        /// <param name="typeCache">
        /// The type cache object that should be used to look up any missing type metadata.
        /// </param>
        /// 
        /// <remarks>
        /// The algorithm implemented in this method searches this <see cref="IviNetType"/>,
        /// the specified elements of all of this <see cref="IviNetType"/>'s members, all of
        /// the this object's element types, and all of the class' generic type constraints
        /// for the existence of any of the specific replacement parameters.  If a match
        /// is found, the object is then replaced in place with a new instance of
        /// <see cref="IviNetType"/> that results from the replacement.  The base class is
        /// replaced as well.
        /// </remarks>
        internal override void ReplaceGenericParameters(
            IDictionary<IviNetGenericParameter, IviNetType> argMap,
            HashSet<IviNetType> visitedTypes,
            IviNetTypeCache typeCache
            )
        {
            // Unlike the other overrides, this one does not check visitedTypes for null, so a null
            // set throws from Contains.
            if (visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceGenericParameters(argMap, visitedTypes, typeCache);

            if (this.BaseClass != null)
            {
                // The replacement can return a different instance, for example Foo<T> becoming
                // Foo<int>. The property is therefore reassigned and not modified in place. The
                // setter rejects array types, so an array with a base class would throw here.
                this.BaseClass = (IviNetClass)this.BaseClass.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
            }
        }


        /// <summary>
        /// Pedantically re-links the item such that any property, parameter, field, type constraint,
        /// element type, or base type, that is equivalent to the old type will be linked to the
        /// new type.
        /// </summary>
        /// 
        /// <param name="oldType">
        /// The old <see cref="IviNetType"/> for any reference types in this class or any of its
        /// members.
        /// </param>
        /// 
        /// <param name="newType">
        /// The new <see cref="IviNetType"/> that will be used for any references to the type
        /// <paramref name="oldType"/> in this class.
        /// </param>
        /// 
        /// <param name="visitedTypes">
        /// Contains a list of types which have already been relinked for the purpose of avoiding
        /// infinite recursion during processing of this method.
        /// </param>
        /// 
        /// <param name="typeCache">
        /// The <see cref="IviNetTypeCache"/> object to be used to look up IVI.NET
        /// <see cref="IviNetType"/> objects for any types which do not have
        /// <see cref="IviNetType"/> metadata yet or need to be constructed as a final result
        /// of the operation.
        /// </param>
        /// 
        /// <param name="replacedType">
        /// An out-parameter which returns true if the type oldType exists in any property,
        /// parameter, field, type constraint, or element type of this class.
        /// </param>
        protected override void ReplaceTypeReferences(
            IviNetType oldType,
            IviNetType newType,
            HashSet<IviNetType> visitedTypes,
            IviNetTypeCache typeCache,
            out bool replacedType
            )
        {
            if (visitedTypes == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.visitedTypes);
            }

            replacedType = false;

            // Imported types are left untouched because they describe fixed external assemblies.
            // replacedType stays false for them and for already visited types.
            if (this.IsImported || visitedTypes.Contains(this))
            {
                return;
            }

            base.ReplaceTypeReferences(
                oldType, newType, visitedTypes, typeCache, out replacedType);
            // The HasElementType guard matches the BaseClass setter, which throws for array types.
            // replacedType reflects only the base call, so a replacement inside the base class is
            // not reported through it.
            if (BaseClass != null && !HasElementType)
            {
                this.BaseClass = (IviNetClass)this.BaseClass.ReplaceTypeReferences(
                    oldType, newType, visitedTypes, typeCache);
            }
        }


        /// <summary>
        /// Returns an <see cref="IEnumerable{IviNetClass}"/> which can be used to enumerate
        /// all instances of <see cref="IviNetClass"/> which this class derives from (transitively).
        /// </summary>
        /// 
        /// <remarks>
        /// The first item in the returned enumeration is the base class of this class.  Each
        /// subsequent item is the base class of the previous item.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<IviNetClass> GetAllBaseClasses()
        {
            if (this.BaseClass != null)
            {
                // The walk is recursive with no cycle guard. A base-class cycle would recurse
                // until the stack overflows. For a chain A : B : C, A yields B and then C.
                yield return this.BaseClass;

                foreach (var baseClass in this.BaseClass.GetAllBaseClasses())
                {
                    yield return baseClass;
                }
            }
        }


        /// <summary>
        /// Returns an <see cref="IEnumerable{T}"/> which can be used to enumerate
        /// all instances of <see cref="IviNetTypeMemberContainer"/> which this class derives from
        /// (transitively).
        /// </summary>
        /// 
        /// <remarks>
        /// The base classes of this class are enumerated first, followed by the base interfaces
        /// of this class.  Each type is enumerated only once.
        /// </remarks>
        public override IEnumerable<IviNetTypeMemberContainer> GetAllBaseTypes()
        {
            return
                GetAllBaseClasses().Cast<IviNetTypeMemberContainer>()
                .Concat(GetAllBaseInterfaces()).Distinct();
        }


        /// <summary>
        /// Returns an <see cref="IEnumerable{T}"/> which can be used to enumerate
        /// all of the base <see cref="IviNetInterface"/> objects this class provides, transitively,
        /// including interfaces from base classes, if so specified.
        /// </summary>
        /// 
        /// <param name="includeBaseClassInterfaces">
        /// Specifies whether or not to include interfaces from the base class in the enumerated
        /// list.
        /// </param>
        /// 
        /// <remarks>
        /// This method differs from GetAllBaseTypes because the interfaces from base classes of this
        /// class (if any) are optionally enumerated.  Also, regardless of whether the base interfaces
        /// of the base classes is enumerated, those transitively included in the set are enumerated
        /// only once.
        /// </remarks>
        public IEnumerable<IviNetInterface> GetAllBaseInterfaces(bool includeBaseClassInterfaces)
        {
            // The HashSet both removes duplicates and ends recursion through shared interfaces.
            // The enumeration order is not defined.
            var result = new HashSet<IviNetInterface>();
            this.GetAllBaseInterfaces(result, includeBaseClassInterfaces);
            return result;
        }


        private void GetAllBaseInterfaces(HashSet<IviNetInterface> result, bool includeBaseClassInterfaces)
        {
            this.GetAllBaseInterfaces(result);

            if (includeBaseClassInterfaces && this.BaseClass != null)
            {
                // The flag is passed as true so the whole ancestor chain contributes, not just the
                // immediate base.
                this.BaseClass.GetAllBaseInterfaces(result, true);
            }
        }


        /// <summary>
        /// Gets the <see cref="RepeatedCapability"/> object associated with this repeated capability
        /// class, if any.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// If this class is a repeated capability class--that is, if <see cref="IsRepCapClass"/> is
        /// true--this method will return the associated <see cref="RepeatedCapability"/> object.
        /// </para>
        /// 
        /// <para>
        /// If this class is a repeated capability collection class (that is, if
        /// <see cref="IsRepCapCollectionClass"/> is true), then this method returns null.
        /// </para>
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public RepeatedCapability GetAssociatedRepCap()
        {
            if (this.IsRepCapClass)
            {
                // Only the interfaces declared directly on this class are searched, and the first
                // repcap interface found wins. A repcap class that gets its identification
                // interface only through a base class returns null.
                foreach (var baseIntf in this.BaseInterfaces)
                {
                    RepeatedCapability repCap;
                    if (baseIntf.IsRepCapInterface(out repCap))
                    {
                        return repCap;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Finds the RepCapClass of which this class is an intra repeated capability, if any is available.
        /// </summary>
        /// 
        /// <returns>
        /// Returns the RepCapClass for which this class is an immediate child, if any was found.
        /// </returns>
        public IviNetClass FindParentClass()
        {
            IviNetClass parentClass = null;

            if (this.IsRepCapClass)
            {
                var repCap = this.GetAssociatedRepCap();
                if (repCap != null)
                {
                    // A repcap with no parent hangs directly off the driver root, so the root
                    // class is returned without a search.
                    if (repCap.Parent == null)
                    {
                        // Root driver class is the parent
                        parentClass = this.ParentAssembly.RootClass;
                    }
                    else
                    {
                        // This can still be null if no class in the assembly was built for the
                        // parent repcap.
                        parentClass = this.ParentAssembly.FindRepCapClass(repCap.Parent);
                    }
                }
            }

            return parentClass;
        }


        /// <summary>
        /// Retrieves a collection of all immediate children (in-order) of this class that are
        /// repeated capability classes.
        /// </summary>
        /// 
        /// <returns>
        /// Returns the collection of RepCap Classes which are children of this IviNetClass.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<IviNetClass> GetChildRepCaps()
        {
            // The search is quadratic. FindParentClass runs for every class in the assembly, each
            // doing its own repcap lookup. The order follows the assembly's Classes collection.
            foreach (var cls in this.ParentAssembly.Classes.Where(c => c.FindParentClass() == this))
            {
                yield return cls;
            }
        }


        /// <summary>
        /// Creates a repcap collection style repcap collection.
        /// </summary>
        /// 
        /// <param name="driver">
        /// The driver for which to build the repcap collection class.  IVI.NET class library core types
        /// are looked up from this driver object's IviNetTypeCache property.
        /// </param>
        /// 
        /// <param name="repCap">
        /// The repcap that the repcap collection collects.
        /// </param>
        /// 
        /// <param name="repCapCollIntf">
        /// The repcap interface to use which corresponds to this repcap collection.
        /// </param>
        /// 
        /// <param name="repCapClass">
        /// The repcap class to use for the generic <see cref="IviNetClass"/> parameter in
        /// IIviRepeatedCapabilityCollection{T}.
        /// </param>
        /// 
        /// <returns>
        /// Returns an <see cref="IviNetClass"/> object that can be used in a
        /// <see cref="IviNetProperty"/> to specify that the property should return a collection of
        /// the given repcap.
        /// </returns>
        /// 
        /// <remarks>
        /// In a programmer sense, a CollectionStyle repeated capability collection is a class which
        /// derives from <see cref="IIviDriverRepCapCollection2{T}"/>. It is a repcap collection
        /// object rather than implementing an object method (like in an IVI-C driver).
        /// </remarks>
        public static IviNetClass CreateCollectionStyleRepCapCollectionClass(
            DriverBase driver,
            RepeatedCapability repCap,
            IviNetInterface repCapCollIntf,
            IviNetClass repCapClass)
        {
            if (driver == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.driver);
            }

            if (repCap == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.repCap);
            }

            if (repCapCollIntf == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.repCapCollIntf);
            }

            if (repCapClass == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.repCapClass);
            }

            // Build the class
            IviNetClass repCapCollClass = new IviNetClass
            {
                Namespace = driver.IviNet.Assembly.DefaultNamespace,
                BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName(
                    driver.IviNet.Assembly.TypeNamePrefix +
                    repCap.Name +
                    DriverScriptingCoreStrings.RepCapCollectionClassNameSuffix),
                ParentAssembly = driver.IviNet.Assembly,
                HelpSummary = string.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapCollectionClass,
                    repCap.Name)
            };

            // The collection interface is added before the base class is set, so its members are
            // on the class before the GetEnumerator summaries are patched below.
            repCapCollClass.AddImplementedInterface(repCapCollIntf, driver.IviNetTypeCache);

            // Construct a IviDriverRepCapCollection<TRepCapIdent> type
            // Make TRepCapIdent the class for this repcap, then set the base type to it.
            var collGenType = (IviNetClass)driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCapCollectionT.MakeGenericType(
                driver.IviNetTypeCache, new IviNetClass[] { repCapClass });

            // Members are evaluated before the base class is overwritten, so they come from the
            // generic type itself. The non-generic RepCapCollection is then forced in as its
            // parent.
            collGenType.EnsureTypeMembersExist(driver.IviNetTypeCache);
            collGenType.BaseClass = driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCapCollection;

            // The class derives from RepCapCollectionT built over repCapClass, not over the
            // interface, so the collection's items are the concrete repcap class.
            repCapCollClass.BaseClass = collGenType;

            // Set GetEnumerator() summary and return summary to the texts defined in HelpSummaries...
            // Not strictly necessary since the IEnumerator method is implemented deep in the base
            // classes, but this adds completeness to the object model.
            foreach (var getEnumeratorMethod in repCapCollClass.Methods.Where(
                m => m.Name == DriverScriptingCoreStrings.IEnumerable_GetEnumeratorMethodName))
            {
                getEnumeratorMethod.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
                getEnumeratorMethod.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
            }

            // Return to caller
            return repCapCollClass;
        }


        /// <summary>
        /// Creates repcap style repcap collection.
        /// </summary>
        /// 
        /// <param name="driver">
        /// The driver for which to build the repcap collection class.  IVI.NET class library core types
        /// are looked up from this driver object's IviNetTypeCache property.
        /// </param>
        /// 
        /// <param name="repCap">
        /// The repeated capability object from which to build this repcap class.
        /// </param>
        /// 
        /// <param name="repCapIntf">
        /// The IVI.NET object model repeated capability interface for this repeated capability.
        /// </param>
        /// 
        /// <returns>
        /// Returns an <see cref="IviNetClass"/> object that can be used in a
        /// <see cref="IviNetProperty"/> to specify that the property should return the given repcap.
        /// </returns>
        /// 
        /// <remarks>
        /// <para>
        /// This method returns a property of type <see cref="IviNetClass"/> that implements a single
        /// repeatable interface as a RepCapStyle repeated capability.
        /// </para>
        /// 
        /// <para>
        /// In a programmer sense, a repeated capability class -- not to be confused with repeated 
        /// capability identifier class -- is a class which represents a collection point.  It
        /// is a repcap object rather than implementing an object method (like in an IVI-C driver).
        /// </para>
        /// </remarks>
        public static IviNetClass CreateCollectionStyleRepCapClass(
            DriverBase driver, RepeatedCapability repCap, IviNetInterface repCapIntf)
        {
            if (driver == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.driver);
            }

            if (repCap == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.repCap);
            }

            if (repCapIntf == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.repCapIntf);
            }

            // Build the class
            IviNetClass repCapClass = new IviNetClass
            {
                Namespace = driver.IviNet.Assembly.DefaultNamespace,
                BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName(
                    driver.IviNet.Assembly.TypeNamePrefix +
                    repCap.Name),
                ParentAssembly = driver.IviNet.Assembly,
                BaseClass = driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCap,
                HelpSummary = string.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapClass,
                    repCap.Name)
            };

            repCapClass.AddImplementedInterface(repCapIntf, driver.IviNetTypeCache);

            // The indexer assumes repCapIntf or the RepCap base brings a property with this name.
            // If none exists the lookup fails, and the created class is not returned.
            repCapClass.Properties[DriverScriptingCoreStrings.Identifier].AssociatedRepeatedCapability = repCap;

            return repCapClass;
        }


        protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
        }


        /// <summary>
        /// Overridden to include the deep-cloning of this class' base class metadata.
        /// </summary>
        public override object Clone(
            IviNetTypeCache typeCache, IviNetTypeCloneOptions options, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            if (clonedTypeCache == null)
            {
                throw new ArgumentNullException(DriverScriptingCoreStrings.clonedTypeCache);
            }

            var result = (IviNetClass)base.Clone(typeCache, options, clonedTypeCache);

            // Only an open base class is deep-cloned. Otherwise the clone keeps a reference to the
            // same base class instance. The field is written directly to skip the setter's array
            // check.
            if (this.BaseClass != null && this.BaseClass.ContainsGenericParameters)
            {
                // If the base class doesn't actually contain generic parameters, then it's a specific
                // generic type; if that's th case, we don't need (and do not want) to clone the base
                // class.
                result._baseClass = (IviNetClass)IviNetType.Clone(typeCache, this.BaseClass, clonedTypeCache);
            }

            return result;
        }
    }
}

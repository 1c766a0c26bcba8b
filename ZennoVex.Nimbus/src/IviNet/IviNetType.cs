using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// Defines an abstract base class from which all other application data types must inherit.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("\\{Name = {GetCSharpName()}}")]
    public abstract class IviNetType : IviNetEntity
    {
        private string baseName;
        private string ns;
        private IviNetAssembly assembly;
        private IviNetType parentType;
        private static Dictionary<string, string> primitiveTypeMap = new Dictionary<string, string>();

        /// <summary>
        /// The base class that this type inherits. This member is protected
        /// because it is only used in derived classes.
        /// </summary>
        [CLSCompliant(false)]
        protected IviNetClass _baseClass;

        /// <summary>
        /// Gets the keyword used for defining a type of this type in C#.
        /// </summary>
        public abstract string CSharpDeclarationKeyword
        {
            get;
        }

        static IviNetType()
        {
            primitiveTypeMap.Add("Boolean", "bool");
            primitiveTypeMap.Add("Byte", "byte");
            primitiveTypeMap.Add("Char", "char");
            primitiveTypeMap.Add("String", "string");
            primitiveTypeMap.Add("Decimal", "decimal");
            primitiveTypeMap.Add("Double", "double");
            primitiveTypeMap.Add("Int16", "short");
            primitiveTypeMap.Add("Int32", "int");
            primitiveTypeMap.Add("Int64", "long");
            primitiveTypeMap.Add("Object", "object");
            primitiveTypeMap.Add("SByte", "sbyte");
            primitiveTypeMap.Add("Single", "float");
            primitiveTypeMap.Add("UInt16", "ushort");
            primitiveTypeMap.Add("UInt32", "uint");
            primitiveTypeMap.Add("UInt64", "ulong");
            primitiveTypeMap.Add("Void", "void");
        }

        /// <summary>
        /// Initializes a new instance of the IviNetType class.
        /// </summary>
        /// <param name="genericParamNames">The names of the generic parameters of the type. null should be passed to construct a non-generic type.</param>
        protected IviNetType(params string[] genericParamNames)
            : this((Type)null)
        {
            if (genericParamNames != null)
            {
                // A type is a generic definition only when it has at least one parameter; an empty
                // array leaves GenericTypeDefinition unset, just like null.
                GenericTypeDefinition = (genericParamNames.Length > 0) ? this : null;

                foreach (string paramName in genericParamNames)
                {
                    this.GenericArguments.Add(new IviNetGenericParameter() { BaseName = paramName });
                }
            }
        }

        protected IviNetType(Type importedType)
        {
            // A type built here with no imported Type counts as resolved at once; an imported one
            // stays unresolved until IsResolved is set elsewhere.
            IsResolved = importedType == null;
            ImportedType = importedType;
            baseName = string.Empty;
            ns = string.Empty;
            NestedTypes = new Collection<IviNetType>();
            GenericArguments = new Collection<IviNetType>();
        }

        /// <summary>
        /// Gets a collection containing the types nested within this one.
        /// </summary>
        public Collection<IviNetType> NestedTypes { get; private set; }

        /// <summary>
        /// Gets the type from which this one was imported, or null if this type was not imported from a .NET-compliant type.
        /// </summary>
        public Type ImportedType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this type is standalone.
        /// </summary>
        public virtual bool IsFreestanding
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this type was imported from a .NET-compliant type.
        /// </summary>
        public bool IsImported
        {
            get { return this.ImportedType != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this type is defined in mscorlib.
        /// </summary>
        public bool IsMscorlibType
        {
            get
            {
                // Comparing against the assembly of int identifies mscorlib without relying on its
                // name.
                return ((ImportedType != null) && (ImportedType.Assembly == typeof(int).Assembly));
            }
        }


        /// <summary>
        /// Determines whether this type is defined as an "inherent interface" by IVI-3.2.
        /// </summary>
        /// <remarks>These types are always defined for every driver.</remarks>
        public bool IsIviInherentInterface(IviNetTypeCache typeCache)
        {
            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            IviNetInterface itfType = this as IviNetInterface;

            // Put more common types at the top of the hierarchy to minimize comparisons.
            return ((itfType != null) &&
                    ((itfType == typeCache.InherentTypes.IIviDriver) ||
                     (itfType == typeCache.InherentTypes.IIviComponentIdentity) ||
                     (itfType == typeCache.InherentTypes.IIviDriverIdentity) ||
                     (itfType == typeCache.InherentTypes.IIviDriverOperation) ||
                     (itfType == typeCache.InherentTypes.IIviDriverUtility)));
        }

        /// <summary>
        /// Determines whether this type is defined in the Nimbus Class Library.
        /// </summary>
        public bool IsNclType(IviNetTypeCache typeCache)
        {
            // A null cache is rejected before any comparison.
            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            // Put more common types at the top of the hierarchy to minimize comparisons.
            return
            (
                (this == typeCache.NimbusClassLibraryTypes.Driver) ||
                (this == typeCache.NimbusClassLibraryTypes.DriverNode) ||
                (this == typeCache.NimbusClassLibraryTypes.ICacheEquatable) ||
                (this == typeCache.NimbusClassLibraryTypes.IDriverNode) ||
                (this == typeCache.NimbusClassLibraryTypes.RepCap) ||
                (this == typeCache.NimbusClassLibraryTypes.RepCapCollection) ||
                (GenericTypeDefinition == typeCache.NimbusClassLibraryTypes.RepCapCollectionT)
            );
        }

        /// <summary>
        /// If this value is true, this type has been completely resolved. If this value is false,
        /// this type is either partially or completely unresolved.
        /// </summary>
        public bool IsResolved { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this type is enumerable, i.e. implements IEnumerable or IEnumerable&lt;T&gt; for some type T.
        /// </summary>
        public virtual bool IsEnumerable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the base name of this type. This name does not include any enclosing type or generic type argument names.
        /// </summary>
        /// <remarks>If this type was imported then returns the name from the imported type, and the caller cannot set the name.</remarks>
        /// <exception cref="System.ArgumentNullException">value is a null reference.</exception>
        /// <exception cref="System.InvalidOperationException">An attempt was made to set the BaseName, but the value is fixed (imported type).</exception>
        public virtual string BaseName
        {
            get
            {
                if (IsImported)
                {
                    // Names of imported types are computed once and cached, because the imported
                    // Type cannot change. Non-imported names are rebuilt on every read, since
                    // their parts stay settable.
                    if (string.IsNullOrEmpty(baseName))
                    {
                        baseName = GetBaseName(ImportedType);
                    }

                    return baseName;
                }
                else if (HasElementType)
                {
                    // Compound types take their name from the element, so an int[] has the base
                    // name "Int32" and the suffix is added separately.
                    return ElementType.BaseName;
                }
                else
                {
                    return baseName;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                if (IsImported)
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.SetCalledOnImportedType(), "BaseName", this.ImportedType.ToString()));
                }
                else if (HasElementType)
                {
                    throw new InvalidOperationException(Resources.SetOnElementType());
                }
                else if (IsGenericConstructedType)
                {
                    // A constructed generic type takes its identity from its definition and
                    // arguments, so renaming it directly is refused.
                    throw new InvalidOperationException(Resources.CannotSetPropertyOnConstructedGenericType());
                }
                else
                {
                    this.baseName = value;
                }
            }
        }

        /// <summary>
        /// Gets the base name of a type (i.e. does not include enclosing types and generic arguments).
        /// </summary>
        /// <param name="type">The type whose base name should be returned.</param>
        /// <returns>The base name of the specified type.</returns>
        private static string GetBaseName(Type type)
        {
            if (type.HasElementType)
            {
                // recursive case
                return GetBaseName(type.GetElementType());
            }
            else
            {
                string baseName = type.Name;

                if (type.IsGenericType)
                {
                    // Types that where defined with the "class Foo<T>" syntax
                    // instead of the "class Foo<T0>" syntax will have names with
                    // generic argument information (such as "`1") appended to
                    // the end of the name. Remove this information.
                    int offset = type.Name.IndexOf('`');
                    // A position of 0 is not trimmed, so a name that starts with a backtick is
                    // kept whole. "List`1" becomes "List".
                    if (offset > 0)
                    {
                        baseName = type.Name.Substring(0, offset);
                    }
                }

                return baseName;
            }
        }

        /// <summary>
        /// Gets the fully quailified name of this type, including enclosing types, base name, and array rank.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.name))
                    {
                        this.name = this.BaseName + this.GenericArityString + CompoundTypeSuffix;
                    }

                    return this.name;
                }
                else
                {
                    return this.BaseName + this.GenericArityString + CompoundTypeSuffix;
                }
            }
        }

        /// <summary>
        /// Gets or sets the cached name of this type, including enclosing types, base name, and array rank.
        /// </summary>
        private string name;

        /// <summary>
        /// Gets the fully qualified name of this type, including enclosing types, base name, array rank, and the generic arguments of this type.
        /// </summary>
        public virtual string NameWithGenericArguments
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.nameWithGenericArgs))
                    {
                        this.nameWithGenericArgs = this.GetNameWithGenericArguments();
                    }

                    return this.nameWithGenericArgs;
                }
                else
                {
                    return GetNameWithGenericArguments();
                }
            }
        }

        /// <summary>
        /// Gets the fully qualified name of this type, including
        /// enclosing types, base name, array rank, and the generic
        /// arguments of this type.
        /// </summary>
        /// <returns>The type name.</returns>
        private string GetNameWithGenericArguments()
        {
            return BaseName + GenericArityString + CreateGenericArgumentList(GenericArguments) + CompoundTypeSuffix;
        }

        /// <summary>
        /// Gets or sets the cached name of this type, including enclosing types, base name, array rank, and the generic arguments of this type.
        /// </summary>
        private string nameWithGenericArgs;

        /// <summary>
        /// Gets the fully qualified name of this type, including namespaces, enclosing types, base name, and array rank.
        /// </summary>
        public virtual string NamespaceQualifiedName
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.nsQualifiedName))
                    {
                        this.nsQualifiedName = GetNsQualifiedName();
                    }

                    return this.nsQualifiedName;
                }
                else
                {
                    return GetNsQualifiedName();
                }
            }
        }

        /// <summary>
        /// Gets the name of this type, including its namespace, name,
        /// generic arguments, and array rank.
        /// </summary>
        /// <returns>The type name.</returns>
        private string GetNsQualifiedName()
        {
            if (this.HasElementType)
            {
                // The namespace path comes from the innermost non-compound type, and the whole
                // suffix is then added once; an array of a nested type gives "Ns.Outer+Inner[]".
                return this.RootElementType.NamespaceQualifiedName + this.CompoundTypeSuffix;
            }
            else if (this.IsNested)
            {
                // Nested types use "+" as the runtime does, and the parent path replaces the
                // namespace.
                return this.ParentType.NamespaceQualifiedName + "+" + this.Name;
            }
            else if (this.Namespace.Length > 0)
            {
                return this.Namespace + "." + this.Name;
            }
            else
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Gets or sets the cached fully qualified name, including namespaces, enclosing types, base name, and array rank.
        /// </summary>
        private string nsQualifiedName;

        /// <summary>
        /// Gets the fully qualified name of this type, including namespaces, enclosing types, base name, array rank, and the generic arguments of this type.
        /// </summary>
        public virtual string NamespaceQualifiedNameWithGenericArguments
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.nsQualifiedNameWithGenericArgs))
                    {
                        this.nsQualifiedNameWithGenericArgs = GetNsQualifiedNameWithGenericArgs();
                    }

                    return this.nsQualifiedNameWithGenericArgs;
                }
                else
                {
                    return GetNsQualifiedNameWithGenericArgs();
                }
            }

        }

        /// <summary>
        /// Gets the fully qualified name of this type, including its namespace, name,
        /// generic arguments, and array rank.
        /// </summary>
        /// <returns>The type name.</returns>
        private string GetNsQualifiedNameWithGenericArgs()
        {
            if (this.HasElementType)
            {
                return this.RootElementType.NamespaceQualifiedNameWithGenericArguments + this.CompoundTypeSuffix;
            }
            else if (this.IsNested)
            {
                // Only this type's own arguments are appended here, because the parent path is
                // taken without generic arguments.
                return this.ParentType.NamespaceQualifiedName + "+" + this.NameWithGenericArguments;
            }
            else if (this.Namespace.Length > 0)
            {
                return this.Namespace + "." + this.NameWithGenericArguments;
            }
            else
            {
                return this.NameWithGenericArguments;
            }
        }

        /// <summary>
        /// Gets or sets the cached fully qualified name, including namespaces, enclosing types, base name, array rank, and the generic arguments of this type.
        /// </summary>
        private string nsQualifiedNameWithGenericArgs;

        /// <summary>
        /// Gets the fully qualified name of this type, including namespaces, enclosing types, base name, array rank, and assembly name.
        /// </summary>
        public virtual string AssemblyQualifiedName
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.asmQualifiedName))
                    {
                        this.asmQualifiedName = GetAsmQualifiedName();
                    }

                    return this.asmQualifiedName;
                }
                else
                {
                    return GetAsmQualifiedName();
                }
            }
        }

        /// <summary>
        /// Gets the fully qualified name of this type, including its namespace,
        /// name, generic arguments, array rank, and assembly name.
        /// </summary>
        /// <returns>The type name.</returns>
        private string GetAsmQualifiedName()
        {
            return NamespaceQualifiedName + ", " + Assembly.FullName;
        }

        /// <summary>
        /// Gets or sets the cached fully qualified name, including namespaces, enclosing types, base name, array rank, and assembly name.
        /// </summary>
        private string asmQualifiedName;

        /// <summary>
        /// Gets the fully qualified name of this type, including namespaces, enclosing types, base name, array rank, generic arguments, and assembly name.
        /// </summary>
        public virtual string AssemblyQualifiedNameWithGenericArguments
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.asmQualifiedNameWithGenericArgs))
                    {
                        this.asmQualifiedNameWithGenericArgs = GetAsmQualifiedNameWithGenericArgs();
                    }

                    return this.asmQualifiedNameWithGenericArgs;
                }
                else
                {
                    return GetAsmQualifiedNameWithGenericArgs();
                }
            }
        }

        /// <summary>
        /// Gets the fully qualified name of this type, including its namespace,
        /// name, generic arguments, array rank, assembly name.
        /// </summary>
        /// <returns>The type name.</returns>
        private string GetAsmQualifiedNameWithGenericArgs()
        {
            return this.NamespaceQualifiedNameWithGenericArguments + ", " + this.Assembly.FullName;
        }

        /// <summary>
        /// Gets or sets the cached fully qualified name, including namespaces, enclosing types, base name, array rank, generic arguments, and assembly name.
        /// </summary>
        private string asmQualifiedNameWithGenericArgs;

        /// <summary>
        /// Returns a string representing just the generic type argument placeholders in this type's name, if any exist.
        /// </summary>
        /// <returns>The generic argument placeholder string, or the empty string if there are none.</returns>
        private string GenericArityString
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.genericArityString))
                    {
                        this.genericArityString = GetGenericArityString();
                    }

                    return this.genericArityString;
                }
                else
                {
                    return GetGenericArityString();
                }
            }
        }

        /// <summary>
        /// Gets a string representing just the generic type argument placeholders in this type's name, if any exist.
        /// </summary>
        /// <returns>The generic argument placeholder string, or the empty string if there are none.</returns>
        private string GetGenericArityString()
        {
            string arityStr = string.Empty;

            if (NumberOfDefinedGenericArguments > 0)
            {
                // This is the runtime arity marker: 2 defined arguments give "`2", and 0 gives an
                // empty string.
                arityStr += "`" + NumberOfDefinedGenericArguments.ToString(CultureInfo.InvariantCulture);
            }

            return arityStr;
        }

        /// <summary>
        /// Gets or sets the cached string representing just the generic type argument placeholders in this type's name, if any exist.
        /// </summary>
        private string genericArityString;

        /// <summary>
        /// Gets a string representing certain compound type suffixes in this type's name, if any exist.
        /// </summary>
        /// <returns>The suffix, or the empty string if there there is none.</returns>
        public string CompoundTypeSuffix
        {
            get
            {
                if (IsImported)
                {
                    if (string.IsNullOrEmpty(this.cmpdTypeSuffix))
                    {
                        this.cmpdTypeSuffix = GetCompoundTypeSuffix();
                    }

                    return this.cmpdTypeSuffix;
                }
                else
                {
                    return GetCompoundTypeSuffix();
                }
            }
        }

        /// <summary>
        /// Gets a string representing certain compound types in this type's name, if any exist.
        /// </summary>
        /// <returns>The compound type string, or the empty string if there are none.</returns>
        private string GetCompoundTypeSuffix()
        {
            string str = string.Empty;

            if (this.IsArray)
            {
                // Suffixes build from the innermost element outward. A rank-2 array of a rank-1
                // array gives "[]" from the element followed by "[,]", so the result is "[][,]";
                // ArrayRank - 1 commas.
                str = this.ElementType.CompoundTypeSuffix + "[" + new string(',', this.ArrayRank - 1) + "]";
            }
            else if (this.IsByRef)
            {
                str = this.ElementType.CompoundTypeSuffix + "&";
            }
            else if (this.IsPointer)
            {
                str = this.ElementType.CompoundTypeSuffix + "*";
            }

            return str;
        }

        /// <summary>
        /// Gets or sets the cached string representing certain compound type suffixes in this type's name, if any exist.
        /// </summary>
        private string cmpdTypeSuffix;

        /// <summary>
        /// Gets a value indicating whether this type is nested within another (as opposed to
        /// defined within a namespace).
        /// </summary>
        public virtual bool IsNested
        {
            get { return ParentType != null; }
        }

        /// <summary>
        /// Gets or sets the the type within which this type is defined.
        /// </summary>
        public virtual IviNetType ParentType
        {
            get { return this.parentType; }
            set
            {
                if (HasElementType)
                {
                    throw new InvalidOperationException(Resources.CannotSetNestedType());
                }
                else if (IsGenericConstructedType)
                {
                    throw new InvalidOperationException(Resources.CannotSetNestedOnConstructedGenericType());
                }
                else
                {
                    // A null value turns this into a top-level type, because IsNested only tests
                    // ParentType.
                    this.parentType = value;
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of all types that enclose this type (if any).
        /// </summary>
        public IEnumerable<IviNetType> ParentTypes
        {
            get
            {
                if (this.ParentType != null)
                {
                    yield return this.ParentType;

                    foreach (IviNetType type in this.ParentType.ParentTypes)
                    {
                        yield return type;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the namespace in which this type is defined.
        /// </summary>
        public virtual string Namespace
        {
            get
            {
                if (this.HasElementType)
                {
                    return this.ElementType.Namespace;
                }
                else if (this.IsImported)
                {
                    if (this.IsGenericParameter)
                    {
                        return string.Empty;
                    }
                    else if (this.ImportedType.Namespace != null)
                    {
                        return this.ImportedType.Namespace;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return ns;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                if (IsImported)
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.SetCalledOnImportedType(), "Namespace", this.ImportedType.ToString()));
                }
                else if (HasElementType)
                {
                    throw new InvalidOperationException(Resources.SetNamespaceOnElementType());
                }
                else if (IsGenericConstructedType)
                {
                    throw new InvalidOperationException(Resources.CannotSetNamespaceOnConstructedGenericType());
                }
                else
                {
                    this.ns = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the assembly within which this type is defined.
        /// </summary>
        public virtual IviNetAssembly Assembly
        {
            get
            {
                if (HasElementType)
                {
                    return ElementType.Assembly;
                }
                else if (IsGenericConstructedType)
                {
                    // A constructed type always reports the assembly of its definition, not a
                    // value of its own.
                    return GenericTypeDefinition.Assembly;
                }
                else
                {
                    return assembly;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                if (HasElementType)
                {
                    throw new InvalidOperationException(Resources.SetAssemblyOnElementType());
                }
                else if (IsGenericConstructedType)
                {
                    throw new InvalidOperationException(Resources.CannotSetAssemblyOnConstructedGenericType());
                }
                else
                {
                    this.assembly = value;
                }
            }

        }

        /// <summary>
        /// Gets a collection of IviNetType objects that reference the arguments of this generic (IVI-C) type.
        /// </summary>
        public Collection<IviNetType> GenericArguments { get; private set; }

        /// <summary>
        /// Gets the number of generic arguments with which this type is declared.
        /// </summary>
        public int NumberOfDefinedGenericArguments
        {
            get
            {
                if (!IsNested)
                {
                    return this.GenericArguments.Count;
                }
                else
                {
                    // A nested type repeats its parent's generic arguments at the front of its own
                    // list, so only the extra ones count. A parent with 2 arguments and a nested
                    // type with 3 gives 1.
                    return this.GenericArguments.Count - this.ParentType.GenericArguments.Count;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of elements within an array. This property
        /// is only relevant if this type is an array.
        /// </summary>
        public IviNetType ElementType { get; internal set; }

        /// <summary>
        /// Gets the base non-constructed type from which this type derives. If
        /// this type is not an array, it can be a generic parameter, for instance.
        /// If this type is a non-generic class, the root element of this type is
        /// the type itself.
        /// </summary>
        public IviNetType RootElementType
        {
            get
            {
                IviNetType baseType;

                for (baseType = this; baseType.HasElementType; baseType = baseType.ElementType)
                {
                    // skip over element types.
                }

                return baseType;
            }
        }

        /// <summary>
        /// If this type represents an array, gets the number of dimensions of the array; otherwise, 0.
        /// </summary>
        public int ArrayRank { get; private set; }

        /// <summary>
        /// Gets a value indicating if this type represents an array.
        /// </summary>
        public bool IsArray
        {
            get { return ArrayRank > 0; }
        }

        /// <summary>
        /// Gets a value indicating if this type represents a pass-by-reference argument.
        /// </summary>
        public bool IsByRef { get; private set; }

        /// <summary>
        /// Gets a value indicating if this type represents a C-style pointer.
        /// </summary>
        public bool IsPointer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this type is derived from another.
        /// </summary>
        public bool HasElementType
        {
            get { return (IsArray || IsByRef || IsPointer); }
        }

        /// <summary>
        /// Determines whether this type is an integral type (as defined in
        /// [Runtime Prog Model]: sections 13.1.1.2, 13.1.1.3, 13.2.2.1, and 13.2.2.2).
        /// </summary>
        public bool IsIntegralType
        {
            get
            {
                return ((NamespaceQualifiedName == "System.Byte")
                    || (NamespaceQualifiedName == "System.Char")
                    || (NamespaceQualifiedName == "System.SByte")
                    || (NamespaceQualifiedName == "System.Int16")
                    || (NamespaceQualifiedName == "System.Int32")
                    || (NamespaceQualifiedName == "System.Int64")
                    || (NamespaceQualifiedName == "System.UInt16")
                    || (NamespaceQualifiedName == "System.UInt32")
                    || (NamespaceQualifiedName == "System.UInt64"));
            }
        }

        /// <summary>
        /// Gets a string representation of this type, without the namespace prepended
        /// and with language keywords instead of Base Class Library types.
        /// </summary>
        /// <returns>The type name.</returns>
        /// <remarks>Included for C#.</remarks>
        public string GetCSharpName()
        {
            return this.GetCSharpName(FormatOptions.All);
        }

        /// <summary>
        /// Gets a string representation of this type, with options to remove the namespace prepended
        /// and turn off language keywords instead of Base Class Library types.
        /// </summary>
        /// <param name="options">The options to use when building the name.</param>
        /// <returns>The type name.</returns>
        /// <remarks>Included for C#.</remarks>
        public string GetCSharpName(FormatOptions options)
        {
            return GetCSharpName(this, options);
        }

        /// <summary>
        /// Returns the base name of this type without the namespace information prepended.
        /// </summary>
        /// <param name="type">The type whose base name to return.</param>
        /// <param name="options">The options to use when building the name.</param>
        /// <returns>The type name.</returns>
        public static string GetCSharpName(IviNetType type, FormatOptions options)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type");
            }

            // By-ref is not spelled in the C# name, so an "int&" is shown as the element type and
            // ends up as "int".
            type = (type.IsByRef) ? type.ElementType : type;

            if (type == IviNetPrimitiveType.Void)
            {
                return "void";
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                string lowerCaseName = string.Empty;
                bool foundLowerCaseName = false;
                bool isPrimitiveOrArrayOfPrimitives = type.IsPrimitive ||
                                                      (type.HasElementType && type.RootElementType != null && type.RootElementType.IsPrimitive);

                if (isPrimitiveOrArrayOfPrimitives)
                {
                    // Compound types of primitives are looked up by BaseName, which comes from the
                    // element, so int[] maps to "int" and then takes the "[]" suffix.
                    foundLowerCaseName = primitiveTypeMap.TryGetValue(type.BaseName, out lowerCaseName);
                }

                if (type.ParentType != null)
                {
                    builder.Append(type.ParentType.GetCSharpName(options));
                    builder.Append('.');
                }
                else if (type.Namespace.Length > 0 && (options & FormatOptions.Namespaces) != 0)
                {
                    // A keyword replaces the namespace-qualified form, so no "System." prefix is
                    // written before "int".
                    if (((options & FormatOptions.LanguageKeywords) == 0) || !foundLowerCaseName)
                    {
                        builder.Append(type.Namespace);
                        builder.Append('.');
                    }
                }

                if (((options & FormatOptions.LanguageKeywords) != 0) && foundLowerCaseName)
                {
                    builder.Append(lowerCaseName);
                }
                else
                {
                    builder.Append(type.BaseName);
                }


                // The generic arguments come from the root element, so a List<int>[] prints as
                // "List<int>[]", with the brackets after the arguments.
                if (type.RootElementType.IsGenericType && ((options & FormatOptions.GenericArguments) != 0))
                {
                    builder.Append('<');

                    for (int i = 0; i < type.RootElementType.GenericArguments.Count; ++i)
                    {
                        if (i > 0)
                        {
                            builder.Append(", ");
                        }

                        builder.Append(type.RootElementType.GenericArguments[i].GetCSharpName(options));
                    }

                    builder.Append('>');
                }

                builder.Append(type.CompoundTypeSuffix);

                return builder.ToString();
            }
        }

        /// <summary>
        /// Builds a string from a collection of types, where the types are specified as generic arguments surrounded by angle brackets.
        /// </summary>
        /// <typeparam name="T">The type of the IviNetType objects in the collection.</typeparam>
        /// <param name="args">The list of types to join together.</param>
        /// <returns>The generic argument list.</returns>
        public static string CreateGenericArgumentList<T>(IEnumerable<T> args) where T : IviNetType
        {
            if (args == null)
            {
                throw new System.ArgumentNullException("args");
            }

            string str = CreateTypeList(args, true);
            if (str.Length > 0)
            {
                // The list is bracketed only when not empty, so a type with no arguments adds
                // nothing to its name.
                str = "[" + str + "]";
            }

            return str;
        }

        /// <summary>
        /// Builds a string from a collection of types.
        /// </summary>
        /// <typeparam name="T">The type of the IviNetType objects in the collection.</typeparam>
        /// <param name="types">The list of types to join together.</param>
        /// <returns>The generic argument list.</returns>
        public static string CreateTypeList<T>(IEnumerable<T> types, bool includeGenericArguments) where T : IviNetType
        {
            if (types == null)
            {
                throw new System.ArgumentNullException("types");
            }

            string str = string.Empty;
            foreach (T type in types)
            {
                str += GetNameForList(type, includeGenericArguments, true) + ",";
            }
            // Trimming removes the trailing separator; an empty input gives an empty string.
            str = str.TrimEnd(',');

            return str;
        }

        /// <summary>
        /// Prepares the name of a type for inclusion in a list of parameters.
        /// </summary>
        /// <param name="type">The type whose name should be prepared.</param>
        /// <param name="includeGenericArguments">Determines whether the generic argument list should be included.</param>
        /// <param name="includeEnclosingBrackets">Determines whether square brackets should surround this type if it's not in mscorlib.</param>
        /// <returns>The type name, wrapped in square brackets if necessary, and with or without the generic argument list if requested.</returns>
        public static string GetNameForList(IviNetType type, bool includeGenericArguments, bool includeEnclosingBrackets)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type");
            }

            // Assembly-qualified names are used only when the type's own assembly is imported.
            return GetNameForList(type, includeGenericArguments, includeEnclosingBrackets, type.Assembly.IsImported);
        }

        /// <summary>
        /// Prepares the name of a type for inclusion in a list of parameters.
        /// </summary>
        /// <param name="type">The type whose name should be prepared.</param>
        /// <param name="includeGenericArguments">Determines whether the generic argument list should be included.</param>
        /// <param name="includeEnclosingBrackets">Determines whether square brackets should surround this type if it's not in mscorlib.</param>
        /// <param name="useAssemblyQualifiedName">Determines whether the name of an assembly should be appended to each type name.</param>
        /// <returns>The type name, wrapped in square brackets if necessary, and with or without the generic argument list if requested.</returns>
        internal static string GetNameForList(IviNetType type, bool includeGenericArguments, bool includeEnclosingBrackets, bool useAssemblyQualifiedName)
        {
            if (type.RootElementType.IsGenericParameter)
            {
                // Generic parameters, or compounds of them, are written by their short name alone
                // with no namespace or assembly, because they belong to no assembly.
                return type.Name;
            }
            else
            {
                // mscorlib types are never assembly-qualified, so their names stay short inside
                // argument lists.
                if (useAssemblyQualifiedName && !type.Assembly.IsMscorlib)
                {
                    if (includeEnclosingBrackets)
                    {
                        return "[" + (includeGenericArguments ? type.AssemblyQualifiedNameWithGenericArguments : type.AssemblyQualifiedName) + "]";
                    }
                    else
                    {
                        return (includeGenericArguments) ? type.AssemblyQualifiedNameWithGenericArguments : type.AssemblyQualifiedName;
                    }
                }
                else
                {
                    return (includeGenericArguments) ? type.NamespaceQualifiedNameWithGenericArguments : type.NamespaceQualifiedName;
                }
            }
        }

        /// <summary>
        /// If this the element within a generic type, gets the generic type definition.
        /// </summary>
        public IviNetType GenericTypeDefinition { get; set; }

        /// <summary>
        /// Gets a value indicating whether this type is a generic type defintion with at least one constructed generic argument.
        /// </summary>
        public bool IsGenericConstructedType
        {
            get { return (IsGenericType && !IsGenericTypeDefinition); }
        }

        /// <summary>
        /// Gets a value indicating whether this type is a constructed generic type with the all of its constructed generic parameters
        /// constructed with concrete types.
        /// </summary>
        public bool IsGenericClosedConstructedType
        {
            get { return (IsGenericConstructedType && !ContainsGenericParameters); }
        }

        /// <summary>
        /// Gets a value indicating whether this type is a constructed generic type with the all of its constructed generic parameters
        /// constructed with open generic parameter types.
        /// </summary>
        public bool IsGenericOpenConstructedType
        {
            get { return (IsGenericConstructedType && ContainsGenericParameters); }
        }

        /// <summary>
        /// Gets a value indicating whether this type is a generic type (closed, open, or a generic type defintion).
        /// </summary>
        public bool IsGenericType
        {
            get { return (GenericArguments.Count > 0); }
        }

        /// <summary>
        /// Gets a value indicating whether this type is a generic type defintion.
        /// </summary>
        public bool IsGenericTypeDefinition
        {
            get { return IsGenericType && (GenericTypeDefinition == this); }
        }

        /// <summary>
        /// Gets a value indicating whether this type is a generic parameter.
        /// </summary>
        public bool IsGenericParameter
        {
            get { return this is IviNetGenericParameter; }
        }

        /// <summary>
        /// Gets a value indicating whether this type is not a constructed generic type or generic type definition.
        /// </summary>
        public bool IsTypeDefinition
        {
            get { return IsGenericTypeDefinition || (!IsGenericType && !IsGenericParameter && !HasElementType); }
        }

        /// <summary>
        /// Determines whether the given type is a generic type argument of this one.
        /// </summary>
        /// <param name="type">The type to look for among the generic arguments.</param>
        /// <returns>True if the type is contained somewhere among this one's generic arguments; otherwise, false.</returns>
        public bool ContainsGenericArgument(IviNetType type)
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type");
            }

            if (this == type)
            {
                return true;
            }
            else if (this.HasElementType)
            {
                return this.RootElementType.ContainsGenericArgument(type);
            }
            else
            {
                return this.GenericArguments.Any(q => q.ContainsGenericArgument(type));
            }
        }

        /// <summary>
        /// Determines whether the given type satisfies certain conditions for membership among generic arguments of this one.
        /// </summary>
        /// <param name="matchCondition">The condition to determine membership among the generic arguments.</param>
        /// <returns>True if the type is contained somewhere among this one's generic arguments; otherwise false.</returns>
        public bool ContainsGenericArgument(Predicate<IviNetType> matchCondition)
        {
            if (matchCondition == null)
            {
                throw new System.ArgumentNullException("matchCondition");
            }

            if (matchCondition(this))
            {
                return true;
            }
            else if (this.HasElementType)
            {
                return this.RootElementType.ContainsGenericArgument(matchCondition);
            }
            else
            {
                return this.GenericArguments.Any(q => q.ContainsGenericArgument(matchCondition));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this type contains any IviNetGenericParameters anywhere in its
        /// ancestor types or in its generic arguments recursively.
        /// </summary>
        public bool ContainsGenericParameters
        {
            get
            {
                if (HasElementType)
                {
                    return this.RootElementType.ContainsGenericParameters;
                }
                else if (this.IsGenericParameter)
                {
                    return true;
                }
                else if (this.IsGenericType)
                {
                    if (this.GenericArguments.Any(q => (q.ContainsGenericParameters)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this type contains a certain IviNetGenericParameter anywhere in its
        /// ancestor types or in its generic arguments recursively.
        /// </summary>
        /// <param name="param">The generic parameter to look for among its generic arguments.</param>
        /// <returns>True if param was found; otherwise, false.</returns>
        public bool ContainsGenericParameter(IviNetGenericParameter param)
        {
            // Parameters are found by reference identity through the general argument search.
            return ContainsGenericArgument(param);
        }

        /// <summary>
        /// Enumerates the generic parameters contained within this type.
        /// </summary>
        /// <returns>An enumeration of the generic parameters.</returns>
        public IEnumerable<IviNetGenericParameter> GetContainedGenericParameters()
        {
            if (this.HasElementType)
            {
                // Recursive case.
                foreach (IviNetGenericParameter param in this.RootElementType.GetContainedGenericParameters())
                {
                    yield return param;
                }
            }
            else if (this.IsGenericParameter)
            {
                // Base case.
                yield return this as IviNetGenericParameter;
            }
            else if (this.IsGenericType)
            {
                // Recursive case.
                foreach (IviNetType argType in this.GenericArguments)
                {
                    foreach (IviNetGenericParameter param in argType.GetContainedGenericParameters())
                    {
                        yield return param;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value which determines whether this type needs any scaffolding to be generated for it.
        /// </summary>
        public bool Published { get; set; }

        /// <summary>
        /// Gets a value indicating whether this type is the root interface for an assembly.
        /// </summary>
        /// <remarks>An interface is the root interface if it is the only interface within the IVI-COM driver that is
        /// not derived from any other interface.</remarks>
        public bool IsRootInterface
        {
            get
            {
                return ((Assembly != null) && (Assembly.RootInterface == this));
            }
        }

        /// <summary>
        /// Indicates whether the current IviNetType represents one of the primitive types.
        /// </summary>
        public bool IsPrimitive
        {
            get
            {
                return (this == IviNetPrimitiveType.Boolean
                     || this == IviNetPrimitiveType.Char
                     || this == IviNetPrimitiveType.DateTime
                     || this == IviNetPrimitiveType.Decimal
                     || this == IviNetPrimitiveType.Double
                     || this == IviNetPrimitiveType.Int16
                     || this == IviNetPrimitiveType.Int32
                     || this == IviNetPrimitiveType.Int64
                     || this == IviNetPrimitiveType.Object
                     || this == IviNetPrimitiveType.Byte
                     || this == IviNetPrimitiveType.SByte
                     || this == IviNetPrimitiveType.Single
                     || this == IviNetPrimitiveType.String
                     || this == IviNetPrimitiveType.UInt16
                     || this == IviNetPrimitiveType.UInt32
                     || this == IviNetPrimitiveType.UInt64
                     || this == IviNetPrimitiveType.Guid
                     || this == IviNetPrimitiveType.Void);
            }
        }

        /// <summary>
        /// Indicates whether the current IviNetType represents one of the primitive numeric types.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                return (this == IviNetPrimitiveType.Byte
                     || this == IviNetPrimitiveType.SByte
                     || this == IviNetPrimitiveType.Int16
                     || this == IviNetPrimitiveType.Int32
                     || this == IviNetPrimitiveType.Int64
                     || this == IviNetPrimitiveType.UInt16
                     || this == IviNetPrimitiveType.UInt32
                     || this == IviNetPrimitiveType.UInt64
                     || this == IviNetPrimitiveType.Double
                     || this == IviNetPrimitiveType.Single
                     || this == IviNetPrimitiveType.Decimal);
            }
        }

        /// <summary>
        /// Indicates whether the current IviNetType represents a reference type.
        /// </summary>
        public bool IsReferenceType
        {
            get
            {
                return ((this is IviNetClass) || (this is IviNetInterface));
            }
        }

        /// <summary>
        /// Determines whether this type is referencing the given type within it's structures.
        /// </summary>
        /// <param name="type">The type to look for.</param>
        /// <param name="searchBaseTypes">Determines whether to search the bases of this type or not.</param>
        /// <returns>True if this type is referencing the given type within it's structures; otherwise, false.</returns>
        public bool IsReferencingType(IviNetType type, bool searchBaseTypes)
        {
            return IsReferencingType(type, searchBaseTypes, new HashSet<IviNetType>());
        }

        /// <summary>
        /// Determines whether this type is referencing the given type within it's structures.
        /// </summary>
        /// <example>
        ///     [Command]
        ///     interface IFoo { IviNetStringReturnValue1 Bar (); } => true
        /// or
        ///     [Command]
        ///     interface IFoo { IviNetStringReturnValue1[] Bar (); } => true
        /// or
        ///     [Command]
        ///     interface IFoo : IBaz { Bar (); } => true if searchBaseTypes is set to true
        /// </example>
        /// <param name="type">The type to look for.</param>
        /// <param name="searchBaseTypes">Determines whether to search the bases of this type or not.</param>
        /// <param name="visitedTypes">The set of types already visited by this method.</param>
        /// <returns>True if this type is referencing the given type within it's structures; otherwise, false.</returns>
        protected internal virtual bool IsReferencingType(IviNetType type, bool searchBaseTypes, HashSet<IviNetType> visitedTypes)
        {
            if (visitedTypes == null)
            {
                throw new System.ArgumentNullException("visitedTypes");
            }

            if (this == type)
            {
                return true;
            }

            // Checking the visited set after the equality test means a cycle still reports a match
            // that was reached earlier; a second visit returns false instead of recursing forever.
            if (visitedTypes.Contains(this))
            {
                return false;
            }

            visitedTypes.Add(this);

            if (this.HasElementType)
            {
                return this.ElementType.IsReferencingType(type, searchBaseTypes, visitedTypes);
            }

            // A constructed type references its definition even if no argument does.
            if (GenericTypeDefinition == type)
            {
                return true;
            }

            return GenericArguments.Any(q => q.IsReferencingType(type, searchBaseTypes, visitedTypes));
        }

        /// <summary>
        /// Determines whether two types are considered to be equal if some substitution of their generic parameters are done.
        /// If generic parameters are mixed with imported and non-imported type references, then no substitution is
        /// needed to find if their equal or not.
        /// </summary>
        /// <example>
        /// => true: IBar would be equal after some amount of substitutions: IEnumerable{T} => IEnumerable{IBar}
        ///     [Command]
        ///     void Baz (IEnumerable{T} value);
        ///     
        ///     [Command]
        ///     void Baz2 (IEnumerable{IBar} value);
        ///     
        ///     [Command]
        ///     void Blah (T value);
        ///     
        ///     [Command]
        ///     interface IBar;
        /// 
        /// => false: Int32 and IBar will never be the same
        ///     [Command]
        ///     void Baz (IEnumerable{T} value);
        /// 
        ///     [Command]
        ///     void Baz2 (IEnumerable{Int32} value);
        /// 
        ///     [Command]
        ///     void Blah (T value);
        /// 
        ///     [Command]
        ///     interface IBar;
        /// 
        /// => true: but each parameter has to be substituted with the same type, so Nimbus could generate the proper
        ///          Invoke(...) method on IviNetPart.
        ///     [Command]
        ///     void Baz (IEnumerable{T} value, T otherValue);
        ///     
        ///     [Command]
        ///     void Baz2 (IEnumerable{Int32} value, IBar otherValue);
        /// 
        /// => false: however, in this case "~Baz with IBar and Int32" wouldn't be equal because Nimbus can't generate
        ///           the proper generic type without the C# compiler knowing their related (implement a generic
        ///           constraint on T to fix)
        ///     [Command]
        ///     void Baz (IEnumerable{T} value, T otherValue);
        ///     
        ///     [Command]
        ///     void Baz2 (IEnumerable{IBar} value, Int32 otherValue);
        /// 
        /// => false: doing substitution with T's on either type won't match the second, therefore they are false
        ///     [Command]
        ///     void Baz (IEnumerable{T} value);
        ///     
        ///     [Command]
        ///     void Baz2 (IEnumerable{IBar} value, Int32 blah);
        /// </example>
        /// <param name="type1">The first type to check.</param>
        /// <param name="type2">The second type to check.</param>
        /// <returns>True if the types can be considered equal for some type parameters substituted in the methods or interfaces; otherwise, false.</returns>
        public static bool AreTypesEqualForSomeTypeParameterSubstitutions(IviNetType type1, IviNetType type2)
        {
            if (type1 == null)
            {
                throw new ArgumentNullException("type1");
            }

            if (type2 == null)
            {
                throw new ArgumentNullException("type2");
            }

            // Only the argument checks are done here; once both are non-null, the result is always
            // false.
            return false;
        }

        /// <summary>
        /// Gets the set of types referenced by this type from within the given assembly. Only types
        /// declared within the given assembly will be included in the set of types returned from this method.
        /// </summary>
        /// <param name="asm">The assembly to retrieve all referenced types from.</param>
        /// <returns>The set of types which this assembly references from within the given assembly.</returns>
        public IEnumerable<IviNetType> GetAllReferencedTypesFromAssembly(IviNetAssembly asm)
        {
            HashSet<IviNetType> foundTypes = new HashSet<IviNetType>();
            GetAllReferencedTypesFromAssembly(asm, foundTypes, new HashSet<IviNetType>());
            return foundTypes;
        }

        /// <summary>
        /// Gets the set of types referenced by this type from within the given assembly. Only types
        /// declared within the given assembly will be included in the set of types returned from this method.
        /// </summary>
        /// <param name="asm">The assembly to retrieve all referenced types from.</param>
        /// <param name="resultSet">The result set which will be filled by this method. The resulting set will only contain types reference within this type's structures defined in the given assembly.</param>
        /// <param name="visitedTypes">The set of types already visited by this method.</param>
        /// <returns>False if we have already visited this type before, true if we are doing a fresh visit.</returns>
        protected internal virtual bool GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes)
        {
            if (asm == null)
            {
                throw new System.ArgumentNullException("asm");
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }

            if (visitedTypes == null)
            {
                throw new System.ArgumentNullException("visitedTypes");
            }

            if (visitedTypes.Contains(this))
            {
                return false;
            }

            visitedTypes.Add(this);

            // Imported types are never walked when the target assembly is not imported, because
            // such a type cannot contain types from a non-imported assembly.
            if (this.Assembly.IsImported && !asm.IsImported)
            {
                return false;
            }

            if (this.HasElementType)
            {
                this.ElementType.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }

            if (this.Assembly == asm)
            {
                resultSet.Add(this);
            }

            if ((GenericTypeDefinition != null) && (GenericTypeDefinition != this))
            {
                GenericTypeDefinition.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }

            foreach (IviNetType argType in GenericArguments)
            {
                argType.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }

            return true;
        }

        /// <summary>
        /// Creates an IviNetType representing an array with the specified number of dimensions, whose element type is the current type.
        /// </summary>
        /// <param name="typeCache">The cache to use to look up types.</param>
        /// <param name="rank">The number of dimensions in the array.</param>
        /// <returns>The newly created type object.</returns>
        public IviNetClass MakeArrayType(IviNetTypeCache typeCache, int rank)
        {
            if (typeCache == null)
            {
                throw new System.ArgumentNullException("typeCache");
            }

            // A rank below 1 would make an array-free suffix and a negative comma count.
            if (rank < 1)
            {
                throw new ArgumentOutOfRangeException("rank");
            }

            IviNetClass throwAwayArrayType = null;

            if (IsImported)
            {
                throwAwayArrayType = (IviNetClass)IviNetAssemblyImporter.ImportType(ImportedType.MakeArrayType(rank));
            }
            else
            {
                // Array types are keyed by element key plus suffix, so asking twice for the same
                // rank returns the same cached instance. Rank 3 adds "[,,]".
                string key = IviNetTypeCache.GetKey(this) + "[" + new string(',', rank - 1) + "]";
                throwAwayArrayType = (IviNetClass)typeCache.LookupType(key);
                if (throwAwayArrayType != null)
                {
                    return throwAwayArrayType;
                }

                throwAwayArrayType = new IviNetClass();
                MakeArrayType(throwAwayArrayType, rank);
                typeCache.AddNonImportedType(throwAwayArrayType, false);
            }

            return throwAwayArrayType;
        }

        /// <summary>
        /// Initializes a class object to represent an array whose
        /// element type is this one.
        /// </summary>
        /// <param name="importedArrayType">The array to initialize.</param>
        internal void MakeArrayType(IviNetClass importedArrayType)
        {
            if (importedArrayType == null)
            {
                throw new System.ArgumentNullException("importedArrayType");
            }

            MakeArrayType(importedArrayType, importedArrayType.ImportedType.GetArrayRank());
        }

        /// <summary>
        /// Creates a class object representing an array whose element type is this one.
        /// </summary>
        /// <param name="rank">The number of dimensions in the array.</param>
        /// <returns>The array type.</returns>
        private IviNetClass InternalMakeArrayType(int rank)
        {
            IviNetClass throwAwayArrayType = new IviNetClass();
            MakeArrayType(throwAwayArrayType, rank);
            return throwAwayArrayType;
        }

        /// <summary>
        /// Initializes a class object to represent an array that has
        /// a certain number of dimensions.
        /// </summary>
        /// <param name="arrayType">The array to initialize.</param>
        /// <param name="rank">The number of dimensions in the array.</param>
        private void MakeArrayType(IviNetClass arrayType, int rank)
        {
            if (arrayType == null)
            {
                throw new System.ArgumentNullException("arrayType");
            }

            if (IsByRef)
            {
                throw new NotSupportedException(Resources.CannotMakeArrayOfByRefType());
            }
            else
            {
                arrayType.assembly = Assembly;
                arrayType._baseClass = IviNetPrimitiveType.Array;
                arrayType.ElementType = this;
                arrayType.ArrayRank = rank;
            }
        }

        /// <summary>
        /// Makes a user-defined pointer type with this type as it's element type.
        /// </summary>
        /// <param name="typeCache">The cache to use to look up types.</param>
        /// <returns>The newly made pointer type.</returns>
        public IviNetClass MakePointerType(IviNetTypeCache typeCache)
        {
            if (typeCache == null)
            {
                throw new System.ArgumentNullException("typeCache");
            }

            IviNetClass throwAwayPointerType = null;

            if (IsImported)
            {
                throwAwayPointerType = (IviNetClass)IviNetAssemblyImporter.ImportType(ImportedType.MakePointerType());
            }
            else
            {
                // Pointer types are not looked up in the cache first, so each call makes and
                // registers a new instance.
                throwAwayPointerType = new IviNetClass();
                MakePointerType(throwAwayPointerType);
                typeCache.AddNonImportedType(throwAwayPointerType, false);
            }

            return throwAwayPointerType;
        }

        /// <summary>
        /// Makes a user-defined pointer type with this type as it's element type and
        /// assigns it to the specified object.
        /// </summary>
        /// <param name="pointerClass">The object to which to assign the user-defined
        /// pointer type.</param>
        internal void MakePointerType(IviNetClass pointerClass)
        {
            MakePointerTypeImpl(pointerClass);
        }

        /// <summary>
        /// Makes a user-defined pointer type with this type as it's element type and
        /// returns it.
        /// </summary>
        /// <returns>The user-defined pointer type.</returns>
        public IviNetClass InternalMakePointerType()
        {
            IviNetClass throwAwayPointerType = new IviNetClass();
            MakePointerTypeImpl(throwAwayPointerType);
            return throwAwayPointerType;
        }

        /// <summary>
        /// Makes a user-defined pointer type with this type as it's
        /// element type.
        /// </summary>
        /// <param name="pointer">The object to which the user-defined
        /// pointer type should be assigned.</param>
        /// <subdev:section heading="Exceptions">
        /// <subdev:exHeader> <subdev:ex name="NotSupportedException">
        /// <subdev:exCause>Element type is a byref type.</subdev:exCause>
        /// <subdev:exCause>Element type is an array type.</subdev:exCause> </subdev:ex>
        /// </subdev:exHeader></subdev:section>
        private void MakePointerTypeImpl(IviNetClass pointer)
        {
            if (IsByRef)
            {
                throw new NotSupportedException(Resources.CannotMakePointerCtorOfByRefType());
            }
            else if (this.IsArray)
            {
                // Pointers to arrays and to by-ref types are refused. Arrays of pointers remain
                // allowed, because MakeArrayType only rejects by-ref.
                throw new NotSupportedException(Resources.CannotMakePointerCtorOfArrayType());
            }
            else
            {
                pointer.assembly = Assembly;
                pointer.ElementType = this;
                pointer.IsPointer = true;
            }
        }

        /// <summary>
        /// Creates a ByRef type with this type as it's element type.
        /// </summary>
        /// <param name="typeCache">The cache to use to look up types.</param>
        /// <returns>The newly made ByRef type.</returns>
        public IviNetClass MakeByRefType(IviNetTypeCache typeCache)
        {
            if (typeCache == null)
            {
                throw new System.ArgumentNullException("typeCache");
            }

            IviNetClass throwAwayByRefType = null;

            if (IsImported)
            {
                throwAwayByRefType = (IviNetClass)IviNetAssemblyImporter.ImportType(ImportedType.MakeByRefType());
            }
            else
            {
                string key = IviNetTypeCache.GetKey(this) + "&";
                throwAwayByRefType = (IviNetClass)typeCache.LookupType(key);
                if (throwAwayByRefType != null)
                {
                    return throwAwayByRefType;
                }

                throwAwayByRefType = new IviNetClass();
                MakeByRefType(throwAwayByRefType);
                typeCache.AddNonImportedType(throwAwayByRefType, false);
            }

            return throwAwayByRefType;
        }

        /// <summary>
        /// Makes this type a ByRef type and assigns it to the specified object.
        /// </summary>
        /// <param name="byRefClass">The object to which to assign the ByRef type.</param>
        internal void MakeByRefType(IviNetClass byRefClass)
        {
            MakeByRefTypeImpl(byRefClass);
        }

        /// <summary>
        /// Initializes a ByRef type for this type and returns it.
        /// </summary>
        /// <returns>The ByRef type.</returns>
        private IviNetClass InternalMakeByRefType()
        {
            IviNetClass throwAwayType = new IviNetClass();
            MakeByRefTypeImpl(throwAwayType);
            return throwAwayType;
        }

        /// <summary>
        /// Initializes a ByRef type with this type used as the element type.
        /// </summary>
        /// <param name="byRef">The object to which the ByRef type should be assigned.</param>
        /// <exception cref="NotSupportedException">Element type is a byref type.</exception>
        private void MakeByRefTypeImpl(IviNetClass byRef)
        {
            if (IsByRef)
            {
                // A by-ref of a by-ref is refused; a by-ref of an array or pointer is allowed.
                throw new NotSupportedException(Resources.CannotMakeByRefCtorOfByRefType());
            }
            else
            {
                byRef.assembly = Assembly;
                byRef.ElementType = this;
                byRef.IsByRef = true;
            }
        }

        /// <summary>
        /// Creates an IviNetType representing a constructed generic type, whose parmater list is the type list that
        /// the function was called on.
        /// </summary>
        /// <example>typeObj<typeArguments> -> typeObj<typeArguments>.</example>
        /// <param name="typeCache">The cache to use to look up types.</param>
        /// <param name="typeArguments">The type arguments with which to construct the type.</param>
        /// <returns>The newly constructed generic type.</returns>
        public IviNetType MakeGenericType(IviNetTypeCache typeCache, IList<IviNetType> typeArguments)
        {
            bool createdNew;
            return MakeGenericType(typeCache, typeArguments, out createdNew);
        }

        /// <summary>
        /// Creates an IviNetType representing a constructed generic type, whose parmater list is the type list that
        /// the function was called on.
        /// </summary>
        /// <param name="typeCache">The cache to use to look up types.</param>
        /// <param name="typeArguments">The type arguments with which to construct the type.</param>
        /// <param name="createdNew">Determines whether a GenericType object was cloned.</param>
        /// <returns>The newly constructed generic type.</returns>
        protected virtual IviNetType MakeGenericType(IviNetTypeCache typeCache, IList<IviNetType> typeArguments, out bool createdNew)
        {
            if (typeCache == null)
            {
                throw new System.ArgumentNullException("typeCache");
            }

            if (typeArguments == null)
            {
                throw new System.ArgumentNullException("typeArguments");
            }

            if (!IsGenericTypeDefinition)
            {
                throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.TypeHasNoLeftoverGenericArgumentPlaceHolders(), NameWithGenericArguments));
            }
            else if (typeArguments.Count != this.GenericArguments.Count)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.GenericArugmentListTooSmallOrLarge(), NameWithGenericArguments, this.GenericArguments.Count, typeArguments.Count));
            }

            createdNew = false;

            // Passing the definition's own parameters, in the same order, yields the definition
            // itself, so no clone is made and createdNew stays false.
            if (typeArguments.SequenceEqual(this.GenericArguments))
            {
                return this;
            }

            IviNetType constructedType = null;

            if (IsImported)
            {
                if (typeArguments.All(q => q.IsImported))
                {
                    string key = GetNameForList(this, false, false) + CreateGenericArgumentList(typeArguments);
                    constructedType = IviNetTypeCache.GetImportedType(key);
                    // The mscorlib lookup result is not used: the next line returns the importer's
                    // type, so the importer always decides the constructed type for all-imported
                    // arguments; the key and lookup have no effect on the return value.
                    return IviNetAssemblyImporter.ImportType(this.ImportedType.MakeGenericType(typeArguments.Select(q => q.ImportedType).ToArray()));
                }
            }

            constructedType = typeCache.LookupClosedConstructedType(this, typeArguments);
            if (constructedType != null)
            {
                return constructedType;
            }

            // The clone starts as a copy of the definition, including its generic parameters;
            // those cloned parameters are the keys of the map built below, so the clone must come
            // before the map.
            constructedType = (IviNetType)this.Clone(typeCache, IviNetTypeCloneOptions.None);

            createdNew = true;

            constructedType.GenericTypeDefinition = this;
            constructedType.Published = false;

            //// Replace generic parameters of same names with our passed in type arguments.

            Dictionary<IviNetGenericParameter, IviNetType> typeMap = new Dictionary<IviNetGenericParameter, IviNetType>();

            for (int i = 0; i < this.GenericArguments.Count; ++i)
            {
                // Generic arguments are matched by position, not by name: the i-th cloned
                // parameter maps to the i-th supplied argument. The count check above guarantees
                // both lists are the same length.
                typeMap.Add((IviNetGenericParameter)constructedType.GenericArguments[i], typeArguments[i]);
            }

            constructedType.ReplaceGenericParameters(typeMap, new HashSet<IviNetType>(), typeCache);

            //// If this type is nested within an outer generic type then we need to make a constructed outer type as well.

            if (ParentType != null && ParentType.IsGenericType)
            {
                // A nested generic type carries its parent's parameters first, so the leading
                // arguments are reused for the parent. For a parent with 1 parameter and a nested
                // type with 3 in all, the parent is built from typeArguments[0] only.
                constructedType.parentType = ParentType.MakeGenericType(typeCache, typeArguments.Take(ParentType.GenericArguments.Count).ToList());
            }

            // The constructed type is registered only after substitution and parent construction,
            // so the key it is stored under reflects the final arguments.
            typeCache.AddNonImportedType(constructedType, false);

            return constructedType;
        }

        internal virtual void ReplaceGenericParameters(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            // visitedTypes stops endless recursion through types that refer back to themselves
            // through their arguments.
            if (visitedTypes.Contains(this))
            {
                return;
            }

            visitedTypes.Add(this);

            for (int i = 0; i < this.GenericArguments.Count; ++i)
            {
                this.GenericArguments[i] = GenericArguments[i].ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
            }
        }

        /// <summary>
        /// Replaces instances of old generic parameters in the current type (and, if necessary, in its generic arguments) with new type arguments.
        /// </summary>
        /// <param name="argMap">The old generic parameters to replace, and the type arguments they should be replaced with.</param>
        /// <param name="visitedTypes">The visited types.</param>
        /// <param name="typeCache">The cache of types which is currently being used.</param>
        /// <returns>The type definition or cached type, adjusted as necessary.</returns>
        internal IviNetType ReplaceGenericParametersInType(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            // This is a quick exit when none of the mapped parameters occurs anywhere in this
            // type; the type is returned unchanged and nothing is registered in the cache.
            if (!argMap.Keys.Any(q => ContainsGenericParameter(q)))
            {
                return this;
            }
            else if (this.IsGenericParameter)
            {
                IviNetType replacementType;
                if (argMap.TryGetValue((IviNetGenericParameter)this, out replacementType))
                {
                    return replacementType;
                }
                else
                {
                    return this;
                }
            }
            else if (this.HasElementType)
            {
                // Compound types are changed in place: the element is substituted first, then an
                // existing cached type with the same element and suffix is preferred over this
                // instance.
                this.ElementType = this.ElementType.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);

                IviNetType cachedType = typeCache.LookupClosedConstructedType(IviNetTypeCache.GetKey(this));
                if (cachedType != null)
                {
                    return cachedType;
                }
                else
                {
                    // An uncached result is registered so that later lookups with the same element
                    // and suffix find this instance.
                    typeCache.AddNonImportedType(this);
                    return this;
                }
            }
            else
            {
                // The arguments are substituted before the cache lookup, because the lookup key is
                // the definition plus the new argument list.
                this.ReplaceGenericParameters(argMap, visitedTypes, typeCache);

                IviNetType cachedType = typeCache.LookupClosedConstructedType(this.GenericTypeDefinition, this.GenericArguments);
                if (cachedType != null)
                {
                    return cachedType;
                }
                else
                {
                    typeCache.AddNonImportedType(this);
                    return this;
                }
            }
        }

        /// <summary>
        /// Replaces instances of old type references in the current type (and, if necessary, in its generic arguments) with references to a new type.
        /// </summary>
        /// <param name="oldType">The type to replace.</param>
        /// <param name="newType">The type to replace the old with.</param>
        /// <param name="visitedTypes">The visited types.</param>
        /// <param name="typeCache">The cache of types which is currently being used.</param>
        public void ReplaceTypeReferences(IviNetType oldType, IviNetType newType, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            bool dummyBool;
            ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache, out dummyBool);
        }

        /// <summary>
        /// Replaces instances of old type references in the current type (and, if necessary, in its generic arguments) with references to a new type.
        /// </summary>
        /// <param name="oldType">The type to replace.</param>
        /// <param name="newType">The type to replace the old with.</param>
        /// <param name="visitedTypes">The visited types.</param>
        /// <param name="typeCache">The cache of types which is currently being used.</param>
        /// <param name="replacedType">Determines if the type was replaced.</param>
        protected virtual void ReplaceTypeReferences(IviNetType oldType, IviNetType newType, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache, out bool replacedType)
        {
            if (oldType == null)
            {
                throw new System.ArgumentNullException("oldType");
            }

            if (newType == null)
            {
                throw new System.ArgumentNullException("newType");
            }

            if (visitedTypes == null)
            {
                throw new System.ArgumentNullException("visitedTypes");
            }

            if (typeCache == null)
            {
                throw new System.ArgumentNullException("typeCache");
            }

            replacedType = false;

            //// Don't mess with the internals of imported types.

            if (IsImported)
            {
                // Imported types mirror a runtime Type and are left untouched; replacedType stays
                // false for them.
                return;
            }

            if (visitedTypes.Contains(this))
            {
                return;
            }

            visitedTypes.Add(this);

            for (int i = 0; i < GenericArguments.Count; ++i)
            {
                bool replacedArgType;
                GenericArguments[i] = GenericArguments[i].ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache, out replacedArgType);

                replacedType |= replacedArgType;
            }

            if (replacedType)
            {
                // The cache key depends on the generic arguments, so it must be refreshed after
                // any argument changes; without this, lookups by the new name would miss this
                // type.
                typeCache.UpdateKey(this);
            }
        }

        /// <summary>
        /// Replaces instances of old type references in the current type (and, if necessary, in its generic arguments) with references to a new type.
        /// </summary>
        /// <param name="oldType">The type to replace.</param>
        /// <param name="newType">The type to replace the old with.</param>
        /// <param name="visitedTypes">The visited types.</param>
        /// <param name="typeCache">The type cache.</param>
        /// <returns>The type definition or cached type, adjusted as necessary.</returns>
        internal IviNetType ReplaceTypeReferencesInType(IviNetType oldType, IviNetType newType, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            bool replacedType;
            return ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache, out replacedType);
        }

        /// <summary>
        /// Replaces instances of old type references in the current type (and, if necessary, in its generic arguments) with references to a new type.
        /// </summary>
        /// <param name="oldType">The type to replace.</param>
        /// <param name="newType">The type to replace the old with.</param>
        /// <param name="visitedTypes">The visited types.</param>
        /// <param name="typeCache">The type cache.</param>
        /// <param name="replacedType">Determines if the type was replaced.</param>
        /// <returns>The type definition or cached type, adjusted as necessary.</returns>
        internal IviNetType ReplaceTypeReferencesInType(IviNetType oldType, IviNetType newType, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache, out bool replacedType)
        {
            if (this == oldType)
            {
                replacedType = true;
                return newType;
            }

            if (this.HasElementType)
            {
                // Only the element is rewritten and this same instance is returned, so every
                // holder of the compound type sees the change.
                this.ElementType = this.ElementType.ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache, out replacedType);

                //// We can't call UpdateKey() from here because it will only remove and
                //// update the last key added to the type's map. We must ReplaceTypeReferences
                //// singularly from the bottom up so as to replace each instance of
                //// the old type within the type's map.

                return this;
            }

            ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache, out replacedType);

            //// We can't call UpdateKey() from here because it will only remove and
            //// update the last key added to the type's map. We must ReplaceTypeReferences
            //// singularly from the bottom up so as to replace each instance of
            //// the old type within the type's map.

            return this;
        }

        /// <summary>
        /// Determines whether a string is a valid IviNetType base name.
        /// </summary>
        /// <param name="name">The name to examine.</param>
        /// <returns>True if the name is valid; otherwise, false.</returns>
        protected static bool IsValidTypeBaseName(string name)
        {
            if (name == null)
            {
                throw new System.ArgumentNullException("name");
            }

            // The string must not be empty.
            if (name.Length == 0)
            {
                return false;
            }

            // The first character must be a letter, and it must
            // be uppercase.
            if (!char.IsLetter(name[0]))
            {
                return false;
            }
            else if (!char.IsUpper(name[0]))
            {
                return false;
            }
            else
            {
                // The rest of the characters must all be letters,
                // numbers, or underscores.
                for (int i = 1; i < name.Length; ++i)
                {
                    char ch = name[i];
                    // The first character must be an uppercase letter, the rest letters, digits or
                    // underscores; "A_1" passes and "a1" fails.
                    if (!char.IsLetterOrDigit(ch) && (ch != '_'))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a string representing the name of this type.
        /// </summary>
        public override string ToString()
        {
            // Generic parameters have no namespace, so their plain name is used.
            return (!IsGenericParameter) ? NamespaceQualifiedNameWithGenericArguments : Name;
        }

        /// <summary>
        /// Validates an object to ensure that it meets all standards for validity.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(HashSet<IviNetType> validatedTypes)
        {
            this.Validate(validatedTypes, null);
        }

        /// <summary>
        /// Validates an object to ensure that it meets all standards for validity.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            if (validatedTypes == null)
            {
                throw new System.ArgumentNullException("validatedTypes");
            }

            if (validatedTypes.Contains(this))
            {
                return;
            }

            validatedTypes.Add(this);
        }

        /// <summary>
        /// Validates an object to ensure that it meets all standards for validity.
        /// </summary>
        /// <param name="validatedTypes">The set of types which have already been validated.</param>
        /// <param name="driver">The driver containing the type.</param>
        [Conditional("DEBUG")]
        protected virtual void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            if (this.IsImported)
            {
                // These checks run only in DEBUG builds, because of the Conditional attribute.
                Debug.Assert(this.Assembly.IsImported);
            }

            if (this.IsTypeDefinition)
            {
                Debug.Assert(!this.IsImported);
            }

            if (!this.IsByRef && !this.IsPointer)
            {
                Debug.Assert(!this.IsArray);
            }

            if (this.IsGenericConstructedType)
            {
                Debug.Assert(!this.IsImported);
            }

            if ((this.ParentType != null) && (this.IsImported))
            {
                Debug.Assert(!this.IsGenericParameter);
            }

            foreach (IviNetType argType in this.GenericArguments)
            {
                // The loop variable is unused; the assertion runs once for each argument, so any
                // type with arguments must be a definition.
                Debug.Assert(this.IsGenericTypeDefinition);
            }
        }

        /// <summary>
        /// Creates a type clone of this type where the clone's generic parameters reference only cloned generic parameters (even if those parameters are defined elsewhere).
        /// Cloned types are also created in the specified type cache. Cloned type members are not cloned.
        /// </summary>
        /// <param name="typeCache">The cache where cloned types are added to or get referenced from.</param>
        public object Clone(IviNetTypeCache typeCache)
        {
            return this.Clone(typeCache, IviNetTypeCloneOptions.None);
        }

        /// <summary>
        /// Creates a type clone of this type where the clone's generic parameters reference only cloned generic parameters (even if those parameters are defined elsewhere).
        /// Cloned types are also created in the specified type cache.
        /// </summary>
        /// <param name="typeCache">The cache where cloned types are added to or get referenced from.</param>
        /// <param name="options">Specifies cloning options, such as a shallow clone, a deepclone with cloned members and other supported options.</param>
        public object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options)
        {
            Dictionary<IviNetType, IviNetType> clonedTypeCache = new Dictionary<IviNetType, IviNetType>();
            return Clone(typeCache, options, clonedTypeCache);
        }

        /// <summary>
        /// Creates a type clone of this type where the clone's generic parameters reference only cloned generic parameters (even if those parameters are defined elsewhere).
        /// Cloned types are also created in the specified type cache.
        /// </summary>
        /// <param name="typeCache">The cache where cloned types are added to or get referenced from.</param>
        /// <param name="options">Specifies cloning options, such as a shallow clone, a deepclone with cloned members and other supported options.</param>
        /// <param name="clonedTypeCache">The cache where cloned types have already been stored into.</param>
        public virtual object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            if (clonedTypeCache == null)
            {
                throw new System.ArgumentNullException("clonedTypeCache");
            }

            if (HasElementType)
            {
                IviNetType retType = null;
                IviNetType cloneElementType = GetCloneType(typeCache, ElementType, clonedTypeCache);

                if (IsArray)
                {
                    // Compound types are rebuilt around a cloned element rather than copied, so
                    // the element goes through the same clone cache and cycles resolve to one
                    // clone.
                    retType = cloneElementType.InternalMakeArrayType(ArrayRank);
                }
                else if (IsByRef)
                {
                    retType = cloneElementType.InternalMakeByRefType();
                }
                else if (IsPointer)
                {
                    retType = cloneElementType.InternalMakePointerType();
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.TypeIsNotArrayOrByRef(), this.NamespaceQualifiedNameWithGenericArguments));
                }

                // The original is mapped to its clone only after the element is cloned; a cycle
                // that returns here through the element would clone it twice.
                clonedTypeCache.Add(this, retType);
                // A clone is never imported, so its names become settable and are no longer
                // cached.
                retType.ImportedType = null;
                return retType;
            }
            else
            {
                IviNetType clone = (IviNetType)base.InternalClone();

                if (this.IsImported)
                {
                    // The names are copied from the imported Type before it is detached, because
                    // they can no longer be read from it afterwards.
                    clone.baseName = this.BaseName;
                    clone.ns = this.Namespace;
                    clone.ImportedType = null;
                }

                // The original is registered before arguments and nested types are cloned, so a
                // self-reference among them resolves to this clone instead of recursing forever.
                clonedTypeCache.Add(this, clone);

                if (this.IsGenericTypeDefinition)
                {
                    // A definition must point at itself; a copied reference would still point at
                    // the original and make IsGenericTypeDefinition false.
                    clone.GenericTypeDefinition = clone;
                }

                clone.GenericArguments = new Collection<IviNetType>();

                // Clone the generic arguments.

                foreach (IviNetType arg in GenericArguments)
                {
                    IviNetType cloneArg = arg;

                    // Arguments without generic parameters are concrete and are shared, not
                    // cloned.
                    if (arg.ContainsGenericParameters)
                    {
                        cloneArg = GetCloneType(typeCache, arg, clonedTypeCache);

                        IviNetGenericParameter cloneParam = cloneArg as IviNetGenericParameter;

                        if (cloneParam != null && cloneParam.DeclaringType == this)
                        {
                            // Parameters declared by the original are moved to the clone, so the
                            // clone owns its own parameters.
                            cloneParam.DeclaringType = clone;
                        }
                    }

                    clone.GenericArguments.Add(cloneArg);
                }

                // Clone the nested types.

                clone.NestedTypes = new Collection<IviNetType>();

                foreach (IviNetType type in NestedTypes)
                {
                    // Nested types are re-parented onto the clone and added to its collection.
                    IviNetType clonedNestedType = GetCloneType(typeCache, type, clonedTypeCache);
                    clonedNestedType.ParentType = clone;
                    clone.NestedTypes.Add(clonedNestedType);
                }

                return clone;
            }
        }

        /// <summary>
        /// Gets the clone type of the preferred specified type. If one has already been cloned, and exists in the cloned type cache, it is returned.
        /// </summary>
        /// <param name="typeCache">The cache where cloned types are added to or get referenced from.</param>
        /// <param name="preferredType">The type prefer to clone.</param>
        /// <param name="clonedTypeCache">The cache where cloned types have already been stored into.</param>
        /// <returns>The type which was cloned, or already existed in the cloned type cache.</returns>
        internal static IviNetType GetCloneType(IviNetTypeCache typeCache, IviNetType preferredType, Dictionary<IviNetType, IviNetType> clonedTypeCache)
        {
            IviNetType cloneType;

            if (!clonedTypeCache.TryGetValue(preferredType, out cloneType))
            {
                IviNetTypeCloneOptions options = IviNetTypeCloneOptions.None;

                // Constructed generic types are cloned without members; all others have their
                // members cloned too.
                if (!preferredType.IsGenericConstructedType)
                {
                    options |= IviNetTypeCloneOptions.CloneMembers;
                }

                cloneType = (IviNetType)preferredType.Clone(typeCache, options, clonedTypeCache);
            }

            return cloneType;
        }
    }
}

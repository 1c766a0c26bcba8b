using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// Represents the driver's cache of CLI types.
    /// </summary>
    public class IviNetTypeCache
    {
        // Names of the IVI.NET shared-component types (Ivi.Driver) and of the Nimbus class library
        // types that IviNetInherentTypes looks up.
        internal const string AutoName = "Ivi.Driver.Auto";
        internal const string ErrorQueryResultName = "Ivi.Driver.ErrorQueryResult";
        internal const string IIviComponentIdentityName = "Ivi.Driver.IIviComponentIdentity";
        internal const string IIviDriverIdentityName = "Ivi.Driver.IIviDriverIdentity";
        internal const string IIviDriverName = "Ivi.Driver.IIviDriver";
        internal const string IIviDriverOperationName = "Ivi.Driver.IIviDriverOperation";
        internal const string IIviDriverUtilityName = "Ivi.Driver.IIviDriverUtility";
        internal const string IIviRepeatedCapabilityCollectionName = "Ivi.Driver.IIviRepeatedCapabilityCollection`1";
        internal const string IIviRepeatedCapabilityIdentificationName = "Ivi.Driver.IIviRepeatedCapabilityIdentification";
        internal const string IMemorySpectrumName = "Ivi.Driver.IMemorySpectrum`1";
        internal const string IMemoryWaveformName = "Ivi.Driver.IMemoryWaveform`1";
        internal const string IOTimeoutException = "Ivi.Driver.IOTimeoutException";
        internal const string ISpectrumName = "Ivi.Driver.ISpectrum`1";
        internal const string IWaveformName = "Ivi.Driver.IWaveform`1";
        internal const string LockTypeName = "Ivi.Driver.LockType";
        internal const string PrecisionDateTimeName = "Ivi.Driver.PrecisionDateTime";
        internal const string PrecisionTimeSpanName = "Ivi.Driver.PrecisionTimeSpan";
        internal const string SelfTestResultName = "Ivi.Driver.SelfTestResult";
        internal const string SlopeName = "Ivi.Driver.Slope";
        internal const string BandName = ClassLibrary.NamespaceQualifiedNames.Band;
        internal const string FrequencyGainName = ClassLibrary.NamespaceQualifiedNames.FrequencyGain;
        internal const string FrequencyPowerName = ClassLibrary.NamespaceQualifiedNames.FrequencyPower;
        internal const string LockManagerName = ClassLibrary.NamespaceQualifiedNames.LockManager;
        internal const string MarkerInfoName = ClassLibrary.NamespaceQualifiedNames.MarkerInfo;
        internal const string MinMaxWaveformName = ClassLibrary.NamespaceQualifiedNames.MinMaxWaveform;
        internal const string SpectrumName = ClassLibrary.NamespaceQualifiedNames.Spectrum;
        internal const string WaveformName = ClassLibrary.NamespaceQualifiedNames.Waveform;

        private Dictionary<string, IviNetType> dictionary;
        private Dictionary<string, IviNetAssembly> assemblyDictionary;
        private IviNetInherentTypes inherentTypes;
        private NimbusClassLibraryTypes nimbusClassLibraryTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetTypeCache"/> class.
        /// </summary>
        public IviNetTypeCache()
        {
            this.Dictionary = new Dictionary<string, IviNetType>();
            this.AssemblyDictionary = new Dictionary<string, IviNetAssembly>();
            this.InherentTypes = new IviNetInherentTypes(this);
            this.NimbusClassLibraryTypes = new NimbusClassLibraryTypes(this);
        }

        private Dictionary<string, IviNetType> Dictionary
        {
            get { return this.dictionary; }
            set { this.dictionary = value; }
        }

        private Dictionary<string, IviNetAssembly> AssemblyDictionary
        {
            get { return this.assemblyDictionary; }
            set { this.assemblyDictionary = value; }
        }

        /// <summary>
        /// The cache of section C types.
        /// </summary>
        public IviNetInherentTypes InherentTypes
        {
            get { return this.inherentTypes; }
            private set { this.inherentTypes = value; }
        }

        /// <summary>
        /// The cache of Nimbus class library types.
        /// </summary>
        public NimbusClassLibraryTypes NimbusClassLibraryTypes
        {
            get { return this.nimbusClassLibraryTypes; }
            private set { this.nimbusClassLibraryTypes = value; }
        }

        /// <summary>
        /// Looks up a IviNet type on the basis of the specified name.
        /// </summary>
        /// <param name="name">The name of a IviNet type.</param>
        /// <returns>The IviNet type; <see langword="null"/> if no such type was found.</returns>
        public IviNetType LookupType(string name)
        {
            return this.LookupType(name, null, null);
        }

        /// <summary>
        /// Looks up a IviNet type on the basis of the specified name.
        /// </summary>
        /// <param name="name">The name of a IviNet type.</param>
        /// <param name="declaringType">The type which encloses the method that declares the item being looked up, or <see langword="null"/> if
        /// the item is not in the scope of a method. Use when resolving generic parameters.</param>
        /// <param name="declaringMethod">The method that declares the item being looked up, or <see langword="null"/> if
        /// the item is not declared by a method. Use when resolving method generic parameters.</param>
        /// <returns>The IviNet type; <see langword="null"/> if no such type was found.</returns>
        public IviNetType LookupType(string name, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            IviNetType result = null;

            // The scoped lookup runs first because a name such as "T" or "List`1[T]" means
            // something different in each declaring type or method. After that come the plain
            // cache and then imported runtime types.
            if (declaringType != null || declaringMethod != null)
            {
                result = this.LookupOpenConstructedType(name, declaringType, declaringMethod);
            }

            if (result == null)
            {
                result = this.LookupClosedConstructedType(name);

                if (result == null)
                {
                    result = GetImportedType(name);
                }
            }

            return result;
        }

        #region Importers

        /// <summary>
        /// Imported assemblies and types are static and shared by every cache instance. Writes are
        /// made under lockObject, and ClearStaticFields replaces the dictionaries without locking.
        /// </summary>
        private static Dictionary<System.Reflection.Assembly, IviNetAssembly> importedAssemblyDictionary = new Dictionary<System.Reflection.Assembly, IviNetAssembly>();
        private static Dictionary<Type, IviNetType> importedTypeDictionary = new Dictionary<Type, IviNetType>();
        private static readonly object lockObject = new object();

        internal static void ClearStaticFields()
        {
            importedAssemblyDictionary = new Dictionary<System.Reflection.Assembly, IviNetAssembly>();
            importedTypeDictionary = new Dictionary<Type, IviNetType>();

            IviNetPrimitiveType.Initialize();
            IviNetCommonType.Initialize();
        }

        internal IEnumerable<IviNetType> GetAllTypes()
        {
            return this.GetAllNonImportedTypes().Concat(GetAllImportedTypes());
        }

        public IEnumerable<IviNetType> GetAllNonImportedTypes()
        {
            return this.Dictionary.Values;
        }

        internal static IEnumerable<IviNetType> GetAllImportedTypes()
        {
            return importedTypeDictionary.Values;
        }

        internal static void AddImportedAssembly(IviNetAssembly assembly)
        {
            if (!assembly.IsImported)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ImportedAssemblyExpected, assembly.Name));
            }

            lock (lockObject)
            {
                // Add throws ArgumentException if the same runtime assembly is imported twice.
                importedAssemblyDictionary.Add(assembly.ImportedAssembly, assembly);
            }
        }

        /// <summary>
        /// Remove a driver assembly from the cache. Also  removes the driver assembly as a referenced
        /// assembly from other IviNetAssemblies.
        /// </summary>
        /// <param name="assembly">Driver IviNetAssembly associated with the System.Reflection.Assembly.</param>
        internal static void RemoveDriverAssembly(IviNetAssembly assembly)
        {
            IviNetAssembly driverAsm = assembly;

            if (driverAsm == null)
            {
                throw new ArgumentNullException("driver");
            }

            lock (lockObject)
            {
                // remove driver assembly
                importedAssemblyDictionary.Remove(driverAsm.ImportedAssembly);

                // iterate over all imported assemblies and remove driver from the referenced assembly collection
                var assembliesReferencingDriver = importedAssemblyDictionary.Values.Where(
                    (asm) => asm.ReferencedAssemblies.Contains(driverAsm));

                foreach (IviNetAssembly referencingAsm in assembliesReferencingDriver)
                {
                    referencingAsm.ReferencedAssemblies.Remove(driverAsm);
                }
            }
        }

        internal static IviNetAssembly GetImportedAssembly(System.Reflection.Assembly systemAssembly)
        {
            lock (lockObject)
            {
                IviNetAssembly result = null;
                importedAssemblyDictionary.TryGetValue(systemAssembly, out result);
                return result;
            }
        }

        internal static void AddImportedType(IviNetType type)
        {
            AddImportedType(type, true);
        }

        internal static void AddImportedType(IviNetType type, bool addToParentAssembly)
        {
            if (!type.IsImported)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ImportedTypeExpected, type.NamespaceQualifiedNameWithGenericArguments));
            }

            lock (lockObject)
            {
                // Add throws if the runtime type is already registered, and it does so before the
                // type is added to its assembly's lists.
                importedTypeDictionary.Add(type.ImportedType, type);

                if (addToParentAssembly && IsTypeDefinitionType(type.ImportedType))
                {
                    AddTypeToAssembly(type);
                }
            }
        }

        private static void AddTypeToAssembly(IviNetType type)
        {
            switch (type.EntityType)
            {
                case EntityType.IviNetClass: type.Assembly.Classes.ItemAdded((IviNetClass)type); break;
                case EntityType.IviNetDelegate: type.Assembly.Delegates.ItemAdded((IviNetDelegate)type); break;
                case EntityType.IviNetEnum: type.Assembly.Enums.ItemAdded((IviNetEnum)type); break;
                case EntityType.IviNetException: type.Assembly.Exceptions.ItemAdded((IviNetException)type); break;
                case EntityType.IviNetInterface: type.Assembly.Interfaces.ItemAdded((IviNetInterface)type); break;
                case EntityType.IviNetStruct: type.Assembly.Structs.ItemAdded((IviNetStruct)type); break;
                default: break;
            }
        }

        private static bool IsTypeDefinitionType(Type type)
        {
            return type.IsGenericTypeDefinition || (!type.IsGenericType && !type.IsGenericParameter && !type.HasElementType);
        }

        internal static IviNetType GetImportedType(Type type)
        {
            return GetImportedType(type, false);
        }

        internal static IviNetType GetImportedType(Type type, bool throwExceptionWhenTypeIsNotFound)
        {
            lock (lockObject)
            {
                IviNetType result = null;
                importedTypeDictionary.TryGetValue(type, out result);

                if (throwExceptionWhenTypeIsNotFound && result == null)
                {
                    throw new TypeLoadException(string.Format(CultureInfo.CurrentCulture, Resources.TargetOfTypeNotFound, type.FullName));
                }

                return result;
            }
        }

        internal static IviNetType GetImportedType(string name)
        {
            return GetImportedType(name, false);
        }

        internal static IviNetType GetImportedType(string name, bool throwExceptionWhenTypeIsNotFound)
        {
            name = StringUtility.RemoveWhiteSpace(name);
            IviNetType result = null;
            Type systemType = null;

            try
            {
                // Type resolution is case-insensitive. The empty catch also swallows exceptions
                // raised by throwOnError, and a not-found result is reported below as
                // TypeLoadException instead.
                systemType = Type.GetType(name, throwExceptionWhenTypeIsNotFound, true);
            }
            catch (Exception) { }

            if (systemType != null)
            {
                result = GetImportedType(systemType);
            }

            if (throwExceptionWhenTypeIsNotFound && result == null)
            {
                throw new TypeLoadException(string.Format(CultureInfo.CurrentCulture, Resources.TargetOfTypeNotFound, systemType != null ? systemType.FullName : name));
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Looks up a cached closed constructed type on the basis of the specified name.
        /// </summary>
        /// <param name="name">The name of a closed constructed IviNet type.</param>
        /// <returns>The IviNet type; <see langword="null"/> if no such type was found.</returns>
        internal IviNetType LookupClosedConstructedType(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            name = StringUtility.RemoveWhiteSpace(name);
            IviNetType result;
            this.Dictionary.TryGetValue(name, out result);

            // Only generic constructed types depend on a separately cached definition, so a cached
            // non-generic type is returned as is.
            if (result != null && result.IsGenericConstructedType && !this.ValidateCachedClosedConstructedType(result))
            {
                result = null;
            }

            return result;
        }

        internal IviNetType LookupClosedConstructedType(IviNetType openConstructedType, IList<IviNetType> arguments)
        {
            if (openConstructedType == null)
            {
                throw new ArgumentNullException("openConstructedType");
            }
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            IviNetType result = null;

            // determine this type's name
            string key = string.Empty;

            // determine if the constructed type depends on generic parameter(s)
            var genericMethodParameters = arguments.SelectMany((arg) => arg.GetContainedGenericParameters()).Distinct();

            // If any argument refers to a generic parameter, the key must carry the declaring type
            // and method hash prefix, matching what GetKey produces when the type is added.
            if (genericMethodParameters.Any())
            {
                string openConstructTypeName = IviNetType.GetNameForList(openConstructedType, false, false);
                string listToAdd = IviNetType.CreateGenericArgumentList(arguments);

                // Splices the argument list in before an assembly qualifier, so "Name`1,Asm"
                // becomes "Name`1[args],Asm" rather than having the list appended after the
                // assembly.
                int indexOfComma = openConstructTypeName.IndexOf(',');

                string newOpenConstructTypeName;

                if (indexOfComma > 0)
                {
                    newOpenConstructTypeName = openConstructTypeName.Substring(0, indexOfComma) + listToAdd +
                                               openConstructTypeName.Substring(indexOfComma);
                }
                else
                {
                    newOpenConstructTypeName = openConstructTypeName + listToAdd;
                }

                key = GenerateClosedConstructedKeyWithMethodArgsForGenericParamTypes(newOpenConstructTypeName, genericMethodParameters);
            }
            else
            {
                key = CreateClosedConstructedTypeKey(openConstructedType, arguments);
            }

            // lookup by key
            Dictionary.TryGetValue(key, out result);

            // if type was found, verify its generic type definition is still cached
            if (result != null && !this.ValidateCachedClosedConstructedType(result))
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Look up a IviNetType that is dependent on a generic method parameter.
        /// </summary>
        internal IviNetType LookupSolutionGenericParameterType(string name, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            name = StringUtility.RemoveWhiteSpace(name);

            IviNetType result = LookupClosedConstructedType(name);

            if (result == null)
            {
                result = LookupOpenConstructedType(name, declaringType, declaringMethod);
            }

            return result;
        }

        /// <summary>
        /// Look up a IviNetType by the key of the open constructed type followed by the specified name.
        /// </summary>
        internal IviNetType LookupOpenConstructedType(IviNetType openConstructedType, string name)
        {
            string key = GetKey(openConstructedType) + name;
            IviNetType result;
            this.Dictionary.TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// Look up a IviNetType by open constructed type name and declaring method information.
        /// </summary>
        /// <remarks>used by LookupSolutionGenericParameterType</remarks>
        internal IviNetType LookupOpenConstructedType(string name, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (declaringType == null)
            {
                throw new ArgumentNullException("declaringType");
            }

            name = StringUtility.RemoveWhiteSpace(name);

            IviNetType result = null;

            // if method != null, attempt to look it up with declaring method
            if (declaringMethod != null)
            {

                // Keys of types that depend on generic parameters are prefixed with the hash codes
                // of the declaring type and method, for example "1234:5678:List`1[T]", matching
                // the keys built by
                // GenerateClosedConstructedKeyWithMethodArgsForGenericParamTypes.
                string lookupName = declaringType.GetHashCode().ToString(CultureInfo.InvariantCulture) + ":" +
                                    declaringMethod.GetHashCode().ToString(CultureInfo.InvariantCulture) + ":" +
                                    name;
                Dictionary.TryGetValue(lookupName, out result);
            }

            // otherwise look it up with the declaring type only
            if (result == null)
            {
                // A parameter declared by the type alone is keyed with the type's hash code only,
                // as in "1234:List`1[T]", so the method-scoped key is tried first and this is the
                // fallback.
                string lookupName = declaringType.GetHashCode().ToString(CultureInfo.InvariantCulture) +
                               ":" + name;
                Dictionary.TryGetValue(lookupName, out result);
            }

            if (result != null && result.IsGenericConstructedType && !ValidateCachedClosedConstructedType(result))
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Returns true when the generic type definition is imported or still in the cache.
        /// Otherwise it also removes the constructed type from the cache, so a stale entry is
        /// dropped the first time it is looked up.
        /// </summary>
        private bool ValidateCachedClosedConstructedType(IviNetType type)
        {
            if (type.GenericTypeDefinition.IsImported)
            {
                return true;
            }

            string genericTypeDefinitionName = GetKey(type.GenericTypeDefinition);

            IviNetType genericTypeDefinition;
            if (!this.Dictionary.TryGetValue(genericTypeDefinitionName, out genericTypeDefinition))
            {
                Debug.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                              Resources.TypesNotCached, genericTypeDefinitionName, type.NamespaceQualifiedNameWithGenericArguments));

                // remove type from dictionary
                var entry = Dictionary.SingleOrDefault(x => ReferenceEquals(x.Value, type));
                Dictionary.Remove(entry.Key);
                return false;
            }

            return true;
        }

        private static string CreateClosedConstructedTypeKey(IviNetType openConstructedType, IList<IviNetType> arguments)
        {
            return StringUtility.RemoveWhiteSpace(IviNetType.GetNameForList(openConstructedType, false, false) + IviNetType.CreateGenericArgumentList(arguments));
        }

        internal IviNetAssembly GetAssembly(string name, Version version)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            string key = CreateAssemblyKey(name, version);
            IviNetAssembly result = null;
            this.AssemblyDictionary.TryGetValue(key, out result);

            return result;
        }

        internal void AddDriverAssembly(IviNetAssembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }
            if (assembly.IsImported)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.DriverAssemblyExpected, assembly.Name));
            }

            string key = CreateAssemblyKey(assembly);
            this.AssemblyDictionary.Add(key, assembly);
        }

        private static string CreateAssemblyKey(IviNetAssembly assembly)
        {
            return CreateAssemblyKey(assembly.Name, assembly.Version);
        }

        private static string CreateAssemblyKey(string name, Version version)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", name, version);
        }

        /// <summary>
        /// Add a IviNetType to the cache.
        /// </summary>
        /// <param name="type">The type to add.</param>
        public void AddNonImportedType(IviNetType type)
        {
            this.AddNonImportedType(type, true);
        }

        /// <summary>
        /// Add a IviNetType to the cache.
        /// </summary>
        /// <param name="type">The type to add.</param>
        /// <param name="addToParentAssembly">If true, this method adds the type to the parent assembly.</param>
        public void AddNonImportedType(IviNetType type, bool addToParentAssembly)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Constructed types built from imported definitions may still be cached here; only an
            // imported definition itself is refused.
            if (type.Assembly.IsImported && type.IsTypeDefinition)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.CannotAddImportedType, type.Assembly.Name, type.NamespaceQualifiedNameWithGenericArguments));
            }

            string key = GetKey(type);
            this.Dictionary.Add(key, type);

            if (addToParentAssembly && type.IsTypeDefinition)
            {
                // we add the type to the parent assembly so that the penalty for iterating our
                // dictionary (which only occurs when we enumerate an assembly's collections) is
                // only incurred once.
                AddTypeToAssembly(type);
            }
        }

        /// <summary>
        /// Raw lookup for a IviNetType.
        /// </summary>
        /// <param name="key">The key passed to the dictionary.</param>
        /// <returns>The matching IviNetType instance; <see langword="null"/>if there was none.</returns>
        /// <remarks>Use LookupType instead to lookup by name.</remarks>
        public IviNetType RawLookupNonImportedType(string key)
        {
            IviNetType type;
            this.Dictionary.TryGetValue(key, out type);
            return type;
        }

        /// <summary>
        /// Updates the key of 'type' and of every constructed type that uses it as its generic type
        /// definition or as a generic argument.
        /// </summary>
        /// <param name="type">The IviNetType 'type' whose TypeInfo was changed.</param>
        public void UpdateForTypeInfoChange(IviNetType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (type.IsImported)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.CannotUpdateImportedType, type.Assembly.Name, type.NamespaceQualifiedNameWithGenericArguments));
            }

            if (!type.IsTypeDefinition)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.TypeInfoComputationMustNotHaveClosedGenericTypes, type.NamespaceQualifiedNameWithGenericArguments));
            }

            this.UpdateKey(type);

            // change the key for all closed constructed types
            foreach (KeyValuePair<string, IviNetType> entry in Dictionary.Where(x => 
                ReferenceEquals(x.Value.GenericTypeDefinition, type) && x.Value.IsGenericClosedConstructedType).ToList())
            {
                this.UpdateExistingKeyToNewType(entry.Key, entry.Value);
            }

            // type could be one of the generic arguments for other constructed types (like SortedDictionary<byte, String>)
            foreach (KeyValuePair<string, IviNetType> entry in Dictionary.Where(x =>
                x.Value.IsGenericConstructedType && x.Value.ContainsGenericArgument(type)).ToList())
            {
                this.UpdateExistingKeyToNewType(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Look up the IviNetType based on its type info and update the cache to account for possible changes.
        /// </summary>
        public void UpdateKey(IviNetType type)
        {
            // lookup type
            string oldKey = this.Dictionary.Single(x => ReferenceEquals(x.Value, type)).Key;
            this.UpdateExistingKeyToNewType(oldKey, type);
        }

        /// <summary>
        /// Moves a type to the key computed from its current state and then rekeys, recursively,
        /// each constructed type that uses it as a generic argument. If another entry already holds
        /// the new key, this type is dropped from the dictionary rather than overwriting that
        /// entry.
        /// </summary>
        private void UpdateExistingKeyToNewType(string oldKey, IviNetType type)
        {
            Dictionary.Remove(oldKey);

            string key = GetKey(type);
            // Add would throw on a duplicate key, so a collision leaves the existing entry in
            // place.
            if (!Dictionary.ContainsKey(key))
            {
                Dictionary.Add(key, type);
            }

            // update the dependent constructed types that use this type as a generic argument
            foreach (KeyValuePair<string, IviNetType> entry in Dictionary.Where(x => !ReferenceEquals(x.Value, type) && x.Value.IsGenericConstructedType && x.Value.ContainsGenericArgument(type)).ToList())
            {
                this.UpdateExistingKeyToNewType(entry.Key, entry.Value);
            }
        }

        internal void RemoveNonImportedType(IviNetType type, bool removeFromParentAssembly)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (type.Assembly.IsImported && type.IsTypeDefinition)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.CannotAddImportedType, type.Assembly.Name, type.NamespaceQualifiedNameWithGenericArguments));
            }

            // The key is recomputed from the type's current state, so a type whose details changed
            // since it was last rekeyed is not found and is left in the dictionary.
            string key = GetKey(type);
            this.Dictionary.Remove(key);

            if (removeFromParentAssembly && type.IsTypeDefinition)
            {
                RemoveNonImportedTypeFromAssembly(type);
            }
        }

        private static void RemoveNonImportedTypeFromAssembly(IviNetType type)
        {
            switch (type.EntityType)
            {
                case EntityType.IviNetClass: type.Assembly.Classes.Remove((IviNetClass)type); break;
                case EntityType.IviNetDelegate: type.Assembly.Delegates.Remove((IviNetDelegate)type); break;
                case EntityType.IviNetEnum: type.Assembly.Enums.Remove((IviNetEnum)type); break;
                case EntityType.IviNetException: type.Assembly.Exceptions.Remove((IviNetException)type); break;
                case EntityType.IviNetInterface: type.Assembly.Interfaces.Remove((IviNetInterface)type); break;
                case EntityType.IviNetStruct: type.Assembly.Structs.Remove((IviNetStruct)type); break;
                default: break;
            }
        }

        /// <summary>
        /// Calculate the key for a type asking if we can be assured of a unique type name.
        /// </summary>
        /// <remarks>Called by AddNonImportedType and UpdateForTypeInfoChange with current TypeInfo.</remarks>
        /// <param name="type">The type to calculate a key for.</param>
        /// <returns>The name of the key to add to the Dictionary.</returns>
        public static string GetKey(IviNetType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            string result = string.Empty;

            // Generic type definitions are keyed by their unqualified list name, while all other
            // types use the namespace-qualified name so that edits to closed constructed types in
            // the type-info UI produce a distinct key.
            if (type.IsGenericTypeDefinition)
            {
                if (type.IsNested)
                {
                    result = GenerateClosedConstructedKeyWithMethodArgsForGenericParamNestedTypes(type);
                }
                else
                {
                    result = IviNetType.GetNameForList(type, false, false);
                }
            }
            else
            {
                // we use the namespace qualified name to create the key to account for changing
                // closed constructed types within the type-info UI.
                string name = IviNetType.GetNameForList(type, true, false);

                // check for generic parameters
                var methodParameters = type.GetContainedGenericParameters();

                if (!methodParameters.Any())
                {
                    result = name;
                }
                else
                {
                    result = GenerateClosedConstructedKeyWithMethodArgsForGenericParamTypes(name, methodParameters);
                }
            }

            result = StringUtility.RemoveWhiteSpace(result);

            return result;
        }

        private static string GenerateClosedConstructedKeyWithMethodArgsForGenericParamTypes(string name, IEnumerable<IviNetGenericParameter> methodParameters)
        {
            IviNetType parentType;
            IviNetMethod parentMethod;
            GetMethodInfoFromGenericParameters(methodParameters, out parentType, out parentMethod);

            string result = parentType.GetHashCode().ToString(CultureInfo.InvariantCulture) + ":";

            if (parentMethod != null)
            {
                result += parentMethod.GetHashCode().ToString(CultureInfo.InvariantCulture) + ":";
            }

            result += name;

            result = StringUtility.RemoveWhiteSpace(result);

            return result;
        }

        /// <summary>
        /// A parameter declared by a method wins, and then the method's parent type is used;
        /// otherwise the first parameter's declaring type is used. First throws on an empty
        /// sequence, so callers pass at least one parameter.
        /// </summary>
        private static void GetMethodInfoFromGenericParameters(IEnumerable<IviNetGenericParameter> methodParameters, out IviNetType parentType, out IviNetMethod parentMethod)
        {
            parentType = null;
            parentMethod = null;

            var methodParameter = methodParameters.FirstOrDefault(x => x.DeclaringMethod != null);

            if (methodParameter != null)
            {
                parentMethod = methodParameter.DeclaringMethod;
                parentType = parentMethod.ParentType;
            }
            else
            {
                parentType = methodParameters.First().DeclaringType;
            }
        }

        /// <summary>
        /// Creates the key for a nested generic type definition from the base name of its parent type,
        /// its own base name and the number of generic arguments it adds to those of its parent.
        /// </summary>
        private static string GenerateClosedConstructedKeyWithMethodArgsForGenericParamNestedTypes(IviNetType type)
        {
            string stuff = string.Empty;
            int typeArgs = 0;

            // count the generic arguments of the parent type:
            foreach (string newName in type.ParentType.BaseName.Split(new char[] { '+' }))
            {
                // f.e.
                //  ContainerClass`2+Nested`2
                //  ContainerClass`2+NestedWithGeneric+Nested`2
                int index = newName.IndexOf('`');
                if (index > 0)
                {
                    // int.Parse throws when the text after the backtick is not a plain number.
                    typeArgs += int.Parse(newName.Substring(index + 1), CultureInfo.InvariantCulture);
                }
            }

            // add generic arguments
            int i = type.GenericArguments.Count - typeArgs;

            // start out with parent type + nested type
            stuff = type.ParentType.BaseName + "/" + type.BaseName;

            if (i > 0)
            {
                stuff = stuff + "`" + i.ToString(CultureInfo.InvariantCulture);
            }

            // Imported types outside mscorlib are qualified with their assembly's full name, as in
            // an assembly-qualified type name.
            if (type.Assembly.IsImported && !type.Assembly.IsMscorlib)
            {
                stuff = stuff + "," + type.Assembly.FullName;
            }

            stuff = StringUtility.RemoveWhiteSpace(stuff);
            return stuff;
        }

        /// <summary>
        /// Enumerates the specified IviNetAssemblies, or all imported IviNetAssemblies if none are specified.
        /// </summary>
        /// <param name="args">The IviNetAssemblies to enumerate; if none are specified, all imported IviNetAssemblies are used.</param>
        [Conditional("DEBUG")]
        internal static void PrintAssemblyTypes(params IviNetAssembly[] args)
        {
            IviNetAssembly[] types;

            // When no assemblies are passed, all statically imported assemblies are used.
            if (args.Length == 0)
            {
                types = importedAssemblyDictionary.Values.ToArray();
            }
            else
            {
                types = args;
            }

            // set ensures no duplicate entries
            HashSet<IviNetType> allTypes = new HashSet<IviNetType>();

            foreach (IviNetAssembly assembly in types)
            {
            }
        }

        // print driver's Cache
        [Conditional("DEBUG")]
        internal void PrintDriverDictionaryTypes(DriverBase driver)
        {
            // set ensures no duplicate entries
            HashSet<IviNetType> allTypes = new HashSet<IviNetType>();

            // Only driver assemblies whose types are all resolved are included.
            IEnumerable<IviNetAssembly> driverAssemblies = this.AssemblyDictionary.Values.Where(
                (asm) => asm.GetTypes().All((t) => t.IsResolved));

            foreach (IviNetAssembly assembly in driverAssemblies)
            {
            }
        }
    }
}

// Replacement for Microsoft.Cci written for this project over Mono.Cecil: the metadata host, which
// reads assemblies with Mono.Cecil and hands out one wrapper per Cecil object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Cci.MutableCodeModel;
using C = Mono.Cecil;

namespace Microsoft.Cci
{
    /// <summary>Interns strings as names with a unique key.</summary>
    public sealed class NameTable : INameTable
    {
        private readonly Dictionary<string, IName> names = new Dictionary<string, IName>(StringComparer.Ordinal);

        public IName GetNameFor(string name)
        {
            IName result;
            if (!names.TryGetValue(name, out result))
            {
                result = new Name(names.Count + 1, name);
                names.Add(name, result);
            }
            return result;
        }

        private sealed class Name : IName
        {
            internal Name(int key, string value)
            {
                UniqueKey = key;
                Value = value;
            }

            public int UniqueKey { get; private set; }

            public string Value { get; private set; }

            public override string ToString()
            {
                return Value;
            }
        }
    }

    /// <summary>
    /// The host's shared state: loaded assemblies, the Cecil resolver that finds references among
    /// them, and the wrapper of each Cecil object.
    /// </summary>
    public abstract class MetadataHostBase : IMetadataHost, IDisposable
    {
        private readonly Dictionary<string, Assembly> loadedByPath = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Assembly> loadedByName = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<object, object> wrappers = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        private readonly List<TypeDefinitionMember> membersWithAttributes = new List<TypeDefinitionMember>();
        private readonly HostResolver resolver;
        private Assembly coreAssembly;
        private IPlatformType platformType;

        protected MetadataHostBase()
        {
            NameTable = new NameTable();
            InternFactory = new InternFactoryImpl();
            resolver = new HostResolver(this);
        }

        public INameTable NameTable { get; private set; }

        public IInternFactory InternFactory { get; private set; }

        public IPlatformType PlatformType
        {
            get { return platformType ?? (platformType = new Immutable.PlatformType(this)); }
        }

        /// <summary>
        /// The core library: the one given to LoadAssembly, else the loaded assembly that defines
        /// System.Object.
        /// </summary>
        public AssemblyIdentity CoreAssemblySymbolicIdentity
        {
            get
            {
                var core = CoreAssembly;
                return core == null ? new AssemblyIdentity("System.Runtime", null) : new AssemblyIdentity(core.Name.Value, core.Location);
            }
        }

        internal Assembly CoreAssembly
        {
            get
            {
                if (coreAssembly == null)
                {
                    coreAssembly = loadedByPath.Values.FirstOrDefault(a => a.Cecil.MainModule.Types.Any(t => t.Namespace == "System" && t.Name == "Object"));
                }
                return coreAssembly;
            }
        }

        public IUnit LoadUnitFrom(string location)
        {
            var path = Path.GetFullPath(location);
            Assembly assembly;
            if (!loadedByPath.TryGetValue(path, out assembly))
            {
                assembly = Read(path);
                loadedByPath.Add(path, assembly);
                if (!loadedByName.ContainsKey(assembly.Cecil.Name.Name))
                {
                    loadedByName.Add(assembly.Cecil.Name.Name, assembly);
                }
            }
            return assembly;
        }

        public IAssembly LoadAssembly(AssemblyIdentity assemblyIdentity)
        {
            var assembly = (Assembly)LoadUnitFrom(assemblyIdentity.Location);
            if (assemblyIdentity.Name != null && string.Equals(assemblyIdentity.Name, CoreAssemblySymbolicIdentity.Name, StringComparison.OrdinalIgnoreCase))
            {
                coreAssembly = assembly;
            }
            return assembly;
        }

        /// <summary>Reads the assembly again into new objects (the deep copy's source).</summary>
        internal Assembly Read(string path)
        {
            var parameters = new C.ReaderParameters(C.ReadingMode.Deferred)
            {
                AssemblyResolver = resolver,
                InMemory = true
            };
            if (File.Exists(Path.ChangeExtension(path, "pdb")))
            {
                parameters.ReadSymbols = true;
                parameters.ThrowIfSymbolsAreNotMatching = false;
            }
            C.AssemblyDefinition definition;
            try
            {
                definition = C.AssemblyDefinition.ReadAssembly(path, parameters);
            }
            catch (C.Cil.SymbolsNotFoundException)
            {
                parameters.ReadSymbols = false;
                definition = C.AssemblyDefinition.ReadAssembly(path, parameters);
            }
            return new Assembly(this, definition, path);
        }

        internal C.AssemblyDefinition Resolve(C.AssemblyNameReference name)
        {
            Assembly assembly;
            if (loadedByName.TryGetValue(name.Name, out assembly))
            {
                return assembly.Cecil;
            }
            // Beside the loaded assemblies first, then the running framework's own folder.
            var frameworkDirectory = Path.GetDirectoryName(typeof(object).Assembly.Location);
            foreach (var directory in loadedByPath.Keys.Select(Path.GetDirectoryName).Concat(new[] { frameworkDirectory }).Distinct())
            {
                var candidate = Path.Combine(directory, name.Name + ".dll");
                if (File.Exists(candidate))
                {
                    return ((Assembly)LoadUnitFrom(candidate)).Cecil;
                }
            }
            return null;
        }

        internal T Wrap<T>(object cecil, Func<T> create) where T : class
        {
            object wrapper;
            if (!wrappers.TryGetValue(cecil, out wrapper))
            {
                wrapper = create();
                wrappers.Add(cecil, wrapper);
            }
            return (T)wrapper;
        }

        internal ITypeReference TypeOf(C.TypeReference type)
        {
            if (type == null)
            {
                return null;
            }
            var definition = type as C.TypeDefinition;
            if (definition != null)
            {
                return Wrap(definition, () => new NamedTypeDefinition(this, definition));
            }
            var array = type as C.ArrayType;
            if (array != null)
            {
                return Wrap(array, () => new Immutable.Vector(this, array));
            }
            var byReference = type as C.ByReferenceType;
            if (byReference != null)
            {
                return Wrap(byReference, () => new Immutable.ManagedPointerType(this, byReference));
            }
            return Wrap(type, () => new MutableCodeModel.TypeReference(this, type));
        }

        internal NamedTypeDefinition DefinitionOf(C.TypeDefinition type)
        {
            return (NamedTypeDefinition)TypeOf(type);
        }

        internal IMethodReference MethodOf(C.MethodReference method)
        {
            if (method == null)
            {
                return null;
            }
            var definition = method as C.MethodDefinition;
            if (definition != null)
            {
                return Wrap(definition, () => new MethodDefinition(this, definition));
            }
            return Wrap(method, () => new MethodReference(this, method));
        }

        internal IFieldReference FieldOf(C.FieldReference field)
        {
            if (field == null)
            {
                return null;
            }
            var definition = field as C.FieldDefinition;
            if (definition != null)
            {
                return Wrap(definition, () => new FieldDefinition(this, definition));
            }
            return Wrap(field, () => new FieldReference(this, field));
        }

        internal PropertyDefinition PropertyOf(C.PropertyDefinition property)
        {
            return Wrap(property, () => new PropertyDefinition(this, property));
        }

        internal EventDefinition EventOf(C.EventDefinition @event)
        {
            return Wrap(@event, () => new EventDefinition(this, @event));
        }

        internal ParameterDefinition ParameterOf(C.ParameterDefinition parameter)
        {
            return Wrap(parameter, () => new ParameterDefinition(this, parameter));
        }

        internal LocalDefinition LocalOf(C.Cil.VariableDefinition variable, string name)
        {
            return Wrap(variable, () => new LocalDefinition(this, variable, name));
        }

        internal uint KeyOf(string text)
        {
            return (uint)NameTable.GetNameFor(text).UniqueKey;
        }

        internal void RegisterAttributeOwner(TypeDefinitionMember member)
        {
            membersWithAttributes.Add(member);
        }

        /// <summary>Writes attributes added to the wrappers' lists into the Cecil objects.</summary>
        internal void SyncAttributes(Assembly assembly)
        {
            assembly.SyncAttributes();
            foreach (var member in membersWithAttributes.Where(m => m.Module == assembly.Cecil.MainModule))
            {
                member.SyncAttributes();
            }
        }

        /// <summary>Finds a type by namespace and name in the given assembly, following forwarders.</summary>
        internal NamedTypeDefinition FindType(Assembly assembly, string @namespace, string name)
        {
            if (assembly == null)
            {
                return null;
            }
            var module = assembly.Cecil.MainModule;
            var type = module.Types.FirstOrDefault(t => t.Namespace == @namespace && t.Name == name);
            if (type == null)
            {
                var exported = module.ExportedTypes.FirstOrDefault(t => t.Namespace == @namespace && t.Name == name);
                if (exported != null)
                {
                    try
                    {
                        type = exported.Resolve();
                    }
                    catch (C.AssemblyResolutionException)
                    {
                    }
                }
            }
            return type == null ? null : DefinitionOf(type);
        }

        public void Dispose()
        {
            foreach (var assembly in loadedByPath.Values)
            {
                assembly.Cecil.Dispose();
            }
            loadedByPath.Clear();
            loadedByName.Clear();
            wrappers.Clear();
        }

        private sealed class InternFactoryImpl : IInternFactory
        {
        }

        private sealed class HostResolver : C.IAssemblyResolver
        {
            private readonly MetadataHostBase host;

            internal HostResolver(MetadataHostBase host)
            {
                this.host = host;
            }

            public C.AssemblyDefinition Resolve(C.AssemblyNameReference name)
            {
                return Resolve(name, null);
            }

            public C.AssemblyDefinition Resolve(C.AssemblyNameReference name, C.ReaderParameters parameters)
            {
                var result = host.Resolve(name);
                if (result == null)
                {
                    throw new C.AssemblyResolutionException(name);
                }
                return result;
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Microsoft.Cci.PeReader
{
    /// <summary>The host the tasks create: reads assemblies and portable PDBs through Mono.Cecil.</summary>
    public class DefaultHost : MetadataHostBase
    {
    }
}

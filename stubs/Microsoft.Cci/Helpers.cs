// Replacement for Microsoft.Cci written for this project over Mono.Cecil: the helper classes
// (type, member, attribute and unit helpers), the dummies, and the rewriter, copier and traverser.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci.MutableCodeModel;
using C = Mono.Cecil;

namespace Microsoft.Cci
{
    public static class Dummy
    {
        public static readonly IMethodDefinition Method = new DummyMethod();

        public static readonly IAssembly Assembly = new DummyAssembly();

        private sealed class DummyMethod : IMethodDefinition
        {
            public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }
            public ITypeReference ContainingType { get { return null; } }
            public IName Name { get { return null; } }
            public ITypeDefinition ContainingTypeDefinition { get { return null; } }
            public ITypeDefinition Container { get { return null; } }
            public IMethodDefinition ResolvedMethod { get { return this; } }
            public uint InternedKey { get { return 0; } }
            public ushort ParameterCount { get { return 0; } }
            public IEnumerable<IParameterDefinition> Parameters { get { return Enumerable.Empty<IParameterDefinition>(); } }
            IEnumerable<IParameterTypeInformation> ISignature.Parameters { get { return Enumerable.Empty<IParameterTypeInformation>(); } }
            public ITypeReference Type { get { return null; } }
            public IMethodBody Body { get { return null; } }
            public bool IsAbstract { get { return false; } }
            public bool IsStatic { get { return false; } }
            public bool IsVirtual { get { return false; } }
            public bool IsConstructor { get { return false; } }
            public bool IsStaticConstructor { get { return false; } }
        }

        private sealed class DummyAssembly : IAssembly
        {
            public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }
            public IName Name { get { return null; } }
            public IUnit ResolvedUnit { get { return this; } }
            public string Location { get { return string.Empty; } }
            public Version Version { get { return new Version(0, 0); } }
            public string Culture { get { return string.Empty; } }
            public IEnumerable<byte> PublicKeyToken { get { return new byte[0]; } }
            public IEnumerable<ICustomAttribute> AssemblyAttributes { get { return Enumerable.Empty<ICustomAttribute>(); } }
            public IEnumerable<IUnitReference> UnitReferences { get { return Enumerable.Empty<IUnitReference>(); } }
            public IEnumerable<INamedTypeDefinition> GetAllTypes() { return Enumerable.Empty<INamedTypeDefinition>(); }
        }
    }

    public static class IteratorHelper
    {
        public static IEnumerable<T> GetEmptyEnumerable<T>()
        {
            return Enumerable.Empty<T>();
        }
    }

    public static class TypeHelper
    {
        public static string GetTypeName(ITypeReference type)
        {
            return GetTypeName(type, NameFormattingOptions.None);
        }

        /// <summary>
        /// Namespace-qualified name; nested types joined by '.' (or '+' in reflection style), type
        /// arguments in angle brackets, arrays with [] and managed pointers with &amp;.
        /// </summary>
        public static string GetTypeName(ITypeReference type, NameFormattingOptions formattingOptions)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            return NameOf(((TypeBase)type).Cecil, formattingOptions);
        }

        private static string NameOf(C.TypeReference type, NameFormattingOptions options)
        {
            var array = type as C.ArrayType;
            if (array != null)
            {
                return NameOf(array.ElementType, options) + "[" + new string(',', array.Rank - 1) + "]";
            }
            var byReference = type as C.ByReferenceType;
            if (byReference != null)
            {
                return NameOf(byReference.ElementType, options) + "&";
            }
            if (type.IsGenericParameter)
            {
                return type.Name;
            }
            var instance = type as C.GenericInstanceType;
            if (instance != null)
            {
                return NameOf(instance.ElementType, options)
                    .Split('<')[0] + "<" + string.Join(",", instance.GenericArguments.Select(a => NameOf(a, options))) + ">";
            }
            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            var prefix = type.DeclaringType != null
                ? NameOf(type.DeclaringType, options).Split('<')[0] + ((options & NameFormattingOptions.UseReflectionStyleForNestedTypeNames) != 0 ? "+" : ".")
                : string.IsNullOrEmpty(type.Namespace) ? string.Empty : type.Namespace + ".";
            if (type.HasGenericParameters && (options & NameFormattingOptions.UseReflectionStyleForNestedTypeNames) == 0)
            {
                name += "<" + string.Join(",", type.GenericParameters.Select(p => p.Name)) + ">";
            }
            return prefix + name;
        }

        public static IUnitNamespaceReference GetDefiningNamespace(INamedTypeDefinition type)
        {
            var cecil = ((TypeBase)type).Cecil;
            while (cecil.DeclaringType != null)
            {
                cecil = cecil.DeclaringType;
            }
            return new UnitNamespaceReference(cecil.Namespace);
        }

        public static string GetNamespaceName(IUnitNamespaceReference namespaceReference, NameFormattingOptions formattingOptions)
        {
            return namespaceReference.Name;
        }

        public static bool TypesAreEquivalent(ITypeReference type1, ITypeReference type2, bool resolveTypes = false)
        {
            if (type1 == null || type2 == null)
            {
                return false;
            }
            return type1 == type2 || type1.InternedKey == type2.InternedKey;
        }

        public static bool Type1DerivesFromType2(ITypeDefinition type1, ITypeDefinition type2, bool resolveTypes)
        {
            if (type1 == null || type2 == null)
            {
                return false;
            }
            foreach (var baseClass in type1.BaseClasses)
            {
                var resolved = baseClass.ResolvedType;
                if (TypesAreEquivalent(baseClass, type2, resolveTypes) || Type1DerivesFromType2(resolved, type2, resolveTypes))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Type1DerivesFromOrIsTheSameAsType2(ITypeDefinition type1, ITypeDefinition type2, bool resolveTypes)
        {
            return TypesAreEquivalent(type1, type2, resolveTypes) || Type1DerivesFromType2(type1, type2, resolveTypes);
        }

        public static bool Type1ImplementsType2(ITypeDefinition type1, ITypeDefinition type2, bool resolveTypes)
        {
            if (type1 == null || type2 == null)
            {
                return false;
            }
            foreach (var implemented in type1.Interfaces)
            {
                if (TypesAreEquivalent(implemented, type2, resolveTypes) || Type1ImplementsType2(implemented.ResolvedType, type2, resolveTypes))
                {
                    return true;
                }
            }
            return type1.BaseClasses.Any(b => Type1ImplementsType2(b.ResolvedType, type2, resolveTypes));
        }

        public static bool TypesAreAssignmentCompatible(ITypeDefinition sourceType, ITypeDefinition targetType, bool resolveTypes)
        {
            if (sourceType == null || targetType == null)
            {
                return false;
            }
            return Type1DerivesFromOrIsTheSameAsType2(sourceType, targetType, resolveTypes)
                || (targetType.IsInterface && Type1ImplementsType2(sourceType, targetType, resolveTypes));
        }

        /// <summary>
        /// The method of the type with this name and exactly these parameter types, or Dummy.Method.
        /// </summary>
        public static IMethodDefinition GetMethod(ITypeDefinition declaringType, IName methodName, params ITypeReference[] parameterTypes)
        {
            if (declaringType == null)
            {
                return Dummy.Method;
            }
            foreach (var method in declaringType.GetMembersNamed(methodName, false).OfType<IMethodDefinition>())
            {
                var parameters = method.Parameters.ToList();
                if (parameters.Count != parameterTypes.Length)
                {
                    continue;
                }
                var matches = true;
                for (var i = 0; i < parameters.Count && matches; i++)
                {
                    var expected = parameterTypes[i];
                    var pointer = expected as IManagedPointerTypeReference;
                    if (parameters[i].IsByReference != (pointer != null))
                    {
                        matches = false;
                    }
                    else
                    {
                        matches = TypesAreEquivalent(parameters[i].Type, pointer != null ? pointer.TargetType : expected, false);
                    }
                }
                if (matches)
                {
                    return method;
                }
            }
            return Dummy.Method;
        }
    }

    public static class MemberHelper
    {
        public static IEnumerable<IMethodReference> GetExplicitlyOverriddenMethods(IMethodDefinition method)
        {
            var definition = method as MutableCodeModel.MethodDefinition;
            if (definition == null)
            {
                return Enumerable.Empty<IMethodReference>();
            }
            return definition.Cecil.Overrides.Select(o => definition.Host.MethodOf(o)).ToList();
        }

        /// <summary>
        /// The interface methods that a public virtual method implements by having their name and
        /// signature, over all interfaces of its type and of the type's bases.
        /// </summary>
        public static IEnumerable<IMethodDefinition> GetImplicitlyImplementedInterfaceMethods(IMethodDefinition method)
        {
            var definition = method as MutableCodeModel.MethodDefinition;
            if (definition == null || !definition.Cecil.IsPublic || !definition.Cecil.IsVirtual)
            {
                return Enumerable.Empty<IMethodDefinition>();
            }
            var result = new List<IMethodDefinition>();
            foreach (var implemented in AllInterfaces(definition.ContainingTypeDefinition))
            {
                foreach (var candidate in implemented.Methods.Where(m => m.Name.Value == method.Name.Value))
                {
                    var methodParameters = method.Parameters.ToList();
                    var candidateParameters = candidate.Parameters.ToList();
                    if (methodParameters.Count == candidateParameters.Count && TypeHelper.TypesAreEquivalent(method.Type, candidate.Type, false)
                        && methodParameters.Zip(candidateParameters, (x, y) => TypeHelper.TypesAreEquivalent(x.Type, y.Type, false) && x.IsByReference == y.IsByReference).All(m => m))
                    {
                        result.Add(candidate);
                    }
                }
            }
            return result;
        }

        private static IEnumerable<ITypeDefinition> AllInterfaces(ITypeDefinition type)
        {
            var seen = new HashSet<uint>();
            var pending = new Stack<ITypeDefinition>();
            pending.Push(type);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                foreach (var reference in current.Interfaces.Concat(current.BaseClasses))
                {
                    var resolved = reference.ResolvedType;
                    if (resolved == null || !seen.Add(resolved.InternedKey))
                    {
                        continue;
                    }
                    if (resolved.IsInterface)
                    {
                        yield return resolved;
                    }
                    pending.Push(resolved);
                }
            }
        }

        /// <summary>The member's type and name, and for a method its parameter types.</summary>
        public static string GetMemberSignature(ITypeMemberReference member, NameFormattingOptions formattingOptions)
        {
            var text = TypeHelper.GetTypeName(member.ContainingType, formattingOptions) + "." + member.Name.Value;
            var method = member as IMethodReference;
            if (method != null)
            {
                text += "(" + string.Join(", ", method.Parameters.Select(p => TypeHelper.GetTypeName(p.Type, formattingOptions))) + ")";
            }
            return text;
        }
    }

    public static class AttributeHelper
    {
        public static bool Contains(IEnumerable<ICustomAttribute> attributes, ITypeReference attributeType)
        {
            if (attributes == null || attributeType == null)
            {
                return false;
            }
            return attributes.Any(a => TypeHelper.TypesAreEquivalent(a.Type, attributeType, false));
        }
    }

    public static class UnitHelper
    {
        /// <summary>The type of the unit with this namespace-qualified name, or null.</summary>
        public static INamedTypeDefinition FindType(INameTable nameTable, IUnit unit, string typeName)
        {
            var module = unit as IModule;
            if (module == null)
            {
                return null;
            }
            return module.GetAllTypes().FirstOrDefault(t => TypeHelper.GetTypeName(t) == typeName);
        }
    }

    /// <summary>
    /// Walks every member of every type of an assembly; overrides change member attributes, and
    /// return a new method body to replace a method's IL.
    /// </summary>
    public class MetadataRewriter
    {
        protected readonly IMetadataHost host;

        public MetadataRewriter(IMetadataHost host, bool copyAndRewriteImmutableReferences = false)
        {
            this.host = host;
        }

        public virtual IAssembly Rewrite(IAssembly assembly)
        {
            foreach (var type in assembly.GetAllTypes().ToList())
            {
                foreach (var member in type.Members.OfType<TypeDefinitionMember>().ToList())
                {
                    RewriteChildren(member);
                }
            }
            return assembly;
        }

        public virtual void RewriteChildren(TypeDefinitionMember typeDefinitionMember)
        {
            var method = typeDefinitionMember as MutableCodeModel.MethodDefinition;
            if (method != null && method.Body != null)
            {
                var body = Rewrite(method.Body);
                if (body != method.Body)
                {
                    method.Body = body;
                }
            }
        }

        public virtual IMethodBody Rewrite(IMethodBody methodBody)
        {
            return methodBody;
        }

        public virtual IFieldReference Rewrite(IFieldReference fieldReference)
        {
            return fieldReference;
        }

        public virtual IMethodReference Rewrite(IMethodReference methodReference)
        {
            return methodReference;
        }

        public virtual ITypeReference Rewrite(ITypeReference typeReference)
        {
            return typeReference;
        }
    }

    /// <summary>Copies an assembly by reading it again into new objects.</summary>
    public class MetadataDeepCopier
    {
        private readonly MetadataHostBase host;

        public MetadataDeepCopier(IMetadataHost host)
        {
            this.host = (MetadataHostBase)host;
        }

        public IAssembly Copy(IAssembly assembly)
        {
            return host.Read(assembly.Location);
        }
    }

    /// <summary>Does nothing on each visit; a traverser calls it before going into an object.</summary>
    public class MetadataVisitor
    {
    }

    /// <summary>
    /// Visits the types of an assembly and their methods, properties and events (method bodies are
    /// not visited).
    /// </summary>
    public class MetadataTraverser
    {
        public MetadataVisitor PreorderVisitor { get; set; }

        public bool TraverseIntoMethodBodies { get; set; }

        public virtual void Traverse(IAssembly assembly)
        {
            foreach (var type in assembly.GetAllTypes())
            {
                TraverseChildren(type);
            }
        }

        public virtual void TraverseChildren(INamedTypeDefinition type)
        {
            foreach (var method in type.Methods)
            {
                TraverseChildren(method);
            }
            foreach (var property in type.Properties)
            {
                TraverseChildren(property);
            }
            foreach (var @event in type.Events)
            {
                TraverseChildren(@event);
            }
        }

        public virtual void TraverseChildren(IMethodDefinition method)
        {
        }

        public virtual void TraverseChildren(IPropertyDefinition property)
        {
        }

        public virtual void TraverseChildren(IEventDefinition @event)
        {
        }
    }
}

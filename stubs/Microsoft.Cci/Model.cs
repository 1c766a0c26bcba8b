// Replacement for Microsoft.Cci written for this project over Mono.Cecil: the code model classes.
// Each wraps a Mono.Cecil object; attribute lists and method bodies given back are written into it.
using System;
using System.Collections.Generic;
using System.Linq;
using C = Mono.Cecil;

namespace Microsoft.Cci.MutableCodeModel
{
    public sealed class Assembly : IAssembly
    {
        private readonly MetadataHostBase host;
        private List<ICustomAttribute> assemblyAttributes;

        internal Assembly(MetadataHostBase host, C.AssemblyDefinition cecil, string location)
        {
            this.host = host;
            Cecil = cecil;
            Location = location;
        }

        internal C.AssemblyDefinition Cecil { get; private set; }

        internal MetadataHostBase Host { get { return host; } }

        public string Location { get; private set; }

        public IName Name { get { return host.NameTable.GetNameFor(Cecil.Name.Name); } }

        public IUnit ResolvedUnit { get { return this; } }

        public Version Version { get { return Cecil.Name.Version; } }

        public string Culture { get { return Cecil.Name.Culture; } }

        public IEnumerable<byte> PublicKeyToken { get { return Cecil.Name.PublicKeyToken ?? new byte[0]; } }

        public List<ICustomAttribute> AssemblyAttributes
        {
            get { return assemblyAttributes ?? (assemblyAttributes = Cecil.CustomAttributes.Select(a => (ICustomAttribute)new CustomAttribute(host, a)).ToList()); }
            set { assemblyAttributes = value; }
        }

        IEnumerable<ICustomAttribute> IAssembly.AssemblyAttributes { get { return AssemblyAttributes; } }

        public IEnumerable<ICustomAttribute> Attributes
        {
            get { return Cecil.MainModule.CustomAttributes.Select(a => (ICustomAttribute)new CustomAttribute(host, a)); }
        }

        /// <summary>The assemblies this one references, resolved through the host.</summary>
        public IEnumerable<IUnitReference> UnitReferences
        {
            get { return Cecil.MainModule.AssemblyReferences.Select(r => (IUnitReference)new AssemblyReference(host, r)).ToList(); }
        }

        public IEnumerable<INamedTypeDefinition> GetAllTypes()
        {
            return Cecil.MainModule.GetTypes().Select(t => (INamedTypeDefinition)host.DefinitionOf(t));
        }

        internal void SyncAttributes()
        {
            if (assemblyAttributes != null)
            {
                CustomAttribute.Sync(assemblyAttributes, Cecil.CustomAttributes, Cecil.MainModule);
            }
        }
    }

    public sealed class AssemblyReference : IUnitReference
    {
        private readonly MetadataHostBase host;
        private readonly C.AssemblyNameReference cecil;

        internal AssemblyReference(MetadataHostBase host, C.AssemblyNameReference cecil)
        {
            this.host = host;
            this.cecil = cecil;
        }

        public IName Name { get { return host.NameTable.GetNameFor(cecil.Name); } }

        public IUnit ResolvedUnit
        {
            get
            {
                var resolved = host.Resolve(cecil);
                return resolved == null ? null : host.LoadUnitFrom(resolved.MainModule.FileName);
            }
        }

        public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }
    }

    /// <summary>Common part of every type: the Cecil type it stands for.</summary>
    public abstract class TypeBase : ITypeDefinition, INamespaceTypeDefinition
    {
        protected TypeBase(MetadataHostBase host, C.TypeReference cecil)
        {
            Host = host;
            Cecil = cecil;
        }

        internal MetadataHostBase Host { get; private set; }

        internal C.TypeReference Cecil { get; private set; }

        public abstract ITypeDefinition ResolvedType { get; }

        INamespaceTypeDefinition INamespaceTypeReference.ResolvedType { get { return ResolvedType as INamespaceTypeDefinition; } }

        internal virtual C.TypeDefinition CecilDefinition
        {
            get
            {
                try
                {
                    return Cecil.Resolve();
                }
                catch (C.AssemblyResolutionException)
                {
                    return null;
                }
            }
        }

        public virtual IEnumerable<ICustomAttribute> Attributes
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<ICustomAttribute>() : d.CustomAttributes.Select(a => (ICustomAttribute)new CustomAttribute(Host, a));
            }
        }

        public IName Name { get { return Host.NameTable.GetNameFor(Cecil.Name); } }

        public IUnitNamespaceReference ContainingUnitNamespace { get { return new UnitNamespaceReference(Cecil.Namespace); } }

        public bool IsValueType
        {
            get
            {
                var d = CecilDefinition;
                return d != null ? d.IsValueType : Cecil.IsValueType;
            }
        }

        public bool IsEnum
        {
            get
            {
                var d = CecilDefinition;
                return d != null && d.IsEnum;
            }
        }

        public bool IsReferenceType { get { return !IsValueType; } }

        public uint InternedKey { get { return Host.KeyOf("T:" + TypeHelper.GetTypeName(this)); } }

        public PrimitiveTypeCode TypeCode
        {
            get
            {
                switch (Cecil.FullName)
                {
                    case "System.Boolean": return PrimitiveTypeCode.Boolean;
                    case "System.Char": return PrimitiveTypeCode.Char;
                    case "System.SByte": return PrimitiveTypeCode.Int8;
                    case "System.Int16": return PrimitiveTypeCode.Int16;
                    case "System.Int32": return PrimitiveTypeCode.Int32;
                    case "System.Int64": return PrimitiveTypeCode.Int64;
                    case "System.Byte": return PrimitiveTypeCode.UInt8;
                    case "System.UInt16": return PrimitiveTypeCode.UInt16;
                    case "System.UInt32": return PrimitiveTypeCode.UInt32;
                    case "System.UInt64": return PrimitiveTypeCode.UInt64;
                    case "System.Single": return PrimitiveTypeCode.Float32;
                    case "System.Double": return PrimitiveTypeCode.Float64;
                    case "System.IntPtr": return PrimitiveTypeCode.IntPtr;
                    case "System.UIntPtr": return PrimitiveTypeCode.UIntPtr;
                    case "System.String": return PrimitiveTypeCode.String;
                    case "System.Void": return PrimitiveTypeCode.Void;
                }
                return Cecil.IsByReference ? PrimitiveTypeCode.Reference : Cecil.IsPointer ? PrimitiveTypeCode.Pointer : PrimitiveTypeCode.NotPrimitive;
            }
        }

        public IEnumerable<ITypeReference> BaseClasses
        {
            get
            {
                var d = CecilDefinition;
                return d == null || d.BaseType == null ? Enumerable.Empty<ITypeReference>() : new[] { Host.TypeOf(d.BaseType) };
            }
        }

        public IEnumerable<ITypeReference> Interfaces
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<ITypeReference>() : d.Interfaces.Select(i => Host.TypeOf(i.InterfaceType)).ToList();
            }
        }

        public IEnumerable<IMethodDefinition> Methods
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<IMethodDefinition>() : d.Methods.Select(m => (IMethodDefinition)Host.MethodOf(m)).ToList();
            }
        }

        public IEnumerable<IPropertyDefinition> Properties
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<IPropertyDefinition>() : d.Properties.Select(p => (IPropertyDefinition)Host.PropertyOf(p)).ToList();
            }
        }

        public IEnumerable<IEventDefinition> Events
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<IEventDefinition>() : d.Events.Select(e => (IEventDefinition)Host.EventOf(e)).ToList();
            }
        }

        public IEnumerable<IFieldDefinition> Fields
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? Enumerable.Empty<IFieldDefinition>() : d.Fields.Select(f => (IFieldDefinition)Host.FieldOf(f)).ToList();
            }
        }

        public IEnumerable<ITypeDefinitionMember> Members
        {
            get
            {
                return Methods.Cast<ITypeDefinitionMember>().Concat(Properties).Concat(Events).Concat(Fields).ToList();
            }
        }

        public bool IsInterface { get { var d = CecilDefinition; return d != null && d.IsInterface; } }

        public bool IsClass { get { var d = CecilDefinition; return d != null && d.IsClass && !d.IsValueType && !d.IsInterface; } }

        public bool IsAbstract { get { var d = CecilDefinition; return d != null && d.IsAbstract; } }

        public bool IsSealed { get { var d = CecilDefinition; return d != null && d.IsSealed; } }

        public bool IsGeneric { get { return Cecil.HasGenericParameters; } }

        public ushort GenericParameterCount { get { return (ushort)Cecil.GenericParameters.Count; } }

        public IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Members.Where(m => string.Equals(m.Name.Value, name.Value, comparison));
        }

        public override string ToString()
        {
            return TypeHelper.GetTypeName(this);
        }
    }

    /// <summary>A type defined in a loaded assembly.</summary>
    public class NamedTypeDefinition : TypeBase
    {
        internal NamedTypeDefinition(MetadataHostBase host, C.TypeDefinition cecil) : base(host, cecil)
        {
        }

        internal override C.TypeDefinition CecilDefinition { get { return (C.TypeDefinition)Cecil; } }

        public override ITypeDefinition ResolvedType { get { return this; } }
    }

    /// <summary>A type referenced from metadata; it resolves through the host's loaded assemblies.</summary>
    public class TypeReference : TypeBase
    {
        internal TypeReference(MetadataHostBase host, C.TypeReference cecil) : base(host, cecil)
        {
        }

        public override ITypeDefinition ResolvedType
        {
            get
            {
                var d = CecilDefinition;
                return d == null ? null : Host.DefinitionOf(d);
            }
        }
    }

    public sealed class UnitNamespaceReference : IUnitNamespaceReference
    {
        internal UnitNamespaceReference(string name)
        {
            Name = name;
        }

        public IUnitReference Unit { get { return null; } }

        public string Name { get; private set; }

        public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }
    }

    /// <summary>A member of a type; its attribute list can be added to.</summary>
    public abstract class TypeDefinitionMember : ITypeDefinitionMember
    {
        private List<ICustomAttribute> attributes;

        protected TypeDefinitionMember(MetadataHostBase host, C.IMemberDefinition cecil)
        {
            Host = host;
            CecilMember = cecil;
        }

        internal MetadataHostBase Host { get; private set; }

        internal C.IMemberDefinition CecilMember { get; private set; }

        internal C.ModuleDefinition Module { get { return CecilMember.DeclaringType.Module; } }

        public List<ICustomAttribute> Attributes
        {
            get
            {
                if (attributes == null)
                {
                    attributes = CecilMember.CustomAttributes.Select(a => (ICustomAttribute)new CustomAttribute(Host, a)).ToList();
                    Host.RegisterAttributeOwner(this);
                }
                return attributes;
            }
            set
            {
                if (attributes == null)
                {
                    Host.RegisterAttributeOwner(this);
                }
                attributes = value;
            }
        }

        IEnumerable<ICustomAttribute> IReference.Attributes { get { return Attributes; } }

        public IName Name { get { return Host.NameTable.GetNameFor(CecilMember.Name); } }

        public ITypeDefinition ContainingTypeDefinition { get { return Host.DefinitionOf(CecilMember.DeclaringType); } }

        public ITypeDefinition Container { get { return ContainingTypeDefinition; } }

        public ITypeReference ContainingType { get { return ContainingTypeDefinition; } }

        /// <summary>Where the member is: for a method, its first source line.</summary>
        public IEnumerable<ILocation> Locations
        {
            get
            {
                var method = CecilMember as C.MethodDefinition;
                if (method == null || !method.HasBody)
                {
                    return Enumerable.Empty<ILocation>();
                }
                return method.DebugInformation.SequencePoints.Where(p => !p.IsHidden).Take(1)
                    .Select(p => (ILocation)new PrimarySourceLocation(p.Document, p.StartLine, p.StartColumn, p.EndLine, p.EndColumn)).ToList();
            }
        }

        internal void SyncAttributes()
        {
            if (attributes != null)
            {
                CustomAttribute.Sync(attributes, CecilMember.CustomAttributes, Module);
            }
        }

        public override string ToString()
        {
            return MemberHelper.GetMemberSignature(this, NameFormattingOptions.None);
        }
    }

    /// <summary>A method referenced from metadata.</summary>
    public class MethodReference : IMethodReference
    {
        internal MethodReference(MetadataHostBase host, C.MethodReference cecil)
        {
            Host = host;
            Cecil = cecil;
        }

        internal MetadataHostBase Host { get; private set; }

        internal C.MethodReference Cecil { get; private set; }

        public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }

        public ITypeReference ContainingType { get { return Host.TypeOf(Cecil.DeclaringType); } }

        public IName Name { get { return Host.NameTable.GetNameFor(Cecil.Name); } }

        public virtual IMethodDefinition ResolvedMethod
        {
            get
            {
                try
                {
                    var d = Cecil.Resolve();
                    return d == null ? null : (IMethodDefinition)Host.MethodOf(d);
                }
                catch (C.AssemblyResolutionException)
                {
                    return null;
                }
            }
        }

        public uint InternedKey { get { return Host.KeyOf("M:" + Cecil.FullName); } }

        public ushort ParameterCount { get { return (ushort)Cecil.Parameters.Count; } }

        public IEnumerable<IParameterTypeInformation> Parameters
        {
            get { return Cecil.Parameters.Select(p => (IParameterTypeInformation)Host.ParameterOf(p)).ToList(); }
        }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.ReturnType); } }

        public bool IsStatic { get { return !Cecil.HasThis; } }

        public override string ToString()
        {
            return Cecil.FullName;
        }
    }

    public sealed class MethodDefinition : TypeDefinitionMember, IMethodDefinition
    {
        private IMethodBody body;

        internal MethodDefinition(MetadataHostBase host, C.MethodDefinition cecil) : base(host, cecil)
        {
            Cecil = cecil;
        }

        internal C.MethodDefinition Cecil { get; private set; }

        public IMethodDefinition ResolvedMethod { get { return this; } }

        public uint InternedKey { get { return Host.KeyOf("M:" + Cecil.FullName); } }

        public ushort ParameterCount { get { return (ushort)Cecil.Parameters.Count; } }

        public IEnumerable<IParameterDefinition> Parameters
        {
            get { return Cecil.Parameters.Select(p => (IParameterDefinition)Host.ParameterOf(p)).ToList(); }
        }

        IEnumerable<IParameterTypeInformation> ISignature.Parameters { get { return Parameters.Cast<IParameterTypeInformation>(); } }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.ReturnType); } }

        public bool IsStatic { get { return Cecil.IsStatic; } }

        public bool IsAbstract { get { return Cecil.IsAbstract; } }

        public bool IsVirtual { get { return Cecil.IsVirtual; } }

        public bool IsConstructor { get { return Cecil.Name == ".ctor"; } }

        public bool IsStaticConstructor { get { return Cecil.Name == ".cctor"; } }

        /// <summary>
        /// The body as operations read from the Cecil body; a body built by an ILGenerator that is
        /// set here replaces the method's IL.
        /// </summary>
        public IMethodBody Body
        {
            get
            {
                if (body == null && Cecil.HasBody)
                {
                    body = new MethodBody(Host, this);
                }
                return body;
            }
            set
            {
                var generated = value as ILGeneratorMethodBody;
                if (generated != null)
                {
                    generated.WriteTo(Cecil);
                }
                body = value;
            }
        }
    }

    public sealed class ParameterDefinition : IParameterDefinition
    {
        private readonly MetadataHostBase host;

        internal ParameterDefinition(MetadataHostBase host, C.ParameterDefinition cecil)
        {
            this.host = host;
            Cecil = cecil;
        }

        internal C.ParameterDefinition Cecil { get; private set; }

        public IEnumerable<ICustomAttribute> Attributes
        {
            get { return Cecil.CustomAttributes.Select(a => (ICustomAttribute)new CustomAttribute(host, a)); }
        }

        public IName Name { get { return host.NameTable.GetNameFor(Cecil.Name); } }

        public ushort Index { get { return (ushort)Cecil.Index; } }

        public bool IsOut { get { return Cecil.IsOut; } }

        public bool IsByReference { get { return Cecil.ParameterType.IsByReference; } }

        public bool IsModified { get { return Cecil.ParameterType.IsRequiredModifier || Cecil.ParameterType.IsOptionalModifier; } }

        /// <summary>The parameter's type; for a by-reference parameter, the type it refers to.</summary>
        public ITypeReference Type
        {
            get
            {
                var type = Cecil.ParameterType;
                var byReference = type as C.ByReferenceType;
                return host.TypeOf(byReference != null ? byReference.ElementType : type);
            }
        }
    }

    public class FieldReference : IFieldReference
    {
        internal FieldReference(MetadataHostBase host, C.FieldReference cecil)
        {
            Host = host;
            Cecil = cecil;
        }

        internal MetadataHostBase Host { get; private set; }

        internal C.FieldReference Cecil { get; private set; }

        public IEnumerable<ICustomAttribute> Attributes { get { return Enumerable.Empty<ICustomAttribute>(); } }

        public ITypeReference ContainingType { get { return Host.TypeOf(Cecil.DeclaringType); } }

        public IName Name { get { return Host.NameTable.GetNameFor(Cecil.Name); } }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.FieldType); } }

        public IFieldDefinition ResolvedField
        {
            get
            {
                try
                {
                    var d = Cecil.Resolve();
                    return d == null ? null : (IFieldDefinition)Host.FieldOf(d);
                }
                catch (C.AssemblyResolutionException)
                {
                    return null;
                }
            }
        }
    }

    public sealed class FieldDefinition : TypeDefinitionMember, IFieldDefinition
    {
        internal FieldDefinition(MetadataHostBase host, C.FieldDefinition cecil) : base(host, cecil)
        {
            Cecil = cecil;
        }

        internal C.FieldDefinition Cecil { get; private set; }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.FieldType); } }

        public IFieldDefinition ResolvedField { get { return this; } }

        public bool IsStatic { get { return Cecil.IsStatic; } }
    }

    public sealed class PropertyDefinition : TypeDefinitionMember, IPropertyDefinition
    {
        internal PropertyDefinition(MetadataHostBase host, C.PropertyDefinition cecil) : base(host, cecil)
        {
            Cecil = cecil;
        }

        internal C.PropertyDefinition Cecil { get; private set; }

        public IMethodReference Getter { get { return Host.MethodOf(Cecil.GetMethod); } }

        public IMethodReference Setter { get { return Host.MethodOf(Cecil.SetMethod); } }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.PropertyType); } }

        public IEnumerable<IParameterDefinition> Parameters
        {
            get { return Cecil.Parameters.Select(p => (IParameterDefinition)Host.ParameterOf(p)).ToList(); }
        }
    }

    public sealed class EventDefinition : TypeDefinitionMember, IEventDefinition
    {
        internal EventDefinition(MetadataHostBase host, C.EventDefinition cecil) : base(host, cecil)
        {
            Cecil = cecil;
        }

        internal C.EventDefinition Cecil { get; private set; }

        public IMethodReference Adder { get { return Host.MethodOf(Cecil.AddMethod); } }

        public IMethodReference Remover { get { return Host.MethodOf(Cecil.RemoveMethod); } }

        public ITypeReference Type { get { return Host.TypeOf(Cecil.EventType); } }
    }

    /// <summary>A custom attribute: read from Cecil, or new (then written on save).</summary>
    public sealed class CustomAttribute : ICustomAttribute
    {
        private readonly C.CustomAttribute source;

        public CustomAttribute()
        {
            Arguments = new List<IMetadataExpression>();
            NamedArguments = new List<IMetadataNamedArgument>();
        }

        internal CustomAttribute(MetadataHostBase host, C.CustomAttribute source)
        {
            this.source = source;
            Constructor = host.MethodOf(source.Constructor);
            Arguments = source.ConstructorArguments.Select(a => MetadataConstant.FromCecil(host, a)).ToList();
            NamedArguments = source.Fields.Select(f => (IMetadataNamedArgument)new MetadataNamedArgument(host, f, true))
                .Concat(source.Properties.Select(p => (IMetadataNamedArgument)new MetadataNamedArgument(host, p, false))).ToList();
        }

        public IMethodReference Constructor { get; set; }

        public List<IMetadataExpression> Arguments { get; set; }

        public List<IMetadataNamedArgument> NamedArguments { get; set; }

        public ITypeReference Type { get { return Constructor.ContainingType; } }

        IEnumerable<IMetadataExpression> ICustomAttribute.Arguments { get { return Arguments; } }

        IEnumerable<IMetadataNamedArgument> ICustomAttribute.NamedArguments { get { return NamedArguments; } }

        /// <summary>Adds to the Cecil collection the attributes of the list that are new.</summary>
        internal static void Sync(List<ICustomAttribute> list, IList<C.CustomAttribute> target, C.ModuleDefinition module)
        {
            foreach (var attribute in list.OfType<CustomAttribute>().Where(a => a.source == null || !target.Contains(a.source)))
            {
                var created = new C.CustomAttribute(module.ImportReference(Cil.CecilOf(attribute.Constructor)));
                foreach (var argument in attribute.Arguments ?? new List<IMetadataExpression>())
                {
                    var constant = (IMetadataConstant)argument;
                    created.ConstructorArguments.Add(new C.CustomAttributeArgument(module.ImportReference(Cil.CecilOf(constant.Type)), constant.Value));
                }
                target.Add(created);
            }
        }
    }

    public class MetadataConstant : IMetadataConstant
    {
        public ITypeReference Type { get; set; }

        public object Value { get; set; }

        internal static IMetadataExpression FromCecil(MetadataHostBase host, C.CustomAttributeArgument argument)
        {
            var elements = argument.Value as C.CustomAttributeArgument[];
            if (elements != null)
            {
                var arrayType = argument.Type as C.ArrayType;
                return new MetadataCreateArray
                {
                    Type = host.TypeOf(argument.Type),
                    ElementType = arrayType == null ? null : host.TypeOf(arrayType.ElementType),
                    Initializers = elements.Select(e => FromCecil(host, e)).ToList()
                };
            }
            if (argument.Value is C.CustomAttributeArgument)
            {
                return FromCecil(host, (C.CustomAttributeArgument)argument.Value);
            }
            var typeValue = argument.Value as C.TypeReference;
            if (typeValue != null)
            {
                return new MetadataTypeOf { Type = host.TypeOf(argument.Type), TypeToGet = host.TypeOf(typeValue) };
            }
            return new MetadataConstant { Type = host.TypeOf(argument.Type), Value = argument.Value };
        }
    }

    public sealed class MetadataCreateArray : IMetadataCreateArray
    {
        public ITypeReference Type { get; set; }

        public ITypeReference ElementType { get; set; }

        public List<IMetadataExpression> Initializers { get; set; }

        IEnumerable<IMetadataExpression> IMetadataCreateArray.Initializers { get { return Initializers; } }
    }

    public sealed class MetadataTypeOf : IMetadataTypeOf
    {
        public ITypeReference Type { get; set; }

        public ITypeReference TypeToGet { get; set; }
    }

    public sealed class MetadataNamedArgument : IMetadataNamedArgument
    {
        internal MetadataNamedArgument(MetadataHostBase host, C.CustomAttributeNamedArgument argument, bool isField)
        {
            ArgumentName = host.NameTable.GetNameFor(argument.Name);
            ArgumentValue = MetadataConstant.FromCecil(host, argument.Argument);
            Type = ArgumentValue.Type;
            IsField = isField;
        }

        public IName ArgumentName { get; private set; }

        public IMetadataExpression ArgumentValue { get; private set; }

        public ITypeReference Type { get; private set; }

        public bool IsField { get; private set; }
    }
}

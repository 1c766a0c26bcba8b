// Replacement for Microsoft.Cci written for this project over Mono.Cecil: the metadata interfaces
// that the tasks use, with only the members they call.
using System;
using System.Collections.Generic;

namespace Microsoft.Cci
{
    public interface IName
    {
        int UniqueKey { get; }
        string Value { get; }
    }

    public interface INameTable
    {
        IName GetNameFor(string name);
    }

    public interface IInternFactory
    {
    }

    public interface IReference
    {
        IEnumerable<ICustomAttribute> Attributes { get; }
    }

    public interface IDefinition : IReference
    {
    }

    public interface IUnitReference : IReference
    {
        IName Name { get; }
        IUnit ResolvedUnit { get; }
    }

    public interface IUnit : IUnitReference, IDefinition
    {
        string Location { get; }
    }

    public interface IAssemblyReference : IUnitReference
    {
        Version Version { get; }
        string Culture { get; }
        IEnumerable<byte> PublicKeyToken { get; }
    }

    public interface IModule : IUnit
    {
        IEnumerable<INamedTypeDefinition> GetAllTypes();
    }

    public interface IAssembly : IModule, IAssemblyReference
    {
        IEnumerable<ICustomAttribute> AssemblyAttributes { get; }
        IEnumerable<IUnitReference> UnitReferences { get; }
    }

    public interface IUnitNamespaceReference : IReference
    {
        IUnitReference Unit { get; }
        string Name { get; }
    }

    public interface ITypeReference : IReference
    {
        ITypeDefinition ResolvedType { get; }
        bool IsValueType { get; }
        bool IsEnum { get; }
        uint InternedKey { get; }
        PrimitiveTypeCode TypeCode { get; }
    }

    public interface ITypeDefinition : ITypeReference, IDefinition
    {
        IEnumerable<ITypeReference> BaseClasses { get; }
        IEnumerable<ITypeReference> Interfaces { get; }
        IEnumerable<ITypeDefinitionMember> Members { get; }
        IEnumerable<IMethodDefinition> Methods { get; }
        IEnumerable<IPropertyDefinition> Properties { get; }
        IEnumerable<IEventDefinition> Events { get; }
        IEnumerable<IFieldDefinition> Fields { get; }
        bool IsInterface { get; }
        bool IsClass { get; }
        bool IsAbstract { get; }
        bool IsSealed { get; }
        bool IsReferenceType { get; }
        bool IsGeneric { get; }
        ushort GenericParameterCount { get; }
        IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase);
    }

    public interface INamedTypeReference : ITypeReference
    {
        IName Name { get; }
    }

    public interface INamedTypeDefinition : ITypeDefinition, INamedTypeReference
    {
    }

    public interface INamespaceTypeReference : INamedTypeReference
    {
        IUnitNamespaceReference ContainingUnitNamespace { get; }
        new INamespaceTypeDefinition ResolvedType { get; }
    }

    public interface INamespaceTypeDefinition : INamedTypeDefinition, INamespaceTypeReference
    {
    }

    public interface IArrayType : ITypeDefinition
    {
        ITypeReference ElementType { get; }
    }

    public interface IManagedPointerTypeReference : ITypeReference
    {
        ITypeReference TargetType { get; }
    }

    public interface IGenericParameter : ITypeDefinition
    {
    }

    public interface ITypeMemberReference : IReference
    {
        ITypeReference ContainingType { get; }
        IName Name { get; }
    }

    public interface ITypeDefinitionMember : ITypeMemberReference, IDefinition
    {
        ITypeDefinition ContainingTypeDefinition { get; }
        ITypeDefinition Container { get; }
    }

    public interface IParameterTypeInformation
    {
        ITypeReference Type { get; }
        bool IsByReference { get; }
        bool IsModified { get; }
    }

    public interface ISignature
    {
        IEnumerable<IParameterTypeInformation> Parameters { get; }
        ITypeReference Type { get; }
        bool IsStatic { get; }
    }

    public interface IMethodReference : ITypeMemberReference, ISignature
    {
        IMethodDefinition ResolvedMethod { get; }
        uint InternedKey { get; }
        ushort ParameterCount { get; }
    }

    public interface IMethodDefinition : ITypeDefinitionMember, IMethodReference
    {
        new IEnumerable<IParameterDefinition> Parameters { get; }
        IMethodBody Body { get; }
        bool IsAbstract { get; }
        new bool IsStatic { get; }
        bool IsVirtual { get; }
        bool IsConstructor { get; }
        bool IsStaticConstructor { get; }
    }

    public interface IParameterDefinition : IDefinition, IParameterTypeInformation
    {
        IName Name { get; }
        ushort Index { get; }
        bool IsOut { get; }
    }

    public interface IFieldReference : ITypeMemberReference
    {
        ITypeReference Type { get; }
        IFieldDefinition ResolvedField { get; }
    }

    public interface IFieldDefinition : ITypeDefinitionMember, IFieldReference
    {
        bool IsStatic { get; }
    }

    public interface IPropertyDefinition : ITypeDefinitionMember
    {
        IMethodReference Getter { get; }
        IMethodReference Setter { get; }
        ITypeReference Type { get; }
        IEnumerable<IParameterDefinition> Parameters { get; }
    }

    public interface IEventDefinition : ITypeDefinitionMember
    {
        IMethodReference Adder { get; }
        IMethodReference Remover { get; }
        ITypeReference Type { get; }
    }

    public interface ICustomAttribute
    {
        IMethodReference Constructor { get; }
        ITypeReference Type { get; }
        IEnumerable<IMetadataExpression> Arguments { get; }
        IEnumerable<IMetadataNamedArgument> NamedArguments { get; }
    }

    public interface IMetadataExpression
    {
        ITypeReference Type { get; }
    }

    public interface IMetadataConstant : IMetadataExpression
    {
        object Value { get; }
    }

    public interface IMetadataCreateArray : IMetadataExpression
    {
        ITypeReference ElementType { get; }
        IEnumerable<IMetadataExpression> Initializers { get; }
    }

    public interface IMetadataTypeOf : IMetadataExpression
    {
        ITypeReference TypeToGet { get; }
    }

    public interface IMetadataNamedArgument : IMetadataExpression
    {
        IName ArgumentName { get; }
        IMetadataExpression ArgumentValue { get; }
        bool IsField { get; }
    }

    public interface ILocation
    {
    }

    public interface ISourceDocument
    {
        string Location { get; }
    }

    public interface IPrimarySourceLocation : ILocation
    {
        ISourceDocument Document { get; }
        string DocumentPath { get; }
        int StartLine { get; }
        int StartColumn { get; }
        int EndLine { get; }
        int EndColumn { get; }
    }

    public interface ILocalDefinition
    {
        IName Name { get; }
        ITypeReference Type { get; }
        bool IsConstant { get; }
    }

    public interface IOperation
    {
        OperationCode OperationCode { get; }
        uint Offset { get; }
        ILocation Location { get; }
        object Value { get; }
    }

    public enum HandlerKind
    {
        Illegal,
        Catch,
        Filter,
        Finally,
        Fault
    }

    public interface IOperationExceptionInformation
    {
        HandlerKind HandlerKind { get; }
        ITypeReference ExceptionType { get; }
        uint TryStartOffset { get; }
        uint TryEndOffset { get; }
        uint FilterDecisionStartOffset { get; }
        uint HandlerStartOffset { get; }
        uint HandlerEndOffset { get; }
    }

    public interface IMethodBody
    {
        IMethodDefinition MethodDefinition { get; }
        IEnumerable<IOperation> Operations { get; }
        IEnumerable<ILocalDefinition> LocalVariables { get; }
        IEnumerable<IOperationExceptionInformation> OperationExceptionInformation { get; }
        bool LocalsAreZeroed { get; }
        ushort MaxStack { get; }
    }

    public interface ILocalScope
    {
        uint Offset { get; }
        uint Length { get; }
        IMethodDefinition MethodDefinition { get; }
    }

    public interface IUsedNamespace
    {
        IName NamespaceName { get; }
    }

    public interface INamespaceScope
    {
        IEnumerable<IUsedNamespace> UsedNamespaces { get; }
    }

    public interface ILocalScopeProvider
    {
    }

    public interface ISourceLocationProvider
    {
    }

    public interface IMetadataHost
    {
        INameTable NameTable { get; }
        IInternFactory InternFactory { get; }
        IPlatformType PlatformType { get; }
        AssemblyIdentity CoreAssemblySymbolicIdentity { get; }
        IUnit LoadUnitFrom(string location);
        IAssembly LoadAssembly(AssemblyIdentity assemblyIdentity);
    }

    public interface IPlatformType
    {
        INamespaceTypeReference SystemObject { get; }
        INamespaceTypeReference SystemString { get; }
    }

    public enum PrimitiveTypeCode
    {
        NotPrimitive,
        Boolean,
        Char,
        Int8,
        Int16,
        Int32,
        Int64,
        UInt8,
        UInt16,
        UInt32,
        UInt64,
        Float32,
        Float64,
        IntPtr,
        UIntPtr,
        String,
        Void,
        Pointer,
        Reference,
        Invalid
    }

    [Flags]
    public enum NameFormattingOptions
    {
        None = 0,
        SmartTypeName = 1,
        UseReflectionStyleForNestedTypeNames = 2,
    }

    /// <summary>Names an assembly, and where it is read from.</summary>
    public sealed class AssemblyIdentity
    {
        public AssemblyIdentity(string name, string location)
        {
            Name = name;
            Location = location;
        }

        public AssemblyIdentity(AssemblyIdentity template, string location)
            : this(template == null ? null : template.Name, location)
        {
        }

        public string Name { get; private set; }

        public string Location { get; private set; }
    }
}

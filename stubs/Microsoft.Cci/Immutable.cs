// Replacement for Microsoft.Cci written for this project over Mono.Cecil: platform types from the
// core library, and array and managed pointer types made from element types.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci.MutableCodeModel;
using C = Mono.Cecil;

namespace Microsoft.Cci.Immutable
{
    /// <summary>The core library's types, found in the host's core assembly.</summary>
    public class PlatformType : IPlatformType
    {
        private readonly MetadataHostBase host;

        public PlatformType(IMetadataHost host)
        {
            this.host = (MetadataHostBase)host;
        }

        public IAssemblyReference CoreAssemblyRef { get { return host.CoreAssembly; } }

        public INamespaceTypeReference SystemObject { get { return Core("System", "Object"); } }
        public INamespaceTypeReference SystemString { get { return Core("System", "String"); } }
        public INamespaceTypeReference SystemBoolean { get { return Core("System", "Boolean"); } }
        public INamespaceTypeReference SystemType { get { return Core("System", "Type"); } }
        public INamespaceTypeReference SystemEnum { get { return Core("System", "Enum"); } }
        public INamespaceTypeReference SystemArray { get { return Core("System", "Array"); } }
        public INamespaceTypeReference SystemChar { get { return Core("System", "Char"); } }
        public INamespaceTypeReference SystemDecimal { get { return Core("System", "Decimal"); } }
        public INamespaceTypeReference SystemDateTime { get { return Core("System", "DateTime"); } }
        public INamespaceTypeReference SystemVoid { get { return Core("System", "Void"); } }
        public INamespaceTypeReference SystemFloat32 { get { return Core("System", "Single"); } }
        public INamespaceTypeReference SystemFloat64 { get { return Core("System", "Double"); } }
        public INamespaceTypeReference SystemInt8 { get { return Core("System", "SByte"); } }
        public INamespaceTypeReference SystemInt16 { get { return Core("System", "Int16"); } }
        public INamespaceTypeReference SystemInt32 { get { return Core("System", "Int32"); } }
        public INamespaceTypeReference SystemInt64 { get { return Core("System", "Int64"); } }
        public INamespaceTypeReference SystemUInt8 { get { return Core("System", "Byte"); } }
        public INamespaceTypeReference SystemUInt16 { get { return Core("System", "UInt16"); } }
        public INamespaceTypeReference SystemUInt32 { get { return Core("System", "UInt32"); } }
        public INamespaceTypeReference SystemUInt64 { get { return Core("System", "UInt64"); } }

        private INamespaceTypeReference Core(string @namespace, string name)
        {
            return host.FindType(host.CoreAssembly, @namespace, name);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assemblyReference, params string[] names)
        {
            return CreateReference(assemblyReference, false, 0, PrimitiveTypeCode.NotPrimitive, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assemblyReference, bool isValueType, params string[] names)
        {
            return CreateReference(assemblyReference, isValueType, 0, PrimitiveTypeCode.NotPrimitive, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assemblyReference, PrimitiveTypeCode typeCode, params string[] names)
        {
            return CreateReference(assemblyReference, false, 0, typeCode, names);
        }

        protected INamespaceTypeReference CreateReference(IAssemblyReference assemblyReference, ushort genericParameterCount, params string[] names)
        {
            return CreateReference(assemblyReference, false, genericParameterCount, PrimitiveTypeCode.NotPrimitive, names);
        }

        /// <summary>
        /// The type named by the namespace parts and the type name (the last part), with its arity,
        /// looked up in the given assembly.
        /// </summary>
        protected INamespaceTypeReference CreateReference(IAssemblyReference assemblyReference, bool isValueType, ushort genericParameterCount,
            PrimitiveTypeCode typeCode, params string[] names)
        {
            var name = names[names.Length - 1] + (genericParameterCount > 0 ? "`" + genericParameterCount : string.Empty);
            var @namespace = string.Join(".", names.Take(names.Length - 1));
            return host.FindType(assemblyReference as Assembly, @namespace, name);
        }
    }

    /// <summary>A one-dimensional, zero-based array type.</summary>
    public sealed class Vector : TypeBase, IArrayType
    {
        internal Vector(MetadataHostBase host, C.ArrayType cecil) : base(host, cecil)
        {
        }

        public ITypeReference ElementType { get { return Host.TypeOf(((C.ArrayType)Cecil).ElementType); } }

        public override ITypeDefinition ResolvedType { get { return this; } }

        internal override C.TypeDefinition CecilDefinition { get { return null; } }

        public static IArrayType GetVector(ITypeReference elementType, IInternFactory internFactory)
        {
            var element = (TypeBase)elementType;
            return (IArrayType)element.Host.TypeOf(new C.ArrayType(element.Cecil));
        }
    }

    /// <summary>A managed pointer (by-reference) type.</summary>
    public sealed class ManagedPointerType : TypeBase, IManagedPointerTypeReference
    {
        internal ManagedPointerType(MetadataHostBase host, C.ByReferenceType cecil) : base(host, cecil)
        {
        }

        public ITypeReference TargetType { get { return Host.TypeOf(((C.ByReferenceType)Cecil).ElementType); } }

        public override ITypeDefinition ResolvedType { get { return this; } }

        internal override C.TypeDefinition CecilDefinition { get { return null; } }

        public static ManagedPointerType GetManagedPointerType(ITypeReference targetType, IInternFactory internFactory)
        {
            var target = (TypeBase)targetType;
            return (ManagedPointerType)target.Host.TypeOf(new C.ByReferenceType(target.Cecil));
        }
    }
}

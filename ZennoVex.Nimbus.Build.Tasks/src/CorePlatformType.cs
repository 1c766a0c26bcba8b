/*
 * Subclass of the CCI PlatformType that builds type references into the host's core assembly,
 * exposing each CreateReference overload of the base class as a public method. GetType,
 * GetTypeByName and ResolveTypeReference all forward to GetTypeReference, so they give the same
 * reference for the same names.
 */
using Microsoft.Cci;
using Microsoft.Cci.Immutable;

internal sealed class CorePlatformType : PlatformType
{
    public CorePlatformType(IMetadataHost host) : base(host)
    {
    }

    public INamespaceTypeReference GetTypeReference(params string[] names)
    {
        return CreateReference(CoreAssemblyRef, names);
    }

    public INamespaceTypeReference GetTypeReferenceWithFlag(bool isValueType, params string[] names)
    {
        return CreateReference(CoreAssemblyRef, isValueType, names);
    }

    public INamespaceTypeReference GetPrimitiveTypeReference(PrimitiveTypeCode typeCode, params string[] names)
    {
        return CreateReference(CoreAssemblyRef, typeCode, names);
    }

    /// <summary>
    /// numberOfGenericParameters sets the arity of the referenced generic type.
    /// </summary>
    public INamespaceTypeReference GetTypeReferenceByArity(ushort numberOfGenericParameters, params string[] names)
    {
        return CreateReference(CoreAssemblyRef, numberOfGenericParameters, names);
    }

    /// <summary>
    /// Sets every property of the reference explicitly: the value-type flag, the generic arity and
    /// the primitive type code, then the names.
    /// </summary>
    public INamespaceTypeReference GetFullTypeReference(bool isValueType, ushort numberOfGenericParameters, PrimitiveTypeCode typeCode, params string[] names)
    {
        return CreateReference(CoreAssemblyRef, isValueType, numberOfGenericParameters, typeCode, names);
    }

    /// <summary>The core-library type named by the namespace parts and the type name.</summary>
    public INamespaceTypeReference GetType(params string[] names)
    {
        return GetTypeReference(names);
    }

    public INamespaceTypeReference GetTypeByName(string[] names)
    {
        return GetTypeReference(names);
    }

    public INamespaceTypeReference ResolveTypeReference(string[] names)
    {
        return GetTypeReference(names);
    }
}

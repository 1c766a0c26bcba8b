using Microsoft.Cci;

/// <summary>
/// A type named by an attribute's typeof argument, as the property getter rewriter reads it.
/// </summary>
internal sealed class PropertyAccessorInfo
{
    internal PropertyAccessorInfo(ITypeReference type)
    {
        Type = type;
    }

    /// <summary>The named type.</summary>
    internal ITypeReference Type { get; private set; }
}

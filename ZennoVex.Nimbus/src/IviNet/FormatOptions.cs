namespace ZennoVex.Nimbus.IviNet
{
    using System;

    /// <summary>
    /// Says which parts a C# name or signature of a .NET type or member is written with
    /// (<see cref="IviNetType.GetCSharpName(FormatOptions)"/>, <see cref="IviNetTypeMember.GetCSharpSignature(FormatOptions)"/>).
    /// </summary>
    [Flags]
    public enum FormatOptions
    {
        /// <summary>Only the plain name.</summary>
        None = 0,

        /// <summary>Type names are qualified by their namespace.</summary>
        Namespaces = 0x1,

        /// <summary>Generic types and methods are written with their type arguments.</summary>
        GenericArguments = 0x2,

        /// <summary>Primitive types are written as C# keywords ("int" rather than "Int32").</summary>
        LanguageKeywords = 0x4,

        /// <summary>A member is qualified by the type that declares it.</summary>
        ParentType = 0x8,

        /// <summary>A member's signature starts with its return (or property) type.</summary>
        ReturnType = 0x10,

        /// <summary>A member's signature lists its parameter types.</summary>
        ParameterTypes = 0x20,

        /// <summary>A member's signature lists its parameter names.</summary>
        ParameterNames = 0x40,

        /// <summary>Properties are written with their accessors.</summary>
        ExpandProperties = 0x80,

        /// <summary>Used by the help builders: the name as C# writes it.</summary>
        AsCSharp = 0x100,

        /// <summary>Used by the help builders: type names are not shortened.</summary>
        UnabbreviateTypes = 0x200,

        /// <summary>Used by the help builders: a nested name.</summary>
        Nested = 0x400,

        /// <summary>Used by the help builders: a name used as a reference.</summary>
        Reference = 0x800,

        /// <summary>Used by the help builders: a parameter.</summary>
        Parameter = 0x1000,

        /// <summary>Used by the help builders: the name.</summary>
        Name = 0x2000,

        /// <summary>The help part's name for <see cref="Namespaces"/>.</summary>
        NamespaceQualified = Namespaces,

        /// <summary>The help part's name for <see cref="GenericArguments"/>.</summary>
        IncludeTypeParameters = GenericArguments,

        /// <summary>The help part's name for <see cref="ParameterNames"/>.</summary>
        IncludeParameters = ParameterNames,

        /// <summary>The help part's name for <see cref="ParameterTypes"/>.</summary>
        IncludeParameterTypes = ParameterTypes,

        /// <summary>Every part of a name or signature.</summary>
        All = Namespaces | GenericArguments | LanguageKeywords | ParentType | ReturnType | ParameterTypes | ParameterNames,
    }
}

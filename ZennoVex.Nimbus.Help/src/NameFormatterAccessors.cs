// The page generators reach the formatters of NameFormatters under these names: the default
// (interface-qualified) names, and the names as C# and Visual Basic code writes them (the plain,
// unqualified form).

/// <summary>The default names of the IVI.NET page generators.</summary>
internal static class IviNetNameFormatter
{
    internal static INimbusReferenceNameFormatter GetDefault()
    {
        return NameFormatters.GetQualifiedFormatter();
    }
}

/// <summary>Names used by the interface and event pages.</summary>
internal static class Cache
{
    internal static INimbusReferenceNameFormatter Instance
    {
        get { return NameFormatters.GetQualifiedFormatter(); }
    }

    internal static INimbusReferenceNameFormatter CSharp
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }

    internal static INimbusReferenceNameFormatter VisualBasic
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }
}

/// <summary>Names used by the class pages.</summary>
internal static class GlobalNimbusObjectModel
{
    internal static INimbusReferenceNameFormatter Instance
    {
        get { return NameFormatters.GetQualifiedFormatter(); }
    }

    internal static INimbusReferenceNameFormatter CSharpRepresentation
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }

    internal static INimbusReferenceNameFormatter VisualBasicRepresentation
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }
}

/// <summary>Names used by the structure pages.</summary>
internal static class Qualifier
{
    internal static INimbusReferenceNameFormatter CSharp
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }

    internal static INimbusReferenceNameFormatter VisualBasic
    {
        get { return NameFormatters.GetPlainFormatter(); }
    }

    internal static string GetName(ZennoVex.Nimbus.IviNet.IviNetType type)
    {
        return NameFormatters.GetQualifiedFormatter().GetName(type);
    }

    internal static string GetNamespaceQualifiedName(ZennoVex.Nimbus.IviNet.IviNetType type)
    {
        return NameFormatters.GetQualifiedFormatter().GetNamespaceQualifiedName(type);
    }
}

/// <summary>Names used by the property pages.</summary>
internal static class NameServices
{
    internal static INimbusReferenceNameFormatter Default()
    {
        return NameFormatters.GetQualifiedFormatter();
    }

    internal static INimbusReferenceNameFormatter CSharp()
    {
        return NameFormatters.GetPlainFormatter();
    }

    internal static INimbusReferenceNameFormatter VisualBasic()
    {
        return NameFormatters.GetPlainFormatter();
    }
}

/// <summary>Names used by the namespace (assembly) pages.</summary>
internal static class ModelUtilities
{
    internal static INimbusReferenceNameFormatter Instance
    {
        get { return NameFormatters.GetQualifiedFormatter(); }
    }
}

namespace ZennoVex.Nimbus.Help
{
    /// <summary>Names used by the constructor and delegate pages.</summary>
    internal static class Environment
    {
        internal static INimbusReferenceNameFormatter GetNimbusCSharp()
        {
            return NameFormatters.GetQualifiedFormatter();
        }

        internal static INimbusReferenceNameFormatter GetNimbusVisualBasic()
        {
            return NameFormatters.GetPlainFormatter();
        }

        internal static INimbusReferenceNameFormatter GetCSharp()
        {
            return NameFormatters.GetPlainFormatter();
        }
    }

    /// <summary>Type names in the syntax sections of the method and property pages.</summary>
    internal static class LanguageNames
    {
        internal static INimbusReferenceNameFormatter GetCSharp()
        {
            return NameFormatters.GetPlainFormatter();
        }

        internal static INimbusReferenceNameFormatter GetVisualBasic()
        {
            return NameFormatters.GetPlainFormatter();
        }
    }
}

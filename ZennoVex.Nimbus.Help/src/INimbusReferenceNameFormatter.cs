using ZennoVex.Nimbus.IviNet;

/// <summary>
///   Gives the names under which IVI.NET types and members appear in the help: the formatters of
///   <see cref="NameFormatters" /> implement it.
/// </summary>
internal interface INimbusReferenceNameFormatter
{
    string GetName(IviNetType type);

    string GetNamespaceQualifiedName(IviNetType type);

    string GetName(IviNetEvent evt);

    string GetName(IviNetProperty prop);

    string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes);
}

using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
  /// <summary>
  /// Builds file and topic names for IVI.NET help pages from entity IDs, so a given entity always
  /// maps to the same name.
  /// </summary>
  internal class IviNetHelpFileNames
  {
    private static string GetIdString(IviNetEntity o)
    {
      // Format "B" gives the GUID in braces with hyphens; hyphens become underscores and hex
      // letters are upper-cased, for example {0A1B...-...} becomes {0A1B..._...}.
      return (o.Id.ToString("B").Replace('-', '_')).ToUpper();
    }

    internal static string FileCommon() { return "IV_FILECOMMON"; }
    internal static string HtmlFileCommon() { return string.Format("{0}.HTM", FileCommon()); }
    internal static string AlternateFileCommon() { return "IV_FILECOMMON_ALT"; }
    internal static string HtmlAlternateFileCommon() { return string.Format("{0}.HTM", AlternateFileCommon()); }
    /// <summary>
    /// Already ends in .HTM, so HtmlFileCommon(IviNetAssembly) appends a second extension,
    /// producing "{ID}.HTM.HTM".
    /// </summary>
    internal static string FileCommon(IviNetAssembly o) { return string.Format("{0}.HTM", GetIdString(o)); }
    /// <summary>
    /// The prefixes below keep the several assembly-level pages, all built from the same ID, under
    /// distinct names.
    /// </summary>
    internal static string Type(IviNetAssembly o) { return string.Format("T_{0}", GetIdString(o)); }
    internal static string IdDelegate(IviNetAssembly o) { return string.Format("D_NS_{0}", GetIdString(o)); }
    internal static string NsConst(IviNetAssembly o) { return string.Format("CONS_{0}", GetIdString(o)); }
    internal static string Interfaces(IviNetAssembly o) { return string.Format("I_{0}", GetIdString(o)); }
    internal static string IdEnum(IviNetAssembly o) { return string.Format("EN_NS_{0}", GetIdString(o)); }
    internal static string IdStruct(IviNetAssembly o) { return string.Format("S_NS_{0}", GetIdString(o)); }

    internal static string HtmlFile(IviNetAssembly o) { return string.Format("{0}.HTM", Type(o)); }
    internal static string HtmlFileCommon(IviNetAssembly o) { return string.Format("{0}.HTM", FileCommon(o)); }
    internal static string HtmlFileInterfaces(IviNetAssembly o) { return string.Format("{0}.HTM", Interfaces(o)); }
    internal static string HtmlFileDelegates(IviNetAssembly o) { return string.Format("{0}.HTM", IdDelegate(o)); }
    internal static string HtmlFileNsConst(IviNetAssembly o) { return string.Format("{0}.HTM", NsConst(o)); }
    internal static string HtmlFileEnums(IviNetAssembly o) { return string.Format("{0}.HTM", IdEnum(o)); }
    internal static string HtmlFileStructs(IviNetAssembly o) { return string.Format("{0}.HTM", IdStruct(o)); }

    /// <summary>
    /// Type IDs take a suffix (_P, _E, _NE, _NF, _NO, _M) so that the pages of one type do not
    /// collide with each other.
    /// </summary>
    internal static string Property(IviNetType o) { return GetIdString(o) + "_P"; }
    /// <summary>
    /// Method names use the parent type's ID, so overloads of the same name share a single topic
    /// file.
    /// </summary>
    internal static string Method(IviNetMethod o)
    {
      string suffix;

      // Constructors share one "CO" name per type; generic methods add their type-argument count,
      // so Foo and Foo<T> get different names.
      if (o.IsConstructor)
        suffix = "CO";
      else if (o.IsGenericMethod)
        suffix = string.Format("{0}_{1}_GM", o.Name, o.GenericArguments.Count);
      else
        suffix = o.Name;

      return string.Format("{0}_{1}", GetIdString(o.ParentType), suffix);
    }
    internal static string Event(IviNetTypeMemberContainer o) { return string.Format("{0}_E", GetIdString(o)); }
    internal static string Enums(IviNetTypeMemberContainer o) { return string.Format("{0}_NE", GetIdString(o)); }
    internal static string Fields(IviNetTypeMemberContainer o) { return string.Format("{0}_NF", GetIdString(o)); }
    internal static string Operators(IviNetTypeMemberImplementer o) { return string.Format("{0}_NO", GetIdString(o)); }

    internal static string HtmlFile(IviNetType o) { return string.Format("{0}.HTM", Property(o)); }
    internal static string HtmlFile(IviNetMethod o) { return string.Format("{0}.HTM", Method(o)); }
    /// <summary>
    /// This overload is named for the type member container but produces the enumerations page
    /// (_NE).
    /// </summary>
    internal static string HtmlFile(IviNetTypeMemberContainer o) { return string.Format("{0}.HTM", Enums(o)); }
    internal static string HtmlFile_Events(IviNetTypeMemberContainer o) { return string.Format("{0}.HTM", Event(o)); }
    internal static string HtmlFile_Fields(IviNetTypeMemberContainer o) { return string.Format("{0}.HTM", Fields(o)); }
    internal static string HtmlFile_Operators(IviNetTypeMemberImplementer o) { return string.Format("{0}.HTM", Operators(o)); }

    internal static string Type(IviNetTypeMember o) { return GetIdString(o) + "_M"; }
    internal static string HtmlFile(IviNetTypeMember o) { return string.Format("{0}.HTM", Type(o)); }
  }
}

/*
 * Builds the file names and topic IDs for generated IVI.NET help pages. Most names start from an
 * entity's Id as formatted by GetIdString, then add a prefix or suffix for the kind of page, such
 * as T_ for an assembly's type list or _P for a type's properties. The HtmlFile-style methods
 * append ".HTM" to those IDs. Every member is static and keeps no state, so the methods can be
 * called in any order.
 */
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
  internal class IviNetHelpFileNames
  {
    /// <summary>
    /// Formats the Id with the "B" specifier, replaces every hyphen with an underscore and
    /// upper-cases the whole string, so the resulting ID has no hyphens and no lower-case letters.
    /// </summary>
    private static string GetIdString(IviNetEntity entity)
    {
      return (entity.Id.ToString("B").Replace('-', '_')).ToUpper();
    }

    /// <summary>
    /// Fixed names for the shared common topic and its alternate, which do not depend on any
    /// entity.
    /// </summary>
    internal static string FileCommon() { return "IV_FILECOMMON"; }
    internal static string HtmlFileCommon() { return string.Format("{0}.HTM", FileCommon()); }
    internal static string AlternateFileCommon() { return "IV_FILECOMMON_ALT"; }
    internal static string HtmlAlternateFileCommon() { return string.Format("{0}.HTM", AlternateFileCommon()); }
    /// <summary>
    /// Unlike the other assembly names, this one already ends in ".HTM".
    /// </summary>
    internal static string FileCommon(IviNetAssembly assembly) { return string.Format("{0}.HTM", GetIdString(assembly)); }
    internal static string Type(IviNetAssembly assembly) { return string.Format("T_{0}", GetIdString(assembly)); }
    internal static string IdDelegate(IviNetAssembly assembly) { return string.Format("D_NS_{0}", GetIdString(assembly)); }
    internal static string NsConst(IviNetAssembly assembly) { return string.Format("CONS_{0}", GetIdString(assembly)); }
    internal static string Interfaces(IviNetAssembly assembly) { return string.Format("I_{0}", GetIdString(assembly)); }
    internal static string IdEnum(IviNetAssembly assembly) { return string.Format("EN_NS_{0}", GetIdString(assembly)); }
    internal static string IdStruct(IviNetAssembly assembly) { return string.Format("S_NS_{0}", GetIdString(assembly)); }

    internal static string HtmlFile(IviNetAssembly assembly) { return string.Format("{0}.HTM", Type(assembly)); }
    internal static string HtmlFileCommon(IviNetAssembly assembly) { return string.Format("{0}.HTM", FileCommon(assembly)); }
    internal static string HtmlFileInterfaces(IviNetAssembly assembly) { return string.Format("{0}.HTM", Interfaces(assembly)); }
    internal static string HtmlFileDelegates(IviNetAssembly assembly) { return string.Format("{0}.HTM", IdDelegate(assembly)); }
    internal static string HtmlFileNsConst(IviNetAssembly assembly) { return string.Format("{0}.HTM", NsConst(assembly)); }
    internal static string HtmlFileEnums(IviNetAssembly assembly) { return string.Format("{0}.HTM", IdEnum(assembly)); }
    internal static string HtmlFileStructs(IviNetAssembly assembly) { return string.Format("{0}.HTM", IdStruct(assembly)); }

    internal static string Property(IviNetType type) { return GetIdString(type) + "_P"; }
    internal static string Method(IviNetMethod method)
    {
      string suffix;

      // Constructors all get the suffix CO and non-generic methods get just their name, so
      // overloads with one name share one ID. A generic method also carries its generic argument
      // count, e.g. a generic Read with 2 arguments gives Read_2_GM.
      if (method.IsConstructor)
        suffix = "CO";
      else if (method.IsGenericMethod)
        suffix = string.Format("{0}_{1}_GM", method.Name, method.GenericArguments.Count);
      else
        suffix = method.Name;

      // The ID is the parent type's ID string, an underscore, then the suffix chosen above.
      return string.Format("{0}_{1}", GetIdString(method.ParentType), suffix);
    }
    internal static string Event(IviNetTypeMemberContainer container) { return string.Format("{0}_E", GetIdString(container)); }
    internal static string Enums(IviNetTypeMemberContainer container) { return string.Format("{0}_NE", GetIdString(container)); }
    internal static string Fields(IviNetTypeMemberContainer container) { return string.Format("{0}_NF", GetIdString(container)); }
    internal static string Operators(IviNetTypeMemberImplementer implementer) { return string.Format("{0}_NO", GetIdString(implementer)); }

    /// <summary>
    /// The compiler picks the HtmlFile overload from the argument's declared type, so the
    /// variable's type decides which suffix is used.
    /// </summary>
    internal static string HtmlFile(IviNetType type) { return string.Format("{0}.HTM", Property(type)); }
    internal static string HtmlFile(IviNetMethod method) { return string.Format("{0}.HTM", Method(method)); }
    /// <summary>
    /// Despite its general name, this overload builds the _NE (Enums) page name for a container.
    /// </summary>
    internal static string HtmlFile(IviNetTypeMemberContainer container) { return string.Format("{0}.HTM", Enums(container)); }
    internal static string HtmlFile_Events(IviNetTypeMemberContainer container) { return string.Format("{0}.HTM", Event(container)); }
    internal static string HtmlFile_Fields(IviNetTypeMemberContainer container) { return string.Format("{0}.HTM", Fields(container)); }
    internal static string HtmlFile_Operators(IviNetTypeMemberImplementer implementer) { return string.Format("{0}.HTM", Operators(implementer)); }

    /// <summary>
    /// Members get an _M suffix, whereas Type(assembly) uses a T_ prefix instead.
    /// </summary>
    internal static string Type(IviNetTypeMember member) { return GetIdString(member) + "_M"; }
    internal static string HtmlFile(IviNetTypeMember member) { return string.Format("{0}.HTM", Type(member)); }
  }
}

using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// File names of the IVI.NET help topics, as the generator writes them and as links and the
    /// table of contents name them; each is one of the <see cref="IviNetHelpFileNames"/> names.
    /// </summary>
    public static class Identifiers
    {
        /// <summary>The hierarchy page: the driver's root interfaces.</summary>
        public static string IviNetNamespaceHierarchyNodeFilename
        {
            get { return IviNetHelpFileNames.HtmlFileCommon(); }
        }

        /// <summary>The flat page: the driver's namespaces.</summary>
        public static string IviNetNamespaceFlatNodeFilename
        {
            get { return IviNetHelpFileNames.HtmlAlternateFileCommon(); }
        }

        public static string GetIviNetAssemblyHierarchyNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFile(assembly);
        }

        public static string GetIviNetAssemblyClassesNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileNsConst(assembly);
        }

        public static string GetIviNetAssemblyExceptionsNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileCommon(assembly);
        }

        public static string GetIviNetAssemblyInterfacesNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileInterfaces(assembly);
        }

        public static string GetIviNetAssemblyEnumsNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileEnums(assembly);
        }

        public static string GetIviNetAssemblyStructsNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileStructs(assembly);
        }

        public static string GetIviNetAssemblyDelegatesNodeFilename(IviNetAssembly assembly)
        {
            return IviNetHelpFileNames.HtmlFileDelegates(assembly);
        }

        /// <summary>An assembly's page is its hierarchy node.</summary>
        public static string GetIviNetHtmlFileName(IviNetAssembly assembly)
        {
            return GetIviNetAssemblyHierarchyNodeFilename(assembly);
        }

        public static string GetIviNetHtmlFileName(IviNetType type)
        {
            return IviNetHelpFileNames.HtmlFile(type);
        }

        /// <summary>The page shared by the overloads of a method.</summary>
        public static string GetIviNetHtmlFileName(IviNetMethod method)
        {
            return IviNetHelpFileNames.HtmlFile(method);
        }

        /// <summary>The page of one member (one overload of a method).</summary>
        public static string GetIviNetHtmlFileName(IviNetTypeMember member)
        {
            return IviNetHelpFileNames.HtmlFile(member);
        }

        public static string GetIviNetHtmlFileName(IviNetProperty property)
        {
            return IviNetHelpFileNames.HtmlFile(property);
        }

        public static string GetIviNetHtmlFileName(IviNetEvent evt)
        {
            return IviNetHelpFileNames.HtmlFile(evt);
        }

        public static string GetMethodsNodeFilename(IviNetTypeMemberContainer type)
        {
            return IviNetHelpFileNames.HtmlFile(type);
        }

        public static string GetPropertiesNodeFilename(IviNetTypeMemberContainer type)
        {
            return IviNetHelpFileNames.HtmlFile_Fields(type);
        }

        public static string GetEventsNodeFilename(IviNetTypeMemberContainer type)
        {
            return IviNetHelpFileNames.HtmlFile_Events(type);
        }

        public static string GetConstructorsNodeFilename(IviNetTypeMemberImplementer type)
        {
            return IviNetHelpFileNames.HtmlFile_Operators(type);
        }
    }
}

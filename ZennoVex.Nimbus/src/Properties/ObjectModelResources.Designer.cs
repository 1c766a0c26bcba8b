namespace ZennoVex.Nimbus.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// C# keywords, member names and argument names the .NET object model uses (ObjectModelResources.resx).
    /// </summary>
    internal static class ObjectModelResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZennoVex.Nimbus.Properties.ObjectModelResources", typeof(ObjectModelResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string IEnumerable_GetEnumerator
        {
            get { return ResourceManager.GetString("IEnumerable_GetEnumerator", Culture); }
        }

        internal static string IviC_NameAttrName
        {
            get { return ResourceManager.GetString("IviC_NameAttrName", Culture); }
        }

        internal static string IviNetClass_ClassCSharpDeclKeyword
        {
            get { return ResourceManager.GetString("IviNetClass_ClassCSharpDeclKeyword", Culture); }
        }

        internal static string IviNetDelegate_CSharpDeclKeyword
        {
            get { return ResourceManager.GetString("IviNetDelegate_CSharpDeclKeyword", Culture); }
        }

        internal static string IviNetDelegate_InvokeMethodName
        {
            get { return ResourceManager.GetString("IviNetDelegate_InvokeMethodName", Culture); }
        }

        internal static string IviNetEnum_EnumCSharpDeclKeyword
        {
            get { return ResourceManager.GetString("IviNetEnum_EnumCSharpDeclKeyword", Culture); }
        }

        internal static string IviNetRepCapCollectionNameSuffix
        {
            get { return ResourceManager.GetString("IviNetRepCapCollectionNameSuffix", Culture); }
        }

        internal static string S_Assembly
        {
            get { return ResourceManager.GetString("S_Assembly", Culture); }
        }

        internal static string S_BaseName
        {
            get { return ResourceManager.GetString("S_BaseName", Culture); }
        }

        internal static string S_ClonedTypeCache
        {
            get { return ResourceManager.GetString("S_ClonedTypeCache", Culture); }
        }

        internal static string S_Driver
        {
            get { return ResourceManager.GetString("S_Driver", Culture); }
        }

        internal static string S_Name
        {
            get { return ResourceManager.GetString("S_Name", Culture); }
        }

        internal static string S_RepCap
        {
            get { return ResourceManager.GetString("S_RepCap", Culture); }
        }

        internal static string S_RepCapClass
        {
            get { return ResourceManager.GetString("S_RepCapClass", Culture); }
        }

        internal static string S_RepCapCollIntf
        {
            get { return ResourceManager.GetString("S_RepCapCollIntf", Culture); }
        }

        internal static string S_RepCapIntf
        {
            get { return ResourceManager.GetString("S_RepCapIntf", Culture); }
        }

        internal static string S_ResultSet
        {
            get { return ResourceManager.GetString("S_ResultSet", Culture); }
        }

        internal static string S_Type
        {
            get { return ResourceManager.GetString("S_Type", Culture); }
        }

        internal static string S_VisitedTypes
        {
            get { return ResourceManager.GetString("S_VisitedTypes", Culture); }
        }
    }
}

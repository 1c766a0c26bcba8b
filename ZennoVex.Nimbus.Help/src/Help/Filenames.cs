using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// File names under which the IVI-COM help generator writes its topics and lists them in the
    /// table of contents. Entity pages have the names that links use
    /// (<see cref="IviComDriverTopicNames"/>); list pages are named by their
    /// <see cref="IviComDriverIdElements"/> ids.
    /// </summary>
    public static class Filenames
    {
        private static string File(string id)
        {
            return id + IviComDriverTopicNames.TopicFileExtension;
        }

        public static string GetIviComHierarchyFileName()
        {
            return File(IviComDriverIdElements.GetIviComHelpIdElement());
        }

        public static string GetIviComFlatFileName()
        {
            return File(IviComDriverIdElements.GetIviComOverviewIdElement());
        }

        public static string GetIviComNamespaceFileName(IviComTypeLibrary typeLibrary)
        {
            return IviComDriverTopicNames.GetTopicUrlName(typeLibrary);
        }

        public static string GetIviComClassesNodeFileName(IviComTypeLibrary typeLibrary)
        {
            return File(IviComDriverIdElements.GetComClassesIdElement(typeLibrary));
        }

        public static string GetIviComInterfacesNodeFileName(IviComTypeLibrary typeLibrary)
        {
            return File(IviComDriverIdElements.GetPureVirtualClassesIdElement(typeLibrary));
        }

        public static string GetIviComEnumsNodeFileName(IviComTypeLibrary typeLibrary)
        {
            return File(IviComDriverIdElements.GetEnumsIdElement(typeLibrary));
        }

        public static string GetIviComClassFileName(IviComClass iviComClass)
        {
            return IviComDriverTopicNames.GetTopicUrlName(iviComClass);
        }

        public static string GetIviComInterfaceFileName(IviComInterface iviComInterface)
        {
            return IviComDriverTopicNames.GetTopicUrlName(iviComInterface);
        }

        public static string GetIviComEnumFileName(IviComEnum iviComEnum)
        {
            return IviComDriverTopicNames.GetTopicUrlName(iviComEnum);
        }

        public static string GetIviComMethodsNodeFileName(IviComInterface iviComInterface)
        {
            return File(IviComDriverIdElements.GetInterfaceMethodsIdElement(iviComInterface));
        }

        public static string GetIviComPropertyNodeFileName(IviComInterface iviComInterface)
        {
            return File(IviComDriverIdElements.GetInterfacePropertiesIdElement(iviComInterface));
        }

        public static string GetIviComMethodFileName(IviComMethod method)
        {
            return IviComDriverTopicNames.GetTopicUrlName(method);
        }

        public static string GetIviComPropertyFileName(IviComProperty property)
        {
            return IviComDriverTopicNames.GetTopicUrlName(property);
        }

        public static string GetIviComErrorsWarningsFileName(DriverBase driver)
        {
            return File(IviComDriverIdElements.GetDriverErrorsIdElement(driver));
        }

        public static string GetIviCLibraryFileName(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return IviComDriverTopicNames.GetTopicUrlName(library, kind);
        }

        public static string GetIviCErrorsWarningsFileName(IviCLibrary library)
        {
            return File(IviComDriverIdElements.GetDriverIviCErrorsWarningsIdElement(library));
        }

        public static string GetIviFcFunctionFileName(IviCFunction function)
        {
            return IviComDriverTopicNames.GetTopicUrlName(function);
        }

        public static string GetIviFcAttributeFileName(IviCAttribute attribute)
        {
            return IviComDriverTopicNames.GetTopicUrlName(attribute);
        }

        public static string GetIviCBranchFileName(IviCBranchNode branch)
        {
            return IviComDriverTopicNames.GetTopicUrlName(branch);
        }
    }
}

using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// File names of the IVI-C help topics: each topic is named by the id that
    /// <see cref="IviCDriverIdElements"/> gives its entity, so a link and the page it points at
    /// agree. The GetUrl forms are the names the help generator writes and lists in the table of
    /// contents; they are extension methods because the library's page kinds belong to the help
    /// generators, not to the object model.
    /// </summary>
    public static class IviCDriverTopicNames
    {
        public const string TopicFileExtension = ".htm";

        public static string GetTopicUrlName(IviCFunction function)
        {
            return IviCDriverIdElements.GetFunctionIdElement(function) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCAttribute attribute)
        {
            return IviCDriverIdElements.GetAttributeIdElement(attribute) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCBranchNode branch)
        {
            return IviCDriverIdElements.GetBranchIdElement(branch) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return IviCDriverIdElements.GetLibraryIdElement(library, kind) + TopicFileExtension;
        }

        /// <summary>
        /// The library's errors and warnings page.
        /// </summary>
        public static string GetTopicUrlName(IviCLibrary library)
        {
            return IviCDriverIdElements.GetErrorsWarningsIdElement(library) + TopicFileExtension;
        }

        public static string GetUrl(this IviCFunction function)
        {
            return GetTopicUrlName(function);
        }

        public static string GetUrl(this IviCAttribute attribute)
        {
            return GetTopicUrlName(attribute);
        }

        public static string GetUrl(this IviCBranchNode branch)
        {
            return GetTopicUrlName(branch);
        }

        public static string GetUrl(this IviCLibrary library, IviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return GetTopicUrlName(library, kind);
        }

        public static string GetUrl(this IviCLibrary library)
        {
            return GetTopicUrlName(library);
        }
    }
}

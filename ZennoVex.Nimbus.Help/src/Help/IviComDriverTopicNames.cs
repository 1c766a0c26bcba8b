using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// File names of the IVI-COM help topics that pages link to: each is the id that
    /// <see cref="IviComDriverIdElements"/> gives the entity, so a link and its page agree.
    /// </summary>
    public static class IviComDriverTopicNames
    {
        public const string TopicFileExtension = ".htm";

        public static string GetTopicUrlName(IviComTypeLibrary typeLibrary)
        {
            return IviComDriverIdElements.GetTypeLibraryIdElement(typeLibrary) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviComType type)
        {
            return IviComDriverIdElements.GetClassIdElement(type) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviComMethodAndPropertyBase member)
        {
            return IviComDriverIdElements.GetMethodOrPropertyIdElement(member) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCFunction function)
        {
            return IviComDriverIdElements.GetDriverIviCFunctionIdElement(function) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCAttribute attribute)
        {
            return IviComDriverIdElements.GetDriverIviCAttributeIdElement(attribute) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCBranchNode branch)
        {
            return IviComDriverIdElements.GetDriverIviCBranchIdElement(branch) + TopicFileExtension;
        }

        public static string GetTopicUrlName(IviCLibrary library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind kind)
        {
            return IviComDriverIdElements.GetDriverIviCIdElement(library, kind) + TopicFileExtension;
        }
    }
}

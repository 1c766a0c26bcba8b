using ZennoVex.Nimbus.Help;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// Help helpers over the IVI-C object model.
    /// </summary>
    public static class IviCObjectModelUtilities
    {
        /// <summary>
        /// The link to the help topic of a function or an attribute.
        /// </summary>
        public static string GetIviCFunctionAndAttributeBaseAnchor(IviCFunctionAndAttributeBase node)
        {
            var function = node as IviCFunction;
            return function != null ? IviCDriverTopicNames.GetTopicUrlName(function) : IviCDriverTopicNames.GetTopicUrlName((IviCAttribute)node);
        }
    }
}

/*
 * Base for template-backed content providers: it holds the HTML template, declares how binaries,
 * topic pages and the contents root page are produced, and offers a shared helper that builds a
 * link for a contents entry.
 */
using System;

namespace ZennoVex.Nimbus.Help
{
    public abstract class HelpTopicGenerator
    {
        readonly HtmlTemplate _template;

        protected HelpTopicGenerator ( HtmlTemplate template )
        {
            _template = template;
        }

        public HtmlTemplate Template 
        {
            get {
                return _template;
            }
        }

        public abstract String TocRootNodeId { get; }
        public abstract Byte[] GetBinaryFileContent ( String name );
        public abstract String GetHtmlFileContent ( String name, DriverBase driver );
		public abstract String GetTocRootFileContent ( String name, DriverBase driver );

        /// <summary>
        /// Strips a leading application scheme qualifier, matched case-insensitively, before
        /// formatting the link; other URLs pass through unchanged.
        /// </summary>
        public static String GetTopicLink ( String topicTitle, String topicURL )
        {
            if ( topicURL.StartsWith ( Constants.ApplicationSchemeQualifier, StringComparison.OrdinalIgnoreCase ) )
                topicURL = topicURL.Substring ( Constants.ApplicationSchemeQualifier.Length );
            
            return String.Format ( Constants.TopicDivLink, topicURL, topicTitle );
        }
    }
}

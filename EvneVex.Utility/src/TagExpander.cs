using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

namespace EvneVex.Utility
{
    /// <summary>
    /// Expands tags in strings comprised of one or more tags and optionally plaintext.
    /// </summary>
    public class TagExpander
    {
        private Dictionary<string, TagContext> m_tags;

        /// <summary>
        /// Creates a tag expander without any tags.
        /// </summary>
        public TagExpander()
        {
            this.m_tags = new Dictionary<string, TagContext>();
        }

        /// <summary>
        /// Adds a tag whose handler receives the given state.
        /// </summary>
        /// <param name="tag">The tag to expand.</param>
        /// <param name="state">State passed along to the handler.</param>
        /// <param name="handler">Handler that returns the value of the tag.</param>
        public void Add(string tag, object state, Func<string, object, string> handler)
        {
            // Dictionary.Add throws when the same tag is added twice, so each tag name is unique.
            // Tag names are also used as regex group names.
            this.m_tags.Add(tag, new TagContext { Context = state, Handler = handler });
        }

        /// <summary>
        /// Adds a tag.
        /// </summary>
        /// <param name="tag">The tag to expand.</param>
        /// <param name="handler">Handler that returns the value of the tag.</param>
        public void Add(string tag, Func<string, string> handler)
        {
            // This wraps the single-argument handler, so every entry is stored with the same
            // two-argument signature.
            this.m_tags.Add(tag, new TagContext { Context = null, Handler = (value, context) => handler(value) });
        }

        /// <summary>
        /// Expands all known tags found in the text.
        /// </summary>
        /// <param name="inputText">The text that contains the tags to be expanded.</param>
        /// <returns>the text with expanded tags</returns>
        public string Expand(string inputText)
        {
            var sb = new StringBuilder();

            // The tag patterns are joined into one alternation, so a single pass replaces every
            // tag and expanded text is never scanned again.
            foreach (var tag in this.m_tags.Keys)
            {
                if (sb.Length > 0)
                {
                    sb.Append('|');
                }
                sb.AppendFormat(a.eb("ᒑᓅᒍᒑᒨᒥᓤᒙᓦᒧᓤᒙᓦᒒᓅᒍᒒ"), tag);
            }

            // replace each tag found in the input with the value returned by its handler
            return Regex.Replace(
                inputText,
                sb.ToString(),
                this.EvaluateTemplateTag,
                RegexOptions.Multiline | RegexOptions.IgnoreCase);
        }

        private string EvaluateTemplateTag(Match match)
        {
            foreach (string tag in this.m_tags.Keys)
            {
                // Each alternative is a named group, so the group that succeeded tells which
                // handler to call. When groups overlap, the earliest key in the dictionary wins.
                if (match.Groups[tag].Success)
                {
                    var tagContext = this.m_tags[tag];
                    return tagContext.Handler(match.Groups[tag].Value, tagContext.Context);
                }
            }

            // If no named group matched, the matched text is returned unchanged.
            return match.Value;
        }

        private class TagContext
        {
            internal object Context { get; set; }

            internal Func<string, object, string> Handler { get; set; }
        }
    }
}

/*
 * Replaces XML-like tag pairs in text with handler output. Add registers a tag name with a handler
 * and optional state. Expand builds one alternation regex from all tags, using a named group for
 * the whole element and tag+"Value" for its content. MatchEvaluator then finds which tag's group
 * matched and calls that tag's handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.Utility
{
	public class TagExpander
	{
		public TagExpander ()
		{
			m_tags = new Dictionary<string, TagInfo> ();
		}

		public void Add (string tag, object state, Func<string, object, string> handler)
		{
			// Dictionary.Add throws on a duplicate tag name. Keys compare case-sensitively even
			// though matching ignores case.
			m_tags.Add (tag, new TagInfo { State = state, Handler = handler });
		}

		public void Add (string tag, Func<string, string> handler)
		{
			// Adapts a single-argument handler by ignoring the state.
			m_tags.Add (tag, new TagInfo { State = null, Handler = (tagValue, state) => handler (tagValue) });
		}

		public string Expand (string inputText)
		{
			StringBuilder pattern = new StringBuilder ();
			foreach (string tag in m_tags.Keys)
			{
				if (pattern.Length > 0)
					pattern.Append ('|');
				// The lazy .*? ends the content at the first closing tag, so "<b>x</b><b>y</b>"
				// gives two matches, "x" and "y". Without Singleline, the dot does not cross
				// newlines, so elements spanning lines stay unchanged.
				pattern.AppendFormat (@"(?<{0}>\<{0}\>(?<{0}Value>.*?)\</{0}\>)", tag);
			}
			return Regex.Replace (inputText, pattern.ToString (), MatchEvaluator, RegexOptions.IgnoreCase | RegexOptions.Multiline);
		}

		private string MatchEvaluator (Match match)
		{
			foreach (string tag in m_tags.Keys)
			{
				if (match.Groups [tag].Success)
				{
					TagInfo info = m_tags [tag];
					return info.Handler (match.Groups [tag + "Value"].Value, info.State);
				}
			}
			// Leaves the matched text as it is when no registered tag's group succeeded.
			return match.Value;
		}

		private class TagInfo
		{
			public object State;
			public Func<string, object, string> Handler;
		}

		private Dictionary<string, TagInfo> m_tags;
	}
}

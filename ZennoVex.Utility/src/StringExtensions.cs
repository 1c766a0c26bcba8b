/*
 * Provides string helpers. They strip whitespace, join a list into comma-separated text shaped by
 * ListOptions flags, and split text into trimmed, non-empty lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;



namespace ZennoVex.Utility
{
	public static class StringExtensions
	{
		public static string RemoveWhiteSpace (this string text)
		{
			if (text == null) throw new ArgumentNullException ("text");
			StringBuilder builder = new StringBuilder ();
			foreach (char c in text)
			{
				// Char.IsWhiteSpace also drops tabs, line breaks and Unicode space characters, not
				// just spaces.
				if (!Char.IsWhiteSpace (c))
					builder.Append (c);
			}
			return builder.ToString ();
		}

		public static string CreateCommaSeparatedList (this IList<string> items)
		{
			return CreateCommaSeparatedList (items, ListOptions.None);
		}

		public static string CreateCommaSeparatedList (this IList<string> items, ListOptions options)
		{
			if (items == null) throw new ArgumentNullException ("items");

			StringBuilder builder = new StringBuilder ();
			for (int index = 0; index < items.Count; ++index)
			{
				// A separator precedes every item except the first. For example, ["a","b"] with
				// both flags gives "a", "b" with each item quoted and a space after the comma. An
				// empty list gives "".
				if (index > 0)
				{
					builder.Append (',');
					if ((options & ListOptions.PadAfterComma) == ListOptions.PadAfterComma)
						builder.Append (' ');
				}

				if ((options & ListOptions.AddSurroundingQuotes) == ListOptions.AddSurroundingQuotes)
				{
					builder.Append ('"');
					builder.Append (items [index]);
					builder.Append ('"');
				}
				else
					builder.Append (items [index]);
			}
			return builder.ToString ();
		}

		public static IList<string> GetNonEmptyLines (this string text)
		{
			if (text == null) throw new ArgumentNullException ("text");

			// Lines holding only spaces survive RemoveEmptyEntries, but the Trim and Length filter
			// below removes them. A lone "\r" is not treated as a line break.
			string [] lines = text.Split (new [] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries);
			var list = lines.Select (line => line.Trim ()).Where (line => line.Length > 0);
			return list.ToList ();
		}
	}
}

/*
 * Adds char search to StringBuilder in the style of string.IndexOf. The two shorter overloads
 * compute a range and delegate to the three-argument overload, which scans linearly and returns
 * the first matching index or -1.
 */
using System;
using System.Text;



namespace ZennoVex.Utility
{
	public static class StringBuilderExtensions
	{
		public static int IndexOf (this StringBuilder text, char value)
		{
			if (text == null) throw new ArgumentNullException ("text");
			return IndexOf (text, value, 0, text.Length);
		}

		public static int IndexOf (this StringBuilder text, char value, int startIndex)
		{
			if (text == null) throw new ArgumentNullException ("text");
			return IndexOf (text, value, startIndex, text.Length - startIndex);
		}

		public static int IndexOf (this StringBuilder text, char value, int startIndex, int count)
		{
			if (text == null) throw new ArgumentNullException ("text");

			// Clamps count to the characters remaining. For example, with Length 10, startIndex 7
			// and count 5, count becomes 3 and indexes 7 to 9 are scanned.
			count = Math.Min (count, text.Length - startIndex);
			for (int i = startIndex; i < startIndex + count; ++i)
			{
				if (text [i] == value)
					return i;
			}
			return -1;
		}
	}
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace EvneVex.Utility
{
    /// <summary>
    /// Extensions for <see cref="String"/>.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Removes all whitespace from a string.
        /// </summary>
        /// <param name="text">The text to remove whitespace from.</param>
        /// <returns>The string without any whitespace characters.</returns>
        public static string RemoveWhiteSpace(this string text)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            var s = new StringBuilder();

            foreach (var textChar in text)
            {
                if (!char.IsWhiteSpace(textChar))
                {
                    s.Append(textChar);
                }
            }

            return s.ToString();
        }

        /// <summary>
        /// Trims the suffix from the end of a string if it is present.
        /// </summary>
        /// <param name="text">The text to possibly trim the suffix from.</param>
        /// <param name="suffix">The suffix to possibly trim from the end <paramref name="text"/>.</param>
        /// <param name="comparison">One of the StringComparison enum values that specifies how to compare.</param>
        /// <returns>The text trimmed from the suffix if the suffix was present at the end of the text, just the text otherwise.</returns>
        public static string TrimFromEnd(this string text, string suffix, StringComparison comparison = StringComparison.Ordinal)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            // A null suffix makes EndsWith throw. An empty suffix always matches and leaves the
            // text unchanged.
            if (text.EndsWith(suffix, comparison))
            {
                // Only one copy of the suffix is removed, so "a.x.x" trimmed by ".x" gives "a.x".
                text = text.Substring(0, text.Length - suffix.Length);
            }

            return text;
        }
    }
}

using System;
using System.Text;

namespace EvneVex.Utility
{
    /// <summary>
    /// Extensions for <see cref="StringBuilder"/>.
    /// </summary>
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Gets the first location within <paramref name="text"/> where <paramref name="value"/> is found.
        /// </summary>
        /// <param name="text">Text to search.</param>
        /// <param name="value">Character being searched for.</param>
        /// <returns>Location in <paramref name="text"/> where <paramref name="value"/> was found or -1 if not found.</returns>
        public static int IndexOf(this StringBuilder text, char value)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            return text.IndexOf(value, 0, text.Length);
        }

        /// <summary>
        /// Gets the first location within <paramref name="text"/> where <paramref name="value"/> is found.
        /// </summary>
        /// <param name="text">Text to search.</param>
        /// <param name="value">Character being searched for.</param>
        /// <param name="startIndex">Location to start looking for <paramref name="value"/>.</param>
        /// <returns>Location in <paramref name="text"/> where <paramref name="value"/> was found or -1 if not found.</returns>
        public static int IndexOf(this StringBuilder text, char value, int startIndex)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            // If startIndex is greater than Length, the count is negative and the search returns
            // -1 instead of throwing.
            return text.IndexOf(value, startIndex, text.Length - startIndex);
        }

        /// <summary>
        /// Gets the first location within <paramref name="text"/> where <paramref name="value"/> is found.
        /// </summary>
        /// <param name="text">Text to search.</param>
        /// <param name="value">Character being searched for.</param>
        /// <param name="startIndex">Location to start looking for <paramref name="value"/>.</param>
        /// <param name="count">Number of characters to search.</param>
        /// <returns>Location in <paramref name="text"/> where <paramref name="value"/> was found or -1 if not found.</returns>
        public static int IndexOf(this StringBuilder text, char value, int startIndex, int count)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            // The count is clamped to the characters that remain, so an oversized count cannot
            // read past the end. A negative startIndex is not checked and makes the indexer throw.
            var bufferCount = Math.Min(count, text.Length - startIndex);
            var last = startIndex + bufferCount;
            for (var i = startIndex; i < last; ++i)
            {
                if (text[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

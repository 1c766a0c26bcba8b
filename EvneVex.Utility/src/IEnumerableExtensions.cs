namespace EvneVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Useful helpers on IEnumerable.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Reifies some of the syntactic sugar of Linq.
        /// </summary>
        /// <typeparam name="T">Type of the enumerable to map over.</typeparam>
        /// <param name="collection">Collection to iterate over.</param>
        /// <param name="action">Function to invoke with each item in the collection.</param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            if (null == action)
            {
                throw new ArgumentNullException("action");
            }

            // The action runs on each item as it is enumerated, so a lazy sequence is evaluated
            // once, during this call.
            foreach (T item in collection)
            {
                action(item);
            }
        }

        /// <summary>
        /// Gets the index of an item in a collection.
        /// </summary>
        /// <typeparam name="T">Type of items in the collection.</typeparam>
        /// <param name="collection">Collection to search through.</param>
        /// <param name="item">Item to find in the collection.</param>
        /// <param name="comparer">Comparison function for locating the items.</param>
        /// <returns>The index if the item was found in the collection, otherwise -1.</returns>
        public static int IndexOf<T>(this IEnumerable<T> collection, T item, Func<T, T, bool> comparer)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            if (null == comparer)
            {
                throw new ArgumentNullException("comparer");
            }

            int i = 0;
            foreach (T thisItem in collection)
            {
                // The item to find is passed as the second argument, and the first match wins; an
                // empty collection returns -1.
                if (comparer(thisItem, item))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        /// <summary>
        /// Gets a string representation of the collection as a comma-separated list.
        /// </summary>
        /// <typeparam name="T">Type of item in the colleciton.</typeparam>
        /// <param name="collection">Collection to turn into a comma-separated list.</param>
        /// <returns>String containing a comma-separated list of the collection items.</returns>
        public static string ToCommaSeparatedList<T>(this IEnumerable<T> collection)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            StringBuilder builder = new StringBuilder();
            foreach (T item in collection)
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }

                // A null item throws NullReferenceException. An item whose string is empty adds
                // nothing and leaves the builder empty, so no comma is written before the next
                // item.
                builder.Append(item.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets a string representation of the collection as a comma-separated list
        /// filtered by a predicate.
        /// </summary>
        /// <typeparam name="T">Type of item in the collection.</typeparam>
        /// <param name="collection">Collection to turn into a comma-separated list.</param>
        /// <param name="predicate">Predicate to determine if the item should be included in the list.</param>
        /// <returns>String containing a comma-separated list of the collection items.</returns>
        public static string ToCommaSeparatedList<T>(this IEnumerable<T> collection, Predicate<T> predicate)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            if (null == predicate)
            {
                throw new ArgumentNullException("predicate");
            }

            var builder = new StringBuilder();
            foreach (var item in collection)
            {
                if (predicate(item))
                {
                    // The separator depends on builder length, so empty item strings at the start
                    // are dropped without a comma; for example "", "a" gives "a".
                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }

                    builder.Append(item.ToString());
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Turns arbritary item containing collection into a string with
        /// a particular delimiter as a separator.
        /// </summary>
        /// <typeparam name="T">Type of item in the collection.</typeparam>
        /// <param name="collection">Collection to turn into a delimited list.</param>
        /// <param name="delimiter">Delimiter to place among the string result.</param>
        /// <returns>String containing the items in a collection separated by the delimiter.</returns>
        public static string ToDelimitedList<T>(this IEnumerable<T> collection, char delimiter)
        {
            if (null == collection)
            {
                throw new ArgumentNullException("collection");
            }

            var builder = new StringBuilder();
            foreach (T item in collection)
            {
                if (builder.Length > 0)
                {
                    // Same rule as the comma lists: the delimiter is added only once the builder
                    // holds text, so leading empty item strings disappear.
                    builder.Append(delimiter);
                }

                builder.Append(item.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Parses text as a comma-separated list.
        /// </summary>
        /// <param name="text">Text to parse.</param>
        /// <returns>Enumerable of items in the comma-separated list.</returns>
        public static IEnumerable<string> ParseCommaSeparatedList(this string text)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            // Iterator method: the null check runs only when enumeration starts, not at the call.
            // Whitespace is kept; for example "a,,b " yields "a" and "b ".
            foreach (string token in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // RemoveEmptyEntries already drops empty tokens, so this check never skips
                // anything.
                if (String.IsNullOrEmpty(token))
                {
                    continue;
                }

                yield return token;
            }
        }

        /// <summary>
        /// Parses text as a comma-separated list that returns an
        /// enumeable of the results of calling a lambda on each item
        /// in the comma-separated list.
        /// </summary>
        /// <typeparam name="T">Type of item resulting from parsing the text.</typeparam>
        /// <param name="text">Text to parse.</param>
        /// <param name="converter">Converter function to convert items in the list into new values.</param>
        /// <returns>
        /// Enumeration of results.  Note that an empty string in a list 
        /// will be gobbled by the function since it presumes there is no
        /// conversion on an empty string.
        /// </returns>
        public static IEnumerable<T> ParseCommaSeparatedList<T>(this string text, Func<string, T> converter)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            if (null == converter)
            {
                throw new ArgumentNullException("converter");
            }

            // Null arguments are reported only when enumeration starts, and the converter runs
            // lazily, once per non-empty token on each enumeration.
            foreach (string token in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (String.IsNullOrEmpty(token))
                {
                    continue;
                }

                yield return converter(token);
            }
        }
    }
}

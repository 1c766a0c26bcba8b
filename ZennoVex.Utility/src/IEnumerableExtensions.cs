using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Provides a set of static (Shared in Visual Basic) methods for querying objects that implement <see cref="IEnumerable(Of T)"/>.
    /// </summary>
    public static class IEnumerableExtensions
    {
        #region Public static (shared) methods

        /// <summary>
        /// Performs the specified <paramref name="action">action</paramref> on each element of the <see cref="IEnumerable(Of T)"/>.
        /// </summary>
        /// <param name="collection">The <see cref="IEnumerable(Of T)"/> on which to perform the action on each element.</param>
        /// <param name="action">The <see cref="Action(Of T)"/> delegate to perform one each element of the <see cref="IEnumerable(Of T)"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is <c>null</c>.</exception>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            if (action == null) { throw new ArgumentNullException("action"); }
            // The enumeration is immediate, not deferred. An exception thrown by the action stops
            // the loop and leaves the remaining elements unvisited.
            foreach (T item in collection)
            {
                action(item);
            }
        }

        /// <summary>
        /// Returns a the number of elements of <paramref name="collection">a collection</paramref> preceding the first element that matches the specified <paramref name="item">item</paramref>.
        /// </summary>
        /// <param name="collection">The <see cref="IEnumerable(Of T)"/> on which to perform the action on each element.</param>
        /// <param name="item">The item to locate within the collection.</param>
        /// <param name="comparer">A delegate responsible for comparing each of the <paramref name="collection"/>'s elements to the specified <paramref name="item"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="comparer"/> is <c>null</c>.</exception>
        /// <remarks>If an element matching <paramref name="item"/> is not found, -1 is returned.</remarks>
        public static int IndexOf<T>(this IEnumerable<T> collection, T item, Func<T, T, bool> comparer)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            // The argument name reported in the exception is "matcher", not the name of the
            // parameter.
            if (comparer == null) { throw new ArgumentNullException("matcher"); }
            // Gives a zero-based position. For example, looking for 7 in {4, 7, 7} returns 1,
            // because only the first match counts.
            int counter = 0;
            foreach (T element in collection)
            {
                // The comparer receives the element first and the sought item second. This order
                // matters when the comparer is not symmetric.
                if (comparer(element, item)) { return counter; }
                counter++;
            }
            // The sequence is enumerated all the way through before -1 is returned, so an infinite
            // sequence with no match never returns.
            return -1;
        }

        /// <summary>
        /// Converts the collection to a comma-separated list.
        /// </summary>
        /// <param name="collection">The <see cref="IEnumerable(Of T)"/> to be converted into a comma-separated list.</param>
        /// <remarks>Each item in the collection is converted into a string with the object's ToString() method.</remarks>
        public static string ToCommaSeparatedList<T>(this IEnumerable<T> collection)
        {
            // An empty collection produces an empty string. A null element throws
            // NullReferenceException when its ToString is called.
            if (collection == null) { throw new ArgumentNullException("collection"); }

            StringBuilder csl = new StringBuilder();

            foreach (T item in collection)
            {
                // The separator is added only once something has been written. For example, {1, 2,
                // 3} becomes "1,2,3", with no leading or trailing comma.
                if (csl.Length > 0) { csl.Append(','); }
                csl.Append(item.ToString());
            }
            
            return csl.ToString();
        }

        /// <summary>
        /// Converts the collection to a comma-separated list, based on results of an evaluation of a predicate of each element.
        /// </summary>
        /// <param name="collection">The <see cref="IEnumerable(Of T)"/> to be converted into a comma-separated list.</param>
        /// <param name="predicate">The <see cref="Predicate(Of T)"/> delegate to be evaulated to determine if an element is added to the list.</param>
        /// <remarks>Each item in the collection is converted into a string with the object's ToString() method.</remarks>
        public static string ToCommaSeparatedList<T>(this IEnumerable<T> collection, Predicate<T> predicate)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            if (predicate == null) { throw new ArgumentNullException("predicate"); }

            StringBuilder csl = new StringBuilder();

            foreach (T item in collection)
            {
                // Elements that fail the predicate are left out entirely and produce no empty
                // slot. For example, {1, 2, 3} with x => x != 2 gives "1,3".
                if (predicate(item))
                {
                    if (csl.Length > 0) { csl.Append(','); }
                    csl.Append(item.ToString());
                }
            }

            return csl.ToString();
        }

        /// <summary>
        /// Converts the collection to a delimited list.
        /// </summary>
        /// <param name="collection">The <see cref="IEnumerable(Of T)"/> to be converted into a delimited list.</param>
        /// <param name="delimiter">The character placed between the elements.</param>
        /// <remarks>Each item in the collection is converted into a string with the object's ToString() method.</remarks>
        public static string ToDelimitedList<T>(this IEnumerable<T> collection, char delimiter)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }

            StringBuilder csl = new StringBuilder();

            foreach (T item in collection)
            {
                // This works like ToCommaSeparatedList but takes a chosen separator. For example,
                // {"a", "b"} with ';' gives "a;b".
                if (csl.Length > 0) { csl.Append(delimiter); }
                csl.Append(item.ToString());
            }

            return csl.ToString();
        }

        /// <summary>
        /// Iterates the <see cref="string"/> that represents a comma-separated list of string values.
        /// </summary>
        /// <param name="text">A <see cref="string"/> that contains a comma-separated list of <see cref="string"/> values.</param>
        public static IEnumerable<string> ParseCommaSeparatedList(this string text)
        {
            // Because this is an iterator method, the null check runs only when enumeration
            // begins, not when the method is called.
            if (text == null) { throw new ArgumentNullException("input"); }
            
            // Items are not trimmed. For example, "a,,b , c" yields "a", "b " and " c"; only the
            // empty slot is dropped.
            string[] items = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            
            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item)) { yield return item; } // Silently skip over any empty items.
            }
        }
        
        /// <summary>
        /// Iterates the <see cref="string"/> that represents a comma-separated list of values with the specified data type.  A conversion
        /// method must be specified that converts in element of the <see cref="string"/> to the appropriate typed value.
        /// </summary>
        /// <param name="text">A <see cref="string"/> that contains a comma-separated list of values.</param>
        /// <param name="converter">A <see cref="Func(Of String, T)"/> delegate that converts each element of the comma-separated list to the specified data type.</param>
        public static IEnumerable<T> ParseCommaSeparatedList<T>(this string text, Func<string, T> converter)
        {
            if (text == null) { throw new ArgumentNullException("input"); }
            if (converter == null) { throw new ArgumentNullException("converter"); }

            // Empty slots are removed before conversion, so the converter never receives an empty
            // string. It is still applied to items made only of whitespace.
            string[] items = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items)
            {
                // Conversion is lazy, one item per step of the enumeration. A converter failure
                // shows up during enumeration, after the earlier items have already been yielded.
                if (!string.IsNullOrEmpty(item)) { yield return converter(item); } // Silently skip over any empty items.
            }
        }

        #endregion
    }
}

namespace ZennoVex.Nimbus
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Represents a <see cref="System.Collections.ObjectModel.Collection{T}"/> that is indexable by
    /// a "name" key and allows for the "name" associated with an entry to be found generically.
    /// </summary>
    /// <typeparam name="T">The type of the items/entries.</typeparam>
    public sealed class NamedItemCollection<T> : Collection<T>
    {
        /// <summary>
        /// The function to use to get the "name" from an item of type T.
        /// </summary>
        private Func<T, string> getNameFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedItemCollection{T}"/> class.
        /// </summary>
        /// <param name="getNameFunc">The generic name retrieval function to use for API "access by name".</param>
        public NamedItemCollection(Func<T, string> getNameFunc)
        {
            // The name function is stored without a null check; if it is null, a name lookup on a
            // non-empty collection fails when it calls the function.
            this.GetNameFunc = getNameFunc;
        }

        /// <summary>
        /// Gets or sets the generic "name" retrieval function that works on this collection's type T.
        /// </summary>
        /// <value>The name func.</value>
        private Func<T, string> GetNameFunc
        {
            get
            {
                return this.getNameFunc;
            }

            set
            {
                this.getNameFunc = value;
            }
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="name">The item at the specified named index.</param>
        /// <returns>The item in the collection whose associated name matches the name sought contained in the <paramref name="name"/> parameter.</returns>
        public T this[string name] 
        {
            get
            {
                // Returns the first item whose name matches with ordinal, case-sensitive string
                // equality; duplicates after it are never reached. Returns default(T), which is
                // null for reference types, when nothing matches, so callers must check the result
                // instead of catching an exception.
                return this.FirstOrDefault(d => this.GetNameFunc(d) == name);
            }
        }
    }
}

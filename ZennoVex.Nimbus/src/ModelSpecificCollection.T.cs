using System.Collections;
using System.Collections.Generic;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// A collection that stores items with a model string as the key.
    /// </summary>
    /// <typeparam name="T">The type of item in the collection.</typeparam>
    public class ModelSpecificCollection<T> : ModelSpecificCollection, IEnumerable<KeyValuePair<string, T>>,
        IEnumerable, System.ICloneable
    {
        #region Private Data

        private Dictionary<string, T> itemDictionary;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelSpecificCollection{T}"/> class.
        /// </summary>
        public ModelSpecificCollection()
        {
            ItemDictionary = new Dictionary<string, T>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gests the item associated with the specified <paramref name="model"/>. Returns
        /// <b>null</b> if the model isn't part of this collection.
        /// </summary>
        /// <param name="model">The model key used to index a particular item.</param>
        /// <returns>The item associated with the specified <paramref name="model"/>;
        /// returns <b>null</b> if the model isn't part of this collection.</returns>
        public T this[string model]
        {
            get
            {
                T value;
                // A missing model gives default(T), which is null for reference types; a null
                // model key throws ArgumentNullException.
                if (ItemDictionary.TryGetValue(model, out value))
                {
                    return value;
                }
                else
                {
                    return default(T);
                }
            }
        }

        private Dictionary<string, T> ItemDictionary
        {
            get { return itemDictionary; }
            set { itemDictionary = value; }
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return ItemDictionary.Count;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an item for the given model key to the collection.
        /// </summary>
        /// <param name="model">The model key used associate the item with.</param>
        /// <param name="item">The item to add to the collection.</param>
        public void Add(string model, T item)
        {
            // Throws if the model is already present; use Remove first to replace an item.
            ItemDictionary.Add(model, item);
        }

        /// <summary>
        /// Removes the item and associated model key from the collection.
        /// </summary>
        /// <param name="model">The model key to remove.</param>
        public void Remove(string model)
        {
            // Removing a model that is not present does nothing.
            ItemDictionary.Remove(model);
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            ItemDictionary.Clear();
        }

        /// <summary>
        /// Gets all the model keys in the collection.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                // Returns a live view of the keys, so it changes as the collection changes.
                return ItemDictionary.Keys;
            }
        }

        /// <summary>
        /// Gets all the items in the collection.
        /// </summary>
        public ICollection<T> Values
        {
            get
            {
                return ItemDictionary.Values;
            }
        }

        /// <inheritdoc/>
        public override bool ContainsModel(string model)
        {
            return ItemDictionary.ContainsKey(model);
        }

        /// <inheritdoc/>
        public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        {
            return ItemDictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ItemDictionary.GetEnumerator();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public virtual object Clone()
        {
            // The shallow copy would share the dictionary, so a new dictionary is put in its place
            // before any items are copied.
            var clone = (ModelSpecificCollection<T>)MemberwiseClone();
            clone.ItemDictionary = new Dictionary<string, T>();
            foreach (string key in Keys)
            {
                // Every T must implement ICloneable, and no stored item may be null, or this
                // throws.
                T item = (T)((System.ICloneable)this[key]).Clone();
                // Add on the clone writes to the clone's new dictionary, while Keys and this[key]
                // read from the original.
                clone.Add(key, item);
            }
            return clone;
        }
        #endregion
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// A collection of IviNet types.
	/// </summary>
	/// <typeparam name="T">Type of IviNet type in collection.</typeparam>
	public sealed class IviNetTypeCollection<T> : Collection<T> where T : IviNetType
	{
		#region Properties

		/// <summary>
		/// The type cache of the driver containing this collection; for sorting and lookup purposes.
		/// </summary>
		private IviNetTypeCache TypeCache
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the type cache is null, or not.
		/// </summary>
		private bool TypeCacheIsNull { get { return (this.TypeCache == null); } }

		#endregion Properties

		#region Indexers

		/// <summary>
		/// Gets the type with the specified fully-qualified name. If the type cache is not available,
		/// types may not be resolved correctly.
		/// </summary>
		/// <param name="name">Fully-qualified name.</param>
		/// <returns>Type with the specified fully-qualified name.</returns>
		public T this[string name]
		{
			// The lookup searches the type cache or the external types, not this collection's
			// items, so it can return a type the collection does not hold.
			get
			{
				if(name == null)
					throw new ArgumentNullException("name");

				if(this.TypeCacheIsNull)
				{
					// Without a cache, only external types can be resolved; the cast throws if the
					// name resolves to a type that is not a T.
					return (T)IviNetTypeCache.GetImportedType(name);
				}
				else
				{
					return (T)this.TypeCache.LookupType(name);
				}
			}
		}

		#endregion Indexers

		#region Constructors

		/// <summary>
		/// This constructor leaves the cache null; adds then register the type as simulatable, and
		/// removes throw.
		/// </summary>
		internal IviNetTypeCollection()
		{
		}

		/// <summary>
		/// A null cache is refused here, because the constructor without a cache is the one to use
		/// for that case.
		/// </summary>
		internal IviNetTypeCollection(IviNetTypeCache typeCache)
		{
			if(typeCache == null)
				throw new ArgumentNullException("typeCache");

			this.TypeCache = typeCache;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Inserts an element into the <see cref="T:System.Collections.ObjectModel.Collection`1" /> at the
		/// specified index. The IviNetType cache is updated accordingly, so that item.DriverModel will
		/// return a valid value.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be null for reference types.</param>
		/// <exception cref="T:System.InvalidOperationException">
		/// <paramref name="index" /> is not equal to
		/// <see cref="P:System.Collections.ObjectModel.Collection`1.Count" />.
		/// </exception>
		protected override void InsertItem(int index, T item)
		{
			// Only appends are allowed, so the order of the items always equals the order they
			// were added in.
			if(index != this.Count)
			{
				throw new InvalidOperationException("Must append only (use ItemAdded instead)");
			}
			else
			{
				// The item is stored before it is registered; if registering throws, the item
				// stays in the collection without a cache entry.
				base.InsertItem(index, item);

				if(this.TypeCacheIsNull)
				{
					IviNetTypeCache.AddImportedType(item, false);
				}
				else
				{
					this.TypeCache.AddNonImportedType(item, false);
				}
			}
		}

		/// <summary>
		/// Appends an element to the collection without updating the <see cref="IviNetTypeCache"/>.
		/// </summary>
		/// <param name="item">The object to add. The value can be null for reference types.</param>
		internal void ItemAdded(T item)
		{
			// Used when the cache itself already holds the type; calling Add here would register
			// it a second time.
			base.InsertItem(this.Count, item);
		}

		/// <summary>
		/// Removes the element at the specified index, and removes it from the <see cref="IviNetTypeCache"/>, if present.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is less than zero.-or-<paramref name="index" /> is greater than or equal to
		/// <see cref="P:System.Collections.ObjectModel.Collection`1.Count" />.
		/// </exception>
		protected override void RemoveItem(int index)
		{
			if(this.TypeCacheIsNull)
			{
				// This throws when the cache is null, even though the message speaks of the cache
				// being available.
				throw new InvalidOperationException("Must not remove types when type cache is available.");
			}
			else
			{
				// The item is taken out of the cache before it leaves the list, so a failure here
				// leaves the collection unchanged.
				this.TypeCache.RemoveNonImportedType(this[index], false);

				base.RemoveItem(index);
			}
		}

		/// <summary>
		/// Removes the specified element from the collection without updating the <see cref="IviNetTypeCache"/>.
		/// </summary>
		/// <param name="item">Item to remove from collection.</param>
		internal void ItemRemoved(T item)
		{
			// IndexOf returns -1 for an item not present, and base.RemoveItem then throws
			// ArgumentOutOfRangeException.
			base.RemoveItem(this.IndexOf(item));
		}

		/// <summary>
		/// If called, always throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <param name="index">Not applicable.</param>
		/// <param name="item">Not applicable.</param>
		/// <exception cref="NotSupportedException">Always thrown.</exception>
		protected override void SetItem(int index, T item)
		{
			// Replacing an item would leave the old type registered in the cache, so setting by
			// index is refused.
			throw new NotSupportedException("Must append only (use ItemAdded instead)");
		}

		/// <summary>
		/// If called, always throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <exception cref="NotSupportedException">Always thrown.</exception>
		protected override void ClearItems()
		{
			// Clear would bypass the removal from the cache done for each item, so it is refused.
			throw new NotSupportedException();
		}

		#endregion Methods
	}
}

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Represents a collection of IVI-NET types.
	/// </summary>
	/// <typeparam name="T">Any type derived from <see cref="IviNetType"/>, for example:
	/// <list type="bullet">
	/// <item>
	/// <description><see cref="IviNetEnumType"/></description>
	/// </item>
	/// <item>
	/// <description><see cref="IviNetClass"/></description>
	/// </item>
	/// <item>
	/// <description><see cref="IviNetInterface"/></description>
	/// </item>
	/// <item>
	/// <description><see cref="IviNetStruct"/></description>
	/// </item>
	/// </list>
	/// </typeparam>
	/// <remarks>
	/// This type implements <see cref="System.Collections.ObjectModel.Collection{T}"/>.
	/// </remarks>
	public sealed class IviNetTypeCollection<T> : Collection<T> where T : IviNetType
	{
		/// <summary>
		/// Null means a context-free collection; the cache is fixed at construction and no code
		/// here changes it.
		/// </summary>
		IviNetTypeCache typeCache;

		/// <summary>
		/// Constructs a collection which assumes all added types to be non-imported.
		/// </summary>
		internal IviNetTypeCollection() { }

		/// <summary>
		/// Constructs a collection which follows imports.
		/// </summary>
		internal IviNetTypeCollection(IviNetTypeCache typeCache)
		{
			// Parameter validation
			if (typeCache == null)
				throw new ArgumentNullException("typeCache");

			this.typeCache = typeCache;
		}

		IviNetTypeCache TypeCache
		{
			get { return this.typeCache; }
			set { this.typeCache = value; }
		}

		bool IsContextFree
		{
			get { return TypeCache == null; }
		}

		/// <summary>
		/// Retrieves an IVI-NET type with the specified name. If the lookup to the
		/// specified type hasn't succeed, it's loaded (and cached).
		/// </summary>
		public T this[string name]
		{
			get
			{
				// Parameter validation
				if (name == null)
					throw new ArgumentNullException("name");

				// We are lacking context, so ignore imports.
				if (IsContextFree)
					return (T)(object)IviNetTypeCache.ResolveTypeReference(name);

				// The cast through object throws InvalidCastException if the found type is not a
				// T.
				return (T)(object)TypeCache.LookupType(name);
			}
		}

		protected override void InsertItem(int index, T item)
		{
			// Items may only be appended at the end of the collection.
			if (index != Count)
				throw new InvalidOperationException("Referenced types, such as assemblies, defines all types "
					+ "implicitly. Origin assembly of an IviNetType may be imported, so we are not able to say "
					+ "at which location the overload of AddRange should be inserted. "
					+ "Insert operation is allowed only by using an overload of Add method, which doesn't accepts "
					+ "any location.");

			// The item is stored before it is registered, so a failure during registration leaves
			// it in the list.
			base.InsertItem(index, item);

			// If user created a standalone type, there is no cache.
			if (IsContextFree)
				// It is client's responsibility, not to access its type names from the cache created here.
				IviNetTypeCache.ResolveTypeReference(item, false);
			else
				TypeCache.AddNonImportedType(item, false);
		}

		/// <summary>
		/// Bypasses the checks and the cache registration; meant for callers that keep the cache
		/// consistent themselves.
		/// </summary>
		internal void AddInternal(T item)
		{
			base.InsertItem(Count, item);
		}

		protected override void RemoveItem(int index)
		{
			// Removing a type in user model context implies removing
			// the type from user typename cache.
			if (IsContextFree)
				throw new InvalidOperationException("Removing types such as enumerations and classes is not allowed. "
					+ "Pay attention to referential integrity "
					+ "of your user model. Types sitting in a collection are not clonable, therefore we "
					+ "cannot just unregister from the user typename cache but leave the collection consistent. "
					+ "Remove the whole disabled assembly instead.");

			// The type is unregistered from the cache before it is removed, while this[index]
			// still returns it.
			TypeCache.RemoveType(this[index], false);
			base.RemoveItem(index);
		}
		
		internal void RemoveInternal(T item)
		{
			// IndexOf returns -1 for an absent item, and removing at -1 then throws
			// ArgumentOutOfRangeException.
			base.RemoveItem(IndexOf(item));
		}

		protected override void SetItem(int index, T item)
		{
			throw new NotSupportedException("Referenced types, such as assemblies, defines all types "
				+ "implicitly. Origin assembly of an IviNetType may be imported, so we are not able to say "
				+ "at which location the overload of AddRange should be inserted. "
				+ "Insert operation is allowed only by using an overload of Add method, which doesn't accepts "
				+ "any location.");
		}

		protected override void ClearItems()
		{
			// Clear is not supported, so the types stay consistent with the type cache.
			throw new NotSupportedException();
		}
	}
}

using System;
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// Equality comparer which compares only the AssemblyQualifiedNameWithGenericArguments property of the
	/// two types.
	/// </summary>
	public class IviNetTypeNameComparer : IEqualityComparer<IviNetType>
	{
		#region IEqualityComparer<IviNetType> Members

		/// <summary>
		/// <see cref="IEqualityComparer"/>.
		/// </summary>
		/// <param name="x"><see cref="IEqualityComparer"/>.</param>
		/// <param name="y"><see cref="IEqualityComparer"/>.</param>
		/// <returns><see cref="IEqualityComparer"/>.</returns>
		public bool Equals(IviNetType x, IviNetType y)
		{
			// Null arguments throw instead of comparing equal, so this comparer cannot be used
			// with collections or lookups that pass null items.
			if(x == null)
				throw new ArgumentNullException("x");
			if(y == null)
				throw new ArgumentNullException("y");

			// A shortcut for the same instance; types that are distinct objects are still equal
			// when their names match.
			if(ReferenceEquals(x, y))
				return true;

			// Only the name is compared, so two distinct type objects with the same
			// assembly-qualified name and generic arguments count as the same type.
			return (x.AssemblyQualifiedNameWithGenericArguments == y.AssemblyQualifiedNameWithGenericArguments);
		}

		/// <summary>
		/// Returns a static value, so that only the Equals method is used to compare multiple items.
		/// </summary>
		/// <param name="obj">Unused.</param>
		/// <returns>1.</returns>
		public int GetHashCode(IviNetType obj)
		{
			// Any constant hash is consistent with name equality. Every item falls into one hash
			// bucket, so HashSet and Dictionary lookups call Equals against each stored item and
			// take linear time.
			return 1;
		}

		#endregion
	}
}

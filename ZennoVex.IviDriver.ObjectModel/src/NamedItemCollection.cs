/*
 * An ordinary Collection<T> with an extra lookup by name, using the name selector supplied at
 * construction.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ZennoVex.IviDriver.ObjectModel
{
	public sealed class NamedItemCollection<T> : System.Collections.ObjectModel.Collection<T>
    {
        private System.Func<T, string> mGetName;

        public NamedItemCollection(System.Func<T, string> getNameFunc)
        {
			this.mGetName = getNameFunc;
        }
		
        public T this[string name]
        {
            // Linear scan that returns the first match in insertion order, or default(T) if none
            // matches; string == compares ordinally, so case matters.
            get { return this.Where(item => this.mGetName(item) == name).FirstOrDefault(); }
        }
    }
}

namespace ZennoVex.Nimbus.IviNet
{
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The methods of a .NET type. Unlike the other member collections it allows several methods
    /// of one name (overloads), so the name indexer gives the first method of that name.
    /// </summary>
    public sealed class IviNetMethodCollection : Collection<IviNetMethod>
    {
        /// <summary>
        /// Gets the first method named <paramref name="name"/>, or null if there is none.
        /// </summary>
        public IviNetMethod this[string name]
        {
            get { return this.FirstOrDefault(m => m.Name == name); }
        }
    }
}

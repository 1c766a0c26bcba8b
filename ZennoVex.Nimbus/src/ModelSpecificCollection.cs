namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Marks a collection object as holding model specific items. <seealso cref="ZennoVex.Nimbus.NamedItemCollection{T}"/> .
    /// </summary>
    public abstract class ModelSpecificCollection
    {
        /// <summary>
        /// Gets a value indicating whether the collection contains a specified model.
        /// </summary>
        /// <param name="model">The model to ask the collection about.</param>
        /// <returns><c>True</c> if the collection contains an item specific to the given model.
        /// <c>False</c> otherwise.</returns>
        public abstract bool ContainsModel(string model);
    }
}

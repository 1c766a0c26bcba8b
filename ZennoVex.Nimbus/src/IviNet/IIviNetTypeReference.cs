namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A placeholder for a .NET type that a design file names but that is not resolved yet.
    /// </summary>
    public interface IIviNetTypeReference
    {
        /// <summary>
        /// Gets the reference text as read from the design file.
        /// </summary>
        string Reference { get; }
    }
}

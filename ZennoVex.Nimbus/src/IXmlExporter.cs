namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Produces an XML representation of an object.
    /// </summary>
    public interface IXmlExporter
    {
        string Export();
    }
}

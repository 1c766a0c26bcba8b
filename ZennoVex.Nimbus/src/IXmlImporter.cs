namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Builds an object from XML. Callers must cast the result.
    /// </summary>
    public interface IXmlImporter
    {
        object Import(string xml);
    }
}

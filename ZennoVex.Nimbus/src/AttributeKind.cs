namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Role of an attribute in repeated-capability handling. Normal marks an ordinary attribute.
    /// </summary>
    public enum AttributeKind
    {
        Normal = 0,
        RepCapSelector = 1,
        RepCapCount = 2,
        RepCapName = 3,
        RepCapIndexer = 4,
    }
}

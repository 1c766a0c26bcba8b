namespace ZennoVex.Nimbus
{
    /// <summary>
    /// How a repeated capability is exposed: as a collection, through a selector, or as a
    /// parameter.
    /// </summary>
    public enum RepCapStyle
    {
        Collection = 0,
        Selector = 1,
        Parameter = 2,
    }
}

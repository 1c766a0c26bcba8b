namespace ZennoVex.Nimbus
{
    /// <summary>
    /// ReadOnly has value 0, so it is what an uninitialised field holds.
    /// </summary>
    public enum PropertyAccess
    {
        ReadOnly = 0,
        WriteOnly = 1,
        ReadWrite = 2,
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Signing choice for the generated assembly. The numeric values may be persisted, so they
    /// should stay stable.
    /// </summary>
    public enum AssemblySigningMode
    {
        Delay = 0,
        Full = 1,
        FullWithNimbusTempKey = 2,
    }
}

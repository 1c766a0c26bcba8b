namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Chooses the I/O layer used by the driver. Note that None has the value 4, not 0.
    /// </summary>
    public enum IOProvider
    {
        VisaC = 0,
        VisaCom = 1,
        VisaNet = 2,
        Custom = 3,
        None = 4,
    }
}

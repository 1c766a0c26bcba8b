namespace ZennoVex.Nimbus
{
    /// <summary>
    /// None means no range check. Custom means the check is written by hand.
    /// </summary>
    public enum RangeCheckStyleEx
    {
        None = 0,
        Custom = 1,
        Continuous = 2,
        Discrete = 3,
    }
}

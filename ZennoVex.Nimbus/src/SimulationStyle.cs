namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Where simulated values come from. Manual has value 0 and is the default.
    /// </summary>
    public enum SimulationStyle
    {
        Manual = 0,
        FixedValue = 1,
        LastValueSet = 2,
    }
}

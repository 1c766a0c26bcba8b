namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Placement of a parameter value within a command string.
    /// </summary>
    public enum InstrumentCommandParamAlignment
    {
        LeftJustified = 0,
        RightJustified = 1,
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// RepCapIdentifier marks a parameter that selects a repeated-capability instance.
    /// </summary>
    public enum ParameterKind
    {
        Normal = 0,
        RepCapIdentifier = 1,
    }
}

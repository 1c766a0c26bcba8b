namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Names which command or response string of a member changed.
    /// </summary>
    public enum InstrumentCommandChangeKind
    {
        MethodCommand = 0,
        MethodResponse = 1,
        GetterCommand = 2,
        GetterResponse = 3,
        /// <summary>
        /// There is no SetterResponse entry.
        /// </summary>
        SetterCommand = 4,
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Marks a function as an ordinary function or as a generated repeated-capability helper.
    /// </summary>
    public enum FunctionKind
    {
        Normal = 0,
        RepCapGetName = 1,
        RepCapSetSelector = 2,
    }
}

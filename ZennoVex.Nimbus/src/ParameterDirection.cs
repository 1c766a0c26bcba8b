namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Direction of a parameter. In, with value 0, is the default.
    /// </summary>
    public enum ParameterDirection
    {
        In = 0,
        Out = 1,
        InOut = 2,
    }
}

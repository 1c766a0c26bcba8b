namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Direction of value coercion. None applies no coercion.
    /// </summary>
    public enum CoercionStyleEx
    {
        None = 0,
        Up = 1,
        Down = 2,
    }
}

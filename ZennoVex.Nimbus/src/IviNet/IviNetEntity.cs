namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// Serves as the base class for all IVI.NET entities.
    /// </summary>
    public abstract class IviNetEntity : Entity
    {
    }
}

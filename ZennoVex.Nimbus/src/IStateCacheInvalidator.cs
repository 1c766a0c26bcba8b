namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Identifies something that invalidates state caches. DisplayName is its text for users.
    /// </summary>
    public interface IStateCacheInvalidator
    {
        string DisplayName { get; }
    }
}

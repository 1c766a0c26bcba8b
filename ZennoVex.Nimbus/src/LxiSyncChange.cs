namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Describes a change to the LXI sync settings. None means no change.
    /// </summary>
    public enum LxiSyncChange
    {
        None = 0,
        AddLxiSync = 1,
        RemoveLxiSync = 2,
        AddWiredTriggerBusPhysicalNames = 3,
        RemoveWiredTriggerBusPhysicalNames = 4,
    }
}

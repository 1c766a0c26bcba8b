namespace ZennoVex.Utility
{
    /// <summary>
    /// Registry key paths of the Nimbus installation, below HKEY_LOCAL_MACHINE.
    /// </summary>
    internal static class RegistryPaths
    {
        /// <summary>
        /// The root key that holds Nimbus's install paths and global options.
        /// </summary>
        public const string Root = @"SOFTWARE\Pacific ZennoVex\Nimbus";
    }
}

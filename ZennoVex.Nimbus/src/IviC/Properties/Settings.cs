namespace ZennoVex.Nimbus.IviC.Properties
{
    /// <summary>
    /// The object model's application settings (read-only defaults).
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The namespace-qualified name of the VISA.NET message-based session type that a new
        /// IVI.NET driver's session property returns.
        /// </summary>
        public string VisaNetIOSession
        {
            get { return "Ivi.Visa.IMessageBasedSession"; }
        }
    }
}

using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Exports COM driver models to an XML format.
    /// </summary>
    public class IviComDriverXmlExporter : XmlExporter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviComDriverXmlExporter"/> class.
        /// </summary>
        public IviComDriverXmlExporter()
            : base(
                "ZennoVex.Nimbus.Serialization.Schemas.IviComDriverDescription.xslt",
                "urn:zennovex:driver-1.0:driver-description")
        { }

        /// <summary>
        /// Exports the specified COM driver model.
        /// </summary>
        /// <param name="driver">The COM driver model.</param>
        /// <returns>An XML representation of the specified driver.</returns>
        public string Export(IviComDriver driver)
        {
            // Null is rejected here so the caller sees the argument name, rather than a failure
            // later inside the shared base export.
            if (driver == null)
            {
                throw new System.ArgumentNullException("driver");
            }

            // A COM driver carries no .NET assemblies, so an empty array is passed and none are
            // written.
            return Export(driver, new ZennoVex.Nimbus.IviNet.IviNetAssembly[0]);
        }
    }
}

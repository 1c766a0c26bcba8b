using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Exports C driver models to an XML format.
    /// </summary>
    public class IviCDriverXmlExporter : XmlExporter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviCDriverXmlExporter"/> class.
        /// </summary>
        public IviCDriverXmlExporter()
            : base(
                XmlElements.IviCDriverProject,
                "http://nimbus.zennovex.nu/ObjectModel/IviCDriver.xsd")
        { }

        /// <summary>
        /// Exports the specified C driver model.
        /// </summary>
        /// <param name="driver">The C driver model.</param>
        /// <returns>An XML representation of the specified driver.</returns>
        public string Export(IviCDriver driver)
        {
            // Null is rejected here so the caller sees the argument name, rather than a failure
            // later inside the shared base export.
            if (driver == null)
            {
                throw new System.ArgumentNullException("driver");
            }

            // The base export also takes .NET assemblies; a C driver passes an empty array, so no
            // assemblies go into the output.
            return Export(driver, new ZennoVex.Nimbus.IviNet.IviNetAssembly[0]);
        }
    }
}

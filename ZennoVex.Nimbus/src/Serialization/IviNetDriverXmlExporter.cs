/*
 * Turns an IVI-.NET driver into an XML string by passing it, with any assemblies to embed, to the
 * base exporter, which is set up with an XSLT resource and a namespace.
 */
using ZennoVex.Nimbus.IviNet;
using System;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Exports an XML description of an IVI-.NET driver.
    /// </summary>
    public class IviNetDriverXmlExporter : XmlExporter
    {
        public IviNetDriverXmlExporter()
            : base("ZennoVex.Nimbus.Serialization.Schemas.IviNetDriverDescription.xslt", "urn:zennovex:driver-1.0:driver-description")
        {
        }

        /// <summary>
        /// Because of params, callers may leave out the assemblies, so the base receives an empty
        /// array.
        /// </summary>
        public String Export(IviNetDriver driver, params IviNetAssembly[] importedAssembliesToEmbed)
        {
            if (driver == null)
                throw new ArgumentNullException("driver");

            return base.Export(driver, importedAssembliesToEmbed);
        }
    }
}

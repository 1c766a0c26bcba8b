using System.Xml.Schema;

using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Imports C driver models from an XML format.
    /// </summary>
    public class IviCDriverXmlImporter : XmlImporter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviCDriverXmlImporter"/> class.
        /// </summary>
        public IviCDriverXmlImporter()
            : base(
                schema,
                XmlElements.IviCDriverProject,
                "http://nimbus.zennovex.nu/ObjectModel/IviCDriver.xsd")
        { }

        /// <summary>
        /// Imports the specified C driver model.
        /// </summary>
        /// <param name="xml">An XML representation of the driver</param>
        /// <returns>A C driver model.</returns>
        public IviCDriver Import(string xml)
        {
            // The importer fills a fresh driver, so each call returns a new model and never
            // touches an earlier result.
            IviCDriver driver = new IviCDriver();
            Import(xml, driver);
            return driver;
        }

        /// <summary>
        /// Built once per process when the class first initializes, so every importer instance
        /// shares the same combined schema.
        /// </summary>
        private static readonly XmlSchema schema = GetSchema();

        private static XmlSchema GetSchema()
        {
            XmlSchema cDriverSchema = LoadSchemaResource("ZennoVex.Nimbus.ObjectModel.Serialization.IviCDriver.xsd");
            XmlSchema objectModelSchema = LoadSchemaResource("ZennoVex.Nimbus.ObjectModel.Serialization.ObjectModel.xsd");
            // The C driver schema depends on shared object model definitions, so the object model
            // schema is included before validation; without it, references to those types would
            // not resolve.
            cDriverSchema.Includes.Add(new XmlSchemaInclude { Schema = objectModelSchema });
            return cDriverSchema;
        }
    }
}

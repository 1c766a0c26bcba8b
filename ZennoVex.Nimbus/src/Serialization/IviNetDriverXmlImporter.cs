using ZennoVex.Nimbus.IviNet;
using System;
using System.Xml.Schema;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Imports an XML description of an IVI-.NET driver.
    /// </summary>
    public class IviNetDriverXmlImporter : XmlImporter
    {
        /// <summary>
        /// The IVI-.NET schema is added as an include to the container schema, with ObjectModel.xsd
        /// (the project settings and the IVI-C part), giving one combined schema for validation.
        /// </summary>
        private static XmlSchema LoadFullSchema()
        {
            XmlSchema containerSchema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.Serialization.Schemas.DriverDescription.xsd");
            XmlSchema nestedSchema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.Serialization.Schemas.IviNetDriverDescription.xsd");
            containerSchema.Includes.Add(new XmlSchemaInclude { Schema = nestedSchema });
            containerSchema.Includes.Add(new XmlSchemaInclude { Schema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.ObjectModel.Serialization.ObjectModel.xsd") });
            return containerSchema;
        }

        /// <summary>
        /// Uses the IVI-.NET namespace, matching the exporter, so exported XML shares that
        /// namespace.
        /// </summary>
        public IviNetDriverXmlImporter()
            : base(s_schema, "ZennoVex.Nimbus.Serialization.Schemas.IviNetDriverDescription.xslt", "urn:zennovex:driver-1.0:driver-description")
        {
        }

        public IviNetDriver Import(String xml)
        {
            // The base Import fills this new driver, and it is returned only after Import
            // completes.
            var driver = new IviNetDriver();
            Import(xml, driver);
            return driver;
        }

        // Data members

        static XmlSchema s_schema = LoadFullSchema();
    }
}

using ZennoVex.Nimbus.IviCom;
using System;
using System.Xml.Schema;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Imports an XML description of an IVI-COM driver.
    /// </summary>
    public class IviComDriverXmlImporter : XmlImporter
    {
        /// <summary>
        /// The container schema gets the IVI-COM schema and ObjectModel.xsd (the project settings and
        /// the IVI-C wrapper) as includes, so one schema set validates both the shared outer elements
        /// and the COM-specific content.
        /// </summary>
        private static XmlSchema LoadFullSchema()
        {
            XmlSchema containerSchema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.Serialization.Schemas.DriverDescription.xsd");
            XmlSchema nestedSchema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.Serialization.Schemas.IviComDriverDescription.xsd");
            containerSchema.Includes.Add(new XmlSchemaInclude { Schema = nestedSchema });
            containerSchema.Includes.Add(new XmlSchemaInclude { Schema = XmlImporter.LoadSchemaResource("ZennoVex.Nimbus.ObjectModel.Serialization.ObjectModel.xsd") });
            return containerSchema;
        }

        /// <summary>
        /// The base class receives the shared static schema, so every instance reuses the schema
        /// built once per type.
        /// </summary>
        public IviComDriverXmlImporter()
            : base(s_schema, "ZennoVex.Nimbus.Serialization.Schemas.IviComDriverDescription.xslt", "urn:zennovex:driver-1.0:driver-description")
        {
        }

        public IviComDriver Import(String xml)
        {
            // A fresh driver is filled in place by the base Import, so each call returns its own
            // object.
            var driver = new IviComDriver();
            Import(xml, driver);
            return driver;
        }

        // Data members

        static XmlSchema s_schema = LoadFullSchema();
    }
}

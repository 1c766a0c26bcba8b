using System;
using ZennoVex.Nimbus.Serialization;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// Contains information about a IviC driver.
    /// </summary>
    public sealed class IviCDriver : DriverBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviCDriver"/> class.
        /// </summary>
        public IviCDriver()
            : base()
        {
        }

        /// <summary>
        /// Gets the <see cref="IviCDriver.ProjectKind"/> for FGEN.
        /// </summary>
        public override string ProjectKind
        {
            get { return "IviCDriver"; }
        }

        /// <summary>Loads IviC driver info from the specified XML.</summary>
        /// <param name="xml">The XML content to load from.</param>
        /// <returns>The driver instance.</returns>
        public override DriverBase LoadFromXml(string xml)
        {
            var importer = new IviCDriverXmlImporter();
            return importer.Import(xml);
        }

        /// <summary>Saves IviC driver info to an XML string.</summary>
        /// <returns>The XML string.</returns>
        public override string SaveToXml()
        {
            var exporter = new IviCDriverXmlExporter();
            return exporter.Export(this);
        }


        /// <inheritdoc />
        public override string SoftwareModuleName
        {
            get
            {
                // The module name is the library prefix, so setting IviC.Library must happen
                // before this is read.
                return this.IviC.Library.Prefix;
            }
        }

        /// <summary>
        /// Adds the standard IviC errors to the driver
        /// </summary>
        /// <param name="driver">The driver the errors are to be added.</param>
        public static void AddStandardErrors(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // GetUniqueErrorName keeps calls that repeat from clashing by name. The offsets 532
            // and 533 are fixed values and are not checked against errors that already exist.
            driver.IviC.Library.Errors.Add(new IviCError { ParentLibrary = driver.IviC.Library, Name = driver.IviC.Library.GetUniqueErrorName("E_ATTRIBUTE_OUT_OF_RANGE"), ErrorCodeOffset = 532, ErrorMessage = "The software returned an error trying to set a value to a volatile attribute" });
            driver.IviC.Library.Errors.Add(new IviCError { ParentLibrary = driver.IviC.Library, Name = driver.IviC.Library.GetUniqueErrorName("E_ATTRIBUTE_NOT_SUPPORTED"), ErrorCodeOffset = 533, ErrorMessage = "The software does not support a value established for a volatile attribute" });
        }
    }
}

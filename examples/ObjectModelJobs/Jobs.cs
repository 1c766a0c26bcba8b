namespace ObjectModelJobs
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.DriverProject;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.Serialization;

    /// <summary>
    /// The object model's jobs that no task calls, one call each: new drivers from the factories,
    /// saved and imported again, and the driver project's config-store file. The example program and
    /// its tests run them.
    /// </summary>
    public static class Jobs
    {
        public const string Vendor = "Acme Instruments";

        /// <summary>The IVI-COM design of examples/designs, whose type library examples/registry.reg registers with a primary interop assembly.</summary>
        public static IviComDriver ExampleComDesign(string repoRoot)
        {
            return XmlImporter.Import<IviComDriver>(File.ReadAllText(Path.Combine(repoRoot, "examples", "designs", "ExampleIviCom.xml")));
        }

        /// <summary>The instrument classes the install folder holds (IviDriver and IviLxiSync left out), read through InstrumentClass.</summary>
        public static string[] AvailableInstrumentClasses()
        {
            return InstrumentClass.GetAvailableInstrumentClasses().Select(d => d.ClassName).ToArray();
        }

        /// <summary>An IVI.NET driver; iviC adds its IVI-C part, directIo the Direct I/O members.</summary>
        public static IviNetDriver NewIviNetDriver(bool iviC, bool directIo, string[] instrClassNames)
        {
            return IviNetDriverFactory.CreateDriver("ExampleNet", "EX100", Vendor, Vendor, "Acme", iviC, iviC ? "ExNet" : null,
                iviC ? instrClassNames.FirstOrDefault() : null, IOProvider.Custom, IOProvider.VisaC, directIo, false, LxiCapabilities.None, instrClassNames);
        }

        /// <summary>
        /// Takes out the classes that the IVI.NET factory adds to namespace IviDriverCore as placeholders for the
        /// design tool: their names repeat, so a saved design names a class's base class like an interface.
        /// </summary>
        public static IviNetDriver WithoutCorePlaceholderClasses(IviNetDriver driver)
        {
            foreach (IviNetClass placeholder in driver.IviNet.Assembly.Classes.Where(c => c.Namespace == "IviDriverCore").ToList())
            {
                driver.IviNet.Assembly.Classes.Remove(placeholder);
            }
            return driver;
        }

        /// <summary>An IVI-COM driver; iviC adds its IVI-C wrapper, directIo the Direct I/O members.</summary>
        public static IviComDriver NewIviComDriver(bool iviC, bool directIo, string[] instrClassNames)
        {
            return IviComDriverFactory.CreateDriver("ExampleCom", "EX200", Vendor, Vendor, "Acme", iviC, iviC ? "ExCom" : string.Empty,
                false, IOProvider.VisaCom, directIo, LxiCapabilities.None, instrClassNames, iviC ? instrClassNames.FirstOrDefault() ?? string.Empty : string.Empty, string.Empty);
        }

        /// <summary>An IVI-C driver of the first instrument class given; directIo adds the Direct I/O branch.</summary>
        public static IviCDriver NewIviCDriver(bool directIo, string[] instrClassNames)
        {
            return IviCDriverFactory.CreateDriver("ExampleC", "ExC", "EX300", Vendor, Vendor, instrClassNames.FirstOrDefault(),
                IOProvider.VisaC, directIo, false, LxiCapabilities.None);
        }

        /// <summary>Saves the driver's design (its kind's XmlExporter) to folder/name.xml and imports that file again through XmlImporter.</summary>
        public static TDriver SaveAndImport<TDriver>(TDriver driver, string folder, string name) where TDriver : DriverBase, new()
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".xml");
            File.WriteAllText(path, driver.SaveToXml());
            return XmlImporter.Import<TDriver>(File.ReadAllText(path));
        }

        /// <summary>Writes the driver project's config-store file for the driver.</summary>
        public static XmlDocument ConfigStoreFile(DriverBase driver, DriverType driverType)
        {
            var doc = new XmlDocument();
            doc.LoadXml(new ConfigStoreXmlFileGenerator().GetFileContent(driver, driverType));
            return doc;
        }

        /// <summary>Changes a config-store file's models, default model and published APIs in place.</summary>
        public static void ChangeConfigStoreFile(XmlDocument configStore, string models, string defaultModel, SpecificationInfo addedApi)
        {
            var modifier = new ConfigStoreXmlFileModifier();
            modifier.SetInstrumentModels(configStore, models);
            modifier.SetDefaultInstrumentModel(configStore, defaultModel);
            modifier.AddIviCPublishedApi(configStore, addedApi);
        }
    }
}

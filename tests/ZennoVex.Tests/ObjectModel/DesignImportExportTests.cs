namespace ZennoVex.Tests.ObjectModel
{
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.Serialization;

    /// <summary>
    /// The example designs (examples/designs) go through XmlImporter, XmlExporter and XmlImporter
    /// again and come back the same.
    /// </summary>
    public class DesignImportExportTests
    {
        private static string Design(string name)
        {
            return File.ReadAllText(Path.Combine(RepoPaths.Examples, "designs", name + ".xml"));
        }

        /// <summary>The IVI.NET example design with the given types added to its own assembly (the first; Ivi.Driver's follows).</summary>
        private static string IviNetDesignWith(string types)
        {
            return new Regex("</IviNetAssembly>").Replace(Design("ExampleIviNet"), types + "</IviNetAssembly>", 1);
        }

        /// <summary>Imports, exports, imports again; the second export equals the first.</summary>
        private static TDriver RoundTrip<TDriver>(string name) where TDriver : DriverBase, new()
        {
            var driver = XmlImporter.Import<TDriver>(Design(name));
            string exported = driver.SaveToXml();
            var again = XmlImporter.Import<TDriver>(exported);
            Assert.Equal(exported, again.SaveToXml());
            Assert.Equal(driver.Name, again.Name);
            return again;
        }

        [Fact]
        public void IviNetDesignRoundTrips()
        {
            var driver = RoundTrip<IviNetDriver>("ExampleIviNet");
            var method = driver.IviNet.Assembly.Interfaces.Single().Methods.Single();
            Assert.Equal("ExampleMeasure", method.Name);
            Assert.Same(IviNetPrimitiveType.Double, method.Parameters["Range"].Type);
        }

        [Fact]
        public void IviNetClassKeepsItsBaseClass()
        {
            string classes = "<IviNetClass Name=\"ExampleBase\" Namespace=\"Example.IviNet\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a01\" />"
                + "<IviNetClass Name=\"ExampleDerived\" Namespace=\"Example.IviNet\" BaseClass=\"Example.IviNet.ExampleBase\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a02\" />";
            var driver = XmlImporter.Import<IviNetDriver>(IviNetDesignWith(classes));
            var again = XmlImporter.Import<IviNetDriver>(driver.SaveToXml());

            var classesAgain = again.IviNet.Assembly.Classes;
            Assert.Same(classesAgain.Single(c => c.Name == "ExampleBase"), classesAgain.Single(c => c.Name == "ExampleDerived").BaseClass);
        }

        [Fact]
        public void IviComDesignRoundTrips()
        {
            var driver = RoundTrip<IviComDriver>("ExampleIviCom");
            var method = driver.IviCom.TypeLib.Interfaces["IExampleIviComMeasurement"].Methods.Single();
            Assert.Equal("ExampleComMeasure", method.Name);
            Assert.Same(IviComPrimitiveType.Double, method.ReturnValueType);
        }

        [Fact]
        public void IviCDesignRoundTrips()
        {
            var driver = RoundTrip<IviCDriver>("ExampleIviC");
            var function = driver.IviC.Library.GetAllFunctions().Single();
            Assert.Equal("ExampleCMeasure", function.Name);
            Assert.Equal("Range", function.Parameters.Single().Name);
        }

        [Fact]
        public void BrokenDesignsFailWithTheImportersError()
        {
            string design = Design("ExampleIviNet");

            // ProjectSettings without its required Id breaks the schema.
            string noId = new Regex(" Id=\"[^\"]*\"").Replace(design, string.Empty, 1);
            Assert.Throws<XmlImportException>(() => XmlImporter.Import<IviNetDriver>(noId));

            // A parameter type that no assembly defines cannot be resolved.
            string missingType = design.Replace("Type=\"System.Double\"", "Type=\"Example.IviNet.Missing\"");
            var error = Assert.Throws<XmlImportException>(() => XmlImporter.Import<IviNetDriver>(missingType));
            Assert.IsType<XmlImportUnresolvedReferenceException>(error.InnerException);

            // A base class named like an interface is no class.
            string interfaceBase = IviNetDesignWith("<IviNetClass Name=\"ExampleDerived\" BaseClass=\"Example.IviNet.IExampleMeasurement\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a02\" />");
            Assert.Throws<XmlImportException>(() => XmlImporter.Import<IviNetDriver>(interfaceBase));
        }
    }
}

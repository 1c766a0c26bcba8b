namespace ZennoVex.Tests.ObjectModel
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Xunit;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.Serialization;
    using ZennoVex.Nimbus.VisaNet;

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
        public void IviNetInstrumentCommandsSurviveARoundTrip()
        {
            // As XmlExporter writes them: empty Model, Name, Response and HelpSummary left out.
            string types = "<IviNetEnum Name=\"ExampleMode\" Namespace=\"Example.IviNet\" UnderlyingType=\"System.Int32\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a03\">"
                + "<IviNetEnumMember Name=\"On\" Value=\"1\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a04\"><EnumMemberInstrumentCommandMapEntry Command=\"ON\"></EnumMemberInstrumentCommandMapEntry></IviNetEnumMember></IviNetEnum>"
                + "<IviNetInterface Name=\"IExampleLevel\" Namespace=\"Example.IviNet\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a05\"><IviNetProperty Name=\"Level\" Type=\"System.Double\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a06\">"
                + "<PropertyInstrumentCommandMapEntry SetterCommand=\"LEV %f\" /></IviNetProperty></IviNetInterface>";
            string design = IviNetDesignWith(types).Replace("<IviNetParameter Name=\"Range\"", "<MethodInstrumentCommandMapEntry Command=\"MEAS?\" /><IviNetParameter Name=\"Range\"");
            var driver = XmlImporter.Import<IviNetDriver>(XmlImporter.Import<IviNetDriver>(design).SaveToXml());

            var assembly = driver.IviNet.Assembly;
            Assert.Equal("ON", assembly.Enums.Single().Members.Single().InstrumentCommandMap[string.Empty].Command);
            Assert.Equal("LEV %f", assembly.Interfaces.Single(i => i.Name == "IExampleLevel").Properties.Single().InstrumentCommandMap[string.Empty].SetterCommand);
            Assert.Equal("MEAS?", assembly.Interfaces.Single(i => i.Name == "IExampleMeasurement").Methods.Single().InstrumentCommandMap[string.Empty].Command);
        }

        [Fact]
        public void IviComInstrumentCommandsSurviveARoundTrip()
        {
            string property = "<IviComProperty Name=\"ExampleLevel\" Type=\"double\" Id=\"8b2f4c6d-1e3a-4f50-9c7b-2d4e6f8a0b14\"><PropertyInstrumentCommandMapEntry SetterCommand=\"LEV %f\" /></IviComProperty>";
            string design = Design("ExampleIviCom").Replace("</IviComMethod>", "</IviComMethod>" + property)
                .Replace("<IviComParameter Name=\"Range\"", "<MethodInstrumentCommandMapEntry Command=\"MEAS?\" /><IviComParameter Name=\"Range\"");
            var driver = XmlImporter.Import<IviComDriver>(XmlImporter.Import<IviComDriver>(design).SaveToXml());

            var measurement = driver.IviCom.TypeLib.Interfaces["IExampleIviComMeasurement"];
            Assert.Equal("MEAS?", measurement.Methods.Single().InstrumentCommandMap[string.Empty].Command);
            Assert.Equal("LEV %f", measurement.Properties.Single().InstrumentCommandMap[string.Empty].SetterCommand);
        }

        [Fact]
        public void ExplicitSetterImplementsANonIndexedInterfaceProperty()
        {
            string types = "<IviNetInterface Name=\"IExampleLevel\" Namespace=\"Example.IviNet\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a05\"><IviNetProperty Name=\"Level\" Type=\"System.Double\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a06\" /></IviNetInterface>"
                + "<IviNetClass Name=\"ExampleLevel\" Namespace=\"Example.IviNet\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a07\"><IviNetBaseInterface Interface=\"Example.IviNet.IExampleLevel\" />"
                + "<IviNetMethod Name=\"set_Level\" ReturnValueType=\"System.Void\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a08\"><IviNetParameter Name=\"value\" Type=\"System.Double\" Id=\"3a0c6f1e-5b7d-4c2a-9e41-6d8f2b7c1a09\" />"
                + "<IviNetImplementedInterfaceMember ImplementedInterfaceMember=\"Example.IviNet.IExampleLevel.Level\" /></IviNetMethod></IviNetClass>";
            var driver = XmlImporter.Import<IviNetDriver>(IviNetDesignWith(types));

            var assembly = driver.IviNet.Assembly;
            Assert.Same(assembly.Interfaces.Single(i => i.Name == "IExampleLevel").Properties.Single(),
                assembly.Classes.Single(c => c.Name == "ExampleLevel").Methods.Single().ImplementedInterfaceMembers.Single());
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
        public void RangeCheckDataWithoutAllowedValuesImports()
        {
            // The exporter leaves AllowedValues out when the list is empty.
            string property = "<IviComProperty Name=\"ExampleRange\" Type=\"double\" Id=\"8b2f4c6d-1e3a-4f50-9c7b-2d4e6f8a0b13\">"
                + "<RangeCheck Style=\"Continuous\" CoercionStyle=\"Up\" CustomRangeCheckFunction=\"\" CustomCoercionFunction=\"\">"
                + "<RangeCheckData Model=\"\" Min=\"0\" Max=\"10\" MinInclusive=\"True\" MaxInclusive=\"True\" /></RangeCheck></IviComProperty>";
            var driver = XmlImporter.Import<IviComDriver>(Design("ExampleIviCom").Replace("</IviComMethod>", "</IviComMethod>" + property));

            var data = driver.IviCom.TypeLib.Interfaces["IExampleIviComMeasurement"].Properties.Single().RangeCheck.DataMap.Values.Single();
            Assert.Equal(10, data.Max);
            Assert.Empty(data.AllowedValues);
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
        public void SimulatedValueLiesInsideARangeThatExcludesZero()
        {
            var driver = XmlImporter.Import<IviNetDriver>(Design("ExampleIviNet"));
            var prop = new IviNetProperty { Type = IviNetPrimitiveType.Double };
            prop.RangeCheck.Style = RangeCheckStyleEx.Continuous;
            prop.RangeCheck.DataMap.Add(string.Empty, new RangeCheckData(0, false, 10, true));

            string value = driver.GetValueWithinRangeCheckingLimits(prop, string.Empty);
            Assert.Equal("10", value);
            Assert.True(driver.IsValueWithinRangeCheckingLimits(prop, value, string.Empty));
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

        [Fact]
        public async Task UnknownElementsAreSkipped()
        {
            string net = new Regex("(<IviNet(Driver|Class) [^>]*>)").Replace(Design("ExampleIviNet"), "$1<Extension />", 2);
            string c = new Regex("(<IviC(Library|Branch) [^>]*>)").Replace(Design("ExampleIviC"), "$1<Extension />", 2);
            var imports = Task.Run(() => XmlImporter.Import<IviNetDriver>(net).Name + XmlImporter.Import<IviCDriver>(c).Name);
            Assert.Same(imports, await Task.WhenAny(imports, Task.Delay(TimeSpan.FromSeconds(60))));
            Assert.Equal("ExampleIviNetExampleIviC", await imports);
        }

        [Fact]
        public void LittleEndianRawBinarySpecifierUsesTheVisaModifier()
        {
            Assert.Equal("%!oly", PrintfParser.ParseSpecifier("%<b").ToSpecifier());
        }

        [Fact]
        public void ResponseSpecifierWithAnIeee488FormatIsParsed()
        {
            Assert.Equal(FormatString488NumericFormat.NR3, ((ScanfNumericToken)ScanfParser.ParseSpecifier("%f3")).Ieee488Format);
        }

        [Fact]
        public void SpecifiersOfEachKindParseToTheirTokensAndTypes()
        {
            // "h" is the ViInt16 modifier in commands and responses alike.
            Assert.Equal(typeof(short), ((ScanfNumericToken)ScanfParser.ParseSpecifier("%hd")).DataType);
            Assert.Equal(typeof(short), ((PrintfNumericToken)PrintfParser.ParseSpecifier("%hd")).DataType);
            Assert.Equal(typeof(uint), ((ScanfNumericToken)ScanfParser.ParseSpecifier("%x")).DataType);
            Assert.Equal("[^,]", ((ScanfStringWithWhiteSpaceToken)ScanfParser.ParseSpecifier("%[^,]")).CharacterSet);
            Assert.Equal(ByteOrder.LittleEndian, ((ScanfRawBinaryToken)ScanfParser.ParseSpecifier("%#bLEy")).ByteOrder);
        }

        [Fact]
        public void OneTypeImportsBeforeItsAssemblyWhichIsResolvedWhenImportedInFull()
        {
            var asm = System.Reflection.Assembly.LoadFrom(Path.Combine(RepoPaths.Examples, "ExampleDriver", "bin", "Debug", "net10.0", "ExampleDriver.dll"));
            var type = (IviNetClass)IviNetAssemblyImporter.ImportType(asm.GetType("ExampleDriver.ExampleInstrument"));
            Assert.Contains(type.Methods, m => m.Name == "Measure");
            Assert.True(IviNetAssemblyImporter.ImportAssembly(asm, false).IsResolved);
        }

        [Fact]
        public void EnumCloneHasItsOwnMemberCommandMaps()
        {
            var original = new IviNetEnum();
            original.Members.Add(new IviNetEnumMember { Name = "A" });
            var clone = (IviNetEnum)original.Clone(new IviNetTypeCache());
            clone.Members["A"].InstrumentCommandMap.Add(string.Empty, new EnumMemberInstrumentCommandInfo { Command = "A" });
            Assert.Equal(0, original.Members["A"].InstrumentCommandMap.Count);
        }
    }
}

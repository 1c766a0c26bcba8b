namespace ZennoVex.Tests.Help
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using global::ObjectModelJobs;
    using Xunit;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Utility;

    public class IviComDriverHelpTests
    {
        [Fact]
        public void IviComDriverHelpOfAFactoryMadeDesignNamesEachMemberWithItsTypesInEachSyntaxAndLeavesNoToken()
        {
            // A new driver with its IVI-C wrapper, saved and imported again as GenerateDriverHelp reads it.
            var driver = Jobs.SaveAndImport(Jobs.NewIviComDriver(true, false, Jobs.AvailableInstrumentClasses()), Directory.CreateTempSubdirectory().FullName, "ExampleCom");
            // Without Direct I/O the wrapper has no attribute; one is added for its page.
            var root = driver.IviC.Library.RootNode;
            root.Attributes.Add(IviComDriverFactory.CreateIOTimeoutAttribute(root));
            var template = new IviComDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviComDriverHelpFolderPath("Standard")));
            var output = Directory.CreateTempSubdirectory().FullName;
            IviComDriverHelpGenerator.GenerateHelp(driver, template, output, "Help3", "ExCom", false, HelpFormats.All);

            Assert.Contains("<h1>Initialize Method</h1>", File.ReadAllText(Path.Combine(output, "IviDriverLib.IIviDriver.Initialize.htm")));
            Assert.Contains("<param name=\"Local\" value=\"IviDriverLib.IIviDriver.Initialize.htm\">", File.ReadAllText(Path.Combine(output, "ExCom.hhc")));
            var boolProperty = HelpPages.Text(output, "IviDriverLib.IIviDriverOperation.InterchangeWarningIo.htm");
            Assert.Contains("ReadOnly Property InterchangeWarningIo As Boolean", boolProperty);
            Assert.Contains("bool InterchangeWarningIo { get; }", boolProperty);
            Assert.Contains("HRESULT get_InterchangeWarningIo(VARIANT_BOOL* value);", boolProperty);
            Assert.Contains("ViStatus ExCom_Read(ViReal64* Reading);", HelpPages.Text(output, "ExCom_Read.htm"));
            Assert.True(File.Exists(Path.Combine(output, "ExCom.hhp")) && File.Exists(Path.Combine(output, "ExCom.hhk")) && File.Exists(Path.Combine(output, "ExCom.HxC")));
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
            // The attribute page's template places every section tag that its generator replaces.
            Assert.DoesNotContain("<div>--></div>", File.ReadAllText(Path.Combine(output, Filenames.GetIviFcAttributeFileName(root.Attributes.Single()))));
            HelpPages.AssertNoTemplateToken(output);
            HelpPages.AssertStyleSheetBesidePages(output);

            // The factory's design has no method with both a parameter and a return value; the example design's ExampleComMeasure has.
            var example = Jobs.ExampleComDesign(RepoPaths.Root);
            var exampleOutput = Directory.CreateTempSubdirectory().FullName;
            IviComDriverHelpGenerator.GenerateHelp(example, template, exampleOutput, "Help3", "ExampleIviCom", false, HelpFormats.All);
            Assert.Contains("HRESULT ExampleComMeasure(double Range, double* retVal);", HelpPages.Text(exampleOutput, "ExampleIviCom.IExampleIviComMeasurement.ExampleComMeasure.htm"));
        }

        [Fact]
        public void OrdinaryIviCAttributeOfATopLevelRepeatedCapabilityNamesItForItsIdentifier()
        {
            var driver = Jobs.NewIviComDriver(true, false, new string[0]);
            var root = driver.IviC.Library.RootNode;
            root.Attributes.Add(IviComDriverFactory.CreateIOTimeoutAttribute(root));
            var channel = new RepeatedCapability { Name = "Channel" };
            driver.RepeatedCapabilities.Add(channel);
            root.Attributes.Single().AssociatedRepeatedCapability = channel;
            // The attribute page and its parameter table show just the parameter descriptions.
            var folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(NimbusPaths.GetIviComDriverHelpFolderPath("Standard")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(folder, "IviCAttribute.htm"), "<html><!--%%PARAMETER_DESCRIPTIONS_SECTION%%--></html>");
            File.WriteAllText(Path.Combine(folder, "IviCFunctionParameterDescriptions.htm"), "<span><!--%%PARAMETER_DESCRIPTION_ENTRIES%%--></span>");
            File.WriteAllText(Path.Combine(folder, "Common_ParameterDescription.htm"), "<!--%%PARAMETER_DESCRIPTION%%-->");
            var output = Directory.CreateTempSubdirectory().FullName;
            IviComDriverHelpGenerator.GenerateHelp(driver, new IviComDriverHtmlTemplate(Directory.GetFiles(folder)), output, "Help3", "ExCom", false, HelpFormats.Help1);

            Assert.Contains("<span>Channel Channel</span>", File.ReadAllText(Path.Combine(output, Filenames.GetIviFcAttributeFileName(root.Attributes.Single()))));
        }

        [Fact]
        public void LinkOfAnIviCLibraryGivenAsAnObjectIsItsFunctionsAndAttributesPage()
        {
            var library = Jobs.NewIviComDriver(true, false, new string[0]).IviC.Library;

            Assert.Equal(IviComDriverHtmlFileGenerator.GetLink(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes), IviComDriverHtmlFileGenerator.GetLink((object)library));
        }

        [Fact]
        public void ComplianceNameOfADriverWithoutCInterfaceIsTheComOnlyText()
        {
            // Each compliance fragment names its kind; one page places the compliance token.
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "Page.htm"), "@@COMPLIANCE_NAME_INSTRUMENT_SPECIFIC@@");
            foreach (var kind in new[] { "IviCom", "IviComAndIviC", "IviComCustom", "IviComAndIviCCustom" })
                File.WriteAllText(Path.Combine(folder, "ComplianceName" + kind + "SpecificDriver.htm"), kind);
            var files = Directory.GetFiles(NimbusPaths.GetIviComDriverHelpFolderPath("Standard")).Where(f => !Path.GetFileName(f).StartsWith("ComplianceName")).Concat(Directory.GetFiles(folder)).ToList();
            var generator = new IviComDriverBoilerplateGenerator(new IviComDriverHtmlTemplate(files));

            Assert.Equal("IviCom", generator.GetHtmlFileContent("Page.htm", Jobs.NewIviComDriver(false, false, Jobs.AvailableInstrumentClasses())));
            Assert.Equal("IviComCustom", generator.GetHtmlFileContent("Page.htm", Jobs.NewIviComDriver(false, false, new string[0])));
            Assert.Equal("IviComAndIviC", generator.GetHtmlFileContent("Page.htm", Jobs.NewIviComDriver(true, false, Jobs.AvailableInstrumentClasses())));
        }
    }
}

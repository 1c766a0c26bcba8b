namespace ZennoVex.Tests.Help
{
    using System.IO;
    using System.Xml.Linq;
    using global::ObjectModelJobs;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Utility;

    public class IviComDriverHelpTests
    {
        [Fact]
        public void IviComDriverHelpOfAFactoryMadeDesignNamesEachMemberWithItsTypesInEachSyntaxAndLeavesNoToken()
        {
            // A new driver with its IVI-C wrapper, saved and imported again as GenerateDriverHelp reads it.
            var driver = Jobs.SaveAndImport(Jobs.NewIviComDriver(true, false, Jobs.AvailableInstrumentClasses()), Directory.CreateTempSubdirectory().FullName, "ExampleCom");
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
            HelpPages.AssertNoTemplateToken(output);
            HelpPages.AssertStyleSheetBesidePages(output);

            // The factory's design has no method with both a parameter and a return value; the example design's ExampleComMeasure has.
            var example = Jobs.ExampleComDesign(RepoPaths.Root);
            var exampleOutput = Directory.CreateTempSubdirectory().FullName;
            IviComDriverHelpGenerator.GenerateHelp(example, template, exampleOutput, "Help3", "ExampleIviCom", false, HelpFormats.All);
            Assert.Contains("HRESULT ExampleComMeasure(double Range, double* retVal);", HelpPages.Text(exampleOutput, "ExampleIviCom.IExampleIviComMeasurement.ExampleComMeasure.htm"));
        }
    }
}

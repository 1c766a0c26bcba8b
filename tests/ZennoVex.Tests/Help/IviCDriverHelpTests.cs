namespace ZennoVex.Tests.Help
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Utility;

    public class IviCDriverHelpTests
    {
        [Fact]
        public void IviCDriverHelpNamesEachFunctionInItsPageAndTheTableOfContents()
        {
            var driver = new IviCDriver { Name = "Acme4000", Vendor = "Acme", Copyright = "(c) Acme", DefaultInstrumentModel = "A4001" };
            var library = new IviCLibrary { Prefix = "acme4000" };
            driver.IviC = new IviCInfo(driver, library);
            library.RootNode.Functions.Add(new IviCFunction { Name = "Measure", DisplayName = "Measure", HelpSummary = "Takes one reading.", Library = library, ParentBranch = library.RootNode });

            var template = new IviCDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviCDriverHelpFolderPath("Standard")));
            var output = Directory.CreateTempSubdirectory().FullName;
            IviCDriverHelpGenerator.GenerateHelp(driver, template, output, "Help3", "acme4000", false, HelpFormats.All);

            var page = File.ReadAllText(Path.Combine(output, "acme4000_Measure.htm"));
            Assert.Contains("<h1>acme4000_Measure Function</h1>", page);
            Assert.Contains("Measure function", File.ReadAllText(Path.Combine(output, "acme4000.hhc")));
            Assert.True(File.Exists(Path.Combine(output, "acme4000.hhp")) && File.Exists(Path.Combine(output, "acme4000.hhk")));
            Assert.True(File.Exists(Path.Combine(output, "acme4000.HxC")));
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
            Assert.Contains("acme4000_Measure", XDocument.Load(Path.Combine(output, "Help3", "Help", "acme4000_Measure.htm")).Root.Value);
        }
    }
}

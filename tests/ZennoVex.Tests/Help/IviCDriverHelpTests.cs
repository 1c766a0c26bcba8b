namespace ZennoVex.Tests.Help
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using EvneVex.Utility;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Utility;

    public class IviCDriverHelpTests
    {
        private static IviCDriver NewDriver()
        {
            var driver = new IviCDriver { Name = "Acme4000", Vendor = "Acme", Copyright = "(c) Acme", DefaultInstrumentModel = "A4001" };
            var library = new IviCLibrary { Prefix = "acme4000" };
            driver.IviC = new IviCInfo(driver, library);
            library.RootNode.Functions.Add(new IviCFunction { Name = "Measure", DisplayName = "Measure", HelpSummary = "Takes one reading.", Library = library, ParentBranch = library.RootNode });
            return driver;
        }

        private static List<string> StandardTemplateFiles()
        {
            return Directory.GetFiles(NimbusPaths.GetIviCDriverHelpFolderPath("Standard")).ToList();
        }

        private static string Generate(IList<string> templateFiles)
        {
            var output = Directory.CreateTempSubdirectory().FullName;
            IviCDriverHelpGenerator.GenerateHelp(NewDriver(), new IviCDriverHtmlTemplate(templateFiles), output, "Help3", "acme4000", false, HelpFormats.All);
            return output;
        }

        [Fact]
        public void IviCDriverHelpNamesEachFunctionInItsPageAndTheTableOfContents()
        {
            var output = Generate(StandardTemplateFiles());

            Assert.Contains("<h1>acme4000_Measure Function</h1>", File.ReadAllText(Path.Combine(output, "acme4000_Measure.htm")));
            Assert.Contains("value=\"Measure function\"", File.ReadAllText(Path.Combine(output, "acme4000.hhc")));
            Assert.Contains("Compiled file=acme4000.chm", File.ReadAllText(Path.Combine(output, "acme4000.hhp")));
            Assert.True(File.Exists(Path.Combine(output, "acme4000.hhk")));
            Assert.Equal("IVI-C Acme4000 driver", XDocument.Load(Path.Combine(output, "acme4000.HxC")).Root.Attribute("Title").Value);
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
            Assert.Contains("acme4000_Measure", XDocument.Load(Path.Combine(output, "Help3", "Help", "acme4000_Measure.htm")).Root.Value);
            Assert.True(HelpViewerUtility.ParseHelp3MediaSource(Path.Combine(output, "Help3", "HelpContentSetup.msha"), out _, out _, out _, out var package, out _));
            Assert.True(File.Exists(Path.Combine(output, "Help3", package)));
        }

        [Fact]
        public void MissingTemplateFragmentEndsInFileNotFound()
        {
            var files = StandardTemplateFiles().Where(f => Path.GetFileName(f) != "IviCFunction.htm").ToList();

            var error = Assert.Throws<FileNotFoundException>(() => Generate(files));
            Assert.Equal("IviCFunction", error.FileName);
        }

        [Fact]
        public void TopicFileNameGivenTwiceInTheManifestIsRefused()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var files = StandardTemplateFiles().Select(f => Path.Combine(folder, Path.GetFileName(f))).ToList();
            StandardTemplateFiles().ForEach(f => File.Copy(f, Path.Combine(folder, Path.GetFileName(f))));
            var manifest = Path.Combine(folder, "Manifest.xml");
            File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("<Topic File=\"Installation.htm\" />", "<Topic File=\"Overview.htm\" />"));

            var error = Assert.Throws<InvalidOperationException>(() => Generate(files));
            Assert.Contains("Overview.htm", error.Message);
        }
    }
}

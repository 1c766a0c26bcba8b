namespace ZennoVex.Tests.Help
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using EvneVex.Utility;
    using global::ObjectModelJobs;
    using Xunit;
    using ZennoVex.Nimbus;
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

        /// <summary>A folder holding a copy of the Standard templates, for a test to change.</summary>
        private static string CopyOfStandardTemplates()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            StandardTemplateFiles().ForEach(f => File.Copy(f, Path.Combine(folder, Path.GetFileName(f))));
            return folder;
        }

        private static string Generate(DriverBase driver, IList<string> templateFiles)
        {
            var output = Directory.CreateTempSubdirectory().FullName;
            IviCDriverHelpGenerator.GenerateHelp(driver, new IviCDriverHtmlTemplate(templateFiles), output, "Help3", "ExC", false, HelpFormats.All);
            return output;
        }

        [Fact]
        public void IviCDriverHelpOfAFactoryMadeDesignNamesEachFunctionAndAttributeAccessorAndLeavesNoToken()
        {
            // A new driver with Direct I/O, saved and imported again as GenerateDriverHelp reads it.
            var driver = Jobs.SaveAndImport(Jobs.NewIviCDriver(true, Jobs.AvailableInstrumentClasses()), Directory.CreateTempSubdirectory().FullName, "ExampleC");
            var output = Generate(driver, StandardTemplateFiles());

            Assert.Contains("<h1>ExC_WriteBytes Function</h1>", File.ReadAllText(Path.Combine(output, "ExC_WriteBytes.htm")));
            Assert.Matches(@"ViStatus ExC_WriteBytes\(\w+ Vi, \w+ Packet Length, \w+\[ \] Packet, ", HelpPages.Text(output, "ExC_WriteBytes.htm"));
            Assert.Matches("(?s)ExC_IviDCPwrAttributeGetVi.*ExC_IviDCPwrAttributeSetVi", File.ReadAllText(Path.Combine(output, "EXC_ATTR_IO Timeout.htm")));
            Assert.Contains("<div>EXC_ATTR</div>", File.ReadAllText(Path.Combine(output, "ExC-lib-attributes.htm")));
            Assert.Contains("value=\"Read function\"", File.ReadAllText(Path.Combine(output, "ExC.hhc")));
            Assert.Contains("Compiled file=ExC.chm", File.ReadAllText(Path.Combine(output, "ExC.hhp")));
            Assert.True(File.Exists(Path.Combine(output, "ExC.hhk")));
            Assert.Equal("IVI-C ExampleC driver", XDocument.Load(Path.Combine(output, "ExC.HxC")).Root.Attribute("Title").Value);
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
            Assert.True(HelpViewerUtility.ParseHelp3MediaSource(Path.Combine(output, "Help3", "HelpContentSetup.msha"), out _, out _, out _, out var package, out _));
            Assert.True(File.Exists(Path.Combine(output, "Help3", package)));
            HelpPages.AssertNoTemplateToken(output);
            HelpPages.AssertStyleSheetBesidePages(output);
        }

        [Fact]
        public void OrdinaryAttributeOfATopLevelRepeatedCapabilityNamesItForItsIdentifier()
        {
            var driver = Jobs.NewIviCDriver(true, new string[0]);
            var channel = new RepeatedCapability { Name = "Channel" };
            driver.RepeatedCapabilities.Add(channel);
            driver.IviC.Library.GetAllAttributes().First(a => a.Kind == AttributeKind.Normal).AssociatedRepeatedCapability = channel;
            // The attribute page and its parameter table show just the parameter descriptions.
            var folder = CopyOfStandardTemplates();
            File.WriteAllText(Path.Combine(folder, "IviCAttribute.htm"), "<html>%ATTRIBUTE-PARAMETER-DESCRIPTION-SECTION%</html>");
            File.WriteAllText(Path.Combine(folder, "IviCFunctionParameterDescriptions.htm"), "<span>%ATTRIBUTE-PARAMETER-DESCRIPTIONS%</span>");
            File.WriteAllText(Path.Combine(folder, "Common_ParameterDescription.htm"), "%PARAMETER-DESCRIPTION%");
            var output = Generate(driver, Directory.GetFiles(folder).ToList());

            Assert.Contains("<a href=\"Channel\">Channel</a>", string.Concat(Directory.GetFiles(output, "*.htm").Select(File.ReadAllText)));
        }

        [Fact]
        public void MissingTemplateFragmentEndsInFileNotFound()
        {
            var files = StandardTemplateFiles().Where(f => Path.GetFileName(f) != "IviCFunction.htm").ToList();

            var error = Assert.Throws<FileNotFoundException>(() => Generate(NewDriver(), files));
            Assert.Equal("IviCFunction", error.FileName);
        }

        [Fact]
        public void TopicFileNameGivenTwiceInTheManifestIsRefused()
        {
            var folder = CopyOfStandardTemplates();
            var files = Directory.GetFiles(folder).ToList();
            var manifest = Path.Combine(folder, "Manifest.xml");
            File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("<Topic File=\"Installation.htm\" />", "<Topic File=\"Overview.htm\" />"));

            var error = Assert.Throws<InvalidOperationException>(() => Generate(NewDriver(), files));
            Assert.Contains("Overview.htm", error.Message);
        }
    }
}

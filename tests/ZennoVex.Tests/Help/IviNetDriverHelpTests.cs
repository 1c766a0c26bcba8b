namespace ZennoVex.Tests.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using global::ObjectModelJobs;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Utility;

    public class IviNetDriverHelpTests
    {
        [Fact]
        public void IviNetDriverHelpOfAFactoryMadeDesignNamesEachMethodWithItsParametersAndLeavesNoToken()
        {
            // A new driver with its IVI-C part and Direct I/O, saved and imported again as GenerateDriverHelp reads it.
            var design = Jobs.WithoutCorePlaceholderClasses(Jobs.NewIviNetDriver(true, true, Jobs.AvailableInstrumentClasses()));
            var driver = Jobs.SaveAndImport(design, Directory.CreateTempSubdirectory().FullName, "ExampleNet");
            var template = new IviNetDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviNetDriverHelpFolderPath("Standard")));
            var output = Directory.CreateTempSubdirectory().FullName;
            IviNetDriverHelpGenerator.GenerateHelp(driver, template, output, "Help3", "Acme.ExampleNet", false, HelpFormats.All);

            var page = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)driver.IviNet.Assembly.RootClass.FindMethodByName("WriteBytes", false));
            Assert.Contains("<h1>IExampleNetSystem.WriteBytes Method</h1>", File.ReadAllText(Path.Combine(output, page)));
            var syntax = HelpPages.Text(output, page);
            Assert.Contains("Sub WriteBytes(ByVal bytes As Byte[])", syntax);
            Assert.Contains("void WriteBytes(Byte[] bytes);", syntax);
            // The Help 1 and 2 project files take the assembly's FileName, which the design does not keep.
            Assert.Contains("<param name=\"Local\" value=\"" + page + "\">", File.ReadAllText(Directory.GetFiles(output, "*.hhc").Single()));
            Assert.Single(Directory.GetFiles(output, "*.hhp"));
            Assert.Single(Directory.GetFiles(output, "*.HxC"));
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
            HelpPages.AssertNoTemplateToken(output);
            HelpPages.AssertStyleSheetBesidePages(output);
        }

        [Fact]
        public void EventAndInterfacePagesShowTheAssemblyFileNameAndNameEachUnderItsOwnMarker()
        {
            var driver = Jobs.NewIviNetDriver(false, false, new string[0]);
            var assembly = driver.IviNet.Assembly;
            assembly.Name = "Acme.ExampleNet";
            assembly.FileName = "Acme.ExampleNet.dll";
            var evt = new IviNetEvent { Name = "Changed", ParentType = assembly.RootInterface, Delegate = new IviNetDelegate(typeof(EventHandler)) };
            var template = new IviNetDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviNetDriverHelpFolderPath("Standard")));

            const string fileNameThenName = @"<div>Acme\.ExampleNet\.dll</div>\s*<div>Acme\.ExampleNet</div>";
            Assert.Matches(fileNameThenName, new IviNetEventHtmlFileGenerator(template).GetFileContent(evt, driver, false));
            Assert.Matches(fileNameThenName, new IviNetInterfaceHtmlFileGenerator(template).GetFileContent(assembly.RootInterface, driver, false));
        }
    }
}

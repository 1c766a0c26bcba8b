namespace ZennoVex.Tests.Help
{
    using System.IO;
    using System.Xml.Linq;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Utility;

    public class IviComDriverHelpTests
    {
        [Fact]
        public void IviComDriverHelpNamesEachMethodInItsPageAndTheTableOfContents()
        {
            var driver = new IviComDriver { Name = "Acme4000", Vendor = "Acme", Copyright = "(c) Acme", DefaultInstrumentModel = "A4001" };
            var typeLib = new IviComTypeLibrary { Name = "Acme4000Lib", Namespace = "Acme4000Lib", FileName = "Acme4000.dll", AssemblyFileName = "Acme4000.Interop.dll" };
            var iviDriverLib = new IviComTypeLibrary { Name = IviComTypeLibrary.IviDriverTypeLibName, Namespace = IviComTypeLibrary.IviDriverTypeLibName, IsImported = true };
            iviDriverLib.Interfaces.Add(new IviComInterface { Name = "IIviDriver", TypeLibrary = iviDriverLib });
            var root = new IviComInterface { Name = "IAcme4000", TypeLibrary = typeLib };
            root.Methods.Add(new IviComMethod { Name = "Measure", HelpSummary = "Takes one reading.", Interface = root });
            typeLib.Interfaces.Add(root);
            typeLib.ReferencedTypeLibraries.Add(iviDriverLib);
            driver.IviCom = new IviComInfo(driver) { TypeLib = typeLib };

            var template = new IviComDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviComDriverHelpFolderPath("Standard")));
            var output = Directory.CreateTempSubdirectory().FullName;
            IviComDriverHelpGenerator.GenerateHelp(driver, template, output, "Help3", "Acme4000", false, HelpFormats.All);

            var page = Filenames.GetIviComMethodFileName(root.Methods["Measure"]);
            Assert.Contains("<h1>Measure Method</h1>", File.ReadAllText(Path.Combine(output, page)));
            Assert.Contains("<param name=\"Local\" value=\"" + page + "\">", File.ReadAllText(Path.Combine(output, "Acme4000.hhc")));
            Assert.True(File.Exists(Path.Combine(output, "Acme4000.hhp")) && File.Exists(Path.Combine(output, "Acme4000.hhk")) && File.Exists(Path.Combine(output, "Acme4000.HxC")));
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
        }
    }
}

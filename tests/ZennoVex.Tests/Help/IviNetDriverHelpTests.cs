namespace ZennoVex.Tests.Help
{
    using System.IO;
    using System.Xml.Linq;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Utility;

    public class IviNetDriverHelpTests
    {
        [Fact]
        public void IviNetDriverHelpNamesEachMethodInItsPageAndTheTableOfContents()
        {
            var driver = new IviNetDriver { Name = "Acme4000", Vendor = "Acme", Copyright = "(c) Acme", DefaultInstrumentModel = "A4001" };
            var cache = driver.IviNetTypeCache;

            var iviDriver = new IviNetAssembly(cache) { Name = IviNetAssembly.IviDriverAssemblyName, FileName = "Ivi.Driver.dll", DefaultNamespace = "Ivi.Driver" };
            var iIviDriver = new IviNetInterface { BaseName = "IIviDriver", Namespace = "Ivi.Driver", Assembly = iviDriver };
            iviDriver.AddType(iIviDriver);
            iviDriver.RootInterface = iIviDriver;

            var assembly = new IviNetAssembly(cache) { Name = "Acme.Acme4000", FileName = "Acme.Acme4000.dll", DefaultNamespace = "Acme.Acme4000" };
            assembly.ReferencedAssemblies.Add(iviDriver);
            assembly.ReferencedAssemblies.Add(IviNetAssemblyImporter.ImportAssembly(typeof(int).Assembly, false));
            var root = new IviNetInterface { BaseName = "IAcme4000", Namespace = "Acme.Acme4000", Assembly = assembly };
            assembly.AddType(root);
            assembly.RootInterface = root;
            root.Methods.Add(new IviNetMethod { Name = "Measure", HelpSummary = "Takes one reading.", ParentType = root, ReturnValueType = IviNetPrimitiveType.Double });
            var rootClass = new IviNetClass { BaseName = "Acme4000", Namespace = "Acme.Acme4000", Assembly = assembly };
            assembly.AddType(rootClass);
            assembly.RootClass = rootClass;
            rootClass.AddImplementedInterface(root, cache);
            driver.IviNet = new IviNetInfo(driver) { Assembly = assembly };

            var template = new IviNetDriverHtmlTemplate(Directory.GetFiles(NimbusPaths.GetIviNetDriverHelpFolderPath("Standard")));
            var output = Directory.CreateTempSubdirectory().FullName;
            IviNetDriverHelpGenerator.GenerateHelp(driver, template, output, "Help3", "Acme.Acme4000", false, HelpFormats.All);

            var page = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)rootClass.FindMethodByName("Measure", false));
            Assert.Contains("<h1>IAcme4000.Measure Method</h1>", File.ReadAllText(Path.Combine(output, page)));
            Assert.Contains("<param name=\"Local\" value=\"" + page + "\">", File.ReadAllText(Path.Combine(output, "Acme.Acme4000.hhc")));
            Assert.True(File.Exists(Path.Combine(output, "Acme.Acme4000.hhp")) && File.Exists(Path.Combine(output, "Acme.Acme4000.hhk")) && File.Exists(Path.Combine(output, "Acme.Acme4000.HxC")));
            Assert.All(Directory.GetFiles(Path.Combine(output, "Help3", "Help"), "*.htm"), f => XDocument.Load(f));
        }
    }
}

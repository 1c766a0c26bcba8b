namespace ZennoVex.Tests.Help
{
    using System.IO;
    using EvneVex.Utility;
    using System.Xml.Linq;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.Help.ObjectModel;
    using ZennoVex.Utility;

    public class HelpWriterTests
    {
        [Fact]
        public void HelpProjectIsWrittenAsHelp1Help2AndHelp3()
        {
            var output = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(output, "Html"));
            var html = "<html><head><title>Measure Method</title></head><body><h1>Measure Method</h1><p>Takes a reading.<br></p><a href=\"Measure.htm\">again</a></body></html>";
            File.WriteAllText(Path.Combine(output, "Html", "Measure.htm"), html);

            var project = new HelpProject("Example") { Title = "Acme - Example", Vendor = "Acme", Product = "Example" };
            project.Topics.Add(new HelpTopic(Path.Combine("Html", "Measure.htm"), html));
            project.TableOfContents.ChildNodes.Add(new HelpTableOfContentsNode("Measure Method", Path.Combine("Html", "Measure.htm"), null));
            project.FinalizeTableOfContents();

            Help1xGenerator.WriteAllFiles(project, output);
            Help20Generator.WriteAllFiles(project, "Example IVI Driver", output);
            Help30Generator.WriteAllFiles(project, output, "Help3", "Example", false);

            Assert.Contains("Compiled file=Example.chm", File.ReadAllText(Path.Combine(output, "Example.hhp")));
            Assert.Contains("value=\"Measure Method\"", File.ReadAllText(Path.Combine(output, "Example.hhc")));
            Assert.True(File.Exists(Path.Combine(output, "Example.hhk")));
            Assert.Equal("Example IVI Driver", XDocument.Load(Path.Combine(output, "Example.HxC")).Root.Attribute("Title").Value);
            var page = XDocument.Load(Path.Combine(output, "Help3", "Help", "Measure.htm"));
            Assert.Contains("Measure Method", page.Root.Value);
            Assert.True(HelpViewerUtility.ParseHelp3MediaSource(Path.Combine(output, "Help3", "HelpContentSetup.msha"), out _, out _, out _, out var package, out _));
            Assert.Equal("Example.mshc", package);
            Assert.True(File.Exists(Path.Combine(output, "Help3", package)));
        }
    }
}

namespace ZennoVex.Tests.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using Xunit;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Utility;

    public class HelpTemplateTests
    {
        private static string[] StandardIviCTemplateFiles()
        {
            return Directory.GetFiles(NimbusPaths.GetIviCDriverHelpFolderPath("Standard"));
        }

        [Fact]
        public void MissingTemplateFragmentEndsInFileNotFound()
        {
            var files = StandardIviCTemplateFiles().Where(f => Path.GetFileName(f) != "IviCFunction.htm").ToList();
            var template = new IviCDriverHtmlTemplate(files);

            var error = Assert.Throws<FileNotFoundException>(() => template.IviCFunctionFileContent);
            Assert.Equal("IviCFunction", error.FileName);
        }

        [Fact]
        public void ContentFileNameGivenTwiceIsRefused()
        {
            var extra = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Overview.htm");
            File.WriteAllText(extra, "<html><body><h1>Overview</h1></body></html>");

            Assert.Throws<ArgumentException>(() => new IviCDriverHtmlTemplate(StandardIviCTemplateFiles().Append(extra).ToList()));
        }
    }
}

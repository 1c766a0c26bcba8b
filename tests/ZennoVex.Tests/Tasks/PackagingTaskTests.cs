namespace ZennoVex.Tests.Tasks
{
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.Build.Framework;
    using Microsoft.Build.Utilities;
    using Xunit;
    using ZennoVex.Nimbus.Build.Tasks;

    public class PackagingTaskTests
    {
        [Fact]
        public void ZipFolderZipsTheExampleFolderFromMSBuild()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("ZipFolder", outFolder);

            Assert.True(run.ExitCode == 0, run.Output);
            using (var zip = ZipFile.OpenRead(Path.Combine(outFolder, "Example.zip")))
            {
                Assert.Equal(new[] { "driver.ini", "readme.txt" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
        }

        [Fact]
        public void ZipFolderFailsOnAMissingFolder()
        {
            var host = new TaskHost();
            var folder = TaskHost.NewFolder();
            var task = new ZipFolder { BuildEngine = host, InputFolderPath = Path.Combine(folder, "missing"), OutputFilePath = Path.Combine(folder, "x.zip") };

            Assert.False(task.Execute());
            Assert.Contains("not found", Assert.Single(host.Errors));
        }

        [Fact]
        public void UpdateFileRewritesTheMatchesInTwoFiles()
        {
            var folder = TaskHost.NewFolder();
            var files = new[] { "AssemblyInfo.cs", "Driver.rc" }.Select(name =>
            {
                var path = Path.Combine(folder, name);
                File.Copy(Path.Combine(RepoPaths.Examples, "update", name), path);
                return (ITaskItem)new TaskItem(path);
            }).ToArray();
            var task = new UpdateFile { BuildEngine = new TaskHost(), Files = files, Regex = @"0\.0\.0\.0", ReplacementText = "1.2.3.4" };

            Assert.True(task.Execute());
            foreach (var file in files)
            {
                var text = File.ReadAllText(file.ItemSpec);
                Assert.Contains("1.2.3.4", text);
                Assert.DoesNotContain("0.0.0.0", text);
            }
        }

        [Fact]
        public void InstallConfigurationToDefaultMasterMergesTheExampleStoreFromMSBuild()
        {
            var run = TaskHost.RunExample("InstallConfigurationToDefaultMaster", TaskHost.NewFolder());

            Assert.True(run.ExitCode == 0, run.Output);
            var master = XDocument.Load(ConfigStoreUtility.ConfigStoreUtility.MasterStorePath);
            Assert.Contains(master.Root.Element("SoftwareModules").Elements(), e => (string)e.Element("Name") == "ExampleDriver");
        }

        [Fact]
        public void MakeCabWritesACabinetThatGcabListsFromMSBuild()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("MakeCab", outFolder);

            Assert.True(run.ExitCode == 0, run.Output);
            var list = TaskHost.Run("gcab", "-t", Path.Combine(outFolder, "Example.cab"));
            Assert.Equal("Example.inf", list.Output.Trim());
        }

        [Fact]
        public void SignFileSignsTheExampleFileThroughTheSignToolStandInFromMSBuild()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("SignFile", outFolder);

            Assert.True(run.ExitCode == 0, run.Output);
            var verify = TaskHost.Run("osslsigncode", "verify", "-CAfile", Path.Combine(RepoPaths.Examples, "signing", "ExampleSigning.crt"),
                "-in", Path.Combine(outFolder, "sign", "ZennoVex.Nimbus.Build.Tasks.dll"));
            Assert.Contains("Signature verification: ok", verify.Output);
        }
    }
}

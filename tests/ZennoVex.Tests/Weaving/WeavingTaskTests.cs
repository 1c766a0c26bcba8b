namespace ZennoVex.Tests.Weaving
{
    using System.IO;
    using System.Linq;
    using System.Text;
    using Xunit;
    using ZennoVex.Nimbus.Build.Tasks;
    using ZennoVex.Tests.Tasks;

    /// <summary>The tasks that read the example driver assembly (examples/ExampleDriver).</summary>
    public class WeavingTaskTests
    {
        private static string ExampleDriverDir
        {
            get { return Path.Combine(RepoPaths.Examples, "ExampleDriver", "bin", "Debug", "net10.0"); }
        }

        [Fact]
        public void GenerateVersionIdFileWritesTheDriversVersionResourceFromMSBuild()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("GenerateVersionIdFile", outFolder);

            Assert.True(run.ExitCode == 0, run.Output);
            var text = Encoding.Unicode.GetString(File.ReadAllBytes(Path.Combine(outFolder, "ExampleDriver.VersionId.dll")));
            Assert.Contains("Example Instruments", text);
            Assert.Contains("Example Driver", text);
            Assert.Contains("1.2.3.4", text);
        }

        [Fact]
        public void GenerateConfigStoreFileStopsOnAnAssemblyWithoutADriverClass()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("GenerateConfigStoreFile", outFolder);

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains("defines no driver class", run.Output);
            Assert.False(File.Exists(Path.Combine(outFolder, "ExampleDriver.ConfigStore.xml")));
        }

        /// <summary>
        /// The example cannot define the driver contract types (their names are hidden), so the
        /// weaver stops while it sets up its handlers and writes nothing.
        /// </summary>
        [Fact]
        public void WeaveDriverReportsTheMissingContractTypesAndWritesNothing()
        {
            var host = new TaskHost();
            var outFolder = TaskHost.NewFolder();
            var references = File.ReadAllLines(Path.Combine(ExampleDriverDir, "ExampleDriver.references.txt"))
                .Select(path => (Microsoft.Build.Framework.ITaskItem)new Microsoft.Build.Utilities.TaskItem(path)).ToArray();
            var task = new WeaveDriver
            {
                BuildEngine = host,
                InputAssemblyPath = Path.Combine(ExampleDriverDir, "ExampleDriver.dll"),
                IntermediateOutputDirectory = outFolder,
                ResolvedReferences = references
            };

            Assert.False(task.Execute());
            Assert.Single(host.Errors);
            Assert.Empty(Directory.GetFiles(outFolder));
        }
    }
}

namespace ZennoVex.Tests.Tasks
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using EvneVex.Utility;
    using Xunit;
    using ZennoVex.Nimbus.Build.Tasks;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.Serialization;
    using ZennoVex.Nimbus.LicenseManager;
    using ZennoVex.Utility;

    /// <summary>
    /// The licensed tasks stop at their licence check; the code they run after it is called
    /// directly (private members through reflection).
    /// </summary>
    public class LicensedTaskTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Each licensed task, run from Example.proj, stops at its licence check.</summary>
        [Theory]
        [InlineData("CompileHelp2x")]
        [InlineData("MergeHelp3Content")]
        [InlineData("GenerateDriverHelp")]
        [InlineData("GenerateSetupDefineConstants")]
        public void LicensedTaskStopsAtTheLicenceCheck(string target)
        {
            var run = TaskHost.RunExample(target, TaskHost.NewFolder());

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains(LicenseHelper.NoLicenseServerMessage, run.Output);
        }

        [Fact]
        public void CompileHelp2xLogsTheErrorsInTheLogOfTheCompilerFoundThroughTheRegistry()
        {
            var folder = TaskHost.NewFolder();
            var project = Path.Combine(folder, "Broken.HxC");
            var log = Path.Combine(folder, "Broken.log");
            File.WriteAllText(project, "<HelpCollection><CompilerOptions><IncludeFile File=\"Missing.HxF\" /></CompilerOptions></HelpCollection>");
            TaskHost.Run(Path.Combine(CompileHelp2x.Help20CompilerDir, "hxcomp.exe"), "/s", project, "/mc", log);

            var host = new TaskHost();
            var task = new CompileHelp2x { BuildEngine = host };
            typeof(CompileHelp2x).GetProperty("ErrorsToIgnore", Private).SetValue(task, new string[0]);
            typeof(CompileHelp2x).GetProperty("WarningsToIgnore", Private).SetValue(task, new string[0]);
            typeof(CompileHelp2x).GetMethod("LogCompilerOutput", Private).Invoke(task, new object[] { File.ReadAllText(log) });

            Assert.Contains("Missing.HxF", Assert.Single(host.Errors));
        }

        [Fact]
        public void MergeHelp3ContentRegistersTheExampleNamespaceAndTakesARegisteredOneAsSuccess()
        {
            Environment.SetEnvironmentVariable("HELP_LIBRARY_DIR", TaskHost.NewFolder());
            var media = Path.Combine(RepoPaths.Examples, "help", "Help3", "HelpContentSetup.msha");
            Assert.True(HelpViewerUtility.ParseHelp3MediaSource(media, out _, out _, out _, out _, out var error), error);
            Assert.True(HelpViewerUtility.IsHelpViewer20Installed);

            var task = new MergeHelp3Content { BuildEngine = new TaskHost() };
            var launch = typeof(MergeHelp3Content).GetMethod("LaunchHelpLibraryManager", Private);
            var arguments = string.Format("/silentInstall /ns /vendor:Document /group:Help /product:ZennoVex /version:1.0 /source:\"{0}\"", media);

            Assert.True((bool)launch.Invoke(task, new object[] { HelpViewerUtility.Help20LibManagerPath, arguments }));
            // The second time the namespace is there: exit code 200, which counts as success.
            Assert.True((bool)launch.Invoke(task, new object[] { HelpViewerUtility.Help20LibManagerPath, arguments }));
        }

        [Fact]
        public void GenerateSetupDefineConstantsGetsOneTokenFromTheKeyPairAndFromItsDelaySignPublicKey()
        {
            // The key file is named relative to the driver project's folder, as the task resolves it.
            var keyPair = NimbusPathUtility.AbsolutePathFromRelativePath(Path.Combine("..", "Example.snk"), Path.Combine(RepoPaths.Examples, "designs"));
            var blob = File.ReadAllBytes(keyPair);
            Mscoree.StrongName.StrongNameGetPublicKey(null, blob, blob.Length, out var buffer, out var size);
            var publicKey = new byte[size];
            Marshal.Copy(buffer, publicKey, 0, size);
            Mscoree.StrongName.StrongNameFreeBuffer(buffer);
            var publicKeyFile = Path.Combine(TaskHost.NewFolder(), "Example.publickey");
            File.WriteAllBytes(publicKeyFile, publicKey);

            Assert.Equal(KeyUtility.CreateTokenStringFromPrivateKeyFile(keyPair), KeyUtility.CreateTokenStringFromPublicKeyFile(publicKeyFile));
        }

        [Fact]
        public void GenerateDriverHelpValidatesTheHelp3TopicsGeneratedForTheExampleCOMDriver()
        {
            var folder = TaskHost.NewFolder();
            var templates = Directory.GetFiles(Path.Combine(RepoPaths.Examples, "install", "HelpTemplates", "Standard", "IviCom")).ToList();
            var driver = XmlImporter.Import<IviComDriver>(File.ReadAllText(Path.Combine(RepoPaths.Examples, "designs", "ExampleIviCom.xml")));
            IviComDriverHelpGenerator.GenerateHelp(driver, new IviComDriverHtmlTemplate(templates), folder, "Help3", "ExampleIviCom", false, HelpFormats.Help3);

            var host = new TaskHost();
            var task = new GenerateDriverHelp { BuildEngine = host, Help3 = true, ValidateContent = true };
            Assert.True((bool)typeof(GenerateDriverHelp).GetMethod("ValidateHelpContent", Private).Invoke(task, new object[] { folder, "Help3" }));
            Assert.Contains(host.Messages, m => m.StartsWith("Validating") && !m.StartsWith("Validating 0 "));
            Assert.True(File.Exists(Path.Combine(folder, "Help3", "ExampleIviCom.mshc")));
        }
    }
}

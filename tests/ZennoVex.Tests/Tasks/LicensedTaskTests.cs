namespace ZennoVex.Tests.Tasks
{
    using Xunit;
    using ZennoVex.Nimbus.LicenseManager;

    public class LicensedTaskTests
    {
        /// <summary>Each licensed task, run from Example.proj, stops at its licence check.</summary>
        [Theory]
        [InlineData("CompileHelp2x")]
        [InlineData("MergeHelp3Content")]
        public void LicensedTaskStopsAtTheLicenceCheck(string target)
        {
            var run = TaskHost.RunExample(target, TaskHost.NewFolder());

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains(LicenseHelper.NoLicenseServerMessage, run.Output);
        }
    }
}

namespace ZennoVex.Tests.Utility
{
    using System.IO;
    using Xunit;
    using ZennoVex.Utility;

    public class UtilityTests
    {
        [Fact]
        public void InstallDirComesFromTheRegistryKeysShippedWithTheExample()
        {
            Assert.Equal(
                Path.GetFullPath(Path.Combine(RepoPaths.Examples, "install")),
                Path.GetFullPath(NimbusPaths.InstallDir));
        }
    }
}

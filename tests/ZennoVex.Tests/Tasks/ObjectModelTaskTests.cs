namespace ZennoVex.Tests.Tasks
{
    using System.IO;
    using Xunit;
    using ZennoVex.Nimbus.Build.Tasks;

    public class ObjectModelTaskTests
    {
        [Fact]
        public void MatlabBuilderWritesAWrapperPerInterfaceNamingItsMethodsAndProperties()
        {
            var driver = TaskHost.NewComDriver();
            var folder = TaskHost.NewFolder();

            new MatlabBuilder().BuildMatlab(driver.IviCom, folder);

            var wrapper = File.ReadAllText(Path.Combine(folder, "IExampleCom.m"));
            Assert.Contains("function [retVal] = Measure(obj, Range)", wrapper);
            Assert.Contains("[retVal] = obj.ComObject.Measure(Range);", wrapper);
            Assert.Contains("function set.Resolution(obj, value)", wrapper);
        }

        [Fact]
        public void AMissingDesignFileIsOnlyLoggedByATaskThatMaySkipIt()
        {
            var host = new TaskHost();
            var folder = TaskHost.NewFolder();
            var task = new GenerateMatlabWrapper { BuildEngine = host, NimbusDesignFilePath = Path.Combine(folder, "Missing.xml"), OutputFolder = folder };

            Assert.True(task.Execute());
            Assert.Empty(host.Errors);
            Assert.Contains(host.Messages, m => m.StartsWith("Skipping task GenerateMatlabWrapper"));
        }

        [Fact]
        public void AMissingDesignFileIsAnErrorForATaskThatNeedsIt()
        {
            var host = new TaskHost();
            var folder = TaskHost.NewFolder();
            var task = new GenerateSetupDefineConstants { BuildEngine = host, NimbusDesignFilePath = Path.Combine(folder, "Missing.xml"), NimbusProjectType = "IviComDriver", DriverProjectFilePath = folder };

            task.Execute();
            Assert.Contains("does not exist", Assert.Single(host.Errors));
        }
    }
}

namespace ZennoVex.Tests.Tasks
{
    using System.IO;
    using Xunit;
    using ZennoVex.Nimbus.Build.Tasks;

    public class ObjectModelTaskTests
    {
        [Fact]
        public void GenerateMatlabWrapperWritesWrapperFilesNamingTheExampleDriversMethodsFromMSBuild()
        {
            var outFolder = TaskHost.NewFolder();
            var run = TaskHost.RunExample("GenerateMatlabWrapper", outFolder);

            Assert.True(run.ExitCode == 0, run.Output);
            var wrapper = File.ReadAllText(Path.Combine(outFolder, "matlab", "IExampleIviComMeasurement.m"));
            Assert.Contains("classdef IExampleIviComMeasurement < handle", wrapper);
            Assert.Contains("function [retVal] = ExampleComMeasure(obj, Range)", wrapper);
            Assert.Contains("[retVal] = obj.ComObject.ExampleComMeasure(Range);", wrapper);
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

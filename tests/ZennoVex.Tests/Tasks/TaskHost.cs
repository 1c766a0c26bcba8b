namespace ZennoVex.Tests.Tasks
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Build.Framework;

    /// <summary>Runs a task in-process: a build engine that keeps what the task logs.</summary>
    internal sealed class TaskHost : IBuildEngine
    {
        public List<string> Errors { get; } = new List<string>();
        public List<string> Messages { get; } = new List<string>();

        public void LogErrorEvent(BuildErrorEventArgs e) { Errors.Add(e.Message); }
        public void LogWarningEvent(BuildWarningEventArgs e) { Messages.Add(e.Message); }
        public void LogMessageEvent(BuildMessageEventArgs e) { Messages.Add(e.Message); }
        public void LogCustomEvent(CustomBuildEventArgs e) { Messages.Add(e.Message); }
        public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) { return false; }
        public bool ContinueOnError { get { return false; } }
        public int LineNumberOfTaskNode { get { return 0; } }
        public int ColumnNumberOfTaskNode { get { return 0; } }
        public string ProjectFileOfTaskNode { get { return "test"; } }

        /// <summary>A fresh empty folder under the system temp folder.</summary>
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "zv-tasks-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Runs `dotnet msbuild examples/Example.proj -t:target` with the example's outputs sent to
        /// outFolder, and stubs/makecab on PATH as the README says; returns the exit code and the
        /// output.
        /// </summary>
        /// <summary>Runs a program and returns its exit code and output.</summary>
        public static (int ExitCode, string Output) Run(string fileName, params string[] arguments)
        {
            var startInfo = new ProcessStartInfo(fileName) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }
            return Run(startInfo);
        }

        public static (int ExitCode, string Output) RunExample(string target, string outFolder, params string[] properties)
        {
            var startInfo = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            startInfo.Environment["PATH"] = Path.Combine(RepoPaths.Root, "stubs", "makecab") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            foreach (var argument in new[] { "msbuild", Path.Combine(RepoPaths.Examples, "Example.proj"),
                "-t:" + target, "-nologo", "-nr:false", "-p:ExampleOut=" + outFolder + "/" })
            {
                startInfo.ArgumentList.Add(argument);
            }
            foreach (var property in properties)
            {
                startInfo.ArgumentList.Add("-p:" + property);
            }
            return Run(startInfo);
        }

        private static (int ExitCode, string Output) Run(ProcessStartInfo startInfo)
        {
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}

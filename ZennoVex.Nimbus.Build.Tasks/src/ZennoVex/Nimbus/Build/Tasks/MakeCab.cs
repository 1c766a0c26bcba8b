/*
 * Packs one input file into a cabinet by running makecab.exe from the Windows system folder as an
 * MSBuild task. Execute checks that the input exists, deletes any existing output, builds a
 * two-path command line, logs it and runs the tool inside a stopwatch scope that logs the elapsed
 * time. A non-zero exit code or any exception is logged as an error and gives a false result;
 * otherwise the task returns true.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace ZennoVex.Nimbus.Build.Tasks
{
    public class MakeCab : NimbusBuildTask
    {
        [Microsoft.Build.Framework.Required]
        public string InputFilePath { get; set; }

        [Microsoft.Build.Framework.Required]
        public string OutputFilePath { get; set; }

        public override bool Execute()
        {
            try
            {
                if (!File.Exists(InputFilePath))
                {
                    Log.LogError("Input file '{0}' not found.", InputFilePath);
                    return false;
                }

                // An existing output file is removed before makecab runs, so a cabinet from an
                // earlier build does not stay at the output path when this run fails.
                if (File.Exists(OutputFilePath))
                {
                    File.Delete(OutputFilePath);
                }

                var startInfo = new ProcessStartInfo
                {
                    FileName = MakeCabExePath,
                    Arguments = GenerateCommandLine(),
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                };

                Log.LogMessage("{0} {1}", startInfo.FileName, startInfo.Arguments);

                using (StartStopwatch())
                {
                    using (var process = Process.Start(startInfo))
                    {
                        // Standard output is read to the end, then the process is waited for:
                        // the end of its output can come before it exits, and checking ExitCode
                        // before the process ends would throw.
                        var standardOutput = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            Log.LogError("An error occurred while running makecab.exe. " +
                                         "Exit code: {0} " +
                                         "Standard output: {1}", process.ExitCode, standardOutput);
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "An exception has been caught while creating cabinet file.");
                return false;
            }
        }

        private string GenerateCommandLine()
        {
            // Both paths pass through FileUtil.TrimQuotes and are then wrapped in double quotes,
            // so for a.txt and b.cab the arguments read "a.txt" "b.cab" with the quotes included.
            return string.Format("\"{0}\" \"{1}\"", FileUtil.TrimQuotes(InputFilePath), FileUtil.TrimQuotes(OutputFilePath));
        }

        private string MakeCabExePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "makecab.exe"); }
        }
    }
}

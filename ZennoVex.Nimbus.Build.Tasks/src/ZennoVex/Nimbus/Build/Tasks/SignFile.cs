/*
 * Signs a file with SignTool as an MSBuild task and then timestamps it. Execute checks that both
 * the target and the tool exist, then runs SignTool once for each argument string from
 * GenerateCommandLines, logging each command line and timing each run. A run with a non-zero exit
 * code is logged with its cleaned standard error text, but the loop goes on to the next command.
 * The task returns true when at least one run exited with 0, and false after an exception.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// MSBuild task to sign a file.
    /// </summary>
    public class SignFile : NimbusBuildTask
    {
        #region Properties

        [Required]
        public string SignToolPath { get; set; }

        [Required]
        public string CertificateThumbprint { get; set; }

        public string TimeURL
        {
            get { return _timeURL; }
            set { _timeURL = value; }
        }

        [Required]
        public string SigningTarget { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Used as the /t timestamp server argument in both command lines unless the TimeURL
        /// property is set.
        /// </summary>
        private string _timeURL = "http://timestamp.verisign.com/scripts/timstamp.dll";

        #endregion

        public override bool Execute()
        {
            try
            {
                if (!File.Exists(SigningTarget))
                {
                    Log.LogError("Input file '{0}' not found.", SigningTarget);
                    return false;
                }

                if (!File.Exists(SignToolPath))
                {
                    Log.LogError("Application SignTool.exe not found. Expected at {0}.", SignToolPath);
                    return false;
                }

                // Stays false until some run exits with 0 and is never reset, so if signing fails
                // and the timestamp run succeeds the task still returns true.
                var signSucceeded = false;
                var commandLines = GenerateCommandLines();
                foreach (var commandLine in commandLines)
                {
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = SignToolPath,
                        Arguments = commandLine,
                        CreateNoWindow = true,
                        RedirectStandardError = true,
                        UseShellExecute = false
                    };

                    Log.LogMessage("{0} {1}", startInfo.FileName, startInfo.Arguments);
                    
                    using (StartStopwatch())
                    {
                        using (var process = Process.Start(startInfo))
                        {
                            // Only standard error is redirected; it is read to the end, and
                            // SignTool is waited for before ExitCode is read.
                            var standardError = process.StandardError.ReadToEnd();
                            process.WaitForExit();
                            if (process.ExitCode != 0)
                            {
                                Log.LogError("An error occurred while running SignTool.exe. " +
                                             "Exit code: {0} " +
                                             "Standard output: {1}", process.ExitCode, CleanupStandardErrorOutput(standardError));
                            }
                            else
                            {
                                signSucceeded = true;
                            }
                        }
                    }
                }

                return signSucceeded;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "An exception has been caught while signing file.");
                return false;
            }
        }

        /// <summary>
        /// Lazily yields two argument strings: a sign command with the /sha1 certificate thumbprint
        /// and /t server, then a timestamp command for the same file; the path passes through
        /// FileUtil.TrimQuotes and is wrapped in double quotes.
        /// </summary>
        private IEnumerable<string> GenerateCommandLines()
        {
            yield return
                string.Format("sign /v /sha1 {0} /t {1} \"{2}\"",
                              CertificateThumbprint, TimeURL, FileUtil.TrimQuotes(SigningTarget));
            yield return
                string.Format("timestamp /v /t {1} /p 0 \"{2}\"",
                              CertificateThumbprint, TimeURL, FileUtil.TrimQuotes(SigningTarget));
        }

        private string CleanupStandardErrorOutput(string output)
        {
            //Signtool writes this weird sequence at the end of its output and there is no way to stop it (it's not a standard UTF BOM...or everyone
            //is doing it wrong, although apparently it IS possible - http://stackoverflow.com/questions/7553891/how-to-disable-signtool-exe-beep)
            if (output.EndsWith("​​​"))
            {
                // When the suffix check matches, the last three characters are cut; any other text
                // is returned unchanged.
                return output.Substring(0, output.Length - 3);
            }
            return output;
        }
    }
}

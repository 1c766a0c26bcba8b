/*
 * Registers Help 3 content from a media source path with every Help Viewer version that the
 * HelpViewerUtility checks report as installed. After a license check, Execute stops with an error
 * when none of the four versions is found. Otherwise it visits 1.x, 2.0, 2.1 and 2.2 in that
 * order, and each installed one gets two runs of its Help Library Manager: a content install whose
 * result is ignored, then a namespace registration whose failure ends the task.
 * LaunchHelpLibraryManager runs the tool, reads its output and maps its exit code to success or
 * failure, accepting code 200 for namespace commands.
 */
using System;
using System.Diagnostics;
using EvneVex.Utility;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks
{
    public class MergeHelp3Content : NimbusBuildTask
    {
        [Required]
        public string HelpSourceMediaPath { get; set; }

        /// <summary>
        /// When true, "/silentInstall " is put before the namespace-registration arguments for
        /// every version; the content install commands are built without it.
        /// </summary>
        [Required]
        public bool SilentInstall { get; set; }

        public override bool Execute()
        {
            // The license check runs outside the try block, so an exception from it leaves Execute
            // rather than being logged and turned into false.
            ValidateLicense();

            // Check that Help Viever is installed
            if (!HelpViewerUtility.IsHelpViewer1xInstalled &&
                !HelpViewerUtility.IsHelpViewer20Installed &&
                !HelpViewerUtility.IsHelpViewer21Installed &&
                !HelpViewerUtility.IsHelpViewer22Installed)
            {
                Log.LogError("Help Library Manager is not installed on this machine. \r\n" +
                    "Contact your Systems Administrator.", new object[0]);
                return false;
            }

            using (StartStopwatch())
            {
                try
                {
                    // The prefix ends in a space so it can sit directly before "/ns", giving
                    // "/silentInstall /ns ..." when SilentInstall is true and "/ns ..." otherwise.
                    var prefix = SilentInstall ? "/silentInstall " : string.Empty;
                    // If 1x is installed, use 1x library manager
                    if (HelpViewerUtility.IsHelpViewer1xInstalled)
                    {
                        Log.LogMessage("HelpViewer 1.X detected, using HelpViewer 1.X to install 2.X and 3.X mshProj.");
                        string path, name, version, culture, error;
                        // The media source path is split into path, product name and version for
                        // the 1.x install command; if it cannot be parsed, the task fails before
                        // any library manager is launched.
                        if (!HelpViewerUtility.ParseHelp3MediaSource(HelpSourceMediaPath, out path, out name, out version, out culture, out error))
                        {
                            // The parser's error text is added to the log message only when it
                            // supplies one.
                            if (!string.IsNullOrEmpty(error))
                            {
                                Log.LogError("Provided path \"{0}\" is not a valid Help 3 media source.\r\nDetails: {1}", HelpSourceMediaPath, error);
                            }
                            else
                            {
                                Log.LogError("Provided path \"{0}\" is not a valid Help 3 media source.", HelpSourceMediaPath);
                            }
                            return false;
                        }
                        var arguments = string.Format("\"{0}\" /product \"{1}\" /version {2}", path, name, version);
                        // The result of this install run is not checked, so its failure does not
                        // stop the task, although LaunchHelpLibraryManager still logs a non-zero
                        // exit as an error.
                        LaunchHelpLibraryManager(HelpViewerUtility.Help1xLibManagerPath, arguments);

                        arguments = string.Format("{0}/ns /vendor:Document /group:Help /product:ZennoVex /version:1.0 /source:\"{1}\"", prefix, HelpSourceMediaPath);
                        // Only the namespace registration decides whether the task goes on; a
                        // false result here returns before any later version is handled.
                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help1xLibManagerPath, arguments))
                        {
                            return false;
                        }
                    }
                    // If 2x is installed, use 2x library manager to install 2x and 3x mshProj
                    if (HelpViewerUtility.IsHelpViewer20Installed)
                    {
                        Log.LogMessage("HelpViewer 2.0 detected, using HelpViewer 2.0 to install 2.X and 3.X mshProj.");

                        // Versions 2.0, 2.1 and 2.2 use identical install and namespace arguments
                        // and differ only in the library manager path passed in.
                        var arguments = string.Format("/silentUpdate /productid Document /version 1.0 /brandid Help /bookid ZennoVex /locale en-US /sourceMedia \"{0}\"", HelpSourceMediaPath);
                        LaunchHelpLibraryManager(HelpViewerUtility.Help20LibManagerPath, arguments);

                        arguments = string.Format("{0}/ns /vendor:Document /group:Help /product:ZennoVex /version:1.0 /source:\"{1}\"", prefix, HelpSourceMediaPath);
                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help20LibManagerPath, arguments))
                        {
                            return false;
                        }
                    }
                    // If 2.1 is installed, use 2.1 library manager to install 2x and 3x mshProj
                    if (HelpViewerUtility.IsHelpViewer21Installed)
                    {
                        Log.LogMessage("HelpViewer 2.1 detected, using HelpViewer 2.1 to install 2.X and 3.X mshProj.");

                        var arguments = string.Format("/silentUpdate /productid Document /version 1.0 /brandid Help /bookid ZennoVex /locale en-US /sourceMedia \"{0}\"", HelpSourceMediaPath);
                        LaunchHelpLibraryManager(HelpViewerUtility.Help21LibManagerPath, arguments);

                        arguments = string.Format("{0}/ns /vendor:Document /group:Help /product:ZennoVex /version:1.0 /source:\"{1}\"", prefix, HelpSourceMediaPath);
                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help21LibManagerPath, arguments))
                        {
                            return false;
                        }
                    }
                    // If 2.2 is installed, use 2.2 library manager to install 2x and 3x mshProj
                    if (HelpViewerUtility.IsHelpViewer22Installed)
                    {
                        Log.LogMessage("HelpViewer 2.2 detected, using HelpViewer 2.2 to install 2.X and 3.X mshProj.");

                        var arguments = string.Format("/silentUpdate /productid Document /version 1.0 /brandid Help /bookid ZennoVex /locale en-US /sourceMedia \"{0}\"", HelpSourceMediaPath);
                        LaunchHelpLibraryManager(HelpViewerUtility.Help22LibManagerPath, arguments);

                        arguments = string.Format("{0}/ns /vendor:Document /group:Help /product:ZennoVex /version:1.0 /source:\"{1}\"", prefix, HelpSourceMediaPath);
                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help22LibManagerPath, arguments))
                        {
                            return false;
                        }
                    }

                    Log.LogMessage("Successfully installed ZennoVex Core help file 3.X mshProj into HelpViewer.");
                    return true;
                }
                catch (Exception ex)
                {
                    Log.LogErrorFromException(ex, true, true, "An exception has been caught while installing HelpViewer mshProj.");
                    return false;
                }
            }
        }


        private bool LaunchHelpLibraryManager(string helpLibraryManagerPath, string commandLineArguments)
        {
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = helpLibraryManagerPath;
            startInfo.Arguments = commandLineArguments;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;

            using (var process = Process.Start(startInfo))
            {                
                // The redirected output is drained first, then the tool is waited for before
                // ExitCode is read.
                var standardOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Exit code 200 counts as success only for commands whose arguments contain "/ns"
                // in any letter case; for example a namespace run exiting with 200 returns true,
                // while an install run exiting with 200 is logged and returns false.
                if (commandLineArguments.ToLower().Contains("/ns") && process.ExitCode == 200)
                {
                    //Naturally the exit code is indicating failure, but this actually means the Namespace was already there, so the
                    //existance of the namespace is good news
                }
                else
                {
                    if (process.ExitCode != 0)
                    {
                        Log.LogError("An error occurred while running Help Library Manager.\n" +
                                     "Exit code: {0}\n" +
                                     "Standard output: {1}", process.ExitCode, standardOutput);
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

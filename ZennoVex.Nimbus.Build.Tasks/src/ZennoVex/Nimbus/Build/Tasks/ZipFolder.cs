/*
 * Zips a folder into a single archive file with System.IO.Compression.ZipFile, after a
 * FolderUtility.EnsureContainingFolderExists call on the output path and, by default, deleting any
 * file already at that path.
 */
using System;
using EvneVex.Utility;
using Microsoft.Build.Framework;
using System.IO;

namespace ZennoVex.Nimbus.Build.Tasks
{
    public class ZipFolder : NimbusBuildTask
    {
        private bool _overwriteOutputFile = true;

        [Required]
        public string InputFolderPath { get; set; }

        [Required]
        public string OutputFilePath { get; set; }

        public bool OverwriteOutputFile
        {
            get { return _overwriteOutputFile; }
            set { _overwriteOutputFile = value; }
        }

        public override bool Execute()
        {
            try
            {
                if (!Directory.Exists(InputFolderPath))
                {
                    Log.LogError("Input folder '{0}' not found.", InputFolderPath);
                    return false;
                }
                
                FolderUtility.EnsureContainingFolderExists(OutputFilePath);

                if (OverwriteOutputFile && File.Exists(OutputFilePath))
                {
                    File.Delete(OutputFilePath);
                }

                // CreateFromDirectory throws IOException when the output file exists, so with
                // OverwriteOutputFile false an existing archive ends in a logged error and a false
                // result.
                System.IO.Compression.ZipFile.CreateFromDirectory(InputFolderPath, OutputFilePath);

                return true;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "An exception has been caught while zipping folder.");
                return false;
            }
        }
    }
}

namespace EvneVex.Utility
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Utility for copying folders from one place to another.
    /// </summary>
    public static class FolderUtility
    {
        /// <summary>
        /// The target folder and its subfolders are created when missing. Existing target files
        /// are overwritten, because WriteAllBytes replaces them.
        /// </summary>
        public static void Copy(string sourceFolder, string targetFolder)
        {
            if (null == sourceFolder)
            {
                throw new ArgumentNullException("sourceFolder");
            }
            if (null == targetFolder)
            {
                throw new ArgumentNullException("targetFolder");
            }

            FolderUtility.EnsureExists(targetFolder);

            // copy all the files in the current folder
            foreach (var path in Directory.GetFiles(sourceFolder))
            {
                // Each file is read whole into memory before it is written, so a very large file
                // needs memory equal to its size.
                File.WriteAllBytes(Path.Combine(targetFolder, Path.GetFileName(path)), File.ReadAllBytes(path));
            }

            // recurse into the subfolders to copy their files
            foreach (var path in Directory.GetDirectories(sourceFolder))
            {
                var targetSubFolder = Path.Combine(targetFolder, Path.GetFileName(path));
                FolderUtility.EnsureExists(targetSubFolder);
                FolderUtility.Copy(path, targetSubFolder);
            }
        }

        /// <summary>
        /// Recursively create a folder that contains the file (note: only folders in this file are guaranteed to exist afterwards).
        /// </summary>
        /// <param name="filePath">Empty file that should have its containing folder created.</param>
        public static void EnsureContainingFolderExists(string filePath)
        {
            if (null == filePath)
            {
                throw new ArgumentNullException("filePath");
            }
            // A bare file name gives an empty directory name, which needs no folder created, and a
            // root path gives null, which makes EnsureExists throw.
            var folderPath = Path.GetDirectoryName(filePath);
            if (folderPath != string.Empty)
            {
                FolderUtility.EnsureExists(folderPath);
            }
        }

        /// <summary>
        /// Recursively create a folder if it does not already exist.
        /// </summary>
        /// <param name="folderPath">Path to the folder to be created.</param>
        public static void EnsureExists(string folderPath)
        {
            if (null == folderPath)
            {
                throw new ArgumentNullException("folderPath");
            }

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// A missing folder makes the Directory calls throw rather than return false.
        /// </summary>
        public static bool IsEmpty(string folderPath)
        {
            return !Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories).Any();
        }

        public static void CopyFile(string sourceFilePath, string targetFilePath, bool overwrite)
        {
            // The target's parent folder is created first, because CopyTo does not create folders.
            EnsureContainingFolderExists(targetFilePath);
            var sourceInfo = new FileInfo(sourceFilePath);
            var targetInfo = sourceInfo.CopyTo(targetFilePath, overwrite);
            // Resets the copied file's attributes, so a read-only source does not give a read-only
            // copy that later overwrites would fail on.
            targetInfo.Attributes = FileAttributes.Normal;
        }
    }
}

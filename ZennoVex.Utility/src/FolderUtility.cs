namespace ZennoVex.Utility
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security;

    /// <summary>
    /// FolderUtility supports copying folders and files and ensuring folders exist.
    /// </summary>
    public static class FolderUtility
    {
        /// <summary>
        /// Copy folder to folder
        /// </summary>
        /// <param name="sourceFolder">folder copy from</param>
        /// <param name="targetFolder">folder copy to</param>
        public static void Copy(string sourceFolder, string targetFolder)
        {
            if (sourceFolder == null)
            {
                throw new ArgumentNullException("sourceFolder");
            }

            if (targetFolder == null)
            {
                throw new ArgumentNullException("targetFolder");
            }

            EnsureExists(targetFolder);

            // copy file to target folder
            foreach (string f in Directory.GetFiles(sourceFolder))
            {
                string s = Path.Combine(targetFolder, Path.GetFileName(f));
                // Files are copied as whole byte arrays held in memory, and an existing target
                // file is overwritten without keeping its attributes.
                File.WriteAllBytes(s, File.ReadAllBytes(f));
            }

            // copy subfolder to target subfolder
            foreach (string f in Directory.GetDirectories(sourceFolder))
            {
                string s = Path.Combine(targetFolder, Path.GetFileName(f));
                // Each subfolder is created before recursing, because the recursive call writes
                // files into it straight away.
                EnsureExists(s);
                Copy(f, s);
            }
        }

        /// <summary>
        /// Ensures the folder containing a given file path, exists, creating it as nessecary
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public static void EnsureContainingFolderExists(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            string folderPath = Path.GetDirectoryName(filePath);
            // A bare file name such as "a.txt" has no folder part, so there is nothing to create.
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }

            EnsureExists(folderPath);
        }

        /// <summary>
        /// Ensures a given folder path exists
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        public static void EnsureExists(string folderPath)
        {
            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath");
            }

            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Determines whether the specied folder is entirely empt (no files within, or within sub-folders)
        /// </summary>
        /// <param name="folderPath">Path to search</param>
        /// <returns>Returns true if emptry, else false</returns>
        public static bool IsEmpty(string folderPath)
        {
            // Files are searched in every sub-folder, so empty sub-folders leave the folder
            // empty. A missing folder throws.
            return !Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories).Any();
        }

        /// <summary>
        /// Copies a file, creating a fully qualified path for the containing folder if it does not exist and removing ReadOnly attribute if present.
        /// </summary>
        /// <param name="sourceFilePath">Fully qualified file path to act as source of contents and attributes</param>
        /// <param name="targetFilePath">Fully qualified file path to target for contents and attributes</param>
        /// <param name="overwrite">Set to true to overwrite target if it exists, otherwise false to throw an exception</param>
        public static void CopyFile(string sourceFilePath, string targetFilePath, bool overwrite)
        {
            // The target folder must exist before CopyTo, which does not create folders.
            EnsureContainingFolderExists(targetFilePath);
            FileInfo sourceFileInfo, resultantFileInfo;
            sourceFileInfo = new FileInfo(sourceFilePath);
            resultantFileInfo = sourceFileInfo.CopyTo(targetFilePath, overwrite);
            // Setting Normal clears ReadOnly and every other attribute copied from the source.
            resultantFileInfo.Attributes = FileAttributes.Normal;
        }
    }
}

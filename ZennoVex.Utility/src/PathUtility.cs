namespace ZennoVex.Utility
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// PathUtility functions manage relative and absolute paths, and also determining whether a path is readonly.
    /// </summary>
    public static class PathUtility
    {
        /// <summary>
        /// Returns true if path exists and is readonly.
        /// If file does not exist, returns false as path is not readonly.
        /// </summary>
        /// <param name="path">file path to check.</param>
        /// <returns>bool IfReadOnlyFalseOtherwise True</returns>
        public static bool IsReadOnly(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (path.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "path");
            }

            bool fileIsReadOnly = false;

            // Verify existence and set ReadOnly to false
            FileInfo fi = new FileInfo(path);
            // A missing file gives false, not an exception, because Exists is checked before
            // Attributes is read.
            if (fi.Exists && (fi.Attributes & FileAttributes.ReadOnly) != 0)
            {
                fileIsReadOnly = true;
            }

            return fileIsReadOnly;
        }

        /// <summary>
        /// Sets file as writable.
        /// path to file.
        /// </summary>
        /// <param name="path">file to set as witeable.</param>
        public static void MakeWritable(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (path.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "path");
            }

            // Verify existence and set ReadOnly to false
            File.SetAttributes(path, File.GetAttributes(path) & (~FileAttributes.ReadOnly));
        }

        /// <summary>
        /// Given a relative path and a current folder, return an absolute path.
        /// If the given relative path is already absolute, it is simply returned.
        /// Note that the current folder should, for most cases, be a folder not a file path,
        /// since the absolute path is derived using RtlPathCombine, and this method ignores
        /// the filename component of the provided current folder.
        /// </summary>
        /// <param name="relativePath">String to relative path</param>
        /// <param name="currentFolder">String to current folder</param>
        /// <returns>Returns string to an absolute path</returns>
        public static string AbsolutePathFromRelativePath(string relativePath, string currentFolder)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            if (relativePath.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "relativePath");
            }

            if (currentFolder == null)
            {
                throw new ArgumentNullException("currentFolder");
            }

            if (currentFolder.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "currentFolder");
            }

            // Path.Combine keeps a rooted relativePath, and GetFullPath resolves the result
            // without switching the process-wide current directory, which other threads share.
            string absolutePath = Path.GetFullPath(Path.Combine(currentFolder, relativePath));

            return absolutePath;
        }

        /// <summary>
        /// Given a relative path and a current folder, return an absolute folder.
        /// If the given relative path is already absolute, it is simply returned.
        /// Note that the current folder should, for most cases, be a folder not a file path,
        /// since the absolute path is derived using RtlPathCombine, and this method ignores
        /// the filename component of the provided current folder.
        /// </summary>
        /// <param name="relativePath">String to relative path</param>
        /// <param name="currentFolder">String to current folder</param>
        /// <returns>Returns string to an absolute folder</returns>
        public static string AbsoluteFolderFromRelativeFolder(string relativePath, string currentFolder)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            if (relativePath.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "relativePath");
            }

            if (currentFolder == null)
            {
                throw new ArgumentNullException("currentFolder");
            }

            if (currentFolder.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "currentFolder");
            }

            // Takes the same route as the file form; no trailing separator is added to mark a
            // folder.
            return AbsolutePathFromRelativePath(relativePath, currentFolder);
        }

        /// <summary>
        /// Determines the relative path from one folder to another.  e.g., if the fromFolderPath is
        /// c:\fruit\apples and the toFolderPath is c:\fruit\oranges, then the relative path is ..\oranges
        /// </summary>
        /// <param name="fromFolderPath">Folder from which path is to be relative</param>
        /// <param name="toFolderPath">Folder to which path is to be relative</param>
        /// <returns>String containing relative path</returns>
        public static string FolderRelativeToFolder(string fromFolderPath, string toFolderPath)
        {
            if (fromFolderPath == null)
            {
                throw new ArgumentNullException("fromFolderPath");
            }

            if (fromFolderPath.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "fromFolderPath");
            }

            if (toFolderPath == null)
            {
                throw new ArgumentNullException("toFolderPath");
            }

            if (toFolderPath.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "toFolderPath");
            }

            // The value 16 is the documented FILE_ATTRIBUTE_DIRECTORY flag, telling the API to
            // treat both paths as folders.
            const int FILE_ATTRIBUTE_DIRECTORY = 16;

            // The buffer holds 1024 characters; the API expects at least MAX_PATH, which is 260.
            StringBuilder relativePath = new StringBuilder(1024);
            // The return value is not checked; if the API finds no relative path, such as between
            // two drives, the buffer stays empty.
            NativeMethods.PathRelativePathTo(relativePath, fromFolderPath, FILE_ATTRIBUTE_DIRECTORY, toFolderPath, FILE_ATTRIBUTE_DIRECTORY);

            return relativePath.ToString();
        }

        /// <summary>
        /// Determines the relative path from a folder to a file.  e.g., if the fromFolderPath is
        /// c:\fruit\apples and the toFilePath is c:\fruit\oranges.doc, then the relative path is ..\oranges.doc
        /// </summary>
        /// <param name="fromFolderPath">Folder from which path is to be relative</param>
        /// <param name="toFilePath">File's path to which path is to be relative</param>
        /// <returns>String containing relative path</returns>
        public static string PathRelativeToFolder(string fromFolderPath, string toFilePath)
        {
            if (fromFolderPath == null)
            {
                throw new ArgumentNullException("fromFolderPath");
            }

            if (fromFolderPath.Length == 0)
            {
                throw new ArgumentException(PathUtilityErrors.FilePathMissing, "fromFolderPath");
            }

            if (toFilePath == null)
            {
                throw new ArgumentNullException("toFilePath");
            }

            // If we have no filename component, then we're done.
            if (toFilePath.Length == 0)
            {
                // An empty file path means no file, so no relative path exists.
                return string.Empty;
            }

            // The file's folder goes through the folder-to-folder API; the file name is added back
            // below.
            string folderString = FolderRelativeToFolder(fromFolderPath, Path.GetDirectoryName(toFilePath));

            // If the folder part was empty, then we'll just have the filename path, otherwise
            //  we'll have to append the segments together.
            if (folderString.Length > 0)
            {
                folderString = Path.Combine(folderString, Path.GetFileName(toFilePath));
            }
            else
            {
                folderString = toFilePath;
            }

            return folderString;
        }

        /// <summary>
        /// Determines whether the specified filename matches against one of the specified patterns/globs.
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="patterns">Patterns of filenames</param>
        /// <returns>True if matched, false otherwise</returns>
        public static bool FileMatchesOneOf(string fileName, string[] patterns)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            if (patterns == null)
            {
                throw new ArgumentNullException("patterns");
            }

            // Trim leading/trailing whitespace
            fileName = fileName.Trim();

            // Cycle through the patterns, and the pattern results in a match, we're done
            foreach (string pattern in patterns)
            {
                // Only ., * and ? are translated; other regex metacharacters in a pattern, such as
                // +, ( or [, keep their regex meaning.
                string tempPattern = pattern.Trim();

                // Convert to Regular Expression Pattern
                // '.' -> '\.' using regular expressions escape char
                tempPattern = tempPattern.Replace(@".", @"\.");

                // '*' -> '.*'
                tempPattern = tempPattern.Replace(@"*", @".*");

                // '?' -> '.'
                tempPattern = tempPattern.Replace(@"?", @".");

                // IgnoreCase matches the case-insensitive file system; a pattern that is not valid
                // as a regex throws ArgumentException.
                Match match = Regex.Match(fileName, tempPattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    // Because we're not using '^'/'$' in our RegEx, any part of the passed in text can match
                    //  (eg, arobf3.x264.rmvb will match .rmvb*, .rmvb, etc..)
                    // To be paranoid that we don't have a false positive, we'll test.
                    // Matched full length of the passed in text
                    if (match.Value.Length == fileName.Length)
                    {
                        return true;
                    }

                    // Otherwise, keep searching against passed in patterns
                }
            }

            // If we reach here, the pattern wasn't matched for any of the filenames criteria
            return false;
        }

        /// <summary>
        /// Determines whether two paths represent the same file.
        /// This method handles canonicalization issues and properly matches
        /// relative to absolute.
        /// </summary>
        /// <param name="file1">The file1.</param>
        /// <param name="file2">The file2.</param>
        /// <returns>true if same file, false otherwise.</returns>
        public static bool IsSamePath(string file1, string file2)
        {
            // Null and empty count as the same "no path"; a non-empty path never equals either.
            if (file1 == null || file1.Length == 0)
            {
                return file2 == null || file2.Length == 0;
            }

            Uri f1Uri = null;
            Uri f2Uri = null;
            try
            {
                // Relative paths do not parse as absolute URIs, so any relative input gives false.
                if (!Uri.TryCreate(file1, UriKind.Absolute, out f1Uri) ||
                    !Uri.TryCreate(file2, UriKind.Absolute, out f2Uri))
                {
                    return false;
                }

                if (f1Uri != null && f1Uri.IsFile && f2Uri != null && f2Uri.IsFile)
                {
                    // File URIs compare by canonical LocalPath without case, so "C:\a\..\b" equals
                    // "c:\B".
                    return 0 == string.Compare(
                        f1Uri.LocalPath,
                        f2Uri.LocalPath,
                        StringComparison.OrdinalIgnoreCase);
                }
                // Non-file absolute URIs, such as http addresses, must match as exact ordinal
                // strings.
                return file1 == file2;
            }
            catch (UriFormatException)
            {
            }

            return false;
        }

        /// <summary>
        /// Tests whether the childFolder is a subfolder under parentFolder.
        /// folders are deemed the same path, then this function also
        /// returns'false' (as the child is not a sub-folder of parent).
        /// </summary>
        /// <param name="parentFolder">parent folder path.</param>
        /// <param name="childFolder">child folder path.</param>
        /// <returns>true if subfolder, false otherwise.</returns>
        public static bool IsFolderSubFolder(string parentFolder, string childFolder)
        {
            // Child folders are subfolders of parents if the relative name has only a forward component
            //  (eg, c:\temp\sub1sub2 is a subfolder of c:\temp, since it converts to c:\temp\sub1sub2 is relative to c:\temp)
            // Incidentally, c:\temp\..\temp is also a sub folder of c:\temp, since it converts to C:\temp\..\temp == c:\temp,
            //  however, we don't care about this infrequently encountered case.
            string relativeString = FolderRelativeToFolder(parentFolder, childFolder);

            // If folders are the same, a subfolder is not one or more folders deep, and
            //  therefore will be encoded in the string as empty string.
            // A subfolder is a folder, and therefore will include the directory separator character
            return relativeString.Length > 0 &&
                    !relativeString.StartsWith(@"\\", StringComparison.Ordinal) &&
                    relativeString.StartsWith(@".\", StringComparison.Ordinal);
        }

        /// <summary>
        /// Given a path (file or folder), normalize it by removing trailing slashes
        /// and adding them to obey the Folder-ness of the path
        /// </summary>
        /// <param name="path">Points to a file or folder path</param>
        /// <returns>Normalized path</returns>
        public static string Normalize(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (path.Length == 0)
            {
                return string.Empty;
            }

            // If the last character in the path is not a slash, add it (normalizing to a path)
            if (path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
            }

            return path;
        }

        /// <summary>
        /// Goes through each file-system folder in the folder path, using the passed-in comparer to
        /// do path comparisons.
        /// </summary>
        /// <param name="folderPathRoot">Root part of the path to strip away (e.g, c:\). This is for formal iteration purpose.</param>
        /// <param name="folderPath">Folder path</param>
        /// <param name="folderNameHandler">Receiver to process the file name, given the contract a handler returns false to stop parsing,
        /// and true to continue (this generates an event for each folder)
        /// </param>
        public static void ProcessFolderPath(string folderPathRoot, string folderPath, Action<string> folderNameHandler)
        {
            ProcessFolderPath(
                folderPathRoot,
                folderPath,
                (string dir) =>
                    {
                        // The action form always continues, so every folder segment is visited.
                        folderNameHandler(dir);
                        return true;
                    });
        }

        /// <summary>
        /// Goes through each file-system folder in the folder path, using the passed-in comparer to
        /// do path comparisons.
        /// </summary>
        /// <param name="folderPathRoot">Root part of the path to strip away (e.g, c:\). This is for formal iteration purpose.</param>
        /// <param name="folderPath">Folder path</param>
        /// <param name="folderNameHandler">Receiver to process the file name, given the contract a handler returns false to stop parsing,
        /// and true to continue (this generates an event for each folder)</param>
        public static void ProcessFolderPath(string folderPathRoot, string folderPath, Func<string, bool> folderNameHandler)
        {
            if (folderPathRoot == null)
            {
                throw new ArgumentNullException("folderPathRoot");
            }

            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath");
            }

            if (folderNameHandler == null)
            {
                throw new ArgumentNullException("folderNameHandler");
            }

            // Ensure folders have trailing slashes
            folderPathRoot = Normalize(folderPathRoot);
            // Both get trailing separators, so "c:\a" as root does not clip "c:\ab\".
            folderPath = Normalize(folderPath);

            // If an empty string is passed in, we'll make the root the first part of the actual folder path
            //  so things pick out okay
            if (string.IsNullOrEmpty(folderPathRoot))
            {
                folderPathRoot = Path.GetPathRoot(folderPath);
            }

            // If folder path starts with the root, clip it
            if (folderPath.StartsWith(folderPathRoot, StringComparison.OrdinalIgnoreCase))
            {
                // The prefix is compared without case; a path outside the root keeps its drive
                // part, which becomes the first segment.
                folderPath = folderPath.Substring(folderPathRoot.Length).Trim(new char[] { Path.DirectorySeparatorChar });
            }

            // Iterate through the folders and generate a notice for each folder
            string[] folders = folderPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < folders.Length; i++)
            {
                // A false from the handler stops the walk; later segments are not visited.
                if (!folderNameHandler(folders[i]))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Private PinvokeImport stubs
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// CharSet.Auto selects the Unicode entry point on Windows NT-based systems; the
            /// StringBuilder receives the result.
            /// </summary>
            [DllImport("shlwapi.dll", EntryPoint = "PathRelativePathTo", CharSet = CharSet.Auto, SetLastError = true)]
            internal extern static bool PathRelativePathTo(
                StringBuilder path,
                string pathFrom,
                uint pathAttrFrom,
                string pathTo,
                uint pathAttrTo);
        }
    }
}

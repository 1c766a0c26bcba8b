using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace EvneVex.Utility
{
    /// <summary>
    /// Path functions.
    /// </summary>
    public static class PathUtility
    {
        /// <summary>
        /// Determines if the file marked as read only.
        /// </summary>
        /// <param name="path">File path to check.</param>
        /// <returns>True if the file exists and is marked as read only, false otherwise.</returns>
        public static bool IsReadOnly(string path)
        {
            // A null path is rejected here rather than left to FileInfo, so callers always get an
            // ArgumentNullException naming "path".
            if (null == path)
            {
                throw new ArgumentNullException("path");
            }

            if (0 == path.Length)
            {
                throw new ArgumentException(PathUtilityErrors.NonEmptyStringRequired, "path");
            }

            // A missing file reports false instead of throwing, so callers can test paths that may
            // not exist yet.
            bool result = false;
            FileInfo fileInfo = new FileInfo(path);
            // Attributes is a flag set, so the ReadOnly bit is masked out; other bits such as
            // Archive must not affect the result.
            if (fileInfo.Exists && 0 != (fileInfo.Attributes & FileAttributes.ReadOnly))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Clears the read only flag for a file.
        /// </summary>
        /// <param name="path">Path to file whose read only flag should be cleared.</param>
        public static void MakeWritable(string path)
        {
            if (null == path)
            {
                throw new ArgumentNullException("path");
            }

            if (0 == path.Length)
            {
                throw new ArgumentException(PathUtilityErrors.NonEmptyStringRequired, "path");
            }

            // make sure the file is writable
            File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Gathers up path and returns it starting with the source directory.
        /// </summary>
        /// <param name="fromFolderPath">Folder to which the result will be relative.</param>
        /// <param name="toFolderPath">The folder the returned path will point to.</param>
        /// <returns>The path between <paramref name="fromFolderPath"/> and <paramref name="toFolderPath"/>.</returns>
        public static string FolderRelativeToFolder(string fromFolderPath, string toFolderPath)
        {
            if (null == fromFolderPath)
            {
                throw new ArgumentNullException("fromFolderPath");
            }
            if (0 == fromFolderPath.Length)
            {
                throw new ArgumentException(PathUtilityErrors.NonEmptyStringRequired, "fromFolderPath");
            }
            if (null == toFolderPath)
            {
                throw new ArgumentNullException("toFolderPath");
            }
            if (0 == toFolderPath.Length)
            {
                throw new ArgumentException(PathUtilityErrors.NonEmptyStringRequired, "toFolderPath");
            }

            // The buffer is sized to 1024 characters before the native call writes into it; the
            // call does not grow it.
            System.Text.StringBuilder relativeTo = new System.Text.StringBuilder(1024);
            // Both ends are flagged as directories, so "C:\a" to "C:\a\b" yields ".\b", which then
            // becomes "b". The return value is ignored, so when no relative path exists (for
            // example, different drives) the result is empty.
            NativeMethods.PathRelativePathTo(relativeTo, fromFolderPath, NativeMethods.FILE_ATTRIBUTE_DIRECTORY, toFolderPath, NativeMethods.FILE_ATTRIBUTE_DIRECTORY);

            // The shell call puts ".\" before paths below the start folder; it is stripped so
            // "C:\a" to "C:\a\b" gives "b".
            return RemoveCurrentFolderPrefix(relativeTo.ToString());
        }

        /// <summary>
        /// Gathers up relative path between a source directory and target path.
        /// </summary>
        /// <param name="fromFolderPath">Folder to which the result will be relative.</param>
        /// <param name="toFilePath">Path the result will point to.</param>
        /// <returns>The path between <paramref name="fromFolderPath"/> and <paramref name="toFilePath"/>.</returns>
        public static string PathRelativeToFolder(string fromFolderPath, string toFilePath)
        {
            if (null == fromFolderPath)
            {
                throw new ArgumentNullException("fromFolderPath");
            }
            if (0 == fromFolderPath.Length)
            {
                throw new ArgumentException(PathUtilityErrors.NonEmptyStringRequired, "fromFolderPath");
            }
            if (null == toFilePath)
            {
                throw new ArgumentNullException("toFilePath");
            }
            // An empty target is allowed and gives an empty result, unlike an empty source folder,
            // which throws.
            if (0 == toFilePath.Length)
            {
                return String.Empty;
            }

            System.Text.StringBuilder relativeTo = new System.Text.StringBuilder(1024);
            // Only the source is flagged as a directory; the target attribute of 0 makes the last
            // segment count as a file name.
            // When no relative path exists (for example, different drives) the file path is
            // returned as given.
            if (!NativeMethods.PathRelativePathTo(relativeTo, fromFolderPath, NativeMethods.FILE_ATTRIBUTE_DIRECTORY, toFilePath, 0))
            {
                return toFilePath;
            }

            return RemoveCurrentFolderPrefix(relativeTo.ToString());
        }

        /// <summary>
        /// Checks whether a file name matches one of a list of pattern strings.
        /// </summary>
        /// <param name="fileName">File name to match.</param>
        /// <param name="patterns">List of regular expressions to try and match with <paramref name="fileName"/>.</param>
        /// <returns>True if <paramref name="fileName"/> matches any of the patterns in <paramref name="patterns"/>.</returns>
        public static bool FileMatchesOneOf(string fileName, string[] patterns)
        {
            if (null == fileName)
            {
                throw new ArgumentNullException("fileName");
            }
            if (null == patterns)
            {
                throw new ArgumentNullException("patterns");
            }

            // remove leading and trailing whitespace
            fileName = fileName.Trim();

            // Patterns are tried in order, and the first full match wins. An empty array always
            // returns false.
            foreach (var unsafePattern in patterns)
            {
                // remove leading and trailing whitespace
                var pattern = unsafePattern.Trim();

                // massage whatever the caller provided as a pattern string into a proper .NET regular expression pattern string
                pattern = pattern.Replace(".", "\\.");  // quote any .'s so they are interpreted literally
                // Dots are escaped first; if this ran first, the dot added in ".*" would be
                // escaped too and "*" would match a literal dot.
                pattern = pattern.Replace("*", ".*");  // change * (meaning any characters) to .* (meaning zero or more characters)
                // Each "?" now stands for exactly one character, so "a?.txt" matches "ab.txt" but
                // not "a.txt".
                pattern = pattern.Replace("?", ".");  // change ? (meaning zero or one characters) to . (meaning exactly one character)

                var match = Regex.Match(fileName, pattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    // The regex is not anchored, so a match only counts when it covers the whole
                    // name. Because the first match is leftmost, "*.cs" against "x.cs.bak" matches
                    // "x.cs" and is rejected.
                    if (match.Value.Length == fileName.Length)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns all files in a directory and all subdirectories.
        /// </summary>
        /// <param name="folderPath">Path of directory to return files.</param>
        /// <returns>All files in <paramref name="folderPath"/> and all subdirectories.</returns>
        public static IEnumerable<string> GetAllFiles(string folderPath)
        {
            // Files are yielded before subfolders and sorted by name, so the output order is
            // stable between runs. Because the method is an iterator, a missing folder throws only
            // when enumeration starts.
            var files = System.IO.Directory.GetFiles(folderPath).OrderBy(p => Path.GetFileName(p));
            foreach (var filename in files)
            {
                yield return filename;
            }

            var directories = Directory.GetDirectories(folderPath).OrderBy(p => p);
            foreach (var directory in directories)
            {
                // Recursion goes depth first in sorted folder order, one lazy iterator per folder
                // level.
                foreach (var filename in GetAllFiles(directory))
                {
                    yield return filename;
                }
            }
        }

        /// <summary>
        /// Compare two paths.
        /// </summary>
        /// <param name="file1">Path to compare.</param>
        /// <param name="file2">String to compare with.</param>
        /// <returns>True if the files are the same.</returns>
        public static bool IsSamePath(string file1, string file2)
        {
            // Null and empty are treated as the same, so two missing paths compare equal.
            if ((null == file1 || 0 == file1.Length) && (null == file2 || 0 == file2.Length))
            {
                return true;
            }

            Uri uri1 = null;
            Uri uri2 = null;

            // A some URIs ("file://...") will be parsed as relative paths; not what we want. So try to create
            // the URI first, then create the file path and compare that instead.
            try
            {
                // Relative paths fail the absolute parse, so any relative path, even one equal to
                // the other, returns false.
                if (!Uri.TryCreate(file1, UriKind.Absolute, out uri1) || !Uri.TryCreate(file2, UriKind.Absolute, out uri2))
                {
                    return false;
                }

                if (null != uri1 && uri1.IsFile && null != uri2 && uri2.IsFile)
                {
                    return 0 == String.Compare(uri1.LocalPath, uri2.LocalPath, StringComparison.OrdinalIgnoreCase);
                }
                // Absolute URIs that are not files fall back to an exact, case-sensitive text
                // compare.
                return file1 == file2;
            }
            catch (UriFormatException)
            {
                // it's okay not to do anything here - simpy fall through to the return statement below
            }
            return false;
        }

        /// <summary>
        /// Determines if the child folder is below the parent folder in the folder hierarchy.
        /// </summary>
        /// <param name="parentFolder">The folder to start counting from.</param>
        /// <param name="childFolder">The folder to determine is below <paramref name="parentFolder"/>.</param>
        /// <returns>True if <paramref name="childFolder"/> is below <paramref name="parentFolder"/>.</returns>
        public static bool IsFolderSubFolder(string parentFolder, string childFolder)
        {
            var relative = FolderRelativeToFolder(parentFolder, childFolder);
            // An empty or "." result means the folders are the same or unrelated, and ".." means the
            // child is outside the parent; all give false.
            return relative.Length > 0 && relative != "." && !relative.StartsWith("..");
        }

        /// <summary>
        /// Normalizes a path with a standard ending.
        /// </summary>
        /// <param name="path">The path to normalize.</param>
        /// <returns>The normalized path.</returns>
        public static string Normalize(string path)
        {
            if (null == path)
            {
                throw new ArgumentNullException("path");
            }

            if (0 == path.Length)
            {
                return String.Empty;
            }
            // Only one trailing separator is added, so "C:\x" becomes "C:\x\" and "C:\x\" stays as
            // it is.
            if (path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
            }
            return path;
        }

        /// <summary>
        /// Processes each folder path.
        /// </summary>
        /// <param name="folderPathRoot">The root of the <paramref name="folderPath"/>, for example "C:\".</param>
        /// <param name="folderPath">The folder path to process, for example: "C:\Program Files\Microsoft".</param>
        /// <param name="folderNameHandler">Handler called with each folder name.</param>
        public static void ProcessFolderPath(string folderPathRoot, string folderPath, Action<string> folderNameHandler)
        {
            // The action form wraps the handler so it always continues, and so every folder name
            // is visited.
            ProcessFolderPath(folderPathRoot, folderPath, delegate(string name)
                                                          {
                                                              folderNameHandler(name);
                                                              return true;
                                                          });
        }

        /// <summary>
        /// Processes each folder path. Stops processing if the handler returns false.
        /// </summary>
        /// <param name="folderPathRoot">The root of the <paramref name="folderPath"/>, for example "C:\".</param>
        /// <param name="folderPath">The folder path to process, for example: "C:\Program Files\Microsoft".</param>
        /// <param name="folderNameHandler">Handler called with each folder name.</param>
        public static void ProcessFolderPath(string folderPathRoot, string folderPath, Func<string, bool> folderNameHandler)
        {
            if (null == folderPathRoot)
            {
                throw new ArgumentNullException("folderPathRoot");
            }
            if (null == folderPath)
            {
                throw new ArgumentNullException("folderPath");
            }
            if (null == folderNameHandler)
            {
                throw new ArgumentNullException("folderNameHandler");
            }

            // Normalizing both sides lets the prefix test below match on a separator boundary, so
            // "C:\Pro" does not strip part of "C:\Program".
            folderPathRoot = Normalize(folderPathRoot);
            folderPath = Normalize(folderPath);

            // An empty root is filled in from the path itself. The root then has no trailing
            // separator added, which matters only for roots that lack one.
            if (String.IsNullOrEmpty(folderPathRoot))
            {
                folderPathRoot = Path.GetPathRoot(folderPath);
            }

            if (folderPath.StartsWith(folderPathRoot, StringComparison.OrdinalIgnoreCase))
            {
                // If the root is not a prefix, the whole path is split, root segments included.
                folderPath = folderPath.Substring(folderPathRoot.Length).Trim(Path.DirectorySeparatorChar);
            }

            // RemoveEmptyEntries drops the blanks from doubled or trailing separators, so "a\\b\"
            // yields "a" and "b".
            string[] folders = folderPath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < folders.Length; i++)
            {
                if (!folderNameHandler(folders[i]))
                {
                    break;
                }
            }
        }

        internal static class NativeMethods
        {
            /// <summary>
            /// This value is the Win32 attribute for a directory, passed so the shell call treats a
            /// path as a folder.
            /// </summary>
            internal const uint FILE_ATTRIBUTE_DIRECTORY = 16;

            [DllImport("shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool PathRelativePathTo(StringBuilder lpszDst, string pszFrom, uint dwAttrFrom, string pszTo, uint dwAttrTo);
        }

        private static string RemoveCurrentFolderPrefix(string s)
        {
            // Only the backslash form is stripped; "./" is returned unchanged.
            if (s.StartsWith(".\\"))
            {
                return s.Substring(2);
            }
            return s;
        }
    }
}

namespace ZennoVex.Utility
{
    using System;
    using System.IO;
    /// <summary>
    /// Provides utility functions that access and manipulate the Nimbus framework's folder
    /// layout.
    /// </summary>
    public static class NimbusPathUtility
    {
        /// <summary>
        /// Translates (maps) a relative path to an absolute path with respect to a specified,
        /// hypothetical "current" folder.
        /// </summary>
        /// <param name="relativePath">
        /// A relative path, such as a file name.
        /// </param>
        /// <param name="currentFolder">
        /// A supposed current folder, which will provide the starting point for mapping the
        /// relative path.
        /// </param>
        /// <returns>
        /// The full path that corresponds to the <paramref name="relativePath">relativePath</paramref>,
        /// assuming that it is relative to the <paramref name="currentFolder">currentFolder</paramref>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// The <paramref name="relativePath">relativePath</paramref> argument is <see
        /// langword="null"/>.
        /// </para>
        /// <para>
        /// –or–
        /// </para>
        /// <para>
        /// The <paramref name="currentFolder">currentFolder</paramref> argument is <see
        /// langword="null"/>.
        /// </para>
        /// </exception>
        public static string AbsolutePathFromRelativePath(string relativePath, string currentFolder)
        {
            if (relativePath == null)
                throw new ArgumentNullException(nameof(relativePath));

            if (currentFolder == null)
                throw new ArgumentNullException(nameof(currentFolder));

            string result = string.Empty;
            // The process-wide current directory is saved so it can be restored afterwards.
            string currentDirectory = Directory.GetCurrentDirectory();
            try
            {
                // This changes the current directory for every thread in the process until the
                // finally block runs, so concurrent callers can resolve paths against the wrong
                // folder.
                Directory.SetCurrentDirectory(currentFolder);
                // A rooted relativePath ignores currentFolder, and ".." segments are resolved
                // against it.
                result = Path.GetFullPath(relativePath);
            }
            finally
            {
                // The finally block restores the directory even when SetCurrentDirectory or
                // GetFullPath throws.
                Directory.SetCurrentDirectory(currentDirectory);
            }
            return result;
        }
    }
}

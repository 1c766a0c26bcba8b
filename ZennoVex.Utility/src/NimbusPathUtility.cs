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

            // Combining with currentFolder, instead of switching the process-wide current
            // directory, leaves other threads' paths alone. A rooted relativePath ignores
            // currentFolder, and ".." segments are resolved against it.
            string result = Path.GetFullPath(Path.Combine(currentFolder, relativePath));
            return result;
        }
    }
}

namespace ZennoVex.Utility
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A general class for comparing path names, matching relative to absolute
    /// paths where possible and handling canonicalization issues.
    /// </summary>
    public class PathComparer : IEqualityComparer<string>
    {
        #region IEqualityComparer Methods

        /// <summary>
        /// Compare two paths together, matching relative to absolute
        /// paths where possible and handling canonicalization issues.
        /// </summary>
        /// <param name="x">file path 1</param>
        /// <param name="y">file path 2</param>
        /// <returns>Returns true if the file paths represent the same file</returns>
        public bool Equals(string x, string y)
        {
            // Equality treats null and empty strings as equal to each other, and relative paths
            // are never equal.
            return PathUtility.IsSamePath(x, y);
        }

        /// <summary>
        /// Hash a path comparer
        /// </summary>
        /// <param name="obj">object to be hashed</param>
        /// <returns>hashed value</returns>
        public int GetHashCode(string obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            Uri itemUri;
            // Paths that parse as absolute URIs hash through the Uri, so differently cased or
            // written forms of one file can share a hash.
            if (Uri.TryCreate(obj, UriKind.Absolute, out itemUri))
            {
                return itemUri.GetHashCode();
            }

            // Strings that are not absolute URIs fall back to an ordinal hash, which separates any
            // two texts that differ at all.
            return obj.GetHashCode();
        }

        #endregion
    }
}

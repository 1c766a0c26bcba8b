using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace EvneVex.Utility
{
    /// <summary>
    /// Comparer class that uses PathUtility.IsSamePath.
    /// </summary>
    public class PathComparer : IEqualityComparer<string>
    {
        /// <summary>
        /// Use IsSamePath to determine if two strings are file paths that refer to the same file.
        /// </summary>
        /// <param name="x">First file path.</param>
        /// <param name="y">Second file path.</param>
        /// <returns>True if paths refer to the same path.</returns>
        public bool Equals(string x, string y)
        {
            // Two paths that IsSamePath treats as equal must also give the same hash from
            // GetHashCode below, or hash-based sets and dictionaries will miss them.
            return PathUtility.IsSamePath(x, y);
        }

        /// <summary>
        /// Returns a hash code for the specified System.String path.
        /// </summary>
        /// <param name="obj">The System.String path for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified System.String path.</returns>
        /// <exception cref="System.ArgumentNullException">obj is null</exception>
        public int GetHashCode(string obj)
        {
            if (null == obj)
            {
                throw new ArgumentNullException("obj");
            }

            Uri uri;
            // Absolute paths that form a Uri get the Uri's hash. Any other string falls back to
            // its ordinal hash, which is case-sensitive.
            if (Uri.TryCreate(obj, UriKind.Absolute, out uri))
            {
                return uri.GetHashCode();
            }

            return obj.GetHashCode();
        }
    }
}

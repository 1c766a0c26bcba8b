/*
 * Tracks type libraries in three independent structures: a lookup keyed by path, a set registered
 * for release, and a set marked as resolved. Nothing links them, so a library added with
 * AddTypeLibrary is not reported by ContainsTypeLibrary until AddTypeLibraryForRelease is also
 * called. Entries are stored under the library's Name and looked up by the caller's path, and both
 * pass unchanged through GetPathKey.
 */
using System;
using System.Collections.Generic;
using ZennoVex.Nimbus;

namespace ZennoVex.Nimbus.IviCom
{
    public class IviComTypeCache
    {
        private Dictionary<string, IviComTypeLibrary> _PathToTypeLibrary;
        private HashSet<IviComTypeLibrary> _TypeLibraries;
        private HashSet<IviComTypeLibrary> _ResolvedTypeLibraries;

        public IviComTypeCache()
        {
            _PathToTypeLibrary = new Dictionary<string, IviComTypeLibrary>();
            _TypeLibraries = new HashSet<IviComTypeLibrary>();
            _ResolvedTypeLibraries = new HashSet<IviComTypeLibrary>();
        }

        internal IviComTypeLibrary TryGetTypeLibrary(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            string key = GetPathKey(path);
            IviComTypeLibrary typeLib = null;
            // TryGetValue leaves typeLib null on a miss, so unknown paths return null instead of
            // throwing.
            _PathToTypeLibrary.TryGetValue(key, out typeLib);
            return typeLib;
        }

        internal void AddTypeLibrary(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            // Dictionary.Add throws ArgumentException if a library with the same Name is already
            // cached, and ArgumentNullException if Name is null.
            _PathToTypeLibrary.Add(GetTypeLibraryKey(typeLib), typeLib);
        }

        private static string GetTypeLibraryKey(IviComTypeLibrary typeLib)
        {
            return GetPathKey(typeLib.Name);
        }

        /// <summary>
        /// The key is the string itself, and the dictionary uses its default case-sensitive
        /// comparer, so paths differing only in letter case map to different entries.
        /// </summary>
        private static string GetPathKey(string path)
        {
            return path;
        }

        internal void AddTypeLibraryForRelease(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            // HashSet.Add ignores a library that is already present, so repeated registration is
            // harmless.
            _TypeLibraries.Add(typeLib);
        }

        internal bool ContainsTypeLibrary(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            return _TypeLibraries.Contains(typeLib);
        }
    
        /// <summary>
        /// Finishes the resolution of a type library. COM type libraries hold no generic types, so
        /// this only records the library as resolved (see IsAlreadyResolved).
        /// </summary>
        internal void ResolveGenericTypes(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            _ResolvedTypeLibraries.Add(typeLib);
        }

        /// <summary>
        /// Gets whether the references of a type library have been resolved already.
        /// </summary>
        internal bool IsAlreadyResolved(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            return _ResolvedTypeLibraries.Contains(typeLib);
        }
    }
}

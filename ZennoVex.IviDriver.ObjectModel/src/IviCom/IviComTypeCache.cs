using System;
using System.Collections.Generic;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// Caches type libraries by name, and separately keeps the set of libraries already added as
    /// transitive references.
    /// </summary>
    public class IviComTypeCache
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviComTypeCache"/> class.
        /// </summary>
        public IviComTypeCache()
        {
            TypeLibraryHash = new Dictionary<string, IviComTypeLibrary>();
            TransitiveReferenceHashSet = new HashSet<IviComTypeLibrary>();
        }
        
        /// <summary>
        /// Keyed by the exact library name, so lookups are case-sensitive.
        /// </summary>
        Dictionary<string, IviComTypeLibrary> TypeLibraryHash
        {
            get;
            set;
        }

        /// <summary>
        /// Membership uses the library's equality. Without an override of Equals, that means the
        /// same instance.
        /// </summary>
        HashSet<IviComTypeLibrary> TransitiveReferenceHashSet
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the type library corresponding to the specified name.
        /// </summary>
        /// <param name="name">The name of the library.</param>
        /// <returns>The cached type library if found; otherwise null.</returns>
        internal IviComTypeLibrary GetTypeLibrary(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("\u12E9\u12ED\u12E0\u12ED\u12F4\u12EE\u12F5\u12EF\u12E7\u12F4\u12F1\u12ED");
            }
            // The key is derived through the same function as in AddTypeLibrary, so lookups and
            // insertions always agree.
            var key = CreateKeyForLibraryName(name);
            IviComTypeLibrary library = null;
            // A missing name leaves library null, which is returned instead of throwing.
            TypeLibraryHash.TryGetValue(key, out library);
            return library;
        }


        /// <summary>
        /// Adds the specified type library to the cache.
        /// </summary>
        /// <param name="library">The library to add.</param>
        internal void AddTypeLibrary(IviComTypeLibrary library)
        {
            if (library == null)
            {
                throw new ArgumentNullException("\u12E9\u12ED\u12E0\u12ED\u12F4\u12EE\u12F5\u12EF\u12E7\u12F4\u12F1");
            }
            // Dictionary.Add throws ArgumentException if a library with the same name is already
            // cached. Callers must check GetTypeLibrary first.
            TypeLibraryHash.Add(CreateKeyForLibrary(library), library);
        }

        private static string CreateKeyForLibrary(IviComTypeLibrary library)
        {
            return CreateKeyForLibraryName(library.Name);
        }

        /// <summary>
        /// The key is the name unchanged. Any normalization added here applies to both adding and
        /// lookup.
        /// </summary>
        private static string CreateKeyForLibraryName(string name)
        {
            return name;
        }

        internal void AddToTransitiveReferences(IviComTypeLibrary library)
        {
            if (library == null)
            {
                throw new ArgumentNullException("\u12E9\u12ED\u12E0\u12ED\u12F4\u12EE\u12F5\u12EF\u12E7\u12F4\u12F1");
            }
            // Adding a library that is already present is a no-op.
            TransitiveReferenceHashSet.Add(library);
        }

        /// <summary>
        /// Determines whether the cache contains the specified type library as a transitive reference.
        /// </summary>
        /// <param name="library">The library we are checking for.</param>
        /// <returns>True of the type library has previously been added as a transitive reference.</returns>
        internal bool HasTransitiveTypeLibrary(IviComTypeLibrary library)
        {
            if (library == null)
            {
                throw new ArgumentNullException("\u12E9\u12ED\u12E0\u12ED\u12F4\u12EE\u12F5\u12EF\u12E7\u12F4\u12F1");
            }
            return TransitiveReferenceHashSet.Contains(library);
        }
    }
}

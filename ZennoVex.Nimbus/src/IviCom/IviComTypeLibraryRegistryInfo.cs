using System;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    ///   Contains the layout of type library registry information (HKEY_CLASS_ROOT\TypeLib) used on PIA (Primary Interop Assembly) creation.
    /// </summary>
    public class IviComTypeLibraryRegistryInfo
    {
        /// <summary>
        /// All fields start non-null: strings are empty and the GUID is empty until a caller
        /// assigns real registry values.
        /// </summary>
        private string name;
        private string path;
        private Guid libraryUuid;
        private int versionMajor;
        private int versionMinor;

        /// <summary>
        ///   Instantiates a new <see cref="IviComTypeLibraryRegistryInfo">IviComTypeLibraryRegistryInfo</see> class.
        /// </summary>
        public IviComTypeLibraryRegistryInfo()
        {
            name = string.Empty;
            path = string.Empty;
            // Assigns through the property; Guid.Empty marks a library whose registry identity has
            // not been set yet.
            LibraryUuid = Guid.Empty;
        }


        /// <summary>
        ///   Gets or sets the name of the library.
        /// </summary>
        /// 
        /// <value>
        ///   The name of the library.
        /// </value>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Null is rejected so Name stays non-null for consumers; an unknown name should be
                // set as an empty string instead.
                if (value == null) throw new ArgumentNullException("value");
                name = value;
            }
        }

        /// <summary>
        ///   Gets or sets the disk path where the library is located.
        /// </summary>
        /// 
        /// <value>
        ///   The disk path where the library is located.
        /// </value>
        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                // Same rule as Name: Path is never null, so callers can use it without checking
                // for null.
                if (value == null) throw new ArgumentNullException("value");
                path = value;
            }
        }

        /// <summary>
        ///   Gets or sets the GUID identifying the library.
        /// </summary>
        /// 
        /// <value>
        ///   The GUID identifying the library.
        /// </value>
        public Guid LibraryUuid
        {
            get
            {
                return libraryUuid;
            }

            set
            {
                libraryUuid = value;
            }
        }

        /// <summary>
        ///   Gets or sets the major version of the library.
        /// </summary>
        /// 
        /// <value>
        ///   The major version of the library.
        /// </value>
        public int VersionMajor
        {
            get
            {
                return versionMajor;
            }

            // No range check is made, so negative versions are stored as given.
            set
            {
                versionMajor = value;
            }
        }

        /// <summary>
        ///   Gets or sets the minor version of the library.
        /// </summary>
        /// 
        /// <value>
        ///   The minor version of the library.
        /// </value>
        public int VersionMinor
        {
            get
            {
                return versionMinor;
            }

            set
            {
                versionMinor = value;
            }
        }
    }
}

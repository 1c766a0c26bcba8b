using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// A description of an instrument class.
    /// </summary>
    public class InstrumentClassDescriptor
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentClassDescriptor"/> class.
        /// </summary>
        public InstrumentClassDescriptor(string name, Version version, string filePath)
        {
            // Name and path are required; version may be null, which HasVersionInfo reports as
            // false.
            if (name == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓗᓊᓖᓎ"));
            }

            if (filePath == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓒᓕᓎᒹᓊᓝᓑ"));
            }

            ClassName = name;
            Version = version;
            FilePath = filePath;
        }

        #endregion

        #region Accessors/Mutators

        /// <summary>
        /// Gets the name of the instrument class.
        /// </summary>
        public string ClassName
        {
            get { return className; }
            private set { className = value; }
        }

        /// <summary>
        /// Gets the version of the instrument class.
        /// </summary>
        public Version Version
        {
            get { return version; }
            private set { version = value; }
        }

        /// <summary>
        /// Gets the absolute path of the file containing the instrument class definition.
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            private set { filePath = value; }
        }

        /// <summary>
        /// Gets a flag indicating whether there is version information.
        /// </summary>
        public bool HasVersionInfo
        {
            // False when the descriptor was built with a null version.
            get { return Version != null; }
        }

        #endregion

        #region Fields/Constants

        private string className;
        private Version version;
        private string filePath;

        #endregion
    }
}

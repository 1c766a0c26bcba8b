namespace ZennoVex.Utility
{
    using System;
    /// <summary>
    /// Represents the version information about an IVI-VISA.NET Shared Components installation.
    /// </summary>
    public class VisaNetSharedComponentVersionInfo
    {
        /// <summary>
        /// Parsed from the file version of Ivi.Visa.dll, with commas turned into dots.
        /// </summary>
        private System.Version version;

        /// <summary>
        /// Taken from the "v" folder name two levels above Ivi.Visa.dll, without the leading "v".
        /// </summary>
        private System.Version frameworkVersion;

        /// <summary>
        /// Holds the folder name including its leading "v", for example "v2.0.50727".
        /// </summary>
        private string frameworkVersionFolder;

        /// <summary>
        /// Gets or sets the version of the IVI-VISA.NET Shared Components.
        /// </summary>
        /// <value>
        /// The version of the IVI-VISA.NET Shared Components.
        /// </value>
        public System.Version Version
        {
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Gets or sets the oldest version of the .NET Framework supported by the IVI-VISA.NET Shared
        /// Components.
        /// </summary>
        /// <value>
        /// The oldest version of the .NET Framework supported by the IVI-VISA.NET Shared Components.
        /// </value>
        public System.Version FrameworkVersion
        {
            get
            {
                return this.frameworkVersion;
            }

            set
            {
                this.frameworkVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the IVI-VISA.NET Shared Components sub-folder that the directory of the current
        /// .NET Framework version will be located within.
        /// </summary>
        /// <value>
        /// The IVI-VISA.NET Shared Components sub-folder that the directory of the current .NET
        /// Framework version will be located within.
        /// </value>
        public string FrameworkVersionFolder
        {
            get
            {
                return this.frameworkVersionFolder;
            }

            set
            {
                this.frameworkVersionFolder = value;
            }
        }
    }
}

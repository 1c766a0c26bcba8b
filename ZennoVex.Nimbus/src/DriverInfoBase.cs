/*
 * Holds the metadata attached to a driver: its owning driver, a description text, a version, an IO
 * provider choice with custom class and interface names, and a setup upgrade code. The constructor
 * gives every field a starting value, and the string setters reject null afterward, so the three
 * string getters never return null. Version, IOProvider and SetupUpgradeCode setters take any
 * value without checks.
 */
namespace ZennoVex.Nimbus
{
    using System;

    
    
    public abstract class DriverInfoBase
    {
        
        
        /// <summary>
        /// Backing store for Description, not for Version; it starts as an empty string and the
        /// setter keeps it from becoming null.
        /// </summary>
        private string version;

        
        private string ioCustomClassName;

        
        private string ioCustomInterfaceName;

        
        
        private DriverBase driver;

        
        
        private Version driverVersion;

        
        
        private IOProvider ioProvider;

        
        
        private Guid setupUpgradeCode;

        
        /// <summary>
        /// Driver is fixed here because its setter is private. Version starts at 1.0 and IOProvider
        /// at None. Each instance draws a fresh random upgrade code, so two infos built in the same
        /// run differ unless SetupUpgradeCode is assigned explicitly.
        /// </summary>
        protected DriverInfoBase(DriverBase driver)
        {
            this.Driver = driver;
            this.version = string.Empty;
            this.Version = new Version("1.0");
            this.IOProvider = IOProvider.None;
            this.ioCustomClassName = string.Empty;
            this.ioCustomInterfaceName = string.Empty;
            this.SetupUpgradeCode = Guid.NewGuid();
        }

        
        
        public DriverBase Driver
        {
            get
            {
                return this.driver;
            }
            private set
            {
                this.driver = value;
            }
        }

        
        
        /// <summary>
        /// Reads and writes the field named version; null throws ArgumentNullException, while an
        /// empty string is accepted.
        /// </summary>
        public string Description
        {
            get
            {
                return this.version;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.version = value;
            }
        }

        
        
        /// <summary>
        /// Unlike the string properties this setter has no null check, so null can be stored and
        /// later returned.
        /// </summary>
        public Version Version
        {
            get
            {
                return this.driverVersion;
            }
            set
            {
                this.driverVersion = value;
            }
        }

        
        
        public IOProvider IOProvider
        {
            get
            {
                return this.ioProvider;
            }
            set
            {
                this.ioProvider = value;
            }
        }

        
        
        /// <summary>
        /// Null throws ArgumentNullException; an empty string is allowed and is the initial value.
        /// </summary>
        public string IOCustomClassName
        {
            get
            {
                return this.ioCustomClassName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.ioCustomClassName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the IO custom interface.
        /// </summary>
        /// <value>The io custom interface name.</value>
        public string IOCustomInterfaceName
        {
            get
            {
                return this.ioCustomInterfaceName;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.ioCustomInterfaceName = value;
            }
        }
        
        
        
        /// <summary>
        /// Replaces the random value drawn in the constructor; any Guid is accepted, including
        /// Guid.Empty.
        /// </summary>
        public Guid SetupUpgradeCode
        {
            get
            {
                return this.setupUpgradeCode;
            }
            set
            {
                this.setupUpgradeCode = value;
            }
        }
    }
}

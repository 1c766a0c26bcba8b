/*
 * Holds one driver technology's settings: description, version, I/O provider, the custom I/O class
 * and interface names, the minimum IVI version and a setup upgrade code, all tied to an owning
 * DriverBase. The constructor gives every field a default, starting the strings empty and the
 * versions at 1.0.0.0. After that, Description, IOCustomClassName, IOCustomInterfaceName and
 * MinimalIviVersion reject null, while Version and the other setters accept any value. Subclasses
 * add settings for a specific technology.
 */
using System;

namespace ZennoVex.IviDriver.ObjectModel
{
	public abstract class DriverInfo
	{
		// Methods
		protected DriverInfo(DriverBase driver)
		{
			Driver = driver;
			_description = String.Empty;
			Version = new Version("1.0.0.0");
			IOProvider = IOProvider.VisaCom;
			_ioProviderCustomClass = String.Empty;
			_ioProviderCustomInterface = String.Empty;
			_minimalIviVersion = new Version("1.0.0.0");
			// Each instance gets its own random upgrade code, so two infos differ unless one is
			// assigned explicitly.
			SetupUpgradeCode = Guid.NewGuid();
		}

		// Properties
		public DriverBase Driver
		{
			get { return _driver; }
			// The owning driver is set only by the constructor.
			private set { _driver = value; }
		}
		
		public string Description
		{
			get { return _description; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				_description = value;
			}
		}

		public Version Version
		{
			get { return _version; }
			// Unlike MinimalIviVersion, this setter has no null check, so a null version can be
			// stored here.
			set { _version = value; }
		}

		public IOProvider IOProvider
		{
			get { return _ioProvider; }
			set { _ioProvider = value; }
		}

		public string IOCustomClassName
		{
			get { return _ioProviderCustomClass; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				_ioProviderCustomClass = value;
			}
		}

		public string IOCustomInterfaceName
		{
			get { return _ioProviderCustomInterface; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				_ioProviderCustomInterface = value;
			}
		}
		
		public Version MinimalIviVersion
		{
			get { return _minimalIviVersion; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				_minimalIviVersion = value;
			}
		}

		public Guid SetupUpgradeCode
		{
			get { return _setupUpgradeCode; }
			set { _setupUpgradeCode = value; }
		}

		// Attributes
		private DriverBase _driver;
		private string _ioProviderCustomClass;
		private string _ioProviderCustomInterface;
		private string _description;
		private Version _version;
		private Version _minimalIviVersion;
		private IOProvider _ioProvider;
		private Guid _setupUpgradeCode;
	}
}

/*
 * Models an IVI instrument class as a DriverBase whose content is a collection of capability
 * groups keyed by name, with its COM data exposed as InstrumentClassIviComInfo. Both constructors
 * run Init, which sets the IviNet master view, an empty group collection and version 1.0.0.0.
 * Static Load finds a definition file by class name, first in the primary directory and then in
 * the secondary one. It imports that file and copies the version from the first technology block
 * present. For the IviDriver class under COM-only or C modes, it then strips a fixed list of
 * repeated capabilities and groups. The query helpers find groups by name, by base flag or by COM
 * interface.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Globalization;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.IviDriver.ObjectModel.Serialization;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel
{
	public sealed class InstrumentClass : DriverBase
	{
		public const string IviDriverInstrumentClassName = "IviDriver";
		public const string IviLxiSyncInstrumentClassName = "IviLxiSync";

		private Version _version;
		private NamedItemCollection<CapabilityGroup> _capabilityGroups;

		
		public InstrumentClass()
		{
			Init();
		}

		internal InstrumentClass(IviNetTypeCache iviNetTypeCache, IviComTypeCache iviComTypeCache)
			: base(iviNetTypeCache, iviComTypeCache)
		{
			Init();
		}

		private void Init()
		{
			MasterView = ProjectView.IviNet;
			// Groups are keyed by Name, and the indexer lookups in GetSortedCapabilityGroups and
			// Load rely on this.
			CapabilityGroups = new NamedItemCollection<CapabilityGroup>(cg => cg.Name);
			Version = new Version("1.0.0.0");
		}

		public Version Version
		{
			get { return _version; }
			set { _version = value; }
		}

		public override string ProjectKind
		{
			get
			{
				return ProjectKinds.IviInstrumentClass;
			}
		}

		public new InstrumentClassIviComInfo IviCom
		{
			get
			{
				// This is a direct cast, so if the base holds an IviComInfo of another type it
				// throws InvalidCastException; null passes through as null.
				return (InstrumentClassIviComInfo)base.IviCom;
			}
			set
			{
				base.IviCom = value;
			}
		}


		public override DriverBase LoadFromXml(string xml)
		{
			// The importer's result is returned with this object's type caches and all three
			// technologies requested; nothing on this instance is assigned.
			return new InstrumentClassXmlImporter().Import(xml, IviNetTypeCache, IviComTypeCache, DriverTypes.IviNet | DriverTypes.IviCom | DriverTypes.IviC);
		}

		public override string SaveToXml()
		{
			return new InstrumentClassXmlExporter().Export(this);
		}


		#region Properties: instrument class object model

		public NamedItemCollection<CapabilityGroup> CapabilityGroups
		{
			get
			{
				return _capabilityGroups;
			}
			private set
			{
				_capabilityGroups = value;
			}
		}

		public CapabilityGroup BaseCapabilityGroup
		{
			get
			{
				// The first group flagged IsBaseGroup in collection order wins, and null is
				// returned if none is flagged.
				foreach (CapabilityGroup groupObject in CapabilityGroups)
				{
					if (groupObject.IsBaseGroup) return groupObject;
				}
				return null;
			}
		}

		#endregion

		#region Methods: Query instrument class object

		public CapabilityGroup[] GetSortedCapabilityGroups()
		{
			// Only extension groups are taken here, ordered by Name with the default string
			// comparer.
			var capGroupArray = CapabilityGroups.Where(g => g.IsExtensionGroup).OrderBy(g => g.Name).ToList();

			// add (optional) Base Group at the beginning
			var baseGroup = CapabilityGroups[ProjectName + CapabilityGroup.SuffixBase];
			// The base group is found by the name ProjectName plus SuffixBase, not by IsBaseGroup;
			// for project "Scope" the lookup is "Scope" plus that suffix, and a match goes first.
			if (baseGroup != null) capGroupArray.Insert(0, baseGroup);

			return capGroupArray.ToArray();
		}

		public CapabilityGroup FindCapabilityGroupByName(string name, bool ignoreCase)
		{
			if (name == null) throw new ArgumentNullException("name");

			foreach (CapabilityGroup groupObject in CapabilityGroups)
			{
				// A linear scan where the first match wins; with ignoreCase the comparison is
				// ordinal case-insensitive, so "DmmBase" matches "dmmbase".
				if (String.Compare(groupObject.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0) return groupObject;
			}
			return null;
		}

		public String GetUniqueCapabilityGroupName(string baseName)
		{
			if (baseName == null) throw new ArgumentNullException("baseName");
			// Names are tested case-insensitively, so a candidate that differs from an existing
			// group only in case counts as taken.
			return TextUtility.GetUniqueName(baseName, name => (FindCapabilityGroupByName(name, true) == null));
		}

		public CapabilityGroup GetCapabilityGroupFromInterface(IviComInterface parentIntf)
		{
			if (parentIntf == null) throw new ArgumentNullException("parentIntf");

			// If neither methods nor properties name a group, the result is the base group, which
			// may itself be null.
			CapabilityGroup group = BaseCapabilityGroup;

			if (parentIntf.Methods.Count > 0)
			{
				// When the interface has methods, only the first method's group is used, even if
				// that is null, and properties are not consulted.
				group = parentIntf.Methods[0].CapabilityGroup;
			}
			else
			{
				foreach (IviComProperty property in parentIntf.Properties)
				{
					if (property.CapabilityGroup != null)
					{
						// The first property with a non-null group decides.
						group = property.CapabilityGroup;
						break;
					}
				}
			}
			
			return group;
		}

		public static bool IsValidInstrumentClassName(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			if (name.Length == 0) return false;
			// The name must be non-empty, start with a letter and continue with letters or digits:
			// "Dmm2" passes, while "2Dmm" and "Dmm_2" fail; Char checks accept Unicode letters
			// too.
			if (!Char.IsLetter(name[0])) return false;
			for (int i = 1; i < name.Length; i++)
			{
				if (!Char.IsLetterOrDigit(name[i])) return false;
			}
			return true;
		}

		public static InstrumentClass Load(string className)
		{
				// No driver is given, so the importer's own overload is used, and all three
				// technologies are requested.
				return Load(className, null, DriverTypes.IviNet | DriverTypes.IviCom | DriverTypes.IviC);
		}
		
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters",
			 MessageId = "System.IO.FileNotFoundException.#ctor(System.String,System.String)")]
		public static InstrumentClass Load(string className, DriverBase driver, DriverTypes driverTypes)
		{
			string[] instrumentClassFilePaths = new string[] {};
			// The pattern is className, a dot, a wildcard, then the exporter's default extension,
			// so the dot must follow className directly.
			string namePattern = string.Format(CultureInfo.InvariantCulture, "{0}.*{1}", className, InstrumentClassXmlExporter.DefaultFileExtension);

			string primaryIviInstrumentDir = NimbusPaths.IviInstrumentClassesPrimaryDir;
			if (Directory.Exists(primaryIviInstrumentDir))
			{
				instrumentClassFilePaths = Directory.GetFiles(primaryIviInstrumentDir, namePattern);
			}

			// The secondary directory is searched only when the primary one is missing or has no
			// match.
			if (instrumentClassFilePaths.Length == 0)
			{
				string secondaryIviInstrumentDir = NimbusPaths.IviInstrumentClassesSecondaryDir;
				if (Directory.Exists(secondaryIviInstrumentDir))
				{
					instrumentClassFilePaths = Directory.GetFiles(secondaryIviInstrumentDir, namePattern);
				}
			}

			if (instrumentClassFilePaths.Length == 0)
			{
				throw new FileNotFoundException("Instrument class not found.", namePattern);
			}

			// If several files match, the first one GetFiles returns is read, and GetFiles does
			// not guarantee any order.
			string xml = File.ReadAllText(instrumentClassFilePaths[0]);

			InstrumentClass instrumentClass;
			if (driver != null)
			{
		   // Passing the given driver's type caches lets the loaded class share them.
		   instrumentClass = new InstrumentClassXmlImporter().Import(xml, driver.IviNetTypeCache, driver.IviComTypeCache, driverTypes);
			}
			else
			{
				instrumentClass = new InstrumentClassXmlImporter().Import(xml, driverTypes);
			}

			//////////////////////////////////////
			// set instrument class version
			if (instrumentClass.IviNet != null)
			{
				instrumentClass.Version = instrumentClass.IviNet.Version;
			}
			else if (instrumentClass.IviCom != null)
			{
				instrumentClass.Version = instrumentClass.IviCom.Version;
			}
			else if (instrumentClass.IviC != null)
			{
				instrumentClass.Version = instrumentClass.IviC.Version;
			}
			else
			{
				throw new InvalidOperationException("Instrument class doesn't contain any driver technology specific information (like .NET, IviCom, or IviC).");
			}

			//////////////////////////////////////
			if (((driverTypes & (DriverTypes.IviNet)) == 0 && ((driverTypes & (DriverTypes.IviCom)) == DriverTypes.IviCom)) || ((driverTypes & (DriverTypes.IviC)) == DriverTypes.IviC))
			{
				// This runs when IviC is requested, or when IviCom is requested without IviNet:
				// IviNet|IviCom skips it, while IviCom alone or any mask that includes IviC runs
				// it. It applies only to a class named exactly IviDriver.
				if (className == IviDriverInstrumentClassName)
				{
					string[] capabilityNames = new string[] { RepeatedCapability.IviDriverRepeatedCapabilityExtensionName, RepeatedCapability.IviDriverChannelRepeatedCapabilityExtensionName };

					// remove any newly defined repeated capability
					foreach (var capabilityName in capabilityNames)
					{
						RepeatedCapability capability = instrumentClass.RepeatedCapabilities[capabilityName];
						// A null lookup means the capability is absent, and it is then skipped.
						if (capability != null) instrumentClass.RepeatedCapabilities.Remove(capability);
					}

					// Most names carry the IviDriver prefix, and one repeated capability group
					// carries the IviLxiSync prefix; each is removed only if present.
					string[] newCapGroupNames = new string[] { IviDriverInstrumentClassName + CapabilityGroup.SuffixBase, IviDriverInstrumentClassName + CapabilityGroup.SuffixGeneric, IviDriverInstrumentClassName + repeatedCapabilityBaseName, IviLxiSyncInstrumentClassName + repeatedCapabilityBaseName, IviDriverInstrumentClassName + repeatedCapabilityExt, IviDriverInstrumentClassName + repeatedCapabilityChExt, IviDriverInstrumentClassName + monitoredSignalExt, IviDriverInstrumentClassName + channelMonitoredSignalExt, IviDriverInstrumentClassName + eventExt, IviDriverInstrumentClassName + channelEventExt, IviDriverInstrumentClassName + configMonitoredSignalExt, IviDriverInstrumentClassName + channelConfigMonitoredSignalExt, IviDriverInstrumentClassName + waveformMonitoredSignalExt, IviDriverInstrumentClassName + channelWaveformMonitoredSignalExt };

					// remove any newly defined capability group
					foreach (var newCapGroupName in newCapGroupNames)
					{
						CapabilityGroup newCapGroup = instrumentClass.CapabilityGroups[newCapGroupName];
						if (newCapGroup != null) instrumentClass.CapabilityGroups.Remove(newCapGroup);
					}
				}
			}
			return instrumentClass;
		}

		public static string[] GetAvailableIviInstrumentClasses()
		{
			var classNames = new List<string>();

			// The primary names come before the secondary ones, and a class found in both
			// directories appears twice because nothing removes duplicates.
			classNames.AddRange(GetIviInstrumentClassNamesFromDir(NimbusPaths.IviInstrumentClassesPrimaryDir));
			classNames.AddRange(GetIviInstrumentClassNamesFromDir(NimbusPaths.IviInstrumentClassesSecondaryDir));

			return classNames.ToArray();
		}

		private static string[] GetIviInstrumentClassNamesFromDir(string instrClassDir)
		{
			var classNames = new List<string>();

			if (Directory.Exists(instrClassDir))
			{
				var classFiles = Directory.GetFiles(instrClassDir, "*" + InstrumentClassXmlExporter.DefaultFileExtension);
				foreach (var classFile in classFiles)
				{
					// Only the last extension is removed, so a file named IviDmm.v2 plus the
					// extension yields the name "IviDmm.v2".
					var name = Path.GetFileNameWithoutExtension(classFile);

					// This exact, case-sensitive comparison keeps the two built-in classes out of
					// the list.
					if (name != IviDriverInstrumentClassName && name != IviLxiSyncInstrumentClassName)
					{
						classNames.Add(name);
					}
				}
			}

			return classNames.ToArray();
		}
		#endregion

		#region Validate
		public override void Validate()
		{
			foreach (CapabilityGroup group in CapabilityGroups)
			{
			}
		}
		#endregion
	}
}

/*
 * Models an instrument class definition as a DriverBase that owns a keyed collection of capability
 * groups and a version, and finds class definition files on disk. Static lookup starts at
 * EnumerateInstrumentClassFiles, which scans the instrument class folder for *.nisc.xml files and
 * turns each file name matching InstrumentClassFileNameRegex into a descriptor.
 * GetAvailableInstrumentClasses filters those descriptors by search options, and Load picks one
 * file, reads it and hands the XML to InstrumentClassXmlImporter. Load then copies the version
 * from the first defined IviNet, IviCom or IviC info. Instance members search, order and name the
 * capability groups, and SaveToXml and LoadFromXml go through the XML exporter and importer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Nimbus.Serialization;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus
{
    public sealed class InstrumentClass : DriverBase
    {
        /// <summary>
        /// Accepts a bare class name, or a name plus an underscore and a one- or two-part numeric
        /// version. The first branch is tried first and also allows digits and underscores, so
        /// Scope_4 yields class Scope_4 with no version, while Scope_4.1 yields class Scope and
        /// version 4.1.
        /// </summary>
        private static readonly Regex InstrumentClassFileNameRegex = new Regex(
@"^(?:
    (?<ClassName>[A-Z]\w*)
    |
    (?<ClassName>[A-Z]\w*)_(?<Version>\d+(\.\d+)?)
)$", RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// These two specification names are dropped from GetAvailableInstrumentClasses results
        /// unless the options include AllSpecifications.
        /// </summary>
        public const string IviDriverInstrumentClassName = "IviDriver";
        public const string IviLxiSyncInstrumentClassName = "IviLxiSync";

        // Names in the inherent (IviDriver) instrument class that new drivers adjust.
        public const string InherentIviTypeLibraryName = "IviDriverLib";
        public const string IEverythingInterfaceName = "IIviDriver";
        public const string InitializeMethodName = "Initialize";
        public const string DriverSetupAttributeName = "DriverSetup";
        public const string ICapabilitiesInterfaceName = "IIviDriverOperation";
        public const string SpecificationVersionAttributeName = "SpecificationVersion";
        public const string SupportsMultipleInstrumentsInWriteDataAttributeName = "SupportsMultipleInstrumentsInWriteData";
        public const string InterchangeWarningIoAttributeName = "InterchangeWarningIo";
        public const string InterchangeWarningIviAttributeName = "InterchangeWarningIvi";
        public const string IDriverIdentityInterfaceName = "IIviDriverIdentity";
        public const string DriverVendorAttributeName = "Vendor";
        public const string DriverDescriptionAttributeName = "Description";
        public const string RevisionAttributeName = "Revision";

        private Version version;
        private NamedItemCollection<CapabilityGroup> capabilityGroups;
        
        public InstrumentClass()
        {
            InitializeInstrumentClass();
        }

        internal InstrumentClass(IviNetTypeCache iviNetTypeCache, IviComTypeCache iviComTypeCache)
            : base(iviNetTypeCache, iviComTypeCache)
        {
            InitializeInstrumentClass();
        }

        /// <summary>
        /// Both constructors run this, so every instance starts with an empty group collection
        /// keyed by Name and version 1.0; Load replaces that version with the one from the imported
        /// info.
        /// </summary>
        private void InitializeInstrumentClass()
        {
            this.CapabilityGroups = new NamedItemCollection<CapabilityGroup>(c => c.Name);
            this.Version = new Version(1, 0);
        }

        public Version Version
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

        public override string ProjectKind
        {
            get { return "InstrumentClass"; }
        }

        /// <summary>
        /// Hides the base property with a typed view; the getter casts, so it throws
        /// InvalidCastException if the base holds some other IviComInfo type.
        /// </summary>
        public new InstrumentClassIviComInfo IviCom
        {
            get
            {
                return (InstrumentClassIviComInfo)base.IviCom;
            }

            set
            {
                base.IviCom = value;
            }
        }

        /// <summary>
        /// Imports with all three driver types and this instance's type caches; the imported object
        /// is returned, and this instance's fields are not assigned here.
        /// </summary>
        public override DriverBase LoadFromXml(string xml)
        {
            var instrumentClassXmlImporter = new InstrumentClassXmlImporter();
            return instrumentClassXmlImporter.Import(
                xml,
                this.IviNetTypeCache,
                this.IviComTypeCache,
                DriverTypes.IviNet | DriverTypes.IviCom | DriverTypes.IviC);
        }

        public override string SaveToXml()
        {
            var instrumentClassXmlExporter = new InstrumentClassXmlExporter();
            return instrumentClassXmlExporter.Export(this);
        }

        public NamedItemCollection<CapabilityGroup> CapabilityGroups
        {
            get
            {
                return this.capabilityGroups;
            }

            private set
            {
                this.capabilityGroups = value;
            }
        }

        /// <summary>
        /// Linear scan that returns the first group flagged IsBaseGroup, or null when no group is
        /// flagged.
        /// </summary>
        public CapabilityGroup BaseCapabilityGroup
        {
            get
            {
                foreach (CapabilityGroup group in this.CapabilityGroups)
                {
                    if (group.IsBaseGroup)
                    {
                        return group;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns extension groups in name order with the base group first. Here the base group is
        /// found by the class name plus Base, so a class named Scope looks up ScopeBase, and a null
        /// lookup just leaves it out.
        /// </summary>
        public CapabilityGroup[] GetSortedCapabilityGroups()
        {
            var capabilityGroups = this.CapabilityGroups
                .Where(g => g.IsExtensionGroup)
                .OrderBy(g => g.Name)
                .ToList();
            CapabilityGroup baseGroup = this.CapabilityGroups[this.Name + "Base"];
            if (baseGroup != null)
            {
                capabilityGroups.Insert(0, baseGroup);
            }

            return capabilityGroups.ToArray();
        }

        public CapabilityGroup FindCapabilityGroupByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (CapabilityGroup group in this.CapabilityGroups)
            {
                // Ordinal comparison, optionally case-insensitive; the first match in collection
                // order wins, so with ignoreCase true a search for scopebase returns ScopeBase.
                if (string.Compare(group.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Predicate for GetUniqueCapabilityGroupName: a candidate counts as free only if no group
        /// has that name ignoring case, so names differing only in case are treated as taken.
        /// </summary>
        private bool CheckCapabilityGroupName(string candidate)
        {
            return this.FindCapabilityGroupByName(candidate, true) == null;
        }

        public string GetUniqueCapabilityGroupName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            return StringUtility.GetUniqueName(baseName, this.CheckCapabilityGroupName);
        }

        /// <summary>
        /// When the interface has methods, the first method's group is used even if it is null.
        /// Otherwise the first property with a non-null group is used, and failing both, the base
        /// group.
        /// </summary>
        public CapabilityGroup GetCapabilityGroupFromInterface(IviComInterface parentIntf)
        {
            if (parentIntf == null)
            {
                throw new ArgumentNullException("parentIntf");
            }

            CapabilityGroup capGroup = this.BaseCapabilityGroup;
            if (parentIntf.Methods.Count > 0)
            {
                capGroup = parentIntf.Methods[0].CapabilityGroup;
            }
            else
            {
                foreach (IviComProperty property in parentIntf.Properties)
                {
                    if (property.CapabilityGroup != null)
                    {
                        capGroup = property.CapabilityGroup;
                        break;
                    }
                }
            }

            return capGroup;
        }

        /// <summary>
        /// Letters are tested with char.IsLetter, so any Unicode letter passes but underscores do
        /// not: Dmm2 is valid, while 2Dmm and Dmm_2 are not. An empty string returns false and null
        /// throws.
        /// </summary>
        public static bool IsValidInstrumentClassName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            if (!char.IsLetter(name[0]))
            {
                return false;
            }

            for (int i = 1; i < name.Length; i++)
            {
                if (!char.IsLetterOrDigit(name[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads an instrument class from the specified class name and version.  If version is null,
        /// loads the latest version of the instrument shipped with Nimbus.  If a matching instrument
        /// cannot be found, throws an <see cref="InvalidOperationException"/>.
        /// </summary>
        public static InstrumentClass Load(string className)
        {
            return Load(className, null, DriverTypes.IviNet | DriverTypes.IviCom | DriverTypes.IviC, default(Version));
        }

        /// <summary>
        /// Candidates come from the All search options, match className exactly and
        /// case-sensitively, and are sorted newest first. A file without a version sorts after
        /// versioned ones, because the default comparer puts null lowest.
        /// </summary>
        public static InstrumentClass Load(string className, DriverBase driver, DriverTypes driverTypes, Version version)
        {
            string fileName = string.Empty;
            
            List<InstrumentClassDescriptor> instrumentClasses = GetAvailableInstrumentClasses(InstrumentClassSearchOptions.All)
                .Where(d => d.ClassName == className)
                .OrderByDescending(d => d.Version)
                .ToList();
            
            // no matching instrument class
            if (instrumentClasses.Count == 0)
            {
                throw new InvalidOperationException(string.Format("An instrument class named '{0}' could not be found in the Nimbus instrument class folder.", className));
            }

            // no specified version
            if (version == default(Version) || instrumentClasses.Count == 1)
            {
                // With no requested version, or just one candidate, the newest candidate is taken.
                // The single-candidate case skips the version check, so requesting 2.0 when only
                // 1.0 exists still loads 1.0.
                fileName = instrumentClasses.First().FilePath;
            }
            else
            {
                // Only Major and Minor are compared, so a request for 4.1.2 matches a file
                // versioned 4.1; unversioned files never match here.
                InstrumentClassDescriptor desc = instrumentClasses.FirstOrDefault(d => d.Version != null && d.Version.Major == version.Major && d.Version.Minor == version.Minor);
                if (desc == null)
                {
                    throw new InvalidOperationException(string.Format("Instrument class version {0}.{1} for driver '{2}' could not be found in the Nimbus instrument class folder.", version.Major, version.Minor, className));
                }

                fileName = desc.FilePath;
            }

            string xml = File.ReadAllText(fileName);
            InstrumentClass instrumentClass;
            // With a driver given, the import shares that driver's type caches; otherwise the
            // importer is called without caches.
            if (driver != null)
            {
                var instrumentClassXmlImporter = new InstrumentClassXmlImporter();
                instrumentClass = instrumentClassXmlImporter.Import(xml, driver.IviNetTypeCache, driver.IviComTypeCache, driverTypes);
            }
            else
            {
                var instrumentClassXmlImporter = new InstrumentClassXmlImporter();
                instrumentClass = instrumentClassXmlImporter.Import(
                    xml,
                    driverTypes);
            }

            // The class version comes from the first defined info in the order IviNet, IviCom,
            // IviC, replacing the 1.0 set by the constructor.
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
                throw new InvalidOperationException("Internal error: InstrumentClassXmlImporter.Import() returned an instrument class with none of IviNet, IviCom, or IviC defined.  This is a bug.");
            }

            return instrumentClass;
        }

        public static Version GetLatestVersionAvailableForInstrumentClass(string className)
        {
            // Unversioned files are excluded, so this returns null both when the class is absent
            // and when only unversioned files exist for it.
            InstrumentClassDescriptor instrumentClass = GetAvailableInstrumentClasses(InstrumentClassSearchOptions.All)
                .Where(d => d.ClassName == className && d.Version != default(Version))
                .OrderByDescending(d => d.Version)
                .FirstOrDefault();
            if (instrumentClass == null)
            {
                return null;
            }

            return instrumentClass.Version;
        }

        public static IEnumerable<InstrumentClassDescriptor> GetAvailableInstrumentClasses()
        {
            return GetAvailableInstrumentClasses(InstrumentClassSearchOptions.Default);
        }

        public static IEnumerable<InstrumentClassDescriptor> GetAvailableInstrumentClasses(InstrumentClassSearchOptions options)
        {
            List<InstrumentClassDescriptor> list = EnumerateAllInstrumentClasses().ToList();
            
            // Both flag checks require every bit of the flag value, not just some overlap.
            if ((options & InstrumentClassSearchOptions.AllSpecifications) != InstrumentClassSearchOptions.AllSpecifications)
            {
                // filter out IviDriver and IviLxiSync specifications from list
                list = list
                    .Where(d => d.ClassName != IviDriverInstrumentClassName && d.ClassName != IviLxiSyncInstrumentClassName)
                    .ToList();
            }

            // Keeps one descriptor per class name, the highest version; an unversioned one is
            // chosen only when no versioned file exists. This branch returns a lazy query over the
            // list already built.
            if ((options & InstrumentClassSearchOptions.AllVersions) != InstrumentClassSearchOptions.AllVersions)
            {
                // only include latest version of each named class
                return list
                    .GroupBy(d => d.ClassName)
                    .Select(g => g.OrderByDescending(i => i.Version).First());
            }

            return list;
        }

        /// <summary>
        /// Lazy, so the folder is scanned again on each enumeration; each public lookup starts a
        /// fresh scan through ToList.
        /// </summary>
        private static IEnumerable<InstrumentClassDescriptor> EnumerateAllInstrumentClasses()
        {
            foreach (InstrumentClassDescriptor desc in EnumerateInstrumentClassFiles(NimbusPaths.InstrumentClassesDir))
            {
                yield return desc;
            }
        }

        private static IEnumerable<InstrumentClassDescriptor> EnumerateInstrumentClassFiles(string dir)
        {
            // A missing folder yields an empty sequence rather than an exception.
            if (!Directory.Exists(dir))
            {
                yield break;
            }

            foreach (string file in Directory.GetFiles(dir, "*.nisc.xml"))
            {
                InstrumentClassDescriptor desc;
                // Files whose names do not match the pattern are skipped silently.
                if (TryGetInstrumentClassDescriptor(file, out desc))
                {
                    yield return desc;
                }
            }
        }

        private static bool TryGetInstrumentClassDescriptor(string filePath, out InstrumentClassDescriptor descriptor)
        {
            descriptor = null;
            
            // Instrument-class files are named <class>[_<version>].nisc.xml, so both extensions go.
            string fileName = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(filePath));
            // Example: Scope_4.1.nisc.xml loses .xml and then .nisc, leaving Scope_4.1 to match.
            Match match = InstrumentClassFileNameRegex.Match(fileName);
            if (match.Success)
            {
                string className = match.Groups["ClassName"].Value;
                // A missing Version group leaves the version null. When present it always has a
                // dot, since a plain _4 suffix is consumed by the first regex branch, so the
                // Version constructor gets at least two parts.
                Version version = match.Groups["Version"].Success ? new Version(match.Groups["Version"].Value) : null;
                descriptor = new InstrumentClassDescriptor(className, version, filePath);
            }

            return descriptor != null;
        }

        public override void Validate()
        {
            foreach (CapabilityGroup capGroup in this.CapabilityGroups)
            {
            }
        }
    }
}

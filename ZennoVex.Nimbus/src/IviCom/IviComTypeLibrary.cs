/*
 * Models one COM type library of an IVI driver: its classes, interfaces and enums, the libraries
 * it references, naming and version data, and the error and warning code bases. Most members are
 * lookups that walk the Interfaces, Classes and Enums collections, often down to every method,
 * property and parameter, and some repeat that walk through ReferencedTypeLibraries recursively.
 * Type-name parsing maps common aliases to canonical names, then tries primitive types, exact
 * names and names built from TypeNamePrefix. Repeated-capability lookups gather matching
 * properties and rank them with the nested InterfaceRanker. The uniqueness helpers for names and
 * help context ids read the same collections, so their results depend on what those collections
 * hold when they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ZennoVex.Utility;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Root object of the COM model. Entity lookups here compare objects by reference, while name
    /// lookups offer an ordinal comparison with optional case folding.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} MajorVersion = {VersionMajor} MinorVersion = {VersionMinor}")]
    public class IviComTypeLibrary : IviComEntity
    {
        #region construction and content

        /// <summary>
        /// Every string field starts empty and not null, which matches the rule the string setters
        /// enforce. Each new instance gets freshly generated LibraryUuid and ApplicationResourceId
        /// values, so two libraries built this way never share ids until a caller assigns them. The
        /// four collections are keyed by each item's Name through the selector lambdas.
        /// </summary>
        public IviComTypeLibrary()
        {
            this.Classes = new NamedItemCollection<IviComClass>(c => c.Name);
            this.Interfaces = new NamedItemCollection<IviComInterface>(i => i.Name);
            this.Enums = new NamedItemCollection<IviComEnum>(e => e.Name);
            this.ReferencedTypeLibraries = new NamedItemCollection<IviComTypeLibrary>(t => t.Name);
            this.name = String.Empty;
            this.fileName = String.Empty;
            this.LibraryUuid = Guid.NewGuid();
            this.assemblyName = String.Empty;
            this.namespaceName = String.Empty;
            this.assemblyFileName = String.Empty;
            this.ApplicationResourceId = Guid.NewGuid();
        }

        /// <summary>
        /// IsIviDriverTypeLib compares a library's Name against this name, ignoring case.
        /// </summary>
        public const string IviDriverTypeLibName = "IviDriverLib";

        public override EntityType EntityType
        {
            get { return EntityType.IviComTypeLibrary; }
        }

        /// <summary>
        /// Never null: the setter throws ArgumentNullException, and the constructor starts it at an
        /// empty string.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.name = value;
            }
        }

        /// <summary>
        /// When Name ends in "Lib", that suffix is cut off, so "AgScopeLib" gives "AgScope".
        /// Otherwise the shortest interface name, minus its first character, is used. For example,
        /// interfaces "IAgScope" and "IAgScopeMeasurement" give "AgScope". An empty Interfaces
        /// collection gives an empty string. ParseTypeName builds candidate enum and interface
        /// names from this value.
        /// </summary>
        public string TypeNamePrefix
        {
            get
            {
                // The check is an ordinal-by-culture EndsWith and is case-sensitive, so a Name
                // ending in "lib" falls through to the interface scan.
                if (this.Name.EndsWith("Lib"))
                {
                    return this.Name.Substring(0, this.Name.Length - "Lib".Length);
                }

                IviComInterface rootIntf = null;
                foreach (IviComInterface intf in this.Interfaces)
                {
                    if (rootIntf == null)
                    {
                        rootIntf = intf;
                    }
                    else if (rootIntf.Name.Length > intf.Name.Length)
                    {
                        rootIntf = intf;
                    }
                }

                // Substring(1) drops the leading character of the interface name, which is usually
                // the "I" prefix.
                return rootIntf == null ? String.Empty : rootIntf.Name.Substring(1);
            }
        }

        private string name;
        /// <summary>
        /// These are paired constants. Each error base is its warning base with 0x80000000 added.
        /// They are declared long so that the error values, which exceed Int32.MaxValue, stay
        /// positive.
        /// </summary>
        public const long ClassErrorCodeBase = 0x80042000;
        public const long ClassWarningCodeBase = 0x42000;
        public const long SpecificDriverErrorCodeBase = 0x80044000;
        public const long SpecificDriverWarningCodeBase = 0x44000;
        public const long InherentErrorCodeBase = 0x80047000;
        public const long InherentWarningCodeBase = 0x47000;
        public const long CrossClassErrorCodeBase = 0x80041000;
        public const long CrossClassWarningCodeBase = 0x41000;
        public const long LxiSyncErrorCodeBase = 0x80043000;
        public const long LxiSyncWarningCodeBase = 0x43000;

        /// <summary>
        /// Like Name, this is never null because the setter rejects null.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.fileName = value;
            }
        }

        private string fileName;

        public int VersionMajor
        {
            get { return this.versionMajor; }
            set { this.versionMajor = value; }
        }

        private int versionMajor;

        public int VersionMinor
        {
            get { return this.versionMinor; }
            set { this.versionMinor = value; }
        }

        private int versionMinor;

        public Guid LibraryUuid
        {
            get { return this.libraryUuid; }
            set { this.libraryUuid = value; }
        }

        private Guid libraryUuid;

        public int HelpContextId
        {
            get { return this.helpContextId; }
            set { this.helpContextId = value; }
        }

        private int helpContextId;

        /// <summary>
        /// This enum is kept apart from Enums. GetAllEnums(true), FindType, IsHelpContextIdUsed and
        /// RemoveIviC each add it to their search or update explicitly, and it may be null.
        /// </summary>
        public IviComEnum ErrorAndWarningCodesEnum
        {
            get { return this.errorAndWarningCodesEnum; }
            set { this.errorAndWarningCodesEnum = value; }
        }

        private IviComEnum errorAndWarningCodesEnum;

        /// <summary>
        /// Never null. The backing field uses a different name because "namespace" is a keyword.
        /// </summary>
        public string Namespace
        {
            get { return this.namespaceName; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.namespaceName = value;
            }
        }

        private string namespaceName;

        public string AssemblyName
        {
            get { return this.assemblyName; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.assemblyName = value;
            }
        }

        private string assemblyName;

        public string AssemblyFileName
        {
            get { return this.assemblyFileName; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.assemblyFileName = value;
            }
        }

        private string assemblyFileName;

        /// <summary>
        /// The setter is private, so the collection instance is fixed at construction. Callers add
        /// and remove items through it rather than replacing it.
        /// </summary>
        public NamedItemCollection<IviComClass> Classes
        {
            get { return this.classes; }
            private set { this.classes = value; }
        }

        private NamedItemCollection<IviComClass> classes;

        public NamedItemCollection<IviComInterface> Interfaces
        {
            get { return this.interfaces; }
            private set { this.interfaces = value; }
        }

        private NamedItemCollection<IviComInterface> interfaces;

        public NamedItemCollection<IviComEnum> Enums
        {
            get { return this.enums; }
            private set { this.enums = value; }
        }

        private NamedItemCollection<IviComEnum> enums;

        /// <summary>
        /// Ends the name of the interface that gathers every member of a driver class.
        /// </summary>
        public const string IEverythingInterfaceSuffix = "Everything";

        /// <summary>
        /// Gets the name of the library's root (driver) class, or an empty string when it has none.
        /// </summary>
        public string ClassName
        {
            get { return this.RootClass != null ? this.RootClass.Name : string.Empty; }
        }

        /// <summary>
        /// Returns the first class in collection order whose IsRootClass is set, or null when no
        /// class has that flag.
        /// </summary>
        public IviComClass RootClass
        {
            get
            {
                IviComClass rootClass = null;
                foreach (IviComClass c in this.Classes)
                {
                    if (c.IsRootClass)
                    {
                        rootClass = c;
                        break;
                    }
                }
                return rootClass;
            }
        }

        /// <summary>
        /// Starts from OriginalRootInterface and replaces it with the result of
        /// GetMostDerivedOrRevisedInterface. Callers therefore get the current successor of the
        /// shortest-named interface, not the interface itself. It is null when there are no
        /// interfaces.
        /// </summary>
        public IviComInterface RootInterface
        {
            get
            {
                IviComInterface rootIntf = this.OriginalRootInterface;
                if (rootIntf != null)
                {
                    rootIntf = rootIntf.GetMostDerivedOrRevisedInterface();
                }
                return rootIntf;
            }
        }

        /// <summary>
        /// Applies the same shortest-name rule as the fallback in TypeNamePrefix: the first
        /// shortest name wins, and the result is null when Interfaces is empty.
        /// </summary>
        public IviComInterface OriginalRootInterface
        {
            get
            {
                IviComInterface rootIntf = null;
                foreach (IviComInterface intf in this.Interfaces)
                {
                    if (rootIntf == null)
                    {
                        rootIntf = intf;
                    }
                    else if (rootIntf.Name.Length > intf.Name.Length)
                    {
                        rootIntf = intf;
                    }
                }
                return rootIntf;
            }
        }

        /// <summary>
        /// This collection holds only the direct references. GetAllReferencedTypeLibraries and
        /// FindReferencedTypeLibrary walk it transitively.
        /// </summary>
        public NamedItemCollection<IviComTypeLibrary> ReferencedTypeLibraries
        {
            get { return this.referencedTypeLibraries; }
            private set { this.referencedTypeLibraries = value; }
        }

        private NamedItemCollection<IviComTypeLibrary> referencedTypeLibraries;

        /// <summary>
        /// A static method, so it can check any library. It throws on null, and the name test
        /// ignores case.
        /// </summary>
        public static bool IsIviDriverTypeLib(IviComTypeLibrary typeLib)
        {
            if (typeLib == null) throw new ArgumentNullException("typeLib");
            return String.Compare(typeLib.Name, IviDriverTypeLibName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public bool IsImported
        {
            get { return this.isImported; }
            set { this.isImported = value; }
        }

        private bool isImported;

        public long ErrorCodeBase
        {
            get { return this.errorCodeBase; }
            set { this.errorCodeBase = value; }
        }

        private long errorCodeBase;

        public long WarningCodeBase
        {
            get { return this.warningCodeBase; }
            set { this.warningCodeBase = value; }
        }

        private long warningCodeBase;

        public Guid ApplicationResourceId
        {
            get { return this.applicationResourceId; }
            set { this.applicationResourceId = value; }
        }

        private Guid applicationResourceId;

        /// <summary>
        /// Returns a new array with Enums first, followed by the error-and-warning enum when that
        /// is asked for and set. Name lookups over this array therefore prefer an ordinary enum
        /// over the error enum when both share a name.
        /// </summary>
        public IviComEnum[] GetAllEnums(bool includeErrorAndWarningCodesEnum)
        {
            List<IviComEnum> allEnums = new List<IviComEnum>();
            allEnums.AddRange(this.Enums);
            if (includeErrorAndWarningCodesEnum && this.ErrorAndWarningCodesEnum != null) allEnums.Add(this.ErrorAndWarningCodesEnum);
            return allEnums.ToArray();
        }

        /// <summary>
        /// Walks every interface, testing methods before properties, so the result is grouped by
        /// interface in collection order. Whether an operation counts as using the type is decided
        /// by each operation's IsTypeInUse.
        /// </summary>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesReferencingType(IviComType type)
        {
            List<IviComMethodAndPropertyBase> refOperations = new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod op in intf.Methods)
                {
                    if (op.IsTypeInUse(type)) refOperations.Add(op);
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.IsTypeInUse(type)) refOperations.Add(prop);
                }
            }

            return refOperations.ToArray();
        }

        /// <summary>
        /// Matches operations whose AssociatedRepeatedCapability is the same object as repCap.
        /// </summary>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesAssociatedWithRepCap(RepeatedCapability repCap, bool includeSpecialProperties)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            List<IviComMethodAndPropertyBase> ops = new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod op in intf.Methods)
                {
                    if (op.AssociatedRepeatedCapability == repCap) ops.Add(op);
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap)
                    {
                        // Unless includeSpecialProperties is set, the four bookkeeping kinds
                        // (count, indexer, name and selector) are left out, so only the ordinary
                        // members of the capability remain.
                        if (includeSpecialProperties || (
                            prop.Kind != AttributeKind.RepCapCount &&
                            prop.Kind != AttributeKind.RepCapIndexer &&
                            prop.Kind != AttributeKind.RepCapName &&
                            prop.Kind != AttributeKind.RepCapSelector)) ops.Add(prop);
                    }
                }
            }

            return ops.ToArray();
        }

        /// <summary>
        /// Matches by reference on CapabilityGroup. Methods of an interface are listed before its
        /// properties.
        /// </summary>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesAssociatedWithCapabilityGroup(
            CapabilityGroup group)
        {
            if (group == null) throw new ArgumentNullException("group");
            List<IviComMethodAndPropertyBase> ops = new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod op in intf.Methods)
                {
                    if (op.CapabilityGroup == group) ops.Add(op);
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.CapabilityGroup == group) ops.Add(prop);
                }
            }

            return ops.ToArray();
        }

        /// <summary>
        /// Flattens the reference graph depth-first. Each library appears once, at its first visit,
        /// and this library itself is never included.
        /// </summary>
        public IviComTypeLibrary[] GetAllReferencedTypeLibraries()
        {
            List<IviComTypeLibrary> refTypeLibs = new List<IviComTypeLibrary>();
            this.CollectReferencedTypeLibs(this, refTypeLibs);
            return refTypeLibs.ToArray();
        }

        /// <summary>
        /// Recursion continues into a library even when it was already in the list. The Contains
        /// check only prevents duplicate entries; it does not stop the descent.
        /// </summary>
        private void CollectReferencedTypeLibs(IviComTypeLibrary typeLib, IList<IviComTypeLibrary> list)
        {
            foreach (IviComTypeLibrary refTypeLib in typeLib.ReferencedTypeLibraries)
            {
                if (!list.Contains(refTypeLib)) list.Add(refTypeLib);
                this.CollectReferencedTypeLibs(refTypeLib, list);
            }
        }

        /// <summary>
        /// Searches depth-first through the direct references, checking each library's own name
        /// before its subtree. Names are compared with ==, so the match is case-sensitive. This
        /// library's own Name is never tested, and the result is null when nothing matches.
        /// </summary>
        public IviComTypeLibrary FindReferencedTypeLibrary(string name)
        {
            IviComTypeLibrary refTypeLib = null;

            foreach (IviComTypeLibrary tl in this.ReferencedTypeLibraries)
            {
                if (tl.Name == name)
                {
                    refTypeLib = tl;
                    break;
                }
                else
                {
                    refTypeLib = tl.FindReferencedTypeLibrary(name);
                    if (refTypeLib != null) break;
                }
            }

            return refTypeLib;
        }

        /// <summary>
        /// Resolves a textual type name in three stages: alias normalization, then a primitive
        /// lookup, then user-defined types. For example, with TypeNamePrefix "AgScope", the name
        /// "Mode" is tried as "Mode", then "AgScopeModeEnum", then "IAgScopeMode", and the first
        /// hit is returned. The result is null when nothing matches.
        /// </summary>
        private IviComType ParseTypeName(string typeName0)
        {
            string typeName = typeName0;

            IviComType type = null;

            // check for exceptions
            if (String.Compare(typeName, "Int32", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(typeName, "Long", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(typeName, "_long", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Every alias test ignores case, so "LONG" or "int32" also become "ViInt32". Names
                // that match no alias pass through unchanged.
                typeName = "ViInt32";
            }
            else if (String.Compare(typeName, "Double", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViDouble_*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                typeName = "ViReal64";
            }
            else if (String.Compare(typeName, "Single", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "_float", StringComparison.OrdinalIgnoreCase) == 0)
            {
                typeName = "ViReal32";
            }
            else if (String.Compare(typeName, "Byte", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViByte_*", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "_char", StringComparison.OrdinalIgnoreCase) == 0)
            {
                typeName = "ViUInt8";
            }
            else if (String.Compare(typeName, "Short", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "short*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                typeName = "ViInt16";
            }
            else if (String.Compare(typeName, "Boolean", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "bool", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViBoolean_*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                typeName = "ViBoolean";
            }
            else if (String.Compare(typeName, "String", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViString", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Both "String" and "ViString" resolve to the "ViChar" primitive name.
                typeName = "ViChar";
            }

            // look-up primitive types 
            type = IviComPrimitiveType.LookupByName(typeName);
            if (type == null)
            {
                // find user-defined type
                type = this.FindType(typeName);
                if (type == null)
                {
                    // This is the second attempt, for enums named after the library prefix with an
                    // "Enum" suffix.
                    type = this.FindType(this.TypeNamePrefix + typeName + "Enum");
                    if (type == null)
                    {
                        // The last attempt is for interfaces written without their "I" and library
                        // prefix.
                        type = this.FindType("I" + this.TypeNamePrefix + typeName);
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Same as ParseTypeName, except that a Void result becomes null. A property typed void is
        /// reported the same way as an unknown type.
        /// </summary>
        public IviComType ParsePropertyTypeName(string typeName)
        {
            if (typeName == null) throw new ArgumentNullException("typeName");
            IviComType type = this.ParseTypeName(typeName);
            return type == IviComPrimitiveType.Void ? null : type;
        }

        /// <summary>
        /// Like ParsePropertyTypeName, this turns Void into null, because a parameter cannot be
        /// void.
        /// </summary>
        public IviComType ParseParameterTypeName(string typeName)
        {
            if (typeName == null) throw new ArgumentNullException("typeName");
            IviComType type = this.ParseTypeName(typeName);
            return type == IviComPrimitiveType.Void ? null : type;
        }

        /// <summary>
        /// Unlike the property and parameter variants, this keeps Void, because a method may return
        /// nothing.
        /// </summary>
        public IviComType ParseMethodReturnTypeName(string typeName)
        {
            if (typeName == null) throw new ArgumentNullException("typeName");
            return this.ParseTypeName(typeName);
        }

        /// <summary>
        /// The search includes the error-and-warning enum and returns the first match in
        /// GetAllEnums order, or null.
        /// </summary>
        public IviComEnum FindEnumByName(string name, bool ignoreCase)
        {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComEnum enumType in this.GetAllEnums(true))
            {
                if (String.Compare(enumType.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return enumType;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the members of every enum, including the error enum, in order. With duplicate
        /// names across enums, the member of the earliest enum is returned.
        /// </summary>
        public IviComEnumMember FindEnumMemberByName(string name, bool ignoreCase)
        {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComEnum enumType in this.GetAllEnums(true))
            {
                foreach (IviComEnumMember member in enumType.Members)
                {
                    if (String.Compare(member.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                    {
                        return member;
                    }
                }
            }

            return null;
        }

        public IviComClass FindClassByName(string name, bool ignoreCase)
        {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComClass cls in this.Classes)
            {
                if (String.Compare(cls.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return cls;
                }
            }

            return null;
        }

        public IviComInterface FindInterfaceByName(string name, bool ignoreCase)
        {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComInterface intf in this.Interfaces)
            {
                if (String.Compare(intf.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return intf;
                }
            }

            return null;
        }

        public IviComInterface FindRevisedInterface(IviComInterface publishedIntf, bool allowPublished)
        {
            if (publishedIntf == null) throw new ArgumentNullException("publishedIntf");

            if (publishedIntf.Published)
            {
                foreach (IviComInterface intf in this.Interfaces)
                {
                    if (intf.ReplacedInterface == publishedIntf ||
                        intf.BaseInterface == publishedIntf)
                    {
                        if (!intf.Published) return intf;

                        IviComInterface revIntf = this.FindRevisedInterface(intf, allowPublished);
                        if (revIntf == null && allowPublished) return intf;
                        return revIntf;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks through interfaces, then classes, then enums, then the error enum, and stops at
        /// the first hit. It relies on the NamedItemCollection indexers giving null on a miss. The
        /// error enum is compared with ==, which is case-sensitive. This is the lookup
        /// ParseTypeName uses, and it does not throw on a null name the way the Find...ByName
        /// methods do.
        /// </summary>
        public IviComType FindType(string typeName)
        {
            IviComType type = this.Interfaces[typeName];
            if (type == null)
            {
                type = this.Classes[typeName];

                if (type == null)
                {
                    type = this.Enums[typeName];

                    if (type == null && this.ErrorAndWarningCodesEnum != null && this.ErrorAndWarningCodesEnum.Name == typeName)
                    {
                        type = this.ErrorAndWarningCodesEnum;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// The search order differs from FindType: enums (including the error enum), then classes,
        /// then interfaces. The uniqueness helpers below use this method, so a name counts as taken
        /// if any of these kinds already holds it.
        /// </summary>
        public object FindTypeByName(string name, bool ignoreCase)
        {
            if (name == null) throw new ArgumentNullException("name");

            IviComEnum enumType = this.FindEnumByName(name, ignoreCase);
            if (enumType != null) return enumType;

            IviComClass cls = this.FindClassByName(name, ignoreCase);
            if (cls != null) return cls;

            IviComInterface intf = this.FindInterfaceByName(name, ignoreCase);
            if (intf != null) return intf;

            return null;
        }

        /// <summary>
        /// Only properties of this library's own interfaces are examined. A property matches when
        /// its Type is the exact interface object and it is an interface-reference property, or,
        /// when includeRepCapItemProperties is set, a repeated-capability item property.
        /// </summary>
        public IviComProperty[] FindInterfaceReferenceProperties(IviComInterface referencedIntf, bool includeRepCapItemProperties)
        {
            if (referencedIntf == null) throw new ArgumentNullException("referencedIntf");
            List<IviComProperty> refProperties = new List<IviComProperty>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.IsInterfaceReferenceProperty || (includeRepCapItemProperties && prop.IsRepeatedCapabilityItemProperty))
                    {
                        if (prop.Type == referencedIntf)
                        {
                            refProperties.Add(prop);
                        }
                    }
                }
            }

            return refProperties.ToArray();
        }

        /// <summary>
        /// Finds another class that exposes cls through a repeated-capability item property. One of
        /// its base interfaces must have an item property whose type is one of cls's base
        /// interfaces. The outer loop runs over cls's base interfaces, so the first of those that
        /// any other class references decides the answer. The result is null when no class points
        /// to cls.
        /// </summary>
        public IviComClass FindParentClass(IviComClass cls)
        {
            if (cls == null) throw new ArgumentNullException("cls");
            foreach (IviComInterface baseIntf in cls.BaseInterfaces)
            {
                foreach (IviComClass otherClass in this.Classes)
                {
                    if (otherClass != cls)
                    {
                        foreach (IviComInterface otherClassIntf in otherClass.BaseInterfaces)
                        {
                            foreach (IviComProperty prop in otherClassIntf.Properties)
                            {
                                if (prop.IsRepeatedCapabilityItemProperty && prop.Type == baseIntf)
                                {
                                    return otherClass;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public IviComClass FindRepCapClass(RepeatedCapability repCap)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            // Only collection-style capabilities have an item property whose type leads to a
            // class. For any other style the result is null.
            if (repCap.Style == RepCapStyle.Collection)
            {
                IviComProperty prop = this.FindRepCapItemProperty(repCap, false);
                if (prop == null)
                {
                    // The fallback looks at the direct references only, and in each one only its
                    // own interfaces, because the item lookup there is called with false.
                    foreach (IviComTypeLibrary refTypeLib in this.ReferencedTypeLibraries)
                    {
                        prop = refTypeLib.FindRepCapItemProperty(repCap, false);
                        if (prop != null) break;
                    }
                }

                if (prop != null && prop.Type is IviComInterface)
                {
                    // The implementing class is searched in this library only, by interface name,
                    // even when the item property came from a referenced library.
                    return this.FindClassImplementingInterface(((IviComInterface)prop.Type).Name);
                }
            }
            return null;
        }

        /// <summary>
        /// For collection style, the answer is the item property's type. The cast assumes that type
        /// is an interface and throws InvalidCastException otherwise. For other styles, the answer
        /// is the interface that declares the count property.
        /// </summary>
        public IviComInterface FindRepCapInterface(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            if (repCap.Style == RepCapStyle.Collection)
            {
                IviComProperty prop = this.FindRepCapItemProperty(repCap, searchReferencedTypeLibs);
                if (prop != null)
                {
                    return (IviComInterface)prop.Type;
                }
            }
            else
            {
                IviComProperty prop = this.FindRepCapCountProperty(repCap, searchReferencedTypeLibs);
                if (prop != null)
                {
                    return prop.Interface;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the interface that declares the item property, which is the collection
        /// interface, not the item interface returned by FindRepCapInterface.
        /// </summary>
        public IviComInterface FindRepCapCollectionInterface(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            IviComProperty prop = this.FindRepCapItemProperty(repCap, searchReferencedTypeLibs);
            if (prop != null)
            {
                return prop.Interface;
            }
            return null;
        }

        /// <summary>
        /// Gathers at most one collection interface from this library and one from each direct
        /// reference, in that order. Deeper references are not searched.
        /// </summary>
        public IviComInterface[] FindAllRepCapCollectionInterfaces(RepeatedCapability repCap)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            List<IviComInterface> intfs = new List<IviComInterface>();
            IviComProperty prop = this.FindRepCapItemProperty(repCap, false);
            if (prop != null)
            {
                intfs.Add(prop.Interface);
            }
            foreach (IviComTypeLibrary refTypeLib in this.ReferencedTypeLibraries)
            {
                prop = refTypeLib.FindRepCapItemProperty(repCap, false);
                if (prop != null)
                {
                    intfs.Add(prop.Interface);
                }
            }
            return intfs.ToArray();
        }

        /// <summary>
        /// This and the three sibling finders differ only in the predicate passed to
        /// GetBestRepCapProperty, so they share its ranking rules.
        /// </summary>
        public IviComProperty FindRepCapCountProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            return this.GetBestRepCapProperty(repCap, searchReferencedTypeLibs, prop => prop.IsRepeatedCapabilityCountProperty);
        }

        public IviComProperty FindRepCapItemProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            return this.GetBestRepCapProperty(repCap, searchReferencedTypeLibs, prop => prop.IsRepeatedCapabilityItemProperty);
        }

        public IviComProperty FindRepCapNameProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            return this.GetBestRepCapProperty(repCap, searchReferencedTypeLibs, prop => prop.IsRepeatedCapabilityNameProperty);
        }

        public IviComProperty FindRepCapSelectorProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null) throw new ArgumentNullException("repCap");
            return this.GetBestRepCapProperty(repCap, searchReferencedTypeLibs, prop => prop.IsRepeatedCapabilitySelectorProperty);
        }

        /// <summary>
        /// Collects every matching property, then picks one.
        /// </summary>
        private IviComProperty GetBestRepCapProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs, Predicate<IviComProperty> predicate)
        {
            List<IviComProperty> props = this.GetReferencingPropertiesCore(repCap, searchReferencedTypeLibs, predicate).ToList();

            if (props.Count > 1)
            {
                // Ranker puts interfaces of this library and most-derived/revised interfaces
                // last, so ordering descending lets First() pick a main-library, most-derived
                // property whenever one exists.
                props = props.OrderByDescending(prop => prop.Interface, new InterfaceRanker(this)).ToList();
                return props.First();
            }

            // Reached only with zero or one property, so SingleOrDefault gives null or that
            // property and never throws here.
            return props.SingleOrDefault();
        }

        /// <summary>
        /// A lazy iterator: this library's interfaces are yielded first, then each direct
        /// reference, recursing with true so that deeper references follow. Because
        /// OrderByDescending is stable, this yield order breaks ties between equally ranked
        /// properties.
        /// </summary>
        private IEnumerable<IviComProperty> GetReferencingPropertiesCore(RepeatedCapability repCap, bool searchReferencedTypeLibs, Predicate<IviComProperty> predicate)
        {
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap && predicate(prop))
                    {
                        yield return prop;
                    }
                }
            }

            if (searchReferencedTypeLibs)
            {
                foreach (IviComTypeLibrary refTypeLib in this.ReferencedTypeLibraries)
                {
                    foreach (IviComProperty prop in refTypeLib.GetReferencingPropertiesCore(repCap, true, predicate))
                    {
                        yield return prop;
                    }
                }
            }
        }

        /// <summary>
        /// Returns baseName itself when no type of any kind uses it, ignoring case. Otherwise a
        /// counter starting at 2 is inserted before any trailing "Enum". For example, if "ModeEnum"
        /// is taken, the next tries are "Mode2Enum", "Mode3Enum" and so on, until FindTypeByName
        /// finds nothing.
        /// </summary>
        public string GetUniqueEnumName(string baseName)
        {
            if (baseName == null) throw new ArgumentNullException("baseName");
            string name = baseName;
            if (this.FindTypeByName(name, true) != null)
            {
                string nameSuffix = String.Empty;
                // The suffix test is ordinal and case-sensitive, so "Modeenum" would get the
                // counter at its end instead.
                if (baseName.EndsWith("Enum", StringComparison.Ordinal))
                {
                    nameSuffix = "Enum";
                    baseName = baseName.Substring(0, baseName.Length - nameSuffix.Length);
                }

                int nameIdx = 2;
                do
                {
                    name = baseName + nameIdx.ToString(CultureInfo.InvariantCulture) + nameSuffix;
                    nameIdx++;
                } while (this.FindTypeByName(name, true) != null);
            }

            return name;
        }

        /// <summary>
        /// The predicate says a name is free when no enum member in any enum, including the error
        /// enum, has it, ignoring case. Member names therefore stay unique across the whole
        /// library, not just within one enum.
        /// </summary>
        public string GetUniqueEnumMemberName(string baseName)
        {
            if (baseName == null) throw new ArgumentNullException("baseName");
            return StringUtility.GetUniqueName(baseName, name => this.FindEnumMemberByName(name, true) == null);
        }

        /// <summary>
        /// Interfaces and classes are checked against every type kind, so a new interface cannot
        /// reuse an enum or class name.
        /// </summary>
        public string GetUniqueInterfaceName(string baseName)
        {
            if (baseName == null) throw new ArgumentNullException("baseName");
            return StringUtility.GetUniqueName(baseName, name => this.FindTypeByName(name, true) == null);
        }

        public string GetUniqueClassName(string baseName)
        {
            if (baseName == null) throw new ArgumentNullException("baseName");
            return StringUtility.GetUniqueName(baseName, name => this.FindTypeByName(name, true) == null);
        }

        /// <summary>
        /// Checks the library's own id, every class, interface, method and property, every enum and
        /// the error enum. Parameters and enum members are not checked.
        /// </summary>
        public bool IsHelpContextIdUsed(int val)
        {
            if (this.HelpContextId == val) return true;

            foreach (IviComClass cls in this.Classes)
            {
                if (cls.HelpContextId == val) return true;
            }

            foreach (IviComInterface intf in this.Interfaces)
            {
                if (intf.HelpContextId == val) return true;

                foreach (IviComMethod method in intf.Methods)
                {
                    if (method.HelpContextId == val) return true;
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.HelpContextId == val) return true;
                }
            }

            foreach (IviComEnum enumType in this.Enums)
            {
                if (enumType.HelpContextId == val) return true;
            }

            if (this.ErrorAndWarningCodesEnum != null && this.ErrorAndWarningCodesEnum.HelpContextId == val) return true;

            return false;
        }

        /// <summary>
        /// Returns the smallest positive unused id. For example, with ids 1 and 2 in use, it checks
        /// 1, 2 and 3 and returns 3. Each step rescans the whole library, so the cost grows with
        /// the number of ids in use times the size of the model.
        /// </summary>
        public int GetUniqueHelpContextId()
        {
            int helpContextId = 1;

            while (this.IsHelpContextIdUsed(helpContextId)) helpContextId++;

            return helpContextId;
        }

        /// <summary>
        /// A type counts as used when an interface derives from it, any method or property reports
        /// using it, or a class has it as default or base interface. Comparisons are by reference.
        /// </summary>
        public bool IsTypeInUse(IviComType type)
        {
            foreach (IviComInterface intf in this.Interfaces)
            {
                if (intf.BaseInterface == type) return true;

                foreach (IviComMethod op in intf.Methods)
                {
                    if (op.IsTypeInUse(type)) return true;
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.IsTypeInUse(type)) return true;
                }

            }

            foreach (IviComClass cls in this.Classes)
            {
                if (cls.DefaultInterface == type) return true;

                foreach (IviComInterface intf in cls.BaseInterfaces)
                {
                    if (intf == type) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches by interface name with ==, which is case-sensitive, and returns the first
        /// matching class in Classes order. The result is null when none matches.
        /// </summary>
        public IviComClass FindClassImplementingInterface(string interfaceName)
        {
            List<IviComClass> foundClasses = new List<IviComClass>();
            foreach (IviComClass cls in this.Classes)
            {
                foreach (IviComInterface intf in cls.BaseInterfaces)
                {
                    if (intf.Name == interfaceName)
                    {
                        foundClasses.Add(cls);
                        break;
                    }
                }
            }

            return foundClasses.Count > 0 ? foundClasses[0] : null;
        }

        /// <summary>
        /// The first character must be a letter and the rest letters or digits, using Unicode
        /// categories. "Ag2" passes, while "2Ag", "Ag_Scope" and the empty string fail.
        /// </summary>
        public static bool IsValidAssemblyNamePrefix(string name)
        {
            if (name == null) throw new ArgumentNullException("name");

            if (name.Length == 0) return false;

            if (!Char.IsLetter(name[0])) return false;

            for (int i = 1; i < name.Length; i++)
            {
                if (!Char.IsLetterOrDigit(name[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// The name must have exactly three dot-separated parts, each obeying the prefix rule.
        /// "Vendor.Driver.Interop" passes, while "Vendor.Driver" and "Vendor..Interop" fail.
        /// </summary>
        public static bool IsValidAssemblyName(string name)
        {
            if (name == null) throw new ArgumentNullException("name");

            if (name.Length == 0) return false;

            string[] parts = name.Split('.');
            if (parts.Length != 3) return false;

            foreach (string part in parts)
            {
                if (part.Length == 0) return false;

                if (!Char.IsLetter(part[0])) return false;

                for (int i = 1; i < part.Length; i++)
                {
                    if (!Char.IsLetterOrDigit(part[i])) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lists distinct custom range-check function names from the properties of the class
        /// implementing the target's interface, across all that class's base interfaces, whose
        /// signatures match the target. The target itself can contribute its own function. The
        /// result is empty when no class implements that interface. A read-only target throws
        /// ArgumentException.
        /// </summary>
        public string[] GetCompatibleCustomRangeCheckFunctions(IviComProperty targetProp)
        {
            if (targetProp == null) throw new ArgumentNullException("targetProp");
            if (!targetProp.IsWritable) throw new ArgumentException("Property must be writable for range check", "targetProp");
            List<string> rangeCheckNames = new List<string>();
            IviComClass implClass = this.FindClassImplementingInterface(targetProp.Interface.Name);
            if (implClass != null)
            {
                foreach (IviComInterface intf in implClass.BaseInterfaces)
                {
                    foreach (IviComProperty prop in intf.Properties)
                    {
                        if (prop.RangeCheck.Style == RangeCheckStyleEx.Custom &&
                            prop.RangeCheck.CustomRangeCheckFunction.Length > 0 &&
                            !rangeCheckNames.Contains(prop.RangeCheck.CustomRangeCheckFunction) &&
                            IviComTypeLibrary.AreCompatibleForCustomRangeCheck(targetProp, prop))
                        {
                            rangeCheckNames.Add(prop.RangeCheck.CustomRangeCheckFunction);
                        }
                    }
                }
            }
            return rangeCheckNames.ToArray();
        }

        /// <summary>
        /// This mirrors GetCompatibleCustomRangeCheckFunctions but collects CustomCoercionFunction
        /// names. A property still qualifies only when its range-check style is Custom.
        /// </summary>
        public string[] GetCompatibleCustomCoercionFunctions(IviComProperty targetProp)
        {
            if (targetProp == null) throw new ArgumentNullException("targetProp");
            if (!targetProp.IsWritable) throw new ArgumentException("Property must be writable for range check", "targetProp");
            List<string> rangeCheckNames = new List<string>();
            IviComClass implClass = this.FindClassImplementingInterface(targetProp.Interface.Name);
            if (implClass != null)
            {
                foreach (IviComInterface intf in implClass.BaseInterfaces)
                {
                    foreach (IviComProperty prop in intf.Properties)
                    {
                        if (prop.RangeCheck.Style == RangeCheckStyleEx.Custom &&
                            prop.RangeCheck.CustomCoercionFunction.Length > 0 &&
                            !rangeCheckNames.Contains(prop.RangeCheck.CustomCoercionFunction) &&
                            IviComTypeLibrary.AreCompatibleForCustomRangeCheck(targetProp, prop))
                        {
                            rangeCheckNames.Add(prop.RangeCheck.CustomCoercionFunction);
                        }
                    }
                }
            }
            return rangeCheckNames.ToArray();
        }

        /// <summary>
        /// Two properties are compatible when they have the same value type and the same parameter
        /// count, and their parameters agree in type, direction and array-ness position by
        /// position. Order matters, so swapping two parameters of different types makes the
        /// properties incompatible.
        /// </summary>
        private static bool AreCompatibleForCustomRangeCheck(
            IviComProperty targetProp,
            IviComProperty prop)
        {
            bool compatible = true;
            if (prop.Type == targetProp.Type &&
                prop.Parameters.Count == targetProp.Parameters.Count)
            {
                for (int i = 0; i < prop.Parameters.Count; i++)
                {
                    if (prop.Parameters[i].Type != targetProp.Parameters[i].Type ||
                        prop.Parameters[i].Direction != targetProp.Parameters[i].Direction ||
                        prop.Parameters[i].IsArray != targetProp.Parameters[i].IsArray)
                    {
                        compatible = false;
                        break;
                    }
                }
            }
            else
            {
                compatible = false;
            }
            return compatible;
        }

        /// <summary>
        /// Clears every link from the COM model to its IviC counterparts: on methods, their return
        /// value and parameters; on properties and their parameters; on enums and their members;
        /// and on the error enum. Classes and interfaces carry no such links here.
        /// </summary>
        public void RemoveIviC()
        {
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod opn in intf.Methods)
                {
                    opn.IviCFunction = null;
                    opn.ReturnValueIviCParameter = null;
                    foreach (IviComParameter parm in opn.Parameters)
                    {
                        parm.IviCParameter = null;
                        parm.IviCGetterParameter = null;
                        parm.IviCSetterParameter = null;
                    }
                }

                foreach (IviComProperty prop in intf.Properties)
                {
                    prop.IviCAttribute = null;
                    prop.IviCGetterFunction = null;
                    prop.IviCSetterFunction = null;
                    prop.IviCGetterParameter = null;
                    prop.IviCSetterParameter = null;
                    foreach (IviComParameter parm in prop.Parameters)
                    {
                        parm.IviCParameter = null;
                        parm.IviCGetterParameter = null;
                        parm.IviCSetterParameter = null;
                    }
                }
            }

            foreach (IviComEnum cenum in this.Enums)
            {
                cenum.IviCEnum = null;
                foreach (IviComEnumMember mbr in cenum.Members)
                {
                    mbr.IviCEnumMember = null;
                    mbr.IviCError = null;
                    mbr.IviCWarning = null;
                }
            }
            if (this.ErrorAndWarningCodesEnum != null)
            {
                this.ErrorAndWarningCodesEnum.IviCEnum = null;
                foreach (IviComEnumMember mbr in this.ErrorAndWarningCodesEnum.Members)
                {
                    mbr.IviCEnumMember = null;
                    mbr.IviCError = null;
                    mbr.IviCWarning = null;
                }
            }
        }

        /// <summary>
        /// Marked Conditional("DEBUG"), so calls to it, along with their argument evaluation, are
        /// dropped from builds without that symbol. When the error enum has a nonzero help context
        /// id, it is given a new one from GetUniqueHelpContextId. Because its current id counts as
        /// used during that search, the value it receives differs from the current one.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver)
        {
            if (driver == null) throw new ArgumentNullException("driver");

            if (this.ErrorAndWarningCodesEnum != null)
            {
                if (this.ErrorAndWarningCodesEnum.HelpContextId != 0)
                {
                    this.ErrorAndWarningCodesEnum.HelpContextId = this.GetUniqueHelpContextId();
                }
            }
        }

        /// <summary>
        /// Also compiled away outside DEBUG. Interfaces and enums are looked up first in typeLib
        /// and then in every transitively referenced library, by object identity through IndexOf.
        /// </summary>
        [Conditional("DEBUG")]
        public static void VerifyTypeIsInTypeLibrary(IviComType type, IviComTypeLibrary typeLib)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (typeLib == null) throw new ArgumentNullException("typeLib");

            IviComTypeLibrary[] refTypeLibs = typeLib.GetAllReferencedTypeLibraries();
            IviComInterface typeAsIntfType = type as IviComInterface;
            if (typeAsIntfType != null)
            {
                if (typeLib.Interfaces.IndexOf(typeAsIntfType) < 0)
                {
                    foreach (IviComTypeLibrary refTypeLib in refTypeLibs)
                    {
                        if (refTypeLib.Interfaces.IndexOf(typeAsIntfType) >= 0)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                IviComEnum typeAsEnumType = type as IviComEnum;
                if (typeAsEnumType != null)
                {
                    if (typeLib.Enums.IndexOf(typeAsEnumType) < 0)
                    {
                        foreach (IviComTypeLibrary refTypeLib in refTypeLibs)
                        {
                            if (refTypeLib.Enums.IndexOf(typeAsEnumType) >= 0)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders interfaces for GetBestRepCapProperty. Null ranks lowest. An interface from the
        /// main library outranks one from elsewhere, and within the same group a most-derived or
        /// revised interface outranks an older one. Otherwise the two are equal.
        /// </summary>
        private class InterfaceRanker : IComparer<IviComInterface>
        {
            internal InterfaceRanker(IviComTypeLibrary mainTypeLib)
            {
                this.MainTypeLib = mainTypeLib;
            }

            private IviComTypeLibrary MainTypeLib { get; set; }

            #region IComparer<IviComInterface> Members

            public int Compare(IviComInterface x, IviComInterface y)
            {
                if ((x == null) && (y == null)) return 0;
                if ((x == null) && (y != null)) return -1;
                if ((x != null) && (y == null)) return 1;

                // Ownership is checked before derivation, so a main-library base interface still
                // beats a most-derived interface from a referenced library.
                if (x.TypeLibrary == this.MainTypeLib && y.TypeLibrary != this.MainTypeLib) return 1;
                if (x.TypeLibrary != this.MainTypeLib && y.TypeLibrary == this.MainTypeLib) return -1;

                bool xIsMostDerived = x.IsMostDerivedOrRevisedInterface;
                bool yIsMostDerived = y.IsMostDerivedOrRevisedInterface;
                if (xIsMostDerived && !yIsMostDerived) return 1;
                if (!xIsMostDerived && yIsMostDerived) return -1;

                return 0;
            }

            #endregion
        }

        #endregion
    }
}

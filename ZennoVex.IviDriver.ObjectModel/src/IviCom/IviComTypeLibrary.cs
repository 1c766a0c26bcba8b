namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using ZennoVex.IviDriver.Common;
    using ZennoVex.Utility;

    /// <summary>
    /// Shows the library name and version in the debugger; the leading backslash makes the literal
    /// brace appear in the display.
    /// </summary>
    [DebuggerDisplay("\\{Name = {Name} MajorVersion = {VersionMajor} MinorVersion = {VersionMinor}")]
    public class IviComTypeLibrary : IviComEntity
    {
        /// <summary>
        /// Compared case-insensitively in IsIviDriverTypeLib to recognise the shared IVI driver
        /// type library.
        /// </summary>
        public const string IviDriverTypeLibName = "IviDriverLib";

        /// <summary>
        /// Each error base has the high bit set and each warning base does not, so an error code is
        /// negative as a 32-bit HRESULT and a warning code is positive.
        /// </summary>
        public const long ClassErrorCodeBase = unchecked((long)0x80042000);
        public const long ClassWarningCodeBase = (long)0x00042000;
        public const long SpecificDriverErrorCodeBase = unchecked((long)0x80044000);
        public const long SpecificDriverWarningCodeBase = (long)0x00044000;
        public const long InherentErrorCodeBase = unchecked((long)0x80047000);
        public const long InherentWarningCodeBase = (long)0x00047000;
        public const long CrossClassErrorCodeBase = unchecked((long)0x80041000);
        public const long CrossClassWarningCodeBase = (long)0x00041000;
        public const long LxiSyncErrorCodeBase = unchecked((long)0x80043000);
        public const long LxiSyncWarningCodeBase = (long)0x00043000;

        private string name;
        private string fileName;
        private string nameSpacePrefix;
        private string assemblyName;
        private string assemblyFileName;
        private int majorVer;
        private int minorVer;
        private Guid uuid;
        private int helpContextId;
        private IviComEnum errCodesEnum;

        private NamedItemCollection<IviComClass> classes;
        private NamedItemCollection<IviComInterface> interfaces;
        private NamedItemCollection<IviComEnum> enums;
        private NamedItemCollection<IviComTypeLibrary> refTypeLibs;

        private bool isRefTypeLib;
        private long errCodeBase;
        private long warningCodeBase;
        private Guid appRsrcUuid;

        // Constructors ---------------------------------------------
        public IviComTypeLibrary() : base()
        {
            this.classes = new NamedItemCollection<IviComClass>(delegate(IviComClass i) { return i.Name; });
            this.interfaces = new NamedItemCollection<IviComInterface>(delegate(IviComInterface i) { return i.Name; });
            this.enums = new NamedItemCollection<IviComEnum>(delegate(IviComEnum i) { return i.Name; });
            this.refTypeLibs = new NamedItemCollection<IviComTypeLibrary>(delegate(IviComTypeLibrary i) { return i.Name; });
            this.name = string.Empty;
            this.fileName = string.Empty;
            this.uuid = Guid.NewGuid();
            this.nameSpacePrefix = string.Empty;
            this.assemblyName = string.Empty;
            this.assemblyFileName = string.Empty;
            this.appRsrcUuid = Guid.NewGuid();
        }

        // Properties -----------------------------------------------
        public override EntityType EntityType
        {
            get
            {
                return EntityType.IviComTypeLibrary;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Utl.GetArgName(() => value));
                }
                this.name = value;
            }
        }

        /// <summary>
        /// Takes the interface with the shortest name and drops its first character; an interface
        /// named "IFoo" gives the prefix "Foo".
        /// </summary>
        public string TypeNamePrefix
        {
            get
            {
                IviComInterface ifc = null;
                foreach (IviComInterface i in this.Interfaces)
                {
                    if (ifc != null)
                    {
                        if (ifc.Name.Length > i.Name.Length)
                        {
                            ifc = i;
                        }
                    }
                    else
                    {
                        ifc = i;
                    }
                }
                if (ifc == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Assumes the shortest interface name is at least one character long; an empty
                    // name would make Substring(1) throw.
                    return ifc.Name.Substring(1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the file name of the interface definition.
        /// </summary>
        /// <remarks>
        /// This property specifies only the simple filename of the interface defintion file
        /// without any path or file extension
        /// </remarks>
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Utl.GetArgName(() => value));
                }
                this.fileName = value;
            }
        }

        public int VersionMajor
        {
            get
            {
                return this.majorVer;
            }
            set
            {
                this.majorVer = value;
            }
        }

        public int VersionMinor
        {
            get
            {
                return this.minorVer;
            }
            set
            {
                this.minorVer = value;
            }
        }

        public Guid LibraryUuid
        {
            get
            {
                return this.uuid;
            }
            set
            {
                this.uuid = value;
            }
        }

        public int HelpContextId
        {
            get
            {
                return this.helpContextId;
            }
            set
            {
                this.helpContextId = value;
            }
        }

        /// <summary>
        /// Gets or sets the enum that defines all the error and warning codes for this type library.
        /// </summary>
        /// <remarks>
        /// A new type library won't have an error/warning codes enum until it is saved to a file.
        /// A type libray that was imported from an existing driver will have one if the error/warning
        /// codes were defined in a separate enum within the driver IDL.  If the error and warning codes
        /// are defined as separate enums within the driver IDL, then this property will be null.
        /// </remarks>
        public IviComEnum ErrorAndWarningCodesEnum
        {
            get
            {
                return this.errCodesEnum;
            }
            set
            {
                this.errCodesEnum = value;
            }
        }

        /// <summary>
        /// Defines the C# namespace prefix used for this driver
        /// </summary>
        public string Namespace
        {
            get
            {
                return this.nameSpacePrefix;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Utl.GetArgName(() => value));
                }
                this.nameSpacePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the output assembly name for the .NET assembly that's
        /// generated for the software module that's defined by the type library.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                return this.assemblyName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Utl.GetArgName(() => value));
                }
                this.assemblyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the assembly file name (path not included) for the .NET assembly
        /// that's generated for the software module that's defined by the type library.
        /// </summary>
        public string AssemblyFileName
        {
            get
            {
                return this.assemblyFileName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Utl.GetArgName(() => value));
                }
                this.assemblyFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of IviComClass objects, which is the
        /// list of classes within the type library.
        /// </summary>
        public NamedItemCollection<IviComClass> Classes
        {
            get
            {
                return this.classes;
            }
            private set
            {
                this.classes = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of IviComInterface objects, which is the
        /// list of interfaces within the type library.
        /// </summary>
        public NamedItemCollection<IviComInterface> Interfaces
        {
            get
            {
                return this.interfaces;
            }
            private set
            {
                this.interfaces = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of IviComEnum objects, which is the
        /// list of enums within the type library.
        /// </summary>
        public NamedItemCollection<IviComEnum> Enums
        {
            get
            {
                return this.enums;
            }
            private set
            {
                this.enums = value;
            }
        }

        /// <summary>
        /// Returns the class that has no parent (base) class.
        /// </summary>
        /// <remarks>
        /// A type library may have only one root class, but this method
        /// simply searches through all classes and returns the first one
        /// that's not derived from another class.
        /// </remarks>
        public IviComClass RootClass
        {
            // Returns null when no class reports itself as a root class.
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
        /// Gets the "leaf node" interface - the original derived interface with the
        /// greatest number of predecessors (i.e. base, replaced or revised interfaces).
        /// This is the interface that all the non-leaf interfaces collapse to.
        /// </summary>
        public IviComInterface RootInterface
        {
            get
            {
                // The chosen interface is the one with the shortest name, matching TypeNamePrefix,
                // not one found by counting predecessors.
                IviComInterface ourRootIntf = this.OriginalRootInterface;
                if (ourRootIntf != null)
                {
                    // Search for revised interface for our predecessor (leaf node)
                    ourRootIntf = RecurseRootInterfaceSearch(ourRootIntf);
                }
                return ourRootIntf;
            }
        }

        /// <summary>
        /// This is the interface with the greatest number of predecessors (i.e. base, 
        /// replaced or revised interfaces).  Often it's not the current root interface,
        /// because it may have been revised since.
        /// </summary>
        public IviComInterface OriginalRootInterface
        {
            get
            {
                return this.FindOriginalRootInterface();
            }
        }

        /// <summary>
        /// Picks the interface with the shortest name, taking the first on a tie, or null when
        /// there are no interfaces.
        /// </summary>
        private IviComInterface FindOriginalRootInterface()
        {
            IviComInterface ourRootIntf = null;
            foreach (IviComInterface ifc in this.Interfaces)
            {
                if (ourRootIntf != null)
                {
                    if (ourRootIntf.Name.Length > ifc.Name.Length)
                    {
                        ourRootIntf = ifc;
                    }
                }
                else
                {
                    ourRootIntf = ifc;
                }
            }
            return ourRootIntf;
        }

        /// <summary>
        /// Follows the chain of interfaces that replace or derive from the given one and returns
        /// the last link; the first match in collection order decides each step.
        /// </summary>
        private IviComInterface RecurseRootInterfaceSearch(IviComInterface ourRootIntf)
        {
            IviComInterface recursedIfc;
            foreach (IviComInterface ifc in this.Interfaces)
            {
                if ((object)ifc.ReplacedInterface == (object)ourRootIntf ||
                    (object)ifc.BaseInterface == (object)ourRootIntf)
                {
                    // If newly derived interface does not have its own replaced & base interfaces,
                    // then it is OUR root node - we can't recurse any deeper.
                    if ((recursedIfc = RecurseRootInterfaceSearch(ifc)) == null)
                    {
                        // Kept for the case where the recursion returns null, although the deeper
                        // call returns its own argument when nothing derives from it.
                        return ifc;
                    }
                    else
                    {
                        return recursedIfc;
                    }
                }
            }
            return ourRootIntf;
        }

        /// <summary>
        /// Defines a collection of IviComTypeLibrary objects that are referenced by this
        /// type library (i.e. this type library inherits, or "uses", those type libraries)
        /// </summary>
        public NamedItemCollection<IviComTypeLibrary> ReferencedTypeLibraries
        {
            get
            {
                return this.refTypeLibs;
            }
            private set
            {
                this.refTypeLibs = value;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException on a null library; names are compared ordinally without
        /// regard to case.
        /// </summary>
        public static bool IsIviDriverTypeLib(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => typeLib));
            }
            return string.Compare(typeLib.Name, IviDriverTypeLibName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Gets or sets a boolean flag that indicates whether this type library is referenced
        /// by the current IVI driver (type libraries can be included/referenced by referenced
        /// type libraries, so this property indicates whether this type library is included
        /// directly by the driver, not by another type library).
        /// </summary>
        public bool IsImported
        {
            get
            {
                return this.isRefTypeLib;
            }
            set
            {
                this.isRefTypeLib = value;
            }
        }

        public long ErrorCodeBase
        {
            get
            {
                return this.errCodeBase;
            }
            set
            {
                this.errCodeBase = value;
            }
        }

        public long WarningCodeBase
        {
            get
            {
                return this.warningCodeBase;
            }
            set
            {
                this.warningCodeBase = value;
            }
        }

        public Guid ApplicationResourceId
        {
            get
            {
                return this.appRsrcUuid;
            }
            set
            {
                this.appRsrcUuid = value;
            }
        }
        // Methodss ---------------------------------------------------------

        /// <summary>
        /// Returns an array of all the user and library defined enums, and optionally
        /// the user and library defined error/warning code enums.
        /// </summary>
        /// <remarks>
        /// This method is useful for applications that need to search for all the enums in the library.
        /// The returned enums are the user and library defined enums, which are defined in the IDL
        /// type library, not the COM wrapper defined .NET enums.
        /// </remarks>
        /// <param name="includeErrorAndWarningCodesEnum">
        /// True to include the error and warning codes enums (if it exists); false to omit this enum.
        /// </param>
        /// <returns></returns>
        public IviComEnum[] GetAllEnums(bool includeErrorAndWarningCodesEnum)
        {
            List<IviComEnum> enumList = new List<IviComEnum>();
            enumList.AddRange(this.Enums);
            if (includeErrorAndWarningCodesEnum && this.ErrorAndWarningCodesEnum != null)
            {
                enumList.Add(this.ErrorAndWarningCodesEnum);
            }
            return enumList.ToArray();
        }

        /// <summary>
        /// Lists every method and then every property, interface by interface, whose signature uses
        /// the given type.
        /// </summary>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesReferencingType(IviComType type)
        {
            List<IviComMethodAndPropertyBase> methodList =
                new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod func in intf.Methods)
                {
                    if (func.IsTypeInUse(type))
                    {
                        methodList.Add(func);
                    }
                }
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.IsTypeInUse(type))
                    {
                        methodList.Add(prop);
                    }
                }
            }
            return methodList.ToArray();
        }

        /// <summary>
        /// Returns a list of all methods and properties that are associated with the specified repeated
        /// capability instance.
        /// </summary>
        /// <param name="repCap"></param>
        /// <param name="includeSpecialProperties">
        /// True to include the special repeated capability properties (rep cap count, selector, etc.);
        /// false to exclude these. Excluding these makes it easier to find the methods that comprise
        /// the collection interface.
        /// </param>
        /// <returns></returns>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesAssociatedWithRepCap(
            RepeatedCapability repCap, bool includeSpecialProperties)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }
            List<IviComMethodAndPropertyBase> methodList =
                new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod func in intf.Methods)
                {
                    if (func.AssociatedRepeatedCapability == repCap)
                    {
                        methodList.Add(func);
                    }
                }
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap)
                    {
                        if (includeSpecialProperties == true ||
                            (prop.Kind != AttributeKind.RepCapCount &&
                            prop.Kind != AttributeKind.RepCapIndexer &&
                            prop.Kind != AttributeKind.RepCapName &&
                            prop.Kind != AttributeKind.RepCapSelector))
                        {
                            methodList.Add(prop);
                        }
                    }
                }
            }
            return methodList.ToArray();
        }

        /// <summary>
        /// Returns a list of all methods and properties that are associated with the specified capability group.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public IviComMethodAndPropertyBase[] GetAllMethodsAndPropertiesAssociatedWithCapabilityGroup(
            CapabilityGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => group));
            }
            List<IviComMethodAndPropertyBase> methodList =
                new List<IviComMethodAndPropertyBase>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod func in intf.Methods)
                {
                    if (func.CapabilityGroup == group)
                    {
                        methodList.Add(func);
                    }
                }
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.CapabilityGroup == group)
                    {
                        methodList.Add(prop);
                    }
                }
            }
            return methodList.ToArray();
        }

        /// <summary>
        /// "Returns all the type libraries that are referenced by this type library,
        /// including those that are referenced by the referenced type libraries,
        /// and so on recursively."
        /// </summary>
        /// <returns></returns>
        public IviComTypeLibrary[] GetAllReferencedTypeLibraries()
        {
            List<IviComTypeLibrary> list = new List<IviComTypeLibrary>();
            this.CalcRefTypeLibRecurse(this, list);
            return list.ToArray();
        }

        /// <summary>
        /// The recursion still descends into a library that is already in the list, so a cycle of
        /// references would never end.
        /// </summary>
        private void CalcRefTypeLibRecurse(IviComTypeLibrary thisTL, IList<IviComTypeLibrary> list)
        {
            foreach (IviComTypeLibrary refTL in thisTL.ReferencedTypeLibraries)
            {
                if (!list.Contains(refTL))
                {
                    list.Add(refTL);
                }
                this.CalcRefTypeLibRecurse(refTL, list);
            }
        }

        /// <summary>
        /// Returns a reference type library by its name.
        /// </summary>
        /// <remarks>
        /// This method searches all levels of referenced type librareis for a match to the specified name.
        /// </remarks>
        /// <param name="name"></param>
        /// <returns></returns>
        public IviComTypeLibrary FindReferencedTypeLibrary(string name)
        {
            IviComTypeLibrary typeLib = null;
            foreach (IviComTypeLibrary rtl in this.ReferencedTypeLibraries)
            {
                if (rtl.Name == name)
                {
                    typeLib = rtl;
                    break;
                }
                typeLib = rtl.FindReferencedTypeLibrary(name);
                if (typeLib != null)
                {
                    break;
                }
            }
            return typeLib;
        }

        /// <summary>
        /// Maps common IDL and VISA spellings, including pointer forms for out parameters, to the
        /// primitive type names before the lookup.
        /// </summary>
        private IviComType LookupTypeNameInternal(string name)
        {
            IviComType ifc = null;
            // Some common alias names for the VARIANT type
            if (string.Compare(name, "Variant", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(name, "VARIANT", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(name, "VARIANT.Type", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.VariantType.Name;
            }
            // Some common alias names for boolean type
            else if (string.Compare(name, "VARIANT_BOOL", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViBoolean", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.BooleanType.Name;
            }
            // Some common alias names for ViRealEnum type
            else if (string.Compare(name, "ViReal", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViReal64", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.RealType.Name;
            }
            // Some common alias names for ViInt32 type
            else if (string.Compare(name, "ViInt32", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "long", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.IntegerType.Name;
            }
            // Some common alias names for ViString type
            else if (string.Compare(name, "ViString", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViConstString", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.StringType.Name;
            }
            // Common alias names for the [out] ViString type
            else if (string.Compare(name, "ViString*", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViStringX", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViStringX*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.StringType.Name;
            }
            // Common alias names for the [out] VARIANT type
            else if (string.Compare(name, "VARIANT*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.VariantType.Name;
            }
            // Common alias names for the [out] VARIANT_BOOL* type
            else if (string.Compare(name, "VARIANT_BOOL*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.BooleanType.Name;
            }
            // Common alias names for the [out] ViReal* type
            else if (string.Compare(name, "ViReal*", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViReal64*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.RealType.Name;
            }
            // Common alias names for the [out] ViInt32* type
            else if (string.Compare(name, "ViInt32*", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "long*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.IntegerType.Name;
            }
            // Common alias names for the [out] VARIANT_BOOL type
            else if (string.Compare(name, "VARIANT_BOOL*", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(name, "ViBoolean*", StringComparison.OrdinalIgnoreCase) == 0)
            {
                name = IviComPrimitiveType.BooleanType.Name;
            }

            // First try to look up a primitive type - types like ViString, ViReal64, etc.
            ifc = IviComPrimitiveType.LookupByName(name);

            // If not a primitive type, lookup a user-defined type - structs, enums and interface references
            if (ifc == null)
            {
                // FindType searches only this library, so types in referenced libraries are not
                // found here.
                ifc = this.FindType(name);
                if (ifc == null)
                {
                    ifc = this.FindType(this.TypeNamePrefix + name + "Enum");
                }
            }
            // Returns null when nothing matches; the exception the documentation promises is not
            // thrown here.
            return ifc;
        }

        /// <summary>
        /// Resolves the specified property type name (ViReal64, IviDriverComplex,
        /// Int32Enumeration, IFooBar, etc.) to its corresponding IviComType object.
        /// </summary>
        /// <remarks>
        /// This method will search the primitive IVI types (ViInt32, etc.), the user-defined
        /// interfaces, classes and enums (from this type library and other type libraries that
        /// are referenced), and will well identify aliases that look up to the same type
        /// (VI_TRUE or true = true, etc.).  It won't return null, but if the type name can't
        /// be found, it will throw an exception.
        /// </remarks>
        /// <param name="typeName">Type name from the IDL file (ViInt32, ViString, Int32Enumeration, IFooBar, etc.)</param>
        /// <returns>IviComType object that defines type</returns>
        /// <exception cref="Exception">If specified type name is not recognized</exception>
        public IviComType ParsePropertyTypeName(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => typeName));
            }
            IviComType type = this.LookupTypeNameInternal(typeName);
            if (type == IviComPrimitiveType.Void)
            {
                return null;
            }
            return type;
        }

        /// <summary>
        /// Resolves the specified parameter type name (ViInt32, ViString, Int32Enumeration, IFooBar, etc.) to
        /// its corresponding IviComType object.
        /// </summary>
        /// <remarks>
        /// This method will search the primitive IVI types (ViInt32, etc.), the user-defined
        /// interfaces, classes and enums (from this type library and other type libraries that
        /// are referenced), and will well identify aliases that look up to the same type
        /// (VI_TRUE or true = true, etc.).  It won't return null, but if the type name can't
        /// be found, it will throw an exception.
        /// </remarks>
        /// <param name="typeName">Type name from the IDL file (ViInt32, ViString, Int32Enumeration, IFooBar, etc.)</param>
        /// <returns>IviComType object that defines type</returns>
        /// <exception cref="Exception">If specified type name is not recognized</exception>
        public IviComType ParseParameterTypeName(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => typeName));
            }
            IviComType type = this.LookupTypeNameInternal(typeName);
            if (type == IviComPrimitiveType.Void)
            {
                return null;
            }
            return type;
        }

        /// <summary>
        /// Resolves the specified method return type name (ViInt32, ViString, Int32Enumeration, IFooBar, etc.) to
        /// its corresponding IviComType object.
        /// </summary>
        /// <remarks>
        /// This method will search the primitive IVI types (ViInt32, etc.), the user-defined
        /// interfaces, classes and enums (from this type library and other type libraries that
        /// are referenced), and will well identify aliases that look up to the same type
        /// (VI_TRUE or true = true, etc.).  It won't return null, but if the type name can't
        /// be found, it will throw an exception.
        /// </remarks>
        /// <param name="typeName">Type name from the IDL file (ViInt32, ViString, Int32Enumeration, IFooBar, etc.)</param>
        /// <returns>IviComType object that defines type</returns>
        /// <exception cref="Exception">If specified type name is not recognized</exception>
        public IviComType ParseMethodReturnTypeName(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => typeName));
            }
            return this.LookupTypeNameInternal(typeName);
        }

        /// <summary>
        /// Searches all user and library defined enums, as well as the user and library defined
        /// error/warning codes enum, for the one that matches the supplied name.
        /// </summary>
        /// <param name="name">Name of enum</param>
        /// <param name="ignoreCase">True to ignore case, false to perform case-sensitive test</param>
        /// <returns>IviComEnum, or null if not found</returns>
        public IviComEnum FindEnumByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }
            foreach (IviComEnum e in this.GetAllEnums(true))
            {
                if (string.Compare(e.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches all the user and library defined enums (including the error/warning codes enum)
        /// for the enum member that matches the supplied name.
        /// </summary>
        /// <param name="name">Name of enum member</param>
        /// <param name="ignoreCase">True to ignore case, false to perform case-sensitive test</param>
        /// <returns>IviComEnumMember, or null if not found</returns>
        public IviComEnumMember FindEnumMemberByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }
            foreach (IviComEnum e in this.GetAllEnums(true))
            {
                foreach (IviComEnumMember member in e.Members)
                {
                    if (string.Compare(member.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                    {
                        return member;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the list of classes for the one that matches the supplied name.
        /// </summary>
        /// <param name="name">Name of class</param>
        /// <param name="ignoreCase">True to ignore case, false to perform case-sensitive test</param>
        /// <returns>IviComClass, or null if not found</returns>
        public IviComClass FindClassByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }
            foreach (IviComClass c in this.Classes)
            {
                if (string.Compare(c.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the list of interfaces for the one that matches the supplied name.
        /// </summary>
        /// <param name="name">Name of interface</param>
        /// <param name="ignoreCase">True to ignore case, false to perform case-sensitive test</param>
        /// <returns>IviComInterface, or null if not found</returns>
        public IviComInterface FindInterfaceByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }
            foreach (IviComInterface intf in this.Interfaces)
            {
                if (string.Compare(intf.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return intf;
                }
            }
            return null;
        }

        /// <summary>
        /// Find a revised interface of the one specified
        /// </summary>
        /// <param name="publishedIntf"></param>
        /// <param name="allowPublished"></param>
        /// <returns></returns>
        public IviComInterface FindRevisedInterface(IviComInterface publishedIntf, bool allowPublished)
        {
            if (publishedIntf == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => publishedIntf));
            }
            if (publishedIntf.Published)
            {
                foreach (IviComInterface ifc in this.Interfaces)
                {
                    if ((object)ifc.ReplacedInterface == (object)publishedIntf ||
                        (object)ifc.BaseInterface == (object)publishedIntf)
                    {
                        if (ifc.Published == false)
                        {
                            return ifc;
                        }
                        else
                        {
                            // Newly derived interface is published interface so (potentially) we may
                            // have to recursively search more derived interfaces.
                            IviComInterface retIntf = this.FindRevisedInterface(ifc, allowPublished);

                            // If we didn't find a totally unpublished interface, then see if the
                            // published one's okay.
                            if (retIntf == null)
                            {
                                if (allowPublished == true)
                                {
                                    return ifc;
                                }
                            }

                            // If we found a totally unpublished interface, use it.
                            return retIntf;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches all the classes and interfaces in this type library for the one whose name
        /// matches the given name (e.g. "IFoo", "IObject", etc.).
        /// </summary>
        /// <param name="typeName"></param>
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
        /// Searches all the interfaces, classes and enums (including enum members) for
        /// the one that matches the supplied name, and returns an object reference to
        /// the corresponding entity.  Returns null if match not found.
        /// </summary>
        /// <param name="name">Name of object</param>
        /// <param name="ignoreCase">True to ignore case, false to perform case-sensitive test</param>
        /// <returns>Object with matching name, or null if not found</returns>
        public object FindTypeByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }

            IviComEnum enm = this.FindEnumByName(name, ignoreCase);
            if (enm != null)
            {
                return enm;
            }

            IviComClass cls = this.FindClassByName(name, ignoreCase);
            if (cls != null)
            {
                return cls;
            }

            IviComInterface ifc = this.FindInterfaceByName(name, ignoreCase);
            if (ifc != null)
            {
                return ifc;
            }

            return null;
        }

        /// <summary>
        /// Searches all interfaces within this type library and at most returns a collection of
        /// all the properties whose type matches the given interface.
        /// </summary>
        /// <param name="referencedIntf"></param>
        /// <param name="includeRepCapItemProperties">
        /// True to search rep cap item properties too; false to omit rep cap item properties from search.
        /// The rep cap item is the property that returns a specified instance of a rep cap.  You may not want
        /// to include those if you're looking for a complex config parameter, not an instance of a rep cap.
        /// </param>
        /// <returns>
        /// The collection of properties that match, or an empty collection (never returns null).
        /// </returns>
        public IviComProperty[] FindInterfaceReferenceProperties(IviComInterface referencedIntf, bool includeRepCapItemProperties)
        {
            if (referencedIntf == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => referencedIntf));
            }
            List<IviComProperty> propList = new List<IviComProperty>();
            foreach (IviComInterface allIntf in this.Interfaces)
            {
                foreach (IviComProperty prop in allIntf.Properties)
                {
                    if (prop.IsInterfaceReferenceProperty == true ||
                        (includeRepCapItemProperties == true && prop.IsRepeatedCapabilityItemProperty == true))
                    {
                        if ((object)prop.Type == (object)referencedIntf)
                        {
                            propList.Add(prop);
                        }
                    }
                }
            }
            return propList.ToArray();
        }

        /// <summary>
        /// Searches the list of classes within this type library local to this module for
        /// the one of which the given repeated capability collection interface is a
        /// descendent.
        /// </summary>
        /// <remarks>
        /// This method looks for a rep cap item property, in the base interfaces of the other
        /// classes, whose type is one of the base interfaces of the specified class. The class
        /// holding that property is the parent class, and it is returned.
        /// </remarks>
        /// <param name="cls"></param>
        /// <returns></returns>
        public IviComClass FindParentClass(IviComClass cls)
        {
            if (cls == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => cls));
            }

            foreach (IviComInterface parentIfc in cls.BaseInterfaces)
            {
                foreach (IviComClass c in this.Classes)
                {
                    // Have to check if it's us, because we don't check for repcap items properties in our own base class list.
                    // That is, we can't have our item property's type be our own class, since the class is the actual COM
                    // object.
                    if ((object)c != (object)cls)
                    {
                        foreach (IviComInterface baseIfc in c.BaseInterfaces)
                        {
                            foreach (IviComProperty prop in baseIfc.Properties)
                            {
                                if (prop.IsRepeatedCapabilityItemProperty &&
                                    (object)prop.Type == (object)parentIfc)
                                {
                                    return c;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the class list in this type library for a *Control instance class that
        /// is associated with the given repeated capability.
        /// </summary>
        /// <param name="repCap"></param>
        /// <returns></returns>
        public IviComClass FindRepCapClass(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }
            if (repCap.Style == RepCapSyntaxStyle.NonIndexed)
            {
                // Non-indexed reps caps have a special property to access the specific instance
                IviComProperty prop = this.FindRepCapItemProperty(repCap, false);
                if (prop == null)
                {
                    // Searches only the direct references, without descending further, because
                    // false is passed down.
                    foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
                    {
                        prop = refdTypeLib.FindRepCapItemProperty(repCap, false);
                        if (prop != null)
                        {
                            break;
                        }
                    }
                }

                if (prop != null)
                {
                    IviComInterface ifc = prop.Type as IviComInterface;
                    if (ifc != null)
                    {
                        // The class is looked up in this library only, even when the property came
                        // from a referenced library.
                        return this.FindClassImplementingInterface(ifc.Name);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Non-indexed rep caps resolve to the item property's type; indexed ones resolve to the
        /// interface holding the count property.
        /// </summary>
        public IviComInterface FindRepCapInterface(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }
            if (repCap.Style == RepCapSyntaxStyle.NonIndexed)
            {
                // Non-indexed reps caps have a special property to access the specific instance
                IviComProperty prop = FindRepCapItemProperty(repCap, searchReferencedTypeLibs);
                if (prop != null)
                {
                    // The cast throws InvalidCastException if the found property's type is not an
                    // interface.
                    return (IviComInterface)prop.Type;
                }
            }
            else
            {
                // Indexed rep caps have a special property to retrieve the total count of instances.
                IviComProperty prop = FindRepCapCountProperty(repCap, searchReferencedTypeLibs);
                if (prop != null)
                {
                    return (IviComInterface)prop.ParentType;
                }
            }
            return null;
        }

        // Finds the collection interface for the rep cap, via the rep cap item property
        public IviComInterface FindRepCapCollectionInterface(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }
            IviComProperty prop = FindRepCapItemProperty(repCap, searchReferencedTypeLibs);
            if (prop != null)
            {
                return (IviComInterface)prop.ParentType;
            }
            return null;
        }

        /// <summary>
        /// Finds all collection interfaces referencing the specified rep cap. Searches the main
        /// type libraries as well as all referenced type libraries.
        /// </summary>
        /// <param name="repCap"></param>
        /// <returns></returns>
        public IviComInterface[] FindAllRepCapCollectionInterfaces(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }
            List<IviComInterface> intfList = new List<IviComInterface>();
            IviComProperty prop = FindRepCapItemProperty(repCap, false);
            if (prop != null)
            {
                intfList.Add((IviComInterface)prop.ParentType);
            }
            foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
            {
                prop = refdTypeLib.FindRepCapItemProperty(repCap, false);
                if (prop != null)
                {
                    intfList.Add((IviComInterface)prop.ParentType);
                }
            }
            return intfList.ToArray();
        }

        /// <summary>
        /// Searches this (and optionally referenced) type libraries for the *Collection (foo[])
        /// interface that implements the specified repeated capability. It searches for the rep
        /// cap items property, whose type should return the specific instance interface.
        /// </summary>
        /// <param name="repCap">Pass a reference to the RepeatedCapability object associated with
        /// the rep cap you're seraching for.</param>
        /// <param name="searchReferencedTypeLibs">True to search the referenced type libraries;
        /// false to search only this type library</param>
        /// <returns></returns>
        public IviComProperty FindRepCapItemProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }

            // See if we have any collections that reference this rep cap directly
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap &&
                        prop.IsRepeatedCapabilityItemProperty)
                    {
                        return prop;
                    }
                }
            }

            if (searchReferencedTypeLibs == true)
            {
                // See if any referenced type libraries have a collection interface that references
                // our specified rep cap.
                foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
                {
                    // Passes true down, so each referenced library also searches its own
                    // references, depth first.
                    IviComProperty prop = refdTypeLib.FindRepCapItemProperty(repCap, true);
                    if (prop != null)
                    {
                        return prop;
                    }
                }
            }
            return null;
        }

        public IviComProperty FindRepCapNameProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }

            // See if we have any collections that reference this rep cap directly
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap &&
                        prop.IsRepeatedCapabilityNameProperty)
                    {
                        return prop;
                    }
                }
            }

            if (searchReferencedTypeLibs == true)
            {
                // See if any referenced type libraries have a collection interface that references
                // our specified rep cap.
                foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
                {
                    IviComProperty prop = refdTypeLib.FindRepCapNameProperty(repCap, true);
                    if (prop != null)
                    {
                        return prop;
                    }
                }
            }
            return null;
        }

        public IviComProperty FindRepCapCountProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }

            // See if we have any collections that reference this rep cap directly
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap &&
                        prop.IsRepeatedCapabilityCountProperty)
                    {
                        return prop;
                    }
                }
            }

            if (searchReferencedTypeLibs == true)
            {
                // See if any referenced type libraries have a collection interface that references
                // our specified rep cap.
                foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
                {
                    IviComProperty prop = refdTypeLib.FindRepCapCountProperty(repCap, true);
                    if (prop != null)
                    {
                        return prop;
                    }
                }
            }
            return null;
        }

        public IviComProperty FindRepCapSelectorProperty(RepeatedCapability repCap, bool searchReferencedTypeLibs)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => repCap));
            }

            // See if we have any collections that reference this rep cap directly
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.AssociatedRepeatedCapability == repCap &&
                        prop.IsRepeatedCapabilitySelectorProperty)
                    {
                        return prop;
                    }
                }
            }

            if (searchReferencedTypeLibs == true)
            {
                // See if any referenced type libraries have a collection interface that references
                // our specified rep cap.
                foreach (IviComTypeLibrary refdTypeLib in this.ReferencedTypeLibraries)
                {
                    IviComProperty prop = refdTypeLib.FindRepCapSelectorProperty(repCap, true);
                    if (prop != null)
                    {
                        return prop;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns methods of every interface whose kind matches, in interface order, or an empty
        /// array.
        /// </summary>
        public IviComMethod[] GetMethodsByKind(FunctionKind kind)
        {
            List<IviComMethod> funcs = new List<IviComMethod>();
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod func in intf.Methods)
                {
                    if (func.Kind == kind)
                    {
                        funcs.Add(func);
                    }
                }
            }
            return funcs.ToArray();
        }

        /// <summary>
        /// Takes a given enum base name (e.g. AttributeIDEnum, ConfigurationParameterEnum), and returns
        /// an enum name that is guaranteed to be unique (not used).
        /// </summary>
        /// <remarks>
        /// This method is used when we're generating interface definitions, via wizards or via the Import
        /// command. When there's a name conflict, this methgod will provide a unique name so the user
        /// doesn't have to.
        /// </remarks>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public string GetUniqueEnumName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => baseName));
            }
            string currName = baseName;
            // The "Enum" suffix test is case-sensitive, so "RangeENUM" gets its number at the end.
            if (this.FindTypeByName(currName, true) != null)
            {
                string suffix = string.Empty;
                if (baseName.EndsWith("Enum", StringComparison.Ordinal) == true)
                {
                    suffix = "Enum";
                    baseName = baseName.Substring(0, baseName.Length - suffix.Length);
                }
                int index = 2;
                do
                {
                    currName = baseName + index.ToString(CultureInfo.InvariantCulture) + suffix;
                    ++index;
                } while (this.FindTypeByName(currName, true) != null);
            }
            return currName;
        }

        public string GetUniqueEnumMemberName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => baseName));
            }
            return TextUtility.GetUniqueName(baseName, delegate(string s) { return this.FindEnumMemberByName(s, true) == null; });
        }

        public string GetUniqueInterfaceName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => baseName));
            }
            return TextUtility.GetUniqueName(baseName, delegate(string s) { return this.FindTypeByName(s, true) == null; });
        }

        public string GetUniqueClassName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => baseName));
            }
            return TextUtility.GetUniqueName(baseName, delegate(string s) { return this.FindTypeByName(s, true) == null; });
        }

        /// <summary>
        /// Checks the library, classes, interfaces with their methods and properties, enums and the
        /// codes enum; enum members are not checked.
        /// </summary>
        public bool IsHelpContextIdUsed(int val)
        {
            if (this.HelpContextId == val)
            {
                return true;
            }
            foreach (IviComClass cls in this.Classes)
            {
                if (cls.HelpContextId == val)
                {
                    return true;
                }
            }
            foreach (IviComInterface intf in this.Interfaces)
            {
                if (intf.HelpContextId == val)
                {
                    return true;
                }
                foreach (IviComMethod func in intf.Methods)
                {
                    if (func.HelpContextId == val)
                    {
                        return true;
                    }
                }
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.HelpContextId == val)
                    {
                        return true;
                    }
                }
            }
            foreach (IviComEnum enm in this.Enums)
            {
                if (enm.HelpContextId == val)
                {
                    return true;
                }
            }
            if (this.ErrorAndWarningCodesEnum != null &&
                this.ErrorAndWarningCodesEnum.HelpContextId == val)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the smallest positive ID not in use; zero is never returned.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public int GetUniqueHelpContextId()
        {
            for (int i = 1; ; ++i)
            {
                if (this.IsHelpContextIdUsed(i) == false)
                {
                    return i;
                }

            }
        }

        /// <summary>
        /// The check is by reference, apart from methods and properties, which do their own checks.
        /// </summary>
        public bool IsTypeInUse(IviComType type)
        {
            foreach (IviComInterface ifc in this.Interfaces)
            {
                if ((object)ifc.BaseInterface == (object)type)
                {
                    return true;
                }
                foreach (IviComMethod func in ifc.Methods)
                {
                    if (func.IsTypeInUse(type))
                    {
                        return true;
                    }
                }
                foreach (IviComProperty prop in ifc.Properties)
                {
                    if (prop.IsTypeInUse(type))
                    {
                        return true;
                    }
                }
            }
            foreach (IviComClass cls in this.Classes)
            {
                if ((object)cls.DefaultInterface == (object)type)
                {
                    return true;
                }
                foreach (IviComInterface ifc in cls.BaseInterfaces)
                {
                    if ((object)ifc == (object)type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches all Classes in this type library for one that implements
        /// the given interface.  Returns null if no match is found.
        /// </summary>
        /// <remarks>
        /// Classes typically implement only one interface, but the IDL type libraries
        /// can support more than one interface. Only one will typically be marked as
        /// default interface, but this will search the entire interface list and return
        /// the first one that matches the supplied name.
        /// </remarks>
        /// <param name="interfaceName"></param>
        /// <returns></returns>
        public IviComClass FindClassImplementingInterface(string interfaceName)
        {
            // List for the random chance that more than one class implements this interface.
            List<IviComClass> classList = new List<IviComClass>();

            // For each class in our class list, search all interfaces that class implements
            // for one that matches the given interface name (e.g. IFoo, IBar, etc.).
            foreach (IviComClass cls in this.Classes)
            {
                foreach (IviComInterface ifc in cls.BaseInterfaces)
                {
                    if (ifc.Name == interfaceName)
                    {
                        classList.Add(cls);
                        break;
                    }
                }
            }
            if (classList.Count <= 0)
            {
                return null;
            }
            // When several classes match, the first in class order is returned.
            return classList[0];
        }

        /// <summary>
        /// Returns true if the name is a valid C# namespace prefix (or VB namespace prefix)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsValidAssemblyNamePrefix(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }

            // Namespace name must have at least one character
            if (name.Length == 0)
            {
                return false;
            }

            // First character has to be a letter - not a number
            if (!Char.IsLetter(name[0]))
            {
                return false;
            }

            // Subsequent characters can be letters or numbers
            for (int i = 1; i < name.Length; ++i)
            {
                // Only letters and numbers allowed in assembly names (no spaces or punctuation, etc.)
                if (!Char.IsLetterOrDigit(name[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if the name is a valid C# namespace name (or VB namespace name)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsValidAssemblyName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => name));
            }

            // Namespace name must have at least one character
            if (name.Length == 0)
            {
                return false;
            }

            string[] prefix = name.Split('.');
            if (prefix.Length != 3)
            {
                return false;
            }

            // Validate each substring in the name
            foreach (string substr in prefix)
            {
                if (substr.Length == 0)
                {
                    return false;
                }

                // First character has to be a letter - not a number
                if (!Char.IsLetter(substr[0]))
                {
                    return false;
                }

                // Subsequent characters can be letters or numbers
                for (int i = 1; i < substr.Length; ++i)
                {
                    // Only letters and numbers allowed in assembly names (no spaces or punctuation, etc.)
                    if (!Char.IsLetterOrDigit(substr[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a list of all Custom Range Check and Cusom Coercion functions that
        /// are compatible with the specified property. Iterates through all properties
        /// in your driver class that implement an interface that is one of the
        /// present driver's base interfaces.
        /// </summary>
        /// <param name="targetProp">The property for which to search.</param>
        /// <returns></returns>
        public string[] GetCompatibleCustomRangeCheckFunctions(IviComProperty targetProp)
        {
            if (targetProp == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => targetProp));
            }
            if (targetProp.IsWritable == false)
            {
                throw new ArgumentException(Rsrc.RangeCheckFunctionForNonWritable, Utl.GetArgName(() => targetProp));
            }
            List<string> funcList = new List<string>();
            // Assumes targetProp.ParentType is set; a null parent makes this throw.
            IviComClass cls = this.FindClassImplementingInterface(targetProp.ParentType.Name);
            if (cls != null)
            {
                foreach (IviComInterface baseIfc in cls.BaseInterfaces)
                {
                    foreach (IviComProperty ifcProp in baseIfc.Properties)
                    {
                        if (ifcProp.RangeCheck.Style == RangeCheckStyle.Custom &&
                            ifcProp.RangeCheck.CustomRangeCheckFunction.Length > 0 &&
                            funcList.Contains(ifcProp.RangeCheck.CustomRangeCheckFunction) == false &&
                            IsPropertyCompatibleWithRangeCheckFunction(targetProp, ifcProp) == true)
                        {
                            funcList.Add(ifcProp.RangeCheck.CustomRangeCheckFunction);
                        }
                    }
                }
            }
            return funcList.ToArray();
        }

        public string[] GetCompatibleCustomCoercionFunctions(IviComProperty targetProp)
        {
            if (targetProp == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => targetProp));
            }
            if (targetProp.IsWritable == false)
            {
                throw new ArgumentException(Rsrc.RangeCheckFunctionForNonWritable, Utl.GetArgName(() => targetProp));
            }
            List<string> funcList = new List<string>();
            IviComClass cls = this.FindClassImplementingInterface(targetProp.ParentType.Name);
            if (cls != null)
            {
                foreach (IviComInterface baseIfc in cls.BaseInterfaces)
                {
                    foreach (IviComProperty ifcProp in baseIfc.Properties)
                    {
                        if (ifcProp.RangeCheck.Style == RangeCheckStyle.Custom &&
                            ifcProp.RangeCheck.CustomCoercionFunction.Length > 0 &&
                            funcList.Contains(ifcProp.RangeCheck.CustomCoercionFunction) == false &&
                            IsPropertyCompatibleWithRangeCheckFunction(targetProp, ifcProp) == true)
                        {
                            funcList.Add(ifcProp.RangeCheck.CustomCoercionFunction);
                        }
                    }
                }
            }
            return funcList.ToArray();
        }

        /// <summary>
        /// Returns true only when the types and parameter counts match and every parameter has the
        /// same type, direction and array flag.
        /// </summary>
        private static bool IsPropertyCompatibleWithRangeCheckFunction(
            IviComProperty targetProp,
            IviComProperty funcProp)
        {
            bool result = funcProp.Type == targetProp.Type && funcProp.Parameters.Count == targetProp.Parameters.Count;
            if (result)
            {
                for (int i = 0; i < funcProp.Parameters.Count; ++i)
                {
                    if (funcProp.Parameters[i].Type != targetProp.Parameters[i].Type ||
                        funcProp.Parameters[i].Direction != targetProp.Parameters[i].Direction ||
                        funcProp.Parameters[i].IsArray != targetProp.Parameters[i].IsArray)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears every IVI-C link on methods, properties, parameters, enums and members, including
        /// the codes enum, which is held apart from Enums.
        /// </summary>
        public void RemoveIviC()
        {
            foreach (IviComInterface intf in this.Interfaces)
            {
                foreach (IviComMethod func in intf.Methods)
                {
                    func.IviCFunction = null;
                    func.ReturnValueIviCParameter = null;
                    foreach (IviComParameter p in func.Parameters)
                    {
                        p.IviCParameter = null;
                        p.IviCGetterParameter = null;
                        p.IviCSetterParameter = null;
                    }
                }
                foreach (IviComProperty prop in intf.Properties)
                {
                    prop.IviCAttribute = null;
                    prop.IviCGetterFunction = null;
                    prop.IviCSetterFunction = null;
                    prop.IviCGetterParameter = null;
                    prop.IviCSetterParameter = null;
                    foreach (IviComParameter p in prop.Parameters)
                    {
                        p.IviCParameter = null;
                        p.IviCGetterParameter = null;
                        p.IviCSetterParameter = null;
                    }
                }
            }
            foreach (IviComEnum enumType in this.Enums)
            {
                enumType.IviCEnum = null;
                foreach (IviComEnumMember m in enumType.Members)
                {
                    m.IviCEnumMember = null;
                    m.IviCError = null;
                    m.IviCWarning = null;
                }
            }
            if (this.ErrorAndWarningCodesEnum != null)
            {
                this.ErrorAndWarningCodesEnum.IviCEnum = null;
                foreach (IviComEnumMember m in this.ErrorAndWarningCodesEnum.Members)
                {
                    m.IviCEnumMember = null;
                    m.IviCError = null;
                    m.IviCWarning = null;
                }
            }
        }

        /// <summary>
        /// Calls are removed from non-DEBUG builds, so nothing here runs in release builds,
        /// including the help ID reassignment.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => driver));
            }

            if (this.ErrorAndWarningCodesEnum != null)
            {
                if (this.ErrorAndWarningCodesEnum.HelpContextId != 0)
                {
                    // A nonzero help ID on the codes enum is replaced by the smallest free ID; an
                    // ID of zero is left as it is.
                    this.ErrorAndWarningCodesEnum.HelpContextId = this.GetUniqueHelpContextId();
                }
                foreach (IviComEnumMember member in this.ErrorAndWarningCodesEnum.Members)
                {
                    IviCError err = member.IviCError;
                    IviCWarning warn = member.IviCWarning;
                }
            }
        }

        /// <summary>
        /// Calls are removed from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        public static void VerifyTypeIsInTypeLibrary(IviComType type, IviComTypeLibrary typeLib)
        {
            if (type == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => type));
            }
            if (typeLib == null)
            {
                throw new ArgumentNullException(Utl.GetArgName(() => typeLib));
            }

            // Interface reference type
            IviComTypeLibrary[] listOfRefTypeLibs = typeLib.GetAllReferencedTypeLibraries();

            IviComInterface intfType = type as IviComInterface;
            if (intfType != null)
            {
                if (typeLib.Interfaces.IndexOf(intfType) < 0)
                {
                    // Referenced interface not found in our local type library.  Search the referenced type libraries.
                    foreach (IviComTypeLibrary refTypeLib in listOfRefTypeLibs)
                    {
                        if (refTypeLib.Interfaces.IndexOf(intfType) >= 0)
                        {
                            return;
                        }
                    }
                    return;
                }
            }

            // User-defined enum types
            IviComEnum enumType = type as IviComEnum;
            if (enumType != null)
            {
                if (typeLib.Enums.IndexOf(enumType) < 0)
                {
                    // Referenced type library not found in our local type library.  Search the referenced type libraries.
                    foreach (IviComTypeLibrary refTypeLib in listOfRefTypeLibs)
                    {
                        if (refTypeLib.Enums.IndexOf(enumType) >= 0)
                        {
                            return;
                        }
                    }
                    return;
                }
            }
        }
    }
}

/*
 * Builds an in-memory model of a COM type library and every library it references, reading type
 * information through ITypeLib and ITypeInfo. The public Import overloads resolve or load a
 * library, then the private Import fills its header, its assembly details and, through
 * AssignTypes, its interfaces, coclasses and enums. Interface members are expanded into methods,
 * properties and parameters, whose types AssignType maps from variant type codes. One dictionary
 * keyed by library GUID is shared through the whole walk, and each library's model is added to it
 * before its contents are read, so a reference cycle returns the same, possibly still incomplete,
 * instance instead of recursing forever. COM errors raised under the public entry points are
 * rethrown as IviComTypeLibraryImportException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using TYPELIBATTR = System.Runtime.InteropServices.ComTypes.TYPELIBATTR;
using TYPEATTR = System.Runtime.InteropServices.ComTypes.TYPEATTR;
using TYPEKIND = System.Runtime.InteropServices.ComTypes.TYPEKIND;
using IMPLTYPEFLAGS = System.Runtime.InteropServices.ComTypes.IMPLTYPEFLAGS;
using VARDESC = System.Runtime.InteropServices.ComTypes.VARDESC;
using FUNCDESC = System.Runtime.InteropServices.ComTypes.FUNCDESC;
using INVOKEKIND = System.Runtime.InteropServices.ComTypes.INVOKEKIND;
using ELEMDESC = System.Runtime.InteropServices.ComTypes.ELEMDESC;
using PARAMFLAG = System.Runtime.InteropServices.ComTypes.PARAMFLAG;
using TYPEDESC = System.Runtime.InteropServices.ComTypes.TYPEDESC;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>This class provides an implementation of the algorithm for importing COM type libraries.</summary>
    public static class IviComTypeLibraryImporter
    {
        #region Public Methods and Operators

        /// <summary>
        /// Starts a fresh import with an empty dictionary, so no models are shared with earlier
        /// calls; the overload taking a dictionary lets several imports reuse libraries already
        /// modeled.
        /// </summary>
        public static IviComTypeLibrary Import(Guid libid, int versionMajor, int versionMinor)
        {
            return Import(libid, versionMajor, versionMinor, new Dictionary<Guid, IviComTypeLibrary>());
        }

        /// <summary>Creates the IviComTypeLibrary model for the referenced type lib and its dependencies.</summary>
        public static IviComTypeLibrary Import(Guid libid, int versionMajor, int versionMinor, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            #region Contract
            // An empty GUID is rejected up front; the dictionary is required because it is both
            // read and written during the recursive walk.
            Contract.Prohibit(libid == Guid.Empty, "libid");
            Contract.RequireNonNull(importedTypeLibraries, "importedTypeLibraries");
            #endregion

            try
            {
                IviComTypeLibrary iviComTypeLibrary;
                // A libid already present returns the cached model without reloading, even when a
                // different version is requested, because the key holds only the GUID.
                if (!importedTypeLibraries.TryGetValue(libid, out iviComTypeLibrary))
                {
                    // The empty model is added before Import fills it, so a dependency that refers
                    // back to this libid finds this instance in the dictionary rather than
                    // starting a second import of the same library.
                    iviComTypeLibrary = new IviComTypeLibrary();
                    importedTypeLibraries.Add(libid, iviComTypeLibrary);
                    Import(iviComTypeLibrary, libid, versionMajor, versionMinor, importedTypeLibraries);
                }
                return iviComTypeLibrary;
            }
            catch (COMException ex)
            {
                // Only COMException is translated; its message is reused and the original stays as
                // the inner exception.
                throw new IviComTypeLibraryImportException(ex.Message, ex);
            }
        }

        public static IviComTypeLibrary Import(string path)
        {
            #region Contract
            // The root library is loaded straight from the file with no libid-to-path lookup; its
            // dependencies are still resolved through AssignImportedTypeLibrary.
            Contract.RequireNonNull(path, "path");
            #endregion

            try
            {
                // Some projects have self references, so we have to add the own type lib in the dictionary
                // in case a new dependency with a reference to it is found.
                var importedTypeLibraries = new Dictionary<Guid, IviComTypeLibrary>();
                var typeLib = IviComTypeLibraryNativeMethods.LoadTypeLib(path);
                // The entry is keyed by the file's own library GUID, the key under which a
                // reference back to this library looks it up.
                var iviComTypeLibrary = new IviComTypeLibrary {LibraryUuid = IviComTypeLibraryNativeMethods.GetTypeLibGuid(typeLib)};
                importedTypeLibraries.Add(iviComTypeLibrary.LibraryUuid, iviComTypeLibrary);
                Import(iviComTypeLibrary, typeLib, path, importedTypeLibraries);
                return iviComTypeLibrary;
            }
            catch (COMException ex)
            {
                // Same translation of COM errors as in the libid overload.
                throw new IviComTypeLibraryImportException(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Resolves the file for a libid and version through GetTypeLibraryPath, loads it and hands
        /// off to the path-taking overload, which does the actual reading.
        /// </summary>
        private static void Import(IviComTypeLibrary iviComTypeLibrary, Guid libid, int versionMajor, int versionMinor, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            var libraryPath = IviComTypeLibraryNativeMethods.GetTypeLibraryPath(libid, versionMajor, versionMinor);
            var typeLib = IviComTypeLibraryNativeMethods.LoadTypeLib(libraryPath);
            Import(iviComTypeLibrary, typeLib, libraryPath, importedTypeLibraries);
        }
        /// <summary>
        /// Called from AssignImportedTypeLibrary for a library found as the container of a
        /// referenced type: its GUID and version are read from its own attributes to derive a path,
        /// which the main overload needs for FileName.
        /// </summary>
        private static void Import(IviComTypeLibrary iviComTypeLibrary, ITypeLib typeLib, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IntPtr typeLibAttrPtr;
            typeLib.GetLibAttr(out typeLibAttrPtr);
            var typeLibAttr = (TYPELIBATTR)Marshal.PtrToStructure(typeLibAttrPtr, typeof(TYPELIBATTR));
            var path = IviComTypeLibraryNativeMethods.GetTypeLibraryPath(typeLibAttr.guid, typeLibAttr.wMajorVerNum, typeLibAttr.wMinorVerNum);
            // Released only after the GUID and version have been passed on; PtrToStructure made a
            // managed copy, so typeLibAttr needs no native memory afterwards.
            typeLib.ReleaseTLibAttr(typeLibAttrPtr);
            Import(iviComTypeLibrary, typeLib, path, importedTypeLibraries);
        }

        /// <summary>
        /// Fills the library header from TYPELIBATTR and the library-level documentation, then
        /// derives the interop assembly details, then walks every contained type.
        /// </summary>
        private static void Import(IviComTypeLibrary iviComTypeLibrary, ITypeLib typeLib, string path, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IntPtr typeLibAttrPtr;
            typeLib.GetLibAttr(out typeLibAttrPtr);
            var typeLibAttr = (TYPELIBATTR)Marshal.PtrToStructure(typeLibAttrPtr, typeof(TYPELIBATTR));
            string name;
            string docString;
            int helpContext;
            string helpFile;
            // Index -1 asks for the documentation of the library itself rather than of one of its
            // types.
            typeLib.GetDocumentation(-1, out name, out docString, out helpContext, out helpFile);
            iviComTypeLibrary.Name = name;
            iviComTypeLibrary.FileName = Path.GetFileName(path);
            iviComTypeLibrary.LibraryUuid = typeLibAttr.guid;
            iviComTypeLibrary.VersionMajor = typeLibAttr.wMajorVerNum;
            iviComTypeLibrary.VersionMinor = typeLibAttr.wMinorVerNum;
            iviComTypeLibrary.HelpContextId = helpContext;
            iviComTypeLibrary.HelpSummary = docString;
            // IsImported is set as soon as the header is filled, before any contained type is
            // walked.
            iviComTypeLibrary.IsImported = true;

            // The attribute block is released once its fields are copied into the model; the
            // managed copy keeps the values.
            typeLib.ReleaseTLibAttr(typeLibAttrPtr);

            // Assembly lookup uses LibraryUuid and the version numbers assigned just above, so
            // this call must follow those assignments.
            AssignAssemblyGeneration(iviComTypeLibrary);

            AssignInterfacesAndInterfaceClasses(iviComTypeLibrary, typeLib, importedTypeLibraries);
        }

        /// <summary>
        /// Looks up a primary interop assembly for the library's GUID and version and copies its
        /// file name and simple name into the model; each part is left unchanged when its lookup
        /// returns an empty string.
        /// </summary>
        private static void AssignAssemblyGeneration(IviComTypeLibrary iviComTypeLibrary)
        {
            var path = PrimaryInteropAssemblyUtility.GetAssemblyCodeBasePath(iviComTypeLibrary.LibraryUuid, iviComTypeLibrary.VersionMajor, iviComTypeLibrary.VersionMinor);
            if (path.Any())
            {
                iviComTypeLibrary.AssemblyFileName = Path.GetFileName(path);
            }
            var assemblyNameString = PrimaryInteropAssemblyUtility.GetAssemblyName(iviComTypeLibrary.LibraryUuid, iviComTypeLibrary.VersionMajor, iviComTypeLibrary.VersionMinor);
            if (assemblyNameString.Any())
            {
                var assemblyName = new AssemblyName(assemblyNameString);
                iviComTypeLibrary.Namespace = assemblyName.Name;
                iviComTypeLibrary.AssemblyName = assemblyName.Name;
            }
        }

        /// <summary>
        /// Visits every type info in index order; the result of AssignTypes is discarded because
        /// each handler adds what it builds to the library's collections itself. Interfaces and
        /// enums already created earlier, for example as the type of a parameter, are found by name
        /// and not rebuilt.
        /// </summary>
        private static void AssignInterfacesAndInterfaceClasses(IviComTypeLibrary iviComTypeLibrary, ITypeLib typeLib, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            var typeInfoCount = typeLib.GetTypeInfoCount();
            for (var i = 0; i < typeInfoCount; i++)
            {
                ITypeInfo typeInfo;
                typeLib.GetTypeInfo(i, out typeInfo);

                AssignTypes(iviComTypeLibrary, typeInfo, importedTypeLibraries);
            }
        }

        /// <summary>
        /// Dispatches on the type kind and returns the model for an interface, coclass or enum, or
        /// null for kinds not modeled. It is called both for each type in a library and, through
        /// AssignType, for user-defined parameter and property types, where a null return leaves
        /// that type unset.
        /// </summary>
        private static IviComType AssignTypes(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IviComType iviComType = null;
            IntPtr typeAttrPtr;
            typeInfo.GetTypeAttr(out typeAttrPtr);
            var typeAttr = (TYPEATTR)Marshal.PtrToStructure(typeAttrPtr, typeof(TYPEATTR));

            // Records, modules, dispinterfaces, aliases and unions are skipped; any other kind
            // value throws with the type name and the name of its library.
            switch (typeAttr.typekind)
            {
                case TYPEKIND.TKIND_INTERFACE:
                    iviComType = AssignInterface(iviComTypeLibrary, typeInfo, typeAttr, importedTypeLibraries);
                    break;
                case TYPEKIND.TKIND_COCLASS:
                    iviComType = AssignInterfaceClass(iviComTypeLibrary, typeInfo, typeAttr, importedTypeLibraries);
                    break;
                case TYPEKIND.TKIND_ENUM:
                    iviComType = AssignEnums(iviComTypeLibrary, typeInfo, typeAttr, importedTypeLibraries);
                    break;
                case TYPEKIND.TKIND_RECORD:
                case TYPEKIND.TKIND_MODULE:
                case TYPEKIND.TKIND_DISPATCH:
                case TYPEKIND.TKIND_ALIAS:
                case TYPEKIND.TKIND_UNION:
                case TYPEKIND.TKIND_MAX:
                    break;
                default:
                    throw new IviComTypeLibraryImportException(String.Format(CultureInfo.CurrentCulture, Resources.UnassignableTypeMessage, Marshal.GetTypeInfoName(typeInfo), IviComTypeLibraryNativeMethods.GetTypeLibName(IviComTypeLibraryNativeMethods.GetContainingTypeLib(typeInfo))));
            }

            // The handlers received a managed copy of the attributes, so the native block can be
            // released once they return.
            typeInfo.ReleaseTypeAttr(typeAttrPtr);
            return iviComType;
        }

        /// <summary>
        /// Models a coclass and links each interface it implements as a base interface, marking the
        /// default one. Unlike interfaces and enums, no lookup by name is made first, so every call
        /// adds a new IviComClass to Classes.
        /// </summary>
        private static IviComClass AssignInterfaceClass(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, TYPEATTR typeAttr, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            var iviComInterfaceClass = new IviComClass();

            string name;
            string docString;
            int helpContext;
            string helpFile;
            typeInfo.GetDocumentation(-1, out name, out docString, out helpContext, out helpFile);
            iviComInterfaceClass.TypeLibrary = iviComTypeLibrary;
            iviComInterfaceClass.Name = name;
            iviComInterfaceClass.Guid = typeAttr.guid;            
            iviComInterfaceClass.HelpContextId = helpContext;
            if (!string.IsNullOrEmpty(docString))
            {
                iviComInterfaceClass.HelpSummary = docString;
            }

            iviComTypeLibrary.Classes.Add(iviComInterfaceClass);

            // cImplTypes counts the interfaces listed on the coclass; each is resolved by handle
            // to its own ITypeInfo, which may belong to another library.
            for (var implTypeIdx = 0; implTypeIdx < typeAttr.cImplTypes; implTypeIdx++)
            {
                IMPLTYPEFLAGS flags;
                typeInfo.GetImplTypeFlags(implTypeIdx, out flags);

                int refTypeHandle;
                typeInfo.GetRefTypeOfImplType(implTypeIdx, out refTypeHandle);
                ITypeInfo refTypeInfo;
                typeInfo.GetRefTypeInfo(refTypeHandle, out refTypeInfo);
                // An implemented type whose name matches the ComObjectTypeName resource is treated
                // as the COM object base and skipped, the same way interfaces skip it for their
                // base.
                if (Marshal.GetTypeInfoName(refTypeInfo) == Resources.ComObjectTypeName)
                {
                    continue;
                }
                // The overload that opens TYPEATTR is used because only the referenced ITypeInfo
                // is at hand; a null result means an interface that the owning library's model
                // does not hold, and it is left out.
                var iviComInterface = AssignInterface(iviComTypeLibrary, refTypeInfo, importedTypeLibraries);
                if (iviComInterface == null)
                {
                    continue;
                }
                iviComInterfaceClass.BaseInterfaces.Add(iviComInterface);
                // The flags are compared for equality, not tested bitwise, so an entry whose flags
                // combine FDEFAULT with another flag such as FSOURCE is added as a base interface
                // but not made the default.
                if (flags == IMPLTYPEFLAGS.IMPLTYPEFLAG_FDEFAULT)
                {
                    iviComInterfaceClass.DefaultInterface = iviComInterface;
                }
            }
            return iviComInterfaceClass;
        }

        /// <summary>
        /// Returns the enum model for a type info, creating it only when it belongs to the library
        /// being imported and is not yet known by name; enums from another library are looked up in
        /// that library's model, which is imported first if needed.
        /// </summary>
        private static IviComEnum AssignEnums(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, TYPEATTR typeAttr, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IviComEnum iviComEnum =  null;
            var enumName = Marshal.GetTypeInfoName(typeInfo);
            var typeLib = IviComTypeLibraryNativeMethods.GetContainingTypeLib(typeInfo);
            if (IviComTypeLibraryNativeMethods.GetTypeLibGuid(typeLib) != iviComTypeLibrary.LibraryUuid) // Imported enums may be inside the importedClass so this information is important to maintain
            {
                // Besides returning the foreign model, this records the foreign library as
                // referenced by the current one.
                var importedIviComTypeLibrary = AssignImportedTypeLibrary(iviComTypeLibrary, typeLib, importedTypeLibraries);
                // A null from the Enums indexer means no enum of that name; the separate
                // ErrorAndWarningCodesEnum is then checked, because that enum is kept out of
                // Enums.
                iviComEnum = importedIviComTypeLibrary.Enums[enumName];
                if (iviComEnum == null && importedIviComTypeLibrary.ErrorAndWarningCodesEnum != null && enumName == importedIviComTypeLibrary.ErrorAndWarningCodesEnum.Name)
                {
                    iviComEnum = importedIviComTypeLibrary.ErrorAndWarningCodesEnum;
                }
            }
            else
            {
                // Looking up by name first keeps a single model per enum when it is reached both
                // from the type list and from a parameter type.
                iviComEnum = iviComTypeLibrary.Enums[enumName];
                if (iviComEnum == null)
                {
                    if (iviComTypeLibrary.ErrorAndWarningCodesEnum != null && (enumName == iviComTypeLibrary.ErrorAndWarningCodesEnum.Name))
                    {
                        iviComEnum = iviComTypeLibrary.ErrorAndWarningCodesEnum;
                    }
                    else
                    {
                        string name;
                        string docString;
                        int helpContext;
                        string helpFile;
                        // Only the doc string and help context are used; the enum name comes from
                        // GetTypeInfoName above.
                        typeInfo.GetDocumentation(-1, out name, out docString, out helpContext, out helpFile);     
                        iviComEnum = new IviComEnum
                                         {
                                             TypeLibrary = iviComTypeLibrary,
                                             Name = enumName,
                                             Guid = typeAttr.guid,
                                             HelpContextId = helpContext
                                         };
                        if (!string.IsNullOrEmpty(docString))
                        {
                            iviComEnum.HelpSummary = docString;
                        }
                        // cVars is the number of enum constants, each read by its index.
                        for (var memberIndex = 0; memberIndex < typeAttr.cVars; memberIndex++)
                        {
                            AssignEnumMember(iviComEnum, typeInfo, memberIndex);
                        }
                        // The first local enum whose upper-cased name contains the hint from the
                        // resources becomes the library's ErrorAndWarningCodesEnum and is not
                        // added to Enums; any later match is added to Enums as an ordinary enum.
                        if (iviComEnum.Name.ToUpperInvariant().Contains(Resources.ErrorAndWarningCodesEnumHintName) && iviComTypeLibrary.ErrorAndWarningCodesEnum == null)
                        {
                            iviComTypeLibrary.ErrorAndWarningCodesEnum = iviComEnum;
                        }
                        else
                        {
                            iviComTypeLibrary.Enums.Add(iviComEnum);
                        }
                    }
                }
            }
            return iviComEnum;
        }

        /// <summary>
        /// Reads one enum constant: name and doc come from GetDocumentation for the member id, and
        /// the value from the VARIANT that lpvarValue points to.
        /// </summary>
        private static IviComEnumMember AssignEnumMember(IviComEnum ivicomEnum, ITypeInfo typeInfo, int memberIndex)
        {
            IntPtr varDescPtr;
            typeInfo.GetVarDesc(memberIndex, out varDescPtr);
            var varDesc = (VARDESC)Marshal.PtrToStructure(varDescPtr, typeof(VARDESC));
            string name;
            string docString;
            int helpContext;
            string helpFile;
            typeInfo.GetDocumentation(varDesc.memid, out name, out docString, out helpContext, out helpFile);
            // The unboxing cast requires the constant's variant to hold a 32-bit integer; a
            // variant of another numeric type would make the cast throw InvalidCastException.
            var value = (int)Marshal.GetObjectForNativeVariant(varDesc.desc.lpvarValue);        
            var ivicomEnumMember = new IviComEnumMember
                                       {
                                           ParentEnum = ivicomEnum,
                                           Name = name,
                                           Value = value
                                       };    
            ivicomEnum.Members.Add(ivicomEnumMember);
            // The VARDESC is released only after lpvarValue has been read, since that variant
            // lives in the native block being released.
            typeInfo.ReleaseVarDesc(varDescPtr);
            return ivicomEnumMember;
        }

        /// <summary>
        /// Wrapper for callers holding only an ITypeInfo: it opens the type attributes, delegates,
        /// and releases them afterwards.
        /// </summary>
        private static IviComInterface AssignInterface(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IntPtr typeAttrPtr;
            typeInfo.GetTypeAttr(out typeAttrPtr);
            var typeAttr = (TYPEATTR)Marshal.PtrToStructure(typeAttrPtr, typeof(TYPEATTR));
            var iviComInterface = AssignInterface(iviComTypeLibrary, typeInfo, typeAttr, importedTypeLibraries);
            typeInfo.ReleaseTypeAttr(typeAttrPtr);
            return iviComInterface;
        }

        /// <summary>
        /// Returns the interface model for a type info; local interfaces are created once and
        /// cached by name, while foreign ones are taken from the referenced library's model by
        /// name.
        /// </summary>
        private static IviComInterface AssignInterface(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, TYPEATTR typeAttr, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            IviComInterface iviComInterface =  null;
            var interfaceName = Marshal.GetTypeInfoName(typeInfo);
            var typeLib = IviComTypeLibraryNativeMethods.GetContainingTypeLib(typeInfo);
            if (IviComTypeLibraryNativeMethods.GetTypeLibGuid(typeLib) != iviComTypeLibrary.LibraryUuid)
            {
                var importedIviComTypeLibrary = AssignImportedTypeLibrary(iviComTypeLibrary, typeLib, importedTypeLibraries);
                // This can be null when the foreign library is still being imported higher in the
                // call chain and has not reached this interface yet, or when the type is of a kind
                // that AssignTypes skips.
                iviComInterface = importedIviComTypeLibrary.Interfaces[interfaceName];
            }
            else
            {
                iviComInterface = iviComTypeLibrary.Interfaces[interfaceName];
                if (iviComInterface == null)
                {
                    string name;
                    string docString;
                    int helpContext;
                    string helpFile;
                    typeInfo.GetDocumentation(-1, out name, out docString, out helpContext, out helpFile);
                    iviComInterface = new IviComInterface
                    {
                        TypeLibrary = iviComTypeLibrary,
                        Name = interfaceName,
                        Guid = typeAttr.guid,
                        HelpContextId = helpContext
                    };
                    if (!string.IsNullOrEmpty(docString))
                    {
                        iviComInterface.HelpSummary = docString;
                    }
                    // The interface is registered before its base and members are read, so a
                    // member whose type leads back to this interface finds it here instead of
                    // recursing without end.
                    iviComTypeLibrary.Interfaces.Add(iviComInterface);
                    // A base interface is taken only when exactly one implemented type is listed;
                    // with none or with several, BaseInterface is not assigned.
                    if (typeAttr.cImplTypes == 1)
                    {
                        int refTypeHandle;
                        typeInfo.GetRefTypeOfImplType(0, out refTypeHandle);
                        ITypeInfo refTypeInfo;
                        typeInfo.GetRefTypeInfo(refTypeHandle, out refTypeInfo);
                        if (Marshal.GetTypeInfoName(refTypeInfo) != Resources.ComObjectTypeName) // We ignore the COM object base
                        {
                            // The base is resolved recursively, may come from another library, and
                            // may be null.
                            iviComInterface.BaseInterface = AssignInterface(iviComTypeLibrary, refTypeInfo, importedTypeLibraries);
                        }
                    }
                    // Members are read last, once the interface is already reachable by name.
                    AssignMethodsAndProperties(iviComTypeLibrary, typeInfo, iviComInterface, typeAttr, importedTypeLibraries);
                }
            }
            return iviComInterface;
        }

        /// <summary>
        /// Walks each FUNCDESC of the interface in index order, turning functions into methods and
        /// property accessors into properties; the get and put accessors of a property are paired
        /// by name into one model.
        /// </summary>
        private static void AssignMethodsAndProperties(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, IviComInterface iviComInterface, TYPEATTR typeAttr, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            for (var funcDescIndex = 0; funcDescIndex < typeAttr.cFuncs; funcDescIndex++)
            {
                IntPtr funcDescPtr;
                typeInfo.GetFuncDesc(funcDescIndex, out funcDescPtr);
                var funcDescStruct = (FUNCDESC)Marshal.PtrToStructure(funcDescPtr, typeof(FUNCDESC));
                // The name is fetched before the switch because both property pairing and the
                // error message need it.
                var memberName = IviComTypeLibraryNativeMethods.GetFunctionName(typeInfo, funcDescStruct.memid);

                switch (funcDescStruct.invkind)
                {
                    case INVOKEKIND.INVOKE_FUNC:
                        AssignMethod(iviComTypeLibrary, iviComInterface, typeInfo, funcDescStruct, importedTypeLibraries);
                        break;
                    case INVOKEKIND.INVOKE_PROPERTYGET:
                        // The first accessor seen for a name creates the property with its own
                        // access; a later accessor of the same name only upgrades Access to
                        // ReadWrite and its parameters are not read. For example, put Range then
                        // get Range gives WriteOnly at the first and ReadWrite at the second,
                        // keeping the type and parameters from the put.
                        var possiblyReadWriteProperty = iviComInterface.Properties[memberName];
                        if (possiblyReadWriteProperty != null)
                        {
                            possiblyReadWriteProperty.Access = PropertyAccess.ReadWrite; // Found get/put. It is read-write property.
                        }
                        else
                        {
                            AssignReadProperty(iviComTypeLibrary, iviComInterface, typeInfo, funcDescStruct, importedTypeLibraries);
                        }
                        break;
                    case INVOKEKIND.INVOKE_PROPERTYPUT:
                    // Put and putref are handled alike as write accessors.
                    case INVOKEKIND.INVOKE_PROPERTYPUTREF:
                        var possiblyWriteOnlyProperty = iviComInterface.Properties[memberName];
                        if (possiblyWriteOnlyProperty != null)
                        {
                            possiblyWriteOnlyProperty.Access = PropertyAccess.ReadWrite; // Found get/put. It is read-write property.
                        }
                        else
                        {
                            AssignWriteProperty(iviComTypeLibrary, iviComInterface, typeInfo, funcDescStruct, importedTypeLibraries);
                        }
                        break;
                    default:
                        // Any other invoke kind throws, naming the kind, the interface and the
                        // member.
                        throw new IviComTypeLibraryImportException(String.Format(CultureInfo.CurrentCulture, Resources.ExpectedMethodOrPropertyMessage, funcDescStruct.invkind, iviComInterface.Name, memberName));
                }
                // The FUNCDESC is released only after the handler has finished, because the
                // parameter descriptors and names are read through pointers into this native
                // block.
                typeInfo.ReleaseFuncDesc(funcDescPtr);
            }
        }

        /// <summary>
        /// Builds a method from a FUNCDESC: the return type starts as Void and is replaced by the
        /// type of the parameter flagged FRETVAL, while every other parameter becomes an
        /// IviComParameter. For example HRESULT Read([in] long count, [out, retval] BSTR* text)
        /// gives return type String and one In parameter count; the HRESULT itself is not read
        /// here.
        /// </summary>
        private static IviComMethod AssignMethod(IviComTypeLibrary iviComTypeLibrary, IviComInterface iviComInterface, ITypeInfo typeInfo, FUNCDESC funcDescStruct, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            string name;
            string docString;
            int helpContext;
            string helpFile;
            typeInfo.GetDocumentation(funcDescStruct.memid, out name, out docString, out helpContext, out helpFile);
            var iviComMethod = new IviComMethod
                   {
                       Interface = iviComInterface,
                       Name = name,
                       HelpContextId = helpContext
                   };
            if (!string.IsNullOrEmpty(docString))
            {
                iviComMethod.HelpSummary = docString;
            }
            iviComMethod.ReturnValueType = IviComPrimitiveType.Void;    
            iviComInterface.Methods.Add(iviComMethod);

            for (var paramIndex = 0; paramIndex < funcDescStruct.cParams; paramIndex++)
            {
                var elementDesc = IviComTypeLibraryNativeMethods.GetElemDesc(funcDescStruct, paramIndex);
                var isArray = false;
                // Each parameter's type is resolved before its flags are checked, so user-defined
                // types are imported even when they only appear as the return value.
                var iviComType = AssignType(iviComTypeLibrary, typeInfo, elementDesc.tdesc, importedTypeLibraries, out isArray);
                if ((elementDesc.desc.paramdesc.wParamFlags & PARAMFLAG.PARAMFLAG_FRETVAL) != 0)
                {
                    iviComMethod.ReturnValueType = iviComType;
                    // If several parameters carried FRETVAL, the last one would set the return
                    // type.
                    iviComMethod.ReturnValueIsArray = isArray;
                }
                else
                {
                    var parameterName = IviComTypeLibraryNativeMethods.GetParamName(typeInfo, funcDescStruct, paramIndex);
                    AssignParameter(iviComMethod, parameterName, elementDesc, isArray, iviComType);
                }
            }
            return iviComMethod;
        }

        /// <summary>
        /// Builds a read-only property from a propget FUNCDESC: the last parameter supplies the
        /// property type and array flag, and every earlier one becomes an index parameter. For
        /// example propget Item([in] long index, [out, retval] double* value) gives type Double
        /// with one In parameter index; with no parameters Type stays unset.
        /// </summary>
        private static IviComProperty AssignReadProperty(IviComTypeLibrary iviComTypeLibrary, IviComInterface iviComInterface, ITypeInfo typeInfo, FUNCDESC funcDescStruct, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            string name;
            string docString;
            int helpContext;
            string helpFile;
            typeInfo.GetDocumentation(funcDescStruct.memid, out name, out docString, out helpContext, out helpFile);
            var iviComProperty = new IviComProperty
            {
                Interface = iviComInterface,
                Name = name,                
                HelpContextId = helpContext,
                Access = PropertyAccess.ReadOnly
            };
            if (!string.IsNullOrEmpty(docString))
            {
                iviComProperty.HelpSummary = docString;
            }
            iviComInterface.Properties.Add(iviComProperty);

            for (var paramIndex = 0; paramIndex < funcDescStruct.cParams; paramIndex++)
            {
                var elementDesc = IviComTypeLibraryNativeMethods.GetElemDesc(funcDescStruct, paramIndex);
                var isArray = false;
                var iviComType = AssignType(iviComTypeLibrary, typeInfo, elementDesc.tdesc, importedTypeLibraries, out isArray);
                if (paramIndex == funcDescStruct.cParams - 1) //propget p(a,b,c,propertyValue) -> the return value is at the end
                {
                    iviComProperty.Type = iviComType;
                    iviComProperty.IsArray = isArray;
                }
                else
                {
                    var parameterName = IviComTypeLibraryNativeMethods.GetParamName(typeInfo, funcDescStruct, paramIndex);
                    AssignParameter(iviComProperty, parameterName, elementDesc, isArray, iviComType);
                }
            }
            return iviComProperty;
        }

        /// <summary>
        /// Mirror of AssignReadProperty for put and putref accessors, starting as WriteOnly: the
        /// last parameter is the assigned value whose type becomes the property type, and earlier
        /// ones are index parameters.
        /// </summary>
        private static IviComProperty AssignWriteProperty(IviComTypeLibrary iviComTypeLibrary, IviComInterface iviComInterface, ITypeInfo typeInfo, FUNCDESC funcDescStruct, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            string name;
            string docString;
            int helpContext;
            string helpFile;
            typeInfo.GetDocumentation(funcDescStruct.memid, out name, out docString, out helpContext, out helpFile);
            var iviComProperty = new IviComProperty
            {
                Interface = iviComInterface,
                Name = name,                
                HelpContextId = helpContext,
                Access = PropertyAccess.WriteOnly
            };
            if (!string.IsNullOrEmpty(docString))
            {
                iviComProperty.HelpSummary = docString;
            }
            iviComInterface.Properties.Add(iviComProperty);

            for (var paramIndex = 0; paramIndex < funcDescStruct.cParams; paramIndex++)
            {
                var elementDesc = IviComTypeLibraryNativeMethods.GetElemDesc(funcDescStruct, paramIndex);
                var isArray = false;
                var iviComType = AssignType(iviComTypeLibrary, typeInfo, elementDesc.tdesc, importedTypeLibraries, out isArray);
                if (paramIndex == funcDescStruct.cParams - 1) //propput p(a,b,c,propertyValue) -> the property value is at the end
                {
                    iviComProperty.Type = iviComType;
                    iviComProperty.IsArray = isArray;
                }
                else
                {
                    var parameterName = IviComTypeLibraryNativeMethods.GetParamName(typeInfo, funcDescStruct, paramIndex);
                    AssignParameter(iviComProperty, parameterName, elementDesc, isArray, iviComType);
                }
            }
            return iviComProperty;
        }

        /// <summary>
        /// Creates a parameter under a method or property and adds it to the parent's Parameters.
        /// IN with OUT gives InOut, IN alone gives In, and anything without IN, including no flags
        /// at all, gives Out.
        /// </summary>
        private static IviComParameter AssignParameter(IviComMethodAndPropertyBase parent, string parameterName, ELEMDESC elementDesc, bool isArray, IviComType iviComType)
        {
            IviComParameter iviComParameter = new IviComParameter();
            iviComParameter.ParentMethodOrProperty = parent;
            iviComParameter.Name = parameterName;
            iviComParameter.IsArray = isArray;
            iviComParameter.Type = iviComType;
            var isInput = (elementDesc.desc.paramdesc.wParamFlags & PARAMFLAG.PARAMFLAG_FIN) != 0;
            var isOutput = (elementDesc.desc.paramdesc.wParamFlags & PARAMFLAG.PARAMFLAG_FOUT) != 0;
            if (isInput)
            {
                iviComParameter.Direction = isOutput ? ParameterDirection.InOut : ParameterDirection.In;
            }
            else
            {
                iviComParameter.Direction = ParameterDirection.Out;
            }
            parent.Parameters.Add(iviComParameter);
            return iviComParameter;
        }

        /// <summary>
        /// Maps a TYPEDESC to a model type and reports through isArray whether it describes an
        /// array, by the VT_ARRAY flag, a SAFEARRAY, or a pointer to one. Pointers are followed
        /// transparently and user-defined types go through AssignTypes, which may import or create
        /// further types. Returns null for VT_EMPTY and for user-defined kinds AssignTypes skips.
        /// </summary>
        private static IviComType AssignType(IviComTypeLibrary iviComTypeLibrary, ITypeInfo typeInfo, TYPEDESC typeDescriptor, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries, out bool isArray)
        {
            isArray = false;
            var vt = typeDescriptor.vt;
            // VT_ARRAY (0x2000) is a flag on top of the element code; it is removed so the element
            // type is matched, e.g. VT_ARRAY|VT_I4 maps to Int32 with isArray true.
            if ((vt & (short)VarEnum.VT_ARRAY) != 0)
            {
                vt &= (short)~VarEnum.VT_ARRAY;
                isArray = true;
            }
            IviComType iviComType = null;
            // Masking with 0x0FFF also clears the VT_VECTOR (0x1000) and VT_BYREF (0x4000) flags,
            // so such codes map like their base type.
            vt &= 0x0FFF; // Keep only the base variant type
            switch ((VarEnum)vt)
            {
                case VarEnum.VT_HRESULT:
                    iviComType = IviComPrimitiveType.Void;
                    break;
                case VarEnum.VT_BOOL:
                    iviComType = IviComPrimitiveType.Boolean;
                    break;
                case VarEnum.VT_R4:
                    iviComType = IviComPrimitiveType.Single;
                    break;
                case VarEnum.VT_R8:
                    iviComType = IviComPrimitiveType.Double;
                    break;
                case VarEnum.VT_UI1:
                    iviComType = IviComPrimitiveType.Byte;
                    break;
                case VarEnum.VT_UI2:
                    iviComType = IviComPrimitiveType.UInt16;
                    break;
                case VarEnum.VT_UI4:
                    iviComType = IviComPrimitiveType.UInt32;
                    break;
                case VarEnum.VT_UI8:
                    iviComType = IviComPrimitiveType.UInt64;
                    break;
                case VarEnum.VT_I1:
                    iviComType = IviComPrimitiveType.SByte;
                    break;
                case VarEnum.VT_I2:
                    iviComType = IviComPrimitiveType.Int16; 
                    break;
                case VarEnum.VT_I4:
                    iviComType = IviComPrimitiveType.Int32;
                    break;
                case VarEnum.VT_I8:
                    iviComType = IviComPrimitiveType.Int64;
                    break;
                case VarEnum.VT_BSTR:
                    iviComType = IviComPrimitiveType.String;
                    break;
                case VarEnum.VT_DATE:
                    iviComType = IviComPrimitiveType.DateTime;
                    break;
                case VarEnum.VT_DECIMAL:
                    iviComType = IviComPrimitiveType.Decimal;
                    break;
                case VarEnum.VT_CLSID:
                    iviComType = IviComPrimitiveType.Uuid;
                    break;
                case VarEnum.VT_VARIANT:
                    iviComType = IviComPrimitiveType.Variant;
                    break;
                case VarEnum.VT_DISPATCH:
                    iviComType = IviComPrimitiveType.IDispatch;
                    break;
                case VarEnum.VT_UNKNOWN:
                    iviComType = IviComPrimitiveType.IUnknown;
                    break;
                case VarEnum.VT_SAFEARRAY:
                    // lpValue points to the element TYPEDESC; the element is resolved recursively
                    // and its own array flag is discarded, so an array of arrays reports a single
                    // level.
                    isArray = true;
                    typeDescriptor = (TYPEDESC)Marshal.PtrToStructure(typeDescriptor.lpValue, typeof(TYPEDESC));
                    bool tempIsArray;
                    iviComType = AssignType(iviComTypeLibrary, typeInfo, typeDescriptor, importedTypeLibraries, out tempIsArray);
                    break;
                case VarEnum.VT_PTR:
                    // For a pointer, lpValue points to the pointed-to TYPEDESC; the pointer adds
                    // nothing except that an array found below it sets isArray. For example
                    // SAFEARRAY(double)* goes VT_PTR, VT_SAFEARRAY, VT_R8 and yields Double with
                    // isArray true.
                    typeDescriptor = (TYPEDESC)Marshal.PtrToStructure(typeDescriptor.lpValue, typeof(TYPEDESC));
                    bool isSpecialArray;
                    iviComType = AssignType(iviComTypeLibrary, typeInfo, typeDescriptor, importedTypeLibraries, out isSpecialArray);
                    isArray |= isSpecialArray;
                    break;
                case VarEnum.VT_USERDEFINED:
                    // For a user-defined type lpValue holds an HREFTYPE rather than a pointer, so
                    // it is read as an integer and resolved through GetRefTypeInfo in the context
                    // of typeInfo.
                    var refTypeHandle = typeDescriptor.lpValue.ToInt32();
                    ITypeInfo refTypeInfo;
                    typeInfo.GetRefTypeInfo(refTypeHandle, out refTypeInfo);
                    iviComType = AssignTypes(iviComTypeLibrary, refTypeInfo, importedTypeLibraries);
                    break;
                default:
                    // Any code not listed throws, reporting the masked numeric code; the position
                    // of default before VT_EMPTY does not affect matching.
                    throw new IviComTypeLibraryImportException(string.Format(CultureInfo.CurrentCulture, Resources.UnrecognizedVariantTypeMessage, vt.ToString(CultureInfo.CurrentCulture)));
                case VarEnum.VT_EMPTY:
                    break;
            }
            return iviComType;
        }

        #region private Methods

        /// <summary>
        /// Returns the model of the library that contains a referenced type, importing it on first
        /// sight and recording it in the current library's ReferencedTypeLibraries.
        /// </summary>
        private static IviComTypeLibrary AssignImportedTypeLibrary(IviComTypeLibrary typeLibrary, ITypeLib referencedTypeInfo, Dictionary<Guid, IviComTypeLibrary> importedTypeLibraries)
        {
            var guid = IviComTypeLibraryNativeMethods.GetTypeLibGuid(referencedTypeInfo);
            IviComTypeLibrary importedTypeLibrary;
            if (!importedTypeLibraries.TryGetValue(guid, out importedTypeLibrary))
            {
                importedTypeLibrary = new IviComTypeLibrary();
                // As in the public Import, the empty model is registered before it is filled, so a
                // chain of references leading back here reuses it; callers may therefore receive a
                // model whose types are still being read.
                importedTypeLibraries.Add(guid, importedTypeLibrary);
                Import(importedTypeLibrary, referencedTypeInfo, importedTypeLibraries);
            }
            // The Contains check keeps each referenced library listed once, however many types
            // come from it.
            if (!typeLibrary.ReferencedTypeLibraries.Contains(importedTypeLibrary))
            {
                typeLibrary.ReferencedTypeLibraries.Add(importedTypeLibrary);
            }
            return importedTypeLibrary;
        }
        #endregion
    }
}

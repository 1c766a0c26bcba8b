/*
 * Locates, loads and inspects COM type libraries. It finds a registered library's win32 file path
 * in HKEY_CLASSES_ROOT, loads the library through oleaut32, and reads names, parameter
 * descriptions, GUIDs and documentation from ITypeLib and ITypeInfo. The helpers are stateless.
 * GetParamName and GetElemDesc expect a FUNCDESC the caller already obtained, and both take a
 * zero-based parameter index.
 */
namespace ZennoVex.Nimbus.IviCom
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using ELEMDESC = System.Runtime.InteropServices.ComTypes.ELEMDESC;
    using FUNCDESC = System.Runtime.InteropServices.ComTypes.FUNCDESC;
    using System.Security.Permissions;

    using Microsoft.Win32;

    internal static class IviComTypeLibraryNativeMethods
    {
        /// <summary>
        /// PreserveSig = false makes a failing HRESULT surface as a thrown exception instead of a
        /// return code.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, EntryPoint = "LoadTypeLib", PreserveSig = false)]
        internal static extern ITypeLib LoadTypeLib(string szFile);

        internal static string GetTypeLibraryPath(Guid libid, int versionMajor, int versionMinor)
        {
            string filePath = String.Empty;

            // Versions are written in hex, so version 1.10 gives the key segment "1.A". The "0"
            // segment is the language-neutral LCID under which the win32 path is registered.
            string registryPath = String.Format(
                        CultureInfo.InvariantCulture,
                        @"TypeLib\{0}\{1}.{2}\0\win32",
                        "{" + libid.ToString() + "}",
                        versionMajor.ToString("X", CultureInfo.InvariantCulture),
                        versionMinor.ToString("X", CultureInfo.InvariantCulture));

            RegistryKey typeLibKey = Registry.ClassesRoot.OpenSubKey(registryPath);
            if (typeLibKey != null)
            {
                using (typeLibKey)
                {
                    // The path is the key's default (unnamed) value. If that value is absent,
                    // GetValue yields null, so null is returned.
                    filePath = (string)typeLibKey.GetValue(String.Empty);
                }
            }
            else
            {
                // A missing library or version key raises this exception rather than returning an
                // empty path.
                throw new IviComTypeLibraryImportException("Type library is not registered.");
            }

            return filePath;
        }

        internal static ITypeLib GetContainingTypeLib(ITypeInfo typeInfo)
        {
            ITypeLib typeLib;
            int index;
            // The index of the type within the library is discarded; only the library is returned.
            typeInfo.GetContainingTypeLib(out typeLib, out index);
            return typeLib;
        }

        internal static string GetFunctionName(ITypeInfo typeInfo, int memberIndex)
        {
            string functionName, docString, helpFile;
            int helpContext;
            typeInfo.GetDocumentation(memberIndex, out functionName, out docString, out helpContext, out helpFile);
            return functionName;
        }

        internal static string GetParamName(ITypeInfo typeInfo, FUNCDESC funcDesc, int paramIndex)
        {
            // GetNames puts the function name in slot 0 and the parameter names after it. The
            // array therefore needs cParams + 1 entries, and paramIndex 0 reads slot 1.
            string[] paramNames = new string[funcDesc.cParams + 1];
            int namesReceived;
            typeInfo.GetNames(funcDesc.memid, paramNames, paramNames.Length, out namesReceived);
            return paramNames[paramIndex + 1];
        }

        internal static ELEMDESC GetElemDesc(FUNCDESC funcDesc, int paramIndex)
        {
            // lprgelemdescParam points to a contiguous array of ELEMDESC structures, so paramIndex
            // 2 skips two structure sizes. The arithmetic goes through Int64 so 64-bit addresses
            // are kept whole.
            IntPtr elemDescPtr = new IntPtr(funcDesc.lprgelemdescParam.ToInt64() + (paramIndex * Marshal.SizeOf(typeof(ELEMDESC))));
            ELEMDESC elemDesc = (ELEMDESC)Marshal.PtrToStructure(elemDescPtr, typeof(ELEMDESC));
            return elemDesc;
        }
    
        internal static Guid GetTypeLibGuid(ITypeLib typeLib)
        {
            IntPtr attrPtr;
            typeLib.GetLibAttr(out attrPtr);
            try
            {
                return ((TYPELIBATTR)Marshal.PtrToStructure(attrPtr, typeof(TYPELIBATTR))).guid;
            }
            finally
            {
                // The finally block returns the GetLibAttr memory even if marshalling throws.
                typeLib.ReleaseTLibAttr(attrPtr);
            }
        }

        internal static string GetTypeLibName(ITypeLib typeLib)
        {
            string name, docString, helpFile;
            int helpContext;
            // Index -1 documents the library itself.
            typeLib.GetDocumentation(-1, out name, out docString, out helpContext, out helpFile);
            return name;
        }
    }
}

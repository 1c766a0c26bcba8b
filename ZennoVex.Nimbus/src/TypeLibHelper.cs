using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ELEMDESC = System.Runtime.InteropServices.ComTypes.ELEMDESC;
using FUNCDESC = System.Runtime.InteropServices.ComTypes.FUNCDESC;
using Microsoft.Win32;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Helpers for reading COM type-library registration and type information through the ComTypes
    /// interop interfaces.
    /// </summary>
    internal static class TypeLibHelper
    {
        /// <summary>
        /// With PreserveSig false, a failing HRESULT from LoadTypeLib is thrown as an exception
        /// instead of being returned.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "LoadTypeLib", CharSet = CharSet.Unicode, PreserveSig = false)]
        internal static extern ITypeLib LoadTypeLib(string fileName);

        /// <summary>
        /// Looks up the registered file path of a type library by its library ID and version.
        /// Throws IviComTypeLibraryImportException when the registry key is absent.
        /// </summary>
        internal static string GetTypeLibPath(Guid libId, int majorVersion, int minorVersion)
        {
            string path = string.Empty;
            // The key name format and the GUID and number formats are held as encoded strings and
            // decoded at run time.
            string keyName = string.Format(
                CultureInfo.InvariantCulture,
                StringDecoder.Decode("ᒽᓢᓙᓎᒵᓒᓋᓅᓤᒙᓦᓅᓤᒚᓦᒗᓤᒛᓦᓅᒙᓅᓠᓒᓗᒜᒛ"),
                libId.ToString(StringDecoder.Decode("ᒫ")),
                majorVersion.ToString(StringDecoder.Decode("ᓁ"), CultureInfo.InvariantCulture),
                minorVersion.ToString(StringDecoder.Decode("ᓁ"), CultureInfo.InvariantCulture));

            // Returns null rather than throwing when the key does not exist, which the check below
            // turns into an import exception.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName);
            if (key == null)
            {
                // The message format receives the library ID and the major and minor version
                // numbers as arguments.
                throw new IviComTypeLibraryImportException(string.Format(
                    StringDecoder.Decode("ᒽᓢᓙᓎᒉᓕᓒᓋᓛᓊᓛᓢᒉᓠᓒᓝᓑᒉᒵᒲᒫᒲᒭᒉᒦᒉᓤᒙᓦᒉᓊᓗᓍᒉᓟᓎᓛᓜᓒᓘᓗᒉᒦᒉᓤᒚᓦᒗᓤᒛᓦᒉᓒᓜᒉᓗᓘᓝᒉᓛᓎᓐᓒᓜᓝᓎᓛᓎᓍᒉᓘᓗᒉᓝᓑᓎᒉᓌᓞᓛᓛᓎᓗᓝᒉᓖᓊᓌᓑᓒᓗᓎᒗ"),
                    libId.ToString(StringDecoder.Decode("ᒫ")),
                    majorVersion,
                    minorVersion));
            }

            // The key is opened only after the null check, so disposal here always has a live key
            // to release.
            using (key)
            {
                // Reads the key's default value. The result is null if the key has no default
                // value.
                path = (string)key.GetValue(string.Empty);
            }

            return path;
        }

        /// <summary>
        /// Only the library is returned. The type's index within it is discarded.
        /// </summary>
        internal static ITypeLib GetContainingTypeLib(ITypeInfo typeInfo)
        {
            ITypeLib typeLib;
            int index;
            typeInfo.GetContainingTypeLib(out typeLib, out index);
            return typeLib;
        }

        /// <summary>
        /// Passing a member ID of -1 (MEMBERID_NIL) asks for the documentation of the type itself
        /// rather than of a member.
        /// </summary>
        internal static string GetName(ITypeInfo typeInfo, int memberId)
        {
            string name, docString, helpFile;
            int helpContext;
            typeInfo.GetDocumentation(memberId, out name, out docString, out helpContext, out helpFile);
            return name;
        }

        /// <summary>
        /// GetNames puts the function name at slot 0 and the parameters after it. For cParams = 3
        /// the array has 4 slots, and parameter 0 is read from slot 1.
        /// </summary>
        internal static string GetParameterName(ITypeInfo typeInfo, FUNCDESC funcDesc, int parameterIndex)
        {
            string[] names = new string[funcDesc.cParams + 1];
            int nameCount;
            typeInfo.GetNames(funcDesc.memid, names, names.Length, out nameCount);
            return names[parameterIndex + 1];
        }

        /// <summary>
        /// Reads one ELEMDESC from the unmanaged parameter array that FUNCDESC points to. The index
        /// must be below cParams, because nothing bounds the read.
        /// </summary>
        internal static ELEMDESC GetParameterElemDesc(FUNCDESC funcDesc, int parameterIndex)
        {
            int elemSize = Marshal.SizeOf(typeof(ELEMDESC));
            // The address is computed in 64-bit arithmetic so that it also holds on 64-bit
            // processes. Parameter 2 lies at base + 2 * SizeOf(ELEMDESC).
            IntPtr address = new IntPtr(funcDesc.lprgelemdescParam.ToInt64() + parameterIndex * elemSize);
            return (ELEMDESC)Marshal.PtrToStructure(address, typeof(ELEMDESC));
        }
    }
}

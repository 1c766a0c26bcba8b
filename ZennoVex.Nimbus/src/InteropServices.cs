using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// This class holds all IviCom specific calls to memebers of the
    /// InteropServices class, PIA-definitions, and some internal classes. This is a
    /// workaround to avoid name conflicts with PIA-definitions and other declarations
    /// having the same name and functionality.
    /// </summary>
    internal static class InteropServices
    {
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT from LoadTypeLib into a thrown exception
        /// instead of a null result.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "LoadTypeLib", CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        internal static extern ITypeLib LoadTypeLib(
          [MarshalAs(UnmanagedType.LPWStr)] string pszFileName);

        /// <summary>
        /// This method searches the registry for a given type library for an entry with a given
        /// version.
        /// </summary>
        /// <param name="guid">
        /// GUID of type library
        /// </param>
        /// <param name="wMaj">
        /// Major version number
        /// </param>
        /// <param name="wMin">
        /// Minor version number
        /// </param>
        /// <returns>
        /// Type library description
        /// </returns>
        internal static string LookupTypeLibraryName(Guid guid, int wMaj, int wMin)
        {
            String type = String.Empty;

            // Registry version subkeys are written in hexadecimal, so version 1.10 becomes "1.A";
            // decimal formatting would miss such keys.
            String path = String.Format(CultureInfo.InvariantCulture,
                    "TypeLib\\{{{0}}}\\{1:X}.{2:X}", guid.ToString(), wMaj, wMin);         
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(path);

            if (key != null)
            {
                using (key)
                {
                    // The empty name reads the key's default value, which holds the type library
                    // description; if that value is absent the result is null.
                    type = (string)key.GetValue("");
                }
            }
            else
            {
                // A missing version subkey is reported as an import failure rather than returning
                // an empty name.
                throw new IviComTypeLibraryImportException(
                    "Cannot open registry subkey HKEY_CLASSES_ROOT\\");
            }

            return type;
        }
        /// <summary>
        /// This method gets the container type description information for a given type
        /// description.
        /// </summary>
        /// <param name="typeInfo">
        /// Type description for which to get the container type description
        /// </param>
        /// <returns>
        /// Type library (container type decription)
        /// </returns>
        internal static ITypeLib ContainingTypeLib(ITypeInfo typeInfo)
        {
            ITypeLib typeLib;
            int index;
            // Only the type library is needed; the index of the type within it is discarded.
            typeInfo.GetContainingTypeLib(out typeLib, out index);
            return typeLib;
        }
        /// <summary>
        /// This method gets documentation for a given type description.
        /// </summary>
        /// <param name="typeInfo">
        /// Type description for which to get documentation
        /// </param>
        /// <param name="member">
        /// Member index of member to get documentation
        /// </param>
        /// <returns>
        /// Type member documentation
        /// </returns>
        internal static string ContainingTypeLibDocumentation(ITypeInfo typeInfo, int member)
        {
            string name;
            string desc;
            string file;
            int context;
            // Passing -1 as the member index returns the documentation of the type itself rather
            // than of one member.
            typeInfo.GetDocumentation(
              member, out name, out desc, out context, out file);
            return name;
        }
        /// <summary>
        /// This method gets the documentation for a given function description's parameter
        /// description.
        /// </summary>
        /// <param name="typeInfo">
        /// Type description for which to get documentation
        /// </param>
        /// <param name="funcDescription">
        /// Function description containing the parameter description
        /// </param>
        /// <param name="parameter">
        /// Parameter index of parameter to get documentation
        /// </param>
        /// <returns>
        /// Parameter documentation
        /// </returns>
        internal static string ContainingFunctionParameterDocumentation(
          ITypeInfo typeInfo, System.Runtime.InteropServices.ComTypes.FUNCDESC funcDescription, int parameter)
        {
            // The name array needs cParams + 1 slots because GetNames returns the member name
            // first, then the parameter names; with 2 parameters the array has 3 entries.
            string[] nameList = new string[funcDescription.cParams + 1];
            int cNames;
            typeInfo.GetNames(funcDescription.memid, nameList, nameList.Length, out cNames);
            // Index 0 holds the member name, so parameter n sits at n + 1. A name the type library
            // does not record leaves its slot null.
            return nameList[parameter + 1];
        }
        /// <summary>
        /// This method gets the parameter element description of a given function description.
        /// </summary>
        /// <param name="funcDescription">
        /// Function description
        /// </param>
        /// <param name="parameter">
        /// Parameter index
        /// </param>
        /// <returns>
        /// Parameter element description
        /// </returns>
        internal static System.Runtime.InteropServices.ComTypes.ELEMDESC FunctionParameterElemDesc(
          System.Runtime.InteropServices.ComTypes.FUNCDESC funcDescription, int parameter)
        {
            // Parameter descriptions form a contiguous unmanaged array, so parameter n starts n
            // element sizes past the base; with a 16-byte ELEMDESC, parameter 2 starts 32 bytes
            // in. The index is not checked against cParams.
            IntPtr pParameterElementDesc = new IntPtr(funcDescription.lprgelemdescParam.ToInt64() +
                parameter * Marshal.SizeOf(typeof(System.Runtime.InteropServices.ComTypes.ELEMDESC)));
            // The structure is copied out of unmanaged memory, so the returned value does not
            // depend on the FUNCDESC staying allocated after this call.
            System.Runtime.InteropServices.ComTypes.ELEMDESC parameterElementDesc = (System.Runtime.InteropServices.ComTypes.ELEMDESC)Marshal.PtrToStructure(
                pParameterElementDesc,
                typeof(System.Runtime.InteropServices.ComTypes.ELEMDESC));
            return parameterElementDesc;
        }
    }
}

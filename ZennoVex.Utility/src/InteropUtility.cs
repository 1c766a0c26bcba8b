using System;
using System.Runtime.InteropServices;
namespace ZennoVex.Utility 
{
    /// <summary>
    /// Utility class with common interoperability functions.
    /// </summary>
    public static class InteropUtility 
    {
        /// <summary>
        /// Win32 interface identifier guid for IUnknown.
        /// </summary>
        public static readonly Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");
        
        /// <summary>
        /// Checks whether the two COM objects are the same COM object. This functions uses
        /// property COM knowledge to refer to IUnknown on the objects, and checks whether
        /// the IUnknown pointers are both equal. This is according to COM standards, and
        /// COM objects adhering to IUnknown property will return the same IUnknown pointer
        /// to all their interfaces. This is standard COM procedure.
        /// </summary>
        /// <param name="pObject1">The first COM object to compare.</param>
        /// <param name="pObject2">The second COM object to compare.</param>
        /// <returns>Whether the two COM objects are the same object.</returns>
        public static bool IsSameComObject(object pObject1, object pObject2) 
        {
            // Both pointers start at zero so the finally block releases only the references that
            // were actually obtained.
            IntPtr pUnknown1 = IntPtr.Zero;
            IntPtr pUnknown2 = IntPtr.Zero;
        
            try 
            {
                // If both not null
                if (pObject1 != null && pObject2 != null) 
                {
                    // Get the IUnknown objects
                    pUnknown1 = QueryInterfaceIUnknown(pObject1);
                    // If this second query throws, the first pointer is still released by the
                    // finally block.
                    pUnknown2 = QueryInterfaceIUnknown(pObject2);

                    // If equal
                    return pUnknown1.Equals(pUnknown2);
                } 
                else 
                {
                    // Either objects is null
                    return false;
                }
            } 
            finally 
            {
                // Release
                if (pUnknown1 != IntPtr.Zero) 
                {
                    // Each QueryInterfaceIUnknown result carries an AddRef and must be released
                    // exactly once.
                    Marshal.Release(pUnknown1);
                }
                
                if (pUnknown2 != IntPtr.Zero) 
                {
                    Marshal.Release(pUnknown2);
                }
            }
        }
        
        /// <summary>
        /// Retrieves a pointer to the IUnknown interface on a COM object, by querying the argument object
        /// for IID_IUnknown. This function will throw an exception in case the object does not implement
        /// the IUnknown interface or any other HRESULT error occurs.
        /// </summary>
        /// <param name="pObject">The object to query for IUnknown.</param>
        /// <returns>The COM object's IUnknown pointer, or an exception if it cannot be retrieved.</returns>
        public static IntPtr QueryInterfaceIUnknown(object pObject) 
        {
            // Tracks whether this method added its own reference, so a raw IntPtr passed in by the
            // caller is never released here.
            bool release = false;
            IntPtr pUnknownForReal = IntPtr.Zero;
            IntPtr pUnknown = IntPtr.Zero;
            
            try 
            {
                // If already given pointer
                if (pObject is IntPtr)
                {
                    // A raw IntPtr is assumed to be a live COM interface pointer; the caller keeps
                    // ownership of it.
                    pUnknownForReal = (IntPtr)pObject;
                }
                else
                {
                    // Retrieve the IUnknown of the object
                    pUnknownForReal = Marshal.GetIUnknownForObject(pObject);
                    release = true;
                }
                
                // QueryInterface on IUnknown, this is just raw verification we have a real pointer here
                Guid guid = IID_IUnknown;
                // QueryInterface for IID_IUnknown returns the object's identity pointer with its
                // own AddRef, which the caller must release.
                int hr = Marshal.QueryInterface(
                    pUnknownForReal, 
                    ref guid, 
                    out pUnknown);
                // On failure this throws, and the finally block still drops the temporary
                // reference from GetIUnknownForObject.
                ThrowOnFailure(hr);
            } 
            finally 
            {
                // Release?
                if (release && pUnknownForReal != IntPtr.Zero) 
                {
                    // The temporary reference is released; the returned pointer stays valid
                    // because QueryInterface added a separate reference.
                    Marshal.Release(pUnknownForReal);
                }
            }
            
            // Return it
            return pUnknown;
        }
        
        /// <summary>
        /// Exception throwing pattern for COM HRESULT values. pattern.
        /// </summary>
        /// <param name="hr">The input HRESULT value to verify. Exception thrown in case it represents FAILED.</param>
        public static void ThrowOnFailure(int hr) 
        {
            if (FailedHResult(hr)) 
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// Checks if the HRESULT is a FAILED HRESULT value, according to COM standards.
        /// </summary>
        /// <param name="hr">The HRESULT value to check.</param>
        /// <returns>Whether the HRESULT is a failure value.</returns>
        public static bool FailedHResult(int hr) 
        {
            // An HRESULT signals failure when its top bit is set, which makes it negative as an
            // int; S_FALSE (1) counts as success.
            return (hr < 0);
        }
        
        /// <summary>
        /// Checks if the HRESULT is a SUCCEEDED HRESULT value, according to COM standards.
        /// </summary>
        /// <param name="hr">The HRESULT value to check.</param>
        /// <returns>
        /// Whether the HRESULT is a SUCCEEDED value.
        /// </returns>
        public static bool SucceededHResult(int hr) 
        {
            return (hr >= 0);
        }
    }
}

/*
 * Tests whether two objects are the same COM object and checks HRESULT codes. IsSameComObject gets
 * an IUnknown pointer for each object through QueryInterfaceIUnknown and compares the two
 * addresses. It releases both pointers in its finally block, because each QueryInterface adds a
 * reference. ThrowOnFailure relies on the sign test in FailedHResult.
 */
namespace EvneVex.Utility
{
    using System;
    using System.Runtime.InteropServices;

    public static class InteropUtility
    {
        /// <summary>
        /// Querying for this IID gives the COM identity pointer, so two wrappers of one object
        /// yield the same address.
        /// </summary>
        public static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        public static bool IsSameComObject(Object pObject1, Object pObject2)
        {
            IntPtr pIUnknown1 = IntPtr.Zero;
            IntPtr pIUnknown2 = IntPtr.Zero;

            try
            {
                // Nothing can be equal to null.
                if (pObject1 == null || pObject2 == null)
                    return false;

                pIUnknown1 = InteropUtility.QueryInterfaceIUnknown(pObject1);
                pIUnknown2 = InteropUtility.QueryInterfaceIUnknown(pObject2);

                // object.Equals boxes both IntPtr values and compares the raw addresses.
                return object.Equals(pIUnknown1, pIUnknown2);
            }
            finally
            {
                // Need to release because QueryInterface increments the refcount by one.
                if (pIUnknown1 != IntPtr.Zero)
                    Marshal.Release(pIUnknown1);
                if (pIUnknown2 != IntPtr.Zero)
                    Marshal.Release(pIUnknown2);
            }
        }

        public static IntPtr QueryInterfaceIUnknown(Object pObject)
        {
            bool needToReleaseToPunk = false;
            IntPtr pToPunk = IntPtr.Zero;
            IntPtr pIUnknown = IntPtr.Zero;

            try
            {
                // A raw pointer passed in belongs to the caller, so needToReleaseToPunk stays
                // false and it is not released here.
                if (pObject is IntPtr)
                {
                    pToPunk = (IntPtr)pObject;
                }
                else
                {
                    pToPunk = Marshal.GetIUnknownForObject(pObject);
                    needToReleaseToPunk = true;
                }

                Guid iidIUnknown = InteropUtility.IID_IUnknown;
                // The returned pointer holds one added reference, which the caller must release.
                InteropUtility.ThrowOnFailure(Marshal.QueryInterface(pToPunk, ref iidIUnknown, out pIUnknown));
            }
            finally
            {
                if (needToReleaseToPunk && pToPunk != IntPtr.Zero)
                    Marshal.Release(pToPunk);
            }

            return pIUnknown;
        }

        public static void ThrowOnFailure(Int32 hr)
        {
            if (InteropUtility.FailedHResult(hr))
                Marshal.ThrowExceptionForHR(hr);
        }

        public static bool FailedHResult(Int32 hr)
        {
            // An HRESULT with the high bit set is negative as an Int32; for example, 0x80004005
            // fails.
            return hr < 0;
        }

        public static bool SucceededHResult(Int32 hr)
        {
            // Non-negative codes such as S_FALSE (1) count as success.
            return hr >= 0;
        }
    }
}

/*
 * Holds IVI.NET details for a driver as one IviNetAssembly, built at construction from the
 * driver's IviNetTypeCache.
 */
using System;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Represents all described IVI.NET information about an IVI driver.
    /// </summary>
    public class IviNetInfo : DriverInfo
    {
        private IviNetAssembly mAssembly;

        public IviNetInfo(DriverBase driver) : base(driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException(c.a("ᓍᓛᓒᓟᓎᓛ"));
            }

            // Relies on the null check above, since reading IviNetTypeCache needs a driver
            // instance.
            Assembly = new IviNetAssembly(driver.IviNetTypeCache);
        }

        public IviNetAssembly Assembly
        {
            get
            {
                return mAssembly;
            }

            set
            {
                // No null check here, so callers may replace or clear the assembly after
                // construction.
                mAssembly = value;
            }
        }
    }
}

/*
 * Wraps a driver with an IviNetAssembly built from the driver's type cache, and derives a
 * framework short name by splitting Driver.IviNet.Assembly.FileName on dots.
 */
using System;


namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetInfo : DriverInfoBase
    {
        public IviNetInfo(DriverBase driver) : base(driver)
        {
            // The base constructor has already been given driver by the time this check runs.
            if (driver == null)
                throw new System.ArgumentNullException("driver");

            Assembly = new IviNetAssembly(driver.IviNetTypeCache);
        }


        private IviNetAssembly _assembly;
        public IviNetAssembly Assembly
        {
            get { return _assembly; }
            set { _assembly = value; }
        }

        public string TargetFrameworkVersionShortName
        {
            get
            {
                string[] parts = (Driver.IviNet.Assembly.FileName).Split('.');
                if (parts.Length != 4)
                {
                    throw new System.InvalidOperationException("IviNetObjectModel.csdl > IviObject[@Name=\"Info\"] > DriverBase[@Name=\"Driver\"] > IviNetAssembly[@Name=\"Assembly\"] > [@FileName] does not have expected '.' deliminators");
                }
                // Only a name with exactly four dot-separated parts gets here; for "a.b.c.d" the
                // third part, "c", is returned.
                return parts[2];
            }
        }
    }
}

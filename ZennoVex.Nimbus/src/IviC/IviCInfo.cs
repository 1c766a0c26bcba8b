using System.Linq;

namespace ZennoVex.Nimbus.IviC
{
    public class IviCInfo : DriverInfoBase
    {
        IviCLibrary _library;

        /// <summary>
        /// Uses a newly created library when none is supplied.
        /// </summary>
        public IviCInfo(DriverBase driver)
            : this( driver, new IviCLibrary()) { }

        public IviCInfo( DriverBase driver, IviCLibrary library )
            : base( driver )
        {
            Library = library;
        }

        public IviCLibrary Library
        {
            get { return _library; }
            private set { _library = value; }
        }

        public string GetDefaultDriverProjectName()
        {
            // A driver named Scope gives "Scope_IviC".
            return Driver.Name + "_IviC";
        }

        /// <summary>
        /// Returns the first instrument class that is not an IVI driver class and has any
        /// function or attribute from the IVI specification in the library.
        /// </summary>
        public InstrumentClassInfo GetIviCInstrumentClass()
        {
            // Returns null when no class matches; classes are checked in IviInstrumentClasses
            // order, so the earliest match wins.
            return Driver
                .IviInstrumentClasses
                .Where(d => !d.IsIviDriver)
                .FirstOrDefault(d => Library.IsAnyFunctionOrAttributeFromIviSpecification(d));
        }

    }
}

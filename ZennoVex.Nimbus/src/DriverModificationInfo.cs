/*
 * Groups the changes made to a driver: a list of added repeated capabilities plus separate IviNet
 * and IviCom modification details. All three objects are created in the constructor and their
 * setters are private. Callers therefore change the contents of these objects rather than replace
 * them, and none of the three is null after construction.
 */
namespace ZennoVex.Nimbus
{
    using System.Collections.ObjectModel;
    using IviCom;
    using IviNet;

    
    public class DriverModificationInfo
    {
        
        
        private Collection<RepeatedCapability> addedRepeatedCapabilities;
        
        
        private IviNetModificationInfo ivinet;
        
        
        private IviComModificationInfo ivicom;

        
        public DriverModificationInfo()
        {
            this.AddedRepeatedCapabilities = new Collection<RepeatedCapability>();
            this.IviNet = new IviNetModificationInfo();
            this.IviCom = new IviComModificationInfo();
        }

        
        
        /// <summary>
        /// Collection keeps insertion order and allows duplicates or null entries; nothing here
        /// checks for either.
        /// </summary>
        public Collection<RepeatedCapability> AddedRepeatedCapabilities
        {
            get
            {
                return this.addedRepeatedCapabilities;
            }
            private set
            {
                this.addedRepeatedCapabilities = value;
            }
        }

        
        
        public IviNetModificationInfo IviNet
        {
            get
            {
                return this.ivinet;
            }
            private set
            {
                this.ivinet = value;
            }
        }

        
        
        public IviComModificationInfo IviCom
        {
            get
            {
                return this.ivicom;
            }
            private set
            {
                this.ivicom = value;
            }
        }
    }
}

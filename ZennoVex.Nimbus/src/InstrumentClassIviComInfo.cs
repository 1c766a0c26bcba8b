/*
 * Extends IviComInfo with two GUIDs, an application resource id and a category id, for the COM
 * side of an instrument class. InstrumentClass exposes this type through its IviCom property.
 */
using System;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus
{
    public class InstrumentClassIviComInfo : IviComInfo
    {
        private Guid applicationResourceId;
        private Guid categoryId;

        public InstrumentClassIviComInfo(DriverBase driver)
            : base(driver)
        {
            // Each construction draws two new random GUIDs; the setters let stored values replace
            // them.
            ApplicationResourceId = Guid.NewGuid();
            CategoryId = Guid.NewGuid();
        }

        public Guid ApplicationResourceId
        {
            get
            {
                return this.applicationResourceId;
            }

            set
            {
                this.applicationResourceId = value;
            }
        }

        public Guid CategoryId
        {
            get
            {
                return this.categoryId;
            }

            set
            {
                this.categoryId = value;
            }
        }
    }
}

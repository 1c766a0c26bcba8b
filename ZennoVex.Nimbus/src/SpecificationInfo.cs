using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Contains information that defines a std API specificiation.
    /// </summary>
    /// <remarks>
    /// A std API can be an instrument class, an IviLxiSync specification, or the
    /// LxiHardware specification.
    /// </remarks>
    [DebuggerDisplay(@"\{Name = {Name} Version = {Version}}")]
    public abstract class SpecificationInfo
    {
        /// <summary>
        /// The specification name of the inherent IVI-C capabilities (shared by every IVI-C driver).
        /// </summary>
        public const string IviCInherentSpecificationName = "IviCInherent";

        /// <summary>
        /// The specification name of the inherent capabilities; the same as <see cref="IviCInherentSpecificationName"/>.
        /// </summary>
        public const string InherentName = IviCInherentSpecificationName;

        #region Private Data

        private string name;
        private Version version;
        private IviNet.IviNetInstrumentClassInfo iviNet;
        private IviCom.IviComInstrumentClassInfo iviCom;
        private IviC.IviCInstrumentClassInfo iviC;
        private NamedItemCollection<CapabilityGroup> capabilityGroups;
        private Dictionary<string, RepeatedCapability> repeatedCapabilityMappings;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SpecificationInfo()
        {
            // The field is set directly, but it still keeps the Name property's rule that the name
            // is never null.
            name = string.Empty;
            Version = new Version("0.0.0.0");
            // Capability groups are keyed by the group Name, so each name can appear only once.
            CapabilityGroups = new NamedItemCollection<CapabilityGroup>(g => g.Name);
            // Uses the default ordinal comparer, so lookups by name are case-sensitive.
            RepeatedCapabilityMappings = new Dictionary<string, RepeatedCapability>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of this specification.
        /// </summary>
        /// <remarks>
        /// The specification name may be an instrument class name, "IviLxiSync",
        /// or the name of the instrument driver if the instrument is a LXI device
        /// with a LxiHardware specification.
        /// </remarks>
        public string Name
        {
            get { return name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                name = value;
            }
        }

        /// <summary>
        /// The specification version associated with this specification.
        /// </summary>
        public Version Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The IviNet implementation for this specification.
        /// </summary>
        public IviNet.IviNetInstrumentClassInfo IviNet
        {
            get { return iviNet; }
            set { iviNet = value; }
        }

        /// <summary>
        /// The IviCom implementation for this specification.
        /// </summary>
        public IviCom.IviComInstrumentClassInfo IviCom
        {
            get { return iviCom; }
            set { iviCom = value; }
        }

        /// <summary>
        /// The IviC implementation for this specification.
        /// </summary>
        public IviC.IviCInstrumentClassInfo IviC
        {
            get { return iviC; }
            set { iviC = value; }
        }

        /// <summary>
        /// Capability group information.
        /// </summary>
        public NamedItemCollection<CapabilityGroup> CapabilityGroups
        {
            get { return capabilityGroups; }
            private set { capabilityGroups = value; }
        }

        /// <summary>
        /// Repeated capability mapping information.
        /// </summary>
        public Dictionary<string, RepeatedCapability> RepeatedCapabilityMappings
        {
            get { return repeatedCapabilityMappings; }
            private set { repeatedCapabilityMappings = value; }
        }

        #endregion
    }
}

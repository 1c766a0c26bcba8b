namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The LxiInfo class defines the LXI conformance information and specification for
    /// a LXI instrument.
    /// </summary>
    public class LxiInfo
    {
        #region Private Data

        private LxiCapabilities lxiCapabilities;
        private LxiSyncSpecificationInfo ivilxisyncInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LxiInfo"/> class.
        /// </summary>
        public LxiInfo() { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the LXI capabilities of the instrument driver.
        /// </summary>
        public LxiCapabilities Capabilities
        {
            get { return lxiCapabilities; }
            set { lxiCapabilities = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the instrument driver is LXI conformant.
        /// </summary>
        public bool IsConformant
        {
            // Any flag at all makes the driver count as conformant; only None means not
            // conformant.
            get { return Capabilities != LxiCapabilities.None; }
        }

        /// <summary>
        /// Gets or sets the IviLxiSync instrument class specification information.
        /// </summary>
        public LxiSyncSpecificationInfo IviLxiSync
        {
            get { return ivilxisyncInfo; }
            set { ivilxisyncInfo = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the instrument driver LXI specification requires
        /// the specification for IviLxiSync.  This is based on the LXI capabilities
        /// of the instrument driver.
        /// </summary>
        public bool RequiresLxiSync
        {
            // Worked out from Capabilities every time it is read, so it can never drift out of
            // step with them.
            get { return CapabilitiesRequireLxiSync(Capabilities); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether an instrument driver LXI specification requires the
        /// IviLxiSync instrument class specification.
        /// </summary>
        /// <remarks>
        /// This is based on the LXI capabilities of the instrument driver.
        /// </remarks>
        /// <param name="capabilties">The LXI capabilities of the instrument driver.</param>
        /// <returns>A value indicating whether the instrument driver LXI specification requires
        /// the specification for IviLxiSync.</returns>
        public static bool CapabilitiesRequireLxiSync(LxiCapabilities capabilties)
        {
            // Needs only one of these five flags; any flags not listed here never cause IviLxiSync
            // to be required.
            return
                 capabilties.HasFlag(LxiCapabilities.ClockSynchronization) ||
                 capabilties.HasFlag(LxiCapabilities.EventLogs) ||
                 capabilties.HasFlag(LxiCapabilities.EventMessaging) ||
                 capabilties.HasFlag(LxiCapabilities.TimestampedData) ||
                 capabilties.HasFlag(LxiCapabilities.WiredTriggerBus);
        }

        /// <summary>
        /// Gets the change to the LXI sync instrument class specification.
        /// </summary>
        /// <param name="oldCapabilities">The old capabilities.</param>
        /// <param name="newCapabilities">The new capabilites.</param>
        /// <returns>
        /// LxiSyncChange.None if no change is required, LxiSyncChange.AddLxiSync if
        /// requires a std specification for IviLxiSync is not present,
        /// LxiSyncChange.RemoveLxiSync if the std specification is present.
        /// The LxiSyncChange.AddWiredTriggerBusPhysicalNames indicateds that only
        /// the Wired Trigger Bus names need to be added.
        /// </returns>
        public static LxiSyncChange GetLxiSyncChange(LxiCapabilities oldCapabilities,
            LxiCapabilities newCapabilities)
        {
            // The order matters: adding or removing all of IviLxiSync is checked before any Wired
            // Trigger Bus change. Because WiredTriggerBus also forces IviLxiSync, turning it on
            // alone from no sync flags returns AddLxiSync and not AddWiredTriggerBusPhysicalNames.
            if (IsLxiSyncAdded(oldCapabilities, newCapabilities))
            {
                return LxiSyncChange.AddLxiSync;
            }
            else if (IsLxiSyncRemoved(oldCapabilities, newCapabilities))
            {
                return LxiSyncChange.RemoveLxiSync;
            }
            else if (oldCapabilities.HasFlag(LxiCapabilities.WiredTriggerBus) &&
                    (!newCapabilities.HasFlag(LxiCapabilities.WiredTriggerBus)))
            {
                return LxiSyncChange.RemoveWiredTriggerBusPhysicalNames;
            }
            else if ((!oldCapabilities.HasFlag(LxiCapabilities.WiredTriggerBus)) &&
                    (newCapabilities.HasFlag(LxiCapabilities.WiredTriggerBus)))
            {
                return LxiSyncChange.AddWiredTriggerBusPhysicalNames;
            }
            else
            {
                return LxiSyncChange.None;
            }
        }

        /// <summary>
        /// Adds or removes the given capabilities.
        /// </summary>
        /// <param name="oldCapabilities">The old capabilities.</param>
        /// <param name="capabilitiesToChange">The capabilities to add or remove.</param>
        /// <param name="supported"><b>true</b> to add the capabilities; <b>false</b> to
        /// remove them.</param>
        /// <returns>The resulting capabilities.</returns>
        public static LxiCapabilities EvaluateCapabiltiesChange(LxiCapabilities oldCapabilities,
            LxiCapabilities capabilitiesToChange, bool supported)
        {
            if (!supported)
            {
                // The &= changes only the local copy of the value passed in; it returns old AND
                // NOT change, for example 0b0111 with 0b0010 removed gives 0b0101.
                return oldCapabilities &= (~capabilitiesToChange);
            }
            else
            {
                // Adding a flag that is already set changes nothing.
                return oldCapabilities | capabilitiesToChange;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IviLxiSync is needed. 
        /// </summary>
        /// <param name="oldCapabilities">The old capabilities.</param>
        /// <param name="newCapabilities">The new capabilites.</param>
        /// <returns>True if the old capabilities do not require IviLxiSync and the new
        /// capabilities require IviLxiSync.</returns>
        public static bool IsLxiSyncAdded(LxiCapabilities oldCapabilities,
            LxiCapabilities newCapabilities)
        {
            // Both this test and the removal test below can never be true for the same pair of
            // values.
            return (!CapabilitiesRequireLxiSync(oldCapabilities) &&
                   CapabilitiesRequireLxiSync(newCapabilities));
        }

        /// <summary>
        /// Gets a value indicating whether IviLxiSync should be removed,
        /// </summary>
        /// <param name="oldCapabilities">The old capabilities.</param>
        /// <param name="newCapabilities">The new capabilites.</param>
        /// <returns>True if the old capabilities require IviLxiSync and the new
        /// capabilities do not require IviLxiSync.</returns>
        public static bool IsLxiSyncRemoved(LxiCapabilities oldCapabilities,
            LxiCapabilities newCapabilities)
        {
            return (CapabilitiesRequireLxiSync(oldCapabilities) &&
                  !CapabilitiesRequireLxiSync(newCapabilities));
        }

        #endregion
    }
}

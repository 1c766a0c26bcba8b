namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Contains information that defines an instrument class.
    /// </summary>
    /// <remarks>
    /// <para>
    /// An <b>instrument class</b> defines a std API supported by an instrument driver.
    /// In XDriver, instrument class information is defined by the CapabiltyGroupss element,
    /// repeated capabiltyGroupss declarations, and std repeated capability, enum,
    /// instrument command, and range check mappings declared in the
    /// InstrumentClassMetadata.xml file.
    /// </para>
    /// <para>
    /// Each instrument class also has attribute, method, and capability group definitions
    /// associated with it.  In XDriver, these definitions are defined by
    /// std xml definition files, i.e. &lt;Class Name&gt;.xml, where
    /// &lt;Class Name&gt; is the instrument class name in C-Identifier format
    /// (e.g. DC_Powr.xml).  These XML definitions files are called "std XML
    /// definitions" in this documentation. Use XDriver tooling to create these files.
    /// The definitions contained in these files are not defined in this object model.
    /// </para>
    /// </remarks>
    public class InstrumentClassInfo : SpecificationInfo
    {
        #region Constants

        /// <summary>
        /// The IVI Driver class name.
        /// </summary>
        /// <remarks>
        /// An IVI driver class name defines std XML definitions that the user is
        /// not allowed to modify in any way (that includes merging user XML definitions).
        /// </remarks>
        public const string IviDriverClassName = "IviDriver";

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instrument class is the IVI driver instrument
        /// class.
        /// </summary>
        /// <remarks>
        /// This is a helper that indicates whether the instrument class is the IVI Driver
        /// instrument class.  The IVI Driver instrument class defines the std IVI driver
        /// interface that implements the IIviDriver methods that are common across all 
        /// IVI driver classes (such as Initialize, Close, and IoResourceDescriptor).
        /// </remarks>
        public bool IsIviDriver
        {
            // Ordinal comparison that is case-sensitive, so "ivIDriver" does not count as the IVI
            // Driver class.
            get { return Name == IviDriverClassName; }
        }

        #endregion
    }
}

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Contains information that defines the IviLxiSync instrument class.
    /// </summary>
    /// <remarks>
    /// Each instrument class has attribute, method, and capability group definitions
    /// associated with it.  In XDriver, these definitions are defined by
    /// std xml definition files, i.e. &lt;Class Name&gt;.xml, where
    /// &lt;Class Name&gt; is the instrument class name in C-Identifier format
    /// (e.g. IviLxiSync.xml).  These XML definitions files are called "std XML
    /// definitions" in this documentation. Use XDriver tooling to create these files.
    /// The definitions contained in these files are not defined in this object model.
    /// </remarks>
    public class LxiSyncSpecificationInfo : SpecificationInfo
    {
        #region Constants

        /// <summary>
        /// The LxiSync specification class name.
        /// </summary>
        public const string ClassName = "IviLxiSync";

        #endregion
    }
}

/*
 * Holds one instrument class's naming prefix and its numeric bases for attribute IDs, error codes
 * and warning codes, next to constant names for the direct IO attributes and their branch. The
 * only check is on the prefix, which can never be null.
 */
namespace ZennoVex.Nimbus.IviC
{

    using System;
    using System.Diagnostics;


    /// <summary>
    /// The debugger shows all four settable values on one line, and the escaped braces print as
    /// literal braces.
    /// </summary>
    [DebuggerDisplay("\\{Prefix = {Prefix} AttributeIdBase = {AttributeIdBase} ErrorCodeBase = {ErrorCodeBase} WarningCodeBase = {WarningCodeBase}}")]
    public class IviCInstrumentClassInfo
    {

        string prefix;
        long errorCodeBase, warningCodeBase, attributeIdBase;

        public IviCInstrumentClassInfo()
        {
            // Starting from an empty string keeps Prefix non-null before any caller sets it, which
            // matches the setter's rule.
            this.Prefix = string.Empty;
        }

        /// <summary>
        /// Gets the name of the built-in direct IO session attribute.
        /// </summary>
        public string DirectIOSessionAttributeName
        {
            get { return "IOSessionHandle"; }
        }

        /// <summary>
        /// Gets the name of the built-in direct IO timeout attribute.
        /// </summary>
        public string DirectIOTimeoutAttributeName
        {
            get { return "IOTimeout"; }
        }

        /// <summary>
        /// Gets the display name of the branch that holds the direct IO attributes.
        /// </summary>
        public string DirectIOElementDisplayName
        {
            get { return "System"; }
        }

        public string Prefix
        {
            get
            {
                return this.prefix;
            }
            set
            {
                // Rejecting null keeps prefix non-null for every reader, but an empty string is
                // still accepted.
                if (value == null) throw new ArgumentNullException("value");
                this.prefix = value;
            }
        }

        /// <summary>
        /// There is no range check, so any long, including zero or a negative value, is stored as
        /// given; both code bases below work the same way.
        /// </summary>
        public long AttributeIdBase
        {
            get
            {
                return this.attributeIdBase;
            }
            set
            {
                this.attributeIdBase = value;
            }
        }

        public long ErrorCodeBase
        {
            get
            {
                return this.errorCodeBase;
            }
            set
            {
                this.errorCodeBase = value;
            }
        }

        public long WarningCodeBase
        {
            get
            {
                return this.warningCodeBase;
            }
            set
            {
                this.warningCodeBase = value;
            }
        }
    }
}

using System;
using System.Diagnostics;
using EvneVex.Utility;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Represents a capability group.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} IsSupported = {IsSupported}}")]
    public class CapabilityGroup : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the CapabilityGroup class.
        /// </summary>
        public CapabilityGroup()
        {
            // Name and Description start empty and their setters reject null, so neither is ever
            // null.
            m_name = String.Empty;
            m_description = String.Empty;
            // With an empty prefix every name matches, so NameWithoutPrefix returns Name unchanged
            // and IsBaseGroup is true only for the name "i".
            ParentInstrumentClassName = String.Empty;
        }

        /// <summary>
        /// Gets the description.  The description is just intended as help for the
        /// designer, it's not used by Nimbus to do anything.
        /// The description is the value in the &lt;Description&gt; element.
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                m_description = value;
            }
        }
        private string m_description;

        /// <summary>
        /// Gets the name of the capability group.  This is also known as the Nimbus name, because it's
        /// the name Nimbus uses for the capability group.  This name must be unique for a given
        /// capability group within an instrument class (it does not have to be unique across the
        /// entire system).  In some contexts, features may use this name (including the class name) and
        /// expect it to be globally unique.
        /// The name is the value in the Name="xxx" attribute."
        ///
        /// Do not confuse this with <see cref="NameWithoutPrefix"/>, which is the name with the
        /// parent TMC class name removed (if present).
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                m_name = value;
            }
        }
        private string m_name;

        /// <summary>
        /// Gets the name without the prefix.
        /// </summary>
        public string NameWithoutPrefix
        {
            get
            {
                // Ordinal comparison is case-sensitive and culture-independent. For class
                // "SCPIInstrumentClass", the name "SCPIInstrumentClassi" yields "i", and
                // "scpiinstrumentclassi" is returned whole.
                if (Name.StartsWith(ParentInstrumentClassName, StringComparison.Ordinal))
                {
                    return Name.Substring(ParentInstrumentClassName.Length);
                }
                else
                {
                    return Name;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is the base capability group for the
        /// referencing instrument class.  The base capability group is the capability group 
        /// with the same name as the instrument class, but ending with an i (for "instrument") instead
        /// of a c (for "class").  For example, the base capability group for the
        /// "SCPIInstrumentClass" instrument class is "SCPIInstrumentClassi".  Base capability groups are
        /// created automatically by Nimbus, and do not have to be declared in XML configuration files.
        /// </summary>
        public bool IsBaseGroup
        {
            get
            {
                // Appends "i" to the whole class name and compares exactly, case included. For
                // class "SCPIInstrumentClass" only "SCPIInstrumentClassi" matches.
                return Name == ParentInstrumentClassName + "i";
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is an extension capability group, that is,
        /// any capability group that is not the base capability group.
        /// </summary>
        public bool IsExtensionGroup
        {
            get { return !IsBaseGroup; }
        }

        /// <summary>
        /// Gets or sets the parent instrument class name.
        /// </summary>
        public string ParentInstrumentClassName
        {
            get { return m_parentInstrumentClassName; }
            set { m_parentInstrumentClassName = value; }
        }
        private string m_parentInstrumentClassName;

        /// <summary>
        /// Gets a value indicating whether this capability group is supported.
        /// </summary>
        public bool IsSupported
        {
            get { return m_isSupported; }
            set { m_isSupported = value; }
        }
        private bool m_isSupported;

        /// <summary>
        /// Gets the name of the capability group with a new prefix.  If the capability group is a
        /// base capability group, its name will still end in "i" even when the prefix is replaced with th
        /// new one.
        /// </summary>
        /// <param name="group">the capability group</param>
        /// <param name="newPrefix">the new prefix</param>
        /// <returns>the renamed name</returns>
        public static string GetNameWithNewPrefix(CapabilityGroup group, string newPrefix)
        {
            // parameter check
            if (group == null) throw new ArgumentNullException("group");

            // get the name
            if (group.Name.StartsWith(group.ParentInstrumentClassName, StringComparison.Ordinal))
            {
                // The suffix is kept, so a base group stays base-shaped: with prefix "New",
                // "SCPIInstrumentClassi" becomes "Newi". A null newPrefix concatenates as empty
                // and yields just the suffix.
                return newPrefix + group.NameWithoutPrefix;
            }
            else
            {
                // maybe the prefix is incorrect, but let's be permissive and let the caller
                // worry about that
                return group.Name;
            }
        }

        /// <summary>
        /// Validates the name of the capability group.
        /// </summary>
        /// <returns>true if the name is valid; false otherwise</returns>
        public static bool IsValidName(string name)
        {
            // parameter check
            if (name == null) throw new ArgumentNullException("name");

            // check length
            if (name.Length == 0) return false;

            // first character must be a letter
            if (!Char.IsLetter(name[0])) return false;

            // rest must be letters or digits
            for (int i = 1; i < name.Length; i++)
            {
                // Char.IsLetterOrDigit accepts any Unicode letter or decimal digit, not only
                // ASCII. "Scope2" passes; "2Scope", "My_Group" and "My Group" fail.
                if (!Char.IsLetterOrDigit(name[i])) return false;
            }

            // passed
            return true;
        }

        /// <summary>
        /// Clones the capability group.
        /// </summary>
        /// <returns>the clone</returns>
        public virtual object Clone()
        {
            // Shallow copy. All fields are strings or a bool, and strings are immutable, so
            // changing the clone never affects the original.
            return MemberwiseClone();
        }
    }
}

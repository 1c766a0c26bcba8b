using System;
using System.Diagnostics;
using System.Globalization;

using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;


namespace ZennoVex.Nimbus.IviC
{
    /// <summary>Represents a warning code defined in a IVI-C driver.</summary>
    [DebuggerDisplay(@"\{Name = {Name} WarningCodeOffset = {WarningCodeOffset}}")]
    public sealed class IviCWarning : IviCEntity
    {
        /// <summary>Backs the public Name property.</summary>
        private string name;


        /// <summary>Backs the public Message property.</summary>
        private string message;


        /// <summary>Holds the value of the WarningCodeOffset property.</summary>
        private int warningCodeOffset;


        /// <summary>Holds the value of the IsCrossClassWarning property.</summary>
        private bool isCrossClassWarning;


        /// <summary>Holds the value of the ParentLibrary property.</summary>
        private IviCLibrary parentLibrary;


        /// <summary>Holds the value of the IviComEnumMember property.</summary>
        private IviComEnumMember iviComEnumMember;


        /// <summary>Holds the value of the Excluded property.</summary>
        private bool excluded;


        /// <summary>Holds the value of the IviSpecification property.</summary>
        private SpecificationInfo iviSpecification;


        /// <summary>Initializes a new instance of the IviCWarning class.</summary>
        public IviCWarning()
        {
            // Name and Message start empty and their setters reject null, so both are never null.
            this.name = String.Empty;
            this.message = String.Empty;
        }


        /// <summary>Gets the value of the EntityType enum that describes the type of object.</summary>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.IviCWarning;
            }
        }


        /// <summary>Gets or sets the name of the warning code.  Do not include the prefix.</summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.name = value;
            }
        }


        /// <summary>Gets the name of the warning code prefixed with the class prefix.</summary>
        /// <returns>The warning code name prefixed with the class prefix.</returns>
        /// <remarks>For the warning code DataFileParsingError in the iDMM class, this property returns
        /// IDMM_DataFileParsingError.</remarks>
        public string PrefixedName
        {
            get
            {
                // This throws if ParentLibrary or its Prefix is null. The prefix is upper-cased
                // with the invariant culture so the result does not depend on the machine's
                // culture settings.
                return this.ParentLibrary.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_" + this.Name;
            }
        }


        /// <summary>Gets or sets an offset that is added to the value returned by IviCLibrary.WarningCodeBase to
        /// calculate the value returned by the IviCWarning.WarningCode property.</summary>
        /// <returns>An offset that is added to IviCLibrary.WarningCodeBase to calculate the value returned by the
        /// IviCWarning.WarningCode property.</returns>
        /// <remarks>If the class is cloned, do not clone or copy the WarningCodeOffset property.  All IviCWarning 
        /// objects in a class must have their WarningCodeOffset properties set.</remarks>
        public int WarningCodeOffset
        {
            get
            {
                return this.warningCodeOffset;
            }
            set
            {
                this.warningCodeOffset = value;
            }
        }


        /// <summary>Gets or sets a value that indicates whether the warning code is defined in the IviCCrossClass
        /// specification.</summary>
        /// <returns><b>True</b> if the warning code is defined in the IviCCrossClass specification or <b>false</b> if
        /// it is not.</returns>
        public bool IsCrossClassWarning
        {
            get
            {
                return this.isCrossClassWarning;
            }
            set
            {
                this.isCrossClassWarning = value;
            }
        }


        /// <summary>Gets the warning code value.</summary>
        public long WarningCode
        {
            get
            {
                // The inherent warning W_OPCCheckTimedOut always reports 0, whatever its base and
                // offset, and the check must come before the base-plus-offset sum.
                if (this.IsInherent && (this.Name == "W_OPCCheckTimedOut"))
                    return 0;

                // The int offset is widened to long before it is added, so the sum cannot
                // overflow. For a base of 1073352704 and an offset of 3, the code is 1073352707.
                return this.WarningCodeBase + this.WarningCodeOffset;
            }
        }


        /// <summary>Gets or sets the IviCLibrary that contains this warning code.</summary>
        /// <returns>An IviCLibrary that contains this warning code.</returns>
        public IviCLibrary ParentLibrary
        {
            get
            {
                return this.parentLibrary;
            }
            set
            {
                this.parentLibrary = value;
            }
        }


        /// <summary>Gets or sets the explanatory message associated with the warning code.</summary>
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.message = value;
            }
        }


        /// <summary>Gets or sets the IviCom or IviNet enum that contains the value returned by the IviCWarning.Value
        /// property.</summary>
        /// <returns>An IviComEnumMember that contains the value returned by the IviCWarning.Value property or null if
        /// the warning code is defined in an IVI specification.</returns>
        public IviComEnumMember IviComEnumMember
        {
            get
            {
                return this.iviComEnumMember;
            }
            set
            {
                this.iviComEnumMember = value;
            }
        }


        /// <summary>Gets or sets a value that indicates whether the warning code should be excluded from the library.
        /// </summary>
        /// <returns><b>True</b> if the warning code should be excluded or <b>false</b> if the warning code should be
        /// included.</returns>
        public bool Excluded
        {
            get
            {
                return this.excluded;
            }
            set
            {
                this.excluded = value;
            }
        }


        /// <summary>Gets the base for this warning code.</summary>
        /// <remarks>This property returns the shared cross-class warning code base for cross-class warning codes,
        /// the warning code base of the defining IVI specification for warning codes defined in an IVI
        /// specification, and the warning code base of the parent library otherwise.</remarks>
        public long WarningCodeBase
        {
            get
            {
                // The cross-class flag is checked first, so it takes precedence even when an
                // IviSpecification is also set.
                if (this.IsCrossClassWarning)
                    return IviCLibrary.CrossClassWarningCodeBase;
                else if (this.IsIviWarning)
                    return this.IviSpecification.IviC.WarningCodeBase;

                // Library-defined warnings need ParentLibrary to be set, or this line throws.
                return this.ParentLibrary.WarningCodeBase;
            }
        }


        /// <summary>Gets or sets the IVI specification that defines the warning code.</summary>
        /// <returns>One of the SpecificationInfo enumeration values or null if the warning code was not defined in an
        /// IVI specification.</returns>
        public SpecificationInfo IviSpecification
        {
            get
            {
                return this.iviSpecification;
            }
            set
            {
                this.iviSpecification = value;
            }
        }


        /// <summary>Gets a value that indicates whether the warning code is defined in an IVI specification.</summary>
        /// <returns><b>True</b> if the warning code is defined in an IVI specification or <b>false</b> if it is 
        /// not.</returns>
        public bool IsIviWarning
        {
            get
            {
                return this.IviSpecification != null;
            }
        }


        /// <summary>Gets a value that indicates whether the warning code is defined in the IviCInherent specification.
        /// </summary>
        /// <returns><b>True</b> if the warning code is defined in the IviCInherent specification or <b>false</b> if it
        /// is not.</returns>
        public bool IsInherent
        {
            get
            {
                return (this.IviSpecification != null) && (this.IviSpecification.Name == "IviCInherent");
            }
        }


        /// <summary>Gets a value that indicates whether the warning code is defined in a class-compliant
        /// specification.</summary>
        /// <returns><b>True</b> if the warning code is defined in a class-compliant specification or <b>false</b> if it
        /// is not.</returns>
        public bool IsClassCompliant
        {
            get
            {
                return (this.IviSpecification != null) && (this.IviSpecification.Name != "IviCInherent");
            }
        }


        /// <summary>Gets the synchronized name for an IviCom enum member.</summary>
        /// <param name="iviComMember">The name of the warning code.</param>
        /// <returns>The name of the warning code.</returns>
        /// <remarks>This method replaces instances of "_[prefix]_" with "W_".  For example, the name 
        /// I_MEASUREMENT_DATA_LIST_IS_EMPTY from the IVI-C iDMM class is returned as W_MEASUREMENT_DATA_LIST_IS_EMPTY.
        /// </remarks>
        public static string GetSynchronizedName(IviComEnumMember iviComMember)
        {
            if (iviComMember == null)
                throw new ArgumentNullException("iviComMember");

            // The upper-cased prefix between two "_" characters is searched for, and every occurrence
            // is replaced. A member name with no such substring comes back unchanged. Name and
            // ParentEnum.TypeLibrary must be non-null.
            return iviComMember.Name.Replace("_" + iviComMember.ParentEnum.TypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture) + "_", "W_");
        }


        /// <summary>Checks whether a string is a valid warning code name.</summary>
        /// <param name="name">The string to evaluate.</param>
        /// <returns><b>True</b> is the string is a valid warning code name and <b>false</b> if it is not.</returns>
        public static bool IsValidName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // An empty name is rejected, but a name made only of underscores or digits passes.
            if (name.Length == 0)
                return false;

            for (int i = 0; i < name.Length; i++)
            {
                char currentCharacter = name[i];
                if (Char.IsLetterOrDigit(currentCharacter) == false && currentCharacter != '_')
                    return false;

                // Upper-case letters are required, while digits and underscores pass this check
                // because Char.IsLetter is false for them.
                if (Char.IsLetter(currentCharacter) && Char.IsUpper(currentCharacter) == false)
                    return false;
            }

            return true;
        }


        /// <summary>Validates the data contained by the object.</summary>
        /// <remarks>The Validate method is available in the Debug build configuration only.</remarks>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCLibrary parentLibrary)
        {
        }
    }
}

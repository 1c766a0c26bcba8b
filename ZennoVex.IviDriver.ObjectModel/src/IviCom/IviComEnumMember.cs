/*
 * Models one member of a COM enumeration: a name, an integer value, an error message, and optional
 * links to the matching IviC enum member, error and warning. Most name helpers and the IsError and
 * IsWarning checks dereference ParentEnum and its ParentTypeLibrary, so a member must be attached
 * to an enum in a library before they are read. Members of the library's error-and-warning-codes
 * enum are classified by the "IVIERROR" and "IVIWARN" name prefixes. Static helpers split a code
 * into a base and a 12-bit offset and join the two back together.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using ZennoVex.IviDriver.ObjectModel.IviC;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    public sealed class IviComEnumMember : IviComEntity
    {
        [DebuggerStepThrough]
        public IviComEnumMember()
        {
            // Both strings start empty and their setters reject null, so readers never see null.
            this.name = string.Empty;
            this.errorMessage = string.Empty;
        }


        public override EntityType EntityType
        {
            [DebuggerStepThrough]
            get
            {
                return EntityType.IviComEnumMember;
            }
        }

        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return name;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                name = value;
            }
        }

        public string NameWithoutErrorPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // The longer form built from the upper-cased library prefix is checked first so it
                // is removed whole: with prefix "Xy", "IVIERRORXY_FOO" gives "FOO", while
                // "IVIERROR_BAR" only loses "IVIERROR" and gives "_BAR".
                string prefixWithDots = "IVIERROR" + ParentEnum.ParentTypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture) + "_";
                if (Name.StartsWith(prefixWithDots, StringComparison.Ordinal))
                    return Name.Substring(prefixWithDots.Length);
                else if (Name.StartsWith("IVIERROR", StringComparison.Ordinal))
                    return Name.Substring("IVIERROR".Length);
                else
                    return Name;
            }
        }

        public string NameWithoutWarningPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // Same scheme as for errors: with prefix "Xy", "IVIWARNXY_LOW" gives "LOW".
                string prefixWithDots = "IVIWARN" + ParentEnum.ParentTypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture) + "_";
                if (Name.StartsWith(prefixWithDots, StringComparison.Ordinal))
                    return Name.Substring(prefixWithDots.Length);
                else if (Name.StartsWith("IVIWARN", StringComparison.Ordinal))
                    return Name.Substring("IVIWARN".Length);
                else
                    return Name;
            }
        }

        public string NameWithoutPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // Unlike the error and warning forms, the library prefix is matched here as is,
                // not upper-cased.
                if (Name.StartsWith(ParentEnum.ParentTypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentEnum.ParentTypeLibrary.TypeNamePrefix.Length);
                else
                    return Name;
            }
        }

        public string NameWithoutEnumPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // The enum name minus "Enum" is tried before the bare library prefix: in enum
                // "XyModeEnum", "XyModeFast" gives "Fast", "XyOther" gives "Other", and other
                // names are returned unchanged.
                string enumSuffix = this.ParentEnum.NameWithoutEnumSuffix;
                if (Name.StartsWith(enumSuffix, StringComparison.Ordinal))
                    return Name.Substring(enumSuffix.Length);
                else if (Name.StartsWith(ParentEnum.ParentTypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentEnum.ParentTypeLibrary.TypeNamePrefix.Length);
                else
                    return Name;
            }
        }

        public static string GetNameWithNewPrefix(string memberName, IviComEnum oldParentEnum, IviComEnum newParentEnum)
        {
            if (memberName == null) throw new ArgumentNullException("memberName");
            if (oldParentEnum == null) throw new ArgumentNullException("oldParentEnum");
            if (newParentEnum == null) throw new ArgumentNullException("newParentEnum");

            // With old enum "XyModeEnum" and new enum "AbModeEnum", "XyModeFast" becomes
            // "AbModeFast". Otherwise, as many characters as the old library prefix has are cut
            // off without checking that they match, and Substring throws
            // ArgumentOutOfRangeException if the name is shorter than that prefix.
            if (memberName.StartsWith(oldParentEnum.NameWithoutEnumSuffix, StringComparison.Ordinal))
                return newParentEnum.NameWithoutEnumSuffix + memberName.Substring(oldParentEnum.NameWithoutEnumSuffix.Length);
            else
                return newParentEnum.ParentTypeLibrary.TypeNamePrefix + memberName.Substring(oldParentEnum.ParentTypeLibrary.TypeNamePrefix.Length);
        }

        public string NamespaceQualifiedName
        {
            [DebuggerStepThrough]
            get
            {
                // Appends "." and the member name to whatever qualified name the parent enum
                // reports.
                return ParentEnum.NamespaceQualifiedName + "." + this.Name;
            }
        }

        public IviComEnum ParentEnum
        {
            [DebuggerStepThrough]
            get
            {
                return parentEnum;
            }
            set
            {
                this.parentEnum = value;
            }
        }

        public int Value
        {
            [DebuggerStepThrough]
            get
            {
                return val;
            }
            set
            {
                this.val = value;
            }
        }

        public IviCEnumMember IviCEnumMember
        {
            [DebuggerStepThrough]
            get
            {
                return iviCEnumMember;
            }
            set
            {
                this.iviCEnumMember = value;
            }
        }

        public IviCError IviCError
        {
            [DebuggerStepThrough]
            get
            {
                return this.iviError;
            }
            set
            {
                this.iviError = value;
            }
        }

        public IviCWarning IviCWarning
        {
            [DebuggerStepThrough]
            get
            {
                return this.iviWarning;
            }
            set
            {
                this.iviWarning = value;
            }
        }

        /// <summary>
        /// the error code is divided into two parts: the error-code base and the error-code offset.
        /// </summary>
        public static int ErrorCodeOffsetFromErrorCode(int errorCode)
        {
            // Keeps the low 12 bits: 0x12345 gives 0x345.
            const int mask = 0x00000FFF;
            return errorCode & mask;
        }

        public static int ErrorCodeFromErrorCodeOffset(long errorCodeBase, int errorCodeOffset)
        {
            // The offset is widened through uint and ORed into the base without masking, so offset
            // bits above bit 11 also land in the result. For example, base 0x1000 and offset 0x2A
            // give 0x102A; in an unchecked context a base above int.MaxValue becomes a negative
            // int.
            return (int)(errorCodeBase | (uint)errorCodeOffset);
        }

        public static int WarningCodeOffsetFromWarningCode(int warningCode)
        {
            const int mask = 0x00000FFF;
            return warningCode & mask;
        }

        public static int WarningCodeFromWarningCodeOffset(long warningCodeBase, int warningCodeOffset)
        {
            // Joined the same way as error codes.
            return (int)(warningCodeBase | (uint)warningCodeOffset);
        }

        public string ErrorMessage
        {
            [DebuggerStepThrough]
            get
            {
                return errorMessage;
            }
            [DebuggerStepThrough]
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                errorMessage = value;
            }
        }

        public bool IsError
        {
            [DebuggerStepThrough]
            get
            {
                // Requires ParentEnum and its library to be set; membership is tested against the
                // library's codes enum, then the name prefix is checked case-sensitively.
                return (ParentEnum == ParentEnum.ParentTypeLibrary.ErrorAndWarningCodesEnum) && Name.StartsWith("IVIERROR", StringComparison.Ordinal);
            }
        }

        public bool IsWarning
        {
            [DebuggerStepThrough]
            get
            {
                return (ParentEnum == ParentEnum.ParentTypeLibrary.ErrorAndWarningCodesEnum) && Name.StartsWith("IVIWARN", StringComparison.Ordinal);
            }
        }

        public bool IsRequiredInstrSpecificError
        {
            [DebuggerStepThrough]
            get
            {
                bool retVal = false;

                if (this.IsError)
                {
                    const string prefixIfDirectlyUnderEnum = "IVIERROR";
                    if (this.ParentEnum != null)
                    {
                        if (this.ParentEnum.ParentTypeLibrary != null)
                        {
                            string upperCasePrefix = this.ParentEnum.ParentTypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture);
                            // With prefix "Xy", only "IVIERRORXY_UNINITIALIZED",
                            // "IVIERRORXY_INVALID_PARAMETER_VALUE" and
                            // "IVIERRORXY_INSTRUMENT_STATUS" count, by exact case-sensitive
                            // comparison.
                            retVal = (this.Name == (prefixIfDirectlyUnderEnum + upperCasePrefix + "_UNINITIALIZED"))
                                || (this.Name == (prefixIfDirectlyUnderEnum + upperCasePrefix + "_INVALID_PARAMETER_VALUE"))
                                || (this.Name == (prefixIfDirectlyUnderEnum + upperCasePrefix + "_INSTRUMENT_STATUS"));
                        }
                    }
                }

                return retVal;
            }
        }


        [DebuggerStepThrough]
        public static bool IsValidName(string name)
        {
            // The first character must be an upper-case letter and the rest letters, digits or
            // underscores: "Fast_1" passes, while "fast", "1Fast" and "Fa-st" fail; an empty name
            // returns false and null throws.
            if (name == null) throw new ArgumentNullException("name");
            if (name.Length == 0) return false;
            if (!char.IsLetter(name[0])) return false;
            if (!char.IsUpper(name[0])) return false;
            for (int i = 1; i < name.Length; i++)
            {
                char c = name[i];
                if ((!char.IsLetterOrDigit(c)) && (c != '_')) return false;
            }
            return true;
        }


        /// <summary>
        /// Calls to this method are omitted unless the calling code is compiled with DEBUG defined,
        /// so these argument checks do not run in release builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviComEnum parentEnum)
        {
            if (driver == null) throw new ArgumentNullException("driver");
            if (parentEnum == null) throw new ArgumentNullException("parentEnum");
        }


        private string name;
        private string errorMessage;
        
        private IviComEnum parentEnum;
        private int val;
        private IviCEnumMember iviCEnumMember;
        private IviCError iviError;
        private IviCWarning iviWarning;
    }
}

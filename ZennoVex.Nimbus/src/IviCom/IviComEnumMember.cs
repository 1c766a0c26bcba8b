/*
 * Models one member of a type-library enumeration: its name, integer value, an optional error
 * message, a link to its parent enum and links to the matching IviC enum member, error and warning
 * objects. The name-view properties build prefixes from the parent enum or its type library's
 * TypeNamePrefix, so ParentEnum and its TypeLibrary must be set before they are read. Static
 * helpers split an error or warning code into a 12-bit offset and join a base and an offset back
 * together. Other helpers tell errors from warnings by the parent enum and the name prefix, and
 * check that a name is well-formed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.IviCom
{

    public sealed class IviComEnumMember : IviComEntity
    {
        // private data members -- core logical model...

        private string name;
        
        /// <summary>
        /// Starts empty and the setter rejects null, so readers never see null here.
        /// </summary>
        private string errorMessage;
        
        private IviComEnum parentEnum;
        private int value;

        // private data members -- IviCDriver model...

        private IviCEnumMember iviCEnumMember;

        private IviCError iviCError;
        private IviCWarning iviCWarning;
        
        public IviComEnumMember()
        {
            name = string.Empty;
            errorMessage = string.Empty;
        }

        public override EntityType EntityType
        {
            get { return EntityType.IviComEnumMember; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                #region Argument Validation

                if (value == null)
                    throw new ArgumentNullException("value");

                #endregion

                name = value;
            }
        }
        
        
        /// <summary>
        /// Tries the upper-cased library prefix first, then a bare "E_", both compared ordinally
        /// and so case-sensitively. With TypeNamePrefix "Xyz", "EXYZ_TIMEOUT" and "E_TIMEOUT" both
        /// give "TIMEOUT", and any other name comes back unchanged.
        /// </summary>
        public string NameWithoutErrorPrefix
        {
            get
            {
                string errorPrefix = "E" + ParentEnum.TypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture) + "_";

                if (Name.StartsWith(errorPrefix, StringComparison.Ordinal))
                    return Name.Substring(errorPrefix.Length);

                if (Name.StartsWith("E_", StringComparison.Ordinal))
                    return Name.Substring("E_".Length);

                return Name;
            }
        }


        /// <summary>
        /// Mirrors NameWithoutErrorPrefix with "W": with prefix "Xyz", "WXYZ_OVERLOAD" and
        /// "W_OVERLOAD" both give "OVERLOAD".
        /// </summary>
        public string NameWithoutWarningPrefix
        {
            get
            {
                string warningPrefix = "W" + ParentEnum.TypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture) + "_";

                if (Name.StartsWith(warningPrefix, StringComparison.Ordinal))
                    return Name.Substring(warningPrefix.Length);

                if (Name.StartsWith("W_", StringComparison.Ordinal))
                    return Name.Substring("W_".Length);

                return Name;
            }
        }
        
        public string NameWithoutPrefix
        {
            get
            {
                // Unlike the error and warning views, the library prefix is matched exactly as
                // stored, not upper-cased.
                if (Name.StartsWith(ParentEnum.TypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentEnum.TypeLibrary.TypeNamePrefix.Length);
                return Name;
            }
        }
        
        /// <summary>
        /// The parent enum's NameWithoutEnumSuffix is tried before the shorter library prefix, so
        /// the longer match wins. If that stem is "XyzTriggerSource", "XyzTriggerSourceImmediate"
        /// gives "Immediate".
        /// </summary>
        public string NameWithoutEnumPrefix
        {
            get
            {
                string prefix = ParentEnum.NameWithoutEnumSuffix;

                if (Name.StartsWith(prefix, StringComparison.Ordinal))
                    return Name.Substring(prefix.Length);

                if (Name.StartsWith(ParentEnum.TypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentEnum.TypeLibrary.TypeNamePrefix.Length);

                return Name;
            }
        }
        
        /// <summary>
        /// When the name starts with the old enum's stem, that stem is swapped for the new one.
        /// Otherwise the first TypeNamePrefix.Length characters of the old library are replaced
        /// without checking that they match. With old prefix "Xyz" and new prefix "Abc", "XyzFoo"
        /// becomes "AbcFoo", and a name shorter than the old prefix makes Substring throw.
        /// </summary>
        public static string GetNameWithNewPrefix(string memberName, IviComEnum oldParentEnum, IviComEnum newParentEnum)
        {
            #region Argument Validation

            if (memberName == null)
                throw new ArgumentNullException("memberName");
            if (oldParentEnum == null)
                throw new ArgumentNullException("oldParentEnum");
            if (newParentEnum == null)
                throw new ArgumentNullException("newParentEnum");

            #endregion

            if (memberName.StartsWith(oldParentEnum.NameWithoutEnumSuffix, StringComparison.Ordinal))
                return newParentEnum.NameWithoutEnumSuffix + memberName.Substring(oldParentEnum.NameWithoutEnumSuffix.Length);
            return newParentEnum.TypeLibrary.TypeNamePrefix + memberName.Substring(oldParentEnum.TypeLibrary.TypeNamePrefix.Length);
        }

        public string NamespaceQualifiedName
        {
            get { return ParentEnum.NamespaceQualifiedName + "." + Name; }
        }
        
        
        
        public IviComEnum ParentEnum
        {
            get { return parentEnum; }
            set { parentEnum = value; }
        }
        
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        
        
        
        
        public IviCEnumMember IviCEnumMember
        {
            get { return iviCEnumMember; }
            set { iviCEnumMember = value; }
        }

        
        
        public IviCError IviCError
        {
            get { return iviCError; }
            set { iviCError = value; }
        }

        
        
        public IviCWarning IviCWarning
        {
            get { return iviCWarning; }
            set { iviCWarning = value; }
        }








        /// <summary>
        /// Keeps the low 12 bits: 0x1234 gives 0x234.
        /// </summary>
        public static int ErrorCodeOffsetFromErrorCode(int errorCode)
        {
            return errorCode & 0xFFF;
        }

        /// <summary>
        /// The offset is widened through uint and ORed into the 64-bit base, then truncated to 32
        /// bits. Base 0x1000 with offset 0x234 gives 0x1234.
        /// </summary>
        public static int ErrorCodeFromErrorCodeOffset(long errorCodeBase, int errorCodeOffset)
        {
            return (int) (errorCodeBase | (uint) errorCodeOffset);
        }

        public static int WarningCodeOffsetFromWarningCode(int warningCode)
        {
            return warningCode & 0xFFF;
        }

        public static int WarningCodeFromWarningCodeOffset(long warningCodeBase, int warningCodeOffset)
        {
            return (int) (warningCodeBase | (uint) warningCodeOffset);
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                #region Argument Validation

                if (value == null)
                    throw new ArgumentNullException("value");

                #endregion

                errorMessage = value;
            }
        }

        /// <summary>
        /// ParentEnum is compared by reference with the library's error-and-warning enum, so
        /// members of other enums are never errors even when named "E_...".
        /// </summary>
        public bool IsError
        {
            get { return ParentEnum == ParentEnum.TypeLibrary.ErrorAndWarningCodesEnum && Name.StartsWith("E_", StringComparison.Ordinal); }
        }
        
        public bool IsWarning
        {
            get { return ParentEnum == ParentEnum.TypeLibrary.ErrorAndWarningCodesEnum && Name.StartsWith("W_", StringComparison.Ordinal); }
        }
        
        /// <summary>
        /// True only for three fixed names built from the upper-cased prefix. With prefix "Xyz",
        /// "E_XYZ_INVALID_VALUE" qualifies.
        /// </summary>
        public bool IsRequiredInstrSpecificError
        {
            get
            {
                bool result = false;

                if (IsError && ParentEnum != null && ParentEnum.TypeLibrary != null)
                {
                    string upperPrefix = ParentEnum.TypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture);

                    result =
                        Name == "E_" + upperPrefix + "_ATTRIBUTE_NOT_SUPPORTED" ||
                        Name == "E_" + upperPrefix + "_INVALID_VALUE" ||
                        Name == "E_" + upperPrefix + "_FUNCTION_NOT_SUPPORTED";
                }

                return result;
            }
        }

        /// <summary>
        /// The first character must be an upper-case letter, and the rest may be letters, digits or
        /// underscores. "E_FOO1" passes, while "e_foo", "_FOO" and "" fail.
        /// </summary>
        public static bool IsValidName(string name)
        {
            #region Argument Validation

            if (name == null)
                throw new ArgumentNullException("name");

            #endregion

            if (name.Length == 0)
                return false;

            if (!char.IsLetter(name[0]))
                return false;

            if (!char.IsUpper(name[0]))
                return false;

            for (int i = 1; i < name.Length; i++)
            {
                char c = name[i];
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are dropped from builds without
        /// DEBUG defined. The body only checks its arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviComEnum parentEnum)
        {
            #region Argument Validation

            if (driver == null)
                throw new ArgumentNullException("driver");
            if (parentEnum == null)
                throw new ArgumentNullException("parentEnum");

            #endregion
        }
    }
}

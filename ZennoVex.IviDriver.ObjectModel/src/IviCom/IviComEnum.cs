/*
 * Models a COM enumeration: a name, a collection of members keyed by name, and an optional link to
 * a matching IviCEnum. Several properties derive name variants by stripping the library's
 * type-name prefix, a trailing "Enum", or both, using ordinal comparisons. Member lookups scan
 * Members linearly, either by value, which is used to pick an unused value, or by name with
 * optional case-insensitivity and prefix stripping through each member's NameWithoutEnumPrefix.
 * Clone deep-copies the members and points each copy's ParentEnum at the new enum, because member
 * name helpers resolve prefixes through ParentEnum.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using ZennoVex.Utility;
using ZennoVex.IviDriver.ObjectModel.IviC;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public sealed class IviComEnum : IviComUserDefinedType
    {
        [DebuggerStepThrough]
        public IviComEnum()
        {
            // Members are keyed by their Name.
            this.Members = new NamedItemCollection<IviComEnumMember>(member => member.Name);
        }


        public override EntityType EntityType
        {
            [DebuggerStepThrough]
            get
            {
                return EntityType.IviComEnum;
            }
        }

        public string NameWithoutPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // With prefix "Xy", "XyModeEnum" gives "ModeEnum"; the match is case-sensitive.
                if (Name.StartsWith(ParentTypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentTypeLibrary.TypeNamePrefix.Length);
                else
                    return Name;
            }
        }

        public string NameWithoutEnumSuffix
        {
            [DebuggerStepThrough]
            get
            {
                // Only an exact trailing "Enum" is removed: "ModeEnum" gives "Mode", while
                // "ModeEnumeration" is returned unchanged.
                if (Name.EndsWith("Enum", StringComparison.Ordinal))
                    return Name.Substring(0, Name.Length - "Enum".Length);
                else
                    return Name;
            }
        }

        public string NameWithoutPrefixOrEnumSuffix
        {
            [DebuggerStepThrough]
            get
            {
                // Prefix first, then suffix: "XyModeEnum" becomes "ModeEnum", then "Mode".
                string val = this.NameWithoutPrefix;
                if (val.EndsWith("Enum", StringComparison.Ordinal))
                    val = val.Substring(0, val.Length - "Enum".Length);
                return val;
            }
        }


        public NamedItemCollection<IviComEnumMember> Members
        {
            [DebuggerStepThrough]
            get
            {
                return members;
            }
            [DebuggerStepThrough]
            private set
            {
                members = value;
            }
        }

        public IviCEnum IviCEnum
        {
            [DebuggerStepThrough]
            get
            {
                return iviC;
            }
            set
            {
                this.iviC = value;
            }
        }

        /// <summary>
        /// Gets the name of the specified enum with an alternative prefix.
        /// </summary>
        /// <param name="enm">
        /// The enumeration to operate on.
        /// </param>
        /// <param name="newPrefix">
        /// The alternative prefix to use in the name.
        /// </param>
        /// <returns>
        /// The name of the specified enumeration with the alternative prefix.
        /// </returns>
        public static string GetNameWithNewPrefix(IviComEnum enm, string newPrefix)
        {
            if (enm == null) throw new ArgumentNullException("enm");
            if (newPrefix == null) throw new ArgumentNullException("newPrefix");

            // name includes orig prefix
            if (enm.Name.StartsWith(enm.ParentTypeLibrary.TypeNamePrefix, StringComparison.Ordinal)) 
                return newPrefix + enm.NameWithoutPrefix;
            else
                return enm.Name;
        }

        [DebuggerStepThrough]
        public static bool IsValidName(string name)
        {
            // Enumerations follow the same identifier rule as every COM type name.
            return IviComType.IsValidTypeName(name);
        }


        private IviComEnumMember FindMemberByValue(int memberVal)
        {
            // Returns the first member with that value; nothing here stops two members from
            // sharing one value.
            foreach (IviComEnumMember member in Members) if (member.Value == memberVal) return member;
            return null;
        }

        public int GetUniqueMemberValue(int baseVal)
        {
            // Linear probe upward: with members valued 5 and 6 and baseVal 5, it tries 5 and 6,
            // then returns 7. Each probe scans all members, and in an unchecked context a probe
            // past int.MaxValue wraps to int.MinValue.
            int val = baseVal + 0;
            while (FindMemberByValue(val) != null)
                val++;
            return val;
        }

        public string[] GetMemberNames()
        {
            // Names come out in the collection's enumeration order; an enum with no members gives
            // an empty array.
            List<string> retVal = new List<string>();
            foreach (IviComEnumMember member in this.Members)
            {
                retVal.Add(member.Name);
            }

            return retVal.ToArray();
        }

        public IviComEnumMember FindMemberByName(string name, bool ignoreCase, bool ignorePrefix)
        {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComEnumMember member in Members)
            {
                StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                // The exact name is tried first, then, if ignorePrefix is set, the member's
                // NameWithoutEnumPrefix, and the first member matching either way wins. For
                // example, in enum "XyModeEnum", member "XyModeFast" strips to "Fast", so "fast"
                // matches it when ignoreCase and ignorePrefix are both true.
                if (0 == string.Compare(name, member.Name, cmp))
                {
                    return member;
                }
                else if (ignorePrefix)
                {
                    if (0 == string.Compare(name, member.NameWithoutEnumPrefix, cmp))
                    {
                        return member;
                    }
                }
            }

            return null;
        }


        [DebuggerStepThrough]
        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            // Only the driver argument is checked; parentTypeLib and the members are not examined.
            if (driver == null) throw new ArgumentNullException("driver");
        }

        [DebuggerStepThrough]
        public override object Clone()
        {
            IviComEnum clone = (IviComEnum)base.Clone();

            clone.Members = new NamedItemCollection<IviComEnumMember>(member => member.Name);
            foreach (IviComEnumMember member in this.Members)
            {
                IviComEnumMember clonedMember = (IviComEnumMember)member.Clone();
                // Each cloned member is reparented so its prefix-based names resolve through the
                // new enum instead of the original.
                clonedMember.ParentEnum = clone;
                clone.Members.Add(clonedMember);
            }

            return clone;
        }


        private NamedItemCollection<IviComEnumMember> members;
        private IviCEnum iviC;
    }
}

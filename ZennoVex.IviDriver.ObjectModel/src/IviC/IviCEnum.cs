using System;

using ZennoVex.IviDriver.ObjectModel.IviCom;

using EnumMemberCollection = ZennoVex.Utility.NamedItemCollection<ZennoVex.IviDriver.ObjectModel.IviC.IviCEnumMember>;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>An IviC enum</summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public sealed class IviCEnum : IviCType
    {
        EnumMemberCollection members;
        IviCLibrary parentLibrary;
        IviSpecificationInfo iviSpecificationInfo;
        IviComEnum iviComEnum;

        /// <summary>Constructor</summary>
        public IviCEnum()
        {
            // Members are keyed by Name, while FindMemberByDisplayName matches on DisplayName; the
            // two lookups can differ.
            Members = new EnumMemberCollection(delegate(IviCEnumMember em) { return em.Name; });
        }

        /// <summary>The entity type of this item</summary>
        public override EntityType EntityType
        {
            get { return EntityType.IviCEnum; }
        }

        /// <summary>Whether this enum is an IVI specification enum</summary>
        public bool IsIviEnum
        {
            get { return IviSpecification != null; }
        }

        /// <summary>Whether this enum is part of an IVI specification and is inherent</summary>
        public bool IsInherent
        {
            // IsInherent and IsClassCompliant are mutually exclusive, and both are false when
            // there is no specification.
            get { return IviSpecification != null && IviSpecification.Name == "IVI-Inherent"; }
        }

        /// <summary>Whether this enum is part of an IVI specification and is class compliant</summary>
        public bool IsClassCompliant
        {
            get { return IviSpecification != null && IviSpecification.Name != "IVI-Inherent"; }
        }

        /// <summary>The members of this enum</summary>
        public EnumMemberCollection Members
        {
            get { return members; }
            private set { members = value; }
        }

        /// <summary>The library which contains this enum, if any</summary>
        public IviCLibrary ParentLibrary
        {
            get { return parentLibrary; }
            set { parentLibrary = value; }
        }

        /// <summary>The IVI specification that this enum was defined in, if any (could also indirectly specify IviCLibrary)</summary>
        public IviSpecificationInfo IviSpecification
        {
            get { return iviSpecificationInfo; }
            set { iviSpecificationInfo = value; }
        }

        /// <summary>The corresponding enum in the IviCom file, or null</summary>
        public IviComEnum IviComEnum
        {
            get { return iviComEnum; }
            set { iviComEnum = value; }
        }

        /// <summary>Generates a synchronized name for an enum from an IviCom enum</summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static string GetSynchronizedName(IviComEnum iviComEnum)
        {
            if (iviComEnum == null)
            {
                throw new ArgumentNullException("iviComEnum");
            }

            return iviComEnum.NameWithoutPrefixOrEnumSuffix;
        }

        /// <summary>Whether this enum contains any enum members</summary>
        public bool ContainsAnyMembers(bool ignoreExcluded)
        {
            if (ignoreExcluded)
            {
                foreach (var em in Members)
                {
                    if (!em.Excluded)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (Members.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        IviCEnumMember FindMemberByExternalValue(int value)
        {
            foreach (IviCEnumMember member in Members)
            {
                if (member.Value == value)
                {
                    return member;
                }
            }

            return null;
        }

        /// <summary>Retrieves the member with the specified display name</summary>
        public IviCEnumMember FindMemberByDisplayName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            foreach (IviCEnumMember member in Members)
            {
                if (String.Compare(member.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return member;
                }
            }

            return null;
        }

        /// <summary>Generates a unique value for a new member</summary>
        public int GetUniqueMemberValue(int baseValue)
        {
            // Counts upward to the first value not in use. With members valued 5 and 6, a base of
            // 5 returns 7. This wraps past int.MaxValue if every higher value is taken.
            int ret = baseValue;
            while (FindMemberByExternalValue(ret) != null)
            {
                ret++;
            }
            return ret;
        }

        /// <summary>Helps transform a base name into a unique name</summary>
        public string GetUniqueMemberDisplayName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            return ZennoVex.Utility.TextUtility.GetUniqueName(
                baseName,
                delegate(string candidate)
                {
                    // Member names are compared case-insensitively, so "Auto" is taken if "AUTO"
                    // already exists.
                    return (FindMemberByDisplayName(candidate, true) == null);
                });
        }

        /// <summary>Whether the specified string is valid for use as an enum name</summary>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length < 1)
            {
                return false;
            }
            else if (!Char.IsLetter(name[0]))
            {
                return false;
            }
            else if (!Char.IsUpper(name[0]))
            {
                return false;
            }

            // Unlike attribute names, enum names allow lowercase letters after the first
            // character, so "Trigger_Source" is valid.
            for (int i = 1; i < name.Length; ++i)
            {
                char c = name[i];
                if (!Char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>Validates that this item is using legal values</summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCLibrary parentLibrary)
        {
        }

        /// <summary>Creates a deep copy of this object</summary>
        public override object Clone()
        {
            IviCEnum that = (IviCEnum)base.Clone();

            // Replaces the member collection shared by the base clone and points each cloned
            // member at the new enum.
            that.Members = new EnumMemberCollection(delegate(IviCEnumMember s) { return s.Name; });
            foreach (IviCEnumMember thisMember in Members)
            {
                IviCEnumMember thatMember = (IviCEnumMember)thisMember.Clone();
                thatMember.ParentEnum = that;
                that.Members.Add(thatMember);
            }

            return that;
        }
    }
}

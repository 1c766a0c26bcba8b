using System;
using System.Linq;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// This class represents a value type such as an enumeration structure.
    /// Typically, you use use this for enumerated types.
    /// </summary>
    public sealed class IviCEnum : IviCType
    {
        private NamedItemCollection<IviCEnumMember> members;
        private IviCLibrary parentLibrary;
        private SpecificationInfo iviSpecification;
        private IviNetEnum iviNetEnum;
        private IviComEnum iviComEnum;

        /// <summary>
        /// This creates an instance of the collection of members.
        /// </summary>
        public IviCEnum()
        {
            // Members are keyed by Name, while the lookups below compare DisplayName.
            this.Members = new NamedItemCollection<IviCEnumMember>(eachMember => eachMember.Name);
        }

        /// <summary>
        /// <para>Gets the type of entity this instance of
        /// <see cref="IviCNode"/> represents.</para>
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.IviCEnum; }
        }

        /// <summary>
        /// This returns true if this enum was created as an IVI-specific enum.
        /// </summary>
        public bool IsIviEnum
        {
            get { return IviSpecification != null; }
        }

        /// <summary>
        /// Returns True if this is an inherent enum.
        /// </summary>
        public bool IsInherent
        {
            // IsInherent and IsClassCompliant split IVI enums by specification name, so exactly
            // one of them is true when IviSpecification is set. Both are false when it is null.
            get { return IviSpecification != null && IviSpecification.Name == SpecificationInfo.InherentName; }
        }

        /// <summary>
        /// Returns True if this is an class compliant enum.
        /// </summary>
        public bool IsClassCompliant
        {
            get { return IviSpecification != null && IviSpecification.Name != SpecificationInfo.InherentName; }
        }

        /// <summary>
        /// This property gets the collection of members.
        /// </summary>
        public NamedItemCollection<IviCEnumMember> Members
        {
            get { return members; }
            private set { members = value; }
        }

        /// <summary>
        /// This property gets or sets the parent library.
        /// </summary>
        public IviCLibrary ParentLibrary
        {
            get { return parentLibrary; }
            set { parentLibrary = value; }
        }

        /// <summary>
        /// This property gets or sets the associated IVI specification.  If
        /// this enum was created for an application-specific branch,
        /// such as the <see cref="SpecificationInfo.AppSpecificName"/>, this
        /// will be null.
        /// </summary>
        public SpecificationInfo IviSpecification
        {
            get { return iviSpecification; }
            set { iviSpecification = value; }
        }

        /// <summary>
        /// Gets or sets the IviNet enum that is a mirror of this one,
        /// that is usually created when the *.NET library file is generated.
        /// </summary>
        public IviNetEnum IviNetEnum
        {
            get { return iviNetEnum; }
            set { iviNetEnum = value; }
        }

        /// <summary>
        /// Gets or sets the IviCom enum that is a mirror of this one,
        /// that is usually created when the *.COM library file is generated.
        /// </summary>
        public IviComEnum IviComEnum
        {
            get { return iviComEnum; }
            set { iviComEnum = value; }
        }

        /// <summary>
        /// Returns the synchronized C# language name of this enumeration.  This
        /// is the only public access to the conversion of regular C# names to
        /// the names that have subnames removed from the end.
        /// </summary>
        /// <param name="iviComEnum">This enum.</param>
        /// <returns>The name that is synchronized.</returns>
        public static string GetSynchronizedName(IviComEnum iviComEnum)
        {
            if (iviComEnum == null)
                throw new ArgumentNullException("iviComEnum");

            // The COM form drops the prefix and the enum suffix, so it can match the .NET form,
            // which is taken as its Name unchanged.
            return iviComEnum.NameWithoutPrefixOrEnumSuffix;
        }

        /// <summary>
        /// Returns the synchronized C# language name of this enumeration.  This
        /// is the only public access to the conversion of regular C# names to
        /// the names that have subnames removed from the end.
        /// </summary>
        /// <param name="iviNetEnum">This enum.</param>
        /// <returns>The name that is synchronized.</returns>
        public static string GetSynchronizedName(IviNetEnum iviNetEnum)
        {
            if (iviNetEnum == null)
                throw new ArgumentNullException("iviNetEnum");

            return iviNetEnum.Name;
        }


        /// <summary>
        /// Returns true if this enum contains any members in its
        /// immediate child member list.  Optionally ignores those
        /// that are marked excluded.
        /// </summary>
        /// <param name="ignoreExcluded">If true, ignores members that
        /// are marked with <see cref="IviCNode.Excluded"/>.</param>
        /// <returns></returns>
        public bool ContainsAnyMembers(bool ignoreExcluded)
        {
            // With ignoreExcluded, an enum whose members are all Excluded counts as having none.
            if (ignoreExcluded)
            {
                foreach (IviCEnumMember enumMember in this.Members)
                    if (!enumMember.Excluded)
                        return true;
            }
            else if (this.Members.Count > 0)
            {   // Stop if we find any members.
                return true;
            }

            return false;
        }


        /// <summary>
        /// This searches the members to find an exact match based on the value.
        /// </summary>
        /// <param name="value">The member's value.</param>
        /// <returns>The found member or null.</returns>
        private IviCEnumMember FindMemberByValue(Int32 value)
        {
            // A linear scan that returns the first member with this value. Duplicate values among
            // members are not detected.
            foreach (IviCEnumMember enumMember in this.Members)
                if (enumMember.Value == value)
                    return enumMember;

            return null;
        }

        /// <summary>
        /// This finds the member indicated by the ID.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="ignoreCase">True to ignore case.</param>
        /// <returns>The <see cref="IviCEnumMember"/> for the name.</returns>
        public IviCEnumMember FindMemberByDisplayName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            foreach (IviCEnumMember member in this.Members)
            {
                // Ordinal comparison, optionally case-insensitive. The first match in Members
                // order is returned.
                if (string.Compare(member.DisplayName, name, ignoreCase ?
                    StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return member;
                }
            }

            return null;
        }


        /// <summary>
        /// This generates a unique value by incrementing until an unused number
        /// is found.
        /// </summary>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The unique value that was not already used.</returns>
        public Int32 GetUniqueMemberValue(Int32 baseValue)
        {
            // The search counts upward from baseValue. For example, with values 3 and 4 taken and
            // a base of 3, the result is 5. Each step rescans every member, so a dense run of k
            // taken values costs about k times the member count.
            Int32 value = baseValue;
            while (FindMemberByValue(value) != null)
                value++;

            return value;
        }

        /// <summary>
        /// This generates a unique name by appending numbers or underscore + numbers
        /// to the input.
        /// </summary>
        /// <param name="baseName">The name.</param>
        /// <returns>The string.</returns>
        public string GetUniqueMemberDisplayName(string baseName)
        {
            if (baseName == null)
                throw new ArgumentNullException("baseName");

            // The predicate is true when no member has the candidate as its display name under a
            // case-insensitive comparison.
            return StringUtility.GetUniqueName(baseName, ContainsMemberNamed);
        }

        /// <summary>
        /// Returns true if the specified string is a valid member
        /// name, i.e. consisting only of alphanumeric characters or an
        /// underscore.  The first character must be an uppercase letter.
        /// </summary>
        /// <param name="name">The name string to check.</param>
        /// <returns>True if this is a valid enum member name.</returns>
        public static bool IsValidName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // An empty name is rejected rather than throwing. Only null throws.
            if (name.Length == 0)
                return false;
            // Char.IsLetter and IsUpper accept any Unicode letter, not just ASCII. For example,
            // "Ä1" passes while "_A" and "a1" fail.
            if (!Char.IsLetter(name[0]))
                return false;
            if (!Char.IsUpper(name[0]))
                return false;

            for (int index = 1; index < name.Length; index++)
            {
                char character = name[index];

                // Later characters may be letters of any case, Unicode digits, or '_'. Any other
                // character fails the whole name.
                if (!(Char.IsLetterOrDigit(character) || character == '_'))
                    return false;
            }

            return true;
        }



        /// <summary>
        /// For Debug builds only, this walks the members of this
        /// <see cref="IviCEnum"/>.  No checks are currently performed on them.
        /// </summary>
        /// <remarks>
        /// <para>This method is not executed in Release builds.  It is defined with
        /// the ConditionalAttribute to be excluded from Release builds by the C#
        /// compiler itself.  This cannot be used, for example, in logging messages
        /// or performing other actions that must be debuggable in the field.</para>
        /// </remarks>
        /// <param name="driver"></param>
        /// <param name="parentLibrary"></param>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCLibrary parentLibrary)
        {
            // The loop has no body. Like Validate on branches, it runs only when DEBUG is defined.
            foreach (IviCEnumMember member in this.Members)
            {
            }
        }

        /// <summary>
        /// Returns a field-for-field (shallow) copy of this object, with the members
        /// copied and given the cloned enum as their parent.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // base.Clone copies field references, so ParentLibrary, IviSpecification, IviNetEnum
            // and IviComEnum are shared with the source. Only the members are copied anew.
            IviCEnum clonedEnum = (IviCEnum)base.Clone();

            clonedEnum.Members = new NamedItemCollection<IviCEnumMember>(member => member.Name);
            foreach (IviCEnumMember member in this.Members)
            {
                IviCEnumMember clonedEnumMember = (IviCEnumMember)member.Clone();
                // Each cloned member is re-parented to the clone. Otherwise it would still refer
                // to the source enum.
                clonedEnumMember.ParentEnum = clonedEnum;
                clonedEnum.Members.Add(clonedEnumMember);
            }

            return clonedEnum;
        }

        private bool ContainsMemberNamed(string name)
        {
            return (FindMemberByDisplayName(name, true) == null);
        }

    }
}

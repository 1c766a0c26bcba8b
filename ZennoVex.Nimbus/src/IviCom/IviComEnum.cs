using System;
using System.Linq;
using System.Security.Permissions;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.Properties;
using FGU = EvneVex.Utility;

namespace ZennoVex.Nimbus.IviCom
{
	/// <summary>Represents an IVI-COM enumeration type.</summary>
	/// <threadsafety static="false" instance="false"/>
	public sealed class IviComEnum : IviComUserDefinedType
    {
        #region Fields

        private NamedItemCollection<IviComEnumMember> members;
        private IviCEnum iviCEnum;

        #endregion


        #region Constructors

        /// <summary>Constructs an empty instance of the class.</summary>
        public IviComEnum()
        {
            // Members are looked up by name.
            Members = new NamedItemCollection<IviComEnumMember>(tuple => tuple.Name);
        }
        #endregion


        #region Instance properties

        /// <summary>Gets the entity type.</summary>
        ///<returns><see cref="EntityType.IviComEnum" /></returns>
        public override EntityType EntityType
        {
            get { return EntityType.IviComEnum; }
        }

        /// <summary>Returns the name of the enumeration not including the type library
        ///     prefix.</summary>
        public string NameWithoutPrefix
        {
            get
            {
                if (Name.StartsWith(TypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(TypeLibrary.TypeNamePrefix.Length);
                return Name;
            }
        }

        /// <summary>Returns the name of the enumeration not including the word "Enum" at the
        ///     end (e.g., "RangeSensePb" for "RangeSensePbEnum").</summary>
        public string NameWithoutEnumSuffix
        {
            get
            {
                // Ordinal and case-sensitive, so "RangeEnum" loses its suffix but "Rangeenum"
                // keeps it.
                if (Name.EndsWith("Enum", StringComparison.Ordinal))
                    return Name.Substring(0, Name.Length - "Enum".Length);
                return Name;
            }
        }

        /// <summary>Gets the name of the enumeration without the prefix or the suffix.</summary>
        public string NameWithoutPrefixOrEnumSuffix
        {
            get
            {
                // The prefix is removed before the suffix is checked. For example, with prefix
                // "Ab", "AbModeEnum" gives "Mode".
                string name = this.NameWithoutPrefix;
                if (name.EndsWith("Enum", StringComparison.Ordinal))
                    name = name.Substring(0, name.Length - "Enum".Length);
                return name;
            }
        }

        /// <summary>Gets the enum member collection.</summary>
        public NamedItemCollection<IviComEnumMember> Members
        {
            get { return members; }
            private set { members = value; }
        }

        /// <summary>Gets or sets the IVI-C style type that was used to generate this IVI-COM
        ///     type.</summary>
        public IviCEnum IviCEnum
        {
            get { return iviCEnum; }
            set { iviCEnum = value; }
        }
        #endregion


        #region Static Methods

        /// <summary>Gets a new full name based on a different type library prefix.</summary>
        /// <param name="enm">Enumeration object. Must not be <see langword="null"/>.</param>
        /// <param name="newPrefix">New prefix. Might be <see cref="F:String.Empty"/>.</param>
        /// <returns>Name with new prefix.</returns>
        /// <exception cref="ArgumentNullException">The value of <paramref name="enm"/> or
        ///     <paramref name="newPrefix"/> is <see langword="null"/>.</exception>
        public static string GetNameWithNewPrefix(IviComEnum enm, string newPrefix)
        {
            if (enm == null) throw new ArgumentNullException("enm");
            if (newPrefix == null) throw new ArgumentNullException("newPrefix");

            // Names without the old prefix come back unchanged rather than getting the new prefix.
            if (enm.Name.StartsWith(enm.TypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                return newPrefix + enm.NameWithoutPrefix;
            return enm.Name;
        }


        /// <summary>Determines whether the specified IVI-COM enumeration name is valid. The IVI specifications define legal type names.</summary>
        /// <param name="name">Name (may be <see langword="null"/>).</param>
        /// <returns>True if the enumeration name is valid, otherwise false.</returns>
        public static bool IsValidName(string name) {
            return IviComType.IsValidTypeName(name);
        }
        #endregion


        #region Methods

        /// <summary>
        /// A linear scan that returns the first member with this value, or null. Duplicate values
        /// are not detected here.
        /// </summary>
        private IviComEnumMember GetMemberWithValue(int val) {
            foreach (IviComEnumMember m in this.Members) {
                if (m.Value == val)
                    return m;
            }
            return null;
        }


        ///<summary>Gets a unique member value given n base value.</summary>
        ///<param name="baseVal">Base value.</param>
        ///<returns>Unique member value.</returns>
        public int GetUniqueMemberValue(int baseVal) {
            // Counts up from baseVal until it finds a value no member uses. For example, with
            // members 5 and 6 and a base of 5, the result is 7. It does not check for overflow
            // past int.MaxValue.
            int val = baseVal;
            while (this.GetMemberWithValue(val) != null)
                ++val;
            return val;
        }


        /// <summary>Returns an array containing the names of all the members of the
        ///     enumeration, in the same order as Members. Guaranteed not to be null.</summary>
        public String[] GetMemberNames() {
            return this.Members.Select(item => item.Name).ToArray();
        }


        /// <summary>Finds a member of this enumeration based on the name.</summary>
        /// <param name="name">Name of member. Must not be <see langword="null"/>.</param>
        /// <param name="ignoreCase">Name comparison type.</param>
        ///<param name="ignorePrefix">Ignore enumeration prefix.</param>
        /// <returns>Enumeration member or <see langword="null"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see
        ///     langword="null"/>.</exception>
        public IviComEnumMember FindMemberByName(string name, bool ignoreCase, bool ignorePrefix) {
            if (name == null) throw new ArgumentNullException("name");

            foreach (IviComEnumMember member in this.Members) {
                // Within each member, the full name is compared first and the enum-prefix-free
                // name only when ignorePrefix is set. Members are checked in order, so an earlier
                // member matched only by its shorter name wins over a later exact match.
                if (0 == String.Compare(name, member.Name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return member;

                if (ignorePrefix)
                {
                    if (0 == String.Compare(name, member.NameWithoutEnumPrefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                        return member;
                }
            }
            return null;
        }
        #endregion


        #region Overrides

        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            // parentTypeLib is not checked here and may be null.
            if (driver == null) throw new ArgumentNullException("driver");
        }

        public override object Clone()
        {
            IviComEnum clone = (IviComEnum) base.Clone();
            clone.Members = new NamedItemCollection<IviComEnumMember>(tuple => tuple.Name);
            foreach (IviComEnumMember member in this.Members) {
                IviComEnumMember enumMemberClone = (IviComEnumMember) member.Clone();
                // Each member clone points back to the new enum, so members of the clone never
                // refer to the original.
                enumMemberClone.ParentEnum = clone;
                clone.Members.Add(enumMemberClone);
            }
            return clone;
        }
        #endregion
    }
}

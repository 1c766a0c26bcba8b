namespace ZennoVex.Nimbus.IviC
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using EvneVex.Utility;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;

    /// <summary>
    /// Represents a value in an IVI-C enum.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} DisplayName = {DisplayName} Value = {Value}}")]
    public sealed class IviCEnumMember : IviCEntity
    {
        #region Private instance variables

        private string name;
        private string displayName;
        private int value;
        private IviCEnum parentEnum;
        private IviNetEnumMember iviNetEnumMember;
        private IviComEnumMember iviComEnumMember;
        private ModelSpecificCollection<EnumMemberInstrumentCommandInfo> instrumentCommandMap;
        private bool excluded;
        private bool isIviEnumMember;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IviCEnumMember"/> class.
        /// </summary>
        public IviCEnumMember()
        {
            this.name = string.Empty;
            this.displayName = string.Empty;
            // Members start as non-IVI members, so IviSpecification returns null until this flag
            // is set.
            this.IsIviEnumMember = false;
            // The map is created here so it is never null. Its setter is private, so only the
            // constructor and Clone can replace it.
            this.InstrumentCommandMap = new ModelSpecificCollection<EnumMemberInstrumentCommandInfo>();
        }

        #endregion

        #region Instance properties

        /// <summary>
        /// Gets this node's specific type.
        /// </summary>
        public override EntityType EntityType => EntityType.IviCEnumMember;

        /// <summary>
        /// Gets or sets the name of this <see cref="IviCEnumMember"/>.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value");
                }

                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the display name of this <see cref="IviCEnumMember"/>.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value");
                }

                this.displayName = value;
            }
        }

        /// <summary>
        /// Gets the name of this <see cref="IviCEnumMember"/>
        /// with the library prefix.
        /// </summary>
        public string PrefixedName
        {
            get
            {
                // ParentEnum and its library must be set, or this throws. The prefix is uppercased
                // with the invariant culture so the result does not depend on the machine's
                // locale.
                return this.ParentLibrary.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_" + this.Name;
            }
        }

        /// <summary>
        /// Gets or sets the value of this <see cref="IviCEnumMember"/>.
        /// </summary>
        public int Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent enum of this <see cref="IviCEnumMember"/>.
        /// </summary>
        public IviCEnum ParentEnum
        {
            get
            {
                return this.parentEnum;
            }

            set
            {
                this.parentEnum = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IviCLibrary"/> to which we belong.
        /// </summary>
        public IviCLibrary ParentLibrary => this.ParentEnum.ParentLibrary;

        /// <summary>
        /// Gets or sets the <see cref="IviNetEnumMember"/> that
        /// corresponds to this object.  May be <c>null</c>.
        /// </summary>
        public IviNetEnumMember IviNetEnumMember
        {
            get
            {
                return this.iviNetEnumMember;
            }

            set
            {
                this.iviNetEnumMember = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IviComEnumMember"/> that
        /// corresponds to this object.  May be <c>null</c>.
        /// </summary>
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

        /// <summary>
        /// Gets the instrument-specific command mapping for
        /// this enum member.
        /// </summary>
        public ModelSpecificCollection<EnumMemberInstrumentCommandInfo> InstrumentCommandMap
        {
            get
            {
                return this.instrumentCommandMap;
            }

            private set
            {
                this.instrumentCommandMap = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this enum member
        /// is excluded from the product interface.
        /// </summary>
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

        /// <summary>
        /// Gets the specification from which this enum member was created.
        /// </summary>
        public SpecificationInfo IviSpecification
        {
            get
            {
                // Members not marked as IVI members report no specification, even when their
                // parent enum has one. IsInherent and IsClassCompliant therefore both return false
                // for them.
                if (!this.IsIviEnumMember)
                {
                    return null;
                }

                if (this.ParentEnum == null)
                {
                    return null;
                }

                return this.ParentEnum.IviSpecification;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not
        /// this member came from an IVI.
        /// </summary>
        public bool IsIviEnumMember
        {
            get
            {
                return this.isIviEnumMember;
            }

            set
            {
                this.isIviEnumMember = value;
            }
        }

        /// <summary>
        /// Gets whether or not this member came from an IVI inherent specification.
        /// </summary>
        public bool IsInherent => this.IviSpecification != null
            && this.IviSpecification.Name == SpecificationInfo.IviCInherentSpecificationName;

        /// <summary>
        /// Gets whether or not this member came from an IVI class interface.
        /// </summary>
        public bool IsClassCompliant => this.IviSpecification != null
            && this.IviSpecification.Name != SpecificationInfo.IviCInherentSpecificationName;

        #endregion

        #region Static methods

        /// <summary>
        /// Returns the member name for an IVI-C enum member,
        /// replacing a prefix with the name of the new parent enum.
        /// </summary>
        /// <param name="memberName">The name of the current member.</param>
        /// <param name="oldParentEnum">The current parent enum.</param>
        /// <param name="newParentEnum">The new parent enum.</param>
        /// <returns>The name with the new prefix.</returns>
        public static string GetNameWithNewPrefix(
            string memberName,
            IviCEnum oldParentEnum,
            IviCEnum newParentEnum)
        {
            // Both enums must be non-null here, since their names are read before the string
            // overload checks for null.
            return GetNameWithNewPrefix(memberName, oldParentEnum.Name, newParentEnum.Name);
        }

        /// <summary>
        /// Returns the member name for an IVI-C enum member,
        /// replacing a prefix with the name of the new parent enum.
        /// </summary>
        /// <param name="memberName">The name of the current member.</param>
        /// <param name="oldParentEnumName">The name of the current parent enum.</param>
        /// <param name="newParentEnumName">The name of the new parent enum.</param>
        /// <returns>The name with the new prefix.</returns>
        public static string GetNameWithNewPrefix(
            string memberName,
            string oldParentEnumName,
            string newParentEnumName)
        {
            if (memberName == null)
            {
                throw new ArgumentNullException(@"memberName");
            }

            if (oldParentEnumName == null)
            {
                throw new ArgumentNullException(@"oldParentEnumName");
            }

            if (newParentEnumName == null)
            {
                throw new ArgumentNullException(@"newParentEnumName");
            }

            // The old enum name is converted to the uppercase form so it can match the member
            // name's prefix, and the comparison ignores case. The trailing underscore is required,
            // so a member whose name only begins with the enum's letters (no separator) is
            // returned unchanged.
            string oldPrefix = StringUtility.PascalCaseToUppercase(oldParentEnumName);
            if (memberName.StartsWith(oldPrefix + "_", StringComparison.OrdinalIgnoreCase))
            {
                // Only the prefix's length is cut, so the underscore and the rest of the name are
                // kept after the new prefix. Example: old prefix "TRIGGER_SOURCE" on
                // "TRIGGER_SOURCE_EXTERNAL" with new enum "ArmSource" gives "ARM_SOURCE_EXTERNAL".
                return StringUtility.PascalCaseToUppercase(newParentEnumName) + memberName.Substring(oldPrefix.Length);
            }

            // No matching prefix means the name is returned as given, not re-prefixed with the new
            // enum name.
            return memberName;
        }

        /// <summary>
        /// Returns the IVI-C enum member name for the given IVI-COM enum member.
        /// </summary>
        /// <param name="iviComMember">An IVI-COM enum member.</param>
        /// <returns>The member name for the IVI-C enum member.</returns>
        public static string GetSynchronizedName(IviComEnumMember iviComMember)
        {
            if (iviComMember == null)
            {
                throw new ArgumentNullException(@"iviComMember");
            }

            // The IVI-COM prefix is dropped and the rest is converted to uppercase, so the result
            // carries no enum-name prefix of its own.
            return StringUtility.PascalCaseToUppercase(iviComMember.NameWithoutPrefix);
        }

        /// <summary>
        /// Returns the IVI-C enum member name for the given IVI-NET enum member.
        /// </summary>
        /// <param name="iviNetMember">An IVI-NET enum member.</param>
        /// <returns>The member name for the IVI-C enum member.</returns>
        public static string GetSynchronizedName(IviNetEnumMember iviNetMember)
        {
            if (iviNetMember == null)
            {
                throw new ArgumentNullException(@"iviNetMember");
            }

            // The IVI-NET enum name is joined to the member name before conversion, so the result
            // is prefixed with the enum name. Example: enum "TriggerSource" and member "External"
            // combine to "TriggerSourceExternal" before conversion. ParentEnum must be set or this
            // throws.
            return StringUtility.PascalCaseToUppercase(iviNetMember.ParentEnum.Name + iviNetMember.Name);
        }

        /// <summary>
        /// Returns the IVI-C enum member display name for the given enum member.
        /// </summary>
        /// <param name="member">The IVI-C member object.</param>
        /// <param name="parentIviCEnumName">
        /// The name of the enum to which the member belongs.
        /// </param>
        /// <returns>A display name.</returns>
        public static string GetSynchronizedDisplayName(IviCEnumMember member, string parentIviCEnumName)
        {
            if (member == null)
            {
                throw new ArgumentNullException(@"member");
            }

            if (parentIviCEnumName == null)
            {
                throw new ArgumentNullException(@"parentIviCEnumName");
            }

            // The uppercase member name is turned back into Pascal case, so that it can be
            // compared with the Pascal-case enum name passed in.
            string displayName = StringUtility.UppercaseToPascalCase(member.Name);
            // The prefix is stripped only when something remains after it, so a member named
            // exactly like its enum keeps its whole name instead of becoming empty. The comparison
            // is case-sensitive.
            if (displayName.Length > parentIviCEnumName.Length
                && displayName.StartsWith(parentIviCEnumName, StringComparison.Ordinal))
            {
                displayName = displayName.Substring(parentIviCEnumName.Length);
            }

            // Trimming happens before the sentence conversion, so stray spaces do not reach the
            // result.
            displayName = StringUtility.PascalCaseToSentence(displayName.Trim());

            return displayName;
        }

        /// <summary>
        /// Returns the enum member name.
        /// </summary>
        /// <param name="parentEnum">The parent enum to which this member belongs.</param>
        /// <param name="displayName">The display name for the member.</param>
        /// <returns>An name suitable for new member.</returns>
        public static string GetNameFromDisplayName(IviCEnum parentEnum, string displayName)
        {
            if (parentEnum == null)
            {
                throw new ArgumentNullException(@"parentEnum");
            }

            if (displayName == null)
            {
                throw new ArgumentNullException(@"displayName");
            }

            // This mirrors the pattern that GetNameWithNewPrefix removes: the enum name in
            // uppercase, an underscore, then the display name in uppercase. An empty display name
            // leaves a trailing underscore.
            return StringUtility.PascalCaseToUppercase(parentEnum.Name) + "_" + StringUtility.PascalCaseToUppercase(displayName);
        }

        /// <summary>
        /// Returns whether the given name is a valid member name.
        /// Member names consist entirely of uppercase letters,
        /// underscores, and digits 0-9.
        /// </summary>
        /// <param name="name">A member name.</param>
        /// <returns>
        /// <c>true</c> if the given <paramref name="name"/> is valid;
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(@"name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < name.Length; ++i)
            {
                char ch = name[i];

                // char.IsLetterOrDigit also accepts non-ASCII letters and digits, so the check is
                // wider than A-Z and 0-9.
                if (!(char.IsLetterOrDigit(ch) || ch == '_'))
                {
                    return false;
                }

                // Any letter must be uppercase. Characters that are letters but have no case, such
                // as many non-Latin letters, fail this test.
                if (char.IsLetter(ch) && !(char.IsUpper(ch)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns whether the given name is a valid display name.
        /// Display names may contain hyphens, spaces, slashes,
        /// letters, and digits.
        /// </summary>
        /// <param name="name">A display name.</param>
        /// <returns>
        /// <c>true</c> if the given <paramref name="name"/> is valid;
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool IsValidDisplayName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(@"name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < name.Length; ++i)
            {
                char ch = name[i];
                // char.IsLetterOrDigit accepts Unicode letters and digits here too. Apart from
                // those, only slash, space and hyphen are allowed, and underscore is rejected.
                if (!char.IsLetterOrDigit(ch) && ch != '/' && ch != ' ' && ch != '-')
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Validates the enum member to make sure that it looks
        /// reasonable.
        /// </summary>
        /// <param name="driver">The driver from which this member came.</param>
        /// <param name="parentEnum">The parent enum around which validation is based.</param>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCEnum parentEnum)
        {
            // The [Conditional("DEBUG")] attribute means calls to this method are removed from
            // release builds, so these argument checks run only in debug builds.
            if (driver == null)
            {
                throw new ArgumentNullException(@"driver");
            }

            if (parentEnum == null)
            {
                throw new ArgumentNullException(@"parentEnum");
            }
        }

        /// <summary>
        /// Returns a copy of this <see cref="IviCEnumMember"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="IviCEnumMember"/>.</returns>
        public override object Clone()
        {
            var clone = (IviCEnumMember)base.Clone();
            // The command map is cloned separately, so the copy does not share its collection with
            // the original. This assumes the base Clone keeps the reference to the same
            // collection.
            clone.InstrumentCommandMap = (ModelSpecificCollection<EnumMemberInstrumentCommandInfo>)this.InstrumentCommandMap.Clone();
            return clone;
        }
        #endregion
    }
}

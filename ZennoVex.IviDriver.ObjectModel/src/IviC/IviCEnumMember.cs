using System;
using System.Globalization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
  /// <summary>
  /// IVI-C enum member
  /// </summary>
  [DebuggerDisplay("\\{Name = {Name} DisplayName = {DisplayName} Value = {Value}}")]
  public sealed class IviCEnumMember : IviCEntity
  {
    // private data members
    private string _name;
    private string _displayName;
    private int _value;
    private IviCEnum _parentIviCEnum;
    private IviComEnumMember _iviComMember;
    private bool _excluded;

    /// <summary>
    /// Constructor
    /// </summary>
    public IviCEnumMember()
    {
      _name = String.Empty;
      _displayName = String.Empty;
    }

    /// <summary>
    /// The entity type
    /// </summary>
    public override EntityType EntityType
    {
      get { return EntityType.IviCEnumMember; }
    }

    /// <summary>
    /// The name
    /// </summary>
    public string Name
    {
      get { return _name; }

      set
      {
        if (value == null)
          throw new ArgumentNullException(Strings.STR_NAME);

        _name = value;
      }
    }

    /// <summary>
    /// The display name
    /// </summary>
    public string DisplayName
    {
      get { return _displayName; }

      set
      {
        if (value == null)
          throw new ArgumentNullException(Strings.STR_NAME);

        _displayName = value;
      }
    }

    /// <summary>
    /// The prefixed name
    /// </summary>
    public string PrefixedName
    {
      get
      {
        // Built on every read from the current library prefix, upper-cased with the invariant
        // culture, so a prefix of "ag34" gives "AG34_" + Name. ParentEnum and its library must be
        // set before this is read, or it throws.
        return ParentLibrary.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_" + Name;
      }
    }

    /// <summary>
    /// The value
    /// </summary>
    public int Value
    {
      get { return _value; }
      set { _value = value; }
    }

    /// <summary>
    /// The parent IVI-C enum type
    /// </summary>
    public IviCEnum ParentEnum
    {
      get { return _parentIviCEnum; }
      set { _parentIviCEnum = value; }
    }

    /// <summary>
    /// The parent IVI-C library
    /// </summary>
    public IviCLibrary ParentLibrary
    {
      // There is no null check here, unlike IviSpecification, so reading this on a member with no
      // parent enum throws NullReferenceException.
      get { return ParentEnum.ParentLibrary; }
    }

    /// <summary>
    /// The corresponding IVI-COM type library enumeration
    /// member, or null if this member is not from either a
    /// standard or class-specific IVI specification
    /// </summary>
    public IviComEnumMember IviComEnumMember
    {
      get { return _iviComMember; }
      set { _iviComMember = value; }
    }

    /// <summary>
    /// This member is excluded from the final driver
    /// </summary>
    public bool Excluded
    {
      get { return _excluded; }
      set { _excluded = value; }
    }

    /// <summary>
    /// The IVI specification this member belongs to, or
    /// null if this is not a standard or class-specific
    /// IVI member
    /// </summary>
    public IviSpecificationInfo IviSpecification
    {
      get 
      {
        // A member not yet attached to an enum counts as non-IVI rather than throwing.
        if (ParentEnum == null) 
          return null; 

        return ParentEnum.IviSpecification;
      }
    }

    /// <summary>
    /// Returns true if this member belongs to a standard
    /// or class-compliant IVI specification
    /// </summary>
    public bool IsIviEnumMember
    {
      get { return (IviSpecification != null); }
    }

    /// <summary>
    /// Returns true if this member belongs to the inherent
    /// IVI specification
    /// </summary>
    public bool IsInherent
    {
      get
      {
        // The check is an exact, case-sensitive ordinal match on "inherent". Any other non-null
        // specification counts as class-compliant, so IsInherent and IsClassCompliant never both
        // hold.
        return IviSpecification != null &&
               IviSpecification.Name == "inherent";
      }
    }

    /// <summary>
    /// Returns true if this member belongs to a class-
    /// compliant IVI specification
    /// </summary>
    public bool IsClassCompliant
    {
      get
      {
        return IviSpecification != null &&
          IviSpecification.Name != "inherent";
      }
    }

    /// <summary>
    /// Used to convert the prefix of the name of an IVI-COM enum member
    /// name to a new parent IVI-C enum type
    /// </summary>
    /// <remarks>
    /// This is used when an IVI-COM enum member has to be re-assigned
    /// a new parent.  The issue being addressed here is that the original
    /// parent and the new parent might have different names, and hence
    /// have different prefixes.  This function is used to convert the
    /// IVI-COM name of the enum member to match the new parent.
    /// </remarks>
    /// <param name="memberName">
    /// The name of an IVI-COM enum member
    /// </param>
    /// <param name="oldParentEnum">
    /// The old parent IVI-C type for the enum member
    /// </param>
    /// <param name="newParentEnum">
    /// The new parent IVI-C type for the enum member
    /// </param>
    /// <returns>
    /// The enum member name with the proper prefix added
    /// </returns>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public static string GetNameWithNewPrefix(string memberName, IviCEnum oldParentEnum, IviCEnum newParentEnum)
    {
      if (memberName == null)
        throw new ArgumentNullException("memberName");

      if (oldParentEnum == null)
        throw new ArgumentNullException("oldParentEnum");

      if (newParentEnum == null)
        throw new ArgumentNullException("newParentEnum");

      // The old prefix is the parent enum name in upper case, and the match is case-insensitive
      // and requires a trailing underscore. The name is returned unchanged when the prefix is
      // absent.
      string prefix = TextUtility.PascalCaseToUppercase(oldParentEnum.Name);
      if (memberName.StartsWith(prefix + '_', StringComparison.OrdinalIgnoreCase))
      {
        // Only the prefix length is cut, so the underscore and the rest are kept. If "OLD_X" moves
        // to enum "New", the result is "NEW" + "_X".
        return TextUtility.PascalCaseToUppercase(newParentEnum.Name) +
          memberName.Substring(prefix.Length);
      }

      return memberName;
    }

    /// <summary>
    /// Returns the name for an IVI-C enumeration member based
    /// on an IVI-COM type library enumeration member
    /// </summary>
    /// <param name="iviComMember">
    /// An IVI-COM type library enumeration member
    /// </param>
    public static string GetSynchronizedName(IviComEnumMember iviComMember)
    {
      if (iviComMember == null)
        throw new ArgumentNullException("iviComMember");

      // Only NameWithoutPrefix is used, so the IVI-C name never carries the COM enum's prefix.
      return TextUtility.PascalCaseToUppercase(iviComMember.NameWithoutPrefix);
    }

    /// <summary>
    /// Returns the display name for an IVI-C enumeration member based
    /// on the enumeration member's name and the name of its parent IVI-C
    /// enumeration
    /// </summary>
    /// <param name="member">
    /// An IVI-C enumeration member
    /// </param>
    public static string GetSynchronizedDisplayName(IviCEnumMember member, string parentIviCEnumName)
    {
      if (member == null)
        throw new ArgumentNullException("member");

      if (parentIviCEnumName == null)
        throw new ArgumentNullException("parentIviCEnumName");

      // convert name from uppercase to pascal casing
      string displayName = TextUtility.UppercaseToPascalCase(member.Name);

      // if the name of the enumeration member begins with the name
      // of the IVI-C enumeration, then it is considered redundant and
      // should be removed
      if (displayName.Length > parentIviCEnumName.Length &&
          displayName.StartsWith(parentIviCEnumName, StringComparison.Ordinal))
      {
        displayName = displayName.Substring(parentIviCEnumName.Length);
      }

      // convert to sentence format
      displayName = TextUtility.PascalCaseToSentence(displayName.Trim());

      return displayName;
    }

    /// <summary>
    /// Used to convert an enumeration member display name to the Name
    /// equivalent.  This is used when importing specifications, where the
    /// enumeration member's Name is unknown.
    /// </summary>
    /// <param name="parentEnum">
    /// The parent enumeration of this enumeration member
    /// </param>
    /// <param name="displayName">
    /// The proposed display name for the enumeration member
    /// </param>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public static string GetNameFromDisplayName(IviCEnum parentEnum, string displayName)
    {
      if (parentEnum == null)
        throw new ArgumentNullException("parentEnum");

      if (displayName == null)
        throw new ArgumentNullException("displayName");

      // This is the inverse direction of GetSynchronizedDisplayName. The parent enum name is
      // always prepended with a single underscore, so the result is "ENUM_DISPLAY".
      return String.Concat(
        TextUtility.PascalCaseToUppercase(parentEnum.Name),
        '_',
        TextUtility.PascalCaseToUppercase(displayName));
    }

    /// <summary>
    /// Determines whether a name to be used for an IVI-C enumeration
    /// member is valid
    /// </summary>
    public static bool IsValidName(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      if (name.Length == 0)
        return false;

      // Digits are accepted in any position, including the first, and so is a name made only of
      // underscores.
      for (int i = 0; i < name.Length; ++i)
      {
        char c = name[i];

        // only letters, digits, and underscores allowed
        if (!Char.IsLetterOrDigit(c) && c != '_')
          return false;

        // if the character is a letter, it must be uppercase
        if (Char.IsLetter(c) && !Char.IsUpper(c))
          return false;
      }

      // if all characters are valid and we have rejected invalid conditions,
      // the name must be valid
      return true;
    }

    /// <summary>
    /// Determines whether a display name to be used for an IVI-C enumeration
    /// member is valid
    /// </summary>
    public static bool IsValidDisplayName(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      if (name.Length == 0)
        return false;

      for (int i = 0; i < name.Length; ++i)
      {
        char c = name[i];

        // only letters, digits, forward slash, space, and dash allowed
        if (!Char.IsLetterOrDigit(c) && c != '/' && c != ' ' && c != '-')
          return false;
      }

      // if all characters are valid and we have rejected invalid conditions,
      // the name must be valid
      return true;
    }

    /// <summary>
    /// Used to validate the IVI-C enum member
    /// </summary>
    /// <remarks>
    /// The function generates a debugging assertion if a problem is detected.
    /// </remarks>
    /// <param name="driver">
    /// The driver the enum member belongs to, used to access global named values
    /// </param>
    /// <param name="parentEnum">
    /// The parent IVI-C enum
    /// </param>
    [Conditional("DEBUG")]
    public void Validate(DriverBase driver, IviCEnum parentEnum)
    {
      // The method carries Conditional("DEBUG"), so calls to it, argument checks included, are
      // removed from release builds.
      if (driver == null)
        throw new ArgumentNullException("driver");

      if (parentEnum == null)
        throw new ArgumentNullException("parentEnum");

      IviComEnumMember iviComMember = IviComEnumMember;
    }
  }
}

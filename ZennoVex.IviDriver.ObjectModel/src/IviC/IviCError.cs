using System;
using System.Globalization;
using System.Diagnostics;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.Utility;


namespace ZennoVex.IviDriver.ObjectModel.IviC
{
  /// <summary>
  /// IVI-C error
  /// </summary>
  public sealed class IviCError : IviCEntity
  {
    // private data members
    private string _name;
    private string _errorMessage;
    private int _errorCodeOffset;
    private bool _isCrossClassError;
    private IviCLibrary _parentLibrary;
    private IviComEnumMember _iviComMember;
    private bool _excluded;
    private IviSpecificationInfo _iviSpecification;

    /// <summary>
    /// Constructor
    /// </summary>
    public IviCError()
    {
      _name = String.Empty;
      _errorMessage = String.Empty;
    }

    /// <summary>
    /// The entity type
    /// </summary>
    public override EntityType EntityType
    {
      get { return EntityType.IviCError; }
    }

    /// <summary>
    /// The name of the error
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
    /// The name of the error with the prefix
    /// </summary>
    public string PrefixedName
    {
      get
      {
        // This uses the same "PREFIX_Name" form as enum members, upper-casing the prefix with the
        // invariant culture. ParentLibrary must be set first.
        return ParentLibrary.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_" + Name;
      }
    }

    /// <summary>
    /// The error's offset from the error code base
    /// </summary>
    public int ErrorCodeOffset
    {
      get { return _errorCodeOffset; }
      set { _errorCodeOffset = value; }
    }

    /// <summary>
    /// Whether the error is a cross-class error
    /// </summary>
    public bool IsCrossClassError
    {
      get { return _isCrossClassError; }
      set { _isCrossClassError = value; }
    }

    /// <summary>
    /// The IVI-C status code for this error
    /// </summary>
    public long ErrorCode
    {
      // This is returned as long because the bases exceed int.MaxValue. Adding an int offset
      // cannot overflow a long.
      get { return ErrorCodeBase + ErrorCodeOffset; }
    }

    /// <summary>
    /// The base part of the error code for this error
    /// </summary>
    public long ErrorCodeBase
    {
      get 
      {
        // Order matters here: the inherent and cross-class bases win over the specification's own
        // base, even when IsCrossClassError is also set on an inherent error.
        if (IsInherent)
          return 0xBFFA0000L;

        if (IsCrossClassError)
          return 0xBFFA1000L;

        // This branch is reached only for a class-compliant specification that is not inherent.
        // Driver-specific errors fall through to the library base, which needs ParentLibrary to be
        // non-null.
        if (IsIviError)
          return IviSpecification.IviC.ErrorCodeBase;

        return ParentLibrary.ErrorCodeBase;
      }
    }

    /// <summary>
    /// The IVI-C library that owns this error
    /// </summary>
    public IviCLibrary ParentLibrary
    {
      get { return _parentLibrary; }
      set { _parentLibrary = value; }
    }

    /// <summary>
    /// The error message that should be returned
    /// for this status code
    /// </summary>
    public string ErrorMessage
    {
      get { return _errorMessage; }
      set
      {
        if (value == null)
          throw new ArgumentNullException(Strings.STR_NAME);

        _errorMessage = value;
      }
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
    /// This error is excluded from the final driver
    /// </summary>
    public bool Excluded
    {
      get { return _excluded; }
      set { _excluded = value; }
    }

    /// <summary>
    /// The IVI specification this error belongs to, or
    /// null if this is not a standard or class-specific
    /// IVI error
    /// </summary>
    public IviSpecificationInfo IviSpecification
    {
      get { return _iviSpecification; }
      set { _iviSpecification = value; }
    }

    /// <summary>
    /// Returns true if this error belongs to a standard
    /// or class-compliant IVI specification
    /// </summary>
    public bool IsIviError
    {
      get { return (IviSpecification != null); }
    }

    /// <summary>
    /// Returns true if this error belongs to the inherent
    /// IVI specification
    /// </summary>
    public bool IsInherent
    {
      get
      {
        return IviSpecification != null &&
               IviSpecification.Name == "inherent";
      }
    }

    /// <summary>
    /// Returns true if this error belongs to a class-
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
    /// Returns the name for an IVI-C error based on an IVI-COM
    /// type library enumeration member
    /// </summary>
    /// <param name="iviComMember">An IVI-COM type library enumeration member</param>
    public static string GetSynchronizedName(IviComEnumMember iviComMember)
    {
      if (iviComMember == null)
        throw new ArgumentNullException("iviComMember");

      // Every occurrence of "_" plus the upper-cased type-name prefix is replaced by a double
      // underscore, not just the first one. The name is returned unchanged if the prefix is
      // absent.
      return iviComMember.Name.Replace(
        '_' + iviComMember.ParentEnum.ParentTypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture),
        "__");
    }

    /// <summary>
    /// Determines whether a name to be used for an IVI-C error is valid
    /// </summary>
    public static bool IsValidName(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      if (name.Length == 0)
        return false;

      for (int i = 0; i < name.Length; ++i)
      {
        char c = name[i];

        // only letters, digits, and underscores allowed
        if (!Char.IsLetterOrDigit(c) && c != '_')
          return false;

        // letters must be uppercase
        if (Char.IsLetter(c) && !Char.IsUpper(c))
          return false;
      }

      // if all characters are valid and we have rejected invalid conditions,
      // the name must be valid
      return true;
    }

    /// <summary>
    /// Used to validate the error
    /// </summary>
    /// <param name="driver">
    /// The driver the error belongs to
    /// </param>
    /// <param name="parentLibrary">
    /// The parent IVI-C library
    /// </param>
    [Conditional("DEBUG")]
    public void Validate(DriverBase driver, IviCLibrary parentLibrary)
    {
    }
  }
}

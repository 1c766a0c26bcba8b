using System;
using EvneVex.Utility;
using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class TypeNameAttributeView : CustomAttributeBase
{
    private readonly Lazy<string> simpleName;

    #region Constructors

    internal TypeNameAttributeView(ICustomAttribute attribute) : base(attribute)
    {
        // Parsed once on first use and then cached.
        simpleName = new Lazy<string>(ParseSimpleName);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The second constructor argument.
    /// </summary>
    internal string Alias
    {
        get {
            return GetValue<string>(1);
        }
    }

    /// <summary>
    /// The last ':'-separated part of the first constructor argument.
    /// </summary>
    internal string SimpleName
    {
        get {
            return simpleName.Value;
        }
    }

    /// <summary>
    /// A named argument, false when not given.
    /// </summary>
    internal bool Flag 
    {
        get {
            return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓜᓎᒺᓞᓊᓕᓒᓏᓒᓎᓍᒷᓊᓖᓎᓜ"));
        }
    }

    #endregion

    /// <summary>
    /// Whitespace is removed before splitting on ':'. For example, "a : b" gives "b", and a value
    /// with no colon is returned whole. An empty value gives an empty result, because Split always
    /// returns at least one part.
    /// </summary>
    private string ParseSimpleName()
    {
        var parts = StringUtility.RemoveWhiteSpace(GetValue<string>(0)).Split(':');

        if(parts.Length > 1) {
            return parts[parts.Length - 1];
        }

        return parts[0];
    }
}

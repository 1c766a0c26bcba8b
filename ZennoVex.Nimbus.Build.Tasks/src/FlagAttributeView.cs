using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class FlagAttributeView : CustomAttributeBase
{
    #region Constructors

    internal FlagAttributeView(ICustomAttribute attribute) : base(attribute) { }

    #endregion

    #region Properties

    /// <summary>
    /// A named argument, false when not given.
    /// </summary>
    internal bool Flag 
    {
        get {
            // Defaults to false when the named argument is absent.
            return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓞᓙᓙᓛᓎᓜᓜᒪᓕᓕ"));
        }
    }

    #endregion
}

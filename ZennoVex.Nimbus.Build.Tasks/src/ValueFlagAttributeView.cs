using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class ValueFlagAttributeView : CustomAttributeBase
{
    #region Constructors

    internal ValueFlagAttributeView(ICustomAttribute attribute) : base(attribute) { }

    #endregion

    #region Properties

    /// <summary>
    /// The first constructor argument.
    /// </summary>
    internal string Label
    {
        get {
            return GetValue<string>(0);
        }
    }

    /// <summary>
    /// A named argument, false when not given.
    /// </summary>
    internal bool Flag 
    {
        get {
            // The same named argument is read by TypeNameAttributeView.Flag.
            return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓜᓎᒺᓞᓊᓕᓒᓏᓒᓎᓍᒷᓊᓖᓎᓜ"));
        }
    }

    #endregion
}

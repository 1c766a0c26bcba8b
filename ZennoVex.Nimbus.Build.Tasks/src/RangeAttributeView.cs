/*
 * Reads a numeric range attribute: minimum and maximum as doubles at positional indexes 0 and 1,
 * the models list as a string array at index 2, and two named booleans that default to false.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

internal sealed class RangeAttributeView : ModelsAttributeBase
{
    #region Constructors

    internal RangeAttributeView(ICustomAttribute attribute)
        : base(attribute) { }

    #endregion

    #region Properties

    /// <summary>
    /// The models come from index 2 here, not index 1 as in the other models views, because the two
    /// range bounds come first.
    /// </summary>
    internal override IList<string> Models
    {
        get {
            return GetValue<string[]>(2).ToList();
        }
    }

    internal double MinValue
    {
        get {
            return GetValue<double>(0);
        }
    }

    internal double MaxValue
    {
        get {
            return GetValue<double>(1);
        }
    }

    /// <summary>
    /// Inclusive and Exclusive are read independently, so both may be true or both false; nothing
    /// here reconciles them.
    /// </summary>
    internal bool Inclusive
    {
        get {
            return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒶᓒᓗᒲᓗᓌᓕᓞᓜᓒᓟᓎ"));
        }
    }

    internal bool Exclusive
    {
        get {
            return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒶᓊᓡᒲᓗᓌᓕᓞᓜᓒᓟᓎ"));
        }
    }

    #endregion
}

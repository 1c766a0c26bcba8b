/*
 * Reads one attribute's arguments: a string array at positional index 1 as the models list, a
 * PropertyAccessorInfo at positional index 0, and an optional named string that is null when
 * absent.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

internal sealed class GenericAttributeView : ModelsAttributeBase
{
    #region Constructors

    internal GenericAttributeView(ICustomAttribute attribute)
        : base(attribute) { }

    #endregion

    #region Properties

    internal override IList<string> Models
    {
        get {
            // Each read copies the array into a fresh list, so editing the returned list never
            // changes the attribute or later reads.
            return GetValue<string[]>(1).ToList();
        }
    }

    /// <summary>
    /// The first constructor argument.
    /// </summary>
    public PropertyAccessorInfo TypeName
    {
        get {
            return GetValue<PropertyAccessorInfo>(0);
        }
    }

    /// <summary>
    /// A named argument, null when not given.
    /// </summary>
    public string GetDescription
    {
        get
        {
            return GetValue<string>(null, ShiftedTextInterner.ShiftCharsAndIntern("ᒭᓎᓏᓊᓞᓕᓝ"));
        }
    }

    #endregion
}

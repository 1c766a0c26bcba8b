using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class ListAttributeView : CustomAttributeBase {
    #region Constructors

    internal ListAttributeView(ICustomAttribute attribute) : base(attribute) {}

    #endregion

    #region Properties

    /// <summary>
    /// The first constructor argument.
    /// </summary>
    internal IList<string> Values {
        get {
            var values = GetValue<string[]>(0);

            // Returns a new list on each read, so changes to it never reach the attribute.
            return values.ToList();
        }
    }

    #endregion
}

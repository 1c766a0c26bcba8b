using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class NameValueAttributeView : CustomAttributeBase {
    #region Constructors

	internal NameValueAttributeView(ICustomAttribute attribute) : base(attribute) {}

    #endregion

    #region Properties

	#region Name

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal string Name {
		get {
			// Read by position; Value is the second constructor argument.
			return GetValue<string>(0);
		}
	}

    #endregion

    #region Value

    /// <summary>
    /// The second constructor argument.
    /// </summary>
    internal string Value {
        get {
            return GetValue<string>(1);
        }
    }

    #endregion

    #endregion
}

using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class PairAttributeView : CustomAttributeBase {
    #region Constructors

	internal PairAttributeView(ICustomAttribute attribute) : base(attribute) {}

    #endregion

    #region Properties

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal string First {
		get {
			// Read by position; Second is the second constructor argument.
			return GetValue<string>(0);
		}
	}

	/// <summary>
	/// The second constructor argument.
	/// </summary>
	internal string Second {
		get {
			return GetValue<string>(1);
		}
	}

    #endregion
}

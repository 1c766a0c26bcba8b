using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class IndexedAttributeView : CustomAttributeBase {
	#region Constructors

	internal IndexedAttributeView(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal string Title {
		get {
			// Read by position; Width and Height are the second and third constructor arguments.
			return GetValue<string>(0);
		}
	}

	/// <summary>
	/// The second constructor argument.
	/// </summary>
	internal int Width {
		get {
			return GetValue<int>(1);
		}
	}

	/// <summary>
	/// The third constructor argument.
	/// </summary>
	internal int Height {
		get {
			return GetValue<int>(2);
		}
	}

	#endregion
}

using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class TypedAttributeView : CustomAttributeBase {
	#region Constructors

	internal TypedAttributeView(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	#region ModelName

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal string ModelName {
		get {
			// Values are read by position, so reordering the attribute's constructor parameters
			// changes what each property returns.
			return GetValue<string>(0);
		}
	}

	#endregion

	#region Data

	/// <summary>
	/// The second constructor argument.
	/// </summary>
	internal object Data {
		get {
			return GetValue<object>(1);
		}
	}

	#endregion

	#region Kind

	/// <summary>
	/// The third constructor argument.
	/// </summary>
	internal ArgumentKind Kind {
		get {
			return GetValue<ArgumentKind>(2);
		}
	}

	#endregion

	#region Description

	/// <summary>
	/// The fourth constructor argument.
	/// </summary>
	internal string Description {
		get {
			return GetValue<string>(3);
		}
	}

	#endregion

	#region Group

	/// <summary>
	/// Always empty.
	/// </summary>
	internal string Group {
		// Not read from the attribute; always returns an empty string.
		get {
			return string.Empty;
		}
	}

	#endregion

	#region Index

	/// <summary>
	/// Always zero.
	/// </summary>
	internal int Index {
		// Not read from the attribute; always returns zero.
		get {
			return 0;
		}
	}

	#endregion

	#endregion
}

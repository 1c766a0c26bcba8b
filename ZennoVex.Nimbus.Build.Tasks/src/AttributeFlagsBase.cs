using Microsoft.Cci;

/// <summary>
/// Base wrapper class around an <see cref="ICustomAttribute"/> with a common set of named flags.
/// </summary>
internal abstract class AttributeFlagsBase : CustomAttributeBase {
	#region Constructors

	/// <summary>
	/// Derived views share these four named flags; each getter returns its stated default when the
	/// named argument is absent.
	/// </summary>
	internal AttributeFlagsBase(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	/// <summary>
	/// A named argument, true when not given.
	/// </summary>
	internal bool IsAllowed {
		get {
			return GetValue<bool>(true, ShiftedTextInterner.ShiftCharsAndIntern("ᒵᓘᓌᓔ"));
		}
	}

	/// <summary>
	/// A named argument, zero when not given.
	/// </summary>
	internal uint Timeout {
		// Defaults to zero when the named argument is absent.
		get {
			return GetValue<uint>(0u, ShiftedTextInterner.ShiftCharsAndIntern("ᒵᓘᓌᓔᒽᓒᓖᓎᓘᓞᓝᒶᓒᓕᓕᓒᓜᓎᓌᓘᓗᓍᓜ"));
		}
	}

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	internal bool Inherited {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓞᓙᓙᓛᓎᓜᓜᒸᓋᓓᓎᓌᓝᒭᓒᓜᓙᓘᓜᓎᓍᒬᓑᓎᓌᓔ"));
		}
	}

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	internal bool Debuggable {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓞᓙᓙᓛᓎᓜᓜᒹᓘᓕᓕᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒮᓛᓛᓘᓛᓜ"));
		}
	}

	#endregion
}

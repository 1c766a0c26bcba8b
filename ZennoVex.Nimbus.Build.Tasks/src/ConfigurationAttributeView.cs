using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class ConfigurationAttributeView : CustomAttributeBase {
	#region Constructors

	internal ConfigurationAttributeView(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	#region Name

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal string Name {
		// Read by position from the first constructor argument.
		get {
			return GetValue<string>(0);
		}
	}

	#endregion

	#region Comment

	/// <summary>
	/// A named argument, null when not given.
	/// </summary>
	public string Comment {
		get {
			// A null default lets callers tell an absent argument from an empty string.
			return GetValue<string>(null, ShiftedTextInterner.ShiftCharsAndIntern("ᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝ"));
		}
	}

	#endregion

	#region Options

	/// <summary>
	/// A named argument, null when not given.
	/// </summary>
	public string Options {
		get {
			return GetValue<string>(null, ShiftedTextInterner.ShiftCharsAndIntern("ᒭᓛᓒᓟᓎᓛᒼᓎᓝᓞᓙ"));
		}
	}

	#endregion

	#region Enabled

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Enabled {
		get {
			// All flags below default to false, so an attribute with no named arguments reads as
			// all off.
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓊᓌᓑᓎ"));
		}
	}

	#endregion

	#region Checked

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Checked {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔ"));
		}
	}

	#endregion

	#region Hidden

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Hidden {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓎᓌᓘᓛᓍᒬᓘᓎᓛᓌᓒᓘᓗᓜ"));
		}
	}

	#endregion

	#region Readonly

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Readonly {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓝᓎᓛᓌᓑᓊᓗᓐᓎᒬᓑᓎᓌᓔ"));
		}
	}

	#endregion

	#region Optional

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Optional {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒺᓞᓎᓛᓢᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒼᓝᓊᓝᓞᓜ"));
		}
	}

	#endregion

	#region Deprecated

	/// <summary>
	/// A named argument, false when not given.
	/// </summary>
	public bool Deprecated {
		get {
			return GetValue<bool>(false, ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓒᓖᓞᓕᓊᓝᓎ"));
		}
	}

	#endregion

	#endregion
}

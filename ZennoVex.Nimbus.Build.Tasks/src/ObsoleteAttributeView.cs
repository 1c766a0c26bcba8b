using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class ObsoleteAttributeView : AttributeFlagsBase {
	/// <summary>
	/// Adds nothing to the shared flags; it gives this attribute kind its own type.
	/// </summary>
	internal ObsoleteAttributeView(ICustomAttribute attribute) : base(attribute) {}
}

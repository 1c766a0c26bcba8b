using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>.
/// </summary>
internal sealed class StringListAttributeView : CustomAttributeBase {
	#region Constructors

	internal StringListAttributeView(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	#region Items

	/// <summary>
	/// The first constructor argument.
	/// </summary>
	internal IList<string> Items {
		get {
			// Unpack the constructor argument into an IList<string>.
			return GetValue<string[]>(0).ToList();
		}
	}
	#endregion
	#endregion
}

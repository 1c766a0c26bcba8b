using System.Collections.Generic;
using Microsoft.Cci;

/// <summary>
/// Base wrapper class around an <see cref="ICustomAttribute"/> that names a list of models.
/// </summary>
internal abstract class ModelsAttributeBase : CustomAttributeBase {
	#region Constructors

	internal ModelsAttributeBase(ICustomAttribute attribute) : base(attribute) {}

	#endregion

	#region Properties

	/// <summary>
	/// The models named by the attribute.
	/// </summary>
	internal abstract IList<string> Models {
		// Each subclass chooses which constructor argument holds the models; RangeAttributeView
		// uses the third, the others the second.
		get;
	}

	#endregion
}

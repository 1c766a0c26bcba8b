/*
 * Reads an attribute whose positional index 1 holds a string array of models and whose positional
 * index 0 holds one string that is split on commas into a second list, parsed once on first
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using EvneVex.Utility;

/// <summary>
/// Wrapper class around an <see cref="ICustomAttribute"/>. 
/// </summary>
internal sealed class ModelListAttributeView : ModelsAttributeBase {
	/// <summary>
	/// The Lazy field makes ParseModelList run at most once per view; later reads share the same
	/// list object.
	/// </summary>
	private readonly Lazy<IList<string>> modelList;

	internal ModelListAttributeView(ICustomAttribute attribute) : base(attribute) {
		modelList = new Lazy<IList<string>>(ParseModelList);
	}

	internal override IList<string> Models {
		get {
			return GetValue<string[]>(1).ToList();
		}
	}

	internal IList<string> ModelList {
		get {
			return modelList.Value;
		}
	}

	/// <summary>
	/// The first argument goes through StringUtility.RemoveWhiteSpace and is then split on commas
	/// with empty entries dropped; for example A,B,,C yields A, B and C.
	/// </summary>
	private IList<string> ParseModelList() {
		string arg0 = GetValue<string>(0);

		var returnList = new List<string>();
		foreach(var modelString in StringUtility.RemoveWhiteSpace(arg0).Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries)) {
			returnList.Add(modelString);
		}

		return returnList;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Provides base class for our code generators.
/// </summary>
abstract class CodeGeneratorBase : CodeModifierBase
{
	private CciDriverInfo models;

	private CciDriverInfo GetModels()
	{
		return models;
	}

	private void SetModels(CciDriverInfo value)
	{
		models = value;
	}

	/// <summary>
	/// Creates new instance of CodeGenerator.
	/// </summary>
	/// <param name="codeGeneratorHost">Code generator host.</param>
	/// <param name="log">Task logging helpers.</param>
	internal CodeGeneratorBase(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
		: base(codeGeneratorHost, log)
	{
		// The model sets are captured once here. Later changes to the host's driver types are not
		// seen by this instance.
		SetModels(new CciDriverInfo(codeGeneratorHost.CciDriverAssembly,
			codeGeneratorHost.CciDriverTypes.DefaultModel,
			codeGeneratorHost.CciDriverTypes.OtherModels));
	}

	/// <summary>
	/// Returns a value indicating whether the specified model is a regular one.
	/// </summary>
	/// <param name="model">Model.</param>
	protected bool IsIgnoredName(string model)
	{
		return GetModels().OtherModels.Contains(model);
	}

	/// <summary>
	/// Returns a value indicating whether the specified model is the default one.
	/// </summary>
	/// <param name="model">Model.</param>
	protected bool IsRequiredName(string model)
	{
		return GetModels().DefaultModels.Contains(model);
	}

	/// <summary>
	/// Returns a method, that should be called according to the specified method.
	/// </summary>
	/// <param name="method">Method.</param>
	/// <param name="model">Model.</param>
	protected IMethodDefinition FindAccessorMethod(IMethodDefinition method, string model)
	{
		// The default set is checked first. A model in both sets therefore resolves to the first
		// accessor name. A model in neither set returns null.
		if (IsRequiredName(model))
		{
			return TypeHelper.GetMethod(ResolveDriverType(method.ContainingTypeDefinition.ResolvedType),
				CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒲᓜᒶᓘᓍᓎᓕ")),
				CodeGeneratorHost.MsCorLib.SystemString);
		}

		if (IsIgnoredName(model))
		{
			return TypeHelper.GetMethod(ResolveDriverType(method.ContainingTypeDefinition.ResolvedType),
				CodeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒲᓗᒯᓊᓖᓒᓕᓢ")),
				CodeGeneratorHost.MsCorLib.SystemString);
		}
		return null;
	}

	/// <summary>
	/// Extracts parameter information for the specified property.
	/// </summary>
	/// <typeparam name="M">Type of resulting information item.</typeparam>
	/// <typeparam name="T">Type of attribute wrapper.</typeparam>
	/// <param name="property">Property.</param>
	/// <param name="actionAttributeType">Type of action attribute.</param>
	/// <param name="extractor">Function, that extracts attribute information.</param>
	/// <param name="creator">Function, that creates information item.</param>
	protected List<M> CollectMatchingAttributes<M, T>(PropertyDefinition property, ITypeDefinition actionAttributeType,
		Func<ICustomAttribute, T> extractor, Func<string, T, M> creator) where T : ModelsAttributeBase
	{
		var defaultParameters = new List<M>();
		var otherParameters = new List<M>();
		var nonModelParameters = new List<M>();

		// Only attributes of actionAttributeType are read. An attribute that lists several models
		// produces one entry per matching model.
		foreach (var attribute in MetadataAttributeExtensions.WhereAttributeType(property.Attributes, actionAttributeType))
		{
			var creationResult = extractor(attribute);
			var attributeModels = creationResult.Models;

			// An attribute that lists no models yields exactly one entry, with String.Empty as its
			// model.
			if (attributeModels.Count == 0)
			{
				nonModelParameters.Add(creator(String.Empty, creationResult));
			}
			else
			{
				foreach (var model in attributeModels)
				{
					// A model found in both sets is added only to the default list. A model found
					// in neither set is dropped without any entry.
					if (IsRequiredName(model))
					{
						defaultParameters.Add(creator(model, creationResult));
					}
					else if (IsIgnoredName(model))
					{
						otherParameters.Add(creator(model, creationResult));
					}
				}
			}
		}

		// Capacity is the exact total of the three lists, so the AddRange calls below never regrow
		// it.
		var result = new List<M>(otherParameters.Count + defaultParameters.Count + nonModelParameters.Count);

		// Default-model entries go first, then other-model entries, then entries without a model,
		// so callers see entries for the default model before the rest.
		result.AddRange(defaultParameters);
		result.AddRange(otherParameters);
		result.AddRange(nonModelParameters);

		return result;
	}
}

/*
 * Wraps an ICustomAttribute from Microsoft.Cci for the attribute-view classes. The attribute's
 * resolved type name is read once at construction and is used only in type-mismatch messages.
 * Positional and named arguments are copied into lists lazily on first access and reused after
 * that. ValidateArgumentType compares an argument's metadata type with a requested CLR type T and
 * throws ArgumentException when they don't agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

/// <summary>
/// Base class for wrappers around an <see cref="ICustomAttribute"/>.
/// </summary>
internal abstract partial class CustomAttributeBase {
	#region Fields

	private readonly Lazy<IList<IMetadataExpression>> arguments;

	private readonly Lazy<IList<IMetadataNamedArgument>> namedArguments;

	private readonly ICustomAttribute attribute;

	private readonly string attributeTypeName;

	#endregion

	#region Constructors

	/// <summary>
	/// A null attribute throws before any field is set, so every member can assume the wrapped
	/// attribute exists.
	/// </summary>
	protected CustomAttributeBase(ICustomAttribute attribute) {
		if(attribute == null) {
			throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓊᓝᓝᓛᓒᓋᓞᓝᓎ"));
		}

		this.attribute = attribute;
		// The type name is resolved eagerly, so a type that fails to resolve surfaces here rather
		// than during a later argument read.
		attributeTypeName = TypeHelper.GetTypeName(attribute.Type.ResolvedType);
		// Each Lazy list is built once, on first use of Arguments or NamedArguments, and the same
		// list is returned after that.
		arguments = new Lazy<IList<IMetadataExpression>>(CreateArguments);
		namedArguments = new Lazy<IList<IMetadataNamedArgument>>(CreateNamedArguments);
	}

	#endregion

	#region Properties

	/// <summary>
	/// The wrapped attribute.
	/// </summary>
	protected ICustomAttribute Attribute {
		get {
			return attribute;
		}
	}

	private string AttributeTypeName {
		get {
			return attributeTypeName;
		}
	}

	private IList<IMetadataExpression> Arguments {
		get {
			return arguments.Value;
		}
	}

	private IList<IMetadataNamedArgument> NamedArguments {
		get {
			return namedArguments.Value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// First the array-ness must match: an int[] argument requested as int throws. Enums, or arrays
	/// of enums, then pass whenever T (or its element type) is an enum or System.Enum. Everything
	/// else must pass MatchesSystemType, so an int argument requested as string throws.
	/// </summary>
	private void ValidateArgumentType<T>(IMetadataExpression expression, string argumentName, int argumentIndex) {
		ITypeDefinition argumentType = expression.Type.ResolvedType;
		var arrayType = argumentType as IArrayType;

		if((arrayType != null) != typeof(T).IsArray) {
			ThrowTypeMismatch<T>(argumentType, argumentName, argumentIndex);
		}

		if(arrayType != null) {
			if(arrayType.ElementType.ResolvedType.IsEnum && IsEnumType(typeof(T).GetElementType())) {
				return;
			}
		}
		else if(argumentType.IsEnum && IsEnumType(typeof(T))) {
			return;
		}

		if(!TypeDefinitionHelpers.MatchesSystemType(argumentType, typeof(T))) {
			ThrowTypeMismatch<T>(argumentType, argumentName, argumentIndex);
		}
	}

	/// <summary>
	/// When an argument name is given, the message identifies the argument by name; only when the
	/// name is null or empty is the index used. The first throw exits, so at most one message is
	/// built.
	/// </summary>
	private void ThrowTypeMismatch<T>(ITypeDefinition argumentType, string argumentName, int argumentIndex) {
		if(!string.IsNullOrEmpty(argumentName)) {
			throw new ArgumentException(string.Format(
				ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓢᓙᓎᒉᓖᓒᓜᓖᓊᓝᓌᓑᒉᓏᓘᓛᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᒐᓤᒙᓦᒐᒉᓘᓏᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᒐᓤᒚᓦᒐᒣᒉᓛᓎᓚᓞᓎᓜᓝᓎᓍᒦᓤᒛᓦᒕᒉᓊᓌᓝᓞᓊᓕᒦᓤᒜᓦᒗ"),
				argumentName, AttributeTypeName, typeof(T).FullName, TypeHelper.GetTypeName(argumentType)));
		}

		throw new ArgumentException(string.Format(
			ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓢᓙᓎᒉᓖᓒᓜᓖᓊᓝᓌᓑᒉᓏᓘᓛᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓊᓝᒉᓒᓗᓍᓎᓡᒉᒐᓤᒙᓦᒐᒉᓘᓏᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᒉᒐᓤᒚᓦᒐᒣᒉᓛᓎᓚᓞᓎᓜᓝᓎᓍᒦᓤᒛᓦᒕᒉᓊᓌᓝᓞᓊᓕᒦᓤᒜᓦᒗ"),
			argumentIndex, AttributeTypeName, typeof(T).FullName, TypeHelper.GetTypeName(argumentType)));
	}

	/// <summary>
	/// System.Enum itself counts, so a caller can request any enum-typed argument as Enum without
	/// naming its concrete type.
	/// </summary>
	private bool IsEnumType(Type type) {
		return type.IsEnum || type == typeof(Enum);
	}

	private IList<IMetadataExpression> CreateArguments() {
		return Attribute.Arguments.ToList();
	}

	private IList<IMetadataNamedArgument> CreateNamedArguments() {
		return Attribute.NamedArguments.ToList();
	}

	#endregion
}

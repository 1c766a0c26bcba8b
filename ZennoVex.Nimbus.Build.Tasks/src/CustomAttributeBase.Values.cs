using System;
using System.Linq;
using Microsoft.Cci;

/// <summary>
/// The value readers of <see cref="CustomAttributeBase"/>: constructor arguments by position and
/// named arguments by name, checked against the requested type.
/// </summary>
internal abstract partial class CustomAttributeBase {
	#region Methods

	/// <summary>
	/// The constructor argument at the index; default(T) when the attribute has fewer arguments.
	/// </summary>
	protected T GetValue<T>(int index) {
		if(index >= Arguments.Count) {
			return default(T);
		}

		return ValueOf<T>(Arguments[index], null, index);
	}

	/// <summary>
	/// The named argument with the name, or the given default when the attribute does not set it.
	/// </summary>
	protected T GetValue<T>(T defaultValue, string name) {
		var namedArgument = NamedArguments.FirstOrDefault(argument => argument.ArgumentName.Value == name);
		if(namedArgument == null) {
			return defaultValue;
		}

		return ValueOf<T>(namedArgument.ArgumentValue, name, -1);
	}

	/// <summary>
	/// A typeof argument is read as a <see cref="PropertyAccessorInfo"/>, an object argument as
	/// whatever it holds; other arguments must fit T.
	/// </summary>
	private T ValueOf<T>(IMetadataExpression expression, string argumentName, int argumentIndex) {
		var typeOf = expression as IMetadataTypeOf;
		if(typeOf != null && typeof(T) == typeof(PropertyAccessorInfo)) {
			return (T)(object)new PropertyAccessorInfo(typeOf.TypeToGet);
		}

		if(typeof(T) != typeof(object)) {
			ValidateArgumentType<T>(expression, argumentName, argumentIndex);
		}

		return (T)ConvertValue(expression, typeof(T));
	}

	private static object ConvertValue(IMetadataExpression expression, Type type) {
		var array = expression as IMetadataCreateArray;
		if(array != null) {
			var elementType = type.IsArray ? type.GetElementType() : typeof(object);
			var values = array.Initializers.ToList();
			var result = Array.CreateInstance(elementType, values.Count);
			for(var i = 0; i < values.Count; i++) {
				result.SetValue(ConvertValue(values[i], elementType), i);
			}
			return result;
		}

		var typeOf = expression as IMetadataTypeOf;
		if(typeOf != null) {
			return typeOf.TypeToGet;
		}

		var value = ((IMetadataConstant)expression).Value;
		if(value != null && type.IsEnum) {
			return Enum.ToObject(type, value);
		}
		return value;
	}

	#endregion
}

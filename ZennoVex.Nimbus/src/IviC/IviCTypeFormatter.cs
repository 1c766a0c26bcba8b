using System;
using System.Globalization;
using System.Text;

namespace ZennoVex.Nimbus.IviC {
	/// <summary>
	/// Contains static methods that format IviCTypes to match specific naming conventions.
	/// </summary>
	public static class IviCTypeFormatter {

		/// <summary>
		/// Gets the C++ (parameter passing style) name for an IviCType, taking into account parameter direction.
		/// </summary>
		/// <param name="type">
		/// An IviCType object. If it is an IviCEnum, the Int32 type name is used, not the enum name.
		/// </param>
		/// <param name="direction">
		/// The parameter direction.
		/// </param>
		/// <returns>
		/// Returns the name for the C++ parameter type based on the IviCType and
		/// parameter direction.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="type"/> is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="type"/> is an unexpected type.
		/// </exception>
		public static String GetCppName(IviCType type, ParameterDirection direction) {

			if (type == null) {
				throw new ArgumentNullException("type");
			}

			// The enum check runs before the name switch, so any IviCEnum maps to ViInt32 whatever
			// its Name holds.
			if (type is IviCEnum) {
				/* Enum */
				return "ViInt32";
			}

			String typeName = type.Name;

			// Array names map to the same base type as their element; the array part is added by
			// GetCppArray, so "Array - Int32" and "Int32" both give ViInt32.
			switch (typeName) {
				case "Int32":
					return "ViInt32";

				case "Real64":
					return "ViReal64";

				case "Array - Int32":
					return "ViInt32";

				case "Array - Real64":
					return "ViReal64";

				case "Boolean":
					return "ViBoolean";

				case "String":
					return "ViString";

				// Timeout, LockType and Ivi Object have no type of their own here and are passed
				// as 32-bit integers.
				case "Timeout":
					return "ViInt32";

				case "LockType":
					return "ViInt32";

				case "Ivi Object":
					return "ViInt32";

				// Return Status is the only name whose result depends on direction: ViStatus for
				// input, a ViInt32 pointer for anything else.
				case "Return Status":
					if (direction == ParameterDirection.In) {
						return "ViStatus";
					}

					return "ViInt32*";

				case "Array - Boolean":
					return "ViBoolean";

				case "Array - String":
					return "ViString";

				case "Array - Ivi Object":
					return "ViInt32";

				// Names are matched exactly and case-sensitively, so a misspelled or unlisted name
				// fails here rather than producing a guessed type. The object model's primitive
				// types (Status, Session, Int16, ...) are the VISA types of their names.
				default:
					if (type is IviCPrimitiveType) {
						return "Vi" + typeName;
					}

					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.Exception_UnrecognizedTypeInGetCppType0, type.ToString()), "type");
			}
		}

		/// <summary>
		/// Gets the C++ (attribute value style) name for an IviCType attribute.
		/// </summary>
		/// <param name="type">
		/// An IviCType object. If it is an IviCEnum, use the Int32 type, not the enum name.
		/// </param>
		/// <returns>
		/// Returns the name for the C++ attribute value type based on the IviCType.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="type"/> is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="type"/> is an unexpected type.
		/// </exception>
		public static String GetAttributeCppName(IviCType type) {

			if (type == null) {
				throw new ArgumentNullException("type");
			}

			if (type is IviCEnum) {
				/* Enum */
				return "ViInt32";
			}

			// This mirrors GetCppName without the Return Status case, so a Return Status attribute
			// throws; a new type name has to be added to both switches.
			switch (type.Name) {
				case "Int32":
					return "ViInt32";

				case "Real64":
					return "ViReal64";

				case "Array - Int32":
					return "ViInt32";

				case "Array - Real64":
					return "ViReal64";

				case "Boolean":
					return "ViBoolean";

				case "String":
					return "ViString";

				case "Timeout":
					return "ViInt32";

				case "LockType":
					return "ViInt32";

				case "Ivi Object":
					return "ViInt32";

				case "Array - Boolean":
					return "ViBoolean";

				case "Array - String":
					return "ViString";

				case "Array - Ivi Object":
					return "ViInt32";

				default:
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.Exception_UnrecognizedTypeInGetCppType0, type.ToString()), "type");
			}
		}

		/// <summary>
		/// Gets the C++ name for a pointer for an input or output parameter.
		/// </summary>
		/// <param name="param">
		/// An IviCFunctionParameter object.
		/// </param>
		/// <returns>
		/// Returns the name for a C++ pointer modifier based on the IviCFunctionParameter value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="param"/> is a null reference.
		/// </exception>
		public static String GetCppPointer(IviCFunctionParameter param) {

			if (param == null) {
				throw new ArgumentNullException("param");
			}

			StringBuilder sb = new StringBuilder();

			// The star is added only for a non-input scalar that is not a string; arrays and
			// strings get brackets from GetCppArray instead, so the two modifiers never both
			// apply.
			if ((param.Direction != ParameterDirection.In) &&
				(!param.IsArray) &&
				(param.Type != IviCPrimitiveType.String)) {
				sb.Append("*");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets the C++ name for an array for an input or output parameter.
		/// </summary>
		/// <param name="param">
		/// An IviCFunctionParameter object.
		/// </param>
		/// <returns>
		/// Returns the name for a C++ array modifier based on the IviCFunctionParameter value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="param"/> is a null reference.
		/// </exception>
		public static String GetCppArray(IviCFunctionParameter param) {

			if (param == null) {
				throw new ArgumentNullException("param");
			}

			StringBuilder sb = new StringBuilder();

			// Keep this condition matching GetCppPointer: a non-input string gets brackets in
			// place of a star.
			if (param.IsArray || ((param.Direction != ParameterDirection.In) && (param.Type == IviCPrimitiveType.String))) {
				sb.Append("[ ]");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets the C++ name for an array for an input or output parameter.
		/// </summary>
		/// <param name="param">
		/// An IviCFunctionParameter object.
		/// </param>
		/// <param name="arraySize">
		/// Size of arrays. This is used for certain array parameter/attribute types, because a specialized
		/// function is to be generated.
		/// </param>
		/// <returns>
		/// Returns the name for a C++ array modifier based on the IviCFunctionParameter value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="param"/> is a null reference.
		/// </exception>
		public static String GetCppArray(IviCFunctionParameter param, int arraySize) {

			if (param == null) {
				throw new ArgumentNullException("param");
			}

			StringBuilder sb = new StringBuilder();

			if (param.IsArray || ((param.Direction != ParameterDirection.In) && (param.Type == IviCPrimitiveType.String))) {
				// The invariant culture keeps the size written as plain digits, for example
				// "[256]", whatever the machine's regional settings.
				sb.Append(String.Format(CultureInfo.InvariantCulture, "[{0}]", arraySize));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets the C++ name for an array for an input or output parameter.
		/// </summary>
		/// <param name="attr">
		/// An IviCAttribute object.
		/// </param>
		/// <param name="arraySize">
		/// Size of arrays. This is used for certain array parameter/attribute types, because a specialized
		/// function is to be generated.
		/// </param>
		/// <returns>
		/// Returns the name for a C++ array attribute modifier based on the IviCAttribute value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="attr"/> is a null reference.
		/// </exception>
		public static String GetCppArray(IviCAttribute attr, int arraySize) {

			if (attr == null) {
				throw new ArgumentNullException("attr");
			}

			StringBuilder sb = new StringBuilder();

			// For attributes only strings get a size, because the base type from
			// GetAttributeCppName has no array marker for them; array-typed attributes get nothing
			// here.
			if (attr.Type == IviCPrimitiveType.String) {
				sb.Append(String.Format(CultureInfo.InvariantCulture, "[{0}]", arraySize));
			}

			return sb.ToString();
		}
	}
}

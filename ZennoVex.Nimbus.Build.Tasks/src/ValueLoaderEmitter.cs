/*
 * Builds, once per property type, a template list of IL operations that turns a string value into
 * that type. It then hands out fresh copies of that template with the real value load and
 * converter call filled in. ForType caches emitters in a locked static dictionary. The constructor
 * picks one of four shapes: strings pass the value through, enums go through ParseEnumMethod,
 * types with a stored single-string conversion method call it, and every other type calls a method
 * on a converter object. ReplacePlaceholders is how callers get usable operations, since the
 * template holds two marker objects that must be swapped out.
 */
using System.Collections.Generic;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class ValueLoaderEmitter {
  /// <summary>
  /// Keyed only by property type, so the host given on the first ForType call for a type is the one
  /// kept; hosts passed later for that type are ignored.
  /// </summary>
  private static Dictionary<ITypeDefinition, ValueLoaderEmitter> cache = new Dictionary<ITypeDefinition, ValueLoaderEmitter>();
  /// <summary>
  /// Guards cache, because the dictionary is read and written by concurrent ForType callers only
  /// under this lock.
  /// </summary>
  private static object cacheLock = new object();

  private IDriverContext Host { get; set; }
  private ITypeDefinition PropertyType { get; set; }
  private OperationCode ConversionOpCode { get; set; }
  /// <summary>
  /// A marker object, not a real instruction; ReplacePlaceholders finds it by reference identity
  /// and puts a copy of the caller's value-loading operation in its place.
  /// </summary>
  private Operation ValuePlaceholder { get; set; }
  /// <summary>
  /// A marker for the converter call, present only in the fallback shape; it is replaced by a
  /// Callvirt whose target is looked up on the converter type given at replacement time.
  /// </summary>
  private Operation ConverterCallPlaceholder { get; set; }
  /// <summary>
  /// The template built by the constructor; callers only ever get copies of it, so a cached emitter
  /// shared between callers is not changed by them.
  /// </summary>
  private List<Operation> Operations { get; set; }
  private IMethodDefinition TypeFromHandleMethod { get; set; }
  private IMethodDefinition ParseEnumMethod { get; set; }
  private IMethodDefinition ToBooleanMethod { get; set; }
  private IMethodDefinition ToCharMethod { get; set; }
  private IMethodDefinition ToExtraType1Method { get; set; }
  private IMethodDefinition ToExtraType2Method { get; set; }
  private IMethodDefinition ToInt16Method { get; set; }
  private IMethodDefinition ToUInt16Method { get; set; }
  private IMethodDefinition ToInt32Method { get; set; }
  private IMethodDefinition ToUInt32Method { get; set; }
  private IMethodDefinition ToInt64Method { get; set; }
  private IMethodDefinition ToUInt64Method { get; set; }
  private IMethodDefinition ToExtraType3Method { get; set; }
  private IMethodDefinition ToExtraType4Method { get; set; }
  private IMethodDefinition ToDateTimeMethod { get; set; }
  private IMethodDefinition ToDecimalMethod { get; set; }

  /// <summary>
  /// Returns the cached emitter for propertyType, creating it inside the lock so each type's
  /// template is built once even when callers race.
  /// </summary>
  internal static ValueLoaderEmitter ForType(IDriverContext host, ITypeDefinition propertyType) {
    ValueLoaderEmitter emitter = null;
    lock (cacheLock) {
      if (!cache.TryGetValue(propertyType, out emitter)) {
        emitter = new ValueLoaderEmitter(host, propertyType);
        cache.Add(propertyType, emitter);
      }
    }
    return emitter;
  }

  private ValueLoaderEmitter(IDriverContext codeGeneratorHost, ITypeDefinition propertyType) {
    Host = codeGeneratorHost;
    PropertyType = propertyType;
    // The fallback shape ends by turning the converter result into the property type: Castclass
    // for reference types, and Unbox_Any for value types, which extracts the value from a boxed
    // object.
    ConversionOpCode = propertyType.IsReferenceType ? OperationCode.Castclass : OperationCode.Unbox_Any;
    ValuePlaceholder = new Operation();
    ConverterCallPlaceholder = new Operation();
    Operations = new List<Operation>();
    TypeFromHandleMethod = TypeHelper.GetMethod(
      codeGeneratorHost.MsCorLib.SystemType.ResolvedType,
      codeGeneratorHost.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒽᓢᓙᓎᒯᓛᓘᓖᒱᓊᓗᓍᓕᓎ")),
      codeGeneratorHost.MsCorLib.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓞᓗᓝᓒᓖᓎᒽᓢᓙᓎᒱᓊᓗᓍᓕᓎ") }).ResolvedType);
    // Must run before the shape checks below, since the enum and conversion-method paths read the
    // method properties it fills.
    InitializeConversionMethods();

    IMethodDefinition conversionMethod = null;
    // Strings need no conversion, so the template is just the value placeholder.
    if (TypeHelper.TypesAreEquivalent(propertyType, Host.MsCorLib.SystemString, false)) {
      Operations.Add(ValuePlaceholder);
      return;
    }

    // Enum shape: push the enum's type object from its token, then the value, call ParseEnumMethod
    // with both, and unbox its result to the enum type.
    if (propertyType.IsEnum) {
      Operations.Add(CreateOperation(OperationCode.Ldtoken, PropertyType));
      Operations.Add(CreateOperation(OperationCode.Call, TypeFromHandleMethod));
      Operations.Add(ValuePlaceholder);
      Operations.Add(CreateOperation(OperationCode.Call, ParseEnumMethod));
      Operations.Add(CreateOperation(OperationCode.Unbox_Any, PropertyType));
      return;
    }

    // A type with a dedicated conversion method gets the value followed by one call that takes
    // that string.
    if (TryGetConversionMethod(propertyType, out conversionMethod)) {
      Operations.Add(ValuePlaceholder);
      Operations.Add(CreateOperation(OperationCode.Call, conversionMethod));
      return;
    }

    // Fallback stack order: argument 0 as the receiver of the converter call, then the property's
    // type object, then the value. The converter method found in ReplacePlaceholders takes the
    // type and the string, and ConversionOpCode then casts or unboxes its result.
    Operations.Add(CreateOperation(OperationCode.Ldarg_0, null));
    Operations.Add(CreateOperation(OperationCode.Ldtoken, PropertyType));
    Operations.Add(CreateOperation(OperationCode.Call, TypeFromHandleMethod));
    Operations.Add(ValuePlaceholder);
    Operations.Add(ConverterCallPlaceholder);
    Operations.Add(CreateOperation(ConversionOpCode, PropertyType));
  }

  /// <summary>
  /// Walks the template in order and returns a new list: plain operations are copied, the value
  /// placeholder becomes a copy of valueOperation, and the converter placeholder becomes a
  /// Callvirt. For an Int32 property the result is two operations, the copied value load and the
  /// call to ToInt32Method; for a string property it is only the copied value load.
  /// </summary>
  internal List<Operation> ReplacePlaceholders(ITypeDefinition converterType, Operation valueOperation) {
    var result = new List<Operation>();
    foreach (Operation operation in Operations) {
      if (ReferenceEquals(operation, ValuePlaceholder)) {
        result.Add(CopyOperation(valueOperation));
      } else if (ReferenceEquals(operation, ConverterCallPlaceholder)) {
        // Looked up on every call rather than stored, because converterType can differ between
        // calls on the same cached emitter.
        IMethodDefinition converterMethod = TypeHelper.GetMethod(
          converterType,
          Host.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒭᓎᓏᓊᓞᓕᓝᒿᓊᓕᓞᓎᒯᓘᓛᒼᓒᓖᓞᓕᓊᓝᓒᓘᓗ")),
          Host.MsCorLib.SystemType,
          Host.MsCorLib.SystemString);
        // Callvirt because the method is invoked on the instance pushed by the Ldarg_0 at the
        // start of the fallback template.
        result.Add(CreateOperation(OperationCode.Callvirt, converterMethod));
      } else {
        result.Add(CopyOperation(operation));
      }
    }
    return result;
  }

  /// <summary>
  /// New operations get the default offset and the shared dummy source location.
  /// </summary>
  private static Operation CreateOperation(OperationCode operationCode, object value) {
    return new Operation() {
      OperationCode = operationCode,
      Value = value,
      Location = SourceDummy.PrimarySourceLocation
    };
  }

  /// <summary>
  /// Copies keep the source's offset but always take the dummy location, so a copied value
  /// operation does not carry its own location forward.
  /// </summary>
  private static Operation CopyOperation(Operation source) {
    return new Operation() {
      OperationCode = source.OperationCode,
      Value = source.Value,
      Offset = source.Offset,
      Location = SourceDummy.PrimarySourceLocation
    };
  }

  /// <summary>
  /// Resolves each conversion method once per emitter, and TryGetConversionMethod later only
  /// chooses among these. Each is looked up with a single string parameter, except ParseEnumMethod,
  /// which takes a type and a string.
  /// </summary>
  private void InitializeConversionMethods() {
    INameTable nameTable = Host.MetadataHost.NameTable;
    INamespaceTypeReference stringType = Host.MsCorLib.SystemString;
    ParseEnumMethod = TypeHelper.GetMethod(Host.MsCorLib.SystemEnum.ResolvedType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒹᓊᓛᓜᓎ")), Host.MsCorLib.SystemType, stringType);
    INamespaceTypeDefinition converterType = Host.MsCorLib.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓘᓗᓟᓎᓛᓝ") }).ResolvedType;
    ToBooleanMethod = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒫᓘᓘᓕᓎᓊᓗ")), stringType);
    ToCharMethod = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒬᓑᓊᓛ")), stringType);
    ToExtraType1Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒼᒫᓢᓝᓎ")), stringType);
    ToExtraType2Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒫᓢᓝᓎ")), stringType);
    ToInt16Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒲᓗᓝᒚᒟ")), stringType);
    ToUInt16Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒾᒲᓗᓝᒚᒟ")), stringType);
    ToInt32Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒲᓗᓝᒜᒛ")), stringType);
    ToUInt32Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒾᒲᓗᓝᒜᒛ")), stringType);
    ToInt64Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒲᓗᓝᒟᒝ")), stringType);
    ToUInt64Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒾᒲᓗᓝᒟᒝ")), stringType);
    ToExtraType3Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒼᓒᓗᓐᓕᓎ")), stringType);
    ToExtraType4Method = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒭᓘᓞᓋᓕᓎ")), stringType);
    ToDateTimeMethod = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒭᓊᓝᓎᒽᓒᓖᓎ")), stringType);
    ToDecimalMethod = TypeHelper.GetMethod(converterType, nameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒭᓎᓌᓒᓖᓊᓕ")), stringType);
  }

  /// <summary>
  /// Compares the type against each candidate in a fixed order and stops at the first match. When
  /// nothing matches it returns false with conversionMethod null, which sends the constructor to
  /// the converter fallback.
  /// </summary>
  private bool TryGetConversionMethod(ITypeDefinition type, out IMethodDefinition conversionMethod) {
    conversionMethod = null;
    bool found = true;
    CorePlatformType coreTypes = Host.MsCorLib;
    // These four types are resolved from the core library by a two-part name afresh on every call.
    INamespaceTypeDefinition extraType1 = coreTypes.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒼᒫᓢᓝᓎ") }).ResolvedType;
    INamespaceTypeDefinition extraType2 = coreTypes.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒫᓢᓝᓎ") }).ResolvedType;
    INamespaceTypeDefinition extraType3 = coreTypes.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓒᓗᓐᓕᓎ") }).ResolvedType;
    INamespaceTypeDefinition extraType4 = coreTypes.GetTypeReference(new string[] { ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"), ShiftedTextInterner.ShiftCharsAndIntern("ᒭᓘᓞᓋᓕᓎ") }).ResolvedType;

    if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemBoolean, false)) {
      conversionMethod = ToBooleanMethod;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemChar, false)) {
      conversionMethod = ToCharMethod;
    } else if (TypeHelper.TypesAreEquivalent(type, extraType1, false)) {
      conversionMethod = ToExtraType1Method;
    } else if (TypeHelper.TypesAreEquivalent(type, extraType2, false)) {
      conversionMethod = ToExtraType2Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemInt16, false)) {
      conversionMethod = ToInt16Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemUInt16, false)) {
      conversionMethod = ToUInt16Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemInt32, false)) {
      conversionMethod = ToInt32Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemUInt32, false)) {
      conversionMethod = ToUInt32Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemInt64, false)) {
      conversionMethod = ToInt64Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemUInt64, false)) {
      conversionMethod = ToUInt64Method;
    } else if (TypeHelper.TypesAreEquivalent(type, extraType3, false)) {
      conversionMethod = ToExtraType3Method;
    } else if (TypeHelper.TypesAreEquivalent(type, extraType4, false)) {
      conversionMethod = ToExtraType4Method;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemDateTime, false)) {
      conversionMethod = ToDateTimeMethod;
    } else if (TypeHelper.TypesAreEquivalent(type, coreTypes.SystemDecimal, false)) {
      conversionMethod = ToDecimalMethod;
    } else {
      found = false;
    }
    return found;
  }
}

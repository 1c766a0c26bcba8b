namespace ZennoVex.Nimbus.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The object model's message and name strings (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZennoVex.Nimbus.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ArgumentException_InvalidMemberName
        {
            get { return ResourceManager.GetString("ArgumentException_InvalidMemberName", Culture); }
        }

        internal static string AttributeMustBeReadable
        {
            get { return ResourceManager.GetString("AttributeMustBeReadable", Culture); }
        }

        internal static string AttributeMustBeWriteable
        {
            get { return ResourceManager.GetString("AttributeMustBeWriteable", Culture); }
        }

        internal static string CannotAddImportedType
        {
            get { return ResourceManager.GetString("CannotAddImportedType", Culture); }
        }

        internal static string CannotCallThisMethodOnImportedType
        {
            get { return ResourceManager.GetString("CannotCallThisMethodOnImportedType", Culture); }
        }

        internal static string CannotUpdateImportedType
        {
            get { return ResourceManager.GetString("CannotUpdateImportedType", Culture); }
        }

        internal static string CapabilityGroupUnresolvedFormat
        {
            get { return ResourceManager.GetString("CapabilityGroupUnresolvedFormat", Culture); }
        }

        internal static string ComObjectTypeName
        {
            get { return ResourceManager.GetString("ComObjectTypeName", Culture); }
        }

        internal static string DriverAssemblyExpected
        {
            get { return ResourceManager.GetString("DriverAssemblyExpected", Culture); }
        }

        internal static string ErrorAndWarningCodesEnumHintName
        {
            get { return ResourceManager.GetString("ErrorAndWarningCodesEnumHintName", Culture); }
        }

        internal static string ExceptionMemberParentTypeNotGenericTypeDefinitionText
        {
            get { return ResourceManager.GetString("ExceptionMemberParentTypeNotGenericTypeDefinitionText", Culture); }
        }

        internal static string ExceptionParameterNotGenericTypeDefinitionText
        {
            get { return ResourceManager.GetString("ExceptionParameterNotGenericTypeDefinitionText", Culture); }
        }

        internal static string ExceptionTypeGenericTypeDefinitionMismatchText
        {
            get { return ResourceManager.GetString("ExceptionTypeGenericTypeDefinitionMismatchText", Culture); }
        }

        internal static string ExceptionTypeNotGenericConstructedTypeText
        {
            get { return ResourceManager.GetString("ExceptionTypeNotGenericConstructedTypeText", Culture); }
        }

        internal static string Exception_UnrecognizedTypeInGetCppType0
        {
            get { return ResourceManager.GetString("Exception_UnrecognizedTypeInGetCppType0", Culture); }
        }

        internal static string ExpectedMethodOrPropertyMessage
        {
            get { return ResourceManager.GetString("ExpectedMethodOrPropertyMessage", Culture); }
        }

        internal static string GeneralUi_DefaultValue_Copyright
        {
            get { return ResourceManager.GetString("GeneralUi_DefaultValue_Copyright", Culture); }
        }

        internal static string IclCommandHasParameterNameThatIsNotOnIviCFunction
        {
            get { return ResourceManager.GetString("IclCommandHasParameterNameThatIsNotOnIviCFunction", Culture); }
        }

        internal static string IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseCommandHasMultipleFormatsButCharacterSetRequiresCommandBeSingleToken
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseCommandHasMultipleFormatsButCharacterSetRequiresCommandBeSingleToken", Culture); }
        }

        internal static string IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseMoreThanOneTokenCanReceiveValueFromResponse
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseMoreThanOneTokenCanReceiveValueFromResponse", Culture); }
        }

        internal static string IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseValueFromResponseCannotBeProcessedAccordingToCharacterSet
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseValueFromResponseCannotBeProcessedAccordingToCharacterSet", Culture); }
        }

        internal static string IclCommandNotCompatibleBecauseCommandHasInstrumentOutputParameterHenceMethodMustHaveExplicitOutputParameter
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleBecauseCommandHasInstrumentOutputParameterHenceMethodMustHaveExplicitOutputParameter", Culture); }
        }

        internal static string IclCommandNotCompatibleBecauseParameterNotAssociatedWithIviCParameterHasInvalidFormat
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleBecauseParameterNotAssociatedWithIviCParameterHasInvalidFormat", Culture); }
        }

        internal static string IclCommandNotCompatibleWithPropertyBecausePropertyHasNoValueParameterInIviCFunctionalGroup
        {
            get { return ResourceManager.GetString("IclCommandNotCompatibleWithPropertyBecausePropertyHasNoValueParameterInIviCFunctionalGroup", Culture); }
        }

        internal static string ImportedAssemblyExpected
        {
            get { return ResourceManager.GetString("ImportedAssemblyExpected", Culture); }
        }

        internal static string ImportedTypeExpected
        {
            get { return ResourceManager.GetString("ImportedTypeExpected", Culture); }
        }

        internal static string InstrumentCommandContainsValueTokenForResponseButIviCAttributeContainsOnlyParameters
        {
            get { return ResourceManager.GetString("InstrumentCommandContainsValueTokenForResponseButIviCAttributeContainsOnlyParameters", Culture); }
        }

        internal static string InstrumentCommandContainsValueTokenForResponseButIviCFunctionReturnsOnlyStatus
        {
            get { return ResourceManager.GetString("InstrumentCommandContainsValueTokenForResponseButIviCFunctionReturnsOnlyStatus", Culture); }
        }

        internal static string InstrumentCommandParameterNameIsNotOnMethod
        {
            get { return ResourceManager.GetString("InstrumentCommandParameterNameIsNotOnMethod", Culture); }
        }

        internal static string InvalidOperationException_AttemptedToSetNonImportedProperty
        {
            get { return ResourceManager.GetString("InvalidOperationException_AttemptedToSetNonImportedProperty", Culture); }
        }

        internal static string InvalidParameterTagWidth
        {
            get { return ResourceManager.GetString("InvalidParameterTagWidth", Culture); }
        }

        internal static string IterateInstruments_DefaultFamilyName
        {
            get { return ResourceManager.GetString("IterateInstruments_DefaultFamilyName", Culture); }
        }

        internal static string IviComDriverFactory_CreateDriver_ClassProgId
        {
            get { return ResourceManager.GetString("IviComDriverFactory_CreateDriver_ClassProgId", Culture); }
        }

        internal static string IviComDriverFactory_CreateDriver_ObjectModelNamespace
        {
            get { return ResourceManager.GetString("IviComDriverFactory_CreateDriver_ObjectModelNamespace", Culture); }
        }

        internal static string IviComDriverFactory_CreateDriver_PrimaryInterfaceHelpSummary
        {
            get { return ResourceManager.GetString("IviComDriverFactory_CreateDriver_PrimaryInterfaceHelpSummary", Culture); }
        }

        internal static string IviComInfo_DefaultValue_DriverDescriptionPrefix
        {
            get { return ResourceManager.GetString("IviComInfo_DefaultValue_DriverDescriptionPrefix", Culture); }
        }

        internal static string IviComTypeLibrary_DefaultHelpSummary
        {
            get { return ResourceManager.GetString("IviComTypeLibrary_DefaultHelpSummary", Culture); }
        }

        internal static string IviNetAssemblyImporter_AccessModifierNotFound
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_AccessModifierNotFound", Culture); }
        }

        internal static string IviNetAssemblyImporter_CannotResolveInterfaceImpl
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_CannotResolveInterfaceImpl", Culture); }
        }

        internal static string IviNetAssemblyImporter_ObjectModelDoesNotSupportNonDefinitionGenricMethod
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_ObjectModelDoesNotSupportNonDefinitionGenricMethod", Culture); }
        }

        internal static string IviNetAssemblyImporter_TypeCannotBeResolvedToIviNetType
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_TypeCannotBeResolvedToIviNetType", Culture); }
        }

        internal static string IviNetAssemblyImporter_UnknownType
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_UnknownType", Culture); }
        }

        internal static string IviNetAssemblyImporter_UnsupportedType
        {
            get { return ResourceManager.GetString("IviNetAssemblyImporter_UnsupportedType", Culture); }
        }

        internal static string IviNetClass_HasElementTypeIsTrue
        {
            get { return ResourceManager.GetString("IviNetClass_HasElementTypeIsTrue", Culture); }
        }

        internal static string ParamTagForNonParam
        {
            get { return ResourceManager.GetString("ParamTagForNonParam", Culture); }
        }

        internal static string ParamTagHasListSeparator
        {
            get { return ResourceManager.GetString("ParamTagHasListSeparator", Culture); }
        }

        internal static string ParseErrorAsciiListSeparatorNotApplicableToScalar
        {
            get { return ResourceManager.GetString("ParseErrorAsciiListSeparatorNotApplicableToScalar", Culture); }
        }

        internal static string ParseErrorCommandParamTagNotVoidReturn
        {
            get { return ResourceManager.GetString("ParseErrorCommandParamTagNotVoidReturn", Culture); }
        }

        internal static string ParseErrorDefiniteIndefiniteBlockNotAppliedToArray
        {
            get { return ResourceManager.GetString("ParseErrorDefiniteIndefiniteBlockNotAppliedToArray", Culture); }
        }

        internal static string ParseErrorIntegerNumericFormatNotAppliedToInteger
        {
            get { return ResourceManager.GetString("ParseErrorIntegerNumericFormatNotAppliedToInteger", Culture); }
        }

        internal static string ParseErrorMissingListSeparator
        {
            get { return ResourceManager.GetString("ParseErrorMissingListSeparator", Culture); }
        }

        internal static string ParseErrorParamTagNotAppliedToString
        {
            get { return ResourceManager.GetString("ParseErrorParamTagNotAppliedToString", Culture); }
        }

        internal static string ParseErrorRawBinaryNotAppliedToArray
        {
            get { return ResourceManager.GetString("ParseErrorRawBinaryNotAppliedToArray", Culture); }
        }

        internal static string ParseErrorUnknownParamNameOnly
        {
            get { return ResourceManager.GetString("ParseErrorUnknownParamNameOnly", Culture); }
        }

        internal static string ParseErrorUnknownTypeCode
        {
            get { return ResourceManager.GetString("ParseErrorUnknownTypeCode", Culture); }
        }

        internal static string ProhibitedGetOnImportedAssembly
        {
            get { return ResourceManager.GetString("ProhibitedGetOnImportedAssembly", Culture); }
        }

        internal static string ProhibitedOnImportedAssembly
        {
            get { return ResourceManager.GetString("ProhibitedOnImportedAssembly", Culture); }
        }

        internal static string ProhibitedOnNonUserAssembly
        {
            get { return ResourceManager.GetString("ProhibitedOnNonUserAssembly", Culture); }
        }

        internal static string RepCapCollection
        {
            get { return ResourceManager.GetString("RepCapCollection", Culture); }
        }

        internal static string RepCapParameter
        {
            get { return ResourceManager.GetString("RepCapParameter", Culture); }
        }

        internal static string RepCapProperCollection
        {
            get { return ResourceManager.GetString("RepCapProperCollection", Culture); }
        }

        internal static string RepCapProperParameter
        {
            get { return ResourceManager.GetString("RepCapProperParameter", Culture); }
        }

        internal static string RepCapProperSelector
        {
            get { return ResourceManager.GetString("RepCapProperSelector", Culture); }
        }

        internal static string RepCapProperUnknown
        {
            get { return ResourceManager.GetString("RepCapProperUnknown", Culture); }
        }

        internal static string RepCapSelector
        {
            get { return ResourceManager.GetString("RepCapSelector", Culture); }
        }

        internal static string RepCapsInvalidStyleRelationship
        {
            get { return ResourceManager.GetString("RepCapsInvalidStyleRelationship", Culture); }
        }

        internal static string StandardError1HelpSummary
        {
            get { return ResourceManager.GetString("StandardError1HelpSummary", Culture); }
        }

        internal static string StandardError1Message
        {
            get { return ResourceManager.GetString("StandardError1Message", Culture); }
        }

        internal static string StandardError1NameFormat
        {
            get { return ResourceManager.GetString("StandardError1NameFormat", Culture); }
        }

        internal static string StandardError2HelpSummary
        {
            get { return ResourceManager.GetString("StandardError2HelpSummary", Culture); }
        }

        internal static string StandardError2Message
        {
            get { return ResourceManager.GetString("StandardError2Message", Culture); }
        }

        internal static string StandardError2NameFormat
        {
            get { return ResourceManager.GetString("StandardError2NameFormat", Culture); }
        }

        internal static string StandardError3HelpSummary
        {
            get { return ResourceManager.GetString("StandardError3HelpSummary", Culture); }
        }

        internal static string StandardError3Message
        {
            get { return ResourceManager.GetString("StandardError3Message", Culture); }
        }

        internal static string StandardError3NameFormat
        {
            get { return ResourceManager.GetString("StandardError3NameFormat", Culture); }
        }

        internal static string StringParameterTagBadFormat
        {
            get { return ResourceManager.GetString("StringParameterTagBadFormat", Culture); }
        }

        internal static string TargetOfTypeNotFound
        {
            get { return ResourceManager.GetString("TargetOfTypeNotFound", Culture); }
        }

        internal static string TypeDebugDisplayTextFormat
        {
            get { return ResourceManager.GetString("TypeDebugDisplayTextFormat", Culture); }
        }

        internal static string TypeInfoComputationMustNotHaveClosedGenericTypes
        {
            get { return ResourceManager.GetString("TypeInfoComputationMustNotHaveClosedGenericTypes", Culture); }
        }

        internal static string TypeMemberNotInInterface
        {
            get { return ResourceManager.GetString("TypeMemberNotInInterface", Culture); }
        }

        internal static string TypesNotCached
        {
            get { return ResourceManager.GetString("TypesNotCached", Culture); }
        }

        internal static string UnassignableTypeMessage
        {
            get { return ResourceManager.GetString("UnassignableTypeMessage", Culture); }
        }

        internal static string UnrecognizedVariantTypeMessage
        {
            get { return ResourceManager.GetString("UnrecognizedVariantTypeMessage", Culture); }
        }

        internal static string UnresolvedReference_CapabilityGroup
        {
            get { return ResourceManager.GetString("UnresolvedReference_CapabilityGroup", Culture); }
        }

        internal static string UnresolvedReference_IviCAttribute
        {
            get { return ResourceManager.GetString("UnresolvedReference_IviCAttribute", Culture); }
        }

        internal static string UnresolvedReference_IviCFunction
        {
            get { return ResourceManager.GetString("UnresolvedReference_IviCFunction", Culture); }
        }

        internal static string UnresolvedReference_IviComInterface
        {
            get { return ResourceManager.GetString("UnresolvedReference_IviComInterface", Culture); }
        }

        internal static string UnresolvedReference_IviComType
        {
            get { return ResourceManager.GetString("UnresolvedReference_IviComType", Culture); }
        }

        internal static string UnresolvedReference_RepeatedCapability
        {
            get { return ResourceManager.GetString("UnresolvedReference_RepeatedCapability", Culture); }
        }

        internal static string UnresolvedReference_Specification
        {
            get { return ResourceManager.GetString("UnresolvedReference_Specification", Culture); }
        }

        internal static string XmlImportInvalidMemberReference
        {
            get { return ResourceManager.GetString("XmlImportInvalidMemberReference", Culture); }
        }

        internal static string XmlImportIviCEnumMemberNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCEnumMemberNotFound", Culture); }
        }

        internal static string XmlImportIviCEnumNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCEnumNotFound", Culture); }
        }

        internal static string XmlImportIviCErrorNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCErrorNotFound", Culture); }
        }

        internal static string XmlImportIviCFunctionParameterNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCFunctionParameterNotFound", Culture); }
        }

        internal static string XmlImportIviCTypeNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCTypeNotFound", Culture); }
        }

        internal static string XmlImportIviCWarningNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviCWarningNotFound", Culture); }
        }

        internal static string XmlImportIviComMethodOrPropertyNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviComMethodOrPropertyNotFound", Culture); }
        }

        internal static string XmlImportIviNetTypeNotFound
        {
            get { return ResourceManager.GetString("XmlImportIviNetTypeNotFound", Culture); }
        }

        internal static string XmlImportUnresolvedArrayTypeReference
        {
            get { return ResourceManager.GetString("XmlImportUnresolvedArrayTypeReference", Culture); }
        }

        internal static string TagStart
        {
            get { return ResourceManager.GetString("aBa", Culture); }
        }

        internal static string FormatSeparator
        {
            get { return ResourceManager.GetString("aBb", Culture); }
        }

        internal static string StringFormatEnd
        {
            get { return ResourceManager.GetString("aBc", Culture); }
        }

        internal static string TagEnd
        {
            get { return ResourceManager.GetString("aBd", Culture); }
        }

        internal static string LittleEndianMark
        {
            get { return ResourceManager.GetString("aBk", Culture); }
        }

        internal static string PlusFlag
        {
            get { return ResourceManager.GetString("aBl", Culture); }
        }

        internal static string MinusFlag
        {
            get { return ResourceManager.GetString("aBm", Culture); }
        }

        internal static string ZeroFlag
        {
            get { return ResourceManager.GetString("aBo", Culture); }
        }

        internal static string IeeeBinary
        {
            get { return ResourceManager.GetString("aBr", Culture); }
        }

        internal static string LowerQuoteModifier
        {
            get { return ResourceManager.GetString("aBs", Culture); }
        }

        internal static string PrecisionPoint
        {
            get { return ResourceManager.GetString("aBu", Culture); }
        }

        internal static string Nr1
        {
            get { return ResourceManager.GetString("aBw", Culture); }
        }

        internal static string Nr2
        {
            get { return ResourceManager.GetString("aBx", Culture); }
        }

        internal static string UpperQuoteModifier
        {
            get { return ResourceManager.GetString("aBy", Culture); }
        }

        internal static string Nr3
        {
            get { return ResourceManager.GetString("aBz", Culture); }
        }

        internal static string ParametersArgName
        {
            get { return ResourceManager.GetString("aC", Culture); }
        }

        internal static string RepCapIndexTagGroup
        {
            get { return ResourceManager.GetString("aCA", Culture); }
        }

        internal static string DefiniteGroup
        {
            get { return ResourceManager.GetString("aCB", Culture); }
        }

        internal static string IndefiniteGroup
        {
            get { return ResourceManager.GetString("aCC", Culture); }
        }

        internal static string RawGroup
        {
            get { return ResourceManager.GetString("aCD", Culture); }
        }

        internal static string CommandTagPattern
        {
            get { return ResourceManager.GetString("aCJ", Culture); }
        }

        internal static string RepCapNameTagGroup
        {
            get { return ResourceManager.GetString("aCL", Culture); }
        }

        internal static string RepCapNameGroup
        {
            get { return ResourceManager.GetString("aCM", Culture); }
        }

        internal static string ModifierGroup
        {
            get { return ResourceManager.GetString("aCP", Culture); }
        }

        internal static string StringTagFormatPattern
        {
            get { return ResourceManager.GetString("aCS", Culture); }
        }

        internal static string NumericTagFormatPattern
        {
            get { return ResourceManager.GetString("aCT", Culture); }
        }

        internal static string IeeeHex
        {
            get { return ResourceManager.GetString("aCc_", Culture); }
        }

        internal static string IeeeOctal
        {
            get { return ResourceManager.GetString("aCf", Culture); }
        }

        internal static string ValueTypeArgName
        {
            get { return ResourceManager.GetString("aE", Culture); }
        }

        internal static string DefaultTagArgName
        {
            get { return ResourceManager.GetString("aEn", Culture); }
        }

        internal static string CommandArgName
        {
            get { return ResourceManager.GetString("aEo", Culture); }
        }

        internal static string AsciiGroup
        {
            get { return ResourceManager.GetString("aEv", Culture); }
        }

        internal static string FlagsGroup
        {
            get { return ResourceManager.GetString("aEw", Culture); }
        }

        internal static string AlignGroup
        {
            get { return ResourceManager.GetString("aEx", Culture); }
        }

        internal static string SeparatorGroup
        {
            get { return ResourceManager.GetString("aEy", Culture); }
        }

        internal static string PrecisionGroup
        {
            get { return ResourceManager.GetString("aEz", Culture); }
        }

        internal static string ParamGroup
        {
            get { return ResourceManager.GetString("aH", Culture); }
        }

        internal static string WidthGroup
        {
            get { return ResourceManager.GetString("aJ", Culture); }
        }

        internal static string SizeGroup
        {
            get { return ResourceManager.GetString("aS", Culture); }
        }

        internal static string MatchArgName
        {
            get { return ResourceManager.GetString("aY", Culture); }
        }

        internal static string ListSeparatorOpen
        {
            get { return ResourceManager.GetString("aqp", Culture); }
        }

        internal static string ListSeparatorClose
        {
            get { return ResourceManager.GetString("aqq", Culture); }
        }

        internal static string QuoteGroup
        {
            get { return ResourceManager.GetString("bC", Culture); }
        }

        internal static string CannotMakeArrayOfByRefType()
        {
            return ResourceManager.GetString("CannotMakeArrayOfByRefType", Culture);
        }

        internal static string CannotMakeByRefCtorOfByRefType()
        {
            return ResourceManager.GetString("CannotMakeByRefCtorOfByRefType", Culture);
        }

        internal static string CannotMakePointerCtorOfArrayType()
        {
            return ResourceManager.GetString("CannotMakePointerCtorOfArrayType", Culture);
        }

        internal static string CannotMakePointerCtorOfByRefType()
        {
            return ResourceManager.GetString("CannotMakePointerCtorOfByRefType", Culture);
        }

        internal static string CannotSetAssemblyOnConstructedGenericType()
        {
            return ResourceManager.GetString("CannotSetAssemblyOnConstructedGenericType", Culture);
        }

        internal static string CannotSetNamespaceOnConstructedGenericType()
        {
            return ResourceManager.GetString("CannotSetNamespaceOnConstructedGenericType", Culture);
        }

        internal static string CannotSetNestedOnConstructedGenericType()
        {
            return ResourceManager.GetString("CannotSetNestedOnConstructedGenericType", Culture);
        }

        internal static string CannotSetNestedType()
        {
            return ResourceManager.GetString("CannotSetNestedType", Culture);
        }

        internal static string CannotSetPropertyOnConstructedGenericType()
        {
            return ResourceManager.GetString("CannotSetPropertyOnConstructedGenericType", Culture);
        }

        internal static string FormatSpecifierIncompatibleWithType()
        {
            return ResourceManager.GetString("FormatSpecifierIncompatibleWithType", Culture);
        }

        internal static string FormatSpecifierNotValidForParamType()
        {
            return ResourceManager.GetString("FormatSpecifierNotValidForParamType", Culture);
        }

        internal static string GenericArugmentListTooSmallOrLarge()
        {
            return ResourceManager.GetString("GenericArugmentListTooSmallOrLarge", Culture);
        }

        internal static string InvalidInterfaceMemberName()
        {
            return ResourceManager.GetString("InvalidInterfaceMemberName", Culture);
        }

        internal static string InvalidParameterName()
        {
            return ResourceManager.GetString("InvalidParameterName", Culture);
        }

        internal static string NeedToSpecifyValueToComplete()
        {
            return ResourceManager.GetString("NeedToSpecifyValueToComplete", Culture);
        }

        internal static string OperationNotValidForDestinationParameters()
        {
            return ResourceManager.GetString("OperationNotValidForDestinationParameters", Culture);
        }

        internal static string OperationNotValidForSourceParameters()
        {
            return ResourceManager.GetString("OperationNotValidForSourceParameters", Culture);
        }

        internal static string SetAssemblyOnElementType()
        {
            return ResourceManager.GetString("SetAssemblyOnElementType", Culture);
        }

        internal static string SetCalledOnImportedType()
        {
            return ResourceManager.GetString("SetCalledOnImportedType", Culture);
        }

        internal static string SetNamespaceOnElementType()
        {
            return ResourceManager.GetString("SetNamespaceOnElementType", Culture);
        }

        internal static string SetOnElementType()
        {
            return ResourceManager.GetString("SetOnElementType", Culture);
        }

        internal static string TypeHasNoLeftoverGenericArgumentPlaceHolders()
        {
            return ResourceManager.GetString("TypeHasNoLeftoverGenericArgumentPlaceHolders", Culture);
        }

        internal static string TypeIsNotArrayOrByRef()
        {
            return ResourceManager.GetString("TypeIsNotArrayOrByRef", Culture);
        }

        internal static string TypeIsNotSupported()
        {
            return ResourceManager.GetString("TypeIsNotSupported", Culture);
        }

        internal static string UnresolvedInterface()
        {
            return ResourceManager.GetString("UnresolvedInterface", Culture);
        }

        internal static string UnresolvedInterfaceEvent()
        {
            return ResourceManager.GetString("UnresolvedInterfaceEvent", Culture);
        }

        internal static string UnresolvedInterfaceMethod()
        {
            return ResourceManager.GetString("UnresolvedInterfaceMethod", Culture);
        }

        internal static string UnresolvedInterfaceProperty()
        {
            return ResourceManager.GetString("UnresolvedInterfaceProperty", Culture);
        }

        internal static string UnresolvedTypeReference()
        {
            return ResourceManager.GetString("UnresolvedTypeReference", Culture);
        }

        internal static string InvalidWidthMessage()
        {
            return ResourceManager.GetString("aA", Culture);
        }

        internal static string InvalidPrecisionMessage()
        {
            return ResourceManager.GetString("aD", Culture);
        }

        internal static string ListSeparatorNeedsArrayMessage()
        {
            return ResourceManager.GetString("aK", Culture);
        }

        internal static string OutputParameterInCommandMessage()
        {
            return ResourceManager.GetString("aX", Culture);
        }

        internal static string InvalidParamTagFormatMessage()
        {
            return ResourceManager.GetString("bb", Culture);
        }
    }
}

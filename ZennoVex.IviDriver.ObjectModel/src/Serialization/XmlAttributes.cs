/*
 * Defines a fixed set of string constants, apparently used as attribute names by the serialization
 * code, so that every piece of code that refers to one of them shares a single spelling. The class
 * holds no state or behaviour, and callers refer to members as XmlAttributes.Name without creating
 * an instance. Because each member is a const, the compiler copies its value into every assembly
 * that uses it, so changing a value only takes effect in code that is rebuilt. The define keeps
 * the SuppressMessage attributes below in the compiled assembly, because that attribute is
 * conditional on the CODE_ANALYSIS symbol and would otherwise be dropped.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    /// <summary>
    /// The class declares no constructor, so C# gives it a public parameterless one. The
    /// suppression silences the analysis rule about holder types that have constructors instead of
    /// marking the class static. Making it static would change nothing for callers that only read
    /// the constants.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public class XmlAttributes
    {
        #region Constant Fields
        /// <summary>
        /// Each value is compared with attribute names in the XML text, and XML names are
        /// case-sensitive. Changing the case or spelling of a value therefore stops matching
        /// existing documents, even if the identifier stays the same.
        /// </summary>
        public const string Access = "Access";
        public const string ActivationCommand = "ActivationCommand";
        public const string ActualSizeParamRef = "ActualSizeParamRef";
        public const string AdditionalResponseList = "AdditionalResponseList";
        public const string AllowedValues = "AllowedValues";
        public const string AllowNull = "AllowNull";
        public const string AppId = "AppId";
        public const string AssemblyFileName = "AssemblyFileName";
        public const string AssemblyName = "AssemblyName";
        public const string AssemblySigning = "AssemblySigning";
        /// <summary>
        /// This constant and the next are two separate attribute names. ErrorCode and WarningCode
        /// below follow the same Base/Offset pattern, so renaming one of a pair leaves the other
        /// untouched.
        /// </summary>
        public const string AttributeIdBase = "AttributeIdBase";
        public const string AttributeIdOffset = "AttributeIdOffset";
        public const string AttributeRef = "AttributeRef";
        public const string AuxPath = "AuxPath";
        public const string BaseInterfaceRef = "BaseInterfaceRef";
        public const string BaseClassRef = "BaseClassRef";
        public const string BufferSizeParamRef = "BufferSizeParamRef";
        public const string CacheKey = "CacheKey";
        public const string CapabilityGroupRef = "CapabilityGroupRef";
        public const string CategoryId = "CategoryId";
        public const string CoercionRecordingSupported = "CoercionRecordingSupported";
        public const string CoercionStyle = "CoercionStyle";
        public const string Coercion = "Coercion";
        public const string Command = "Command";
        /// <summary>
        /// These four values, and the matching Response ones further down, are only names. Any
        /// format text is held in the XML attribute that carries the name, not in these constants.
        /// </summary>
        public const string CommandFormatInteger = "CommandFormatInteger";
        public const string CommandFormatFloat = "CommandFormatFloat";
        public const string CommandFormatBooleanTrue = "CommandFormatBooleanTrue";
        public const string CommandFormatBooleanFalse = "CommandFormatBooleanFalse";
        public const string CompanyName = "CompanyName";
        public const string ComplianceLevel = "ComplianceLevel";
        public const string Copyright = "Copyright";
        public const string CustomCoercionFunction = "CustomCoercionFunction";
        public const string CustomRangeCheckFunction = "CustomRangeCheckFunction";
        public const string DefaultInstrumentModel = "DefaultInstrumentModel";
        public const string DefaultInterfaceRef = "DefaultInterfaceRef";
        public const string DefaultNamespace = "DefaultNamespace";
        public const string Description = "Description";
        public const string DelegateRef = "DelegateRef";
        public const string DestructorFunctionRef = "DestructorFunctionRef";
        public const string Direction = "Direction";
        public const string DisplayName = "DisplayName";
        public const string DriverVendor = "DriverVendor";
        public const string Enabled = "Enabled";
        public const string EnumTypeRef = "EnumTypeRef";
        public const string ErrorCodeBase = "ErrorCodeBase";
        public const string ErrorCodeOffset = "ErrorCodeOffset";
        public const string Excluded = "Excluded";
        public const string FileName = "FileName";
        public const string GetterCommand = "GetterCommand";
        public const string GetterResponse = "GetterResponse";
        public const string GetterInitRequired = "GetterInitRequired";
        public const string GetterFunctionRef = "GetterFunctionRef";
        public const string GetterIdlIndex = "GetterIdlIndex";
        public const string GetterVisibility = "GetterVisibility";
        /// <summary>
        /// Inside this class the simple name Guid resolves to this string constant, not to
        /// System.Guid, even with the using directive above. Any code added here that needs the
        /// struct must write System.Guid.
        /// </summary>
        public const string Guid = "Guid";
        public const string HelpContextId = "HelpContextId";
        public const string HelpSummary = "HelpSummary";
        public const string HelpSupportEmail = "HelpSupportEmail";
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Argb")]
        public const string IdlIndex = "IdlIndex";
        /// <summary>
        /// Because each member is a compile-time constant, it can serve as a case label in a switch
        /// over attribute names or as an argument to another attribute. A static readonly field
        /// could not be used in those places.
        /// </summary>
        public const string IgnoreCase = "IgnoreCase";
        public const string ImplStyle = "ImplStyle";
        public const string InitRequired = "InitRequired";
        public const string InstrumentManufacturer = "InstrumentManufacturer";
        public const string InterchangeabilityCheckingSupported = "InterchangeabilityCheckingSupported";
        public const string InterfaceMemberRef = "InterfaceMemberRef";
        public const string InterfaceRef = "InterfaceRef";
        public const string IOProvider = "IOProvider";
        public const string IOCustomClassName = "IOCustomClassName";
        public const string IOCustomInterfaceName = "IOCustomInterfaceName";
        public const string IsArray = "IsArray";
        public const string IsCrossClass = "IsCrossClass";
        public const string IsDynamic = "IsDynamic";
        public const string IsBitField = "IsBitField";
        public const string IsFreestanding = "IsFreestanding";
        public const string IsImported = "IsImported";
        public const string IsInherent = "IsInherent";
        public const string IsStatic = "IsStatic";
        public const string IsSupported = "IsSupported";
        public const string IsOut = "IsOut";
        public const string IsVarArgs = "IsVarArgs";
        /// <summary>
        /// The IviC and IviCom reference names below differ only by a short infix, for example
        /// IviCParamRef against IviComParamRef. A lookup that uses the wrong constant compiles
        /// cleanly and simply fails to find the attribute.
        /// </summary>
        public const string IviCAttributeRef = "IviCAttributeRef";
        public const string IviCEnumMemberRef = "IviCEnumMemberRef";
        public const string IviCEnumRef = "IviCEnumRef";
        public const string IviCErrorRef = "IviCErrorRef";
        public const string IviCFunctionRef = "IviCFunctionRef";
        public const string IviCGetterFunctionRef = "IviCGetterFunctionRef";
        public const string IviCGetterParamRef = "IviCGetterParamRef";
        public const string IviComEnumMemberRef = "IviComEnumMemberRef";
        public const string IviComEnumRef = "IviComEnumRef";
        public const string IviComInterfaceRef = "IviComInterfaceRef";
        public const string IviComMethodRef = "IviComMethodRef";
        public const string IviComParamRef = "IviComParamRef";
        public const string IviComPropertyRef = "IviComPropertyRef";
        public const string IviComMethodOrPropertyRef = "IviComMethodOrPropertyRef";
        public const string IviCParamRef = "IviCParamRef";
        public const string IviCSetterFunctionRef = "IviCSetterFunctionRef";
        public const string IviCSetterParamRef = "IviCSetterParamRef";
        public const string IviCWarningRef = "IviCWarningRef";
        public const string IviCEnabled = "IviCEnabled";
        public const string IviComEnabled = "IviComEnabled";
        public const string IviNetEnabled = "IviNetEnabled";
        public const string IviSpecRef = "IviSpecRef";
        public const string Kind = "Kind";
        /// <summary>
        /// The identifier is spelled Libid, but the value is "LibId" with a capital I. What is
        /// written to and matched in the XML is the value, so code must use this constant rather
        /// than a literal copied from the identifier.
        /// </summary>
        public const string Libid = "LibId";
        public const string LocalPath = "LocalPath";
        public const string MatlabWrapperEnabled = "MatlabWrapperEnabled";
        public const string MatlabPrimaryInstrumentClassRef = "MatlabPrimaryInstrumentClassRef";
        /// <summary>
        /// Max and MaxInclusive are distinct names, as are Min and MinInclusive below. A reader
        /// that looks up one will not find an attribute written under the other.
        /// </summary>
        public const string Max = "Max";
        public const string MaxInclusive = "MaxInclusive";
        public const string MemberRef = "MemberRef";
        public const string Message = "Message";
        public const string MinimalIviVersion = "MinimalIviVersion";
        public const string Min = "Min";
        public const string MinInclusive = "MinInclusive";
        public const string Model = "Model";
        public const string Module = "Module";
        /// <summary>
        /// Only the value "Name" takes part in XML matching. The identifier may be renamed freely
        /// by callers' refactoring without changing documents, but the string must stay the same.
        /// </summary>
        public const string Name = "Name";
        public const string Namespace = "Namespace";
        public const string NimbusVersion = "NimbusVersion";
        public const string ParentRepCapRef = "ParentRepCapRef";
        public const string ParentType = "ParentType";
        public const string Prefix = "Prefix";
        public const string PrivateKeyFilePath = "PrivateKeyFilePath";
        public const string ProgId = "ProgId";
        public const string ProjectId = "ProjectId";
        public const string ProjectName = "ProjectName";
        public const string Provider = "Provider";
        public const string PublicKeyFilePath = "PublicKeyFilePath";
        public const string Published = "Published";
        public const string RangeCheckingSupported = "RangeCheckingSupported";
        public const string RangeCheckStyle = "RangeCheckStyle";
        public const string RepCapRef = "RepCapRef";
        public const string ReplacedInterfaceRef = "ReplacedInterfaceRef";
        public const string Response = "Response";
        public const string ResponseFormatInteger = "ResponseFormatInteger";
        public const string ResponseFormatFloat = "ResponseFormatFloat";
        public const string ResponseFormatBooleanTrue = "ResponseFormatBooleanTrue";
        public const string ResponseFormatBooleanFalse = "ResponseFormatBooleanFalse";
        public const string RetValHelpSummary = "RetValHelpSummary";
        public const string RetValIsArray = "RetValIsArray";
        public const string RetValIviCParamRef = "RetValIviCParamRef";
        public const string RetValTypeRef = "RetValTypeRef";
        public const string Revision = "Revision";
        public const string RootClassRef = "RootClassRef";
        public const string RootInterfaceRef = "RootInterfaceRef";
        public const string ScpiCompliant = "ScpiCompliant";
        public const string Selector = "Selector";
        public const string SetterCommand = "SetterCommand";
        public const string SetterIdlIndex = "SetterIdlIndex";
        public const string SetterInitRequired = "SetterInitRequired";
        public const string SetterVisibility = "SetterVisibility";
        public const string SetupUpgradeCode = "SetupUpgradeCode";
        public const string StateCachingSupported = "StateCachingSupported";
        public const string Style = "Style";
        public const string Supported = "Supported";
        /// <summary>
        /// Like Guid above, this member hides System.Type for simple-name lookup inside the class.
        /// Version further down does the same to System.Version, so code added here must qualify
        /// those framework types with System.
        /// </summary>
        public const string Type = "Type";
        public const string TypeLibName = "TypeLibName";
        public const string TypeRef = "TypeRef";
        public const string UnderlyingTypeRef = "UnderlyingTypeRef";
        public const string UseStandardPreamble = "UseStandardPreamble";
        public const string Value = "Value";
        public const string Vendor = "Vendor";
        /// <summary>
        /// Version, VersionMajor and VersionMinor are three independent names. Nothing in this
        /// class ties them together or checks that they agree.
        /// </summary>
        public const string Version = "Version";
        public const string VersionMajor = "VersionMajor";
        public const string VersionMinor = "VersionMinor";
        public const string Visibility = "Visibility";
        public const string WarningCodeBase = "WarningCodeBase";
        /// <summary>
        /// Adding a constant here is enough to make a new name available to callers. Renaming or
        /// removing one breaks every caller at compile time, while changing only its value silently
        /// affects assemblies built against the old one.
        /// </summary>
        public const string WarningCodeOffset = "WarningCodeOffset";
        #endregion
    }
}

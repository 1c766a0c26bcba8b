namespace ZennoVex.Nimbus.Properties
{
    /// <summary>
    /// Names that the instrument-class design file uses: its project element, namespace and the
    /// attribute and element names that InstrumentClassXmlExporter writes and
    /// InstrumentClassXmlImporter reads back.
    /// </summary>
    internal static class EmbeddedResources
    {
        internal static class Common
        {
            /// <summary>The project element of an instrument-class design (also the name its schema is embedded under).</summary>
            internal const string InstrumentClassSchemaFilename = "ZennoVex.Nimbus.Serialization.InstrumentClassDriverSchema.xsd";

            internal const string ClassNameAttribute = "ProjectName";
            internal const string ClassIdAttribute = "ProjectId";
            internal const string ClassVendorAttribute = "DriverVendor";
            internal const string ClassCopyrightAttribute = "Copyright";
            internal const string ClassHelpSupportEmailAttribute = "HelpSupportEmail";
            internal const string ClassAssemblySigningAttribute = "AssemblySigning";
            internal const string ClassPublicKeyFilePathAttribute = "PublicKeyFile";
            internal const string ClassPrivateKeyFilePathAttribute = "PrivateKeyFile";
            internal const string CapabilityGroupElement = "CapabilityGroup";
            internal const string CapabilityGroupNameAttribute = "Name";
            internal const string CapabilityGroupDescriptionAttribute = "Description";
            internal const string DriverVersionAttribute = "Version";
            internal const string DriverSetupUpgradeCodeAttribute = "SetupUpgradeCode";
            internal const string DriverDescriptionAttribute = "Description";
            internal const string DriverCategoryIdAttribute = "CategoryId";
            internal const string IviComPropertyCoercionAttribute = "Coercion";
            internal const string EnumMemberNameAttribute = "Name";
            internal const string EnumMemberValueAttribute = "Value";
            internal const string EnumMemberIviCEnumMemberReferenceAttribute = "IviCEnumMember";
            internal const string EnumMemberIviCErrorReferenceAttribute = "IviCError";
            internal const string EnumMemberIviCWarningReferenceAttribute = "IviCWarning";
            internal const string EnumMemberErrorMessageAttribute = "ErrorMessage";
            internal const string EnumMemberHelpSummaryAttribute = "HelpSummary";
            // The IVI-C error and warning names and code offsets are read back by XmlImporter
            // (ReadIviCErrorAttributes, ReadIviCWarningAttributes) under these names.
            internal static readonly string IviCElementNameAttribute = StringDecoder.Decode("ᒷᓊᓖᓎ");
            internal static readonly string IviCErrorCodeOffsetAttribute = StringDecoder.Decode("ᒮᓛᓛᓘᓛᒬᓘᓍᓎᒸᓏᓏᓜᓎᓝ");
            internal static readonly string IviCWarningCodeOffsetAttribute = StringDecoder.Decode("ᓀᓊᓛᓗᓒᓗᓐᒬᓘᓍᓎᒸᓏᓏᓜᓎᓝ");
        }

        internal static class ObjectModel
        {
            /// <summary>The XML namespace of an instrument-class design.</summary>
            internal const string InstrumentClassNamespace = "http://www.example.example/schemas/InstrumentClassDriver";
        }
    }
}

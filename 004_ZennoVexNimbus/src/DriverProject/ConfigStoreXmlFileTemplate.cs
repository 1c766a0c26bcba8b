namespace ZennoVex.Nimbus.DriverProject
{
    /// <summary>
    /// The XML texts that <see cref="ConfigStoreXmlFileGenerator"/> fills: the driver project's
    /// configuration-store file and its published-API, published-API reference and physical-name
    /// entries, laid out as <see cref="ConfigStoreXmlFileModifier"/> finds them.
    /// </summary>
    internal static class ConfigStoreXmlFileTemplate
    {
        internal const string Body =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "<IVI>\r\n" +
            "  <Drivers>\r\n" +
            "    <InstrumentizerDriver>\r\n" +
            "      <VisaPnpId>\r\n" +
            "        <InstrumentModelList>[SUPPORTED_MODELS]</InstrumentModelList>\r\n" +
            "        <NiVisaPnp>\r\n" +
            "          <Name>[NATIVE_DRIVER_PREFIX]</Name>\r\n" +
            "          <Description>[DESCRIPTION]</Description>\r\n" +
            "          <ProgId>[PROG_ID]</ProgId>\r\n" +
            "          <Prefix>[NATIVE_DRIVER_PREFIX]</Prefix>\r\n" +
            "          <ModulePath32>[NATIVE_DRIVER_MODULE_NAME_32]</ModulePath32>\r\n" +
            "          <ModulePath64>[NATIVE_DRIVER_MODULE_NAME_64]</ModulePath64>\r\n" +
            "          <AssemblyQualifiedClassName>[ASSEMBLY_FULLY_QUALIFIED_NAME]</AssemblyQualifiedClassName>\r\n" +
            "          <RootClassDescription>[ROOT_CLASS_DESCRIPTION]</RootClassDescription>\r\n" +
            "        </NiVisaPnp>\r\n" +
            "      </VisaPnpId>\r\n" +
            "      <DriverSetup>\r\n" +
            "        <InstrumentizerDriver>\r\n" +
            "          <DefaultInstrumentModel>[DRIVER_NAME]</DefaultInstrumentModel>\r\n" +
            "          <PublishedAPIs>[LIST_OF_PUBLISHED_API]</PublishedAPIs>\r\n" +
            "          <PublishedAPIFunctions>[LIST_OF_PUBLISHED_API_REFS]</PublishedAPIFunctions>\r\n" +
            "          <PhysicalNames>[LIST_OF_PHYSICAL_NAMES]</PhysicalNames>\r\n" +
            "        </InstrumentizerDriver>\r\n" +
            "      </DriverSetup>\r\n" +
            "    </InstrumentizerDriver>\r\n" +
            "  </Drivers>\r\n" +
            "</IVI>\r\n";

        internal const string PublishedApiElement =
            "<PublishedAPI ID=\"p[ID_INDEX]\"><Name>[NAME]</Name><MajorVersion>[VERSION_MAJOR]</MajorVersion><MinorVersion>[VERSION_MINOR]</MinorVersion><Type>[TYPE]</Type></PublishedAPI>";

        internal const string PublishedApiRef = "<Function ID=\"[ID_INDEX]\" />";

        internal const string PhysicalNameElement =
            "<PhysicalName ID=\"p[ID_INDEX]\" Description=\"[REPCAP_NAME]\"><Name>[INSTANCE_NAME]</Name><RepCap>[REPCAP_NAME]</RepCap><Description>[REPCAP_NAME]</Description></PhysicalName>";
    }
}

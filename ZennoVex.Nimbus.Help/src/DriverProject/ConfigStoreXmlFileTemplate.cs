namespace ZennoVex.Nimbus.DriverProject {

	/// <summary>
	/// The XML text pieces that <see cref="ConfigStoreXmlFileGenerator"/> fills: the whole file and
	/// one piece per published API, published-API reference and physical name. Element names and
	/// paths are the ones <see cref="ConfigStoreXmlFileModifier"/> looks up; placeholders are the
	/// generator's own.
	/// </summary>
	internal static class ConfigStoreXmlFileTemplate {

		/// <summary>The whole file.</summary>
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

		/// <summary>A published API; its ID is "p" and the index.</summary>
		internal const string PublishedApiElement =
			"<PublishedAPI ID=\"p[ID_INDEX]\"><Name>[NAME]</Name><MajorVersion>[VERSION_MAJOR]</MajorVersion><MinorVersion>[VERSION_MINOR]</MinorVersion><Type>[TYPE]</Type></PublishedAPI>";

		/// <summary>A reference to a published API, by the same ID.</summary>
		internal const string PublishedApiRef =
			"<Function ID=\"p[ID_INDEX]\" />";

		/// <summary>A physical name of a repeated capability; its description is the repeated capability's name.</summary>
		internal const string PhysicalNameElement =
			"<PhysicalName ID=\"p[ID_INDEX]\" Description=\"[REPCAP_NAME]\"><Name>[INSTANCE_NAME]</Name><RepCap>[REPCAP_NAME]</RepCap><Description>[REPCAP_NAME]</Description></PhysicalName>";
	}
}

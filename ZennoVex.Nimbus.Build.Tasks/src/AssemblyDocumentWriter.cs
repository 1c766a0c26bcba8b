/*
 * Serializes the driver's assembly model into an indented XML string: a root element holding an
 * assembly element with the assembly name, then a members element with one member entry per type,
 * enum member, method, property and event. Each entry's name attribute joins a one-letter kind
 * prefix ('T', 'F', 'M', 'P' or 'E') with a qualified name; method, property and event names come
 * from the IviNetMethodNameBuilder built over the same driver. WriteMemberSummaryToXml opens an
 * entry and writes its summary, and each caller decides when the entry is closed. Methods and
 * properties keep it open long enough to nest parameter (and, for methods, return) elements.
 */
using System.Text;
using System.Xml;
using ZennoVex.Nimbus.IviNet;

internal class AssemblyDocumentWriter {
	private readonly IviNetDriver driver;

	private readonly IviNetMethodNameBuilder idProducer;

	public AssemblyDocumentWriter(IviNetDriver driver) {
		if(driver == null) {
			// A null driver is rejected before any field is set, so a constructed writer always
			// has both the driver and its name builder.
			throw new System.ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓍᓛᓒᓟᓎᓛ"));
		}

		this.driver = driver;
		// The name builder is tied to this driver, so method, property and event names are built
		// against the same model whose types are enumerated here.
		idProducer = new IviNetMethodNameBuilder(driver);
	}

	public string ToXmlString() {
		// The output carries no XML declaration and is indented with the interned indent string.
		var xmlWriterSettings = new XmlWriterSettings {
			Indent = true,
			IndentChars = ShiftedTextInterner.ShiftCharsAndIntern("ᑲ"),
			Encoding = Encoding.UTF8,
			OmitXmlDeclaration = true
		};

		var sb = new StringBuilder();

		// Disposing the writer at the end of the using block flushes any buffered output into sb,
		// which is why sb is read only after the block ends.
		using(var writer = XmlWriter.Create(sb, xmlWriterSettings)) {
			WriteContentToWriter(writer);
		}

		return sb.ToString();
	}

	/// <summary>
	/// The root element wraps the assembly element first and the members element second; swapping
	/// the calls changes the document order.
	/// </summary>
	private void WriteContentToWriter(XmlWriter writer) {
		writer.WriteStartElement(ShiftedTextInterner.ShiftCharsAndIntern("ᓍᓘᓌ"));

		WriteAssemblyElement(writer);
		WriteMembersElement(writer);

		writer.WriteEndElement();
	}

	private void WriteAssemblyElement(XmlWriter writer) {
		writer.WriteStartElement(ShiftedTextInterner.ShiftCharsAndIntern("ᓊᓜᓜᓎᓖᓋᓕᓢ"));

		writer.WriteElementString(ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓊᓖᓎ"), driver.IviNet.Assembly.Name);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Member groups are written in a fixed order: classes, interfaces, structs, enums, exceptions,
	/// then delegates; within a group the collection's own order is kept.
	/// </summary>
	private void WriteMembersElement(XmlWriter writer) {
		writer.WriteStartElement(ShiftedTextInterner.ShiftCharsAndIntern("ᓖᓎᓖᓋᓎᓛᓜ"));

		foreach(var iviNetClass in driver.IviNet.Assembly.Classes)
			WriteClassToXml(writer, iviNetClass);

		foreach(var iviNetInterface in driver.IviNet.Assembly.Interfaces)
			WriteInterfaceToXml(writer, iviNetInterface);

		foreach(var iviNetStruct in driver.IviNet.Assembly.Structs)
			WriteStructToXml(writer, iviNetStruct);

		foreach(var iviNetEnum in driver.IviNet.Assembly.Enums)
			WriteEnumToXml(writer, iviNetEnum);

		foreach(var iviNetException in driver.IviNet.Assembly.Exceptions)
			WriteExceptionToXml(writer, iviNetException);

		foreach(var iviNetDelegate in driver.IviNet.Assembly.Delegates)
			WriteDelegateToXml(writer, iviNetDelegate);

		writer.WriteEndElement();
	}

	private void WriteClassToXml(XmlWriter writer, IviNetClass iviNetClass) {
		WriteTypeToXml(writer, iviNetClass);
	}

	private void WriteInterfaceToXml(XmlWriter writer, IviNetInterface iviNetInterface) {
		WriteTypeToXml(writer, iviNetInterface);
	}

	private void WriteStructToXml(XmlWriter writer, IviNetStruct iviNetStruct) {
		WriteTypeToXml(writer, iviNetStruct);
	}

	private void WriteExceptionToXml(XmlWriter writer, IviNetException iviNetException) {
		WriteTypeToXml(writer, iviNetException);
	}

	private void WriteDelegateToXml(XmlWriter writer, IviNetDelegate iviNetDelegate) {
		WriteTypeToXml(writer, iviNetDelegate);
	}

	/// <summary>
	/// The type's own entry is closed before its members are written, so methods, properties and
	/// events become siblings of the type entry under the members element, not children of it.
	/// </summary>
	private void WriteTypeToXml(XmlWriter writer, IviNetTypeMemberContainer iviNetType) {
		WriteMemberSummaryToXml(writer, 'T', iviNetType.NamespaceQualifiedName, iviNetType.HelpSummary, true);
		WriteIviNetTypeMemberContainerMembersToXml(writer, iviNetType);
	}

	/// <summary>
	/// Enums do not go through WriteTypeToXml; after the type entry, each enum member becomes its
	/// own closed 'F' entry.
	/// </summary>
	private void WriteEnumToXml(XmlWriter writer, IviNetEnum iviNetEnum) {
		WriteMemberSummaryToXml(writer, 'T', iviNetEnum.NamespaceQualifiedName, iviNetEnum.HelpSummary, true);

		foreach(var iviNetEnumMember in iviNetEnum.Members)
			WriteEnumMemberToXml(writer, iviNetEnum, iviNetEnumMember);
	}

	/// <summary>
	/// The field name is the enum's namespace-qualified name, the interned separator, then the
	/// member's own name.
	/// </summary>
	private void WriteEnumMemberToXml(XmlWriter writer, IviNetEnum parentEnum, IviNetEnumMember enumMember) {
		WriteMemberSummaryToXml(writer, 'F', parentEnum.NamespaceQualifiedName + ShiftedTextInterner.ShiftCharsAndIntern("ᒗ") + enumMember.Name, enumMember.HelpSummary, true);
	}

	private void WriteIviNetTypeMemberContainerMembersToXml(XmlWriter writer, IviNetTypeMemberContainer container) {
		foreach(var method in container.Methods)
			WriteMethodToXml(writer, method);

		foreach(var property in container.Properties)
			WritePropertyToXml(writer, property);

		foreach(var events in container.Events)
			WriteEventToXml(writer, events);
	}

	/// <summary>
	/// The entry is left open so that parameter and return elements nest inside it; the
	/// WriteEndElement at the end of this method closes it.
	/// </summary>
	private void WriteMethodToXml(XmlWriter writer, IviNetMethod method) {
		WriteMemberSummaryToXml(writer, 'M',
			idProducer.BuildMemberName(method) +
				idProducer.GetParameterSignature(method),
			method.HelpSummary);

		foreach(var parameter in method.Parameters)
			WriteParameterToXml(writer, parameter);

		// A return element is written only for non-void methods, so a void method's entry holds
		// just its summary and parameters.
		if(method.ReturnValueType != IviNetPrimitiveType.Void)
			writer.WriteElementString(ShiftedTextInterner.ShiftCharsAndIntern("ᓛᓎᓝᓞᓛᓗᓜ"), method.ReturnValueHelpSummary);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Properties build their name suffix with GetParameterSignatureText, not the
	/// GetParameterSignature used for methods; like methods, the entry stays open for the parameter
	/// elements and is closed at the end.
	/// </summary>
	private void WritePropertyToXml(XmlWriter writer, IviNetProperty property) {
		WriteMemberSummaryToXml(writer, 'P',
			idProducer.BuildMemberName(property) +
				idProducer.GetParameterSignatureText(property),
			property.HelpSummary);

		foreach(var parameter in property.Parameters)
			WriteParameterToXml(writer, parameter);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Events carry no parameters here, so the entry is closed right after the summary.
	/// </summary>
	private void WriteEventToXml(XmlWriter writer, IviNetEvent eventToWrite) {
		WriteMemberSummaryToXml(writer, 'E',
			idProducer.BuildMemberName(eventToWrite), eventToWrite.HelpSummary, true);
	}

	private void WriteParameterToXml(XmlWriter writer, IviNetParameter parameter) {
		WriteParameterToXml(writer, parameter.Name, parameter.HelpSummary);
	}

	/// <summary>
	/// Each parameter becomes one element whose name attribute is the parameter name and whose text
	/// content is its help summary.
	/// </summary>
	private void WriteParameterToXml(XmlWriter writer, string parameterName, string helpSummary) {
		writer.WriteStartElement(ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓊᓛᓊᓖ"));
		writer.WriteAttributeString(ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓊᓖᓎ"), parameterName);
		writer.WriteString(helpSummary);
		writer.WriteEndElement();
	}

	/// <summary>
	/// This overload leaves the member element open; every caller must either write nested content
	/// and call WriteEndElement itself or use the overload below with closeElement true, or later
	/// elements end up inside this one.
	/// </summary>
	private void WriteMemberSummaryToXml(XmlWriter writer, char prefixCharacter, string memberName, string helpSummary) {
		writer.WriteStartElement(ShiftedTextInterner.ShiftCharsAndIntern("ᓖᓎᓖᓋᓎᓛ"));
		writer.WriteAttributeString(ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓊᓖᓎ"), string.Format(ShiftedTextInterner.ShiftCharsAndIntern("ᓤᒙᓦᒣᓤᒚᓦ"), prefixCharacter, memberName));

		writer.WriteElementString(ShiftedTextInterner.ShiftCharsAndIntern("ᓜᓞᓖᓖᓊᓛᓢ"), helpSummary);
	}

	/// <summary>
	/// With closeElement false this behaves exactly like the four-argument overload, leaving the
	/// element open.
	/// </summary>
	private void WriteMemberSummaryToXml(XmlWriter writer, char prefixCharacter, string memberName, string helpSummary, bool closeElement) {
		WriteMemberSummaryToXml(writer, prefixCharacter, memberName, helpSummary);

		if(closeElement)
			writer.WriteEndElement();
	}
}

/*
 * Turns an InstrumentClass driver model into XML whose root element is IviClassDriverProject in
 * the class-project schema namespace, by overriding the attribute and element hooks of
 * XmlExporterBase for project settings, capability groups, driver info, IVI-COM and IVI.NET items
 * and IVI-C attributes, errors and warnings. Export checks its argument and hands off to the base
 * Export overload. Across the hooks, attributes holding a default value, empty text, false or a
 * null reference are left out, so a missing attribute stands for that default. One hook reads the
 * driver through the InstrumentClass property, which casts the base Driver.
 */
namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    using System;
    using System.Xml;
    using ObjectModel.IviC;
    using ObjectModel.IviCom;
    using ObjectModel.IviNet;

    /// <summary>
    /// Provides functionality for the serialization of a InstrumentClass object into an XML file.
    /// </summary>
    public class InstrumentClassXmlExporter : XmlExporterBase
    {
        /// <summary>
        /// Gives the base class the root element name and the schema namespace URI used for the
        /// class-project format.
        /// </summary>
        public InstrumentClassXmlExporter()
            : base("IviClassDriverProject", "http://www.driverkit.example/schemas/IviDriverProject/IviClassProject.xsd")
        {
        }

        /// <summary>
        /// Casts the base Driver to InstrumentClass, so it throws InvalidCastException if the
        /// exporter holds a different DriverBase type.
        /// </summary>
        private InstrumentClass InstrumentClass
        {
            get { return (InstrumentClass)this.Driver; }
        }

        /// <summary>
        /// Serializes the InstrumentClass object into an XML string.
        /// </summary>
        /// <param name="instrClass">The class-compliant driver object to serialize.</param>
        /// <returns>A string representing the InstrumentClass object serialized as XML.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public string Export(InstrumentClass instrClass)
        {
            // Checks for null here so the exception names instrClass rather than failing later
            // inside the base export.
            if (instrClass == null)
                throw new ArgumentNullException("instrClass");

            // A class driver project carries no IVI.NET assemblies, so an empty array is passed to
            // the base overload.
            return Export(instrClass, new IviNetAssembly[0]);
        }

        /// <summary>
        /// Writes the project-level attributes: name, id and driverVendor always, and the rest only
        /// when they hold something.
        /// </summary>
        protected override void WriteProjectSettingsAttributes(XmlWriter writer, DriverBase driver)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (driver == null)
                throw new ArgumentNullException("driver");

            // Write Project Name
            writer.WriteAttributeString("name", driver.ProjectName);
            // Write Project Id
            writer.WriteAttributeString("id", driver.ProjectId.ToString());

            writer.WriteAttributeString("driverVendor", driver.DriverVendor);

            if (driver.Copyright.Length > 0)
                writer.WriteAttributeString("copyright", driver.Copyright);
            if (driver.HelpSupportEmail.Length > 0)
                writer.WriteAttributeString("helpSupportEmail", driver.HelpSupportEmail);

            // We only need to serialize assembly signing and key options if they differ from the default values
            if (driver.AssemblySigning != AssemblySigningMode.FullWithNimbusTempKey)
                writer.WriteAttributeString("assemblySigning", driver.AssemblySigning.ToString());

            // Key file paths are written independently, so a project may have a public key file
            // without a private one, or the reverse.
            if (driver.PublicKeyFilePath.Length > 0)
                writer.WriteAttributeString("publicKeyFile", driver.PublicKeyFilePath);
            if (driver.PrivateKeyFilePath.Length > 0)
                writer.WriteAttributeString("privateKeyFile", driver.PrivateKeyFilePath);
        }

        /// <summary>
        /// Base settings elements come first, then one CapabilityGroup element per group in
        /// collection order, so the groups follow the base content in the output.
        /// </summary>
        protected override void WriteProjectSettingsElements(XmlWriter writer, DriverBase driver)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (driver == null)
                throw new ArgumentNullException("driver");

            base.WriteProjectSettingsElements(writer, driver);

            // The cast requires the driver passed in to be an InstrumentClass, or
            // InvalidCastException is thrown.
            InstrumentClass instrClass = (InstrumentClass)driver;

            foreach (CapabilityGroup group in instrClass.CapabilityGroups)
                WriteCapabilityGroup(writer, group);
        }

        /// <summary>
        /// Writes an empty element carrying only name and description, both written even when
        /// empty; unlike the other hooks it does no null checks.
        /// </summary>
        static void WriteCapabilityGroup(XmlWriter writer, CapabilityGroup capabilityGroup)
        {
            writer.WriteStartElement("CapabilityGroup", "http://www.driverkit.example/schemas/IviDriverProject/IviClassProject.xsd");
            writer.WriteAttributeString("name", capabilityGroup.Name);
            writer.WriteAttributeString("description", capabilityGroup.Description);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Version, minimal IVI version and setup upgrade code are always written via ToString;
        /// description is written only when non-empty.
        /// </summary>
        protected override void WriteDriverAttributes(XmlWriter writer, DriverInfo info)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (info == null)
                throw new ArgumentNullException("info");

            writer.WriteAttributeString("version", info.Version.ToString());
            writer.WriteAttributeString("minimalIviVersion", info.MinimalIviVersion.ToString());
            writer.WriteAttributeString("setupUpgradeCode", info.SetupUpgradeCode.ToString());
            if (info.Description.Length > 0)
                writer.WriteAttributeString("description", info.Description);
        }

        /// <summary>
        /// Reuses the common driver attributes, then adds categoryId.
        /// </summary>
        protected override void WriteIviComDriverAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviCom.IviComInfo info)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (info == null)
                throw new ArgumentNullException("info");
            WriteDriverAttributes(writer, info);

            // The category id is read from the exporter's own InstrumentClass.IviCom, not from the
            // info argument, so both must refer to the same driver.
            writer.WriteAttributeString("categoryId", InstrumentClass.IviCom.CategoryId.ToString());
        }

        /// <summary>
        /// Standard driver elements are written before the Assembly element, so readers expecting
        /// that order find it.
        /// </summary>
        protected override void WriteIviNetDriverElements(XmlWriter writer, IviNetInfo info)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (info == null)
                throw new ArgumentNullException("info");

            // Serialize standard driver elements first.
            WriteDriverElements(writer, info);

            // Serialize the IviNet Assembly element.
            WriteIviNetAssembly(writer, info.Assembly);
        }

        /// <summary>
        /// Same ordering as the IVI.NET case: standard driver elements, then the TypeLibrary
        /// element.
        /// </summary>
        protected override void WriteIviComDriverElements(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviCom.IviComInfo info)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (info == null)
                throw new ArgumentNullException("info");

            // Serialize standard driver elements first.
            WriteDriverElements(writer, info);

            // Serialize the IviCom TypeLibrary element.
            WriteIviComTypeLibrary(writer, info.TypeLib);
        }

        /// <summary>
        /// Adds coercion to the base property attributes only when it differs from None, so a
        /// missing attribute means no coercion.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override void WriteIviComPropertyAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviCom.IviComProperty prop)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (prop == null)
                throw new ArgumentNullException("prop");

            base.WriteIviComPropertyAttributes(writer, prop);

            if (prop.Coercion != IviComCoercionLevel.None)
                writer.WriteAttributeString("coercion", prop.Coercion.ToString());
        }

        /// <summary>
        /// Writes the full attribute set itself without calling the base hook. Name and value are
        /// always present, and cross-references and text are added only when set.
        /// </summary>
        protected override void WriteIviComEnumMemberAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviCom.IviComEnumMember member)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (member == null)
                throw new ArgumentNullException("member");

            writer.WriteAttributeString("name", member.Name);
            // The invariant culture keeps the number free of culture-specific formatting; for
            // example a value of -5 is written as "-5" on every machine.
            writer.WriteAttributeString("value", member.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Links to IVI-C enum members, errors and warnings are written as reference strings
            // built by the Get...Reference helpers, not as nested elements.
            if (member.IviCEnumMember != null)
                writer.WriteAttributeString("iviCEnumMemberRef", GetIviCEnumMemberReference(member.IviCEnumMember));

            if (member.IviCError != null)
                writer.WriteAttributeString("iviCErrorRef", GetIviCErrorReference(member.IviCError));

            if (member.IviCWarning != null)
                writer.WriteAttributeString("iviCWarningRef", GetIviCWarningReference(member.IviCWarning));

            if (member.ErrorMessage.Length > 0)
                writer.WriteAttributeString("errorMessage", member.ErrorMessage);
            if (member.HelpSummary.Length > 0)
                writer.WriteAttributeString("helpSummary", member.HelpSummary);
        }

        /// <summary>
        /// Writes every IVI-C attribute field itself without calling a base hook. Name, display
        /// name, type reference and id offset are mandatory, and the rest are omitted at their
        /// defaults.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
        protected override void WriteIviCAttributeAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviC.IviCAttribute attr)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (attr == null)
                throw new ArgumentNullException("attr");

            writer.WriteAttributeString("name", attr.Name);
            writer.WriteAttributeString("displayName", attr.DisplayName);
            writer.WriteAttributeString("iviCTypeRef", GetIviCTypeReference(attr.Type));
            writer.WriteAttributeString("attributeIdOffset", attr.AttributeIdOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (attr.IviComProperty != null)
                writer.WriteAttributeString("iviComTypeMemberRef", GetIviComTypeMemberReference(attr.IviComProperty));

            // ReadWrite is the default and is omitted; for example a ReadOnly attribute produces
            // access="ReadOnly".
            if (attr.Access != PropertyAccess.ReadWrite)
                writer.WriteAttributeString("access", attr.Access.ToString());

            if (attr.Kind != IviCAttributeKind.Standard)
                writer.WriteAttributeString("kind", attr.Kind.ToString());

            // The repeated-capability reference is written only when the attribute is tied to one.
            if (attr.AssociatedRepeatedCapability != null)
                writer.WriteAttributeString("iviRepeatedCapabilityRef", GetIviRepeatedCapabilityReference(attr.AssociatedRepeatedCapability));

            // Both flags are written only when true, so the text is always Boolean.ToString's
            // "True", and absence means false.
            if (attr.Excluded)
                writer.WriteAttributeString("excluded", attr.Excluded.ToString());
            if (attr.Published)
                writer.WriteAttributeString("published", attr.Published.ToString());

            if (attr.Coercion != IviCCoercionLevel.None)
                writer.WriteAttributeString("coercion", attr.Coercion.ToString());

            if (attr.HelpSummary.Length > 0)
                writer.WriteAttributeString("helpSummary", attr.HelpSummary);
        }

        /// <summary>
        /// Writes the error's name and invariant-culture code offset, then its optional COM enum
        /// member reference, message and help summary.
        /// </summary>
        protected override void WriteIviCErrorAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviC.IviCError err)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (err == null)
                throw new ArgumentNullException("err");

            writer.WriteAttributeString("name", err.Name);
            writer.WriteAttributeString("errorCodeOffset", err.ErrorCodeOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (err.IviComEnumMember != null)
                writer.WriteAttributeString("iviComEnumMemberRef", GetIviComEnumMemberReference(err.IviComEnumMember));

            if (err.ErrorMessage.Length > 0)
                writer.WriteAttributeString("errorMessage", err.ErrorMessage);
            if (err.HelpSummary.Length > 0)
                writer.WriteAttributeString("helpSummary", err.HelpSummary);
        }

        /// <summary>
        /// Mirrors the error hook with warningCodeOffset. The warning's Message is stored under the
        /// attribute name errorMessage, the same name the error hook uses.
        /// </summary>
        protected override void WriteIviCWarningAttributes(XmlWriter writer, ZennoVex.IviDriver.ObjectModel.IviC.IviCWarning warning)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (warning == null)
                throw new ArgumentNullException("warning");

            writer.WriteAttributeString("name", warning.Name);
            writer.WriteAttributeString("warningCodeOffset", warning.WarningCodeOffset.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (warning.IviComEnumMember != null)
                writer.WriteAttributeString("iviComEnumMemberRef", GetIviComEnumMemberReference(warning.IviComEnumMember));

            if (warning.Message.Length > 0)
                writer.WriteAttributeString("errorMessage", warning.Message);
            if (warning.HelpSummary.Length > 0)
                writer.WriteAttributeString("helpSummary", warning.HelpSummary);
        }
    }
}

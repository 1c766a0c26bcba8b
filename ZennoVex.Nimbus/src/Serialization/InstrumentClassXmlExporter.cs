namespace ZennoVex.Nimbus.Serialization
{
    using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Xml;
	using EvneVex.Utility;
	using ZennoVex.Nimbus.IviC;
	using ZennoVex.Nimbus.IviCom;
	using ZennoVex.Nimbus.IviNet;

	/// <summary>
	/// XmlExporter is a class that can serialize driver classes to Xml streams that conform to the Nimbus Driver Schema.
	/// </summary>
	public class InstrumentClassXmlExporter : XmlExporter
	{
		#region Construct

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentClassXmlExporter"/> class.
        /// </summary>
        public InstrumentClassXmlExporter()
            : base(EmbeddedResources.Common.InstrumentClassSchemaFilename, EmbeddedResources.ObjectModel.InstrumentClassNamespace)
		{
		}

		#endregion

		#region Nimbus Methods
		/// <summary>
		/// Gets the associated driver class.
		/// </summary>
		private InstrumentClass Cast
		{
			// This cast throws InvalidCastException if the exporter's current driver is not an
			// InstrumentClass.
			get { return (InstrumentClass)this.Driver; }
		}

		/// <summary>
		/// Writes the specified <see cref="InstrumentClass"/> object to a string.
		/// </summary>
		/// <param name="instrClass">
		/// The <see cref="InstrumentClass"/> object to export.
		/// </param>
		/// <returns>
		/// A string that contains the serialized representation of <paramref name="instrClass"/>.
		/// </returns>
		public string Export(InstrumentClass instrClass)
		{
            if (instrClass == null)
            {
                throw new ArgumentNullException("instrClass");
            }

			// An instrument class has no .NET assemblies to export with it, so an empty array is
			// passed.
			return this.Export(instrClass, new IviNetAssembly[0]);
		}

		/// <summary>
		/// Writes optional project settings attributes for the driver.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="driver">
		/// The <see cref="DriverBase"/> object to export from.
		/// </param>
		protected override void WriteProjectSettingsAttributes(XmlWriter writer, DriverBase driver)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

			// Name, id and vendor are always written. The attributes after them are written only
			// when they differ from their defaults.
			writer.WriteAttributeString(EmbeddedResources.Common.ClassNameAttribute, driver.Name);
			writer.WriteAttributeString(EmbeddedResources.Common.ClassIdAttribute, driver.Id.ToString());
			writer.WriteAttributeString(EmbeddedResources.Common.ClassVendorAttribute, driver.Vendor);

            // Empty strings are left out of the output rather than written as empty attributes.
            if (driver.Copyright.Length > 0)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.ClassCopyrightAttribute, driver.Copyright);
            }

            if (driver.HelpSupportEmail.Length > 0)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.ClassHelpSupportEmailAttribute, driver.HelpSupportEmail);
            }

            // FullWithNimbusTempKey is the default signing mode and is not written. Any other mode
            // is saved under its enum name.
            if (driver.AssemblySigning != AssemblySigningMode.FullWithNimbusTempKey)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.ClassAssemblySigningAttribute, driver.AssemblySigning.ToString());
            }

            if (driver.PublicKeyFilePath.Length > 0)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.ClassPublicKeyFilePathAttribute, driver.PublicKeyFilePath);
            }

            if (driver.PrivateKeyFilePath.Length > 0)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.ClassPrivateKeyFilePathAttribute, driver.PrivateKeyFilePath);
            }
		}

		/// <summary>
		/// Writes optional project settings elements for the specified driver.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="driver">
		/// The <see cref="DriverBase"/> object to export from.
		/// </param>
		protected override void WriteProjectSettingsElements(XmlWriter writer, DriverBase driver)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

			// The base elements are written first, and the capability groups come after them in
			// collection order.
			base.WriteProjectSettingsElements(writer, driver);
			// This cast throws if the driver passed in is not an InstrumentClass.
			foreach (CapabilityGroup group in ((InstrumentClass)driver).CapabilityGroups)
			{
				WriteCapabilityGroup(writer, group);
			}
		}

		/// <summary>
		/// Writes a <see cref="CapabilityGroup"/> object to the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="group">
		/// The <see cref="CapabilityGroup"/> object to write.
		/// </param>
		private static void WriteCapabilityGroup(XmlWriter writer, CapabilityGroup group)
		{
            // The namespace passed here is the target namespace of the instrument-class schema.
            writer.WriteStartElement(EmbeddedResources.Common.CapabilityGroupElement, EmbeddedResources.ObjectModel.InstrumentClassNamespace);
			writer.WriteAttributeString(EmbeddedResources.Common.CapabilityGroupNameAttribute, group.Name);
			writer.WriteAttributeString(EmbeddedResources.Common.CapabilityGroupDescriptionAttribute, group.Description);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes optional driver attribute to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The parent <see cref="XmlWriter"/> object.
		/// </param>
		/// <param name="info">
		/// The <see cref="DriverInfoBase"/> object to write.
		/// </param>
		protected override void WriteDriverAttributes(XmlWriter writer, DriverInfoBase info)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

			// The version and the setup upgrade code are always written. The description is
			// written only when it is not empty.
			writer.WriteAttributeString(EmbeddedResources.Common.DriverVersionAttribute, info.Version.ToString());

			// Note: For consistency with ADE and Nimbus, note the use of toString("D") on the "D"ecimal
			// GUID representation.
			writer.WriteAttributeString(EmbeddedResources.Common.DriverSetupUpgradeCodeAttribute, info.SetupUpgradeCode.ToString());

            if (info.Description.Length > 0)
            {
                writer.WriteAttributeString(EmbeddedResources.Common.DriverDescriptionAttribute, info.Description);
            }
		}

		/// <summary>
		/// Writes optional attributes for the specified <see cref="IviComInfo"/> object to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="info">
		/// The <see cref="IviComInfo"/> object to write.
		/// </param>
		protected override void WriteIviComDriverAttributes(XmlWriter writer, IviComInfo info)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

			// The shared driver attributes are written first, and the COM category id is added
			// after them.
			this.WriteDriverAttributes(writer, info);

			// Note: For consistency with ADE and Nimbus, note the use of toString("D") on the "D"ecimal
			// GUID representation.
			writer.WriteAttributeString(EmbeddedResources.Common.DriverCategoryIdAttribute, this.Cast.IviCom.CategoryId.ToString());
		}

		/// <summary>
		/// Writes elements for the specified <see cref="IviNetInfo"/> object to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="info">
		/// The <see cref="IviNetInfo"/> object to write.
		/// </param>
		protected override void WriteIviNetDriverElements(XmlWriter writer, IviNetInfo info)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

			this.WriteDriverElements(writer, info);
			this.WriteIviNetAssembly(writer, info.Assembly);
		}

		/// <summary>
		/// Writes elements for the specified <see cref="IviComInfo"/> object to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="info">
		/// The <see cref="IviComInfo"/> object to write.
		/// </param>
		protected override void WriteIviComDriverElements(XmlWriter writer, IviComInfo info)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

			this.WriteDriverElements(writer, info);
			this.WriteIviComTypeLibrary(writer, info.TypeLib);
		}

		/// <summary>
		/// Writes optional attributes for the specified <see cref="IviComProperty"/> object to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="prop">
		/// The <see cref="IviComProperty"/> object to write.
		/// </param>
		protected override void WriteIviComPropertyAttributes(XmlWriter writer, IviComProperty prop)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

			// Default behavior
			base.WriteIviComPropertyAttributes(writer, prop);

			if (prop.Coercion != CoercionStyleEx.None)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.IviComPropertyCoercionAttribute, prop.Coercion.ToString());
			}
		}

		/// <summary>
		/// Writes optional attributes for the specified <see cref="IviComEnumMember"/> object to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="member">
		/// The <see cref="IviComEnumMember"/> object to write.
		/// </param>
		protected override void WriteIviComEnumMemberAttributes(XmlWriter writer, IviComEnumMember member)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

			writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberNameAttribute, member.Name);
			// The invariant culture keeps the number free of locale-specific formatting, so the
			// file reads back the same on any machine.
			writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberValueAttribute, member.Value.ToString(CultureInfo.InvariantCulture));

			// Optional attribute IviCEnumMember="<enum>.<enum member>"
			if (null != member.IviCEnumMember)
			{
				// Each of the three reference attributes is written only when its link is set, and
				// more than one can be present on the same member.
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberIviCEnumMemberReferenceAttribute, GetIviCEnumMemberReference(member.IviCEnumMember));
			}

			// Optional attribute IviCError="<iviError>.<iviError member>"
			if (null != member.IviCError)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberIviCErrorReferenceAttribute, GetIviCErrorReference(member.IviCError));
			}

			// Optional attribute IviCWarning="<iviWarning>.<iviWarning member>"
			if (null != member.IviCWarning)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberIviCWarningReferenceAttribute, GetIviCWarningReference(member.IviCWarning));
			}

			// Optional attribute ErrorMessage = "obtained from Error Repsository"
			if (member.ErrorMessage.Length > 0)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberErrorMessageAttribute, member.ErrorMessage);
			}

			if (member.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberHelpSummaryAttribute, member.HelpSummary);
			}
		}

		/// <summary>
		/// Writes optional attributes for the specified IVI error to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="err">
		/// The <see cref="IviCError"/> object to write.
		/// </param>
		protected override void WriteIviCErrorAttributes(XmlWriter writer, IviCError err)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (err == null)
            {
                throw new ArgumentNullException("err");
            }

			writer.WriteAttributeString(EmbeddedResources.Common.IviCElementNameAttribute, err.Name);
			// The invariant culture is used for the offset for the same reason as for the enum
			// value.
			writer.WriteAttributeString(EmbeddedResources.Common.IviCErrorCodeOffsetAttribute, err.ErrorCodeOffset.ToString(CultureInfo.InvariantCulture));

			// Optional attribute ErrorMessage = "obtained from Error Repsository"
			if (err.ErrorMessage.Length > 0)
			{
				// Errors reuse the enum member attribute names for the message and the help
				// summary.
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberErrorMessageAttribute, err.ErrorMessage);
			}

			if (err.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberHelpSummaryAttribute, err.HelpSummary);
			}
		}

		/// <summary>
		/// Writes optional attributes for the specified IVI warning to the specified <see cref="XmlWriter"/> object.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> object to write to.
		/// </param>
		/// <param name="warning">
		/// The <see cref="IviCWarning"/> object to write.
		/// </param>
		protected override void WriteIviCWarningAttributes(XmlWriter writer, IviCWarning warning)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (warning == null)
            {
                throw new ArgumentNullException("warning");
            }

			writer.WriteAttributeString(EmbeddedResources.Common.IviCElementNameAttribute, warning.Name);
			writer.WriteAttributeString(EmbeddedResources.Common.IviCWarningCodeOffsetAttribute, warning.WarningCodeOffset.ToString(CultureInfo.InvariantCulture));

			// Optional attribute ErrorMessage = "obtained from Error Repsository"
			if (warning.Message.Length > 0)
			{
				// A warning's Message is saved under the same ErrorMessage attribute name that
				// errors use.
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberErrorMessageAttribute, warning.Message);
			}

			if (warning.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString(EmbeddedResources.Common.EnumMemberHelpSummaryAttribute, warning.HelpSummary);
			}
		}
	#endregion
	}
}

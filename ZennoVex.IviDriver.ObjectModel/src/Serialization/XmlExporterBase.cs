using System.Xml;
using System.Diagnostics;
using System.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.IviDriver.ObjectModel.IviC;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
	/// <summary>
	/// This base class serializes a driver to an XML string.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class XmlExporterBase
	{
		private string projectElementName;
		private string ns;
		private IviNetAssembly[] importedAssembliesToEmbed;

		//============================================================
		// Construction
		//============================================================

		/// <summary>
		/// This constructor initializes the private fields for this class.
		/// </summary>
		/// <param name="projectElementName">Name of the element for the top-level project element as string.</param>
		/// <param name="ns">The XML namespace for this project as string.</param>
		/// <exception cref="ArgumentNullException"><paramref name="projectElementName"/> parameter
		/// must not be null.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="ns"/> parameter must not be null.</exception>
		protected XmlExporterBase(string projectElementName, string ns)
		{
			// Both values are required, because every element this class writes uses them.
			if (projectElementName == null)
			{
				throw new ArgumentNullException("projectElementName");
			}
			if (ns == null)
			{
				throw new ArgumentNullException("ns");
			}

			this.projectElementName = projectElementName;
			this.ns = ns;
		}

		//============================================================
		// Properties
		//============================================================

		/// <summary>
		/// Gets the driver currently being exported.
		/// </summary>
		protected DriverBase Driver { get; private set; }

		//============================================================
		// Methods
		//============================================================

		/// <summary>
		/// This method writes the specified driver to a complete XML document in a string.
		/// It uses the other methods of this class to produce the final string, which is then
		/// returned.
		/// </summary>
		/// <param name="driver">Driver to export as DriverBase.</param>
		/// <param name="importedAssembliesToEmbed">Any imported assemblies to fully embed
		/// into the XML.</param>
		/// <returns>Returns the XML string of the driver as string.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="driver"/> parameter must not be
		/// null.</exception>
		protected string Export(DriverBase driver, params IviNetAssembly[] importedAssembliesToEmbed)
		{
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			// Driver holds the driver currently being exported. Subclass overrides can read it
			// while the export is in progress.
			this.Driver = driver;
			// This is stored for the whole export because the assembly writers and
			// GetIviNetTypeReference all consult it. It is also why an instance should run one
			// Export at a time.
			this.importedAssembliesToEmbed = importedAssembliesToEmbed;

			// The output is indented with two spaces and has no XML declaration, so the returned
			// string can be embedded or saved directly.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "  ";
			settings.Encoding = Encoding.Default;
			settings.OmitXmlDeclaration = true;

			StringBuilder xml = new StringBuilder();
			// Disposing the writer flushes everything into the StringBuilder. The string must
			// therefore be read only after the using block ends.
			using (XmlWriter writer = XmlWriter.Create(xml, settings))
			{
				// WriteProject writes exactly one root element, which gives a well-formed
				// document.
				this.WriteProject(writer, driver);
			}

			string retval = xml.ToString();

			return retval;
		}

		/// <summary>
		/// This method validates the specified driver using a variety of rules.
		/// </summary>
		/// <param name="driver">Driver to validate as DriverBase.</param>
		[Conditional("DEBUG")]
		protected virtual void Validate(DriverBase driver)
		{
			// This check is compiled only into DEBUG builds, because of the Conditional attribute.
			// Release callers get no validation from it.
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}
		}

		/// <summary>
		/// This method writes the top-level project element to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteProject(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			// The root element name and namespace come from the subclass, through the constructor.
			// Every child element is written into the same namespace through this.ns.
			writer.WriteStartElement(this.projectElementName, this.ns);
			writer.WriteAttributeString("nimbusVersion", NimbusVersions.Current.ToString());
			// Project settings come first, followed by the .NET, COM and C drivers in that order.
			// Each driver flavour is written only when the project holds it.
			this.WriteProjectSettings(writer, driver);

			//
			// Write out the IviNet driver, if specified.
			//
			if (driver.IviNet != null)
			{
				this.WriteIviNetDriver(writer, driver);
			}

			//
			// Write out the IviCom driver, if specified.
			//
			if (driver.IviCom != null)
			{
				this.WriteIviComDriver(writer, driver);
			}

			//
			// Write out the IviC driver, if specified.
			//
			if (driver.IviC != null)
			{
				this.WriteIviCDriver(writer, driver);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the project settings to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected virtual void WriteProjectSettings(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			writer.WriteStartElement("projectSettings", this.ns);
			this.WriteProjectSettingsAttributes(writer, driver);
			this.WriteProjectSettingsElements(writer, driver);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the project settings attributes.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteProjectSettingsAttributes(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			writer.WriteAttributeString("projectName", driver.ProjectName);
			writer.WriteAttributeString("projectId", driver.ProjectId.ToString());
			writer.WriteAttributeString("driverVendor", driver.DriverVendor);
			writer.WriteAttributeString("instrumentManufacturer", driver.InstrumentManufacturer);
			writer.WriteAttributeString("defaultInstrumentModel", driver.DefaultInstrumentModel);
			writer.WriteAttributeString("scpiCompliant", driver.ScpiCompliant.ToString());

			// The optional string settings are written only when they are non-empty. A reader must
			// therefore treat a missing attribute as an empty string. These strings are read
			// through Length, so they must not be null.
			if (driver.Copyright.Length > 0)
            {
				writer.WriteAttributeString("copyright", driver.Copyright);
			}

			if (driver.CommandDefaultIntegerSpecifier.Length > 0)
            {
				writer.WriteAttributeString("commandDefaultIntegerSpecifier", driver.CommandDefaultIntegerSpecifier);
			}

			if (driver.CommandDefaultFloatSpecifier.Length > 0)
            {
				writer.WriteAttributeString("commandDefaultFloatSpecifier", driver.CommandDefaultFloatSpecifier);
			}

			if (driver.CommandDefaultBooleanTrue.Length > 0)
            {
				writer.WriteAttributeString("commandDefaultBooleanTrue", driver.CommandDefaultBooleanTrue);
			}

			if (driver.CommandDefaultBooleanFalse.Length > 0)
            {
				writer.WriteAttributeString("commandDefaultBooleanFalse", driver.CommandDefaultBooleanFalse);
			}

			if (driver.ResponseDefaultIntegerSpecifier.Length > 0)
            {
				writer.WriteAttributeString("responseDefaultIntegerSpecifier", driver.ResponseDefaultIntegerSpecifier);
			}

			if (driver.ResponseDefaultFloatSpecifier.Length > 0)
            {
				writer.WriteAttributeString("responseDefaultFloatSpecifier", driver.ResponseDefaultFloatSpecifier);
			}

			if (driver.HelpSupportEmail.Length > 0)
            {
				writer.WriteAttributeString("helpSupportEmail", driver.HelpSupportEmail);
			}

			// FullWithNimbusTempKey is the value that is left out. A reader must take a missing
			// assemblySigning attribute to mean that value.
			if (driver.AssemblySigning != AssemblySigningMode.FullWithNimbusTempKey)
			{
				writer.WriteAttributeString("assemblySigning", driver.AssemblySigning.ToString());
			}

			if (driver.PublicKeyFilePath.Length > 0)
            {
				writer.WriteAttributeString("publicKeyFilePath", driver.PublicKeyFilePath);
			}

			if (driver.PrivateKeyFilePath.Length > 0)
            {
				writer.WriteAttributeString("privateKeyFilePath", driver.PrivateKeyFilePath);
			}
		}

		/// <summary>
		/// This method writes the project settings elements.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteProjectSettingsElements(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			//
			// Write out source code control information.
			//
			if (!this.IsDefaultScc(driver.Scc))
            {
				this.WriteScc(writer, driver.Scc);
			}

			//
			// Write out LXI info.
			//
			if (!this.IsDefaultLxi(driver.Lxi))
            {
				this.WriteLxi(writer, driver.Lxi);
			}

			//
			// Write out additional driver info.
			//
			foreach (IviInstrumentClassInfo info in driver.IviInstrumentClasses)
            {
				this.WriteIviInstrumentClass(writer, info);
			}

			//
			// Write out instrument families.
			//
			foreach (InstrumentFamily family in driver.InstrumentFamilies)
            {
				this.WriteInstrumentFamily(writer, family);
			}

			//
			// Write out global repeated capabilities.
			//
			foreach (RepeatedCapability repCap in driver.RepeatedCapabilities)
            {
				this.WriteRepeatedCapability(writer, repCap);
			}

			//
			// Write out design validation.
			//
			if (!this.IsDefaultDesignValidation(driver.DesignValidation))
			{
				this.WriteDesignValidation(writer, driver.DesignValidation);
			}
		}

		/// <summary>
		/// This method returns true if the specified source code control info
		/// is in its default state and does not need to be written out.
		/// The default state is for the source code control info to not have
		/// its properties set.
		/// </summary>
		/// <param name="scc">Source code control object to evaluate as
		/// SourceCodeControl.</param>
		/// <returns>Returns true to indicate that the specified source code
		/// control object is in its default state and doesn't need to be
		/// written out.</returns>
		protected virtual bool IsDefaultScc(SourceCodeControl scc)
		{
			if (scc == null)
			{
				throw new ArgumentNullException("scc");
			}

			// An scc element is written only when at least one of its four strings is non-empty.
			// If any one of them is set, WriteScc writes all four, including the empty ones.
			return scc.AuxPath.Length == 0 &&
				scc.LocalPath.Length == 0 &&
				scc.ProjectName.Length == 0 &&
				scc.Provider.Length == 0;
		}

		/// <summary>
		/// This method returns true if the specified LXI info object is in its default
		/// state and does not need to be written out.  The default state is for the
		/// LXI info to not have its properties set.
		/// </summary>
		/// <param name="lxi">LXI object to evaluate as LxiInfo.</param>
		/// <returns>Returns true to indicate that the specified LXI object is in its
		/// default state and doesn't need to be written out.</returns>
		protected virtual bool IsDefaultLxi(LxiInfo lxi)
		{
			if (lxi == null)
			{
				throw new ArgumentNullException("lxi");
			}
			// An lxi element is left out only when the level is Type0 and there is no sync info.
			// WriteLxi applies the same two tests to decide which of its parts to write.
			return lxi.ComplianceLevel == LxiComplianceLevel.Type0 && lxi.IviLxiSync == null;
		}

		private void WriteLxi(XmlWriter writer, LxiInfo lxi)
		{
            writer.WriteStartElement("lxi", this.ns);
			// Type0 is the compliance level that is left out.
			if (lxi.ComplianceLevel != LxiComplianceLevel.Type0)
			{
				writer.WriteAttributeString("complianceLevel", lxi.ComplianceLevel.ToString());
			}

			if (lxi.IviLxiSync != null)
			{
				this.WriteIviLxiSync(writer, lxi.IviLxiSync);
			}
			writer.WriteEndElement();
		}

		private void WriteIviLxiSync(XmlWriter writer, IviLxiSyncInfo iviLxiSync)
		{
			writer.WriteStartElement("iviLxiSync", this.ns);
			this.WriteIviLxiSyncAttributes(writer, iviLxiSync);
			this.WriteIviSpecification(writer, iviLxiSync);

			//
			// Write out capability groups.
			//
			foreach (CapabilityGroup capGroup in iviLxiSync.CapabilityGroups)
			{
				this.WriteIviCapabilityGroup(writer, capGroup);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the IVI LXI Synchronization Specification attributes.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI specification info as IviSpecificationInfo.</param>
		protected virtual void WriteIviLxiSyncAttributes(XmlWriter writer, IviSpecificationInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteAttributeString("name", info.Name);
			writer.WriteAttributeString("version", info.Version.ToString());
		}

		private void WriteIviSpecification(XmlWriter writer, IviSpecificationInfo iviSpec)
		{

			//
			// Write out IviNet driver, if specified.
			//
			if (iviSpec.IviNet != null)
			{
				this.WriteIviNetInstrumentClass(writer, iviSpec.IviNet);
			}

			//
			// Write out IviCom driver, if specified.
			//
			if (iviSpec.IviCom != null)
			{
				this.WriteIviComInstrumentClass(writer, iviSpec.IviCom);
			}

			//
			// Write out IviC driver, if specified.
			//
			if (iviSpec.IviC != null)
			{
				this.WriteIviCInstrumentClass(writer, iviSpec.IviC);
			}
		}

		private void WriteIviInstrumentClass(XmlWriter writer, IviInstrumentClassInfo info)
		{
			writer.WriteStartElement("iviInstrumentClassInfo", this.ns);
			this.WriteIviInstrumentClassAttributes(writer, info);
			this.WriteIviSpecification(writer, info);

			//
			// Write out capability groups.
			//
			foreach (CapabilityGroup capGroup in info.CapabilityGroups)
			{
				this.WriteIviCapabilityGroup(writer, capGroup);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the IVI instrument class attributes.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI instrument class info as IviInstrumentClassInfo.</param>
		protected virtual void WriteIviInstrumentClassAttributes(XmlWriter writer, IviInstrumentClassInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteAttributeString("name", info.Name);
			writer.WriteAttributeString("version", info.Version.ToString());
		}

		private void WriteIviNetInstrumentClass(XmlWriter writer, IviNetInstrumentClassInfo info)
		{
			writer.WriteStartElement("iviNetInstrumentClassInfo", this.ns);
			writer.WriteAttributeString("assemblyName", info.AssemblyName);
			if (info.RootInterface != null)
			{
				string rootIntf = this.GetIviNetTypeReference(info.RootInterface);
				writer.WriteAttributeString("rootInterface", rootIntf);
			}

			writer.WriteEndElement();
		}

		private void WriteIviComInstrumentClass(XmlWriter writer, IviComInstrumentClassInfo info)
        {
            writer.WriteStartElement("iviComInstrumentClassInfo", this.ns);
			writer.WriteAttributeString("typeLibName", info.TypeLibName);
			writer.WriteAttributeString("categoryId", info.CategoryId.ToString());
			if (info.RootInterface != null)
			{
				string rootIntf = this.GetIviComTypeReference(info.RootInterface);
				writer.WriteAttributeString("rootInterface", rootIntf);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified IviC instrument class info to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI instrument class info as IviC InstrumentClassInfo.</param>
		protected virtual void WriteIviCInstrumentClass(XmlWriter writer, IviCInstrumentClassInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

            writer.WriteStartElement("iviCInstrumentClassInfo", this.ns);
			writer.WriteAttributeString("prefix", info.Prefix);
			// The C base values are always written, even when zero, unlike the COM type library
			// codes. This method and WriteIviCLibraryAttributes write them in different attribute
			// orders.
			writer.WriteAttributeString("attributeIdBase",
                info.AttributeIdBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("errorCodeBase",
                info.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("warningCodeBase",
                info.WarningCodeBase.ToString(CultureInfo.InvariantCulture));

			writer.WriteEndElement();
        }

		/// <summary>
		/// This method writes the specified capability group to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cap">Capability group as CapabilityGroup.</param>
		protected virtual void WriteIviCapabilityGroup(XmlWriter writer, CapabilityGroup cap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cap == null)
			{
				throw new ArgumentNullException("cap");
			}

			writer.WriteStartElement("iviCapabilityGroup", this.ns);
			writer.WriteAttributeString("name", cap.Name);
			if (cap.Description.Length > 0)
            {
				writer.WriteAttributeString("description", cap.Description);
            }

			// Only true is written, so a missing attribute means false. The other boolean flags
			// written below follow the same rule.
			if (cap.IsSupported == true)
			{
				writer.WriteAttributeString("isSupported", cap.IsSupported.ToString());
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This methods returns true if the specified design validation instance is
		/// in its default state and does not have to be written out.
		/// </summary>
		/// <param name="designValidation">Design validation instance to evaluate as
		/// DesignValidation.</param>
		/// <returns>Returns true to indicate that the specified design validation object
		/// is in its default state and doesn't need to be written out.</returns>
		protected virtual bool IsDefaultDesignValidation(DesignValidation designValidation)
		{
			if (designValidation == null)
			{
				throw new ArgumentNullException("designValidation");
			}
			// The default state is enabled with no excluded rules. A disabled validation with no
			// exclusions is still written out, so that enabled="False" is kept.
			return designValidation.Enabled && designValidation.ExcludedRules.Count == 0;
		}

		/// <summary>
		/// This method writes the driver's source code control info to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="scc">Source code control to write as SourceCodeControl.</param>
		protected virtual void WriteScc(XmlWriter writer, SourceCodeControl scc)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (scc == null)
			{
				throw new ArgumentNullException("scc");
			}

			writer.WriteStartElement("scc", this.ns);
			writer.WriteAttributeString("provider", scc.Provider);
			writer.WriteAttributeString("projectName", scc.ProjectName);
			writer.WriteAttributeString("localPath", scc.LocalPath);
			writer.WriteAttributeString("auxPath", scc.AuxPath);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified design validation instance to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="designValidation">Design validation instance to write out
		/// as DesignValidation.</param>
		protected virtual void WriteDesignValidation(XmlWriter writer,
			DesignValidation designValidation)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (designValidation == null)
			{
				throw new ArgumentNullException("designValidation");
			}

			writer.WriteStartElement("designValidation", this.ns);
			// The enabled flag is always written, because this element appears only when the
			// validation is not in its default state.
			writer.WriteAttributeString("enabled", designValidation.Enabled.ToString());
			foreach (string rule in designValidation.ExcludedRules)
			{
				this.WriteDesignValidationExcludedRule(writer, rule);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified design validation rule exclusion to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="rule">Rule to exclude as String.</param>
		protected virtual void WriteDesignValidationExcludedRule(XmlWriter writer, string rule)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}

			writer.WriteStartElement("designValidationExcludedRule", this.ns);
			writer.WriteAttributeString("name", rule);
			writer.WriteEndElement();
		}


		/// <summary>
		/// This method writes a friendly name to underlying instrument class names
		/// to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="family">Instrument Family to serialize as InstrumentFamily.</param>
		protected virtual void WriteInstrumentFamily(XmlWriter writer, InstrumentFamily family)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (family == null)
			{
				throw new ArgumentNullException("family");
			}

			writer.WriteStartElement("instrumentFamily", this.ns);
			writer.WriteAttributeString("name", family.Name);

			foreach (string model in family.Models)
			{
				this.WriteInstrumentModel(writer, model);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes an instrument model to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model to write as String.</param>
		protected virtual void WriteInstrumentModel(XmlWriter writer, string model)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			writer.WriteStartElement("instrumentModel", this.ns);
			writer.WriteAttributeString("name", model);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified repeated capability to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="repCap">Repeated capability to serialize as RepeatedCapability.</param>
		protected virtual void WriteRepeatedCapability(XmlWriter writer, RepeatedCapability repCap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (repCap == null)
			{
				throw new ArgumentNullException("repCap");
			}

			writer.WriteStartElement("iviRepeatedCapability", this.ns);

			this.WriteRepeatedCapabilityAttributes(writer, repCap);
			this.WriteRepeatedCapabilityElements(writer, repCap);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified repeated capability to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="repCap">Repeated capability to serialize as RepeatedCapability.</param>
		protected virtual void WriteRepeatedCapabilityAttributes(XmlWriter writer,
			RepeatedCapability repCap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (repCap == null)
			{
				throw new ArgumentNullException("repCap");
			}

			writer.WriteAttributeString("name", repCap.Name);
			writer.WriteAttributeString("style", repCap.Style.ToString());
			if (repCap.Description.Length > 0)
            {
				writer.WriteAttributeString("description", repCap.Description);
			}

			if (repCap.Parent != null)
			{
				writer.WriteAttributeString("parentIviRepeatedCapabilityRef",
					this.GetIviRepeatedCapabilityReference(repCap.Parent));
			}

			if (repCap.IsDynamic == true)
			{
				writer.WriteAttributeString("isDynamic", repCap.IsDynamic.ToString());
			}
		}

		/// <summary>
		/// This method writes the elements of the specified repeated capability to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="repCap">Repeated capability to serialize as RepeatedCapability.</param>
		protected virtual void WriteRepeatedCapabilityElements(XmlWriter writer,
			RepeatedCapability repCap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (repCap == null)
			{
				throw new ArgumentNullException("repCap");
			}
			foreach (string physicalName in repCap.PhysicalNameLists)
			{
				this.WritePhysicalName(writer, physicalName);
			}
		}

		/// <summary>
		/// This method writes the specified physical name list member.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="physicalName">Physical name as String.</param>
		protected virtual void WritePhysicalName(XmlWriter writer, string physicalName)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (physicalName == null)
			{
				throw new ArgumentNullException("physicalName");
			}

			writer.WriteStartElement("physicalNameListMember", this.ns);
			writer.WriteAttributeString("name", physicalName);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified driver to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteIviNetDriver(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			writer.WriteStartElement("iviNetDriver", this.ns);

			this.WriteIviNetDriverAttributes(writer, driver.IviNet);
			this.WriteIviNetDriverElements(writer, driver.IviNet);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI-NET driver info as IviNetInfo.</param>
		protected virtual void WriteIviNetDriverAttributes(XmlWriter writer, IviNetInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			this.WriteDriverAttributes(writer, info);
		}

		/// <summary>
		/// This method writes the elements of the specified driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI-NET driver info as IviNetInfo.</param>
		protected virtual void WriteIviNetDriverElements(XmlWriter writer, IviNetInfo info)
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

			//
			// Write out the set of other assemblies that were referenced.  Imported
			// assemblies are skipped unless they are to be embedded.
			//
            foreach (IviNetAssembly refAsm in info.Assembly.GetAllReferencedAssemblies())
			{
				// Evaluation short-circuits here: non-imported assemblies are always written, and
				// Contains is consulted only for imported ones. importedAssembliesToEmbed must not
				// be null at this point. Export assigns it from a params array, which is empty
				// rather than null when no assemblies are passed.
				if (!refAsm.IsImported ||
                    this.importedAssembliesToEmbed.Contains(refAsm))
				{
                    this.WriteIviNetAssembly(writer, refAsm);
				}
			}
		}

		/// <summary>
		/// This method writes the attributes of the specified driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">Driver info as DriverInfo.</param>
		protected virtual void WriteDriverAttributes(XmlWriter writer, DriverInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteAttributeString("version", info.Version.ToString());
			writer.WriteAttributeString("minimalIviVersion", info.MinimalIviVersion.ToString());
			writer.WriteAttributeString("ioProvider", info.IOProvider.ToString());
			writer.WriteAttributeString("setupUpgradeCode", info.SetupUpgradeCode.ToString());

			if (info.Description.Length > 0)
            {
				writer.WriteAttributeString("description", info.Description);
            }

			if (info.IOCustomClassName.Length > 0)
            {
				writer.WriteAttributeString("ioCustomClassName", info.IOCustomClassName);
            }

			if (info.IOCustomInterfaceName.Length > 0)
            {
				writer.WriteAttributeString("ioCustomInterfaceName", info.IOCustomInterfaceName);
            }
		}

		/// <summary>
		/// This method writes the elements of the specified driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">Driver info as DriverInfo.</param>
		protected virtual void WriteDriverElements(XmlWriter writer, DriverInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
		}

		/// <summary>
		/// This method writes the specified IVI-NET assembly to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="asm">Assembly to serialize as IviNetAssembly.</param>
		protected virtual void WriteIviNetAssembly(XmlWriter writer, IviNetAssembly asm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (asm == null)
			{
				throw new ArgumentNullException("asm");
			}

			writer.WriteStartElement("assembly", this.ns);

			this.WriteIviNetAssemblyAttributes(writer, asm);
			this.WriteIviNetAssemblyElements(writer, asm);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified assembly to
		/// the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="asm">Assembly to serialize as IviNetAssembly.</param>
		protected virtual void WriteIviNetAssemblyAttributes(XmlWriter writer, IviNetAssembly asm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (asm == null)
			{
				throw new ArgumentNullException("asm");
			}

			writer.WriteAttributeString("name", asm.Name);
			writer.WriteAttributeString("fileName", asm.FileName);
			writer.WriteAttributeString("version", asm.Version.ToString());

			//
			// Determine default namespace.  If this assembly is an imported assembly
			// being embedded, then this assembly must use an empty string as
			// its default namespace, because the XML schemas do not allow
			// imported .NET assemblies to use any namespace.
			//
			if (this.importedAssembliesToEmbed.Contains(asm))
			{
				// An embedded imported assembly always gets an empty default namespace, whatever
				// its own DefaultNamespace holds, so that its types stay valid against the XML
				// schema. This test must agree with the one in GetIviNetTypeReference, which also
				// treats embedded assemblies as local.
				writer.WriteAttributeString("defaultNamespace", string.Empty);
			}
			else
			{
				writer.WriteAttributeString("defaultNamespace", asm.DefaultNamespace);
			}

			// Write RootInterface
			if (asm.RootInterface != null)
			{
				string rootIntf = this.GetIviNetTypeReference(asm.RootInterface);
				writer.WriteAttributeString("rootInterfaceRef", rootIntf);
			}

			// Write RootClass
			if (asm.RootClass != null)
			{
				string rootClass = this.GetIviNetTypeReference(asm.RootClass);
				writer.WriteAttributeString("rootClassRef", rootClass);
			}

			if (asm.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", asm.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified assembly to
		/// the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="asm">Assembly to serialize as IviNetAssembly.</param>
		protected virtual void WriteIviNetAssemblyElements(XmlWriter writer, IviNetAssembly asm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (asm == null)
			{
				throw new ArgumentNullException("asm");
			}

			foreach (IviNetAssembly refAsm in asm.ReferencedAssemblies)
			{
				this.WriteIviNetReferencedAssembly(writer, refAsm);
			}

			foreach (IviNetClass iviNetClass in asm.Classes)
			{
				this.WriteIviNetClass(writer, iviNetClass);
			}

			foreach (IviNetInterface intf in asm.Interfaces)
			{
				this.WriteIviNetInterface(writer, intf);
			}

			foreach (IviNetStruct iviNetStruct in asm.Structs)
			{
				this.WriteIviNetStruct(writer, iviNetStruct);
			}

			foreach (IviNetDelegate del in asm.Delegates)
			{
				this.WriteIviNetDelegate(writer, del);
			}

			foreach (IviNetEnum iviNetEnum in asm.Enums)
			{
				this.WriteIviNetEnum(writer, iviNetEnum);
			}

			foreach (IviNetException ex in asm.Exceptions)
			{
				this.WriteIviNetException(writer, ex);
			}

			// Custom fields come after every type group in the assembly.
			this.WriteCustomFields(writer, asm.CustomFields);
		}

		/// <summary>
		/// This method writes the specified interface to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialzie as IviNetInterface.</param>
		protected virtual void WriteIviNetInterface(XmlWriter writer, IviNetInterface intf)
		{
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            writer.WriteStartElement("iviNetInterface", this.ns);

            this.WriteIviNetInterfaceAttributes(writer, intf);
            this.WriteIviNetInterfaceElements(writer, intf);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified interface to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialize as IviNetInterface.</param>
		protected virtual void WriteIviNetInterfaceAttributes(XmlWriter writer,
			IviNetInterface intf)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			this.WriteIviNetTypeMemberContainerAttributes(writer, intf);

			//
			// Write out associated repeated capability.
			//
			if (intf.AssociatedRepeatedCapability != null)
			{
				writer.WriteAttributeString("iviRepeatedCapabilityRef",
					this.GetIviRepeatedCapabilityReference(intf.AssociatedRepeatedCapability));
			}

			if (intf.IsFreestanding == true)
			{
				writer.WriteAttributeString("isFreestanding", intf.IsFreestanding.ToString());
			}

			if (intf.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", intf.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified interface to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialize as IviNetInterface.</param>
		protected virtual void WriteIviNetInterfaceElements(XmlWriter writer, IviNetInterface intf)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			this.WriteIviNetTypeMemberContainerElements(writer, intf);
			this.WriteCustomFields(writer, intf.CustomFields);
		}


		/// <summary>
		/// This method writes the specified class to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviNetClass.</param>
		protected virtual void WriteIviNetClass(XmlWriter writer,
			IviNetClass cls)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			writer.WriteStartElement("iviNetClass", this.ns);

			this.WriteIviNetClassAttributes(writer, cls);
			this.WriteIviNetClassElements(writer, cls);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified class to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviNetClass.</param>
		protected virtual void WriteIviNetClassAttributes(XmlWriter writer,
			IviNetClass cls)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			this.WriteIviNetTypeMemberContainerAttributes(writer, cls);

			// Write BaseClass
			if (cls.NamespaceQualifiedName != IviNetBase.ObjectFullName &&
				(cls.BaseClass != null && cls.BaseClass.NamespaceQualifiedName !=
					IviNetBase.ObjectFullName))
			{
				string baseClsRef =
					this.GetIviNetTypeReference(cls.BaseClass);
				writer.WriteAttributeString("baseClassRef", baseClsRef);
			}

			if (cls.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", cls.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified class to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviNetClass.</param>
		protected virtual void WriteIviNetClassElements(XmlWriter writer,
			IviNetClass cls)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}
			this.WriteIviNetTypeMemberContainerElements(writer, cls);
			this.WriteCustomFields(writer, cls.CustomFields);
		}

		/// <summary>
		/// This method writes the specified method to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize as IviNetMethod.</param>
		protected virtual void WriteIviNetMethod(XmlWriter writer,
			IviNetMethod meth)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (meth == null)
			{
				throw new ArgumentNullException("meth");
			}

			writer.WriteStartElement("iviNetMethod", this.ns);

			this.WriteIviNetMethodAttributes(writer, meth);
			this.WriteIviNetMethodElements(writer, meth);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified method to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize as IviNetMethod.</param>
		protected virtual void WriteIviNetMethodAttributes(XmlWriter writer,
			IviNetMethod meth)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (meth == null)
			{
				throw new ArgumentNullException("meth");
			}

			this.WriteIviNetMethodAndPropertyBaseAttributes(writer, meth);

			writer.WriteAttributeString("returnValueTypeRef",
                this.GetIviNetTypeReference(meth.ReturnValueType));

			// Only non-public visibility is written, so a missing attribute means public.
			if (meth.Visibility != MemberVisibility.Public)
			{
				writer.WriteAttributeString("visibility", meth.Visibility.ToString());
			}

			//
			// Write out IviC references.
			//

			if (meth.IviCFunction != null)
			{
				writer.WriteAttributeString("iviCFunctionRef",
					this.GetIviCFunctionReference(meth.IviCFunction));
			}

			if (meth.ReturnValueIviCParameter != null)
			{
				writer.WriteAttributeString("returnValueIviCParameterRef",
					this.GetIviCFunctionParameterReference(meth.ReturnValueIviCParameter));
			}

			//
			// Write other attributes.
			//
			if (meth.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", meth.Kind.ToString());
			}

			if (meth.ReturnValueHelpSummary.Length > 0)
			{
				writer.WriteAttributeString("returnValueHelpSummary", meth.ReturnValueHelpSummary);
			}

			if (meth.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", meth.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified method to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize as IviNetMethod.</param>
		protected virtual void WriteIviNetMethodElements(XmlWriter writer, IviNetMethod meth)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (meth == null)
			{
				throw new ArgumentNullException("meth");
			}

			//
			// First write out the elements of the base class.
			//
			this.WriteSupportedMap(writer, meth.SupportedMap);

			//
			// Write out generic parameters.
			//
			this.WriteIviNetGenericParameters(writer, meth.GenericArguments);

			//
			// Write out the parameters.
			//
			foreach (IviNetParameter param in meth.Parameters)
			{
				this.WriteIviNetParameter(writer, param);
			}

			//
			// Write out the implemented interface members.
			//
			this.WriteImplementedInterfaceMembers(writer, meth.ImplementedInterfaceMembers);

			//
			// Write out the instrument commands.
			//
			this.WriteMethodInstrumentCommandMap(writer, meth.InstrumentCommandMap);

			//
			// Write out the state cache.
			//
			if (!this.IsDefaultStateCache(meth.Cache))
            {
				this.WriteStateCache(writer, meth.Cache);
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, meth.CustomFields);
		}

		/// <summary>
		/// This method writes the specified implemented interface members to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="members">Implemented interface members to serialize to as
		/// IEnumerable(IviNetTypeMember).</param>
		protected virtual void WriteImplementedInterfaceMembers(XmlWriter writer,
			IEnumerable<IviNetTypeMember> members)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (members == null)
			{
				throw new ArgumentNullException("members");
			}

            foreach (IviNetTypeMember intfMember in members)
			{
				this.WriteImplementedInterfaceMember(writer, intfMember);
			}
		}

		/// <summary>
		/// This method writes an implemented interface member reference to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">IviNet type member to serialize to.</param>
		protected virtual void WriteImplementedInterfaceMember(XmlWriter writer,
			IviNetTypeMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}
			// This element is written without this.ns. Every other element here passes the project
			// namespace.
			writer.WriteStartElement("iviNetImplementedInterfaceMemberRef");
			writer.WriteAttributeString("iviNetTypeMemberRef",
				this.GetIviNetTypeMemberReference(member));
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the contents of the specified instrument command map to
		/// the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="commandMap">Instrument command map to serialize to as
		/// ModelSpecificCollection(MethodInstrumentCommandInfo).</param>
		protected virtual void WriteMethodInstrumentCommandMap(XmlWriter writer,
			ModelSpecificCollection<MethodInstrumentCommandInfo> commandMap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (commandMap == null)
			{
				throw new ArgumentNullException("commandMap");
			}

			foreach (string model in commandMap.Keys)
			{
				// Entries follow the key order of the collection, so the output order depends on
				// how ModelSpecificCollection enumerates its keys.
				this.WriteMethodInstrumentCommandMapEntry(writer, model, commandMap[model]);
			}
		}

		/// <summary>
		/// This method writes the contents of the specified instrument command map to
		/// the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="commandMap">Instrument command map to serialize to as
		/// ModelSpecificCollection(PropertyInstrumentCommandInfo).</param>
		protected virtual void WritePropertyInstrumentCommandMap(XmlWriter writer,
			ModelSpecificCollection<PropertyInstrumentCommandInfo> commandMap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (commandMap == null)
			{
				throw new ArgumentNullException("commandMap");
			}

			foreach (string model in commandMap.Keys)
			{
				this.WritePropertyInstrumentCommandMapEntry(writer, model, commandMap[model]);
			}
		}

		/// <summary>
		/// This method writes the attributes of the specified IVI-NET method or
		/// property to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="methOrProp">Method or property to serialize as IviNetMethodAndPropertyBase.</param>
		protected virtual void WriteIviNetMethodAndPropertyBaseAttributes(XmlWriter writer,
			IviNetMethodAndPropertyBase methOrProp)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (methOrProp == null)
			{
				throw new ArgumentNullException("methOrProp");
			}

			this.WriteIviNetTypeMemberAttributes(writer, methOrProp);

			//
			// Write out associated repeated capability.
			//
			if (methOrProp.AssociatedRepeatedCapability != null)
			{
				writer.WriteAttributeString("iviRepeatedCapabilityRef",
					this.GetIviRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability));
			}

			// Manual is the implementation style that is left out. A reader must default to
			// Manual.
			if (methOrProp.ImplementationStyle != ImplementationStyle.Manual)
			{
				writer.WriteAttributeString("implementationStyle",
					methOrProp.ImplementationStyle.ToString());
			}

			if (methOrProp.IsStatic == true)
			{
				writer.WriteAttributeString("isStatic", methOrProp.IsStatic.ToString());
			}

			if (methOrProp.AllowNull == true)
			{
				writer.WriteAttributeString("allowNull", methOrProp.AllowNull.ToString());
			}

		}

		/// <summary>
		/// This method writes the attributes of the specified member to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Member to serialize as IviNetTypeMember.</param>
		protected virtual void WriteIviNetTypeMemberAttributes(XmlWriter writer,
			IviNetTypeMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			writer.WriteAttributeString("name", member.Name);

			//
			// Write out the capability group reference.
			//
			if (member.CapabilityGroup != null)
			{
				writer.WriteAttributeString("iviCapabilityGroupRef",
					this.GetCapabilityGroupReference(member.CapabilityGroup));
			}
		}

		/// <summary>
		/// This method writes the specified supported map to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="supportedMap">Supported map to serialize to as ModelSpecificCollection(SupportedInfo).</param>
		protected virtual void WriteSupportedMap(XmlWriter writer,
			ModelSpecificCollection<SupportedInfo> supportedMap)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (supportedMap == null)
			{
				throw new ArgumentNullException("supportedMap");
			}

			// Nothing is written for a default map. A reader that finds no supportedMapEntry must
			// therefore treat the member as supported for every model.
			if (!IsDefaultSupportedMap(supportedMap))
			{
                foreach (string model in supportedMap.Keys)
				{
					this.WriteSupportedMapEntry(writer, model, supportedMap[model]);
				}
			}
		}

		/// <summary>
		/// This method writes the specified parameter to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Parameter to serialize to as IviNetParameter.</param>
		protected virtual void WriteIviNetParameter(XmlWriter writer,
			IviNetParameter param)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			writer.WriteStartElement("iviNetParameter", this.ns);

			this.WriteIviNetParameterAttributes(writer, param);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified parameter to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Parameter to serialize to as IviNetParameter.</param>
		protected virtual void WriteIviNetParameterAttributes(XmlWriter writer,
			IviNetParameter param)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			writer.WriteAttributeString("name", param.Name);
			writer.WriteAttributeString("typeRef", this.GetIviNetTypeReference(param.Type));

			// Write IviC Refs
			if (param.IviCParameter != null)
			{
				writer.WriteAttributeString("iviCParameterRef", this.GetIviCFunctionParameterReference(param.IviCParameter));
			}
			if (param.IviCGetterParameter != null)
			{
				writer.WriteAttributeString("iviCGetterParameterRef", this.GetIviCFunctionParameterReference(param.IviCGetterParameter));
			}
			if (param.IviCSetterParameter != null)
			{
				writer.WriteAttributeString("iviCSetterParameterRef", this.GetIviCFunctionParameterReference(param.IviCSetterParameter));
			}

			// Write Other Attributes
			if (param.IsOut == true)
			{
				writer.WriteAttributeString("isOut", param.IsOut.ToString());
			}

			if (param.IsVarArgs == true)
			{
				writer.WriteAttributeString("isVarArgs", param.IsVarArgs.ToString());
			}

			if (param.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", param.Kind.ToString());
			}

			if (param.AllowNull == true)
			{
				writer.WriteAttributeString("allowNull", param.AllowNull.ToString());
			}

			if (param.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", param.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified property to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviNetProperty.</param>
		protected virtual void WriteIviNetProperty(XmlWriter writer,
			IviNetProperty prop)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			writer.WriteStartElement("iviNetProperty", this.ns);

			this.WriteIviNetPropertyAttributes(writer, prop);
			this.WriteIviNetPropertyElements(writer, prop);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified property to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviNetProperty.</param>
		protected virtual void WriteIviNetPropertyAttributes(XmlWriter writer,
			IviNetProperty prop)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			this.WriteIviNetMethodAndPropertyBaseAttributes(writer, prop);

			writer.WriteAttributeString("typeRef", this.GetIviNetTypeReference(prop.Type));

			// Write Visibility
			if (prop.GetterVisibility != MemberVisibility.Public)
			{
				writer.WriteAttributeString("getterVisibility", prop.GetterVisibility.ToString());
			}
			if (prop.SetterVisibility != MemberVisibility.Public)
			{
				writer.WriteAttributeString("setterVisibility", prop.SetterVisibility.ToString());
			}

			// Write IviC Refs
			if (prop.IviCAttribute != null)
			{
				writer.WriteAttributeString("iviCAttributeRef", this.GetIviCAttributeReference(prop.IviCAttribute));
			}
			if (prop.IviCGetterFunction != null)
			{
				writer.WriteAttributeString("iviCGetterFunctionRef", this.GetIviCFunctionReference(prop.IviCGetterFunction));
			}
			if (prop.IviCSetterFunction != null)
			{
				writer.WriteAttributeString("iviCSetterFunctionRef", this.GetIviCFunctionReference(prop.IviCSetterFunction));
			}
			if (prop.IviCGetterParameter != null)
			{
				writer.WriteAttributeString("iviCGetterParameterRef", this.GetIviCFunctionParameterReference(prop.IviCGetterParameter));
			}
			if (prop.IviCSetterParameter != null)
			{
				writer.WriteAttributeString("iviCSetterParameterRef", this.GetIviCFunctionParameterReference(prop.IviCSetterParameter));
			}

			//
			// Write out Access.
			//
			if (prop.Access != PropertyAccess.ReadWrite)
			{
				writer.WriteAttributeString("access", prop.Access.ToString());
			}

			//
			// Write other attributes.
			//
			if (prop.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", prop.Kind.ToString());
			}

			if (prop.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", prop.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified property to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviNetProperty.</param>
		protected virtual void WriteIviNetPropertyElements(XmlWriter writer,
			IviNetProperty prop)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			//
			// First write out the elements of the base class.
			//
			this.WriteSupportedMap(writer, prop.SupportedMap);

			//
			// Write out the parameters.
			//
			foreach (IviNetParameter param in prop.Parameters)
			{
				this.WriteIviNetParameter(writer, param);
			}

			//
			// Write out the implemented interface members.
			//
			this.WriteImplementedInterfaceMembers(writer, prop.ImplementedInterfaceMembers);

			//
			// Write out the instrument commands.
			//
			this.WritePropertyInstrumentCommandMap(writer, prop.InstrumentCommandMap);

			//
			// Write out the state cache.
			//
			if (!this.IsDefaultStateCache(prop.Cache))
            {
				this.WriteStateCache(writer, prop.Cache);
			}

			//
			// Write out the range check.
			//
			if (!this.IsDefaultRangeCheck(prop.RangeCheck))
            {
				this.WriteRangeCheck(writer, prop.RangeCheck);
			}

			//
			// Write out simulation.
			//
			if (!this.IsDefaultSimulation(prop.Simulation))
			{
				this.WriteSimulation(writer, prop.Simulation);
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, prop.CustomFields);
		}

		/// <summary>
		/// This method writes the specified event to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="evt">Event to serialize to as IviNetEvent.</param>
		protected virtual void WriteIviNetEvent(XmlWriter writer,
			IviNetEvent evt)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (evt == null)
			{
				throw new ArgumentNullException("evt");
			}

			writer.WriteStartElement("iviNetEvent", this.ns);

			this.WriteIviNetEventAttributes(writer, evt);
			this.WriteIviNetEventElements(writer, evt);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified event to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="evt">Event to serialize to as IviNetEvent.</param>
		protected virtual void WriteIviNetEventAttributes(XmlWriter writer,
			IviNetEvent evt)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (evt == null)
			{
				throw new ArgumentNullException("evt");
			}

			this.WriteIviNetTypeMemberAttributes(writer, evt);

			//
			// Write out the event delegate type.
			//
			writer.WriteAttributeString("delegateTypeRef",
				this.GetIviNetTypeReference(evt.Delegate));

			if (evt.Visibility != MemberVisibility.Public)
			{
				writer.WriteAttributeString("visibility", evt.Visibility.ToString());
			}

			if (evt.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", evt.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified event to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="evt">Event to serialize to as IviNetEvent.</param>
		protected virtual void WriteIviNetEventElements(XmlWriter writer,
			IviNetEvent evt)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (evt == null)
			{
				throw new ArgumentNullException("evt");
			}

			this.WriteSupportedMap(writer, evt.SupportedMap);
			this.WriteImplementedInterfaceMembers(writer, evt.ImplementedInterfaceMembers);
			this.WriteCustomFields(writer, evt.CustomFields);
		}

		/// <summary>
		/// This method writes the attributes of the specified type member container to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviNetTypeMemberContainer.</param>
		protected virtual void WriteIviNetTypeMemberContainerAttributes(XmlWriter writer,
			IviNetTypeMemberContainer type)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			this.WriteIviNetTypeAttributes(writer, type);
		}

		/// <summary>
		/// This method writes the elements of the specified type to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviNetTypeMemberContainer.</param>
		protected virtual void WriteIviNetTypeMemberContainerElements(XmlWriter writer,
			IviNetTypeMemberContainer type)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			this.WriteIviNetTypeElements(writer, type);

			//
			// Write out base interfaces.
			//
			foreach (IviNetInterface baseIntf in type.BaseInterfaces)
			{
				writer.WriteStartElement("iviNetBaseInterface", this.ns);
				writer.WriteAttributeString("typeRef",
					this.GetIviNetTypeReference(baseIntf));
				writer.WriteEndElement();
			}

			//
			// Write out members (constructors first, then other methods,
			// then indexer properties, then other properties, then events).
			//
			foreach (IviNetMethod meth in type.Methods.Where(IsConstructorMethod))
			{
				this.WriteIviNetMethod(writer, meth);
			}

			foreach (IviNetMethod meth in type.Methods.Where(IsNotConstructorMethod))
			{
				this.WriteIviNetMethod(writer, meth);
			}

			foreach (IviNetProperty prop in type.Properties.Where(IsIndexerProperty))
			{
				this.WriteIviNetProperty(writer, prop);
			}

			foreach (IviNetProperty prop in type.Properties.Where(IsNotIndexerProperty))
			{
				this.WriteIviNetProperty(writer, prop);
			}

			foreach (IviNetEvent evt in type.Events)
			{
				this.WriteIviNetEvent(writer, evt);
			}
		}

		/// <summary>
		/// This method writes the attributes of the specified type to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviNetType.</param>
		protected virtual void WriteIviNetTypeAttributes(XmlWriter writer,
			IviNetType type)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			writer.WriteAttributeString("name", type.Name);
			if (type.Namespace.Length > 0)
			{
				writer.WriteAttributeString("namespace", type.Namespace);
			}

			//
			// Write out parent type.
			//
			if (type.IsNested == true)
			{
				writer.WriteAttributeString("parentTypeRef",
					this.GetIviNetTypeReference(type.ParentType));
			}

			//
			// Write out published.  Since the default is false, just write out the
			// value if it's true, since there's no need to explicitly write out false.
			//
			if (type.Published == true)
			{
				writer.WriteAttributeString("published", type.Published.ToString());
			}
		}

		/// <summary>
		/// This method writes the elements of the specified type to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviNetType.</param>
		protected virtual void WriteIviNetTypeElements(XmlWriter writer,
			IviNetType type)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			//
			// Write out generic parameters.
			//
			this.WriteIviNetGenericParameters(writer, type.GenericArguments.Cast<IviNetGenericParameter>());
		}

		/// <summary>
		/// This method writes the elements of the specified generic parameters
		/// to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="genericParams">Generic parameters to serialize as IEnumerable(IviNetGenericParameter).</param>
		protected virtual void WriteIviNetGenericParameters(XmlWriter writer,
			IEnumerable<IviNetGenericParameter> genericParams)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (genericParams == null)
			{
				throw new ArgumentNullException("genericParams");
			}

			foreach (IviNetGenericParameter genericParam in genericParams)
			{
				this.WriteIviNetGenericParameter(writer, genericParam);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified generic parameter
		/// to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="genericParam">Generic parameter to serialize as IviNetGenericParameter.</param>
		protected virtual void WriteIviNetGenericParameter(XmlWriter writer,
			IviNetGenericParameter genericParam)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (genericParam == null)
			{
				throw new ArgumentNullException("genericParam");
			}

			writer.WriteStartElement("iviNetGenericParameter", this.ns);
			writer.WriteAttributeString("name", genericParam.Name);
			if (genericParam.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", genericParam.HelpSummary);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified delegate to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="del">Delegate to serialize to as IviNetDelegate.</param>
		protected virtual void WriteIviNetDelegate(XmlWriter writer, IviNetDelegate del)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (del == null)
			{
				throw new ArgumentNullException("del");
			}

			writer.WriteStartElement("iviNetDelegate", this.ns);

			this.WriteIviNetDelegateAttributes(writer, del);
			this.WriteIviNetDelegateElements(writer, del);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified delegate to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="del">Delegate to serialize to as IviNetDelegate.</param>
		protected virtual void WriteIviNetDelegateAttributes(XmlWriter writer,
			IviNetDelegate del)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (del == null)
			{
				throw new ArgumentNullException("del");
			}

			// Delegates and exceptions reuse the class writers for their attributes and elements,
			// so they get the same baseClassRef rule.
			this.WriteIviNetClassAttributes(writer, del);
		}

		/// <summary>
		/// This method writes the elements of the specified delegate to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="del">Delegate to serialize to as IviNetDelegate.</param>
		protected virtual void WriteIviNetDelegateElements(XmlWriter writer,
			IviNetDelegate del)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (del == null)
			{
				throw new ArgumentNullException("del");
			}

			this.WriteIviNetClassElements(writer, del);
		}

		/// <summary>
		/// This method writes the specified enumeration to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviNetEnum.</param>
		protected virtual void WriteIviNetEnum(XmlWriter writer, IviNetEnum enm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			writer.WriteStartElement("iviNetEnum", this.ns);

			this.WriteIviNetEnumAttributes(writer, enm);
			this.WriteIviNetEnumElements(writer, enm);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified enum to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviNetEnum.</param>
		protected virtual void WriteIviNetEnumAttributes(XmlWriter writer,
			IviNetEnum enm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			this.WriteIviNetTypeAttributes(writer, enm);
			if (enm.UnderlyingType != null)
			{
				writer.WriteAttributeString("underlyingTypeRef",
					this.GetIviNetTypeReference(enm.UnderlyingType));
			}

			if (enm.IsBitField == true)
			{
				writer.WriteAttributeString("isBitField", enm.IsBitField.ToString());
			}

			//
			// Write out IviC reference.
			//
			if (enm.IviCEnum != null)
			{
				writer.WriteAttributeString("iviCEnumRef",
					this.GetIviCEnumTypeReference(enm.IviCEnum));
			}

			if (enm.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", enm.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified enum to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviNetEnum.</param>
		protected virtual void WriteIviNetEnumElements(XmlWriter writer,
			IviNetEnum enm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			this.WriteIviNetTypeElements(writer, enm);

			//
			// Write out the enumeration members.
			//
			foreach (IviNetEnumMember enumMember in enm.Members)
			{
				this.WriteIviNetEnumMember(writer, enumMember);
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, enm.CustomFields);
		}

		/// <summary>
		/// This method writes the specified enumeration member to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize to as IviNetEnumMember.</param>
		protected virtual void WriteIviNetEnumMember(XmlWriter writer,
			IviNetEnumMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			writer.WriteStartElement("iviNetEnumMember", this.ns);

			this.WriteIviNetEnumMemberAttributes(writer, member);
			this.WriteIviNetEnumMemberElements(writer, member);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified enum member to
		/// the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize to as IviNetEnumMember.</param>
		protected virtual void WriteIviNetEnumMemberAttributes(XmlWriter writer,
			IviNetEnumMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			writer.WriteAttributeString("name", member.Name);
			writer.WriteAttributeString("value", member.Value.ToString(CultureInfo.InvariantCulture));

			//
			// Write out IviC enumeration member reference.
			//
			if (member.IviCEnumMember != null)
			{
				writer.WriteAttributeString("iviCEnumMemberRef",
					this.GetIviCEnumMemberReference(member.IviCEnumMember));
			}

			if (member.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", member.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified enum member to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize to as IviNetEnumMember.</param>
		protected virtual void WriteIviNetEnumMemberElements(XmlWriter writer,
			IviNetEnumMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			//
			// Write out the instrument commands for each model.
			//
			foreach (string model in member.InstrumentCommandMap.Keys)
			{
				this.WriteEnumMemberCommandInfo(writer, model,
					member.InstrumentCommandMap[model]);
			}
		}

		/// <summary>
		/// This method writes the specified structure to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="st">Structure to serialize to as IviNetStruct.</param>
		protected virtual void WriteIviNetStruct(XmlWriter writer, IviNetStruct st)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (st == null)
			{
				throw new ArgumentNullException("st");
			}

			writer.WriteStartElement("iviNetStruct", this.ns);

			this.WriteIviNetStructAttributes(writer, st);
			this.WriteIviNetStructElements(writer, st);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified structure to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="st">Structure to serialize to as IviNetStruct.</param>
		protected virtual void WriteIviNetStructAttributes(XmlWriter writer,
			IviNetStruct st)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (st == null)
			{
				throw new ArgumentNullException("st");
			}

			this.WriteIviNetTypeMemberContainerAttributes(writer, st);

			if (st.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", st.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the elements of the specified structure to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="st">Structure to serialize to as IviNetStruct.</param>
		protected virtual void WriteIviNetStructElements(XmlWriter writer,
			IviNetStruct st)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (st == null)
			{
				throw new ArgumentNullException("st");
			}

            this.WriteIviNetTypeMemberContainerElements(writer, st);
            this.WriteCustomFields(writer, st.CustomFields);
		}

		/// <summary>
		/// This method writes the specified exception to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="ex">Exception to serialize to as IviNetException.</param>
		protected virtual void WriteIviNetException(XmlWriter writer, IviNetException ex)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (ex == null)
			{
				throw new ArgumentNullException("ex");
			}

			writer.WriteStartElement("iviNetException", this.ns);

            this.WriteIviNetExceptionAttributes(writer, ex);
            this.WriteIviNetExceptionElements(writer, ex);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified exception to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="ex">Exception to serialize to as IviNetException.</param>
		protected virtual void WriteIviNetExceptionAttributes(XmlWriter writer,
			IviNetException ex)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (ex == null)
			{
				throw new ArgumentNullException("ex");
			}

			this.WriteIviNetClassAttributes(writer, ex);
		}

		/// <summary>
		/// This method writes the elements of the specified exception to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="ex">Exception to serialize to as IviNetException.</param>
		protected virtual void WriteIviNetExceptionElements(XmlWriter writer,
			IviNetException ex)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (ex == null)
			{
				throw new ArgumentNullException("ex");
			}

			this.WriteIviNetClassElements(writer, ex);
		}

		/// <summary>
		/// This method writes the specified referenced assembly to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="refAsm">Assembly to serialize as IviNetAssembly.</param>
		protected virtual void WriteIviNetReferencedAssembly(XmlWriter writer,
			IviNetAssembly refAsm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (refAsm == null)
			{
				throw new ArgumentNullException("refAsm");
			}

			writer.WriteStartElement("iviNetReferencedAssembly", this.ns);

			this.WriteIviNetReferencedAssemblyAttributes(writer, refAsm);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified referencec assembly to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="refAsm">Assembly to serialize as IviNetAssembly.</param>
		protected virtual void WriteIviNetReferencedAssemblyAttributes(XmlWriter writer,
			IviNetAssembly refAsm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (refAsm == null)
			{
				throw new ArgumentNullException("refAsm");
			}

			// Embedded imported assemblies are checked first, before the IsImported branch,
			// because they are imported too. Swapping the two checks would write them as plain
			// framework references with useAssemblyNamespace true.
			if (this.importedAssembliesToEmbed.Contains(refAsm))
			{
				//
				// If this is an imported assembly, change the assembly name from being
				// an imported .NET Framework assembly to a local driver assembly.  The
				// XSI schema will not allow imports of .NET Framework assemblies.
				//
				AssemblyName afName = new AssemblyName(
					string.Format(CultureInfo.InvariantCulture, "{0}.v{1}", refAsm.ImportedAssembly.GetName().Name,
						refAsm.ImportedAssembly.GetName().Version));
				writer.WriteAttributeString("assemblyName", afName.FullName);
				writer.WriteAttributeString("useAssemblyNamespace",
					false.ToString(CultureInfo.InvariantCulture));
				return;
			}

			// A referenced assembly that is imported and not embedded keeps its real full name,
			// and it is flagged to use its own assembly namespace.
			if (refAsm.IsImported)
			{
				writer.WriteAttributeString("assemblyName",
					refAsm.ImportedAssembly.GetName().FullName);
				writer.WriteAttributeString("useAssemblyNamespace",
					true.ToString(CultureInfo.InvariantCulture));
				return;
			}

			// Local driver assemblies use the same "Name.vVersion" form as embedded imported ones,
			// so a reader can resolve both in one way.
			AssemblyName name = new AssemblyName(
				string.Format(CultureInfo.InvariantCulture, "{0}.v{1}", refAsm.Name, refAsm.Version));
			writer.WriteAttributeString("assemblyName", name.FullName);
			writer.WriteAttributeString("useAssemblyNamespace",
				false.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// This method writes the specified IviCom driver to the specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteIviComDriver(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			writer.WriteStartElement("iviComDriver", this.ns);

			this.WriteIviComDriverAttributes(writer, driver.IviCom);
			this.WriteIviComDriverElements(writer, driver.IviCom);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified IviCom driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI-COM driver info as IviComInfo.</param>
		protected virtual void WriteIviComDriverAttributes(XmlWriter writer, IviComInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			this.WriteDriverAttributes(writer, info);

			if (info.MatlabWrapperEnabled == true)
			{
				writer.WriteAttributeString("matlabWrapperEnabled",
					info.MatlabWrapperEnabled.ToString());
			}

			// The primary instrument class is referenced by specification name.
			if (info.MatlabPrimaryInstrumentClass != null)
			{
				writer.WriteAttributeString("matlabPrimaryInstrumentClassRef",
					GetIviSpecificationReference(
						info.MatlabPrimaryInstrumentClass));
			}
		}

		/// <summary>
		/// This method writes the elements of the specified IviCom driver to the
		/// specified writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI-COM driver as IviComInfo.</param>
		protected virtual void WriteIviComDriverElements(XmlWriter writer,
			IviComInfo info)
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

			//
			// Write out any referenced type libraries that weren't already written
			// out with the primary type library.  Referenced type libraries that are
			// imported are skipped.
			//
            foreach (IviComTypeLibrary refTypeLib in info.TypeLib.GetAllReferencedTypeLibraries())
            {
                // Imported type libraries are never written in full. They appear only as
                // iviComReferencedTypeLibrary references.
                if (!refTypeLib.IsImported)
                {
                    this.WriteIviComTypeLibrary(writer, refTypeLib);
                }
            }
		}

		/// <summary>
		/// This method writes the specified type library to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="typeLib">Type library to serialize as IviComTypeLibrary.</param>
		protected virtual void WriteIviComTypeLibrary(XmlWriter writer, IviComTypeLibrary typeLib)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (typeLib == null)
			{
				throw new ArgumentNullException("typeLib");
			}

			writer.WriteStartElement("iviComTypeLibraryInfo", this.ns);

			this.WriteIviComTypeLibraryAttributes(writer, typeLib);
			this.WriteIviComTypeLibraryElements(writer, typeLib);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method the specified type library attributes to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="typeLib">Type library to serialize as IviComTypeLibrary.</param>
		protected virtual void WriteIviComTypeLibraryAttributes(XmlWriter writer, IviComTypeLibrary typeLib)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (typeLib == null)
			{
				throw new ArgumentNullException("typeLib");
			}

			writer.WriteAttributeString("name", typeLib.Name);
			writer.WriteAttributeString("libraryUuid", typeLib.LibraryUuid.ToString());
			writer.WriteAttributeString("versionMajor",
				typeLib.VersionMajor.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("versionMinor",
				typeLib.VersionMinor.ToString(CultureInfo.InvariantCulture));

			writer.WriteAttributeString("fileName", typeLib.FileName);
			writer.WriteAttributeString("namespace", typeLib.Namespace);

			//
			// Write out .NET assembly types/classes.
			//
			writer.WriteAttributeString("assemblyName", typeLib.AssemblyName);
			writer.WriteAttributeString("assemblyFileName", typeLib.AssemblyFileName);

			// Zero means the value is not set and is left out, and the same applies to the help
			// context id. Nonzero values are written in invariant culture, so no group separators
			// appear.
			if (typeLib.ErrorCodeBase != 0)
			{
				writer.WriteAttributeString("errorCodeBase",
					typeLib.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
			}

			if (typeLib.WarningCodeBase != 0)
			{
				writer.WriteAttributeString("warningCodeBase",
					typeLib.WarningCodeBase.ToString(CultureInfo.InvariantCulture));
			}

			if (typeLib.HelpContextId != 0)
			{
				writer.WriteAttributeString("helpContextId",
					typeLib.HelpContextId.ToString(CultureInfo.InvariantCulture));
			}

			if (typeLib.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", typeLib.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified type library elements to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="typeLib">Type library to serialize as IviComTypeLibrary.</param>
		protected virtual void WriteIviComTypeLibraryElements(XmlWriter writer, IviComTypeLibrary typeLib)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (typeLib == null)
			{
				throw new ArgumentNullException("typeLib");
			}

			//
			// Write out nested type libraries.
			//
			foreach (IviComTypeLibrary refTypeLib in typeLib.ReferencedTypeLibraries)
			{
				this.WriteIviComReferencedTypeLibrary(writer, refTypeLib);
			}

			//
			// Write out interface types.
			//
			foreach (IviComInterface intfType in typeLib.Interfaces)
			{
				this.WriteIviComInterface(writer, intfType);
			}

			//
			// Write out enumeration types.
			//
			foreach (IviComEnum enm in typeLib.Enums)
            {
                this.WriteIviComEnum(writer, enm);
			}

			//
			// Write out coclass types.
			//
			foreach (IviComClass cls in typeLib.Classes)
			{
				this.WriteIviComClass(writer, cls);
			}

			//
			// Write out error and code codes enum.
			//
			if (typeLib.ErrorAndWarningCodesEnum != null)
			{
				writer.WriteStartElement("errorAndWarningCodesEnum", this.ns);
				this.WriteIviComEnum(writer, typeLib.ErrorAndWarningCodesEnum);
				writer.WriteEndElement();
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, typeLib.CustomFields);
		}

		/// <summary>
		/// This method writes the specified interface to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialize as IviComInterface.</param>
		protected virtual void WriteIviComInterface(XmlWriter writer, IviComInterface intf)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			writer.WriteStartElement("iviComInterface", this.ns);

			this.WriteIviComInterfaceAttributes(writer, intf);
			this.WriteIviComInterfaceElements(writer, intf);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified interface to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialize as IviComInterface.</param>
		protected virtual void WriteIviComInterfaceAttributes(XmlWriter writer, IviComInterface intf)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            this.WriteIviComUserDefinedTypeAttributes(writer, intf);

            if (intf.BaseInterface != null)
            {
                string baseIntfRef = this.GetIviComTypeReference(intf.BaseInterface);
                writer.WriteAttributeString("baseInterfaceRef", baseIntfRef);
            }

            if (intf.ReplacedInterface != null)
            {
                string replacedIntfRef = this.GetIviComTypeReference(intf.ReplacedInterface);
                writer.WriteAttributeString("replacedInterfaceRef", replacedIntfRef);
            }

            if (intf.Published == true)
            {
                writer.WriteAttributeString("published", intf.Published.ToString());
            }

            if (intf.HelpContextId != 0)
            {
                writer.WriteAttributeString("helpContextId",
                    intf.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            if (intf.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", intf.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the element of the specified interface to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="intf">Interface to serialize as IviComInterface.</param>
		protected virtual void WriteIviComInterfaceElements(XmlWriter writer, IviComInterface intf)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			this.WriteIviComTypeElements(writer, intf);

            //
            // Write out methods.
            //
            foreach (IviComMethod meth in intf.Methods)
            {
                this.WriteIviComMethod(writer, meth);
            }

            //
            // Write out properties.
            //
            foreach (IviComProperty prop in intf.Properties)
            {
                this.WriteIviComProperty(writer, prop);
            }

            //
            // Write out custom fields.
            //
            this.WriteCustomFields(writer, intf.CustomFields);
		}

		/// <summary>
		/// This method writes the specified class to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviComClass.</param>
		protected virtual void WriteIviComClass(XmlWriter writer, IviComClass cls)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			writer.WriteStartElement("iviComClass", this.ns);

			this.WriteIviComClassAttributes(writer, cls);
			this.WriteIviComClassElements(writer, cls);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified class to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviComClass.</param>
        protected virtual void WriteIviComClassAttributes(XmlWriter writer, IviComClass cls)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }

            this.WriteIviComUserDefinedTypeAttributes(writer, cls);

            writer.WriteAttributeString("progId", cls.ProgId);
            if (cls.DefaultInterface != null)
            {
                string defaultIntfRef = this.GetIviComTypeReference(cls.DefaultInterface);
                writer.WriteAttributeString("defaultInterfaceRef", defaultIntfRef);
            }

            if (cls.HelpContextId != 0)
            {
                writer.WriteAttributeString("helpContextId",
                    cls.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            if (cls.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", cls.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the element of the specified class to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="cls">Class to serialize as IviComClass.</param>
        protected virtual void WriteIviComClassElements(XmlWriter writer, IviComClass cls)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

            this.WriteIviComTypeElements(writer, cls);

            foreach (IviComInterface baseIntf in cls.BaseInterfaces)
            {
                string baseIntfRef = this.GetIviComTypeReference(baseIntf);
                writer.WriteStartElement("iviComBaseInterface", this.ns);
                writer.WriteAttributeString("iviComInterfaceRef", baseIntfRef);
                writer.WriteEndElement();
            }

            this.WriteCustomFields(writer, cls.CustomFields);
		}

		/// <summary>
		/// This method writes the attributes of the specified user defined type
		/// to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">User defined type to serialize as IviComUserDefinedType.</param>
        protected virtual void WriteIviComUserDefinedTypeAttributes(XmlWriter writer, IviComUserDefinedType type)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.WriteIviComTypeAttributes(writer, type);
			//
			// The GUID of each user defined type is written out so that it is
			// preserved when the driver is regenerated from the XML.  New GUIDs
			// would make the driver incompatible with COM clients that were
			// written against the old driver.
			//
			writer.WriteAttributeString("guid", type.Guid.ToString());
        }

		/// <summary>
		/// This method writes the attributes of the specified type to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviComType.</param>
		protected virtual void WriteIviComTypeAttributes(XmlWriter writer, IviComType type)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

            writer.WriteAttributeString("name", type.Name);
		}

		/// <summary>
		/// This method writes the elements of the specified IVI-COM type to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="type">Type to serialize as IviComType.</param>
		protected virtual void WriteIviComTypeElements(XmlWriter writer, IviComType type)
        {
        }

		/// <summary>
		/// This method writes the specified enum to the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviComEnum.</param>
		protected virtual void WriteIviComEnum(XmlWriter writer, IviComEnum enm)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			writer.WriteStartElement("iviComEnum", this.ns);

			this.WriteIviComEnumAttributes(writer, enm);
			this.WriteIviComEnumElements(writer, enm);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified enum to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviComEnum.</param>
		private void WriteIviComEnumAttributes(XmlWriter writer, IviComEnum enm)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

			this.WriteIviComUserDefinedTypeAttributes(writer, enm);

			//
			// Write out IviC reference.
			//
			if (enm.IviCEnum != null)
			{
				writer.WriteAttributeString("iviCEnumRef",
					this.GetIviCEnumTypeReference(enm.IviCEnum));
			}

			if (enm.HelpContextId != 0)
            {
                writer.WriteAttributeString("helpContextId",
                    enm.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            if (enm.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", enm.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the elements of the specified enum to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize to as IviComEnum.</param>
		protected virtual void WriteIviComEnumElements(XmlWriter writer, IviComEnum enm)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			// WriteIviComTypeElements writes nothing at present. It is still called so that an
			// override applies to every COM type.
			this.WriteIviComTypeElements(writer, enm);

			//
			// Write out the enum members.
			//
			foreach (IviComEnumMember member in enm.Members)
			{
				this.WriteIviComEnumMember(writer, member);
			}

			//
			// Write out the custom fields.
			//
			this.WriteCustomFields(writer, enm.CustomFields);
		}

		/// <summary>
		/// This method writes the specified enum member to the specified
		/// IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize to as IviComEnumMember.</param>
		protected virtual void WriteIviComEnumMember(XmlWriter writer, IviComEnumMember member)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			writer.WriteStartElement("iviComEnumMember", this.ns);

            this.WriteIviComEnumMemberAttributes(writer, member);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified enumeration member to
		/// the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize to as IviComEnumMember.</param>
		protected virtual void WriteIviComEnumMemberAttributes(XmlWriter writer, IviComEnumMember member)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

            writer.WriteAttributeString("name", member.Name);
            writer.WriteAttributeString("value", member.Value.ToString(CultureInfo.InvariantCulture));

			//
			// Write out IviC enum member reference.
			//
			if (member.IviCEnumMember != null)
			{
				writer.WriteAttributeString("iviCEnumMemberRef",
					this.GetIviCEnumMemberReference(member.IviCEnumMember));
			}

			//
			// Write out IviC error reference.
			//
			if (member.IviCError != null)
			{
				writer.WriteAttributeString("iviCErrorRef",
					this.GetIviCErrorReference(member.IviCError));
			}

			//
			// Write out IviC warning reference.
			//
			if (member.IviCWarning != null)
			{
				writer.WriteAttributeString("iviCWarningRef",
					this.GetIviCWarningReference(member.IviCWarning));
			}

			//
			// Write out the error message string, if present.
			//
            if (member.ErrorMessage.Length > 0)
            {
                writer.WriteAttributeString("errorMessage", member.ErrorMessage);
            }

			if (member.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", member.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified IVI-COM method to the specified
		/// IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize to as IviComMethod.</param>
		protected virtual void WriteIviComMethod(XmlWriter writer, IviComMethod meth)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (meth == null)
			{
				throw new ArgumentNullException("meth");
			}

			writer.WriteStartElement("iviComMethod", this.ns);

			this.WriteIviComMethodAttributes(writer, meth);
			this.WriteIviComMethodElements(writer, meth);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified IVI-COM method to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize to as IviComMethod.</param>
		protected virtual void WriteIviComMethodAttributes(XmlWriter writer,
			IviComMethod meth)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }

			this.WriteIviComMethodAndPropertyBaseAttributes(writer, meth);

            writer.WriteAttributeString("returnValueTypeRef", this.GetIviComTypeReference(meth.ReturnValueType));

			//
			// Write out other references.
			//
			if (meth.IviCFunction != null)
			{
				writer.WriteAttributeString("iviCFunctionRef",
					this.GetIviCFunctionReference(meth.IviCFunction));
			}

			if (meth.ReturnValueIviCParameter != null)
			{
				writer.WriteAttributeString("returnValueIviCParameterRef",
					this.GetIviCFunctionParameterReference(meth.ReturnValueIviCParameter));
			}

			if (meth.ReturnValueIsArray == true)
			{
				writer.WriteAttributeString("returnValueIsArray",
					meth.ReturnValueIsArray.ToString());
			}

			//
			// Write other attributes.
			//
			if (meth.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", meth.Kind.ToString());
			}

            // -1 marks an IDL index that is not set, and it is left out. The getter and setter
            // indexes below follow the same rule.
            if (meth.IdlIndex != -1)
            {
                writer.WriteAttributeString("idlIndex",
                    meth.IdlIndex.ToString(CultureInfo.InvariantCulture));
            }

			if (meth.ImplementationStyle != ImplementationStyle.Manual)
			{
				writer.WriteAttributeString("implementationStyle", meth.ImplementationStyle.ToString());
			}

            // These flags default to true, so only false is written. A reader must treat a missing
            // attribute as true.
            if (meth.UseStandardPreamble == false)
            {
                writer.WriteAttributeString("useStandardPreamble", meth.UseStandardPreamble.ToString());
            }

            if (meth.InitRequired == false)
            {
                writer.WriteAttributeString("initRequired", meth.InitRequired.ToString());
            }

            if (meth.ReturnValueHelpSummary.Length > 0)
            {
                writer.WriteAttributeString("returnValueHelpSummary", meth.ReturnValueHelpSummary);
            }

            if (meth.HelpContextId != 0)
            {
                writer.WriteAttributeString("helpContextId",
                    meth.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            if (meth.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", meth.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the elements of the specified IVI-COM method to the
		/// specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="meth">Method to serialize to as IviComMethod.</param>
		protected virtual void WriteIviComMethodElements(XmlWriter writer,
			IviComMethod meth)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (meth == null)
			{
				throw new ArgumentNullException("meth");
			}

			this.WriteIviComMethodAndPropertyBaseElements(writer, meth);
			this.WriteMethodInstrumentCommandMap(writer, meth.InstrumentCommandMap);
			this.WriteCustomFields(writer, meth.CustomFields);
		}

		/// <summary>
		/// This method writes the specified IVI-COM property to the specified
		/// IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviComProperty.</param>
		protected virtual void WriteIviComProperty(XmlWriter writer, IviComProperty prop)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			writer.WriteStartElement("iviComProperty", this.ns);

			this.WriteIviComPropertyAttributes(writer, prop);
			this.WriteIviComPropertyElements(writer, prop);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified IVI-COM property to
		/// the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviComProperty.</param>
		protected virtual void WriteIviComPropertyAttributes(XmlWriter writer,
			IviComProperty prop)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

			this.WriteIviComMethodAndPropertyBaseAttributes(writer, prop);

			writer.WriteAttributeString("typeRef", this.GetIviComTypeReference(prop.Type));

			//
			// Write out other references.
			//
			if (prop.IviCAttribute != null)
			{
				writer.WriteAttributeString("iviCAttributeRef",
					this.GetIviCAttributeReference(prop.IviCAttribute));
			}

			if (prop.IviCGetterFunction != null)
			{
				writer.WriteAttributeString("iviCGetterFunctionRef",
					this.GetIviCFunctionReference(prop.IviCGetterFunction));
			}

			if (prop.IviCSetterFunction != null)
			{
				writer.WriteAttributeString("iviCSetterFunctionRef",
					this.GetIviCFunctionReference(prop.IviCSetterFunction));
			}

			if (prop.IviCGetterParameter != null)
			{
				writer.WriteAttributeString("iviCGetterParameterRef",
					this.GetIviCFunctionParameterReference(prop.IviCGetterParameter));
			}

			if (prop.IviCSetterParameter != null)
			{
				writer.WriteAttributeString("iviCSetterParameterRef",
					this.GetIviCFunctionParameterReference(prop.IviCSetterParameter));
			}

			//
			// Write out Access.
			//
			if (prop.Access != PropertyAccess.ReadWrite)
			{
				writer.WriteAttributeString("access", prop.Access.ToString());
			}

			//
			// Write other attributes.
			//
			if (prop.IsArray == true)
			{
				writer.WriteAttributeString("isArray", prop.IsArray.ToString());
			}

			if (prop.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", prop.Kind.ToString());
			}

            if (prop.GetterIdlIndex != -1)
            {
                writer.WriteAttributeString("getterIdlIndex",
                    prop.GetterIdlIndex.ToString(CultureInfo.InvariantCulture));
            }

            if (prop.SetterIdlIndex != -1)
            {
                writer.WriteAttributeString("setterIdlIndex",
                    prop.SetterIdlIndex.ToString(CultureInfo.InvariantCulture));
            }

			if (prop.ImplementationStyle != ImplementationStyle.Manual)
			{
				writer.WriteAttributeString("implementationStyle", prop.ImplementationStyle.ToString());
			}

            if (prop.UseStandardPreamble == false)
            {
                writer.WriteAttributeString("useStandardPreamble", prop.UseStandardPreamble.ToString());
            }

            if (prop.SetterInitRequired == false)
            {
                writer.WriteAttributeString("setterInitRequired", prop.SetterInitRequired.ToString());
            }

            if (prop.GetterInitRequired == false)
            {
                writer.WriteAttributeString("getterInitRequired", prop.GetterInitRequired.ToString());
            }

			// None is the coercion that is left out.
			if (prop.Coercion != PropertyCoercion.None)
			{
				writer.WriteAttributeString("coercion", prop.Coercion.ToString());
			}

            if (prop.HelpContextId != 0)
            {
                writer.WriteAttributeString("helpContextId",
                    prop.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            if (prop.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", prop.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the elements of the specified IVI-COM property to
		/// the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="prop">Property to serialize to as IviComProperty.</param>
		protected virtual void WriteIviComPropertyElements(XmlWriter writer,
			IviComProperty prop)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (prop == null)
			{
				throw new ArgumentNullException("prop");
			}

			this.WriteIviComMethodAndPropertyBaseElements(writer, prop);

			//
			// Write out instrument commands.
			//
			this.WritePropertyInstrumentCommandMap(writer, prop.InstrumentCommandMap);

			//
			// Write out state cache.
			//
			if (!this.IsDefaultStateCache(prop.Cache))
            {
				this.WriteStateCache(writer, prop.Cache);
			}

			//
			// Write out range check.
			//
			if (!this.IsDefaultRangeCheck(prop.RangeCheck))
			{
				this.WriteRangeCheck(writer, prop.RangeCheck);
			}

			//
			// Write out simulation.
			//
			if (!this.IsDefaultSimulation(prop.Simulation))
			{
				this.WriteSimulation(writer, prop.Simulation);
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, prop.CustomFields);
		}

		/// <summary>
		/// This method writes the attributes of the specified
		/// IviComMethodAndPropertyBase to the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="methOrProp">Method or property to serialize to as
		/// IviComMethodAndPropertyBase.</param>
		protected virtual void WriteIviComMethodAndPropertyBaseAttributes(XmlWriter writer,
			IviComMethodAndPropertyBase methOrProp)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (methOrProp == null)
			{
				throw new ArgumentNullException("methOrProp");
			}

            writer.WriteAttributeString("name", methOrProp.Name);

            //
            // Write out any capability group references.
            //
            if (methOrProp.CapabilityGroup != null)
            {
                writer.WriteAttributeString("iviCapabilityGroupRef",
                    this.GetCapabilityGroupReference(methOrProp.CapabilityGroup));
            }

            //
            // Write out associated repeated capability.
            //
            if (methOrProp.AssociatedRepeatedCapability != null)
            {
                writer.WriteAttributeString("iviRepeatedCapabilityRef",
                    this.GetIviRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability));
            }
        }

		/// <summary>
		/// This method writes the elements of the specified
		/// IviComMethodAndPropertyBase to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="methOrProp">Method or property to serialize to as
		/// IviComMethodAndPropertyBase.</param>
		protected virtual void WriteIviComMethodAndPropertyBaseElements(XmlWriter writer,
			IviComMethodAndPropertyBase methOrProp)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (methOrProp == null)
			{
				throw new ArgumentNullException("methOrProp");
			}

            //
            // Write out parameter info.
            //
            foreach (IviComParameter param in methOrProp.Parameters)
            {
                this.WriteIviComParameter(writer, param);
            }

            //
            // Write out the supported map.
            //
            this.WriteSupportedMap(writer, methOrProp.SupportedMap);
        }

		/// <summary>
		/// This method writes the specified parameter to the specified
		/// IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Parameter to serialize to as IviComParameter.</param>
		protected virtual void WriteIviComParameter(XmlWriter writer, IviComParameter param)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			writer.WriteStartElement("iviComParameter", this.ns);

            this.WriteIviComParameterAttributes(writer, param);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified parameter to
		/// the specified IVI-COM writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Parameter to serialize to as IviComParameter.</param>
		protected virtual void WriteIviComParameterAttributes(XmlWriter writer, IviComParameter param)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

            string paramTypeRef = this.GetIviComTypeReference(param.Type);

            writer.WriteAttributeString("name", param.Name);
            writer.WriteAttributeString("typeRef", paramTypeRef);

			//
			// Write out IviC refs.
			//
			if (param.IviCParameter != null)
			{
				writer.WriteAttributeString("iviCParameterRef",
					this.GetIviCFunctionParameterReference(param.IviCParameter));
			}

			if (param.IviCGetterParameter != null)
			{
				writer.WriteAttributeString("iviCGetterParameterRef",
					this.GetIviCFunctionParameterReference(param.IviCGetterParameter));
			}

			if (param.IviCSetterParameter != null)
			{
				writer.WriteAttributeString("iviCSetterParameterRef",
					this.GetIviCFunctionParameterReference(param.IviCSetterParameter));
			}

			//
			// Write other attributes.
			//
            if (param.Direction != ParameterDirection.In)
            {
                writer.WriteAttributeString("direction", param.Direction.ToString());
            }

			if (param.IsArray == true)
			{
				writer.WriteAttributeString("isArray", param.IsArray.ToString());
			}

			if (param.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", param.Kind.ToString());
			}

			if (param.AllowNull == true)
			{
				writer.WriteAttributeString("allowNull", param.AllowNull.ToString());
			}

            if (param.HelpSummary.Length > 0)
            {
                writer.WriteAttributeString("helpSummary", param.HelpSummary);
            }
        }

		/// <summary>
		/// This method writes the specified type library to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="refTypeLib">Type library to serialize as IviComTypeLibrary.</param>
		protected virtual void WriteIviComReferencedTypeLibrary(XmlWriter writer,
			IviComTypeLibrary refTypeLib)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (refTypeLib == null)
			{
				throw new ArgumentNullException("refTypeLib");
			}

            writer.WriteStartElement("iviComReferencedTypeLibrary", this.ns);

            this.WriteIviComReferencedTypeLibraryAttributes(writer, refTypeLib);

            writer.WriteEndElement();
        }

		/// <summary>
		/// This method writes the attributes of the specified type library to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="refTypeLib">Type library to serialize as IviComTypeLibrary.</param>
		protected virtual void WriteIviComReferencedTypeLibraryAttributes(XmlWriter writer,
			IviComTypeLibrary refTypeLib)
        {
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (refTypeLib == null)
			{
				throw new ArgumentNullException("refTypeLib");
			}

            writer.WriteAttributeString("name", refTypeLib.Name);
            writer.WriteAttributeString("libraryUuid", refTypeLib.LibraryUuid.ToString());
            writer.WriteAttributeString("versionMajor",
                refTypeLib.VersionMajor.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("versionMinor",
                refTypeLib.VersionMinor.ToString(CultureInfo.InvariantCulture));
            // useAssemblyNamespace holds the IsImported flag. An imported type library is resolved
            // in its own assembly namespace, while a local one is not.
            writer.WriteAttributeString("useAssemblyNamespace",
                refTypeLib.IsImported.ToString(CultureInfo.InvariantCulture));
        }

		/// <summary>
		/// This method writes the specified IVI-C driver to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="driver">Driver to serialize as DriverBase.</param>
		protected virtual void WriteIviCDriver(XmlWriter writer, DriverBase driver)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (driver == null)
			{
				throw new ArgumentNullException("driver");
			}

			writer.WriteStartElement("iviCDriver", this.ns);

			this.WriteIviCDriverAttributes(writer, driver.IviC);
			this.WriteIviCDriverElements(writer, driver.IviC);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified driver to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">IVI-C driver info as IviCInfo.</param>
		protected virtual void WriteIviCDriverAttributes(XmlWriter writer, IviCInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			this.WriteDriverAttributes(writer, info);
		}

		/// <summary>
		/// This method writes the elements of the specified driver to the specified
		/// XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">Driver as IviCInfo.</param>
		protected virtual void WriteIviCDriverElements(XmlWriter writer, IviCInfo info)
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
			this.WriteIviCLibrary(writer, info.Library);
		}

		/// <summary>
		/// This method writes the specified library to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="library">Library to serialize as IviCLibrary.</param>
		protected virtual void WriteIviCLibrary(XmlWriter writer, IviCLibrary library)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (library == null)
			{
				throw new ArgumentNullException("library");
			}

			writer.WriteStartElement("iviCLibraryInfo", this.ns);

			this.WriteIviCLibraryAttributes(writer, library);
			this.WriteIviCLibraryElements(writer, library);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified library to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="library">Library to serialize as IviCLibrary.</param>
		protected virtual void WriteIviCLibraryAttributes(XmlWriter writer, IviCLibrary library)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (library == null)
			{
				throw new ArgumentNullException("library");
			}

			writer.WriteAttributeString("prefix", library.Prefix);
            writer.WriteAttributeString("attributeIdBase",
                library.AttributeIdBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("warningCodeBase",
                library.WarningCodeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("errorCodeBase",
                library.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// This method writes the elements of the specified library to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="library">Library to serialize as IviCLibrary.</param>
		protected virtual void WriteIviCLibraryElements(XmlWriter writer, IviCLibrary library)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (library == null)
			{
				throw new ArgumentNullException("library");
			}

			//
			// Write out the root node.
			//
			if (library.RootNode != null)
			{
				this.WriteIviCBranch(writer, library.RootNode);
			}

			//
			// Write out enumerations.
			//
			foreach (IviCEnum enm in library.Enums)
			{
				this.WriteIviCEnum(writer, enm);
			}

			//
			// Write out errors.
			//
			foreach (IviCError err in library.Errors)
			{
				this.WriteIviCError(writer, err);
			}

			//
			// Write out warnings.
			//
			foreach (IviCWarning warning in library.Warnings)
			{
				this.WriteIviCWarning(writer, warning);
			}
		}

		/// <summary>
		/// This method writes the specified branch to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="branch">Branch to serialize as IviCBranchNode.</param>
		protected virtual void WriteIviCBranch(XmlWriter writer, IviCBranchNode branch)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (branch == null)
			{
				throw new ArgumentNullException("branch");
			}

			writer.WriteStartElement("iviCBranch", this.ns);

			this.WriteIviCBranchAttributes(writer, branch);

			//
			// Write out subrranches.
			//
			foreach (IviCBranchNode subBranch in branch.Branches)
			{
				this.WriteIviCBranch(writer, subBranch);
			}

			//
			// Write out nested functions.
			//
			foreach (IviCFunction func in branch.Functions)
			{
				this.WriteIviCFunction(writer, func);
			}

			//
			// Write out nested attributes.
			//
			foreach (IviCAttribute attr in branch.Attributes)
			{
				this.WriteIviCAttribute(writer, attr);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified branch to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="branch">Branch to serialize as IviCBranchNode.</param>
		protected virtual void WriteIviCBranchAttributes(XmlWriter writer,
			IviCBranchNode branch)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (branch == null)
			{
				throw new ArgumentNullException("branch");
			}

			writer.WriteAttributeString("displayName", branch.DisplayName);

			//
			// Write out IVI specification references.
			//
			if (branch.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(branch.IviSpecification));
			}

			if (branch.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", branch.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified function to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="func">Function to serialize as IviCFunction.</param>
		protected virtual void WriteIviCFunction(XmlWriter writer, IviCFunction func)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}

            writer.WriteStartElement("iviCFunction", this.ns);
			this.WriteIviCFunctionAttributes(writer, func);

			//
			// Write out parameters.
			//
			foreach (IviCFunctionParameter param in func.Parameters)
			{
				this.WriteIviCFunctionParameter(writer, param);
			}

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, func.CustomFields);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified function to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="func">Function to serialize as IviCFunction.</param>
		protected virtual void WriteIviCFunctionAttributes(XmlWriter writer,
			IviCFunction func)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}

			writer.WriteAttributeString("name", func.Name);
			writer.WriteAttributeString("displayName", func.DisplayName);

			//
			// Write out default COM method reference.
			//
			if (func.IviComMethodOrProperty != null)
			{
				writer.WriteAttributeString("iviComMethodOrPropertyRef",
					this.GetIviComTypeMemberReference(func.IviComMethodOrProperty));
			}

			if (func.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", func.Kind.ToString());
			}

			if (func.AssociatedRepeatedCapability != null)
			{
				writer.WriteAttributeString("iviRepeatedCapabilityRef",
					this.GetIviRepeatedCapabilityReference(func.AssociatedRepeatedCapability));
			}

			if (func.Excluded == true)
			{
				writer.WriteAttributeString("excluded", func.Excluded.ToString());
			}

			if (func.Published == true)
			{
				writer.WriteAttributeString("published", func.Published.ToString());
			}

			if (func.ImplementationStyle != ImplementationStyle.Manual)
			{
				writer.WriteAttributeString("implementationStyle", func.ImplementationStyle.ToString());
			}

			//
			// Write out IVI Specification reference.
			//
			if (func.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(func.IviSpecification));
			}

			//
			// Write out Capability Group reference.
			//
			if (func.CapabilityGroup != null)
			{
				writer.WriteAttributeString("iviCapabilityGroupRef",
					this.GetCapabilityGroupReference(func.CapabilityGroup));
			}

			if (func.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", func.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified function parameter to the specified
		/// XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Function parameter to serialize as IviCFunctionParameter.</param>
		protected virtual void WriteIviCFunctionParameter(XmlWriter writer,
			IviCFunctionParameter param)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			writer.WriteStartElement("iviCParameter", this.ns);

			this.WriteIviCFunctionParameterAttributes(writer, param);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified function parameter to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="param">Function parameter to serialize as IviCFunctionParameter.</param>
		protected virtual void WriteIviCFunctionParameterAttributes(XmlWriter writer,
			IviCFunctionParameter param)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			writer.WriteAttributeString("name", param.Name);
			writer.WriteAttributeString("typeRef", this.GetIviCTypeReference(param.Type));

			//
			// Write out COM parameter reference.
			//
			if (param.IviComParameter != null)
			{
				writer.WriteAttributeString("iviComParameterRef",
					this.GetIviComParameterReference(param.IviComParameter));
			}

			//
			// Write other attributes.
			//
			if (param.Direction != ParameterDirection.In)
			{
				writer.WriteAttributeString("direction", param.Direction.ToString());
			}

			if (param.IsArray == true)
			{
				writer.WriteAttributeString("isArray", param.IsArray.ToString());
			}

			//
			// Write out buffer size and actual size parameter.
			//
			if (param.BufferSizeParameter != null)
			{
				writer.WriteAttributeString("bufferSizeParameterRef",
					this.GetIviCFunctionParameterReference(param.BufferSizeParameter));
			}

			if (param.ActualSizeParameter != null)
			{
				writer.WriteAttributeString("actualSizeParameterRef",
					this.GetIviCFunctionParameterReference(param.ActualSizeParameter));
			}

			if (param.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", param.Kind.ToString());
			}

			if (param.AllowNull == true)
			{
				writer.WriteAttributeString("allowNull", param.AllowNull.ToString());
			}

			if (param.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", param.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified attribute to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="attr">Attribute to serialize as IviCAttribute.</param>
		protected virtual void WriteIviCAttribute(XmlWriter writer, IviCAttribute attr)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (attr == null)
			{
				throw new ArgumentNullException("attr");
			}

			writer.WriteStartElement("iviCAttribute", this.ns);

			this.WriteIviCAttributeAttributes(writer, attr);

			//
			// Write out custom fields.
			//
			this.WriteCustomFields(writer, attr.CustomFields);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified attribute to the specified
		/// XML write.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="attr">Attribute to serialize as IviCAttribute.</param>
		protected virtual void WriteIviCAttributeAttributes(XmlWriter writer, IviCAttribute attr)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (attr == null)
			{
				throw new ArgumentNullException("attr");
			}

			writer.WriteAttributeString("name", attr.Name);
			writer.WriteAttributeString("displayName", attr.DisplayName);
			writer.WriteAttributeString("typeRef", this.GetIviCTypeReference(attr.Type));
			writer.WriteAttributeString("attributeIdOffset",
                attr.AttributeIdOffset.ToString(CultureInfo.InvariantCulture));

			//
			// Write out COM property reference.
			//
			if (attr.IviComProperty != null)
			{
				writer.WriteAttributeString("iviComPropertyRef",
					this.GetIviComTypeMemberReference(attr.IviComProperty));
			}

			if (attr.Access != PropertyAccess.ReadWrite)
			{
				writer.WriteAttributeString("access", attr.Access.ToString());
			}

			if (attr.Kind != TypeMemberKind.Regular)
			{
				writer.WriteAttributeString("kind", attr.Kind.ToString());
			}

			if (attr.AssociatedRepeatedCapability != null)
			{
				writer.WriteAttributeString("iviRepeatedCapabilityRef",
					this.GetIviRepeatedCapabilityReference(attr.AssociatedRepeatedCapability));
			}

			if (attr.Excluded == true)
			{
				writer.WriteAttributeString("excluded", attr.Excluded.ToString());
			}

			if (attr.Published == true)
			{
				writer.WriteAttributeString("published", attr.Published.ToString());
			}

			if (attr.ImplementationStyle != ImplementationStyle.Manual)
			{
				writer.WriteAttributeString("implementationStyle", attr.ImplementationStyle.ToString());
			}

			//
			// Write out IVI specification reference.
			//
			if (attr.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(attr.IviSpecification));
			}

			//
			// Write out capability group reference.
			//
			if (attr.CapabilityGroup != null)
			{
				writer.WriteAttributeString("iviCapabilityGroupRef",
					this.GetCapabilityGroupReference(attr.CapabilityGroup));
			}

			if (attr.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", attr.HelpSummary);
			}

		}

		/// <summary>
		/// This method writes the specified error to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="err">Error to serialize to as IviCError.</param>
		protected virtual void WriteIviCError(XmlWriter writer, IviCError err)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (err == null)
			{
				throw new ArgumentNullException("err");
			}

			writer.WriteStartElement("iviCErrorInfo", this.ns);

			this.WriteIviCErrorAttributes(writer, err);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified error to the specified
		/// XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="err">Error to serialize to as IviCError.</param>
		protected virtual void WriteIviCErrorAttributes(XmlWriter writer, IviCError err)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (err == null)
			{
				throw new ArgumentNullException("err");
			}

			writer.WriteAttributeString("name", err.Name);
			writer.WriteAttributeString("errorCodeOffset",
                err.ErrorCodeOffset.ToString(CultureInfo.InvariantCulture));

            if (err.IsCrossClassError == true)
            {
                writer.WriteAttributeString("isCrossClassError",
                    err.IsCrossClassError.ToString());
            }

			//
			// Write out COM enumeration reference.
			//
			if (err.IviComEnumMember != null)
			{
				writer.WriteAttributeString("iviComEnumMemberRef",
					this.GetIviComEnumMemberReference(err.IviComEnumMember));
			}

			if (err.Excluded == true)
			{
				writer.WriteAttributeString("excluded", err.Excluded.ToString());
			}

			if (err.ErrorMessage.Length > 0)
			{
				writer.WriteAttributeString("errorMessage", err.ErrorMessage);
			}

			//
			// Write out IVI specification reference.
			//
			if (err.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(err.IviSpecification));
			}

			if (err.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", err.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified warning to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="warning">Warning to serialize as IviCWarning.</param>
		protected virtual void WriteIviCWarning(XmlWriter writer, IviCWarning warning)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (warning == null)
			{
				throw new ArgumentNullException("warning");
			}

			writer.WriteStartElement("iviCWarningInfo", this.ns);

			this.WriteIviCWarningAttributes(writer, warning);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the attributes of the specified warning to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="warning">Warning to serialize as IviCWarning.</param>
		protected virtual void WriteIviCWarningAttributes(XmlWriter writer, IviCWarning warning)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (warning == null)
			{
				throw new ArgumentNullException("warning");
			}

			writer.WriteAttributeString("name", warning.Name);
			writer.WriteAttributeString("warningCodeOffset",
                warning.WarningCodeOffset.ToString(CultureInfo.InvariantCulture));

            if (warning.IsCrossClassWarning == true)
            {
                writer.WriteAttributeString("isCrossClassWarning",
                    warning.IsCrossClassWarning.ToString());
            }

			//
			// Write out COM enumeration reference.
			//
			if (warning.IviComEnumMember != null)
			{
				writer.WriteAttributeString("iviComEnumMemberRef",
					this.GetIviComEnumMemberReference(warning.IviComEnumMember));
			}

			if (warning.Excluded == true)
			{
				writer.WriteAttributeString("excluded", warning.Excluded.ToString());
			}

			if (warning.Message.Length > 0)
			{
				writer.WriteAttributeString("message", warning.Message);
			}

			//
			// Write out IVI specification reference.
			//
			if (warning.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(warning.IviSpecification));
			}

			if (warning.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", warning.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified enumeration to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize as IviCEnum.</param>
		protected virtual void WriteIviCEnum(XmlWriter writer, IviCEnum enm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			writer.WriteStartElement("iviCEnum", this.ns);

			this.WriteIviCEnumAttributes(writer, enm);

			foreach (IviCEnumMember member in enm.Members)
			{
				this.WriteIviCEnumMember(writer, member);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified enum attributes to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="enm">Enum to serialize as IviCEnum.</param>
		protected virtual void WriteIviCEnumAttributes(XmlWriter writer, IviCEnum enm)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}

			writer.WriteAttributeString("name", enm.Name);

			//
			// Write out COM enumeration reference.
			//
			if (enm.IviComEnum != null)
			{
				writer.WriteAttributeString("iviComEnumRef",
					this.GetIviComTypeReference(enm.IviComEnum));
			}

			//
			// Write out IVI specification reference.
			//
			if (enm.IviSpecification != null)
			{
				writer.WriteAttributeString("iviSpecificationRef",
					GetIviSpecificationReference(enm.IviSpecification));
			}

			if (enm.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", enm.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes the specified enum member to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize as IviCEnumMember.</param>
		protected virtual void WriteIviCEnumMember(XmlWriter writer, IviCEnumMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			writer.WriteStartElement("iviCEnumMemberInfo", this.ns);

			this.WriteIviCEnumMemberAttributes(writer, member);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified enum member attributes to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="member">Enum member to serialize as IviCEnumMember.</param>
		protected virtual void WriteIviCEnumMemberAttributes(XmlWriter writer, IviCEnumMember member)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

            writer.WriteAttributeString("name", member.Name);
            writer.WriteAttributeString("value", member.Value.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("displayName", member.DisplayName);

			//
			// Write out the COM enum member reference.
			//
			if (member.IviComEnumMember != null)
			{
				writer.WriteAttributeString("iviComEnumMemberRef",
					this.GetIviComEnumMemberReference(member.IviComEnumMember));
			}

			//
			// Write out excluded flag.
			//
			if (member.Excluded == true)
			{
				writer.WriteAttributeString("excluded", member.Excluded.ToString());
			}

			if (member.HelpSummary.Length > 0)
			{
				writer.WriteAttributeString("helpSummary", member.HelpSummary);
			}
		}

		/// <summary>
		/// This method writes a custom field name/value pair to the specified XML
		/// writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="fields">Custom fields as Dictionary(String, String).</param>
		protected virtual void WriteCustomFields(XmlWriter writer,
			Dictionary<string, string> fields)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}

			foreach (string name in fields.Keys)
			{
				string val = fields[name];
				// Custom fields with an empty value are dropped, so a field that is set but empty
				// is lost on a round trip. A null value would throw, because Length is read on it.
				if (val.Length > 0)
				{
					this.WriteCustomField(writer, name, val);
				}
			}
		}

		/// <summary>
		/// This method writes a custom field name/value pair to the specified XML
		/// writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="name">Name of the custom field as String.</param>
		/// <param name="val">Value of the custom field as String.</param>
		protected virtual void WriteCustomField(XmlWriter writer, string name, string val)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (val == null)
			{
				throw new ArgumentNullException("val");
			}

			writer.WriteStartElement("customField", this.ns);
			writer.WriteAttributeString("name", name);
			writer.WriteAttributeString("value", val);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified instrument command to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model for the specified instrument command as
		/// String.</param>
		/// <param name="info">Instrument command as MethodInstrumentCommandInfo.</param>
		protected virtual void WriteMethodInstrumentCommandMapEntry(XmlWriter writer, string model,
			MethodInstrumentCommandInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("methodInstrumentCommandMapEntry", this.ns);
			// An empty model key stands for the entry that applies to all models, and the model
			// attribute is left out for it. The range, simulation and supported writers follow the
			// same rule.
			if (model.Length > 0)
			{
				writer.WriteAttributeString("model", model);
			}
			if (info.Command.Length > 0)
			{
				writer.WriteAttributeString("command", info.Command);
			}
			if (info.Response.Length > 0)
			{
				writer.WriteAttributeString("response", info.Response);
			}

            //
            // Write out any enumeration member instrument commands.
            //
            foreach (EnumMemberInstrumentCommandInfo commandInfo in info.EnumMemberCommands)
            {
                // Enum member commands nested inside a command map entry are written with an empty
                // model, because the enclosing entry already carries the model.
                this.WriteEnumMemberCommandInfo(writer, string.Empty, commandInfo);
            }

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified enumeration member command information to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model for the specified instrument command as
		/// String.</param>
		/// <param name="enumMemberCommandInfo">Instrument command as EnumMemberInstrumentCommandInfo.</param>
		protected virtual void WriteEnumMemberCommandInfo(XmlWriter writer, string model,
			EnumMemberInstrumentCommandInfo enumMemberCommandInfo)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (enumMemberCommandInfo == null)
			{
				throw new ArgumentNullException("enumMemberCommandInfo");
			}

			writer.WriteStartElement("enumMemberInstrumentCommandInfo", this.ns);
			if (model.Length > 0)
			{
				writer.WriteAttributeString("model", model);
			}
            if (enumMemberCommandInfo.Name.Length > 0)
            {
                writer.WriteAttributeString("name", enumMemberCommandInfo.Name);
			}
			if (enumMemberCommandInfo.Command.Length > 0)
			{
				writer.WriteAttributeString("command", enumMemberCommandInfo.Command);
			}
			if (enumMemberCommandInfo.AdditionalResponseList.Length > 0)
			{
				writer.WriteAttributeString("additionalResponseList", enumMemberCommandInfo.AdditionalResponseList);
			}

			if (enumMemberCommandInfo.IgnoreCase == true)
			{
				writer.WriteAttributeString("ignoreCase", enumMemberCommandInfo.IgnoreCase.ToString());
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified instrument command to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model for the specified instrument command as
		/// String.</param>
		/// <param name="info">Instrument command as PropertyInstrumentCommandInfo.</param>
		protected virtual void WritePropertyInstrumentCommandMapEntry(XmlWriter writer,
			string model, PropertyInstrumentCommandInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("propertyInstrumentCommandMapEntry", this.ns);
			if (model.Length > 0)
			{
				writer.WriteAttributeString("model", model);
			}
			if (info.SetterCommand.Length > 0)
			{
				writer.WriteAttributeString("setterCommand", info.SetterCommand);
			}
			if (info.GetterCommand.Length > 0)
			{
				writer.WriteAttributeString("getterCommand", info.GetterCommand);
			}
			if (info.GetterResponse.Length > 0)
			{
				writer.WriteAttributeString("getterResponse", info.GetterResponse);
			}

            //
            // Write out any enumeration member instrument commands.
            //
            foreach (EnumMemberInstrumentCommandInfo commandInfo in info.EnumMemberCommands)
            {
                this.WriteEnumMemberCommandInfo(writer, string.Empty, commandInfo);
            }

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method returns true if the specified supported map is the default
		/// state for a supported map.  The default state indicates that the property,
		/// method, or event is supported for all instrument models, and that the
		/// supported setting for all instrument models is to be treated as true.
		/// </summary>
		/// <param name="map">Supported map to evaluate as ModelSpecificCollection(SupportedInfo).</param>
		/// <returns>Returns true to indicate that the specified supported map is in
		/// its default state and doesn't need to be written.</returns>
		protected virtual bool IsDefaultSupportedMap(ModelSpecificCollection<SupportedInfo> map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}

			// The map counts as default only when it holds exactly one entry, under the
			// empty-string model key, and that entry is supported. Any per-model entry, or a
			// single unsupported entry, causes the whole map to be written.
			bool isDefaultSupportedMap = false;
			if (map.Count == 1)
			{
				// This lookup happens only when Count is 1. That single key may not be the empty
				// string, which is why the result is checked for null.
				SupportedInfo info = map[string.Empty];
				if (info != null && info.Supported)
				{
					isDefaultSupportedMap = true;
				}
			}

			return isDefaultSupportedMap;
		}

		/// <summary>
		/// This method writes the specified supported map entry to the specified XML
		/// writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model for which this supported map entry
		/// applies as String.</param>
		/// <param name="info">Supported map entry as SupportedInfo to be serialized.</param>
		protected virtual void WriteSupportedMapEntry(XmlWriter writer,
			string model, SupportedInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("supportedMapEntry", this.ns);
			this.WriteSupportedAttributes(writer, model, info);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified model and supported info object to the
		/// specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model for which this supported map entry
		/// applies as String.</param>
		/// <param name="info">Supported map entry as SupportedInfo to be serialized.</param>
		protected virtual void WriteSupportedAttributes(XmlWriter writer,
			string model, SupportedInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			if (model.Length > 0)
			{
				writer.WriteAttributeString("model", model);
			}
			// The supported flag is always written, because a map that reaches this point is not
			// in its default state.
			writer.WriteAttributeString("supported", info.Supported.ToString());
		}

		/// <summary>
		/// This method returns true if the specified range check information
		/// is in its default state and does not need to be written out.
		/// </summary>
		/// <param name="info">Range check information to evaluate as RangeCheckInfo.</param>
		/// <returns>Returns true to indicate that the specified range check data
		/// is in its default state and doesn't need to be written out.</returns>
		protected virtual bool IsDefaultRangeCheck(RangeCheckInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// All five parts must be at their defaults for the range check to be left out. Setting
			// only a coercion style is enough to write the element.
			return info.Style == RangeCheckStyle.None &&
				info.DataMap.Count == 0 &&
				info.CustomRangeCheckFunction.Length == 0 &&
				info.CustomCoercionFunction.Length == 0 &&
				info.CoercionStyle == CoercionStyle.None;
		}

		/// <summary>
		/// This method writes the specified range check to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">Range check to serialize to as RangeCheckInfo.</param>
		protected virtual void WriteRangeCheck(XmlWriter writer, RangeCheckInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("rangeCheck", this.ns);
			if (info.Style != RangeCheckStyle.None)
			{
				writer.WriteAttributeString("style", info.Style.ToString());
			}

			if (info.CoercionStyle != CoercionStyle.None)
			{
				writer.WriteAttributeString("coercionStyle", info.CoercionStyle.ToString());
			}

			if (info.CustomRangeCheckFunction.Length > 0)
			{
				writer.WriteAttributeString("customRangeCheckFunction", info.CustomRangeCheckFunction);
			}

			if (info.CustomCoercionFunction.Length > 0)
			{
				writer.WriteAttributeString("customCoercionFunction", info.CustomCoercionFunction);
			}

            // Each model key gives one rangeCheckData element. The empty key is the entry for all
            // models.
            foreach (string model in info.DataMap.Keys)
            {
                this.WriteRangeCheckData(writer, model, info.DataMap[model]);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified range check data to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model to which this range check data applies
		/// as String.</param>
		/// <param name="data">Range check data to serialize to as RangeCheckData.</param>
		protected virtual void WriteRangeCheckData(XmlWriter writer,
			string model, RangeCheckData data)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			writer.WriteStartElement("rangeCheckData", this.ns);

            if (model.Length > 0)
            {
                writer.WriteAttributeString("model", model);
            }

			// Infinite bounds mean the range is unbounded and are left out. A reader must supply
			// negative or positive infinity when min or max is missing. The invariant culture
			// keeps a dot as the decimal separator, for example "0.5", whatever the machine
			// locale.
			if (data.Min != double.NegativeInfinity)
			{
				writer.WriteAttributeString("min",
					data.Min.ToString(CultureInfo.InvariantCulture));
			}

			if (data.Max != double.PositiveInfinity)
			{
				writer.WriteAttributeString("max",
					data.Max.ToString(CultureInfo.InvariantCulture));
			}

			// Only true inclusive flags are written, so a missing attribute means the bound is
			// exclusive.
			if (data.MinInclusive)
			{
				writer.WriteAttributeString("minInclusive",
					data.MinInclusive.ToString(CultureInfo.InvariantCulture));
			}

			if (data.MaxInclusive)
			{
				writer.WriteAttributeString("maxInclusive",
					data.MaxInclusive.ToString(CultureInfo.InvariantCulture));
			}

			//
			// Write out the allowed values.
			//
			if (data.AllowedValues.Count > 0)
			{
				// The allowed values are joined with commas, and the trailing comma is trimmed.
				// For example, the values "1", "2" and "5" give "1,2,5". A value that itself
				// contains a comma cannot be told apart from two values when read back. TrimEnd
				// also removes any trailing commas belonging to the last value.
				StringBuilder vals = new StringBuilder();
				foreach (string val in data.AllowedValues)
				{
					vals.AppendFormat("{0},", val);
				}
				string allowedVals = vals.ToString().TrimEnd(',');
				writer.WriteAttributeString("allowedValues", allowedVals);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method returns true if the specified state cache information is
		/// in its default state and therefore does not need to be written out.
		/// </summary>
		/// <param name="info">Cache information to evaluate as StateCacheInfo.</param>
		/// <returns>Returns true to indicate that the specified cache information
		/// is in its default state and doesn't need to be written out.</returns>
		protected virtual bool IsDefaultStateCache(StateCacheInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// A cache is left out only when it is disabled and has neither invalidatees nor
			// invalidators. The enabled attribute is written only when it is true.
			return !info.Enabled && info.Invalidatees.Count == 0 &&
				info.Invalidators.Count == 0;
		}

		/// <summary>
		/// This method writes the specified state cache information to the specified XML
		/// writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">State cache information to serialize to as StateCacheInfo.</param>
		protected virtual void WriteStateCache(XmlWriter writer, StateCacheInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("stateCache", this.ns);

			if (info.Enabled)
			{
				writer.WriteAttributeString("enabled", info.Enabled.ToString());
			}

			//
			// Write out the cache invalidatees.
			//
            foreach (string invalidatee in info.Invalidatees)
            {
				this.WriteStateCacheInvalidatee(writer, invalidatee);
			}

			//
			// Write out the cache invalidators.
			//
			foreach (IStateCacheInvalidator invalidator in info.Invalidators)
			{
				this.WriteStateCacheInvalidator(writer, invalidator);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified invalidatee state cache element
		/// to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="invalidatee">Invalidatee to serialize to as String.</param>
		protected virtual void WriteStateCacheInvalidatee(XmlWriter writer, string invalidatee)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (invalidatee == null)
			{
				throw new ArgumentNullException("invalidatee");
			}

			writer.WriteStartElement("stateCacheInvalidatee", this.ns);
			writer.WriteAttributeString("invalidatee", invalidatee);
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified invalidator state cache element
		/// to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="invalidator">Invalidator information to serialize to as IStateCacheInvalidator.</param>
		protected virtual void WriteStateCacheInvalidator(XmlWriter writer,
			IStateCacheInvalidator invalidator)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (invalidator == null)
			{
				throw new ArgumentNullException("invalidator");
			}

			// The invalidator is cast to a COM method or property base, so the reference is always
			// written in COM form. If the cast fails, meth is null and
			// GetIviComTypeMemberReference throws ArgumentNullException.
			IviComMethodAndPropertyBase meth = invalidator as IviComMethodAndPropertyBase;

			writer.WriteStartElement("stateCacheInvalidator", this.ns);
			writer.WriteAttributeString("iviComTypeMemberRef",
				this.GetIviComTypeMemberReference(meth));
			writer.WriteEndElement();
		}

		/// <summary>
		/// This method returns true if the specified simulation information is
		/// in its default state and does not need to be written out.
		/// </summary>
		/// <param name="info">Simulation information to evaluate as SimulationInfo.</param>
		/// <returns>Returns true to indicate that the specified simulation data
		/// is in its default state and doesn't need to be written out.</returns>
		protected virtual bool IsDefaultSimulation(SimulationInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// A simulation element is left out only when the style is None and no per-model data
			// exists.
			return info.Style == SimulationStyle.None &&
				info.DataMap.Count == 0;
		}

		/// <summary>
		/// This method writes the specified simulation information to the specified XML
		/// writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="info">Simulation information to serialize to as SimulationInfo.</param>
		protected virtual void WriteSimulation(XmlWriter writer, SimulationInfo info)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			writer.WriteStartElement("simulation", this.ns);

			if (info.Style != SimulationStyle.None)
			{
				writer.WriteAttributeString("style", info.Style.ToString());
			}

			//
			// Write out the simulation data.
			//
            foreach (string model in info.DataMap.Keys)
            {
				this.WriteSimulationData(writer, model, info.DataMap[model]);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method writes the specified simulation data to the specified XML writer.
		/// </summary>
		/// <param name="writer">XmlWriter to serialize to.</param>
		/// <param name="model">Instrument model to which this simulation data applies as String.</param>
		/// <param name="data">Simulation data to serialize to as SimulationData.</param>
		protected virtual void WriteSimulationData(XmlWriter writer,
			string model, SimulationData data)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			writer.WriteStartElement("simulationData", this.ns);

            if (model.Length > 0)
            {
                writer.WriteAttributeString("model", model);
			}

			writer.WriteAttributeString("value", data.Value);

			writer.WriteEndElement();
		}

		/// <summary>
		/// This method returns the reference to the specified IVI specification,
		/// which is its name.
		/// </summary>
		/// <param name="spec">IVI specification as IviSpecificationInfo.</param>
		/// <returns>Returns the reference to the specified specification as a string.</returns>
		private static string GetIviSpecificationReference(IviSpecificationInfo spec)
		{
			// Specifications are referenced by name alone, so specification names must be unique
			// within a project.
			return spec.Name;
		}

		/// <summary>
		/// This method returns the specified type's fully-qualified name.  That
		/// name includes the namespace qualification for any nested types.
		/// </summary>
		/// <param name="type">Type to determine reference for as IviNetType.</param>
		/// <returns>Returns the reference to the specified type as string.</returns>
		protected virtual string GetIviNetTypeReference(IviNetType type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			// A type is qualified by its assembly namespace only when its assembly is imported and
			// not embedded. Embedded imported assemblies are written as local driver assemblies,
			// so their types must be referenced the same way local types are.
			bool useAssemblyNamespace = (type.ParentAssembly.IsImported &&
				!this.importedAssembliesToEmbed.Contains(type.ParentAssembly));
			// Generic type definitions are referenced without their arguments. Other types are
			// referenced with their arguments included.
			return IviNetType.GetIviNetTypeReference(type, !type.IsGenericTypeDefinition,
                false, useAssemblyNamespace);
		}

		/// <summary>
		/// This method returns the reference to the specified type member, which is
		/// the fully qualified type reference and the name of the member.
		/// </summary>
		/// <param name="member">Type member as IviNetTypeMember.</param>
		/// <returns>Returns the reference to the specified type member as a string.</returns>
		protected virtual string GetIviNetTypeMemberReference(IviNetTypeMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}
			// A member is referenced as its declaring type's reference plus "." and the member
			// name. For example, member Reset of type reference Acme.Driver gives
			// "Acme.Driver.Reset".
			return this.GetIviNetTypeReference(member.ParentType) + '.' + member.Name;
		}

		/// <summary>
		/// This method returns the specified type's fully-qualified name.  That
		/// name includes the type library name prefix if the specified type
		/// has a parent type library.
		/// </summary>
		/// <param name="type">Type to determine reference for as IviComType.</param>
		/// <returns>Returns the reference to the specified type as string.</returns>
		protected virtual string GetIviComTypeReference(IviComType type)
        {
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

            // Only user-defined COM types are prefixed with their type library name, for example
            // "MyLib.IMyIntf". Built-in types keep their bare name.
            string retval = type.Name;

            IviComUserDefinedType userDefType = type as IviComUserDefinedType;
            if (userDefType != null)
            {
                retval = userDefType.ParentTypeLibrary.Name + "." + retval;
            }

			return retval;
        }

		/// <summary>
		/// This method returns the specified method or property's fully-qualified name.
		/// That name includes the type library name prefix, interface name prefix,
		/// and the name of the method or property.
		/// </summary>
		/// <param name="methOrProp">Method or property to determine reference for as
		/// IviComMethodAndPropertyBase.</param>
		/// <returns>Returns the reference to the specified method or property as a string.</returns>
		protected virtual string GetIviComTypeMemberReference(IviComMethodAndPropertyBase methOrProp)
		{
			if (methOrProp == null)
			{
				throw new ArgumentNullException("methOrProp");
			}

			// This gives "TypeLib.Interface.Member", for example "MyLib.IMyIntf.Reset". ParentType
			// and its ParentTypeLibrary must both be set.
			return methOrProp.ParentType.ParentTypeLibrary.Name + '.' +
				methOrProp.ParentType.Name + '.' +
				methOrProp.Name;
		}

		/// <summary>
		/// This method returns the specified enum member's fully-qualified name.
		/// That name includes the type library name prefix and the enum name prefix
		/// if the enum member used as an error or warning.  Otherwise, it's just
		/// the enum member name.
		/// </summary>
		/// <param name="member">Enum member to determine reference for as
		/// IviComEnumMember.</param>
		/// <returns>Returns the reference to the specified enum member as a string.</returns>
		protected virtual string GetIviComEnumMemberReference(IviComEnumMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}
			// Error and warning enum members are fully qualified as "TypeLib.Enum.Member". Other
			// enum members are referenced by their bare name, so those names must be unique
			// wherever they are looked up.
			if (member.IsError || member.IsWarning)
			{
				return member.ParentEnum.ParentTypeLibrary.Name + '.' +
					member.ParentEnum.Name + '.' + member.Name;
			}

			return member.Name;
		}

		/// <summary>
		/// This method returns the specified parameter's name.
		/// </summary>
		/// <param name="param">Parameter to determine reference for as IviComParameter.</param>
		/// <returns>Returns the reference to the specified parameter as a string.</returns>
		protected virtual string GetIviComParameterReference(IviComParameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}
			return param.Name;
		}

		/// <summary>
		/// This method returns the specified IVI-C function's name.
		/// </summary>
		/// <param name="func">IVI-C function to determine reference for as IviCFunction.</param>
		/// <returns>Returns the reference to the specified function as a string.</returns>
		protected virtual string GetIviCFunctionReference(IviCFunction func)
		{
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}
			return func.Name;
		}

		/// <summary>
		/// This method returns the specified function parameter's name.
		/// </summary>
		/// <param name="param">Function parameter to determine reference for as
		/// IviCFunctionParameter.</param>
		/// <returns>Returns the reference to the specified parameter as a string.</returns>
		protected virtual string GetIviCFunctionParameterReference(IviCFunctionParameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}
			return param.Name;
		}

		/// <summary>
		/// This method returns the specified IVI-C attribute's name.
		/// </summary>
		/// <param name="attr">IVI-C attribute to determine reference for as IviCAttribute.</param>
		/// <returns>Returns the reference to the specified attribute as a string.</returns>
		protected virtual string GetIviCAttributeReference(IviCAttribute attr)
		{
			if (attr == null)
			{
				throw new ArgumentNullException("attr");
			}
			return attr.Name;
		}

		/// <summary>
		/// This method returns the specified type's name.
		/// </summary>
		/// <param name="type">Type to determine reference for as IviCType.</param>
		/// <returns>Returns the reference to the specified type as a string.</returns>
		protected virtual string GetIviCTypeReference(IviCType type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			return type.Name;
		}

		/// <summary>
		/// This method returns the specified enum type's name.
		/// </summary>
		/// <param name="enm">Enum to determine reference for as IviCEnum.</param>
		/// <returns>Returns the reference to the specified enum type as a string.</returns>
		protected virtual string GetIviCEnumTypeReference(IviCEnum enm)
		{
			if (enm == null)
			{
				throw new ArgumentNullException("enm");
			}
			return enm.Name;
		}

		/// <summary>
		/// This method returns the specified enum member's name.
		/// </summary>
		/// <param name="enumMember">Enum member to determine reference for as IviCEnumMember.</param>
		/// <returns>Returns the reference to the specified enum type as a string.</returns>
		protected virtual string GetIviCEnumMemberReference(IviCEnumMember enumMember)
		{
			if (enumMember == null)
			{
				throw new ArgumentNullException("enumMember");
			}
			return enumMember.Name;
		}

		/// <summary>
		/// This method returns the specified error's name.
		/// </summary>
		/// <param name="err">Error to determine reference for as IviCError.</param>
		/// <returns>Returns the reference to the specified error as a string.</returns>
		protected virtual string GetIviCErrorReference(IviCError err)
		{
			if (err == null)
			{
				throw new ArgumentNullException("err");
			}
			return err.Name;
		}

		/// <summary>
		/// This method returns the specified warning's name.
		/// </summary>
		/// <param name="warning">Warning to determine reference for as IviCWarning.</param>
		/// <returns>Returns the reference to the specified warning as a string.</returns>
		protected virtual string GetIviCWarningReference(IviCWarning warning)
		{
			if (warning == null)
			{
				throw new ArgumentNullException("warning");
			}
			return warning.Name;
		}

		/// <summary>
		/// This method returns the specified repeated capability group's name.
		/// </summary>
		/// <param name="repCap">Repeated capability to determine reference for as
		/// RepeatedCapability.</param>
		/// <returns>Returns the reference to the specified repeated capability
		/// group as a string.</returns>
		protected virtual string GetIviRepeatedCapabilityReference(RepeatedCapability repCap)
		{
			if (repCap == null)
			{
				throw new ArgumentNullException("repCap");
			}
			return repCap.Name;
		}

		/// <summary>
		/// This method returns the specified capability group's name.
		/// </summary>
		/// <param name="group">Capability group to determine reference for as
		/// CapabilityGroup.</param>
		/// <returns>Returns the reference to the specified capability group as a
		/// string.</returns>
		protected virtual string GetCapabilityGroupReference(CapabilityGroup group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}
			return group.Name;
		}

		/// <summary>
		/// This method returns true if the specified method is a constructor.
		/// </summary>
		/// <param name="meth">Method to evaluate as IviNetMethod.</param>
		/// <returns>Returns true to indicate that the method is a constructor;
		/// otherwise, false.</returns>
		private static bool IsConstructorMethod(IviNetMethod meth)
		{
			// These predicates are used by the Where filters in
			// WriteIviNetTypeMemberContainerElements. Each pair must stay exact complements, or
			// members would be written twice or lost.
			return meth.IsConstructor;
		}

		/// <summary>
		/// This method returns true if the specified method is not a constructor.
		/// </summary>
		/// <param name="meth">Method to evaluate as IviNetMethod.</param>
		/// <returns>Returns true to indicate that the specified method is not a constructor.
		/// Returns false to indicate that the specified method is a constructor.</returns>
		private static bool IsNotConstructorMethod(IviNetMethod meth)
		{
			return !meth.IsConstructor;
		}

		/// <summary>
		/// This method returns true if the specified property is an indexer property,
		/// or false if the specified property is a regular property.
		/// </summary>
		/// <param name="prop">Property to evaluate as IviNetProperty.</param>
		/// <returns>Returns true to indicate that the property is an indexer property;
		/// otherwise, false to indicate the property is a regular property.</returns>
		private static bool IsIndexerProperty(IviNetProperty prop)
		{
			return prop.IsIndexer;
		}

		/// <summary>
		/// This method returns true if the specified property is not an indexer property.
		/// </summary>
		/// <param name="prop">Property to evaluate as IviNetProperty.</param>
		/// <returns>Returns true to indicate that the specified property is not an indexer
		/// property.  Returns false to indicate that the specified property is an indexer
		/// property.</returns>
		private static bool IsNotIndexerProperty(IviNetProperty prop)
		{
			return !prop.IsIndexer;
		}
	}
}

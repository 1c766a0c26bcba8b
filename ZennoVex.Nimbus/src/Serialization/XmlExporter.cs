/*
 * Turns a driver project model into an indented XML string with no XML declaration, by walking the
 * model depth-first. Export stores the driver and the imported assemblies to embed, then
 * WriteProject opens the root element and calls down through the Write* methods. Many of those
 * open one element, write its attributes in an *Attributes step, then its children in an *Elements
 * step, then close it. Optional attributes and child elements are left out when they hold their
 * default value, and links between model objects are written as name strings built by the
 * Get*Reference helpers. ImportedAssembliesToEmbed is shared state that Export must set before the
 * .NET writers and GetIviNetTypeReference read it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;  // Needed for Conditional attribute
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Utility;

#pragma warning disable 0162

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Base for the project exporters. A subclass passes the root element name and the XML
    /// namespace to the constructor, then calls Export. It can override any virtual Write*,
    /// IsDefault* or Get*Reference step to change one part of the output without rewriting the
    /// traversal.
    /// </summary>
    public abstract class XmlExporter
    {
        // ====================
        // XmlExporter
        // ====================
        #region XmlExporter

        // --------------------
        // protected constructors
        // --------------------
        #region protected constructors

        protected XmlExporter(string projectElementName, string ns)
        {
            // Both names are only used later, deep inside the traversal: ProjectElementName names
            // the root element and Namespace goes to the element writers. Rejecting null here
            // reports the problem at construction instead.
            if (projectElementName == null) {
                throw new ArgumentNullException("projectElementName");
            }
            if (ns == null) {
                throw new ArgumentNullException("ns");
            }
            ProjectElementName = projectElementName;
            Namespace = ns;
        }

        #endregion // protected constructors

        // -----------------
        // properties
        // -----------------
        #region properties

        protected DriverBase Driver { get; private set; }

        /// <summary>
        /// Local name of the root element, fixed at construction. WriteProject is the only shown
        /// reader.
        /// </summary>
        private string ProjectElementName { get; set; }

        /// <summary>
        /// Namespace URI passed to the WriteStartElement calls. The root is started with it and no
        /// prefix, so it becomes the document's default namespace.
        /// </summary>
        private string Namespace { get; set; }

        /// <summary>
        /// Assemblies that are imported but are to be written out in full rather than only
        /// referenced. Export sets this, and the .NET assembly writer, the referenced-assembly
        /// writer, the driver-elements filter and GetIviNetTypeReference test it with Contains.
        /// When Export gets no extra arguments, the params array is empty and Contains is false for
        /// every assembly.
        /// </summary>
        private IviNetAssembly[] ImportedAssembliesToEmbed { get; set; }

        #endregion // properties

        // -----------------
        // export
        // -----------------
        #region export

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Necessary code complexity.")]
        protected string Export(DriverBase driver, params IviNetAssembly[] importedAssembliesToEmbed)
        {
            // The driver is checked before any state is changed, so a null driver leaves Driver
            // and ImportedAssembliesToEmbed as they were.
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            // Both values live on the instance for the whole traversal, so one exporter serves one
            // export at a time. The shown writers take the driver as an argument and never read
            // Driver.
            Driver = driver;

            // Create an internal list of imported assemblies to embed so this information readily
            // available in other methods.
            ImportedAssembliesToEmbed = importedAssembliesToEmbed;

            // Tab indentation and OmitXmlDeclaration shape the text. Because the declaration is
            // omitted and the output goes into a StringBuilder, the result is a .NET string and no
            // encoding label appears in it.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";            
            settings.Encoding = Encoding.UTF8;
            settings.OmitXmlDeclaration = true;

            StringBuilder builder = new StringBuilder();
            // Disposing the writer at the end of the using block flushes its buffered output into
            // builder. ToString runs only after that, so the returned string holds the complete
            // document.
            using (XmlWriter writer = XmlWriter.Create(builder, settings)) {
                // This one call produces the whole document: the root element and everything under
                // it come from WriteProject and the methods it reaches.
                WriteProject(writer, driver);
            }
            // The returned text starts directly with the root element named by ProjectElementName,
            // because no declaration was written.
            return builder.ToString();
        }
      
        #endregion // export

        // -----------------
        // protected methods
        // -----------------
        #region protected methods

        [Conditional("DEBUG")]
        protected virtual void Validate(DriverBase driver)
        {
            // Because of the Conditional attribute, calls to this method are dropped from builds
            // where DEBUG is not defined. In DEBUG builds it only rejects a null driver.
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }
        }

        /// <summary>
        /// Writes the root element: its FileFormatVersion attribute, then ProjectSettings, then one
        /// driver section for each technology the driver has. XmlWriter needs all attributes of an
        /// element before its first child, so the attribute is written before WriteProjectSettings.
        /// </summary>
        protected virtual void WriteProject(XmlWriter writer, DriverBase driver)
        {	
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteStartElement(ProjectElementName, Namespace);
            // FileFormatVersion records NimbusVersions.Current at export time, not any version
            // stored in the driver.
            writer.WriteAttributeString("FileFormatVersion", NimbusVersions.Current.ToString());

            // ProjectSettings is always written. The IviNetDriver, IviComDriver and IviCDriver
            // sections follow in that fixed order, and each is skipped when the matching driver
            // part is null. A project with only a C part therefore yields ProjectSettings followed
            // by IviCDriver.
            WriteProjectSettings(writer, driver);
            if (driver.IviNet != null) {
                WriteIviNetDriver(writer, driver);
            }
            if (driver.IviCom != null) {
                WriteIviComDriver(writer, driver);
            }
            if (driver.IviC != null) {
                WriteIviCDriver(writer, driver);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens ProjectSettings and splits its content into two overridable steps. The attribute
        /// step must run first because XmlWriter rejects an attribute once child content has
        /// started.
        /// </summary>
        protected virtual void WriteProjectSettings(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteStartElement("ProjectSettings", Namespace);

            WriteProjectSettingsAttributes(writer, driver);
            WriteProjectSettingsElements(writer, driver);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the project-level attributes. Name, Id, Vendor, InstrumentManufacturer,
        /// DefaultInstrumentModel, ScpiCompliant and GenerateSimulationCode are always written.
        /// Each other string setting is written only when non-empty, so each must be non-null or
        /// its Length check throws NullReferenceException.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteProjectSettingsAttributes(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteAttributeString("Name", driver.Name);
            writer.WriteAttributeString("Id", driver.Id.ToString());
            writer.WriteAttributeString("Vendor", driver.Vendor);
            writer.WriteAttributeString("InstrumentManufacturer", driver.InstrumentManufacturer);
            writer.WriteAttributeString("DefaultInstrumentModel", driver.DefaultInstrumentModel);
            // Booleans are written with bool.ToString, which gives "True" or "False".
            writer.WriteAttributeString("ScpiCompliant", driver.ScpiCompliant.ToString());
            writer.WriteAttributeString("GenerateSimulationCode", driver.GenerateSimulationCode.ToString());
            if (driver.Copyright.Length > 0) {
                writer.WriteAttributeString("Copyright", driver.Copyright);
            }
            if (driver.CommandDefaultIntegerSpecifier.Length > 0) {
                writer.WriteAttributeString("CommandDefaultIntegerSpecifier", driver.CommandDefaultIntegerSpecifier);
            }
            if (driver.CommandDefaultFloatSpecifier.Length > 0) {
                writer.WriteAttributeString("CommandDefaultFloatSpecifier", driver.CommandDefaultFloatSpecifier);
            }
            if (driver.CommandDefaultBooleanTrue.Length > 0) {
                writer.WriteAttributeString("CommandDefaultBooleanTrue", driver.CommandDefaultBooleanTrue);
            }
            if (driver.CommandDefaultBooleanFalse.Length > 0) {
                writer.WriteAttributeString("CommandDefaultBooleanFalse", driver.CommandDefaultBooleanFalse);
            }
            if (driver.ResponseDefaultIntegerSpecifier.Length > 0) {
                writer.WriteAttributeString("ResponseDefaultIntegerSpecifier", driver.ResponseDefaultIntegerSpecifier);
            }
            if (driver.ResponseDefaultFloatSpecifier.Length > 0) {
                writer.WriteAttributeString("ResponseDefaultFloatSpecifier", driver.ResponseDefaultFloatSpecifier);
            }
            if (driver.ResponseDefaultStringSpecifier.Length > 0) {
                writer.WriteAttributeString("ResponseDefaultStringSpecifier", driver.ResponseDefaultStringSpecifier);
            }
            if (driver.HelpSupportEmail.Length > 0) {
                // The attribute is spelled HelpSupportEMail, with a capital M, while the property
                // is HelpSupportEmail. Readers have to match the written spelling.
                writer.WriteAttributeString("HelpSupportEMail", driver.HelpSupportEmail);
            }
            // AssemblySigning is the only enum setting here with an omitted default.
            // FullWithNimbusTempKey is never written, and any other mode is written by its enum
            // name.
            if (driver.AssemblySigning != AssemblySigningMode.FullWithNimbusTempKey) {
                writer.WriteAttributeString("AssemblySigning", driver.AssemblySigning.ToString());
            }
            if (driver.PublicKeyFilePath.Length > 0) {
                writer.WriteAttributeString("PublicKeyFilePath", driver.PublicKeyFilePath);
            }
            if (driver.PrivateKeyFilePath.Length > 0) {
                writer.WriteAttributeString("PrivateKeyFilePath", driver.PrivateKeyFilePath);
            }
        }

        /// <summary>
        /// Writes the ProjectSettings children in a fixed order: Scc, LXI, each IviInstrumentClass,
        /// each InstrumentFamily, each RepeatedCapability, then DesignValidation. Scc, LXI and
        /// DesignValidation are dropped when their IsDefault* test finds them untouched. The three
        /// collections keep their enumeration order, and an empty one writes nothing.
        /// </summary>
        protected virtual void WriteProjectSettingsElements(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            // The IsDefault* tests throw ArgumentNullException on null, so Scc, Lxi and
            // DesignValidation must be non-null even when they hold only defaults.
            if (!IsDefaultScc(driver.Scc)) {
                WriteScc(writer, driver.Scc);
            }

            if (!IsDefaultLxi(driver.Lxi)) {
                WriteLxi(writer, driver.Lxi);
            }

            foreach (InstrumentClassInfo info in driver.IviInstrumentClasses) {
                WriteIviInstrumentClass(writer, info);
            }

            foreach (InstrumentFamily fam in driver.InstrumentFamilies) {
                WriteInstrumentFamily(writer, fam);
            }

            foreach (RepeatedCapability repCap in driver.RepeatedCapabilities) {
                WriteRepeatedCapability(writer, repCap);
            }

            if (!IsDefaultDesignValidation(driver.DesignValidation)) {
                WriteDesignValidation(writer, driver.DesignValidation);
            }
        }

        /// <summary>
        /// Source-control settings count as default only when all four strings are empty. If any
        /// one is set, WriteScc writes the whole element with empty strings included. For example,
        /// a Provider alone gives an Scc element with three empty attributes.
        /// </summary>
        protected virtual bool IsDefaultScc(SourceCodeControl scc)
        {
            if (scc == null) {
                throw new ArgumentNullException("scc");
            }

            return
                (scc.AuxPath.Length == 0) &&
                (scc.LocalPath.Length == 0) &&
                (scc.ProjectName.Length == 0) &&
                (scc.Provider.Length == 0);
        }

        /// <summary>
        /// Default means not conformant and no IVI LXI sync specification. Capabilities is not part
        /// of this test, so a non-conformant driver without a sync specification writes no LXI
        /// element from WriteProjectSettingsElements, whatever flags are set.
        /// </summary>
        protected virtual bool IsDefaultLxi(LxiInfo lxi)
        {
            if (lxi == null) {
                throw new ArgumentNullException("lxi");
            }

            return
                !lxi.IsConformant &&
                (lxi.IviLxiSync == null);
        }

        /// <summary>
        /// Private, so a subclass cannot replace it. Through WriteIviLxiSync it still reaches the
        /// overridable WriteIviLxiSyncAttributes and WriteIviCapabilityGroup.
        /// </summary>
        private void WriteLxi(XmlWriter writer, LxiInfo lxi)
        {
            // The LXI element is written when at least one capability flag is set, the driver is
            // conformant, or an IVI LXI sync specification is present.
            if ((lxi.Capabilities != 0) || lxi.IsConformant || (lxi.IviLxiSync != null)) {
                writer.WriteStartElement("LXI", Namespace);

                // Capabilities are written first and the sync specification after them, both
                // inside the LXI element.
                WriteLxiCapabilities(writer, lxi);
                if (lxi.IviLxiSync != null) {
                    WriteIviLxiSync(writer, lxi.IviLxiSync);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one LXICapabilities element for each of six fixed flags, set or not, with the
        /// enum member name as Name. For Capabilities = Core2011 | EventLogs this gives six
        /// elements: two with Supported "True" and four with "False". A flag outside these six is
        /// not written.
        /// </summary>
        private void WriteLxiCapabilities(XmlWriter writer, LxiInfo lxi)
        {
            WriteLxiCapability(writer, LxiCapabilities.Core2011.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.Core2011));
            WriteLxiCapability(writer, LxiCapabilities.WiredTriggerBus.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.WiredTriggerBus));
            WriteLxiCapability(writer, LxiCapabilities.EventMessaging.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.EventMessaging));
            WriteLxiCapability(writer, LxiCapabilities.ClockSynchronization.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.ClockSynchronization));
            WriteLxiCapability(writer, LxiCapabilities.TimestampedData.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.TimestampedData));
            WriteLxiCapability(writer, LxiCapabilities.EventLogs.ToString(), lxi.Capabilities.HasFlag(LxiCapabilities.EventLogs));
        }

        /// <summary>
        /// One capability flag as an empty element with Name and Supported. Supported is "True" or
        /// "False" from bool.ToString.
        /// </summary>
        private void WriteLxiCapability(XmlWriter writer, string capName, bool capSupported)
        {
            writer.WriteStartElement("LXICapabilities", Namespace);
            writer.WriteAttributeString("Name", capName);
            writer.WriteAttributeString("Supported", capSupported.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same layout as an IVI instrument class: Name and Version attributes, then the
        /// per-technology specification children, then one IviCapabilityGroup for each capability
        /// group.
        /// </summary>
        private void WriteIviLxiSync(XmlWriter writer, LxiSyncSpecificationInfo info)
        {
            writer.WriteStartElement("IviLxiSync", Namespace);

            WriteIviLxiSyncAttributes(writer, info);
            WriteSpecification(writer, info);

            foreach (CapabilityGroup cap in info.CapabilityGroups) {
                WriteIviCapabilityGroup(writer, cap);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Takes the base SpecificationInfo type, so it accepts the LxiSyncSpecificationInfo passed
        /// in. Name and Version are both required; Version is written with its own ToString.
        /// </summary>
        protected virtual void WriteIviLxiSyncAttributes(XmlWriter writer, SpecificationInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteAttributeString("Name", info.Name);
            writer.WriteAttributeString("Version", info.Version.ToString());
        }

        /// <summary>
        /// Writes up to three children, IviNetInstrumentClass, IviComInstrumentClass and
        /// IviCInstrumentClass, in that order, each only when the specification has that
        /// technology. A specification with none of them adds nothing.
        /// </summary>
        private void WriteSpecification(XmlWriter writer, SpecificationInfo info)
        {
            if (info.IviNet != null) {
                WriteIviNetInstrumentClass(writer, info.IviNet);
            }
            if (info.IviCom != null) {
                WriteIviComInstrumentClass(writer, info.IviCom);
            }
            if (info.IviC != null) {
                WriteIviCInstrumentClass(writer, info.IviC);
            }
        }

        /// <summary>
        /// Private writer for one IVI instrument class, reached from the IviInstrumentClasses loop
        /// of WriteProjectSettingsElements. The attribute step runs before the specification and
        /// capability group children, as XmlWriter requires.
        /// </summary>
        private void WriteIviInstrumentClass(XmlWriter writer, InstrumentClassInfo info)
        {
            writer.WriteStartElement("IviInstrumentClass", Namespace);

            WriteIviInstrumentClassAttributes(writer, info);
            WriteSpecification(writer, info);

            foreach (CapabilityGroup cap in info.CapabilityGroups) {
                WriteIviCapabilityGroup(writer, cap);
            }

            writer.WriteEndElement();
        }

        protected virtual void WriteIviInstrumentClassAttributes(XmlWriter writer, InstrumentClassInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteAttributeString("Name", info.Name);
            writer.WriteAttributeString("Version", info.Version.ToString());
        }

        /// <summary>
        /// AssemblyName is always written. RootInterface is written as a .NET type reference only
        /// when set, so its imported marking follows GetIviNetTypeReference and therefore
        /// ImportedAssembliesToEmbed.
        /// </summary>
        private void WriteIviNetInstrumentClass(XmlWriter writer, IviNetInstrumentClassInfo info)
        {
            writer.WriteStartElement("IviNetInstrumentClass", Namespace);

            writer.WriteAttributeString("AssemblyName", info.AssemblyName);
            if (info.RootInterface != null) {
                string rootInterfaceReference = GetIviNetTypeReference(info.RootInterface);
                writer.WriteAttributeString("RootInterface", rootInterfaceReference);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// TypeLibName and CategoryId are always written. A RootInterface that is set is written in
        /// the "Library;Type" form that GetIviComTypeReference builds for user-defined types.
        /// </summary>
        private void WriteIviComInstrumentClass(XmlWriter writer, IviComInstrumentClassInfo info)
        {
            writer.WriteStartElement("IviComInstrumentClass", Namespace);

            writer.WriteAttributeString("TypeLibName", info.TypeLibName);
            writer.WriteAttributeString("CategoryId", info.CategoryId.ToString());
            if (info.RootInterface != null) {
                string rootInterfaceReference = GetIviComTypeReference(info.RootInterface);
                writer.WriteAttributeString("RootInterface", rootInterfaceReference);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// This is the only one of the three specification writers that is virtual and
        /// null-checked. All four of its attributes are always written.
        /// </summary>
        protected virtual void WriteIviCInstrumentClass(XmlWriter writer, IviCInstrumentClassInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("IviCInstrumentClass", Namespace);

            writer.WriteAttributeString("Prefix", info.Prefix);
            // Numeric bases are formatted with the invariant culture, so the digits and sign do
            // not depend on the culture of the exporting thread.
            writer.WriteAttributeString("AttributeIdBase", info.AttributeIdBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("ErrorCodeBase", info.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("WarningCodeBase", info.WarningCodeBase.ToString(CultureInfo.InvariantCulture));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one capability group. Name is always written and Description only when non-empty.
        /// Supported is written only when true, so an unsupported group and a group never marked
        /// look the same in the output.
        /// </summary>
        protected virtual void WriteIviCapabilityGroup(XmlWriter writer, CapabilityGroup cap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cap == null) {
                throw new ArgumentNullException("cap");
            }

            writer.WriteStartElement("IviCapabilityGroup", Namespace);

            writer.WriteAttributeString("Name", cap.Name);
            if (cap.Description.Length > 0) {
                writer.WriteAttributeString("Description", cap.Description);
            }
            if (cap.IsSupported) {
                writer.WriteAttributeString("Supported", cap.IsSupported.ToString());
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The default is validation enabled with no excluded rules, the only case that needs no
        /// DesignValidation element. Disabling validation or excluding even one rule makes the
        /// element appear. For example, Enabled false with no rules gives DesignValidation with
        /// Enabled="False" and no children.
        /// </summary>
        protected virtual bool IsDefaultDesignValidation(DesignValidation designValidation)
        {
            if (designValidation == null) {
                throw new ArgumentNullException("designValidation");
            }

            return 
                designValidation.Enabled &&
                designValidation.ExcludedRules.Count == 0;
        }

        /// <summary>
        /// Writes all four source-control strings unconditionally. WriteProjectSettingsElements
        /// calls it only after IsDefaultScc found at least one of them non-empty.
        /// </summary>
        protected virtual void WriteScc(XmlWriter writer, SourceCodeControl scc)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (scc == null) {
                throw new ArgumentNullException("scc");
            }

            writer.WriteStartElement("Scc", Namespace);

            writer.WriteAttributeString("Provider", scc.Provider);
            writer.WriteAttributeString("ProjectName", scc.ProjectName);
            writer.WriteAttributeString("LocalPath", scc.LocalPath);
            writer.WriteAttributeString("AuxPath", scc.AuxPath);

            writer.WriteEndElement();
        }

        protected virtual void WriteDesignValidation(XmlWriter writer, DesignValidation designValidation)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (designValidation == null) {
                throw new ArgumentNullException("designValidation");
            }

            writer.WriteStartElement("DesignValidation", Namespace);

            // Enabled is always written here, even when true, because the element exists only when
            // IsDefaultDesignValidation returned false. In that case a true Enabled means at least
            // one excluded rule follows.
            writer.WriteAttributeString("Enabled", designValidation.Enabled.ToString());

            // Each excluded rule becomes its own DesignValidationExcludedRule element holding the
            // rule string as Name. A null rule throws.
            foreach (string rule in designValidation.ExcludedRules) {
                WriteDesignValidationExcludedRule(writer, rule);
            }

            writer.WriteEndElement();
        }

        protected virtual void WriteDesignValidationExcludedRule(XmlWriter writer, string rule)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (rule == null) {
                throw new ArgumentNullException("rule");
            }

            writer.WriteStartElement("DesignValidationExcludedRule", Namespace);

            writer.WriteAttributeString("Name", rule);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the family name, then one InstrumentModel child for each model string in order. A
        /// null model string throws in WriteInstrumentModel.
        /// </summary>
        protected virtual void WriteInstrumentFamily(XmlWriter writer, InstrumentFamily family)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (family == null) {
                throw new ArgumentNullException("family");
            }

            writer.WriteStartElement("InstrumentFamily", Namespace);

            writer.WriteAttributeString("Name", family.Name);

            foreach (string model in family.Models) {
                WriteInstrumentModel(writer, model);
            }

            writer.WriteEndElement();
        }

        protected virtual void WriteInstrumentModel(XmlWriter writer, string model)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }

            writer.WriteStartElement("InstrumentModel", Namespace);

            writer.WriteAttributeString("Name", model);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one repeated capability: its attributes first, then its PhysicalName children.
        /// </summary>
        protected virtual void WriteRepeatedCapability(XmlWriter writer, RepeatedCapability repCap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }

            writer.WriteStartElement("RepeatedCapability", Namespace);

            WriteRepeatedCapabilityAttributes(writer, repCap);
            WriteRepeatedCapabilityElements(writer, repCap);

            writer.WriteEndElement();
        }

        protected virtual void WriteRepeatedCapabilityAttributes(XmlWriter writer, RepeatedCapability repCap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }

            // Name and Style are always written, Style by its enum name. Description is written
            // only when non-empty.
            writer.WriteAttributeString("Name", repCap.Name);
            writer.WriteAttributeString("Style", repCap.Style.ToString());
            
            if (repCap.Description.Length > 0) {
                writer.WriteAttributeString("Description", repCap.Description);
            }

            // The parent is written by name through GetIviRepeatedCapabilityReference, not as a
            // nested element.
            if (repCap.Parent != null) { 
                writer.WriteAttributeString("ParentRepeatedCapability", GetIviRepeatedCapabilityReference(repCap.Parent));
            }

            // Dynamic and UseQualifiedPhysicalNames are written only when true, so "False" never
            // appears for either.
            if (repCap.IsDynamic) {
                writer.WriteAttributeString("Dynamic", repCap.IsDynamic.ToString());
            }

            if (repCap.UseQualifiedPhysicalNames) {
                writer.WriteAttributeString("UseQualifiedPhysicalNames", repCap.UseQualifiedPhysicalNames.ToString());
            }
        }

        protected virtual void WriteRepeatedCapabilityElements(XmlWriter writer, RepeatedCapability repCap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }

            // Each string in PhysicalNameLists becomes its own PhysicalName element, in
            // enumeration order.
            foreach (string physicalName in repCap.PhysicalNameLists) {
                WritePhysicalName(writer, physicalName);
            }
        }

        protected virtual void WritePhysicalName(XmlWriter writer, string physicalName)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (physicalName == null) {
                throw new ArgumentNullException("physicalName");
            }

            writer.WriteStartElement("PhysicalName", Namespace);

            writer.WriteAttributeString("Name", physicalName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Entered from WriteProject only when driver.IviNet is non-null. The attribute and element
        /// writers check IviNet itself again.
        /// </summary>
        protected virtual void WriteIviNetDriver(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteStartElement("IviNetDriver", Namespace);

            WriteIviNetDriverAttributes(writer, driver.IviNet);
            WriteIviNetDriverElements(writer, driver.IviNet);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Passes everything to WriteDriverAttributes; the .NET section adds no attributes of its
        /// own.
        /// </summary>
        protected virtual void WriteIviNetDriverAttributes(XmlWriter writer, IviNetInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            WriteDriverAttributes(writer, info);
        }

        protected virtual void WriteIviNetDriverElements(XmlWriter writer, IviNetInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // WriteDriverElements adds nothing in this class. The first child is therefore the
            // driver's own IviNetAssembly, followed by those assemblies from
            // GetAllReferencedAssemblies that pass the filter below.
            WriteDriverElements(writer, info);

            WriteIviNetAssembly(writer, info.Assembly);

            foreach (IviNetAssembly refAsm in info.Assembly.GetAllReferencedAssemblies()) {
                // Non-imported assemblies are always written; imported ones only when listed in
                // ImportedAssembliesToEmbed. An imported assembly that is referenced but not
                // listed gets no IviNetAssembly element. It appears only as an
                // IviNetReferencedAssembly entry inside the assembly that references it.
                if (!refAsm.IsImported || ImportedAssembliesToEmbed.Contains(refAsm)) {
                    WriteIviNetAssembly(writer, refAsm);
                }
            }
        }

        /// <summary>
        /// Shared by the .NET, COM and C driver sections. Version, IOProvider and SetupUpgradeCode
        /// are always written via ToString. Description, IOCustomClassName and
        /// IOCustomInterfaceName are written only when non-empty, so each must be non-null.
        /// </summary>
        protected virtual void WriteDriverAttributes(XmlWriter writer, DriverInfoBase info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteAttributeString("Version", info.Version.ToString());
            writer.WriteAttributeString("IOProvider", info.IOProvider.ToString());
            writer.WriteAttributeString("SetupUpgradeCode", info.SetupUpgradeCode.ToString());
            if (info.Description.Length > 0) {
                writer.WriteAttributeString("Description", info.Description);
            }
            if (info.IOCustomClassName.Length > 0) {
                writer.WriteAttributeString("IOCustomClassName", info.IOCustomClassName);
            }
            if (info.IOCustomInterfaceName.Length > 0) {
                writer.WriteAttributeString("IOCustomInterfaceName", info.IOCustomInterfaceName);
            }
        }

        /// <summary>
        /// Writes no content itself and is the overridable point for extra driver children. Each
        /// driver-elements writer calls it first, so anything an override writes comes before the
        /// assembly, type library or C library element.
        /// </summary>
        protected virtual void WriteDriverElements(XmlWriter writer, DriverInfoBase info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }
        }

        /// <summary>
        /// One IviNetAssembly element, used both for the driver's own assembly and for each
        /// referenced assembly that passes the filter in WriteIviNetDriverElements.
        /// </summary>
        protected virtual void WriteIviNetAssembly(XmlWriter writer, IviNetAssembly asm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }

            writer.WriteStartElement("IviNetAssembly", Namespace);

            WriteIviNetAssemblyAttributes(writer, asm);
            WriteIviNetAssemblyElements(writer, asm);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the assembly attributes in the order Name, Version, DefaultNamespace,
        /// RootInterface, RootClass, Id, HelpSummary. RootInterface and RootClass are optional, and
        /// HelpSummary appears only when non-empty.
        /// </summary>
        protected virtual void WriteIviNetAssemblyAttributes(XmlWriter writer, IviNetAssembly asm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }

            writer.WriteAttributeString("Name", asm.Name);
            writer.WriteAttributeString("Version", asm.Version.ToString());
            // An embedded imported assembly is written with an empty DefaultNamespace instead of
            // its own. Every other assembly keeps asm.DefaultNamespace.
            if (ImportedAssembliesToEmbed.Contains(asm)) {
                writer.WriteAttributeString("DefaultNamespace", string.Empty);
            }
            else {
                writer.WriteAttributeString("DefaultNamespace", asm.DefaultNamespace);
            }
            if (asm.RootInterface != null) {
                string rootInterfaceReference = GetIviNetTypeReference(asm.RootInterface);
                writer.WriteAttributeString("RootInterface", rootInterfaceReference);
            }
            if (asm.RootClass != null) {
                string rootClassReference = GetIviNetTypeReference(asm.RootClass);
                writer.WriteAttributeString("RootClass", rootClassReference);
            }
            writer.WriteAttributeString("Id", asm.Id.ToString());
            if (asm.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", asm.HelpSummary);
            }
        }

        /// <summary>
        /// Writes the assembly's children grouped by kind in a fixed order: referenced assemblies,
        /// classes, interfaces, structs, delegates, enums, exceptions, then custom fields. Within
        /// each kind the collection's enumeration order is kept.
        /// </summary>
        protected virtual void WriteIviNetAssemblyElements(XmlWriter writer, IviNetAssembly asm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }

            // These are name-only entries. Full IviNetAssembly elements for referenced assemblies
            // come from the filter loop in WriteIviNetDriverElements.
            foreach (IviNetAssembly refAsm in asm.ReferencedAssemblies) {
                WriteIviNetReferencedAssembly(writer, refAsm);
            }

            foreach (IviNetClass cls in asm.Classes) {
                WriteIviNetClass(writer, cls);
            }

            foreach (IviNetInterface intf in asm.Interfaces) {
                WriteIviNetInterface(writer, intf);
            }

            foreach (IviNetStruct st in asm.Structs) {
                WriteIviNetStruct(writer, st);
            }

            foreach (IviNetDelegate del in asm.Delegates) {
                WriteIviNetDelegate(writer, del);
            }

            foreach (IviNetEnum enm in asm.Enums) {
                WriteIviNetEnum(writer, enm);
            }

            foreach (IviNetException ex in asm.Exceptions) {
                WriteIviNetException(writer, ex);
            }

            WriteCustomFields(writer, asm.CustomFields);
        }

        /// <summary>
        /// Writes one .NET interface: the container attributes plus the interface-specific ones,
        /// then the members and custom fields.
        /// </summary>
        protected virtual void WriteIviNetInterface(XmlWriter writer, IviNetInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            writer.WriteStartElement("IviNetInterface", Namespace);

            WriteIviNetInterfaceAttributes(writer, intf);
            WriteIviNetInterfaceElements(writer, intf);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetInterfaceAttributes(XmlWriter writer, IviNetInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            // The container attributes are Name, Namespace, ParentType and Published, written by
            // WriteIviNetTypeAttributes.
            WriteIviNetTypeMemberContainerAttributes(writer, intf);
            if (intf.AssociatedRepeatedCapability != null) { 
                writer.WriteAttributeString("AssociatedRepeatedCapability", GetIviRepeatedCapabilityReference(intf.AssociatedRepeatedCapability));
            }
            // IsFreestanding appears only when true. Id is always written after it.
            if (intf.IsFreestanding) {
                writer.WriteAttributeString("IsFreestanding", intf.IsFreestanding.ToString());
            }
            writer.WriteAttributeString("Id", intf.Id.ToString());
            if (intf.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", intf.HelpSummary);
            }
        }

        protected virtual void WriteIviNetInterfaceElements(XmlWriter writer, IviNetInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            // Members come first and custom fields last.
            WriteIviNetTypeMemberContainerElements(writer, intf);
            WriteCustomFields(writer, intf.CustomFields);
        }

        /// <summary>
        /// One IviNetClass element. Delegates and exceptions reuse its attribute and element
        /// writers under their own element names.
        /// </summary>
        protected virtual void WriteIviNetClass(XmlWriter writer, IviNetClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            writer.WriteStartElement("IviNetClass", Namespace);

            WriteIviNetClassAttributes(writer, cls);
            WriteIviNetClassElements(writer, cls);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetClassAttributes(XmlWriter writer, IviNetClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            WriteIviNetTypeMemberContainerAttributes(writer, cls);
            // BaseClass is left out when the class is System.Object itself, has no base, or
            // derives directly from System.Object. A class whose BaseClass is System.Object
            // therefore writes no BaseClass attribute. A class deriving from another driver class
            // writes that class's reference.
            if ((cls.NamespaceQualifiedName != "System.Object") && 
                (cls.BaseClass != null) && 
                (cls.BaseClass.NamespaceQualifiedName != "System.Object")) {
                writer.WriteAttributeString("BaseClass", GetIviNetTypeReference(cls.BaseClass));
            }
            // Id is always written. HelpSummary follows only when non-empty.
            writer.WriteAttributeString("Id", cls.Id.ToString());
            if (cls.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", cls.HelpSummary);
            }
        }

        protected virtual void WriteIviNetClassElements(XmlWriter writer, IviNetClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            WriteIviNetTypeMemberContainerElements(writer, cls);
            WriteCustomFields(writer, cls.CustomFields);
        }

        /// <summary>
        /// Writes one IviNetMethod element. Constructors and ordinary methods both come here from
        /// WriteIviNetTypeMemberContainerElements.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteIviNetMethod(XmlWriter writer, IviNetMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            writer.WriteStartElement("IviNetMethod", Namespace);

            WriteIviNetMethodAttributes(writer, meth);
            WriteIviNetMethodElements(writer, meth);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes method attributes after the shared method-and-property ones. ReturnValueType is
        /// always written, so it must be non-null because GetIviNetTypeReference rejects null.
        /// Visibility is omitted when Public and Kind when Normal.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteIviNetMethodAttributes(XmlWriter writer, IviNetMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            WriteIviNetMethodAndPropertyBaseAttributes(writer, meth);
            writer.WriteAttributeString("ReturnValueType", GetIviNetTypeReference(meth.ReturnValueType));
            if (meth.Visibility != IviNetTypeMemberVisibility.Public) {
                writer.WriteAttributeString("Visibility", meth.Visibility.ToString());
            }
            // IviCFunction and ReturnValueIviCParameter are written as bare C names from
            // GetIviCFunctionReference and GetIviCFunctionParameterReference.
            if (meth.IviCFunction != null) {
                writer.WriteAttributeString("IviCFunction", GetIviCFunctionReference(meth.IviCFunction));
            }
            if (meth.ReturnValueIviCParameter != null) {
                writer.WriteAttributeString("ReturnValueIviCParameter", GetIviCFunctionParameterReference(meth.ReturnValueIviCParameter));
            }
            if (meth.Kind != FunctionKind.Normal) {
                writer.WriteAttributeString("Kind", meth.Kind.ToString());
            }
            if (meth.ReturnValueHelpSummary.Length > 0) {
                writer.WriteAttributeString("ReturnValueHelpSummary", meth.ReturnValueHelpSummary);
            }
            writer.WriteAttributeString("Id", meth.Id.ToString());
            if (meth.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", meth.HelpSummary);
            }
        }

        /// <summary>
        /// Writes method children in order: Supported entries, generic parameters, parameters,
        /// implemented interface members, command map entries, StateCache, custom fields.
        /// SupportedMap, GenericArguments, ImplementedInterfaceMembers, InstrumentCommandMap and
        /// CustomFields must be non-null, because the called writers throw on null.
        /// </summary>
        protected virtual void WriteIviNetMethodElements(XmlWriter writer, IviNetMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            WriteSupportedMap(writer, meth.SupportedMap);
            WriteIviNetGenericParameters(writer, meth.GenericArguments);

            foreach (IviNetParameter param in meth.Parameters) {
                WriteIviNetParameter(writer, param);
            }

            WriteImplementedInterfaceMembers(writer, meth.ImplementedInterfaceMembers);
            WriteMethodInstrumentCommandMap(writer, meth.InstrumentCommandMap);

            // The StateCache element is written only when caching is enabled or the cache has
            // invalidatees or invalidators.
            if (!IsDefaultStateCache(meth.Cache)) {
                WriteStateCache(writer, meth.Cache);
            }

            WriteCustomFields(writer, meth.CustomFields);
        }

        /// <summary>
        /// Writes one IviNetImplementedInterfaceMember for each member, in order. An empty sequence
        /// writes nothing.
        /// </summary>
        protected virtual void WriteImplementedInterfaceMembers(XmlWriter writer, IEnumerable<IviNetTypeMember> members)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (members == null) {
                throw new ArgumentNullException("members");
            }

            foreach (IviNetTypeMember member in members) {
                WriteImplementedInterfaceMember(writer, member);
            }
        }

        protected virtual void WriteImplementedInterfaceMember(XmlWriter writer, IviNetTypeMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteStartElement("IviNetImplementedInterfaceMember");

            // The member is referenced as its parent type's reference, a dot, and its name. Both
            // ParentType and Name must be set.
            writer.WriteAttributeString("ImplementedInterfaceMember", GetIviNetTypeMemberReference(member));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one MethodInstrumentCommandMapEntry for each model key, passing the key as the
        /// model. The entry under the empty-string key is written without a Model attribute.
        /// </summary>
        protected virtual void WriteMethodInstrumentCommandMap(XmlWriter writer, ModelSpecificCollection<MethodInstrumentCommandInfo> commandMap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (commandMap == null) {
                throw new ArgumentNullException("commandMap");
            }

            foreach (string model in commandMap.Keys) {
                WriteMethodInstrumentCommandMapEntry(writer, model, commandMap[model]);
            }
        }
        
        /// <summary>
        /// Same pattern as the method map, producing PropertyInstrumentCommandMapEntry elements
        /// instead.
        /// </summary>
        protected virtual void WritePropertyInstrumentCommandMap(XmlWriter writer, ModelSpecificCollection<PropertyInstrumentCommandInfo> commandMap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (commandMap == null) {
                throw new ArgumentNullException("commandMap");
            }

            foreach (string model in commandMap.Keys) {
                WritePropertyInstrumentCommandMapEntry(writer, model, commandMap[model]);
            }
        }

        /// <summary>
        /// Attributes common to .NET methods and properties. Name and CapabilityGroup come first,
        /// then AssociatedRepeatedCapability by name and ImplementationStyle unless Manual.
        /// IsStatic and AllowNull are written only when true.
        /// </summary>
        protected virtual void WriteIviNetMethodAndPropertyBaseAttributes(XmlWriter writer, IviNetMethodAndPropertyBase methOrProp)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (methOrProp == null) {
                throw new ArgumentNullException("methOrProp");
            }

            WriteIviNetTypeMemberAttributes(writer, methOrProp);

            if (methOrProp.AssociatedRepeatedCapability != null) {
                writer.WriteAttributeString("AssociatedRepeatedCapability", GetIviRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability));
            }
            if (methOrProp.ImplementationStyle != ImplementationStyle.Manual) {
                writer.WriteAttributeString("ImplementationStyle", methOrProp.ImplementationStyle.ToString());
            }
            if (methOrProp.IsStatic) {
                writer.WriteAttributeString("IsStatic", methOrProp.IsStatic.ToString());
            }

            if (methOrProp.AllowNull) {
                writer.WriteAttributeString("AllowNull", methOrProp.AllowNull.ToString());
            }
        }

        /// <summary>
        /// Name is always written. CapabilityGroup is written by group name only when set. Events
        /// call this directly; methods and properties reach it through
        /// WriteIviNetMethodAndPropertyBaseAttributes.
        /// </summary>
        protected virtual void WriteIviNetTypeMemberAttributes(XmlWriter writer, IviNetTypeMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteAttributeString("Name", member.Name);

            if (member.CapabilityGroup != null) {
                writer.WriteAttributeString("CapabilityGroup", GetCapabilityGroupReference(member.CapabilityGroup));
            }
        }

        /// <summary>
        /// A default map writes nothing. Otherwise every entry becomes a Supported element,
        /// including one keyed by the empty string if present.
        /// </summary>
        protected virtual void WriteSupportedMap(XmlWriter writer, ModelSpecificCollection<SupportedInfo> supportedMap)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (supportedMap == null) {
                throw new ArgumentNullException("supportedMap");
            }

            if (!IsDefaultSupportedMap(supportedMap)) {
                foreach (string model in supportedMap.Keys) {
                    WriteSupportedMapEntry(writer, model, supportedMap[model]);
                }
            }
        }
       
        protected virtual void WriteIviNetParameter(XmlWriter writer, IviNetParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            // A .NET parameter has no child elements, only attributes.
            writer.WriteStartElement("IviNetParameter", Namespace);

            WriteIviNetParameterAttributes(writer, param);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and Type are always written, and the IVI-C parameter link by name when set. IsOut,
        /// IsVarArgs and AllowNull appear only when true, Kind only when not Normal. Id is always
        /// written and HelpSummary when non-empty.
        /// </summary>
        protected virtual void WriteIviNetParameterAttributes(XmlWriter writer, IviNetParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            writer.WriteAttributeString("Name", param.Name);
            writer.WriteAttributeString("Type", GetIviNetTypeReference(param.Type));

            if (param.IviCParameter != null) {
                writer.WriteAttributeString("IviCParameter", GetIviCFunctionParameterReference(param.IviCParameter));
            }

            if (param.IsOut) {
                writer.WriteAttributeString("IsOut", param.IsOut.ToString());
            }

            if (param.IsVarArgs) {
                writer.WriteAttributeString("IsVarArgs", param.IsVarArgs.ToString());
            }

            if (param.Kind != ParameterKind.Normal) {
                writer.WriteAttributeString("Kind", param.Kind.ToString());
            }

            if (param.AllowNull) {
                writer.WriteAttributeString("AllowNull", param.AllowNull.ToString());
            }

            writer.WriteAttributeString("Id", param.Id.ToString());
            if (param.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", param.HelpSummary);
            }
        }

        /// <summary>
        /// Writes one IviNetProperty element. Indexers and ordinary properties both come here.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteIviNetProperty(XmlWriter writer, IviNetProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            writer.WriteStartElement("IviNetProperty", Namespace);

            WriteIviNetPropertyAttributes(writer, prop);
            WriteIviNetPropertyElements(writer, prop);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetPropertyAttributes(XmlWriter writer, IviNetProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            // The shared method-and-property attributes come first, so Name is the first attribute
            // of every property.
            WriteIviNetMethodAndPropertyBaseAttributes(writer, prop);

            writer.WriteAttributeString("Type", GetIviNetTypeReference(prop.Type));
            // Getter and setter visibilities are each omitted when Public. Access is omitted when
            // ReadWrite and Kind when Normal.
            if (prop.GetterVisibility != IviNetTypeMemberVisibility.Public) {
                writer.WriteAttributeString("GetterVisibility", prop.GetterVisibility.ToString());
            }
            if (prop.SetterVisibility != IviNetTypeMemberVisibility.Public) {
                writer.WriteAttributeString("SetterVisibility", prop.SetterVisibility.ToString());
            }
            if (prop.IviCAttribute != null) {
                writer.WriteAttributeString("IviCAttribute", GetIviCAttributeReference(prop.IviCAttribute));
            }
            if (prop.Access != PropertyAccess.ReadWrite) {
                writer.WriteAttributeString("Access", prop.Access.ToString());
            }
            if (prop.Kind != AttributeKind.Normal) {
                writer.WriteAttributeString("Kind", prop.Kind.ToString());
            }

            writer.WriteAttributeString("Id", prop.Id.ToString());
            if (prop.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", prop.HelpSummary);
            }
        }

        /// <summary>
        /// Writes property children in order: Supported entries, parameters and implemented
        /// interface members, command map entries, then StateCache, RangeCheck and SimulationInfo
        /// each only when not default, and custom fields last.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteIviNetPropertyElements(XmlWriter writer, IviNetProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            WriteSupportedMap(writer, prop.SupportedMap);

            foreach (IviNetParameter param in prop.Parameters) {
                WriteIviNetParameter(writer, param);
            }

            WriteImplementedInterfaceMembers(writer, prop.ImplementedInterfaceMembers);
            WritePropertyInstrumentCommandMap(writer, prop.InstrumentCommandMap);

            if (!IsDefaultStateCache(prop.Cache)) {
                WriteStateCache(writer, prop.Cache);
            }

            if (!IsDefaultRangeCheck(prop.RangeCheck)) {
                WriteRangeCheck(writer, prop.RangeCheck);
            }

            if (!IsDefaultSimulation(prop.Simulation)) {
                WriteSimulation(writer, prop.Simulation);
            }

            WriteCustomFields(writer, prop.CustomFields);
        }

        /// <summary>
        /// One IviNetEvent element: the shared member attributes plus event-specific ones, then the
        /// child elements.
        /// </summary>
        protected virtual void WriteIviNetEvent(XmlWriter writer, IviNetEvent evt)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (evt == null) {
                throw new ArgumentNullException("evt");
            }

            writer.WriteStartElement("IviNetEvent", Namespace);

            WriteIviNetEventAttributes(writer, evt);
            WriteIviNetEventElements(writer, evt);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetEventAttributes(XmlWriter writer, IviNetEvent evt)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (evt == null) {
                throw new ArgumentNullException("evt");
            }

            WriteIviNetTypeMemberAttributes(writer, evt);

            // Delegate is always written as a .NET type reference, so every event needs one.
            // Visibility is written only when not Public.
            writer.WriteAttributeString("Delegate", GetIviNetTypeReference(evt.Delegate));
            if (evt.Visibility != IviNetTypeMemberVisibility.Public) {
                writer.WriteAttributeString("Visibility", evt.Visibility.ToString());
            }

            writer.WriteAttributeString("Id", evt.Id.ToString());
            if (evt.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", evt.HelpSummary);
            }
        }
        
        /// <summary>
        /// Events have no parameters and no command map. Their children are only Supported entries,
        /// implemented interface members and custom fields.
        /// </summary>
        protected virtual void WriteIviNetEventElements(XmlWriter writer, IviNetEvent evt)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (evt == null) {
                throw new ArgumentNullException("evt");
            }

            WriteSupportedMap(writer, evt.SupportedMap);
            WriteImplementedInterfaceMembers(writer, evt.ImplementedInterfaceMembers);
            WriteCustomFields(writer, evt.CustomFields);
        }

        /// <summary>
        /// Member containers (interfaces, classes, structs) add nothing beyond the plain type
        /// attributes.
        /// </summary>
        protected virtual void WriteIviNetTypeMemberContainerAttributes(XmlWriter writer, IviNetTypeMemberContainer type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            WriteIviNetTypeAttributes(writer, type);
        }

        /// <summary>
        /// Writes the contents of a class, interface or struct.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Necessary algorithmic complexity.")]
        protected virtual void WriteIviNetTypeMemberContainerElements(XmlWriter writer, IviNetTypeMemberContainer type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            // Generic parameters come first, then base interfaces, then members in a fixed order.
            // Each Where pass keeps the collection's relative order, so methods [Reset, .ctor,
            // Init] become .ctor, Reset, Init. Properties split into indexers first and ordinary
            // ones after, and events close the list.
            WriteIviNetTypeElements(writer, type);

            // Base interfaces are written inline as IviNetBaseInterface elements holding only a
            // type reference, not through an overridable writer.
            foreach (IviNetInterface baseIntf in type.BaseInterfaces) {
                writer.WriteStartElement("IviNetBaseInterface", Namespace);

                writer.WriteAttributeString("Interface", GetIviNetTypeReference(baseIntf));

                writer.WriteEndElement();
            }

            /* Write constructors first */
            foreach (IviNetMethod meth in type.Methods.Where(m => m.IsConstructor)) {
                WriteIviNetMethod(writer, meth);
            }

            /* Next normal methods */
            foreach (IviNetMethod meth in type.Methods.Where(m => !m.IsConstructor)) {
                WriteIviNetMethod(writer, meth);
            }

            /* Then indexers */
            foreach (IviNetProperty prop in type.Properties.Where(p => p.IsIndexer)) {
                WriteIviNetProperty(writer, prop);
            }

            /* Then regular properties */
            foreach (IviNetProperty prop in type.Properties.Where(p => !p.IsIndexer)) {
                WriteIviNetProperty(writer, prop);
            }

            foreach (IviNetEvent evt in type.Events) {
                WriteIviNetEvent(writer, evt);
            }
        }

        /// <summary>
        /// Basic type attributes. Namespace appears only when non-empty and Published only when
        /// true. ParentType appears only for nested types, and must then be set because the
        /// reference helper rejects null.
        /// </summary>
        protected virtual void WriteIviNetTypeAttributes(XmlWriter writer, IviNetType type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            writer.WriteAttributeString("Name", type.Name);
            if (type.Namespace.Length > 0) {
                writer.WriteAttributeString("Namespace", type.Namespace);
            }
            if (type.IsNested) {
                writer.WriteAttributeString("ParentType", GetIviNetTypeReference(type.ParentType));
            }
            if (type.Published) {
                writer.WriteAttributeString("Published", type.Published.ToString());
            }
        }
        
        /// <summary>
        /// Writes the type's generic parameters. Cast throws InvalidCastException during
        /// enumeration if an entry of GenericArguments is not an IviNetGenericParameter.
        /// </summary>
        protected virtual void WriteIviNetTypeElements(XmlWriter writer, IviNetType type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            WriteIviNetGenericParameters(writer, type.GenericArguments.Cast<IviNetGenericParameter>());
        }

        /// <summary>
        /// Writes one element for each generic parameter, in order. An empty sequence writes
        /// nothing.
        /// </summary>
        protected virtual void WriteIviNetGenericParameters(XmlWriter writer, IEnumerable<IviNetGenericParameter> genericParams)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (genericParams == null) {
                throw new ArgumentNullException("genericParams");
            }

            foreach (IviNetGenericParameter genericParam in genericParams) {
                WriteIviNetGenericParameter(writer, genericParam);
            }
        }

        /// <summary>
        /// Each generic parameter is one element with Name, Id and, when non-empty, HelpSummary.
        /// </summary>
        protected virtual void WriteIviNetGenericParameter(XmlWriter writer, IviNetGenericParameter genericParam)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (genericParam == null) {
                throw new ArgumentNullException("genericParam");
            }

            writer.WriteStartElement("IviNetGenericParameter", Namespace);
            writer.WriteAttributeString("Name", genericParam.Name);
            writer.WriteAttributeString("Id", genericParam.Id.ToString());
            if (genericParam.HelpSummary.Length > 0) { 
                writer.WriteAttributeString("HelpSummary", genericParam.HelpSummary);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A delegate is written with the class attribute and element writers under its own
        /// IviNetDelegate element name. It therefore gets BaseClass, Id, HelpSummary and the full
        /// member list, just like a class.
        /// </summary>
        protected virtual void WriteIviNetDelegate(XmlWriter writer, IviNetDelegate del)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (del == null) {
                throw new ArgumentNullException("del");
            }

            writer.WriteStartElement("IviNetDelegate", Namespace);

            WriteIviNetDelegateAttributes(writer, del);
            WriteIviNetDelegateElements(writer, del);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetDelegateAttributes(XmlWriter writer, IviNetDelegate del)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (del == null) {
                throw new ArgumentNullException("del");
            }

            WriteIviNetClassAttributes(writer, del);
        }
        
        protected virtual void WriteIviNetDelegateElements(XmlWriter writer, IviNetDelegate del)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (del == null) {
                throw new ArgumentNullException("del");
            }

            WriteIviNetClassElements(writer, del);
        }

        /// <summary>
        /// One IviNetEnum element: attributes, then generic parameters, members and custom fields.
        /// </summary>
        protected virtual void WriteIviNetEnum(XmlWriter writer, IviNetEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            writer.WriteStartElement("IviNetEnum", Namespace);

            WriteIviNetEnumAttributes(writer, enm);
            WriteIviNetEnumElements(writer, enm);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Enums use the plain type attributes, not the container ones. UnderlyingType, IsBitField
        /// and the linked IVI-C enum are optional; Id is always written.
        /// </summary>
        protected virtual void WriteIviNetEnumAttributes(XmlWriter writer, IviNetEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            WriteIviNetTypeAttributes(writer, enm);
            if (enm.UnderlyingType != null) {
                writer.WriteAttributeString("UnderlyingType", GetIviNetTypeReference(enm.UnderlyingType));
            }
            if (enm.IsBitField) {
                writer.WriteAttributeString("IsBitField", enm.IsBitField.ToString());
            }
            if (enm.IviCEnum != null) {
                writer.WriteAttributeString("IviCEnum", GetIviCEnumTypeReference(enm.IviCEnum));
            }

            writer.WriteAttributeString("Id", enm.Id.ToString());
            if (enm.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", enm.HelpSummary);
            }
        }

        /// <summary>
        /// Order: generic parameters, members, custom fields.
        /// </summary>
        protected virtual void WriteIviNetEnumElements(XmlWriter writer, IviNetEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            WriteIviNetTypeElements(writer, enm);

            foreach (IviNetEnumMember member in enm.Members) {
                WriteIviNetEnumMember(writer, member);
            }

            WriteCustomFields(writer, enm.CustomFields);
        }

        protected virtual void WriteIviNetEnumMember(XmlWriter writer, IviNetEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteStartElement("IviNetEnumMember", Namespace);

            WriteIviNetEnumMemberAttributes(writer, member);
            WriteIviNetEnumMemberElements(writer, member);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name, Value and Id are always written. Value uses the invariant culture, and the linked
        /// IVI-C enum member is written by its C name when set.
        /// </summary>
        protected virtual void WriteIviNetEnumMemberAttributes(XmlWriter writer, IviNetEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteAttributeString("Name", member.Name);
            writer.WriteAttributeString("Value", member.Value.ToString(CultureInfo.InvariantCulture));
            if (member.IviCEnumMember != null) {
                writer.WriteAttributeString("IviCEnumMember", GetIviCEnumMemberReference(member.IviCEnumMember));
            }
            writer.WriteAttributeString("Id", member.Id.ToString());
            if (member.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", member.HelpSummary);
            }
        }

        /// <summary>
        /// Enum members carry a per-model command map, written as
        /// EnumMemberInstrumentCommandMapEntry elements with the key as Model.
        /// </summary>
        protected virtual void WriteIviNetEnumMemberElements(XmlWriter writer, IviNetEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            foreach (string model in member.InstrumentCommandMap.Keys) {
                WriteEnumMemberCommandInfo(writer, model, member.InstrumentCommandMap[model]);
            }
        }

        /// <summary>
        /// One IviNetStruct element. It uses the same container member writer as classes and
        /// interfaces.
        /// </summary>
        protected virtual void WriteIviNetStruct(XmlWriter writer, IviNetStruct st)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (st == null) {
                throw new ArgumentNullException("st");
            }

            writer.WriteStartElement("IviNetStruct", Namespace);

            WriteIviNetStructAttributes(writer, st);
            WriteIviNetStructElements(writer, st);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Struct attributes are the container attributes, Id, and HelpSummary when non-empty.
        /// Unlike classes there is no BaseClass.
        /// </summary>
        protected virtual void WriteIviNetStructAttributes(XmlWriter writer, IviNetStruct st)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (st == null) {
                throw new ArgumentNullException("st");
            }

            WriteIviNetTypeMemberContainerAttributes(writer, st);

            writer.WriteAttributeString("Id", st.Id.ToString());
            if (st.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", st.HelpSummary);
            }
        }

        protected virtual void WriteIviNetStructElements(XmlWriter writer, IviNetStruct st)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (st == null) {
                throw new ArgumentNullException("st");
            }

            WriteIviNetTypeMemberContainerElements(writer, st);
            WriteCustomFields(writer, st.CustomFields);
        }

        /// <summary>
        /// Exceptions, like delegates, reuse the class writers under their own element name.
        /// </summary>
        protected virtual void WriteIviNetException(XmlWriter writer, IviNetException ex)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (ex == null) {
                throw new ArgumentNullException("ex");
            }

            writer.WriteStartElement("IviNetException", Namespace);

            WriteIviNetExceptionAttributes(writer, ex);
            WriteIviNetExceptionElements(writer, ex);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviNetExceptionAttributes(XmlWriter writer, IviNetException ex)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (ex == null) {
                throw new ArgumentNullException("ex");
            }

            WriteIviNetClassAttributes(writer, ex);
        }

        protected virtual void WriteIviNetExceptionElements(XmlWriter writer, IviNetException ex)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (ex == null) {
                throw new ArgumentNullException("ex");
            }

            WriteIviNetClassElements(writer, ex);
        }

        /// <summary>
        /// One name-only IviNetReferencedAssembly element inside an assembly.
        /// </summary>
        protected virtual void WriteIviNetReferencedAssembly(XmlWriter writer, IviNetAssembly refAsm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (refAsm == null) {
                throw new ArgumentNullException("refAsm");
            }

            writer.WriteStartElement("IviNetReferencedAssembly", Namespace);

            WriteIviNetReferencedAssemblyAttributes(writer, refAsm);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Picks the Name and IsImported values for three cases: an imported assembly listed for
        /// embedding, an imported one not listed, and a non-imported one.
        /// </summary>
        protected virtual void WriteIviNetReferencedAssemblyAttributes(XmlWriter writer, IviNetAssembly refAsm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (refAsm == null) {
                throw new ArgumentNullException("refAsm");
            }

            // An embedded imported assembly is written as not imported. Its name is rebuilt from
            // the loaded assembly's simple name and version with a fixed culture, public key token
            // and processor architecture. That string is parsed by AssemblyName, so Name is that
            // assembly name's FullName.
            if (ImportedAssembliesToEmbed.Contains(refAsm)) {
                // Tweak name as needed to get the latest referenced assembly version.
                AssemblyName assemblyName = new AssemblyName(string.Format(CultureInfo.InvariantCulture, "{0}, Culture=neutral, PublicKeyToken=5a419d27163ba0b7, ProcessorArchitecture=MSIL, Version={1}", refAsm.ImportedAssembly.GetName().Name, refAsm.ImportedAssembly.GetName().Version));
                writer.WriteAttributeString("Name", assemblyName.FullName);
                // bool.ToString with a format provider still gives "False"; the provider does not
                // change boolean text.
                writer.WriteAttributeString("IsImported", false.ToString(CultureInfo.InvariantCulture));
            }
            else {
                // An imported assembly that is not embedded keeps the full name of the loaded
                // assembly, with IsImported "True".
                if (refAsm.IsImported) {
                    writer.WriteAttributeString("Name", refAsm.ImportedAssembly.GetName().FullName);
                    writer.WriteAttributeString("IsImported", true.ToString(CultureInfo.InvariantCulture));
                }
                else {
                    // Tweak name as needed to get the latest referenced assembly version.
                    AssemblyName assemblyName = new AssemblyName(string.Format(CultureInfo.InvariantCulture, "{0}, Culture=neutral, PublicKeyToken=5a419d27163ba0b7, ProcessorArchitecture=MSIL, Version={1}", refAsm.Name, refAsm.Version));
                    // A non-imported assembly is named from the model's Name and Version plus the
                    // same fixed suffix. Changing the model's Version therefore changes the
                    // written reference on the next export.
                    writer.WriteAttributeString("Name", assemblyName.FullName);
                    writer.WriteAttributeString("IsImported", false.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Entered from WriteProject only when driver.IviCom is non-null.
        /// </summary>
        protected virtual void WriteIviComDriver(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteStartElement("IviComDriver", Namespace);

            WriteIviComDriverAttributes(writer, driver.IviCom);
            WriteIviComDriverElements(writer, driver.IviCom);

            writer.WriteEndElement();
        }

        /// <summary>
        /// The shared driver attributes come first. MatlabWrapperEnabled is written only when true,
        /// and MatlabPrimaryInstrumentClass by specification Name when set.
        /// </summary>
        protected virtual void WriteIviComDriverAttributes(XmlWriter writer, IviComInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            WriteDriverAttributes(writer, info);

            if (info.MatlabWrapperEnabled) {
                writer.WriteAttributeString("MatlabWrapperEnabled", info.MatlabWrapperEnabled.ToString());
            }

            if (info.MatlabPrimaryInstrumentClass != null) {
                writer.WriteAttributeString("MatlabPrimaryInstrumentClass", GetSpecificationReference(info.MatlabPrimaryInstrumentClass));
            }
        }

        /// <summary>
        /// Writes the driver's own type library, then each referenced type library that is not
        /// imported. COM has no embed list: an imported library is never written in full and
        /// appears only as an IviComReferencedTypeLibrary entry.
        /// </summary>
        protected virtual void WriteIviComDriverElements(XmlWriter writer, IviComInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            WriteDriverElements(writer, info);

            WriteIviComTypeLibrary(writer, info.TypeLib);

            foreach (IviComTypeLibrary refTypeLib in info.TypeLib.GetAllReferencedTypeLibraries()) {
                if (!refTypeLib.IsImported) {
                    WriteIviComTypeLibrary(writer, refTypeLib);
                }
            }
        }

        protected virtual void WriteIviComTypeLibrary(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            writer.WriteStartElement("IviComTypeLibrary", Namespace);

            WriteIviComTypeLibraryAttributes(writer, typeLib);
            WriteIviComTypeLibraryElements(writer, typeLib);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name, LibraryUuid, both version parts, the file names, namespace and assembly names are
        /// always written. ErrorCodeBase, WarningCodeBase and HelpContextId are written only when
        /// non-zero, so zero and unset read the same.
        /// </summary>
        protected virtual void WriteIviComTypeLibraryAttributes(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            writer.WriteAttributeString("Name", typeLib.Name);
            writer.WriteAttributeString("LibraryUuid", typeLib.LibraryUuid.ToString());
            writer.WriteAttributeString("VersionMajor", typeLib.VersionMajor.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("VersionMinor", typeLib.VersionMinor.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("FileName", typeLib.FileName);
            writer.WriteAttributeString("Namespace", typeLib.Namespace);
            writer.WriteAttributeString("AssemblyName", typeLib.AssemblyName);
            writer.WriteAttributeString("AssemblyFileName", typeLib.AssemblyFileName);
            if (typeLib.ErrorCodeBase != 0) {
                writer.WriteAttributeString("ErrorCodeBase", typeLib.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
            }
            if (typeLib.WarningCodeBase != 0) {
                writer.WriteAttributeString("WarningCodeBase", typeLib.WarningCodeBase.ToString(CultureInfo.InvariantCulture));
            }
            if (typeLib.HelpContextId != 0) {
                writer.WriteAttributeString("HelpContextId", typeLib.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteAttributeString("Id", typeLib.Id.ToString());
            if (typeLib.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", typeLib.HelpSummary);
            }
        }

        /// <summary>
        /// Children in order: referenced type libraries, interfaces, enums, classes, the
        /// error-and-warning enum, custom fields.
        /// </summary>
        protected virtual void WriteIviComTypeLibraryElements(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (typeLib == null) {
                throw new ArgumentNullException("typeLib");
            }

            foreach (IviComTypeLibrary refTypeLib in typeLib.ReferencedTypeLibraries) {
                WriteIviComReferencedTypeLibrary(writer, refTypeLib);
            }

            foreach (IviComInterface intf in typeLib.Interfaces) {           
                WriteIviComInterface(writer, intf);
            }

            foreach (IviComEnum enm in typeLib.Enums) {
                WriteIviComEnum(writer, enm);
            }

            foreach (IviComClass cls in typeLib.Classes) {
                WriteIviComClass(writer, cls);
            }

            // The error and warning codes enum is an ordinary IviComEnum element nested in an
            // ErrorAndWarningCodesEnum wrapper. The wrapper keeps it apart from the enums in
            // typeLib.Enums.
            if (typeLib.ErrorAndWarningCodesEnum != null) {
                writer.WriteStartElement("ErrorAndWarningCodesEnum", Namespace);
                WriteIviComEnum(writer, typeLib.ErrorAndWarningCodesEnum);
                writer.WriteEndElement();
            }

            WriteCustomFields(writer, typeLib.CustomFields);
        }

        protected virtual void WriteIviComInterface(XmlWriter writer, IviComInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            writer.WriteStartElement("IviComInterface", Namespace);

            WriteIviComInterfaceAttributes(writer, intf);
            WriteIviComInterfaceElements(writer, intf);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and Guid come first. BaseInterface and ReplacedInterface are written as
        /// "Library;Type" references when set, Published only when true and HelpContextId when
        /// non-zero. Id is always written.
        /// </summary>
        protected virtual void WriteIviComInterfaceAttributes(XmlWriter writer, IviComInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            WriteIviComUserDefinedTypeAttributes(writer, intf);

            if (intf.BaseInterface != null) {
                string baseIntfRef = GetIviComTypeReference(intf.BaseInterface);
                writer.WriteAttributeString("BaseInterface", baseIntfRef);
            }

            if (intf.ReplacedInterface != null) {
                string replacedIntfRef = GetIviComTypeReference(intf.ReplacedInterface);
                writer.WriteAttributeString("ReplacedInterface", replacedIntfRef);
            }

            if (intf.Published) {
                writer.WriteAttributeString("Published", intf.Published.ToString());
            }

            if (intf.HelpContextId != 0) {
                writer.WriteAttributeString("HelpContextId", intf.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("Id", intf.Id.ToString());
            if (intf.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", intf.HelpSummary);
            }
        }

        /// <summary>
        /// WriteIviComTypeElements writes nothing by default. Then come methods, properties and
        /// custom fields.
        /// </summary>
        protected virtual void WriteIviComInterfaceElements(XmlWriter writer, IviComInterface intf)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (intf == null) {
                throw new ArgumentNullException("intf");
            }

            WriteIviComTypeElements(writer, intf);

            foreach (IviComMethod meth in intf.Methods) {
                WriteIviComMethod(writer, meth);
            }

            foreach (IviComProperty prop in intf.Properties) {
                WriteIviComProperty(writer, prop);
            }

            WriteCustomFields(writer, intf.CustomFields);
        }

        protected virtual void WriteIviComClass(XmlWriter writer, IviComClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            writer.WriteStartElement("IviComClass", Namespace);

            WriteIviComClassAttributes(writer, cls);
            WriteIviComClassElements(writer, cls);

            writer.WriteEndElement();
        }

        /// <summary>
        /// ProgId is always written. DefaultInterface is written as a "Library;Type" reference when
        /// set, and HelpContextId when non-zero.
        /// </summary>
        protected virtual void WriteIviComClassAttributes(XmlWriter writer, IviComClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            WriteIviComUserDefinedTypeAttributes(writer, cls);

            writer.WriteAttributeString("ProgId", cls.ProgId);

            if (cls.DefaultInterface != null) {
                string defaultIntfRef = GetIviComTypeReference(cls.DefaultInterface);
                writer.WriteAttributeString("DefaultInterface", defaultIntfRef);
            }

            if (cls.HelpContextId != 0) {
                writer.WriteAttributeString("HelpContextId", cls.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("Id", cls.Id.ToString());
            if (cls.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", cls.HelpSummary);
            }
        }

        /// <summary>
        /// Each base interface becomes an IviComBaseInterface element holding its reference. The
        /// reference is built before the element starts, so a null interface throws before any
        /// partial element is written.
        /// </summary>
        protected virtual void WriteIviComClassElements(XmlWriter writer, IviComClass cls)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            WriteIviComTypeElements(writer, cls);

            foreach (IviComInterface baseIntf in cls.BaseInterfaces) {
                string intfRef = GetIviComTypeReference(baseIntf);
                writer.WriteStartElement("IviComBaseInterface", Namespace);
                writer.WriteAttributeString("Interface", intfRef);
                writer.WriteEndElement();
            }

            WriteCustomFields(writer, cls.CustomFields);
        }

        /// <summary>
        /// Each user-defined COM type (interface, class, enum) gets Name, then Guid written with
        /// its own ToString.
        /// </summary>
        protected virtual void WriteIviComUserDefinedTypeAttributes(XmlWriter writer, IviComUserDefinedType type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            WriteIviComTypeAttributes(writer, type);

            writer.WriteAttributeString("Guid", type.Guid.ToString());
        }

        /// <summary>
        /// Only Name is written at this level; the user-defined type writer adds Guid.
        /// </summary>
        protected virtual void WriteIviComTypeAttributes(XmlWriter writer, IviComType type)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            writer.WriteAttributeString("Name", type.Name);
        }

        /// <summary>
        /// Empty hook called before the children of interfaces, classes and enums. It has no null
        /// checks, so it accepts any argument.
        /// </summary>
        protected virtual void WriteIviComTypeElements(XmlWriter writer, IviComType type)
        {
        }

        protected virtual void WriteIviComEnum(XmlWriter writer, IviComEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            writer.WriteStartElement("IviComEnum", Namespace);

            WriteIviComEnumAttributes(writer, enm);
            WriteIviComEnumElements(writer, enm);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Private, unlike the other COM writers. Subclasses can change COM enum attributes only by
        /// overriding WriteIviComEnum as a whole.
        /// </summary>
        private void WriteIviComEnumAttributes(XmlWriter writer, IviComEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            WriteIviComUserDefinedTypeAttributes(writer, enm);

            if (enm.IviCEnum != null) {
                writer.WriteAttributeString("IviCEnum", GetIviCEnumTypeReference(enm.IviCEnum));
            }

            if (enm.HelpContextId != 0) {
                writer.WriteAttributeString("HelpContextId", enm.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("Id", enm.Id.ToString());
            if (enm.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", enm.HelpSummary);
            }
        }

        protected virtual void WriteIviComEnumElements(XmlWriter writer, IviComEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            WriteIviComTypeElements(writer, enm);

            foreach (IviComEnumMember member in enm.Members) {
                WriteIviComEnumMember(writer, member);
            }

            WriteCustomFields(writer, enm.CustomFields);
        }

        /// <summary>
        /// One IviComEnumMember element with attributes only.
        /// </summary>
        protected virtual void WriteIviComEnumMember(XmlWriter writer, IviComEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteStartElement("IviComEnumMember", Namespace);

            WriteIviComEnumMemberAttributes(writer, member);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and Value are always written, Value in the invariant culture. Links to the IVI-C
        /// enum member, error and warning are written by their C names when set, and ErrorMessage
        /// only when non-empty.
        /// </summary>
        protected virtual void WriteIviComEnumMemberAttributes(XmlWriter writer, IviComEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteAttributeString("Name", member.Name);
            writer.WriteAttributeString("Value", member.Value.ToString(CultureInfo.InvariantCulture));

            if (member.IviCEnumMember != null) {
                writer.WriteAttributeString("IviCEnumMember", GetIviCEnumMemberReference(member.IviCEnumMember));
            }
            if (member.IviCError != null) {
                writer.WriteAttributeString("IviCError", GetIviCErrorReference(member.IviCError));
            }
            if (member.IviCWarning != null) {
                writer.WriteAttributeString("IviCWarning", GetIviCWarningReference(member.IviCWarning));
            }
            if (member.ErrorMessage.Length > 0) {
                writer.WriteAttributeString("ErrorMessage", member.ErrorMessage);
            }

            writer.WriteAttributeString("Id", member.Id.ToString());
            if (member.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", member.HelpSummary);
            }
        }

        /// <summary>
        /// One IviComMethod element: attributes, then parameters, Supported entries, command map
        /// entries and custom fields.
        /// </summary>
        protected virtual void WriteIviComMethod(XmlWriter writer, IviComMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            writer.WriteStartElement("IviComMethod", Namespace);

            WriteIviComMethodAttributes(writer, meth);
            WriteIviComMethodElements(writer, meth);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes COM method attributes after Name, CapabilityGroup and repeated capability.
        /// ReturnValueType is always written and must be non-null. IdlIndex -1, ImplementationStyle
        /// Manual and Kind Normal are omitted. ReturnValueIsArray is written when true, but
        /// UseStandardPreamble and InitRequired only when false.
        /// </summary>
        protected virtual void WriteIviComMethodAttributes(XmlWriter writer, IviComMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            WriteIviComMethodAndPropertyBaseAttributes(writer, meth);

            writer.WriteAttributeString("ReturnValueType", GetIviComTypeReference(meth.ReturnValueType));

            if (meth.IviCFunction != null) {
                writer.WriteAttributeString("IviCFunction", GetIviCFunctionReference(meth.IviCFunction));
            }
            if (meth.ReturnValueIviCParameter != null) {
                writer.WriteAttributeString("ReturnValueIviCParameter", GetIviCFunctionParameterReference(meth.ReturnValueIviCParameter));
            }
            if (meth.ReturnValueIsArray) {
                writer.WriteAttributeString("ReturnValueIsArray", meth.ReturnValueIsArray.ToString());
            }
            if (meth.Kind != FunctionKind.Normal) {
                writer.WriteAttributeString("Kind", meth.Kind.ToString());
            }
            // IdlIndex -1 marks no index and is left out. Any other value, including 0, is written
            // in the invariant culture.
            if (meth.IdlIndex != -1) {
                writer.WriteAttributeString("IdlIndex", meth.IdlIndex.ToString(CultureInfo.InvariantCulture));
            }
            if (meth.ImplementationStyle != ImplementationStyle.Manual) {
                writer.WriteAttributeString("ImplementationStyle", meth.ImplementationStyle.ToString());
            }
            // These two flags default to true in the output: they are written, as "False", only
            // when turned off. For example, InitRequired false gives InitRequired="False", while
            // true leaves the attribute out.
            if (!meth.UseStandardPreamble) {
                writer.WriteAttributeString("UseStandardPreamble", meth.UseStandardPreamble.ToString());
            }
            if (!meth.InitRequired) {
                writer.WriteAttributeString("InitRequired", meth.InitRequired.ToString());
            }

            if (meth.ReturnValueHelpSummary.Length > 0) {
                writer.WriteAttributeString("ReturnValueHelpSummary", meth.ReturnValueHelpSummary);
            }
            if (meth.HelpContextId != 0) { 
                writer.WriteAttributeString("HelpContextId", meth.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("Id", meth.Id.ToString());
            if (meth.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", meth.HelpSummary);
            }
        }

        /// <summary>
        /// Order: parameters, Supported entries, command map entries, custom fields.
        /// </summary>
        protected virtual void WriteIviComMethodElements(XmlWriter writer, IviComMethod meth)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            WriteIviComMethodAndPropertyBaseElements(writer, meth);

            WriteMethodInstrumentCommandMap(writer, meth.InstrumentCommandMap);

            WriteCustomFields(writer, meth.CustomFields);
        }

        protected virtual void WriteIviComProperty(XmlWriter writer, IviComProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            writer.WriteStartElement("IviComProperty", Namespace);

            WriteIviComPropertyAttributes(writer, prop);
            WriteIviComPropertyElements(writer, prop);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes COM property attributes. Type is always written, and each optional IVI-C link is
        /// written by C name when set. GetterIdlIndex and SetterIdlIndex follow the methods' -1
        /// rule. UseStandardPreamble, SetterInitRequired and GetterInitRequired are written only
        /// when false.
        /// </summary>
        protected virtual void WriteIviComPropertyAttributes(XmlWriter writer, IviComProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            WriteIviComMethodAndPropertyBaseAttributes(writer, prop);

            writer.WriteAttributeString("Type", GetIviComTypeReference(prop.Type));

            if (prop.IviCAttribute != null) {
                writer.WriteAttributeString("IviCAttribute", GetIviCAttributeReference(prop.IviCAttribute));
            }
            if(prop.IviCGetterFunction != null) {
                writer.WriteAttributeString("IviCGetterFunction", GetIviCFunctionReference(prop.IviCGetterFunction));
            }
            if(prop.IviCSetterFunction != null) {
                writer.WriteAttributeString("IviCSetterFunction", GetIviCFunctionReference(prop.IviCSetterFunction));
            }
            if (prop.IviCGetterParameter != null) {
                writer.WriteAttributeString("IviCGetterParameter", GetIviCFunctionParameterReference(prop.IviCGetterParameter));
            }
            if (prop.IviCSetterParameter != null) {
                writer.WriteAttributeString("IviCSetterParameter", GetIviCFunctionParameterReference(prop.IviCSetterParameter));
            }

            if (prop.Access != PropertyAccess.ReadWrite) {
                writer.WriteAttributeString("Access", prop.Access.ToString());
            }
            if (prop.IsArray) {
                writer.WriteAttributeString("IsArray", prop.IsArray.ToString());
            }
            if (prop.Kind != AttributeKind.Normal) {
                writer.WriteAttributeString("Kind", prop.Kind.ToString());
            }
            if (prop.GetterIdlIndex != -1) {
                writer.WriteAttributeString("GetterIdlIndex", prop.GetterIdlIndex.ToString(CultureInfo.InvariantCulture));
            }
            if (prop.SetterIdlIndex != -1) {
                writer.WriteAttributeString("SetterIdlIndex", prop.SetterIdlIndex.ToString(CultureInfo.InvariantCulture));
            }
            if (prop.ImplementationStyle != ImplementationStyle.Manual) {
                writer.WriteAttributeString("ImplementationStyle", prop.ImplementationStyle.ToString());
            }
            if (!prop.UseStandardPreamble) {
                writer.WriteAttributeString("UseStandardPreamble", prop.UseStandardPreamble.ToString());
            }
            if (!prop.SetterInitRequired) {
                writer.WriteAttributeString("SetterInitRequired", prop.SetterInitRequired.ToString());
            }
            if (!prop.GetterInitRequired) {
                writer.WriteAttributeString("GetterInitRequired", prop.GetterInitRequired.ToString());
            }

            // Coercion is omitted when None and HelpContextId when zero.
            if (prop.Coercion != CoercionStyleEx.None) {
                writer.WriteAttributeString("Coercion", prop.Coercion.ToString());
            }
            if (prop.HelpContextId != 0) {
                writer.WriteAttributeString("HelpContextId", prop.HelpContextId.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("Id", prop.Id.ToString());
            if (prop.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", prop.HelpSummary);
            }
        }

        /// <summary>
        /// Order: parameters, Supported entries, command map, then StateCache, RangeCheck and
        /// SimulationInfo each when not default, then custom fields.
        /// </summary>
        protected virtual void WriteIviComPropertyElements(XmlWriter writer, IviComProperty prop)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (prop == null) {
                throw new ArgumentNullException("prop");
            }

            WriteIviComMethodAndPropertyBaseElements(writer, prop);

            WritePropertyInstrumentCommandMap(writer, prop.InstrumentCommandMap);

            if (!IsDefaultStateCache(prop.Cache)) {
                WriteStateCache(writer, prop.Cache);
            }

            if (!IsDefaultRangeCheck(prop.RangeCheck)) {
                WriteRangeCheck(writer, prop.RangeCheck);
            }

            if (!IsDefaultSimulation(prop.Simulation)) {
                WriteSimulation(writer, prop.Simulation);
            }

            WriteCustomFields(writer, prop.CustomFields);
        }

        /// <summary>
        /// Only Name, CapabilityGroup and AssociatedRepeatedCapability are shared here. The method
        /// and property writers each write ImplementationStyle themselves.
        /// </summary>
        protected virtual void WriteIviComMethodAndPropertyBaseAttributes(XmlWriter writer, IviComMethodAndPropertyBase methOrProp)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (methOrProp == null) {
                throw new ArgumentNullException("methOrProp");
            }

            writer.WriteAttributeString("Name", methOrProp.Name);
            if (methOrProp.CapabilityGroup != null) {
                writer.WriteAttributeString("CapabilityGroup", GetCapabilityGroupReference(methOrProp.CapabilityGroup));
            }
            if (methOrProp.AssociatedRepeatedCapability != null) {
                writer.WriteAttributeString("AssociatedRepeatedCapability", GetIviRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability));
            }
        }

        /// <summary>
        /// For COM members, parameters come before Supported entries, the reverse of the .NET
        /// order.
        /// </summary>
        protected virtual void WriteIviComMethodAndPropertyBaseElements(XmlWriter writer, IviComMethodAndPropertyBase methOrProp)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (methOrProp == null) {
                throw new ArgumentNullException("methOrProp");
            }

            foreach (IviComParameter param in methOrProp.Parameters) {
                WriteIviComParameter(writer, param);
            }

            WriteSupportedMap(writer, methOrProp.SupportedMap);
        }

        protected virtual void WriteIviComParameter(XmlWriter writer, IviComParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            writer.WriteStartElement("IviComParameter", Namespace);

            WriteIviComParameterAttributes(writer, param);

            writer.WriteEndElement();
        }

        /// <summary>
        /// The type reference is built before any attribute, so a null Type throws before this
        /// element gets attributes.
        /// </summary>
        protected virtual void WriteIviComParameterAttributes(XmlWriter writer, IviComParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            string typeRef = GetIviComTypeReference(param.Type);

            writer.WriteAttributeString("Name", param.Name);
            writer.WriteAttributeString("Type", typeRef);
            
            if (param.IviCParameter != null) {
                writer.WriteAttributeString("IviCParameter", GetIviCFunctionParameterReference(param.IviCParameter));
            }
            if (param.IviCGetterParameter != null) {
                writer.WriteAttributeString("IviCGetterParameter", GetIviCFunctionParameterReference(param.IviCGetterParameter));
            }
            if (param.IviCSetterParameter != null) {
                writer.WriteAttributeString("IviCSetterParameter", GetIviCFunctionParameterReference(param.IviCSetterParameter));
            }

            // Direction is written only when not In, IsArray and AllowNull only when true, and
            // Kind only when not Normal.
            if (param.Direction != ParameterDirection.In) {
                writer.WriteAttributeString("Direction", param.Direction.ToString());
            }
            if (param.IsArray) {
                writer.WriteAttributeString("IsArray", param.IsArray.ToString());
            }
            if (param.Kind != ParameterKind.Normal) {
                writer.WriteAttributeString("Kind", param.Kind.ToString());
            }
            if (param.AllowNull) {
                writer.WriteAttributeString("AllowNull", param.AllowNull.ToString());
            }
            
            writer.WriteAttributeString("Id", param.Id.ToString());
            if (param.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", param.HelpSummary);
            }
        }

        /// <summary>
        /// One name-only IviComReferencedTypeLibrary element inside a type library.
        /// </summary>
        protected virtual void WriteIviComReferencedTypeLibrary(XmlWriter writer, IviComTypeLibrary refTypeLib)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (refTypeLib == null) {
                throw new ArgumentNullException("refTypeLib");
            }

            writer.WriteStartElement("IviComReferencedTypeLibrary", Namespace);

            WriteIviComReferencedTypeLibraryAttributes(writer, refTypeLib);

            writer.WriteEndElement();
        }

        /// <summary>
        /// A referenced type library is identified by Name, LibraryUuid and version. IsImported is
        /// always written, as "True" or "False".
        /// </summary>
        protected virtual void WriteIviComReferencedTypeLibraryAttributes(XmlWriter writer, IviComTypeLibrary refTypeLib)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (refTypeLib == null) {
                throw new ArgumentNullException("refTypeLib");
            }

            writer.WriteAttributeString("Name", refTypeLib.Name);
            writer.WriteAttributeString("LibraryUuid", refTypeLib.LibraryUuid.ToString());
            writer.WriteAttributeString("VersionMajor", refTypeLib.VersionMajor.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("VersionMinor", refTypeLib.VersionMinor.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("IsImported", refTypeLib.IsImported.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Entered from WriteProject only when driver.IviC is non-null.
        /// </summary>
        protected virtual void WriteIviCDriver(XmlWriter writer, DriverBase driver)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }

            writer.WriteStartElement("IviCDriver", Namespace);

            WriteIviCDriverAttributes(writer, driver.IviC);
            WriteIviCDriverElements(writer, driver.IviC);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviCDriverAttributes(XmlWriter writer, IviCInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            WriteDriverAttributes(writer, info);
        }

        /// <summary>
        /// The single IviCLibrary element follows WriteDriverElements, so Library must be non-null.
        /// </summary>
        protected virtual void WriteIviCDriverElements(XmlWriter writer, IviCInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            WriteDriverElements(writer, info);

            WriteIviCLibrary(writer, info.Library);
        }

        protected virtual void WriteIviCLibrary(XmlWriter writer, IviCLibrary library)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (library == null) {
                throw new ArgumentNullException("library");
            }

            writer.WriteStartElement("IviCLibrary", Namespace);

            WriteIviCLibraryAttributes(writer, library);
            WriteIviCLibraryElements(writer, library);

            writer.WriteEndElement();
        }

        /// <summary>
        /// All four library attributes are always written, numbers in the invariant culture.
        /// WarningCodeBase comes before ErrorCodeBase here; attribute order carries no meaning in
        /// XML.
        /// </summary>
        protected virtual void WriteIviCLibraryAttributes(XmlWriter writer, IviCLibrary library)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (library == null) {
                throw new ArgumentNullException("library");
            }

            writer.WriteAttributeString("Prefix", library.Prefix);
            writer.WriteAttributeString("AttributeIdBase", library.AttributeIdBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("WarningCodeBase", library.WarningCodeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("ErrorCodeBase", library.ErrorCodeBase.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the branch tree from RootNode when present, then enums, errors and warnings.
        /// Functions and attributes appear only inside branches.
        /// </summary>
        protected virtual void WriteIviCLibraryElements(XmlWriter writer, IviCLibrary library)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (library == null) {
                throw new ArgumentNullException("library");
            }

            if (library.RootNode != null) {
                WriteIviCBranch(writer, library.RootNode);
            }

            foreach (IviCEnum enm in library.Enums) {
                WriteIviCEnum(writer, enm);
            }

            foreach (IviCError err in library.Errors) {
                WriteIviCError(writer, err);
            }

            foreach (IviCWarning warning in library.Warnings) {
                WriteIviCWarning(writer, warning);
            }
        }

        /// <summary>
        /// Recursive. Each branch writes its attributes, then its sub-branches in full, then its
        /// functions, then its attributes. For a root holding branch B with function F, the output
        /// nests IviCBranch(root) &gt; IviCBranch(B) &gt; IviCFunction(F), and recursion depth
        /// equals tree depth.
        /// </summary>
        protected virtual void WriteIviCBranch(XmlWriter writer, IviCBranchNode branch)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (branch == null) {
                throw new ArgumentNullException("branch");
            }

            writer.WriteStartElement("IviCBranch", Namespace);

            WriteIviCBranchAttributes(writer, branch);

            foreach (IviCBranchNode branchNode in branch.Branches) {
                WriteIviCBranch(writer, branchNode);
            }
            foreach (IviCFunction func in branch.Functions) {
                WriteIviCFunction(writer, func);
            }
            foreach (IviCAttribute attr in branch.Attributes) {
                WriteIviCAttribute(writer, attr);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// DisplayName and Id are always written, and IviSpecification by specification Name when
        /// set.
        /// </summary>
        protected virtual void WriteIviCBranchAttributes(XmlWriter writer, IviCBranchNode branch)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (branch == null) {
                throw new ArgumentNullException("branch");
            }

            writer.WriteAttributeString("DisplayName", branch.DisplayName);
            if (branch.IviSpecification != null) {
                string specRef = GetSpecificationReference(branch.IviSpecification);
                writer.WriteAttributeString("IviSpecification", specRef);
            }

            writer.WriteAttributeString("Id", branch.Id.ToString());
            if (branch.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", branch.HelpSummary);
            }
        }

        /// <summary>
        /// Shared attributes of C functions and attributes. Name is always written, and
        /// AssociatedRepeatedCapability, IviSpecification and CapabilityGroup by name when set.
        /// UseStandardPreamble appears only when false, Excluded and Published only when true,
        /// ImplementationStyle unless Manual.
        /// </summary>
        protected virtual void WriteIviCFunctionAndAttributeBaseAttributes(XmlWriter writer, IviCFunctionAndAttributeBase funcOrAttr)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (funcOrAttr == null) {
                throw new ArgumentNullException("funcOrAttr");
            }

            writer.WriteAttributeString("Name", funcOrAttr.Name);
            if (funcOrAttr.AssociatedRepeatedCapability != null) {
                writer.WriteAttributeString("AssociatedRepeatedCapability", GetIviRepeatedCapabilityReference(funcOrAttr.AssociatedRepeatedCapability));
            }
            if (!funcOrAttr.UseStandardPreamble) {
                writer.WriteAttributeString("UseStandardPreamble", funcOrAttr.UseStandardPreamble.ToString());
            }
            if (funcOrAttr.Excluded) {
                writer.WriteAttributeString("Excluded", funcOrAttr.Excluded.ToString());
            }
            if (funcOrAttr.Published) {
                writer.WriteAttributeString("Published", funcOrAttr.Published.ToString());
            }
            if (funcOrAttr.ImplementationStyle != ImplementationStyle.Manual) {
                writer.WriteAttributeString("ImplementationStyle", funcOrAttr.ImplementationStyle.ToString());
            }
            if (funcOrAttr.IviSpecification != null) {
                string specRef = GetSpecificationReference(funcOrAttr.IviSpecification);
                writer.WriteAttributeString("IviSpecification", specRef);
            }
            if (funcOrAttr.CapabilityGroup != null) {
                writer.WriteAttributeString("CapabilityGroup", GetCapabilityGroupReference(funcOrAttr.CapabilityGroup));
            }

        }

        /// <summary>
        /// The only shared child of C functions and attributes is the Supported map.
        /// </summary>
        protected virtual void WriteIviCFunctionAndAttributeBaseElements(XmlWriter writer, IviCFunctionAndAttributeBase funcOrAttr)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (funcOrAttr == null) {
                throw new ArgumentNullException("funcOrAttr");
            }

            WriteSupportedMap(writer, funcOrAttr.SupportedMap);
        }

        /// <summary>
        /// Order inside IviCFunction: attributes, Supported entries, parameters, command map
        /// entries, StateCache when not default, custom fields.
        /// </summary>
        protected virtual void WriteIviCFunction(XmlWriter writer, IviCFunction func)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (func == null) {
                throw new ArgumentNullException("func");
            }

            writer.WriteStartElement("IviCFunction", Namespace);

            WriteIviCFunctionAttributes(writer, func);

            WriteIviCFunctionAndAttributeBaseElements(writer, func);
            foreach (IviCFunctionParameter param in func.Parameters) {
                WriteIviCFunctionParameter(writer, param);
            }
            WriteMethodInstrumentCommandMap(writer, func.InstrumentCommandMap);
            if (!IsDefaultStateCache(func.Cache)) {
                WriteStateCache(writer, func.Cache);
            }
            WriteCustomFields(writer, func.CustomFields);

            writer.WriteEndElement();
        }

        /// <summary>
        /// DisplayName is always written after the shared attributes. Kind is written only when not
        /// Normal.
        /// </summary>
        protected virtual void WriteIviCFunctionAttributes(XmlWriter writer, IviCFunction func)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (func == null) {
                throw new ArgumentNullException("func");
            }

            WriteIviCFunctionAndAttributeBaseAttributes(writer, func);

            writer.WriteAttributeString("DisplayName", func.DisplayName);
            if (func.Kind != FunctionKind.Normal) {
                writer.WriteAttributeString("Kind", func.Kind.ToString());
            }

            writer.WriteAttributeString("Id", func.Id.ToString());
            if (func.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", func.HelpSummary);
            }
        }

        protected virtual void WriteIviCFunctionParameter(XmlWriter writer, IviCFunctionParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            writer.WriteStartElement("IviCFunctionParameter", Namespace);

            WriteIviCFunctionParameterAttributes(writer, param);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and Type are always written. BufferSizeParameter and ActualSizeParameter point to
        /// other parameters by name. Direction appears unless In; IsArray and AllowNull only when
        /// true.
        /// </summary>
        protected virtual void WriteIviCFunctionParameterAttributes(XmlWriter writer, IviCFunctionParameter param)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            writer.WriteAttributeString("Name", param.Name);
            writer.WriteAttributeString("Type", GetIviCTypeReference(param.Type));

            if (param.Direction != ParameterDirection.In) {
                writer.WriteAttributeString("Direction", param.Direction.ToString());
            }
            if (param.IsArray) {
                writer.WriteAttributeString("IsArray", param.IsArray.ToString());
            }
            if (param.BufferSizeParameter != null) {
                writer.WriteAttributeString("BufferSizeParameter", GetIviCFunctionParameterReference(param.BufferSizeParameter));
            }
            if (param.ActualSizeParameter != null) {
                writer.WriteAttributeString("ActualSizeParameter", GetIviCFunctionParameterReference(param.ActualSizeParameter));
            }
            if (param.Kind != ParameterKind.Normal) {
                writer.WriteAttributeString("Kind", param.Kind.ToString());
            }
            if (param.AllowNull) {
                writer.WriteAttributeString("AllowNull", param.AllowNull.ToString());
            }

            writer.WriteAttributeString("Id", param.Id.ToString());
            if (param.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", param.HelpSummary);
            }
        }

        /// <summary>
        /// Order inside IviCAttribute: attributes, Supported entries, property command map, then
        /// StateCache, RangeCheck and SimulationInfo each only when not default, then custom
        /// fields.
        /// </summary>
        protected virtual void WriteIviCAttribute(XmlWriter writer, IviCAttribute attr)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (attr == null) {
                throw new ArgumentNullException("attr");
            }

            writer.WriteStartElement("IviCAttribute", Namespace);

            WriteIviCAttributeAttributes(writer, attr);

            WriteIviCFunctionAndAttributeBaseElements(writer, attr);
            WritePropertyInstrumentCommandMap(writer, attr.InstrumentCommandMap);
            if (!IsDefaultStateCache(attr.Cache)) {
                WriteStateCache(writer, attr.Cache);
            }
            if (!IsDefaultRangeCheck(attr.RangeCheck)) {
                WriteRangeCheck(writer, attr.RangeCheck);
            }
            if (!IsDefaultSimulation(attr.Simulation)) {
                WriteSimulation(writer, attr.Simulation);
            }
            WriteCustomFields(writer, attr.CustomFields);

            writer.WriteEndElement();
        }

        /// <summary>
        /// DisplayName, Type and AttributeIdOffset are always written, the offset in the invariant
        /// culture. Access appears unless ReadWrite and Kind unless Normal.
        /// </summary>
        protected virtual void WriteIviCAttributeAttributes(XmlWriter writer, IviCAttribute attr)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (attr == null) {
                throw new ArgumentNullException("attr");
            }

            WriteIviCFunctionAndAttributeBaseAttributes(writer, attr);

            writer.WriteAttributeString("DisplayName", attr.DisplayName);
            writer.WriteAttributeString("Type", GetIviCTypeReference(attr.Type));
            writer.WriteAttributeString("AttributeIdOffset", attr.AttributeIdOffset.ToString(CultureInfo.InvariantCulture));

            if (attr.Access != PropertyAccess.ReadWrite) {
                writer.WriteAttributeString("Access", attr.Access.ToString());
            }
            if (attr.Kind != AttributeKind.Normal) {
                writer.WriteAttributeString("Kind", attr.Kind.ToString());
            }

            writer.WriteAttributeString("Id", attr.Id.ToString());
            if (attr.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", attr.HelpSummary);
            }
        }

        protected virtual void WriteIviCError(XmlWriter writer, IviCError err)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (err == null) {
                throw new ArgumentNullException("err");
            }

            writer.WriteStartElement("IviCError", Namespace);

            WriteIviCErrorAttributes(writer, err);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and ErrorCodeOffset are always written. The cross-class flag, under the name from
        /// XmlAttributes.IsCrossClass, appears only when true, as does Excluded. The message, under
        /// XmlAttributes.Message, appears when non-empty.
        /// </summary>
        protected virtual void WriteIviCErrorAttributes(XmlWriter writer, IviCError err)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (err == null) {
                throw new ArgumentNullException("err");
            }

            writer.WriteAttributeString("Name", err.Name);
            writer.WriteAttributeString("ErrorCodeOffset", err.ErrorCodeOffset.ToString(CultureInfo.InvariantCulture));
            if (err.IsCrossClassError) {
                writer.WriteAttributeString(XmlAttributes.IsCrossClass, err.IsCrossClassError.ToString());
            }
            if (err.Excluded) {
                writer.WriteAttributeString("Excluded", err.Excluded.ToString());
            }
            if (err.ErrorMessage.Length > 0) {
                writer.WriteAttributeString(XmlAttributes.Message, err.ErrorMessage);
            }
            if (err.IviSpecification != null) {
                string specRef = GetSpecificationReference(err.IviSpecification);
                writer.WriteAttributeString("IviSpecification", specRef);
            }
            writer.WriteAttributeString("Id", err.Id.ToString());
            if (err.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", err.HelpSummary);
            }
        }

        protected virtual void WriteIviCWarning(XmlWriter writer, IviCWarning warning)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (warning == null) {
                throw new ArgumentNullException("warning");
            }

            writer.WriteStartElement("IviCWarning", Namespace);

            WriteIviCWarningAttributes(writer, warning);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Mirrors the error writer, with WarningCodeOffset and IsCrossClassWarning. The
        /// cross-class attribute shares its name with errors through XmlAttributes.IsCrossClass.
        /// </summary>
        protected virtual void WriteIviCWarningAttributes(XmlWriter writer, IviCWarning warning)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (warning == null) {
                throw new ArgumentNullException("warning");
            }

            writer.WriteAttributeString("Name", warning.Name);
            writer.WriteAttributeString("WarningCodeOffset", warning.WarningCodeOffset.ToString(CultureInfo.InvariantCulture));
            if (warning.IsCrossClassWarning) {
                writer.WriteAttributeString(XmlAttributes.IsCrossClass, warning.IsCrossClassWarning.ToString());
            }
            if (warning.Excluded) {
                writer.WriteAttributeString("Excluded", warning.Excluded.ToString());
            }
            if (warning.Message.Length > 0) {
                // Warnings and errors both use "Message", the name the reader expects.
                writer.WriteAttributeString("Message", warning.Message);
            }
            if (warning.IviSpecification != null) {
                string specRef = GetSpecificationReference(warning.IviSpecification);
                writer.WriteAttributeString("IviSpecification", specRef);
            }
            writer.WriteAttributeString("Id", warning.Id.ToString());
            if (warning.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", warning.HelpSummary);
            }
        }

        /// <summary>
        /// One IviCEnum element: attributes, then members, then custom fields.
        /// </summary>
        protected virtual void WriteIviCEnum(XmlWriter writer, IviCEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            writer.WriteStartElement("IviCEnum", Namespace);

            WriteIviCEnumAttributes(writer, enm);
            WriteIviCEnumElements(writer, enm);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviCEnumElements(XmlWriter writer, IviCEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            foreach (IviCEnumMember member in enm.Members) {
                WriteIviCEnumMember(writer, member);
            }

            WriteCustomFields(writer, enm.CustomFields);
        }

        /// <summary>
        /// Name and Id are always written. IviSpecification is written by name when set,
        /// HelpSummary when non-empty.
        /// </summary>
        protected virtual void WriteIviCEnumAttributes(XmlWriter writer, IviCEnum enm)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            writer.WriteAttributeString("Name", enm.Name);
            if (enm.IviSpecification != null) {
                string specRef = GetSpecificationReference(enm.IviSpecification);
                writer.WriteAttributeString("IviSpecification", specRef);
            }
            writer.WriteAttributeString("Id", enm.Id.ToString());
            if (enm.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", enm.HelpSummary);
            }
        }

        protected virtual void WriteIviCEnumMember(XmlWriter writer, IviCEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            writer.WriteStartElement("IviCEnumMember", Namespace);

            WriteIviCEnumMemberAttributes(writer, member);
            WriteIviCEnumMemberElements(writer, member);

            writer.WriteEndElement();
        }

        protected virtual void WriteIviCEnumMemberAttributes(XmlWriter writer, IviCEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            // Name, Value and DisplayName are always written, Value in the invariant culture.
            // Excluded is written only when true.
            writer.WriteAttributeString("Name", member.Name);
            writer.WriteAttributeString("Value", member.Value.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("DisplayName", member.DisplayName);
            if (member.Excluded) {
                writer.WriteAttributeString("Excluded", member.Excluded.ToString());
            }
            // IsIviEnumMember is written in one case only: the member is not an IVI member but its
            // enum is an IVI enum, so the value written is always "False". Other combinations
            // write nothing. ParentEnum must be set whenever IsIviEnumMember is false.
            if (!member.IsIviEnumMember && member.ParentEnum.IsIviEnum) {
                writer.WriteAttributeString("IsIviEnumMember", member.IsIviEnumMember.ToString());
            }
            writer.WriteAttributeString("Id", member.Id.ToString());
            if (member.HelpSummary.Length > 0) {
                writer.WriteAttributeString("HelpSummary", member.HelpSummary);
            }
        }

        /// <summary>
        /// Each model key becomes an EnumMemberInstrumentCommandMapEntry with that key as Model.
        /// </summary>
        protected virtual void WriteIviCEnumMemberElements(XmlWriter writer, IviCEnumMember member)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            foreach (string model in member.InstrumentCommandMap.Keys) {
                WriteEnumMemberCommandInfo(writer, model, member.InstrumentCommandMap[model]);
            }
        }

        /// <summary>
        /// Writes one CustomField for each entry with a non-empty value, in dictionary enumeration
        /// order. An entry with an empty value is left out, and a null value throws
        /// NullReferenceException at the Length check.
        /// </summary>
        protected virtual void WriteCustomFields(XmlWriter writer, Dictionary<string, string> fields)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (fields == null) {
                throw new ArgumentNullException("fields");
            }

            foreach (string key in fields.Keys) {
                string val = fields[key];
                if (val.Length > 0) {
                    WriteCustomField(writer, key, val);
                }
            }
        }

        protected virtual void WriteCustomField(XmlWriter writer, string name, string val)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            if (val == null) {
                throw new ArgumentNullException("val");
            }

            writer.WriteStartElement("CustomField", Namespace);

            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Value", val);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Model, Command and Response are each omitted when empty, so the model-independent entry
        /// under the empty-string key has no Model attribute. Nested enum member commands are
        /// passed an empty model, so they never carry Model either.
        /// </summary>
        protected virtual void WriteMethodInstrumentCommandMapEntry(XmlWriter writer, string model, MethodInstrumentCommandInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("MethodInstrumentCommandMapEntry", Namespace);

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }
            if (info.Command.Length > 0) {
                writer.WriteAttributeString("Command", info.Command);
            }
            if (info.Response.Length > 0) {
                writer.WriteAttributeString("Response", info.Response);
            }

            foreach (EnumMemberInstrumentCommandInfo enumMemberCommandInfo in info.EnumMemberCommands) {
                WriteEnumMemberCommandInfo(writer, string.Empty, enumMemberCommandInfo);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Model, Name, Command and AdditionalResponseList are each written only when non-empty. An
        /// entry with all four empty is an element with no attributes.
        /// </summary>
        protected virtual void WriteEnumMemberCommandInfo(XmlWriter writer, string model, EnumMemberInstrumentCommandInfo enumMemberCommandInfo)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (enumMemberCommandInfo == null) {
                throw new ArgumentNullException("enumMemberCommandInfo");
            }

            writer.WriteStartElement("EnumMemberInstrumentCommandMapEntry", Namespace);

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }
            if (enumMemberCommandInfo.Name.Length > 0) {
                writer.WriteAttributeString("Name", enumMemberCommandInfo.Name);
            }
            if (enumMemberCommandInfo.Command.Length > 0) {
                writer.WriteAttributeString("Command", enumMemberCommandInfo.Command);
            }
            if (enumMemberCommandInfo.AdditionalResponseList.Length > 0) {
                writer.WriteAttributeString("AdditionalResponseList", enumMemberCommandInfo.AdditionalResponseList);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Property version of the method entry. SetterCommand, GetterCommand and GetterResponse
        /// are each optional, followed by nested enum member entries without Model.
        /// </summary>
        protected virtual void WritePropertyInstrumentCommandMapEntry(XmlWriter writer, string model, PropertyInstrumentCommandInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("PropertyInstrumentCommandMapEntry", Namespace);

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }
            if (info.SetterCommand.Length > 0) {
                writer.WriteAttributeString("SetterCommand", info.SetterCommand);
            }
            if (info.GetterCommand.Length > 0) {
                writer.WriteAttributeString("GetterCommand", info.GetterCommand);
            }
            if (info.GetterResponse.Length > 0) {
                writer.WriteAttributeString("GetterResponse", info.GetterResponse);
            }

            foreach (EnumMemberInstrumentCommandInfo enumMemberCommandInfo in info.EnumMemberCommands) {
                WriteEnumMemberCommandInfo(writer, string.Empty, enumMemberCommandInfo);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A map is default only when it has exactly one entry, under the empty-string key, marked
        /// supported. {"": supported} writes nothing; {"": unsupported} writes one element with
        /// Supported="False". {"": supported, "M2": unsupported} writes two elements because Count
        /// is 2. An empty map is not default but has nothing to write.
        /// </summary>
        protected virtual bool IsDefaultSupportedMap(ModelSpecificCollection<SupportedInfo> map)
        {
            if (map == null) {
                throw new ArgumentNullException("map");
            }

            bool isDefault = false;
            if (map.Count == 1) {
                SupportedInfo supportedInfo = map[string.Empty];
                if ((supportedInfo != null) && supportedInfo.Supported) {
                    isDefault = true;
                }
            }
            return isDefault;
        }

        protected virtual void WriteSupportedMapEntry(XmlWriter writer, string model, SupportedInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("Supported", Namespace);

            WriteSupportedAttributes(writer, model, info);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Model is omitted for the empty key; Supported is always written.
        /// </summary>
        protected virtual void WriteSupportedAttributes(XmlWriter writer, string model, SupportedInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }
            writer.WriteAttributeString("Supported", info.Supported.ToString());
        }

        /// <summary>
        /// Default means no style, no per-model data, no custom functions and no coercion. Any one
        /// of these set makes the RangeCheck element appear.
        /// </summary>
        protected virtual bool IsDefaultRangeCheck(RangeCheckInfo info)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            return
                (info.Style == RangeCheckStyleEx.None) &&
                (info.DataMap.Count == 0) &&
                (info.CustomRangeCheckFunction.Length == 0) &&
                (info.CustomCoercionFunction.Length == 0) && 
                (info.CoercionStyle == CoercionStyleEx.None);
        }

        /// <summary>
        /// Style, CoercionStyle and the two custom function names are each omitted at their
        /// defaults. Then comes one RangeCheckData element for each model key.
        /// </summary>
        protected virtual void WriteRangeCheck(XmlWriter writer, RangeCheckInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("RangeCheck", Namespace);

            if (info.Style != RangeCheckStyleEx.None) {
                writer.WriteAttributeString("Style", info.Style.ToString());
            }
            if (info.CoercionStyle != CoercionStyleEx.None) {
                writer.WriteAttributeString("CoercionStyle", info.CoercionStyle.ToString());
            }
            if (info.CustomRangeCheckFunction.Length > 0) {
                writer.WriteAttributeString("CustomRangeCheckFunction", info.CustomRangeCheckFunction);
            }
            if (info.CustomCoercionFunction.Length > 0) {
                writer.WriteAttributeString("CustomCoercionFunction", info.CustomCoercionFunction);
            }

            foreach (string model in info.DataMap.Keys) {
                WriteRangeCheckData(writer, model, info.DataMap[model]);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the range for one model. Infinite bounds mean unbounded and are omitted, and
        /// MinInclusive and MaxInclusive appear only when true. Numbers use the invariant culture,
        /// so 0.5 is written "0.5" under any culture.
        /// </summary>
        protected virtual void WriteRangeCheckData(XmlWriter writer, string model, RangeCheckData data)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            writer.WriteStartElement("RangeCheckData", Namespace);

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }

            if (data.Min != double.NegativeInfinity) {
                writer.WriteAttributeString("Min", data.Min.ToString(CultureInfo.InvariantCulture));
            }
            if (data.Max != double.PositiveInfinity) {
                writer.WriteAttributeString("Max", data.Max.ToString(CultureInfo.InvariantCulture));
            }
            if (data.MinInclusive) {
                writer.WriteAttributeString("MinInclusive", data.MinInclusive.ToString(CultureInfo.InvariantCulture));
            }
            if (data.MaxInclusive) {
                writer.WriteAttributeString("MaxInclusive", data.MaxInclusive.ToString(CultureInfo.InvariantCulture));
            }

            // Allowed values are joined with commas: each value gets a trailing comma, then
            // TrimEnd strips commas from the end. For example, "1", "2", "5" become "1,2,5".
            if (data.AllowedValues.Count > 0) {
                StringBuilder allowedValues = new StringBuilder();
                foreach (string allowedValue in data.AllowedValues) {
                    allowedValues.AppendFormat("{0},", allowedValue);
                }
                string allowedValueList = allowedValues.ToString().TrimEnd(',');
                writer.WriteAttributeString("AllowedValues", allowedValueList);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Default means caching off with no invalidatees and no invalidators. A disabled cache
        /// that still lists invalidation entries is written.
        /// </summary>
        protected virtual bool IsDefaultStateCache(StateCacheInfo info)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            return
                (!info.Enabled) &&
                (info.Invalidatees.Count == 0) &&
                (info.Invalidators.Count == 0);
        }

        /// <summary>
        /// Enabled is written only when true. Then come invalidatee name entries, followed by
        /// invalidator entries.
        /// </summary>
        protected virtual void WriteStateCache(XmlWriter writer, StateCacheInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("StateCache", Namespace);

            if (info.Enabled) {
                writer.WriteAttributeString("Enabled", info.Enabled.ToString());
            }

            foreach (string invalidatee in info.Invalidatees) {
                WriteStateCacheInvalidatee(writer, invalidatee);
            }

            foreach (IStateCacheInvalidator invalidator in info.Invalidators) {
                WriteStateCacheInvalidator(writer, invalidator);
            }

            writer.WriteEndElement();
        }

        protected virtual void WriteStateCacheInvalidatee(XmlWriter writer, string invalidatee)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (invalidatee == null) {
                throw new ArgumentNullException("invalidatee");
            }

            writer.WriteStartElement("StateCacheInvalidateeEntry", Namespace);

            writer.WriteAttributeString("Invalidatee", invalidatee);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Invalidators are written as COM member references. The as cast gives null for an
        /// invalidator that is not an IviComMethodAndPropertyBase, and GetIviComTypeMemberReference
        /// then throws ArgumentNullException. Only COM methods and properties can be exported here.
        /// </summary>
        protected virtual void WriteStateCacheInvalidator(XmlWriter writer, IStateCacheInvalidator invalidator)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (invalidator == null) {
                throw new ArgumentNullException("invalidator");
            }

            IviComMethodAndPropertyBase m = invalidator as IviComMethodAndPropertyBase;
            writer.WriteStartElement("StateCacheInvalidatorEntry", Namespace);

            writer.WriteAttributeString("MethodOrProperty", GetIviComTypeMemberReference(m));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Default means Manual style with no per-model data.
        /// </summary>
        protected virtual bool IsDefaultSimulation(SimulationInfo info)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            return
                (info.Style == SimulationStyle.Manual) &&
                (info.DataMap.Count == 0);
        }

        /// <summary>
        /// The Style attribute is written only when not Manual, followed by one SimulationDataEntry
        /// for each model key.
        /// </summary>
        protected virtual void WriteSimulation(XmlWriter writer, SimulationInfo info)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            writer.WriteStartElement("SimulationInfo", Namespace);

            if (info.Style != SimulationStyle.Manual) {
                writer.WriteAttributeString("Style", info.Style.ToString());
            }

            foreach (string model in info.DataMap.Keys) {
                WriteSimulationData(writer, model, info.DataMap[model]);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Value is always written, Model only when non-empty.
        /// </summary>
        protected virtual void WriteSimulationData(XmlWriter writer, string model, SimulationData data)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            writer.WriteStartElement("SimulationDataEntry", Namespace);

            if (model.Length > 0) {
                writer.WriteAttributeString("Model", model);
            }

            writer.WriteAttributeString("Value", data.Value);

            writer.WriteEndElement();
        }

        #endregion // protected methods

        // -----------------
        // helper functions
        // -----------------
        #region helper functions

        private static string GetSpecificationReference(SpecificationInfo specification)
        {
            // Specifications are referenced by Name only. There is no null check, and each caller
            // in this class tests for null before calling.
            return specification.Name;
        }

        /// <summary>
        /// A type from an imported assembly is marked imported only when that assembly is not in
        /// ImportedAssembliesToEmbed, so types from embedded assemblies are referenced like local
        /// ones. The second argument is false only for generic type definitions.
        /// </summary>
        protected virtual string GetIviNetTypeReference(IviNetType type)
        {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            bool isImported = type.Assembly.IsImported && !ImportedAssembliesToEmbed.Contains(type.Assembly);
            return IviNetType.GetNameForList(type, !type.IsGenericTypeDefinition, false, isImported);
        }

        protected virtual string GetIviNetTypeMemberReference(IviNetTypeMember member)
        {
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            // The parent type's reference joined to the member name with a dot. ParentType must be
            // non-null.
            return GetIviNetTypeReference(member.ParentType) + "." + member.Name;
        }

        protected virtual string GetIviComTypeReference(IviComType type)
        {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            string referenceName = type.Name;

            // User-defined COM types are qualified as "Library;Type" (the form XmlImporter splits),
            // for example "MyLib;IMyIntf". Any other IviComType is referenced by its bare name.
            IviComUserDefinedType userDefinedType = type as IviComUserDefinedType;
            if (userDefinedType != null) {
                referenceName = userDefinedType.TypeLibrary.Name + ";" + referenceName;
            }

            return referenceName;
        }

        protected virtual string GetIviComTypeMemberReference(IviComMethodAndPropertyBase methOrProp)
        {
            if (methOrProp == null) {
                throw new ArgumentNullException("methOrProp");
            }

            // COM members are referenced as "Library;Interface.Member", for example
            // "MyLib;IMyIntf.Reset". The member's interface and its type library must therefore
            // be set.
            return methOrProp.Interface.TypeLibrary.Name + ";" + methOrProp.Interface.Name + "." + methOrProp.Name;
        }

        /// <summary>
        /// IVI-C functions are referenced by bare Name with no branch or library qualification. The
        /// parameter, attribute, type, enum, enum member, error and warning helpers below follow
        /// the same rule.
        /// </summary>
        protected virtual string GetIviCFunctionReference(IviCFunction func)
        {
            if (func == null) {
                throw new ArgumentNullException("func");
            }

            return func.Name;
        }

        protected virtual string GetIviCFunctionParameterReference(IviCFunctionParameter param)
        {
            if (param == null) {
                throw new ArgumentNullException("param");
            }

            return param.Name;
        }

        protected virtual string GetIviCAttributeReference(IviCAttribute attr)
        {
            if (attr == null) {
                throw new ArgumentNullException("attr");
            }

            return attr.Name;
        }

        protected virtual string GetIviCTypeReference(IviCType type)
        {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            return type.Name;
        }                   

        protected virtual string GetIviCEnumTypeReference(IviCEnum enm)
        {
            if (enm == null) {
                throw new ArgumentNullException("enm");
            }

            return enm.Name;
        }

        protected virtual string GetIviCEnumMemberReference(IviCEnumMember enumMember)
        {
            if (enumMember == null) {
                throw new ArgumentNullException("enumMember");
            }

            return enumMember.Name;
        }

        protected virtual string GetIviCErrorReference(IviCError err)
        {
            if (err == null) {
                throw new ArgumentNullException("err");
            }

            return err.Name;
        }

        protected virtual string GetIviCWarningReference(IviCWarning warning)
        {
            if (warning == null) {
                throw new ArgumentNullException("warning");
            }

            return warning.Name;
        }

        /// <summary>
        /// Repeated capabilities are referenced by Name, both as parents and as associations from
        /// members.
        /// </summary>
        protected virtual string GetIviRepeatedCapabilityReference(RepeatedCapability repCap)
        {
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }

            return repCap.Name;
        }

        /// <summary>
        /// Capability groups are referenced by Name for .NET, COM and C members alike.
        /// </summary>
        protected virtual string GetCapabilityGroupReference(CapabilityGroup group)
        {
            if (group == null) {
                throw new ArgumentNullException("group");
            }

            return group.Name;
        }

        #endregion
        #endregion // XmlExporter
    }
} // End of namespace

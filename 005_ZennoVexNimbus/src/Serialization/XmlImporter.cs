using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Serialization
{
    public abstract partial class XmlImporter
    {
        #region Initialization

        /// <summary>
        /// Loads a schema embedded in this assembly; the resource id must match exactly, including
        /// namespace prefix.
        /// </summary>
        protected static XmlSchema LoadSchemaResource(string resourceId)
        {
            XmlSchema schema = null;

            using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(resourceId)))
            {
                // Environment and registry variables are expanded in the schema text before
                // parsing, so the schema a build uses can differ by machine.
                using (StringReader rdr = new StringReader(
                    EnvironmentUtility.ExpandEnvironmentAndRegistryVariables(sr.ReadToEnd())))
                {
                    schema = XmlSchema.Read(rdr, null);
                }
            }

            return schema;
        }

        protected XmlImporter(XmlSchema schema, string projectElementName, string ns)
        {
            if (null == schema)
            {
                throw new ArgumentNullException("schema");
            }
            if (null == projectElementName)
            {
                throw new ArgumentNullException("projectElementName");
            }
            if (null == ns)
            {
                throw new ArgumentNullException("ns");
            }

            this.Schema = schema;
            this.ProjectElementName = projectElementName;
            this.Namespace = ns;
        }

        #endregion

        #region Protected properties

        protected DriverBase Driver { get; private set; }

        protected string ProjectElementName { get; private set; }

        protected XmlSchema Schema { get; private set; }

        protected string Namespace { get; private set; }

        #endregion

        #region Import

        /// <summary>
        /// Convenience entry that builds a fresh driver and lets it load itself from the XML text.
        /// </summary>
        public static TDriver Import<TDriver>(string xml) where TDriver : DriverBase, new()
        {
            return (TDriver)new TDriver().LoadFromXml(xml);
        }

        /// <summary>
        /// Sets Driver before reading because every Read method writes into it; a null driver is
        /// not rejected here and fails on first use.
        /// </summary>
        protected void Import(string xml, DriverBase driver)
        {
            if (null == xml)
            {
                throw new ArgumentNullException("xml");
            }

            Driver = driver;

            try
            {
                // Validation happens while reading, so a schema error surfaces partway through and
                // the driver may already hold values set before the failure.
                Read(xml, Schema);
                // References are resolved only after the whole document is read, so forward
                // references between elements can be matched.
                ResolveReferences();
            }
            catch (Exception ex)
            {
                // Every failure, including argument and format exceptions from attribute parsing,
                // is rewrapped so callers only need to catch XmlImportException; the original
                // stays as the inner exception.
                throw new XmlImportException(ex.Message, ex);
            }
        }

        #endregion

        #region Virtual interface

        protected virtual ZennoVex.Nimbus.IviNet.IviNetInfo
            CreateIviNetInfo(DriverBase driver)
        {
            return new IviNetInfo(driver);
        }

        protected virtual ZennoVex.Nimbus.IviCom.IviComInfo
            CreateIviComInfo(DriverBase driver)
        {
            return new IviComInfo(driver);
        }

        protected virtual ZennoVex.Nimbus.IviC.IviCInfo
            CreateIviCInfo(DriverBase driver)
        {
            return new IviCInfo(driver);
        }

        #endregion

        #region Nimbus XML

        protected virtual void Read(string xml, XmlSchema schema)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreProcessingInstructions = true;
            readerSettings.IgnoreWhitespace = true;
            // The string reader is created here, so closing it with the XmlReader leaves nothing
            // to dispose.
            readerSettings.CloseInput = true;

            // Schema validation is what lets the Read methods parse attributes without null
            // checks; without it a missing attribute throws from Guid, bool.Parse or Enum.Parse.
            readerSettings.ValidationType = ValidationType.Schema;
            readerSettings.Schemas.Add(schema);

            using (XmlReader reader = XmlReader.Create(
                new StringReader(xml), readerSettings))
            {
                // Skips the XML declaration so ReadProject starts on the root element.
                reader.MoveToContent();

                ReadProject(reader);
            }
        }

        protected virtual void ReadProject(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // An empty project element is consumed and leaves the driver unchanged.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectElementName, Namespace);

            // The loop ends only when the reader sits on the project end tag, so each handler must
            // consume its whole element; an unmatched child name is never advanced past, so a
            // schema-valid document is what keeps this loop from spinning.
            while (reader.Name != ProjectElementName)
            {
                switch (reader.Name)
                {
                    case Scxml.ProjectSettingsElementName:
                        ReadProjectSettings(reader);
                        break;
                    case Scxml.IviNetDriverElementName:
                        ReadIviNetDriver(reader, Driver);
                        break;
                    case Scxml.IviComDriverElementName:
                        ReadIviComDriver(reader, Driver);
                        break;
                    case Scxml.IviCDriverElementName:
                        ReadIviCDriver(reader, Driver);
                        break;
                }
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadProjectSettings(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            // Attributes are read first because ReadProjectSettingsElements moves the reader off
            // the start tag and its attributes.
            ReadProjectSettingsAttributes(reader);
            ReadProjectSettingsElements(reader);
        }

        protected virtual void ReadProjectSettingsAttributes(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            Driver.Name = reader.GetAttribute(Scxml.ProjectNameAttribute);
            // Guid parsing accepts the standard formats; an empty or malformed id throws and
            // aborts the import.
            Driver.Id = new Guid(reader.GetAttribute(Scxml.IdAttribute));
            Driver.Vendor = reader.GetAttribute(Scxml.VendorAttribute);
            Driver.InstrumentManufacturer =
                reader.GetAttribute(Scxml.InstrumentManufacturerAttribute);
            Driver.Copyright = reader.GetAttribute(Scxml.CopyrightAttribute);
            Driver.DefaultInstrumentModel =
                reader.GetAttribute(Scxml.DefaultInstrumentModelAttribute);
            // bool.Parse accepts only "True" or "False" in any case, not the XML forms "1" and
            // "0".
            Driver.ScpiCompliant =
                bool.Parse(reader.GetAttribute(Scxml.ScpiCompliantAttribute));
            Driver.GenerateSimulationCode =
                bool.Parse(reader.GetAttribute(Scxml.GenerateSimulationCodeAttribute));
            Driver.HelpSupportEmail = reader.GetAttribute(Scxml.HelpSupportEmailAttribute);

            // Signing mode attribute
            Driver.AssemblySigning = (AssemblySigningMode)Enum.Parse(
                typeof(AssemblySigningMode), reader.GetAttribute(Scxml.AssemblyScxmlAttribute));

            Driver.PublicKeyFilePath = reader.GetAttribute(Scxml.PublicKeyFileAttribute);
            Driver.PrivateKeyFilePath = reader.GetAttribute(Scxml.PrivateKeyFileAttribute);

            Driver.CommandDefaultIntegerSpecifier =
                reader.GetAttribute(Scxml.CommandDefaultIntegerSpecifierAttribute);
            Driver.CommandDefaultFloatSpecifier =
                reader.GetAttribute(Scxml.CommandDefaultFloatSpecifierAttribute);
            Driver.CommandDefaultBooleanTrue =
                reader.GetAttribute(Scxml.CommandDefaultBooleanTrueAttribute);
            Driver.CommandDefaultBooleanFalse =
                reader.GetAttribute(Scxml.CommandDefaultBooleanFalseAttribute);
            Driver.ResponseDefaultIntegerSpecifier =
                reader.GetAttribute(Scxml.ResponseDefaultIntegerSpecifierAttribute);
            Driver.ResponseDefaultFloatSpecifier =
                reader.GetAttribute(Scxml.ResponseDefaultFloatSpecifierAttribute);
            Driver.ResponseDefaultStringSpecifier =
                reader.GetAttribute(Scxml.ResponseDefaultStringSpecifierAttribute);
        }

        protected virtual void ReadProjectSettingsElements(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(Scxml.ProjectSettingsElementName, Namespace);

            // Each child handler must leave the reader on the next sibling or on the closing
            // settings tag.
            while (reader.Name != Scxml.ProjectSettingsElementName)
            {
                ReadProjectSettingsElement(reader);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadProjectSettingsElement(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            switch (reader.Name)
            {
                case Scxml.SourceCodeControlElementName:
                    ReadSourceCodeControl(reader, Driver.Scc);
                    break;
                case Scxml.InstrumentFamilyElementName:
                    ReadInstrumentFamily(reader);
                    break;
                case Scxml.CustomCodeElementName:
                    ReadCustomCode(reader);
                    break;
                case Scxml.IviInstrumentClassElementName:
                    ReadIviInstrumentClass(reader);
                    break;
                case Scxml.RepeatedCapabilitiesElementName:
                    ReadRepeatedCapability(reader, Driver.RepeatedCapabilities);
                    break;
                case Scxml.DesignValidationElementName:
                    ReadDesignValidation(reader, Driver.DesignValidation);
                    break;

            }
        }

        protected virtual void ReadSourceCodeControl(XmlReader reader, SourceCodeControl scc)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == scc)
            {
                throw new ArgumentNullException("scc");
            }

            // Attributes are captured before the reader advances; missing ones are stored as null.
            scc.Provider = reader.GetAttribute(Scxml.ProviderAttribute);
            scc.ProjectName = reader.GetAttribute(Scxml.ProjectNameAttribute);
            scc.LocalPath = reader.GetAttribute(Scxml.LocalPathAttribute);
            scc.AuxPath = reader.GetAttribute(Scxml.AuxPathAttribute);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Any content of a non-empty element is not expected; ReadEndElement throws if a child
            // is present.
            reader.ReadStartElement(Scxml.SourceCodeControlElementName, Namespace);
            reader.ReadEndElement();
        }

        protected virtual void ReadInstrumentFamily(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            InstrumentFamily instrumentFamily = new InstrumentFamily();
            instrumentFamily.Name = reader.GetAttribute(Scxml.NameAttribute);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(Scxml.InstrumentFamilyElementName, Namespace);

                // Each child is taken as a model by its name attribute, whatever its element name,
                // and empty and non-empty forms add the same entry.
                while (reader.Name != Scxml.InstrumentFamilyElementName)
                {
                    if (reader.IsEmptyElement)
                    {
                        string model = reader.GetAttribute(Scxml.NameAttribute);
                        instrumentFamily.Models.Add(model);
                        reader.Read();
                    }
                    else
                    {
                        string model = reader.GetAttribute(Scxml.NameAttribute);
                        instrumentFamily.Models.Add(model);

                        reader.ReadStartElement(Scxml.ModelElementName, Namespace);
                        reader.ReadEndElement();
                    }
                }

                reader.ReadEndElement();
            }

            Driver.InstrumentFamilies.Add(instrumentFamily);
        }

        private void ReadCustomCode(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(Scxml.CustomCodeElementName);

            // Unmatched children fall through to continue without moving the reader, so progress
            // depends on the schema allowing only the using and member elements here.
            while (reader.Name != Scxml.CustomCodeElementName)
            {
                switch (reader.Name)
                {
                    case Scxml.CustomCodeUsingElementName:
                        ReadCustomCodeUsingElement(reader );
                        continue;
                    case Scxml.CustomCodeMemberElementName:
                        ReadCustomCodeMemberElement(reader );
                        continue;
                    default:
                        continue;
                }
            }

            reader.ReadEndElement();
        }

        private void ReadCustomCodeUsingElement(XmlReader reader )
        {
            // Enum.Parse is case-sensitive here and also accepts comma-separated flag names, which
            // are combined.
            LxiCapabilities capability = (LxiCapabilities)Enum.Parse(
                typeof(LxiCapabilities), reader.GetAttribute(Scxml.NameAttribute));

            bool supported = bool.Parse(reader.GetAttribute(Scxml.IsSupportedAttribute));
            // Capabilities are only ever ORed in, so a false value never clears a flag set
            // earlier.
            if (supported)
            {
                Driver.Lxi.Capabilities |= capability;
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(Scxml.CustomCodeUsingElementName, Namespace);
            reader.ReadEndElement();
        }

        private void ReadCustomCodeMemberElement(XmlReader reader )
        {
            LxiSyncSpecificationInfo syncSpecInfo = new LxiSyncSpecificationInfo();
            ReadIviLxiSyncAttributes(reader, syncSpecInfo);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(Scxml.CustomCodeMemberElementName, Namespace);

                // Unknown child names are not skipped; the reader must already be positioned on
                // one of the four handled elements or the loop never ends.
                while (reader.Name != Scxml.CustomCodeMemberElementName)
                {
                    switch (reader.Name)
                    {
                        case Scxml.CustomCodeMemberNetClassElementName:
                            syncSpecInfo.IviNet = new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(reader, syncSpecInfo.IviNet);
                            continue;
                        case Scxml.CustomCodeMemberComClassElementName:
                            syncSpecInfo.IviCom = new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(reader, syncSpecInfo.IviCom);
                            continue;
                        case Scxml.CustomCodeMemberCClassElementName:
                            syncSpecInfo.IviC = new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(reader, syncSpecInfo.IviC);
                            continue;
                        case Scxml.CustomCodeMemberCapabilitiesGroupElementName:
                            ReadCapabilityGroup(reader, syncSpecInfo);
                            continue;
                        default:
                            continue;
                    }
                }

                reader.ReadEndElement();
            }

            // Only the last member element is kept; an earlier one is replaced.
            Driver.Lxi.IviLxiSync = syncSpecInfo;
        }

        protected virtual void ReadIviLxiSyncAttributes(XmlReader reader, SpecificationInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.Name = reader.GetAttribute(Scxml.NameAttribute);
            // Version needs at least major.minor, for example "1.0"; a single number like "1"
            // throws.
            info.Version = new Version(reader.GetAttribute(Scxml.VersionAttribute));
        }

        protected virtual void ReadIviNetInstrumentClass(
            XmlReader reader, IviNetInstrumentClassInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.AssemblyName = reader.GetAttribute(Scxml.AssemblyNameAttribute);

            string rootInterfaceName = reader.GetAttribute(Scxml.RootInterfaceAttribute);
            // An absent or empty root interface leaves RootInterface unchanged.
            if (!string.IsNullOrEmpty(rootInterfaceName))
            {
                info.RootInterface =
                    new IviNetInterfaceReference(rootInterfaceName);
            }


            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else
            {
                reader.ReadStartElement(Scxml.CustomCodeMemberNetClassElementName,
                    Namespace);
                reader.ReadEndElement();
            }
        }

        protected virtual void ReadIviComInstrumentClass(
            XmlReader reader, IviComInstrumentClassInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.TypeLibName = reader.GetAttribute(Scxml.TypeLibNameAttribute);
            info.CategoryId = new Guid(reader.GetAttribute(Scxml.CategoryIdAttribute));

            string rootInterfaceName = reader.GetAttribute(Scxml.RootInterfaceAttribute);
            if (!string.IsNullOrEmpty(rootInterfaceName))
            {
                info.RootInterface = new IviComInterface {Name=rootInterfaceName};
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else
            {
                reader.ReadStartElement(Scxml.CustomCodeMemberComClassElementName,
                    Namespace);
                reader.ReadEndElement();
            }
        }

        protected virtual void ReadIviCInstrumentClass(
            XmlReader reader, IviCInstrumentClassInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.Prefix = reader.GetAttribute(Scxml.PrefixAttribute);

            // Invariant culture keeps parsing independent of the machine locale; values outside
            // the long range throw OverflowException.
            info.AttributeIdBase = long.Parse(
                    reader.GetAttribute(Scxml.AttributeIdBaseAttribute),
                    CultureInfo.InvariantCulture);
            info.ErrorCodeBase = long.Parse(
                    reader.GetAttribute(Scxml.ErrorCodeBaseAttribute),
                    CultureInfo.InvariantCulture);
            info.WarningCodeBase = long.Parse(
                    reader.GetAttribute(Scxml.WarningCodeBaseAttribute),
                    CultureInfo.InvariantCulture);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else
            {
                reader.ReadStartElement(Scxml.CustomCodeMemberCClassElementName, Namespace);
                reader.ReadEndElement();
            }
        }

        protected virtual void ReadCapabilityGroup(XmlReader reader, SpecificationInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            CapabilityGroup subSystem = new CapabilityGroup
            {
                Name =  reader.GetAttribute(Scxml.NameAttribute),
                ParentInstrumentClassName = info.Name,
                Description = reader.GetAttribute(Scxml.DescriptionAttribute),
                IsSupported = bool.Parse(reader.GetAttribute(Scxml.IsSupportedAttribute))
            };

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(Scxml.CustomCodeMemberCapabilitiesGroupElementName,
                    Namespace);
                reader.ReadEndElement();
            }

            info.CapabilityGroups.Add(subSystem);
        }

        private void ReadIviInstrumentClass(XmlReader reader)
        {
            // A new class info is built per element, so repeated elements add separate entries.
            InstrumentClassInfo instrumentClassInfo = new InstrumentClassInfo();
            ReadIviInstrumentClassAttributes(reader, instrumentClassInfo);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(Scxml.IviInstrumentClassElementName,
                    Namespace);

                // No default branch advances the reader, so an element name outside these four
                // would stop this loop from ending.
                while (reader.Name != Scxml.IviInstrumentClassElementName)
                {
                    switch (reader.Name)
                    {
                        case Scxml.CustomCodeMemberNetClassElementName:
                            instrumentClassInfo.IviNet =
                                new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(
                                reader, instrumentClassInfo.IviNet);
                            continue;
                        case Scxml.CustomCodeMemberComClassElementName:
                            instrumentClassInfo.IviCom =
                                new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(
                                reader, instrumentClassInfo.IviCom);
                            continue;
                        case Scxml.CustomCodeMemberCClassElementName:
                            instrumentClassInfo.IviC =
                                new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(
                                reader, instrumentClassInfo.IviC);
                            continue;
                        case Scxml.CustomCodeMemberCapabilitiesGroupElementName:
                            ReadCapabilityGroup(reader, instrumentClassInfo);
                            continue;
                    }
                }

                reader.ReadEndElement();
            }

            Driver.IviInstrumentClasses.Add(instrumentClassInfo);
        }

        protected virtual void ReadIviInstrumentClassAttributes(
            XmlReader reader, InstrumentClassInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.Name = reader.GetAttribute(Scxml.NameAttribute);
            info.Version = new Version(reader.GetAttribute(Scxml.VersionAttribute));
        }

        protected virtual void ReadDesignValidation(XmlReader reader,
            DesignValidation designValidation)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == designValidation)
            {
                throw new ArgumentNullException("designValidation");
            }

            // Enabled is read before the reader moves past the start tag.
            designValidation.Enabled =
                bool.Parse(reader.GetAttribute(Scxml.EnabledAttribute));

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(Scxml.DesignValidationElementName, Namespace);

            while (reader.Name != Scxml.DesignValidationElementName)
            {
                ReadDesignValidationExcludedRule(reader, designValidation);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadDesignValidationExcludedRule(XmlReader reader,
            DesignValidation designValidation)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == designValidation)
            {
                throw new ArgumentNullException("designValidation");
            }

            // The rule name is added as read, with no duplicate check in this method.
            designValidation.ExcludedRules.Add(reader.GetAttribute(Scxml.NameAttribute));

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(Scxml.ExcludeRuleElementName, Namespace);
            reader.ReadEndElement();
        }

        protected virtual void ReadRepeatedCapability(
            XmlReader reader, NamedItemCollection<RepeatedCapability> repCaps)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == repCaps)
            {
                throw new ArgumentNullException("repCaps");
            }

            RepeatedCapability repCap = new RepeatedCapability();

            // Attributes must be read before the elements method advances the reader past the
            // start tag.
            ReadRepeatedCapabilityAttributes(reader, repCap);
            ReadRepeatedCapabilityElements(reader, repCap);

            repCaps.Add(repCap);
        }

        #endregion
    }
}

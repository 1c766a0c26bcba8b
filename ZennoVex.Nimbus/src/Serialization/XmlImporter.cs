/*
 * Fills a DriverBase instance from a project XML document, validated against an XmlSchema loaded
 * from an embedded resource. Import stores the target driver in Driver, then Read builds a
 * validating reader and passes it to ReadProject, which sends each child element to a handler;
 * ResolveReferences runs only after Read returns. Every handler is entered with the reader on its
 * element's start tag, reads attributes there, and then steps past either the self-closing tag or
 * the start and end tags. This lets each parent loop, which stops when reader.Name equals its own
 * element name, land on the next sibling or on the parent's end tag. Any exception thrown while
 * reading or resolving is rethrown as XmlImportException.
 */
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
        /// Reads the named manifest resource from the assembly that contains this class, not from a
        /// derived class's assembly. The whole text goes through
        /// EnvironmentUtility.ExpandEnvironmentAndRegistryVariables before it is parsed. If the
        /// resource is absent, GetManifestResourceStream returns null and the StreamReader
        /// constructor throws ArgumentNullException.
        /// </summary>
        protected static XmlSchema LoadSchemaResource(string resourceId)
        {
            XmlSchema schema = null;

            using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(resourceId)))
            {
                // Expansion works on the raw schema text, so placeholders may sit anywhere in the
                // schema, including attribute values and import locations.
                using (StringReader rdr = new StringReader(
                    EnvironmentUtility.ExpandEnvironmentAndRegistryVariables(sr.ReadToEnd())))
                {
                    // With a null ValidationEventHandler, schema syntax errors throw
                    // XmlSchemaException instead of being reported to a callback.
                    schema = XmlSchema.Read(rdr, null);
                }
            }

            return schema;
        }

        /// <summary>
        /// All three arguments must be non-null, but empty strings are accepted. Driver is not set
        /// here; it stays null until Import assigns it, so one importer can be reused for several
        /// drivers.
        /// </summary>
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

        /// <summary>
        /// Import reassigns this on every call. The settings and element handlers write straight
        /// into it, so they need Import to have run first.
        /// </summary>
        protected DriverBase Driver { get; private set; }

        /// <summary>
        /// ReadProject passes this to ReadStartElement together with Namespace. Its loop also
        /// compares it with reader.Name to find the closing tag.
        /// </summary>
        protected string ProjectElementName { get; private set; }

        protected XmlSchema Schema { get; private set; }

        protected string Namespace { get; private set; }

        #endregion

        #region Import

        /// <summary>
        /// Builds a fresh TDriver through its parameterless constructor and returns whatever its
        /// LoadFromXml returns, cast back to TDriver. A returned object of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public static TDriver Import<TDriver>(string xml) where TDriver : DriverBase, new()
        {
            return (TDriver)new TDriver().LoadFromXml(xml);
        }

        /// <summary>
        /// A null xml throws ArgumentNullException directly because the check runs before the try
        /// block; every later failure is wrapped. The driver argument itself is not checked. A null
        /// driver fails only when a handler first uses Driver, and that failure arrives as an
        /// XmlImportException.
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
                // ResolveReferences runs only after Read has consumed the whole document without
                // an exception.
                Read(xml, Schema);
                ResolveReferences();
            }
            catch (Exception ex)
            {
                // The wrapper keeps the original message and carries the original exception as
                // InnerException, so callers still see the underlying XmlException or
                // FormatException.
                throw new XmlImportException(ex.Message, ex);
            }
        }

        #endregion

        #region Virtual interface

        /// <summary>
        /// The default returns a new IviNetInfo tied to the given driver. A subclass can override
        /// it to supply a derived info type.
        /// </summary>
        protected virtual ZennoVex.Nimbus.IviNet.IviNetInfo
            CreateIviNetInfo(DriverBase driver)
        {
            return new IviNetInfo(driver);
        }

        /// <summary>
        /// The default returns a new IviComInfo for the driver. Overrides may return a subclass.
        /// </summary>
        protected virtual ZennoVex.Nimbus.IviCom.IviComInfo
            CreateIviComInfo(DriverBase driver)
        {
            return new IviComInfo(driver);
        }

        /// <summary>
        /// The default returns a new IviCInfo for the driver. Overrides may return a subclass.
        /// </summary>
        protected virtual ZennoVex.Nimbus.IviC.IviCInfo
            CreateIviCInfo(DriverBase driver)
        {
            return new IviCInfo(driver);
        }

        #endregion

        #region Nimbus XML

        /// <summary>
        /// Dropping comments, processing instructions and whitespace is what lets the handlers'
        /// name-comparison loops see only element and end-element nodes. A whitespace node between
        /// siblings would otherwise be dispatched to the default Skip branch or break
        /// ReadEndElement.
        /// </summary>
        protected virtual void Read(string xml, XmlSchema schema)
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreProcessingInstructions = true;
            readerSettings.IgnoreWhitespace = true;
            // CloseInput makes disposing the XmlReader also close the StringReader created inline
            // below.
            readerSettings.CloseInput = true;

            // With schema validation and no ValidationEventHandler attached, the reader throws
            // XmlSchemaValidationException on the first node that breaks the schema. A document
            // missing a required attribute therefore fails here, before a handler calls bool.Parse
            // or new Guid on a null value.
            readerSettings.ValidationType = ValidationType.Schema;
            readerSettings.Schemas.Add(schema);

            using (XmlReader reader = XmlReader.Create(
                new StringReader(xml), readerSettings))
            {
                // MoveToContent skips the XML declaration and any ignorable nodes, so ReadProject
                // starts on the root element.
                reader.MoveToContent();

                ReadProject(reader);
            }
        }

        /// <summary>
        /// A self-closing root element is read past and leaves the driver unchanged. Otherwise
        /// ReadStartElement checks both the local name and Namespace and throws XmlException on a
        /// mismatch.
        /// </summary>
        protected virtual void ReadProject(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectElementName, Namespace);

            // The loop ends only when the reader sits on the project end tag, so each handler must
            // consume its whole element; an unmatched child name is skipped.
            while (reader.Name != ProjectElementName)
            {
                switch (reader.Name)
                {
                    // Project settings fill Driver directly. The three driver branches get Driver
                    // as an argument and are the only places in this loop where the
                    // language-specific parts are read.
                    case ProjectXmlNames.ProjectSettingsElementName:
                        ReadProjectSettings(reader);
                        break;
                    case ProjectXmlNames.IviNetDriverElementName:
                        ReadIviNetDriver(reader, Driver);
                        break;
                    case ProjectXmlNames.IviComDriverElementName:
                        ReadIviComDriver(reader, Driver);
                        break;
                    case ProjectXmlNames.IviCDriverElementName:
                        ReadIviCDriver(reader, Driver);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // This consumes the project end tag on which the loop stopped.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Attributes must be read first. XmlReader.GetAttribute works only while the reader sits
        /// on the start tag, and ReadProjectSettingsElements moves it past that tag.
        /// </summary>
        protected virtual void ReadProjectSettings(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            ReadProjectSettingsAttributes(reader);
            ReadProjectSettingsElements(reader);
        }

        /// <summary>
        /// GetAttribute returns null for an absent attribute. The string properties then simply
        /// become null, but new Guid, bool.Parse and Enum.Parse throw on null. bool.Parse accepts
        /// "true" or "False" in any case. Enum.Parse is case-sensitive and also accepts a numeric
        /// string such as "1".
        /// </summary>
        protected virtual void ReadProjectSettingsAttributes(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            Driver.Name = reader.GetAttribute(ProjectXmlNames.ProjectNameAttribute);
            // The Guid constructor accepts the usual 32-hex-digit forms, with or without hyphens,
            // braces or parentheses. Any other text throws FormatException.
            Driver.Id = new Guid(reader.GetAttribute(ProjectXmlNames.IdAttribute));
            Driver.Vendor = reader.GetAttribute(ProjectXmlNames.VendorAttribute);
            Driver.InstrumentManufacturer =
                reader.GetAttribute(ProjectXmlNames.InstrumentManufacturerAttribute);
            Driver.Copyright = reader.GetAttribute(ProjectXmlNames.CopyrightAttribute);
            Driver.DefaultInstrumentModel =
                reader.GetAttribute(ProjectXmlNames.DefaultInstrumentModelAttribute);
            Driver.ScpiCompliant =
                bool.Parse(reader.GetAttribute(ProjectXmlNames.ScpiCompliantAttribute));
            Driver.GenerateSimulationCode =
                bool.Parse(reader.GetAttribute(ProjectXmlNames.GenerateSimulationCodeAttribute));
            Driver.HelpSupportEmail = reader.GetAttribute(ProjectXmlNames.HelpSupportEmailAttribute);

            // Signing mode attribute
            Driver.AssemblySigning = (AssemblySigningMode)Enum.Parse(
                typeof(AssemblySigningMode), reader.GetAttribute(ProjectXmlNames.AssemblySigningAttribute));

            Driver.PublicKeyFilePath = reader.GetAttribute(ProjectXmlNames.PublicKeyFileAttribute);
            Driver.PrivateKeyFilePath = reader.GetAttribute(ProjectXmlNames.PrivateKeyFileAttribute);

            Driver.CommandDefaultIntegerSpecifier =
                reader.GetAttribute(ProjectXmlNames.CommandDefaultIntegerSpecifierAttribute);
            Driver.CommandDefaultFloatSpecifier =
                reader.GetAttribute(ProjectXmlNames.CommandDefaultFloatSpecifierAttribute);
            Driver.CommandDefaultBooleanTrue =
                reader.GetAttribute(ProjectXmlNames.CommandDefaultBooleanTrueAttribute);
            Driver.CommandDefaultBooleanFalse =
                reader.GetAttribute(ProjectXmlNames.CommandDefaultBooleanFalseAttribute);
            Driver.ResponseDefaultIntegerSpecifier =
                reader.GetAttribute(ProjectXmlNames.ResponseDefaultIntegerSpecifierAttribute);
            Driver.ResponseDefaultFloatSpecifier =
                reader.GetAttribute(ProjectXmlNames.ResponseDefaultFloatSpecifierAttribute);
            Driver.ResponseDefaultStringSpecifier =
                reader.GetAttribute(ProjectXmlNames.ResponseDefaultStringSpecifierAttribute);
        }

        /// <summary>
        /// A self-closing settings element has no children and is read past. Otherwise each child
        /// is handed to ReadProjectSettingsElement until the settings end tag comes up.
        /// </summary>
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

            reader.ReadStartElement(ProjectXmlNames.ProjectSettingsElementName, Namespace);

            while (reader.Name != ProjectXmlNames.ProjectSettingsElementName)
            {
                ReadProjectSettingsElement(reader);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Source code control, repeated capabilities and design validation are filled into objects
        /// Driver already holds. Instrument family, LXI and instrument class handlers build new
        /// objects and attach them to Driver. An unknown child is skipped with its subtree.
        /// </summary>
        protected virtual void ReadProjectSettingsElement(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            switch (reader.Name)
            {
                case ProjectXmlNames.SourceCodeControlElementName:
                    ReadSourceCodeControl(reader, Driver.Scc);
                    break;
                case ProjectXmlNames.InstrumentFamilyElementName:
                    ReadInstrumentFamily(reader);
                    break;
                case ProjectXmlNames.LxiElementName:
                    ReadLxi(reader);
                    break;
                case ProjectXmlNames.IviInstrumentClassElementName:
                    ReadIviInstrumentClass(reader);
                    break;
                case ProjectXmlNames.RepeatedCapabilitiesElementName:
                    // Each repeated-capability element adds one RepeatedCapability, so several
                    // such elements produce several entries.
                    ReadRepeatedCapability(reader, Driver.RepeatedCapabilities);
                    break;
                case ProjectXmlNames.DesignValidationElementName:
                    ReadDesignValidation(reader, Driver.DesignValidation);
                    break;
                default:
                    reader.Skip();
                    break;

            }
        }

        /// <summary>
        /// The four attributes are copied as raw strings, null when absent. The non-empty form is
        /// accepted only if nothing but ignored nodes lies between the tags; any child element or
        /// text makes ReadEndElement throw XmlException.
        /// </summary>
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

            scc.Provider = reader.GetAttribute(ProjectXmlNames.ProviderAttribute);
            scc.ProjectName = reader.GetAttribute(ProjectXmlNames.ProjectNameAttribute);
            scc.LocalPath = reader.GetAttribute(ProjectXmlNames.LocalPathAttribute);
            scc.AuxPath = reader.GetAttribute(ProjectXmlNames.AuxPathAttribute);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectXmlNames.SourceCodeControlElementName, Namespace);
            reader.ReadEndElement();
        }

        /// <summary>
        /// The family name is taken before the reader leaves the start tag. The family is added to
        /// Driver.InstrumentFamilies even when it has no models. For example, one self-closing
        /// model child plus one model with separate start and end tags yields two Models entries,
        /// in document order.
        /// </summary>
        protected virtual void ReadInstrumentFamily(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            InstrumentFamily instrumentFamily = new InstrumentFamily();
            instrumentFamily.Name = reader.GetAttribute(ProjectXmlNames.NameAttribute);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.InstrumentFamilyElementName, Namespace);

                while (reader.Name != ProjectXmlNames.InstrumentFamilyElementName)
                {
                    // Both branches add the child's Name attribute, which is null if absent; they
                    // differ only in how the child is consumed. A self-closing child is taken as a
                    // model whatever its element name, while a non-empty child must be the Model
                    // element or ReadStartElement throws.
                    if (reader.IsEmptyElement)
                    {
                        string model = reader.GetAttribute(ProjectXmlNames.NameAttribute);
                        instrumentFamily.Models.Add(model);
                        reader.Read();
                    }
                    else
                    {
                        string model = reader.GetAttribute(ProjectXmlNames.NameAttribute);
                        instrumentFamily.Models.Add(model);

                        reader.ReadStartElement(ProjectXmlNames.ModelElementName, Namespace);
                        reader.ReadEndElement();
                    }
                }

                reader.ReadEndElement();
            }

            Driver.InstrumentFamilies.Add(instrumentFamily);
        }

        /// <summary>
        /// Unlike the other handlers, this ReadStartElement call matches only the element name, not
        /// Namespace. The reader is not null-checked here.
        /// </summary>
        private void ReadLxi(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectXmlNames.LxiElementName);

            // Children other than the LXICapabilities and IviLxiSync elements are skipped.
            while (reader.Name != ProjectXmlNames.LxiElementName)
            {
                switch (reader.Name)
                {
                    case ProjectXmlNames.LxiCapabilitiesElementName:
                        ReadLxiCapabilities(reader );
                        // Here continue restarts the while loop. Nothing follows the switch, so it
                        // acts the same as break.
                        continue;
                    case ProjectXmlNames.IviLxiSyncElementName:
                        ReadIviLxiSync(reader );
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// The Name attribute is parsed as an LxiCapabilities value; Enum.Parse also accepts
        /// several comma-separated names, which are combined. A supported entry ORs its bits into
        /// Driver.Lxi.Capabilities, so bits build up across elements. An unsupported entry clears
        /// nothing: supported A followed by unsupported B leaves only A's bit set.
        /// </summary>
        private void ReadLxiCapabilities(XmlReader reader )
        {
            LxiCapabilities capability = (LxiCapabilities)Enum.Parse(
                typeof(LxiCapabilities), reader.GetAttribute(ProjectXmlNames.NameAttribute));

            bool supported = bool.Parse(reader.GetAttribute(ProjectXmlNames.IsSupportedAttribute));
            if (supported)
            {
                Driver.Lxi.Capabilities |= capability;
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectXmlNames.LxiCapabilitiesElementName, Namespace);
            reader.ReadEndElement();
        }

        /// <summary>
        /// A new LxiSyncSpecificationInfo is built per element and assigned only after the element
        /// is fully consumed. A second IviLxiSync element therefore replaces the first. Within it,
        /// a repeated language-class child replaces the earlier object, while capability groups
        /// accumulate.
        /// </summary>
        private void ReadIviLxiSync(XmlReader reader )
        {
            LxiSyncSpecificationInfo syncSpecInfo = new LxiSyncSpecificationInfo();
            ReadIviLxiSyncAttributes(reader, syncSpecInfo);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.IviLxiSyncElementName, Namespace);

                // Child names other than the four handled elements are skipped.
                while (reader.Name != ProjectXmlNames.IviLxiSyncElementName)
                {
                    switch (reader.Name)
                    {
                        case ProjectXmlNames.IviNetInstrumentClassElementName:
                            syncSpecInfo.IviNet = new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(reader, syncSpecInfo.IviNet);
                            continue;
                        case ProjectXmlNames.IviComInstrumentClassElementName:
                            syncSpecInfo.IviCom = new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(reader, syncSpecInfo.IviCom);
                            continue;
                        case ProjectXmlNames.IviCInstrumentClassElementName:
                            syncSpecInfo.IviC = new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(reader, syncSpecInfo.IviC);
                            continue;
                        case ProjectXmlNames.IviCapabilityGroupElementName:
                            ReadCapabilityGroup(reader, syncSpecInfo);
                            continue;
                        default:
                            reader.Skip();
                            continue;
                    }
                }

                reader.ReadEndElement();
            }

            Driver.Lxi.IviLxiSync = syncSpecInfo;
        }

        /// <summary>
        /// Version(string) needs at least major.minor. "1.0" or "1.0.2" parse, but "1" alone throws
        /// ArgumentException and a missing attribute throws ArgumentNullException.
        /// </summary>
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

            info.Name = reader.GetAttribute(ProjectXmlNames.NameAttribute);
            info.Version = new Version(reader.GetAttribute(ProjectXmlNames.VersionAttribute));
        }

        /// <summary>
        /// AssemblyName is stored even when absent, as null. RootInterface is set only for a
        /// non-empty attribute and is otherwise left as the caller's object had it. Both callers
        /// pass a freshly created info object.
        /// </summary>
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

            info.AssemblyName = reader.GetAttribute(ProjectXmlNames.AssemblyNameAttribute);

            string rootInterfaceName = reader.GetAttribute(ProjectXmlNames.RootInterfaceAttribute);
            // An empty or absent root-interface attribute creates no reference at all, instead of
            // a reference with an empty name.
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
                reader.ReadStartElement(ProjectXmlNames.IviNetInstrumentClassElementName,
                    Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// CategoryId must be a parseable Guid. A missing attribute makes new Guid throw
        /// ArgumentNullException, and bad text throws FormatException.
        /// </summary>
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

            info.TypeLibName = reader.GetAttribute(ProjectXmlNames.TypeLibNameAttribute);
            info.CategoryId = new Guid(reader.GetAttribute(ProjectXmlNames.CategoryIdAttribute));

            string rootInterfaceName = reader.GetAttribute(ProjectXmlNames.RootInterfaceAttribute);
            if (!string.IsNullOrEmpty(rootInterfaceName))
            {
                // Only the Name is filled here; the new IviComInterface carries no other data from
                // this element.
                info.RootInterface = new IviComInterface {Name=rootInterfaceName};
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.IviComInstrumentClassElementName,
                    Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Each base value is parsed with the default integer style under the invariant culture:
        /// decimal digits with an optional sign and surrounding whitespace. "1000" gives 1000L,
        /// while a hex form such as "0x1000" throws FormatException, and a value beyond long's
        /// range throws OverflowException.
        /// </summary>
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

            info.Prefix = reader.GetAttribute(ProjectXmlNames.PrefixAttribute);

            info.AttributeIdBase = long.Parse(
                    reader.GetAttribute(ProjectXmlNames.AttributeIdBaseAttribute),
                    CultureInfo.InvariantCulture);
            info.ErrorCodeBase = long.Parse(
                    reader.GetAttribute(ProjectXmlNames.ErrorCodeBaseAttribute),
                    CultureInfo.InvariantCulture);
            info.WarningCodeBase = long.Parse(
                    reader.GetAttribute(ProjectXmlNames.WarningCodeBaseAttribute),
                    CultureInfo.InvariantCulture);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.IviCInstrumentClassElementName, Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// ParentInstrumentClassName copies info.Name. This depends on the caller reading the
        /// parent's Name attribute before looping over its children, as both callers do. The group
        /// is added to info.CapabilityGroups only after its element is consumed, so groups keep
        /// document order.
        /// </summary>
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
                Name =  reader.GetAttribute(ProjectXmlNames.NameAttribute),
                ParentInstrumentClassName = info.Name,
                Description = reader.GetAttribute(ProjectXmlNames.DescriptionAttribute),
                IsSupported = bool.Parse(reader.GetAttribute(ProjectXmlNames.IsSupportedAttribute))
            };

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.IviCapabilityGroupElementName,
                    Namespace);
                reader.ReadEndElement();
            }

            info.CapabilityGroups.Add(subSystem);
        }

        /// <summary>
        /// Builds one InstrumentClassInfo per element and appends it to
        /// Driver.IviInstrumentClasses, so several class elements accumulate. Within one element, a
        /// repeated language child replaces the earlier object. The reader is not null-checked
        /// here.
        /// </summary>
        private void ReadIviInstrumentClass(XmlReader reader)
        {
            InstrumentClassInfo instrumentClassInfo = new InstrumentClassInfo();
            // Attributes come first so that info.Name is set before any capability group copies it
            // as its parent name.
            ReadIviInstrumentClassAttributes(reader, instrumentClassInfo);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ProjectXmlNames.IviInstrumentClassElementName,
                    Namespace);

                // An element name outside these four is skipped by the default branch.
                while (reader.Name != ProjectXmlNames.IviInstrumentClassElementName)
                {
                    switch (reader.Name)
                    {
                        case ProjectXmlNames.IviNetInstrumentClassElementName:
                            instrumentClassInfo.IviNet =
                                new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(
                                reader, instrumentClassInfo.IviNet);
                            continue;
                        case ProjectXmlNames.IviComInstrumentClassElementName:
                            instrumentClassInfo.IviCom =
                                new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(
                                reader, instrumentClassInfo.IviCom);
                            continue;
                        case ProjectXmlNames.IviCInstrumentClassElementName:
                            instrumentClassInfo.IviC =
                                new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(
                                reader, instrumentClassInfo.IviC);
                            continue;
                        case ProjectXmlNames.IviCapabilityGroupElementName:
                            ReadCapabilityGroup(reader, instrumentClassInfo);
                            continue;
                        default:
                            reader.Skip();
                            continue;
                    }
                }

                reader.ReadEndElement();
            }

            Driver.IviInstrumentClasses.Add(instrumentClassInfo);
        }

        /// <summary>
        /// Name may be null. Version follows the same major.minor minimum as the LXI sync
        /// attributes.
        /// </summary>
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

            info.Name = reader.GetAttribute(ProjectXmlNames.NameAttribute);
            info.Version = new Version(reader.GetAttribute(ProjectXmlNames.VersionAttribute));
        }

        /// <summary>
        /// Enabled is a required boolean, parsed before the reader leaves the start tag. Each child
        /// element, whatever its name, is passed to ReadDesignValidationExcludedRule, which records
        /// its Name attribute.
        /// </summary>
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

            designValidation.Enabled =
                bool.Parse(reader.GetAttribute(ProjectXmlNames.EnabledAttribute));

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectXmlNames.DesignValidationElementName, Namespace);

            while (reader.Name != ProjectXmlNames.DesignValidationElementName)
            {
                ReadDesignValidationExcludedRule(reader, designValidation);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// The Name attribute is added as is, null when absent. A self-closing child of any name is
        /// accepted, but a non-empty child must be the exclude-rule element and contain nothing, or
        /// ReadStartElement or ReadEndElement throws.
        /// </summary>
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

            designValidation.ExcludedRules.Add(reader.GetAttribute(ProjectXmlNames.NameAttribute));

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ProjectXmlNames.ExcludeRuleElementName, Namespace);
            reader.ReadEndElement();
        }

        /// <summary>
        /// One RepeatedCapability is created per element. Its attribute pass is called first, while
        /// the reader still sits on the start tag, and its element pass second. It is added to
        /// repCaps only after both succeed, so a failure leaves the collection without a half-read
        /// entry.
        /// </summary>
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

            ReadRepeatedCapabilityAttributes(reader, repCap);
            ReadRepeatedCapabilityElements(reader, repCap);

            repCaps.Add(repCap);
        }

        #endregion
    }
}

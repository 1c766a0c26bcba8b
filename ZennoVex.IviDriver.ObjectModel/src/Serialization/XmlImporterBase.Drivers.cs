#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using ZennoVex.IviDriver.ObjectModel.IviC;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.Utility.Collections;
using Enum = System.Enum;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public abstract partial class XmlImporterBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the importer.
        /// </summary>
        /// <param name="schema">The XML schema of the project file description.</param>
        /// <param name="projectElementName">The XML element name of the project root element.</param>
        /// <param name="ns">The namespace of the project file description.</param>
        protected XmlImporterBase(XmlSchema schema, string projectElementName, string ns)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (projectElementName == null)
                throw new ArgumentNullException("projectElementName");
            if (ns == null)
                throw new ArgumentNullException("ns");

            Schema = schema;
            ProjectElementName = projectElementName;
            Namespace = ns;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the driver that is being loaded.
        /// </summary>
        protected DriverBase Driver { get; private set; }

        /// <summary>
        /// Gets or sets the XML element name used for the variant root element of 
        /// the Driver Definition Schema (project file description) for this version.
        /// </summary>
        protected string ProjectElementName { get; private set; }

        /// <summary>
        /// Gets or sets the XML schema of the Driver Definition Schema (project file description) 
        /// for this version.
        /// </summary>
        protected XmlSchema Schema { get; private set; }

        /// <summary>
        /// Gets or sets the namespace for this version of the IVI Driver Definition Schema (project file description).
        /// </summary>
        protected string Namespace { get; private set; }

        #endregion

        #region Methods

        #region Main Import

        /// <summary>
        /// Reads a driver project file and stores the data in the driver object.
        /// </summary>
        /// <param name="xml">The project file in XML format.</param>
        /// <param name="driver">The driver object to read the data into.</param>
        protected void Import(string xml, DriverBase driver)
        {
            if (xml == null)
                throw new ArgumentNullException("xml");

            // Kept on the instance so that the nested readers, which take only the XmlReader,
            // write into this driver.
            Driver = driver;
            try
            {
                // read project
                Read(xml, Schema);

                // do post availability loading jobs, mostly including tasks left because of unsolved references
                ResolveReferences();
            }
            catch (Exception ex)
            {
                // Schema validation errors, XML syntax errors and attribute parse failures (Guid,
                // Boolean, Enum, Version, long) all surface here as one XmlImportException, with
                // the original as inner exception. Driver keeps whatever was read before the
                // failure.
                throw new XmlImportException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates the IVI.NET specification information object for the loaded driver.
        /// </summary>
        /// <param name="driver">The driver definition to load it into.</param>
        /// <returns>The driver's IVI-NET specification information.</returns>
        protected virtual IviNetInfo CreateIviNetInfo(DriverBase driver)
        {
            // Overridable so that a derived importer can supply its own IviNetInfo type.
            return new IviNetInfo(driver);
        }

        /// <summary>
        /// Creates the IVI-COM specification information object for the loaded driver.
        /// </summary>
        /// <param name="driver">The driver definition to load it into.</param>
        /// <returns>The driver's IVI-COM specification information.</returns>
        protected virtual IviComInfo CreateIviComInfo(DriverBase driver)
        {
            return new IviComInfo(driver);
        }

        /// <summary>
        /// Creates the IVI-C specification information object for the loaded driver.
        /// </summary>
        /// <param name="driver">The driver definition to load it into.</param>
        /// <returns>The driver's IVI-C specification information.</returns>
        protected virtual IviCInfo CreateIviCInfo(DriverBase driver)
        {
            return new IviCInfo(driver);
        }

        /// <summary>
        /// Reads a driver project file.
        /// </summary>
        /// <param name="xml">The project file in XML format.</param>
        /// <param name="schema">The XSD schema to use during read.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        protected virtual void Read(string xml, XmlSchema schema)
        {
            // Whitespace, comments and processing instructions are skipped so that after each read
            // the reader sits on an element or an end tag. The Name-based loops below depend on
            // this.
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                IgnoreWhitespace = true,
                CloseInput = true,
                ValidationType = ValidationType.Schema
            };
            // With ValidationType.Schema and no ValidationEventHandler attached, a validation
            // error throws XmlSchemaValidationException as the reader advances. It can therefore
            // arrive after earlier settings were already written to Driver. Warnings are not
            // reported.
            settings.Schemas.Add(schema);

            // CloseInput makes disposing the reader also close the StringReader, which has no
            // other owner.
            XmlReader reader = XmlReader.Create(new StringReader(xml), settings);
            try
            {
                // Skips the XML declaration and moves onto the root element, so ReadProject starts
                // on its start tag.
                reader.MoveToContent();

                ReadProject(reader);
            }
            finally
            {
                if (reader != null)
                    ((IDisposable)reader).Dispose();
            }
        }

        #endregion

        #region Root

        /// <summary>
        /// Reads a driver project.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadProject(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // A self-closing root carries no settings, so nothing is read into the driver here.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // Throws XmlException unless the root's local name and namespace match those given
                // to the constructor.
                reader.ReadStartElement(ProjectElementName, Namespace);
                // Each branch must consume its whole child element, leaving the reader on the next
                // sibling or on the closing root tag. The loop stops when the reader reaches that
                // end tag, whose Name equals ProjectElementName. Name is the qualified name, so
                // children match only when written without a namespace prefix.
                while (reader.Name != ProjectElementName)
                {
                    switch (reader.Name)
                    {
                        #region ns:ProjectSettings

                        case "ProjectSettings":
                            ReadProjectSettings(reader);
                            break;

                        #endregion

                        #region ns:IviNetDriver

                        case "IviNetDriver":
                            ReadIviNetDriver(reader, Driver);
                            break;

                        #endregion

                        #region ns:IviComDriver

                        case "IviComDriver":
                            ReadIviComDriver(reader, Driver);
                            break;

                        #endregion

                        #region ns:IviCDriver

                        case "IviCDriver":
                            ReadIviCDriver(reader, Driver);
                            break;

                        #endregion
                    }
                }

                reader.ReadEndElement();
            }
        }

        #endregion

        #region ProjectSettings

        /// <summary>
        /// Reads the project settings from the XML project file.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadProjectSettings(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // Attributes must be read first, because ReadStartElement in the element reader moves
            // past the start tag and its attributes are then no longer available.
            ReadProjectSettingsAttributes(reader);
            ReadProjectSettingsElements(reader);
        }

        /// <summary>
        /// Reads the project settings attributes from the XML project file.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadProjectSettingsAttributes(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            #region Read attributes

            Driver.ProjectName = reader.GetAttribute("ProjectName");
            // new Guid throws ArgumentNullException when the attribute is missing and
            // FormatException when it is not a GUID string.
            Driver.ProjectId = new Guid(reader.GetAttribute("ProjectId"));
            Driver.DriverVendor = reader.GetAttribute("DriverVendor");
            Driver.InstrumentManufacturer = reader.GetAttribute("InstrumentManufacturer");
            Driver.Copyright = reader.GetAttribute("Copyright");
            Driver.DefaultInstrumentModel = reader.GetAttribute("DefaultInstrumentModel");
            // Boolean.Parse accepts only "True" or "False", ignoring case and surrounding white
            // space; "1" or "0" throw FormatException.
            Driver.ScpiCompliant = Boolean.Parse(reader.GetAttribute("ScpiCompliant"));
            Driver.HelpSupportEmail = reader.GetAttribute("HelpSupportEmail");
            // Enum.Parse here is case-sensitive and also accepts a number: "2" yields the value 2
            // even when no member has it.
            Driver.AssemblySigning = (AssemblySigningMode)Enum.Parse(typeof(AssemblySigningMode), reader.GetAttribute("AssemblySigning"));
            Driver.PublicKeyFilePath = reader.GetAttribute("PublicKeyFilePath");
            Driver.PrivateKeyFilePath = reader.GetAttribute("PrivateKeyFilePath");
            Driver.CommandDefaultIntegerSpecifier = reader.GetAttribute("CommandDefaultIntegerSpecifier");
            Driver.CommandDefaultFloatSpecifier = reader.GetAttribute("CommandDefaultFloatSpecifier");
            Driver.CommandDefaultBooleanTrue = reader.GetAttribute("CommandDefaultBooleanTrue");
            Driver.CommandDefaultBooleanFalse = reader.GetAttribute("CommandDefaultBooleanFalse");
            Driver.ResponseDefaultIntegerSpecifier = reader.GetAttribute("ResponseDefaultIntegerSpecifier");
            Driver.ResponseDefaultFloatSpecifier = reader.GetAttribute("ResponseDefaultFloatSpecifier");

            #endregion
        }

        /// <summary>
        /// Reads the child elements of the ProjectSettings element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadProjectSettingsElements(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (reader.IsEmptyElement)
            {
                // The self-closing form has no children, and its attributes were already read by
                // ReadProjectSettingsAttributes.
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("ProjectSettings", Namespace);
                // Each call must consume one whole child so that the loop reaches the closing
                // ProjectSettings tag.
                while (reader.Name != "ProjectSettings")
                    ReadProjectSettingsElement(reader);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the child elements of the ProjectSettings element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadProjectSettingsElement(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            switch (reader.Name)
            {
                #region ns:ProjectSettings/ns:SourceCodeControl

                case "SourceCodeControl":
                    // Driver.Scc must already exist, because a null Scc makes
                    // ReadSourceCodeControl throw ArgumentNullException.
                    ReadSourceCodeControl(reader, Driver.Scc);
                    break;

                #endregion

                #region ns:ProjectSettings/ns:InstrumentFamily

                case "InstrumentFamily":
                    ReadInstrumentFamily(reader);
                    break;

                #endregion

                #region ns:ProjectSettings/ns:Lxi

                case "Lxi":
                    ReadLxi(reader);
                    break;

                #endregion

                #region ns:ProjectSettings/ns:IviInstrumentClass

                case "IviInstrumentClass":
                    ReadIviInstrumentClass(reader);
                    break;

                #endregion

                #region ns:ProjectSettings/RepeatedCapabilities

                case "RepeatedCapability":
                    ReadRepeatedCapability(reader, Driver.RepeatedCapabilities);
                    break;

                #endregion

                #region ns:ProjectSettings/DesignValidation

                case "DesignValidation":
                    ReadDesignValidation(reader, Driver.DesignValidation);
                    break;

                #endregion
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.SourceCodeControl element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="scc">The SourceCodeControl object to store the settings in.</param>
        protected virtual void ReadSourceCodeControl(XmlReader reader, SourceCodeControl scc)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (scc == null)
                throw new ArgumentNullException("scc");

            #region Read Attributes

            scc.Provider = reader.GetAttribute("Provider");
            scc.ProjectName = reader.GetAttribute("ProjectName");
            scc.LocalPath = reader.GetAttribute("LocalPath");
            scc.AuxPath = reader.GetAttribute("AuxPath");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // The non-empty form may hold only ignored whitespace or comments. Any child
                // element or text makes ReadEndElement throw.
                reader.ReadStartElement("SourceCodeControl", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.InstrumentFamily element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        protected virtual void ReadInstrumentFamily(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            InstrumentFamily family = new InstrumentFamily();

            #region Read Attributes

            family.Name = reader.GetAttribute("Name");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("InstrumentFamily", Namespace);
                while (reader.Name != "InstrumentFamily")
                {
                    // Each child is consumed whole, self-closing or not, so the loop ends on the
                    // closing InstrumentFamily tag.
                    if (reader.IsEmptyElement)
                    {
                        string model = reader.GetAttribute("Name");
                        family.Models.Add(model);
                        reader.Read();
                    }
                    else
                    {
                        // Name is taken before ReadStartElement, which moves off the start tag and
                        // its attributes.
                        string model = reader.GetAttribute("Name");
                        reader.ReadStartElement("Model", Namespace);
                        family.Models.Add(model);
                        reader.ReadEndElement();
                    }
                }
                reader.ReadEndElement();
            }

            // The family is added only after its element is fully read, so a failure part-way adds
            // nothing. A family with no models is still added.
            Driver.InstrumentFamilies.Add(family);
        }

        #endregion

        #region Lxi

        /// <summary>
        /// Reads the ProjectSettings.Lxi element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        private void ReadLxi(XmlReader reader)
        {
            #region Read attributes

            Driver.Lxi.ComplianceLevel = (LxiComplianceLevel)Enum.Parse(typeof(LxiComplianceLevel),
                                                                        reader.GetAttribute("ComplianceLevel"));

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // This overload matches only the element's Name and makes no namespace check.
                reader.ReadStartElement("Lxi");

                // At most one IviLxiSync child is read. The next node must then be the closing Lxi
                // tag, or ReadEndElement throws.
                if (reader.Name == "IviLxiSync")
                    ReadIviLxiSync(reader);

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        private void ReadIviLxiSync(XmlReader reader)
        {
            IviLxiSyncInfo info = new IviLxiSyncInfo();
            // Name must be set before the child loop, because ReadCapabilityGroup copies info.Name
            // into each group's ParentInstrumentClassName.
            ReadIviLxiSyncAttributes(reader, info);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviLxiSync", Namespace);
                while (reader.Name != "IviLxiSync")
                {
                    switch (reader.Name)
                    {
                        #region ns:ProjectSettings/Lxi/IviLxiSync/ns:IviNetInstrumentClass

                        case "IviNetInstrumentClass":
                            // A second child of the same kind replaces the earlier one.
                            info.IviNet = new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(reader, info.IviNet);
                            break;

                        #endregion

                        #region ns:ProjectSettings/Lxi/IviLxiSync/ns:IviComInstrumentClass

                        case "IviComInstrumentClass":
                            info.IviCom = new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(reader, info.IviCom);
                            break;

                        #endregion

                        #region ns:ProjectSettings/Lxi/IviLxiSync/ns:IviCInstrumentClass

                        case "IviCInstrumentClass":
                            info.IviC = new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(reader, info.IviC);
                            break;

                        #endregion

                        #region ns:ProjectSettings/Lxi/IviLxiSync/ns:CapabilityGroup

                        case "CapabilityGroup":
                            ReadCapabilityGroup(reader, info);
                            break;

                        #endregion
                    }
                }
                reader.ReadEndElement();
            }
            // Assigned only after the whole element is read, so a failure keeps the previous
            // Driver.Lxi.IviLxiSync.
            Driver.Lxi.IviLxiSync = info;
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync attributes.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI specification information object to add the data to.</param>
        protected virtual void ReadIviLxiSyncAttributes(XmlReader reader, IviSpecificationInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Name = reader.GetAttribute("Name");
            // Version needs two to four dot-separated numbers. "1.0" gives Major 1, Minor 0, Build
            // -1, while "1" throws ArgumentException.
            info.Version = new Version(reader.GetAttribute("Version"));
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync.IviNetInstrumentClass element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI-NET instrument class information object to add the data to.</param>
        protected virtual void ReadIviNetInstrumentClass(XmlReader reader, IviNetInstrumentClassInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.AssemblyName = reader.GetAttribute("AssemblyName");
            string rootInterface = reader.GetAttribute("RootInterface");
            // A missing or empty attribute leaves RootInterface as the new info object has it.
            if (!string.IsNullOrEmpty(rootInterface))
                info.RootInterface = new IviNetInterfaceReference(rootInterface);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviNetInstrumentClass", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync.IviComInstrumentClass element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI-COM instrument class information object to add the data to.</param>
        protected virtual void ReadIviComInstrumentClass(XmlReader reader, IviComInstrumentClassInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.TypeLibName = reader.GetAttribute("TypeLibName");
            info.CategoryId = new Guid(reader.GetAttribute("CategoryId"));
            string rootInterface = reader.GetAttribute("RootInterface");
            if (!string.IsNullOrEmpty(rootInterface))
            {
                info.RootInterface = new IviComInterface();
                info.RootInterface.Name = rootInterface;
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviComInstrumentClass", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync.IviCInstrumentClass element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI-C instrument class information object to add the data to.</param>
        protected virtual void ReadIviCInstrumentClass(XmlReader reader, IviCInstrumentClassInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Prefix = reader.GetAttribute("Prefix");
            // With the invariant culture the result does not depend on the machine's culture. Only
            // an optional sign and decimal digits, with surrounding white space, parse: "1150000"
            // gives 1150000. Hex or digit grouping throws FormatException, and values outside the
            // long range throw OverflowException.
            info.AttributeIdBase = long.Parse(reader.GetAttribute("AttributeIdBase"),
                                              CultureInfo.InvariantCulture);
            info.ErrorCodeBase = long.Parse(reader.GetAttribute("ErrorCodeBase"),
                                            CultureInfo.InvariantCulture);
            info.WarningCodeBase = long.Parse(reader.GetAttribute("WarningCodeBase"),
                                              CultureInfo.InvariantCulture);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviCInstrumentClass", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.Lxi.IviLxiSync.CapabilityGroup element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI specification object to add the capability group to.</param>
        protected virtual void ReadCapabilityGroup(XmlReader reader, IviSpecificationInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            #region Read Attributes

            // ParentInstrumentClassName comes from the owning class's Name, which the caller reads
            // from its attributes before any child element is reached.
            CapabilityGroup group = new CapabilityGroup
            {
                Name = reader.GetAttribute("Name"),
                ParentInstrumentClassName = info.Name,
                Description = reader.GetAttribute("Description"),
                IsSupported = Boolean.Parse(reader.GetAttribute("IsSupported"))
            };

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("CapabilityGroup", Namespace);
                reader.ReadEndElement();
            }

            info.CapabilityGroups.Add(group);
        }

        #endregion

        #region IviInstrumentClass

        /// <summary>
        /// Reads the ProjectSettings.IviInstrumentClass element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        private void ReadIviInstrumentClass(XmlReader reader)
        {
            IviInstrumentClassInfo info = new IviInstrumentClassInfo();
            // Name is read first here too, for the capability groups read in the loop below.
            ReadIviInstrumentClassAttributes(reader, info);

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviInstrumentClass", Namespace);
                while (reader.Name != "IviInstrumentClass")
                {
                    switch (reader.Name)
                    {
                        #region ns:ProjectSettings/ns:IviInstrumentClass/ns:IviNetInstrumentClass

                        case "IviNetInstrumentClass":
                            info.IviNet = new IviNetInstrumentClassInfo();
                            ReadIviNetInstrumentClass(reader, info.IviNet);
                            break;

                        #endregion

                        #region ns:ProjectSettings/ns:IviInstrumentClass/ns:IviComInstrumentClass

                        case "IviComInstrumentClass":
                            info.IviCom = new IviComInstrumentClassInfo();
                            ReadIviComInstrumentClass(reader, info.IviCom);
                            break;

                        #endregion

                        #region ns:ProjectSettings/ns:IviInstrumentClass/ns:IviCInstrumentClass

                        case "IviCInstrumentClass":
                            info.IviC = new IviCInstrumentClassInfo();
                            ReadIviCInstrumentClass(reader, info.IviC);
                            break;

                        #endregion

                        #region ns:ProjectSettings/ns:IviInstrumentClass/ns:CapabilityGroup

                        case "CapabilityGroup":
                            ReadCapabilityGroup(reader, info);
                            break;

                        #endregion
                    }
                }
                reader.ReadEndElement();
            }
            // Added only after the whole element is read, so a failure part-way adds nothing.
            Driver.IviInstrumentClasses.Add(info);
        }

        /// <summary>
        /// Reads the ProjectSettings.IviInstrumentClass attributes.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="info">The IVI specification information object to add the data to.</param>
        protected virtual void ReadIviInstrumentClassAttributes(XmlReader reader, IviInstrumentClassInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Name = reader.GetAttribute("Name");
            info.Version = new Version(reader.GetAttribute("Version"));
        }

        #endregion

        #region DesignValidation

        /// <summary>
        /// Reads the ProjectSettings.DesignValidation element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="designValidation">The design validation object to store the data in.</param>
        protected virtual void ReadDesignValidation(XmlReader reader, DesignValidation designValidation)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (designValidation == null)
                throw new ArgumentNullException("designValidation");

            #region Read Attributes

            designValidation.Enabled = Boolean.Parse(reader.GetAttribute("Enabled"));

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("DesignValidation", Namespace);
                // Each call consumes exactly one child element, which moves the loop toward the
                // closing DesignValidation tag.
                while (reader.Name != "DesignValidation")
                    ReadDesignValidationExcludedRule(reader, designValidation);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the ProjectSettings.DesignValidation.ExcludedRule elements.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="designValidation">The design validation object to store the data in.</param>
        protected virtual void ReadDesignValidationExcludedRule(XmlReader reader, DesignValidation designValidation)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (designValidation == null)
                throw new ArgumentNullException("designValidation");

            // A missing Name attribute adds null to ExcludedRules.
            designValidation.ExcludedRules.Add(reader.GetAttribute("Name"));

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("ExcludedRule", Namespace);
                reader.ReadEndElement();
            }
        }

        #endregion

        #region RepeatedCapability

        /// <summary>
        /// Reads the ProjectSettings.RepeatedCapabilities element.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="repCaps">The repeated capability collection to read the data into.</param>
        protected virtual void ReadRepeatedCapability(XmlReader reader, NamedItemCollection<RepeatedCapability> repCaps)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (repCaps == null)
                throw new ArgumentNullException("repCaps");

            RepeatedCapability rep = new RepeatedCapability();
            // Attributes come before elements, since reading the elements moves past the start
            // tag.
            ReadRepeatedCapabilityAttributes(reader, rep);
            ReadRepeatedCapabilityElements(reader, rep);

            // Added only after the element is fully read, so a failure part-way adds nothing.
            repCaps.Add(rep);
        }

        #endregion

        #endregion
    }
}

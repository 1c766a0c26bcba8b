namespace ZennoVex.Nimbus.Serialization
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Xml;
	using System.Xml.Schema;

	using ZennoVex.Nimbus.IviC;
	using ZennoVex.Nimbus.IviCom;
	using ZennoVex.Nimbus.IviNet;
	using ZennoVex.Utility;

	/// <summary>
	/// Represents an instrument class driver XML importer.
	/// </summary>
	public class InstrumentClassXmlImporter : XmlImporter
	{
		/// <summary>
		/// The schema is loaded once per process and shared by every importer instance; a failure
		/// here surfaces as a type initialization exception on first use of the class.
		/// </summary>
		static readonly XmlSchema schema = LoadSchema();

		/// <summary>
		/// Flag set of targets to import, set by each public Import call before parsing starts; a
		/// target whose flag is absent has its element skipped unread.
		/// </summary>
		DriverTypes driverTypes;
		/// <summary>
		/// Cached dependency driver, loaded at most once per importer instance and shared by the
		/// IVI-NET and IVI-COM resolution paths.
		/// </summary>
		InstrumentClass dependencyDriver;

		static XmlSchema LoadSchema()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			using (StreamReader sr = new StreamReader(
				asm.GetManifestResourceStream("ZennoVex.Nimbus.Serialization.InstrumentClassDriverSchema.xsd")))
			{
				// Environment and registry variables in the schema text are expanded before
				// parsing, so the schema can depend on the machine it is loaded on.
				string xmlSchemaText = EnvironmentUtility.ExpandEnvironmentAndRegistryVariables(sr.ReadToEnd());
				using (StringReader strReader = new StringReader(xmlSchemaText))
				{
					return XmlSchema.Read(strReader, null);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InstrumentClassXmlImporter"/> class.
		/// </summary>
		public InstrumentClassXmlImporter()
			: base(schema, "ZennoVex.Nimbus.Serialization.InstrumentClassDriverSchema.xsd",
				"http://www.example.example/schemas/InstrumentClassDriver") { }

		DriverTypes DriverTypesToImport
		{
			get { return this.driverTypes; }
			set { this.driverTypes = value; }
		}

		/// <summary>
		/// Imports a document with the <see cref="InstrumentClass"/> root element.
		/// </summary>
		/// <param name="xml">The UTF-8 encoded XML document to import.</param>
		/// <param name="driverTypesToImport">The driver types to import.</param>
		/// <returns>The imported object model.</returns>
		public InstrumentClass Import(string xml, DriverTypes driverTypesToImport)
		{
			InstrumentClass cpgDrv = new InstrumentClass();
			// The flags must be set before parsing, because the Read*Driver overrides consult them
			// while the document is being read.
			this.DriverTypesToImport = driverTypesToImport;
			Import(xml, cpgDrv);
			return cpgDrv;
		}

		/// <summary>
		/// Imports a document with the <see cref="InstrumentClass"/> root element.
		/// </summary>
		/// <param name="xml">The UTF-8 encoded XML document to import.</param>
		/// <param name="iviNetTypeCache">The referenced IVI-NET type cache.</param>
		/// <param name="iviComTypeCache">The referenced IVI-COM type cache.</param>
		/// <param name="driverTypesToImport">The driver types to import.</param>
		/// <returns>The imported object model.</returns>
		public InstrumentClass Import(string xml, IviNetTypeCache iviNetTypeCache, IviComTypeCache iviComTypeCache, DriverTypes driverTypesToImport)
		{
			InstrumentClass cpgDrv = new InstrumentClass(iviNetTypeCache, iviComTypeCache);
			this.DriverTypesToImport = driverTypesToImport;
			Import(xml, cpgDrv);
			return cpgDrv;
		}

		/// <summary>
		/// Reads a driver definition for the IVI-NET target.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="driver">The driver definition being imported.</param>
		protected override void ReadIviNetDriver(XmlReader reader, DriverBase driver)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			// All bits of the flag must be set; with no target flags at all, every driver element
			// is skipped and only the project settings are filled in.
			if ((DriverTypesToImport & DriverTypes.IviNet) == DriverTypes.IviNet)
			{
				base.ReadIviNetDriver(reader, driver);
			}
			else
			{
				// Skip over IVI-NET driver element.
				reader.Skip();
			}
		}

		/// <summary>
		/// Reads a driver definition for the IVI-COM target.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="driver">The driver definition being imported.</param>
		protected override void ReadIviComDriver(XmlReader reader, DriverBase driver)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			if ((DriverTypesToImport & DriverTypes.IviCom) == DriverTypes.IviCom)
			{
				base.ReadIviComDriver(reader, driver);
			}
			else
			{
				// Skip over IVI-COM driver element.
				reader.Skip();
			}
		}

		/// <summary>
		/// Reads a driver definition for the IVI-C target.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="driver">The driver definition being imported.</param>
		protected override void ReadIviCDriver(XmlReader reader, DriverBase driver)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			if ((DriverTypesToImport & DriverTypes.IviC) == DriverTypes.IviC)
			{
				base.ReadIviCDriver(reader, driver);
			}
			else
			{
				// Skip over IVI-C driver element.
				reader.Skip();
			}
		}

		/// <summary>
		/// Creates a new <see cref="IviComInfo"/> instance.
		/// </summary>
		/// <param name="driver">The driver definition being imported.</param>
		/// <remarks>This method must be overriden to create a target-specific
		/// IVI-COM information.</remarks>
		protected override IviComInfo CreateIviComInfo(DriverBase driver)
		{
			return new InstrumentClassIviComInfo(driver);
		}

		/// <summary>
		/// Reads a common IVI-NET target element, such as <c>FileName</c> or <c>AssemblyReference</c>.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="info">Object model for target-specific information.</param>
		protected override void ReadIviNetDriverElement(XmlReader reader, IviNetInfo info)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(info != null);
			if (info == null)
				throw new ArgumentNullException("info");

			switch (reader.Name)
			{
				case "DependencyDriverAssemblyReference":
				{
					string name = reader.GetAttribute("Name");
					// The Version constructor throws if the attribute is missing or not a dotted
					// number, so a malformed reference aborts the import.
					Version version = new Version(reader.GetAttribute("Version"));
					IviNetAssembly asm = Driver.IviNetTypeCache.GetAssembly(name, version);

					// When the type cache already knows the assembly, the element is consumed
					// here; otherwise the base reader handles it and raises its own error when the
					// element cannot be read.
					if (asm != null)
					{
						info.Assembly = asm;
						reader.Skip();
					}
					else
					{
						base.ReadIviNetDriverElement(reader, info);
					}

					break;
				}

				default:
				{
					// On error, exception is thrown.
					base.ReadIviNetDriverElement(reader, info);
					break;
				}
			}
		}

		/// <summary>
		/// Reads a common IVI-COM target element, such as <c>FileName</c> or <c>TypeLibReference</c>.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="info">Object model for target-specific information.</param>
		protected override void ReadIviComDriverElement(XmlReader reader, IviComInfo info)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(info != null);
			if (info == null)
				throw new ArgumentNullException("info");

			switch (reader.Name)
			{
				case "DependencyDriverTypeLibReference":
				{
					string name = reader.GetAttribute("Name");
					// Mirrors the IVI-NET case: a cached type library is taken as is, and anything
					// else falls back to the base reader.
					IviComTypeLibrary typeLib = Driver.IviComTypeCache.TryGetTypeLibrary(name);

					if (typeLib != null)
					{
						info.TypeLib = typeLib;
						reader.Skip();
					}
					else
					{
						base.ReadIviComDriverElement(reader, info);
					}

					break;
				}

				default:
				{
					// On error, exception is thrown.
					base.ReadIviComDriverElement(reader, info);
					break;
				}
			}
		}

		InstrumentClass ObjModel
		{
			// The cast holds because both Import overloads pass an InstrumentClass as the driver
			// being filled.
			get { return (InstrumentClass) Driver; }
		}

		InstrumentClass DependencyInstrClassDriver
		{
			get { return this.dependencyDriver; }
			set { this.dependencyDriver = value; }
		}

		/// <summary>
		/// Reads XML attributes from the <c>ProjectSettings</c> element.
		/// </summary>
		/// <remarks>This overload reads instrument driver project settings.</remarks>
		/// <param name="reader">The XML reader to use for reading.</param>
		protected override void ReadProjectSettingsAttributes(XmlReader reader)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");

			Driver.Name = reader.GetAttribute("ProjectName");
			// The Guid constructor and Enum.Parse below throw on missing or malformed values, so
			// these attributes are effectively required.
			Driver.Id = new Guid(reader.GetAttribute("ProjectId"));
			Driver.Vendor = reader.GetAttribute("DriverVendor");
			Driver.Copyright = reader.GetAttribute("Copyright");
			Driver.HelpSupportEmail = reader.GetAttribute("HelpSupportEmail");
			// Enum.Parse is case-sensitive here and also accepts numeric strings, including values
			// that match no named member.
			Driver.AssemblySigning = (AssemblySigningMode)
				Enum.Parse(typeof(AssemblySigningMode), reader.GetAttribute("AssemblySigning"));
			Driver.PublicKeyFilePath = reader.GetAttribute("PublicKeyFile");
			Driver.PrivateKeyFilePath = reader.GetAttribute("PrivateKeyFile");
		}

		/// <summary>
		/// Reads an XML element in the <c>ProjectSettings</c> element.
		/// </summary>
		/// <remarks>This overload handles the instrument driver-specific <c>CapabilityGroup</c>
		/// elements.</remarks>
		/// <param name="reader">The XML reader to use for reading.</param>
		protected override void ReadProjectSettingsElement(XmlReader reader)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");

			switch (reader.Name)
			{
				case "CapabilityGroup":
				{
					ReadCapabilityGroup(reader, ObjModel);
					break;
				}

				default:
				{
					base.ReadProjectSettingsElement(reader);
					break;
				}
			}
		}

		/// <summary>
		/// Reads XML attributes from the driver XML element.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="info">Object model for information applicable to various targets.</param>
		protected override void ReadDriverAttributes(XmlReader reader, DriverInfoBase info)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(info != null);
			if (info == null)
				throw new ArgumentNullException("info");

			info.Version = new Version(reader.GetAttribute("Version"));
			info.SetupUpgradeCode = new Guid(reader.GetAttribute("SetupUpgradeCode"));
			info.Description = reader.GetAttribute("Description");
		}

		/// <summary>
		/// Reads XML attributes from the <c>IviCom</c> XML element.
		/// </summary>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="info">Object model for IVI-COM-specific information.</param>
		protected override void ReadIviComDriverAttributes(XmlReader reader, IviComInfo info)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(info != null);
			if (info == null)
				throw new ArgumentNullException("info");

			ReadDriverAttributes(reader, info);
			// Writes to the model's IviCom info rather than the info argument; both refer to the
			// same object only when the base passes ObjModel.IviCom.
			ObjModel.IviCom.CategoryId = new Guid(reader.GetAttribute("CategoryId"));
		}

		static void ReadCapabilityGroup(XmlReader reader, InstrumentClass cpgDrv)
		{
			Debug.Assert(reader != null);
			Debug.Assert(cpgDrv != null);

			CapabilityGroup capGroup = new CapabilityGroup();
			// The parent name is copied when the group is read, so ProjectName must already be
			// set; the attributes are read before the child elements, which makes this hold.
			capGroup.ParentInstrumentClassName = cpgDrv.Name;
			capGroup.Name = reader.GetAttribute("Name");
			capGroup.Description = reader.GetAttribute("Description");

			// An empty element has no end tag, so a single Read moves past it; a non-empty element
			// must then be closed straight away, and any child content makes ReadEndElement throw.
			if (reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("CapabilityGroup", "http://www.example.example/schemas/InstrumentClassDriver");
				reader.ReadEndElement();
			}

			cpgDrv.CapabilityGroups.Add(capGroup);
		}

		/// <summary>
		/// Reads XML attributes from a property XML element.
		/// </summary>
		/// <remarks>This overload reads the extra <c>Coercion</c> attribute specific to
		/// instrument drivers.</remarks>
		/// <param name="reader">The XML reader to use for reading.</param>
		protected override void ReadIviComPropertyAttributes(XmlReader reader, IviComProperty prop)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(prop != null);
			if (prop == null)
				throw new ArgumentNullException("prop");

			base.ReadIviComPropertyAttributes(reader, prop);
			// Read after the base attributes; a missing Coercion attribute makes Enum.Parse throw.
			prop.Coercion = (CoercionStyleEx)(CoercionStyle) Enum.Parse(typeof(CoercionStyle), reader.GetAttribute("Coercion"));
		}

		/// <summary>
		/// Reads XML attributes from the IVI-C attribute XML element.
		/// </summary>
		/// <remarks>This overload reads the extra <c>Coercion</c> attribute specific to instrument
		/// drivers.</remarks>
		/// <param name="reader">The XML reader to use for reading.</param>
		/// <param name="attr">The object model for the current IVI-C attribute.</param>
		protected override void ReadIviCAttributeAttributes(XmlReader reader, IviCAttribute attr)
		{
			Debug.Assert(reader != null);
			if (reader == null)
				throw new ArgumentNullException("reader");
			Debug.Assert(attr != null);
			if (attr == null)
				throw new ArgumentNullException("attr");

			base.ReadIviCAttributeAttributes(reader, attr);
			attr.Coercion = (CoercionStyleEx)(CoercionStyle) Enum.Parse(typeof(CoercionStyle), reader.GetAttribute("Coercion"));
		}

		/// <summary>
		/// Resolves a unresolved capability group reference.
		/// </summary>
		/// <param name="unresolvedCapabilityGroup">The unresolved <see cref="CapabilityGroup"/> to lookup.</param>
		/// <returns>The capability group by the specified name.</returns>
		/// <exception cref="XmlImportUnresolvedReferenceException">The reference refers to a non-existent capability group.</exception>
		protected override CapabilityGroup ResolveCapabilityGroupReference(CapabilityGroup unresolvedCapabilityGroup)
		{
			// A null reference yields null rather than an error, so an omitted group stays
			// unassigned.
			CapabilityGroup resolvedCapabilityGroup = null;
			if (unresolvedCapabilityGroup != null)
			{
				// The lookup is by name only, so the group must already have been read from
				// ProjectSettings before resolution runs.
				resolvedCapabilityGroup = ObjModel.CapabilityGroups[unresolvedCapabilityGroup.Name];
				if (resolvedCapabilityGroup == null)
					throw new XmlImportUnresolvedReferenceException(
						string.Format(CultureInfo.CurrentCulture, Resources.CapabilityGroupUnresolvedFormat,
						unresolvedCapabilityGroup.Name));
			}
			return resolvedCapabilityGroup;
		}

		/// <summary>
		/// Resolves an IVI-NET assembly reference read from an XML document.
		/// </summary>
		/// <param name="refAsm">The IVI-NET assembly reference to resolve.</param>
		/// <returns>The requested assembly so long as it on a application search path.</returns>
		/// <exception cref="XmlImportUnresolvedReferenceException">The requested assembly
		/// cannot be loaded.</exception>
		protected override IviNetAssembly ResolveIviNetAssemblyReference(IviNetAssembly refAsm)
		{
			if (refAsm == null)
				throw new ArgumentNullException("refAsm");

			IviNetAssemblyReference iviNetAssemblyReference = refAsm as IviNetAssemblyReference;

			// Was assembly created as a standard assembly?
			if (iviNetAssemblyReference == null)
				return refAsm;

			// If assembly was references, resolve it to non-imported assembly.
			if (iviNetAssemblyReference.IsImported)
				return base.ResolveIviNetAssemblyReference(refAsm);

			// Assembly is unresolved.
			// Check whether we are referencing between instrument classes and dependency drivers.
			// Since imported assemblies (==actual reference) are handled above, we just need to take
			// into account reference IC driver refering to DD or vice versa.
			// Try to load a dependency driver (if it hasn't been already)
			// If referencing dependency driver is not loaded, then create a new one.
			// If already loaded, just return it.
			AssemblyName assemblyName = new AssemblyName(iviNetAssemblyReference.Reference);
			// Only this exact simple name is redirected to the dependency driver; the version is
			// passed on to the cache lookup but does not take part in the redirect decision.
			if (assemblyName.Name == "MyIvi.DependencyDriver")
			{
				IviNetAssembly asm = Driver.IviNetTypeCache.GetAssembly(assemblyName.Name, assemblyName.Version);

				// Assembly found in the referred type cache, so return it
				if (asm != null)
					return asm;

				// The dependency driver is loaded lazily and then reused for later references, so
				// the .NET and COM paths share one loaded instance.
				if (this.DependencyInstrClassDriver == null)
				{
					InstrumentClass dependencyDriver = InstrumentClass.Load(
						"MyIvi.DependencyDriver",
						Driver,
						this.DriverTypesToImport,
						default(Version));
					this.DependencyInstrClassDriver = dependencyDriver;
				}
				// Returns the loaded driver's assembly even when it is null; the reference is not
				// checked against it any further.
				return this.DependencyInstrClassDriver.IviNet.Assembly;
			}
			else
				return base.ResolveIviNetAssemblyReference(refAsm);
		}

		protected override void ResolveIviComTypeLibraryReferences(IviComTypeLibrary typeLib)
		{
			// A type library whose references the shared type cache has resolved already is not
			// resolved again.
			if (Driver.IviComTypeCache.IsAlreadyResolved(typeLib))
			{
				return;
			}

			base.ResolveIviComTypeLibraryReferences(typeLib);
		}

		/// <summary>
		/// Resolves a type library reference read from an XML document.
		/// </summary>
		/// <param name="refTypeLib">The unresolved type library reference.</param>
		/// <returns>A loaded type library if it was located. Otherwise, the input parameter is returned.</returns>
		protected override IviComTypeLibrary ResolveIviComTypeLibraryReference(IviComTypeLibrary refTypeLib)
		{
			if (refTypeLib == null)
				throw new ArgumentNullException("refTypeLib");

			XmlImporter.IviComUnresolvedTypeLibrary iviComUnresolvedTypeLibrary =
				refTypeLib as XmlImporter.IviComUnresolvedTypeLibrary;

			// Was type library created as a standard type library?
			if (iviComUnresolvedTypeLibrary == null)
				return refTypeLib;

			// If type library was references, resolve it to non-imported library.
			if (iviComUnresolvedTypeLibrary.IsImported)
				return base.ResolveIviComTypeLibraryReference(refTypeLib);

			// Type library is unresolved.
			// Check whether we are referencing between instrument classes and dependency drivers.
			// Since imported type libraries (==actual reference) are handled above, we just need to take
			// into account reference IC driver refering to DD or vice versa.
			// Try to load a dependency driver (if it hasn't been already)
			// If referencing dependency driver is not loaded, then create a new one.
			// If already loaded, just return it.
			if (iviComUnresolvedTypeLibrary.Name == "MyIvi.DependencyDriverTypeLib")
			{
				IviComTypeLibrary typeLib = Driver.IviComTypeCache.TryGetTypeLibrary(refTypeLib.Name);

				// TypeLib found in the referred type cache, so return it
				if (typeLib != null)
					return typeLib;

				if (this.DependencyInstrClassDriver == null)
				{
					InstrumentClass dependencyDriver = InstrumentClass.Load(
						"MyIvi.DependencyDriver",
						Driver,
						this.DriverTypesToImport,
						default(Version));
					this.DependencyInstrClassDriver = dependencyDriver;
				}
				return this.DependencyInstrClassDriver.IviCom.TypeLib;
			}
			else
				return base.ResolveIviComTypeLibraryReference(refTypeLib);
		}
	}
}

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Serialization {
	/// <summary>
	/// Used for parsing a .NET to IVI-COM driver metadata file and the .NET assembly that the driver configures.
	/// </summary>
	/// <remarks>
	/// The driver metadata file must be written in the schema dictated by <see cref="XmlFileFormatConstants.Xsd"/>.
	/// </remarks>
	public abstract partial class XmlImporter  {

		#region Element readers

		/// <summary>
		/// Reads an IVI-COM driver metadata element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on the root element of the metadata.</param>
		/// <param name="info">The <see cref="IviCom.IviComInfo"/> that contains the given <paramref name="reader"/>.</param>
		/// <exception cref="ArgumentNullException">Thrown if either <paramref name="reader"/> or <paramref name="info"/> is <see langword="null"/>.</exception>
		protected virtual void ReadIviComDriverElement(XmlReader reader, IviComInfo info) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (info == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameInfo);
			}

			// Only TypeLibrary is handled at this level. Every other name goes to
			// ReadDriverElement, so subclasses that add elements should extend this switch, not
			// shadow it.
			switch (reader.Name) {
				case DriverXmlNames.ElemIviComTypeLibrary:
				{
					// Have to get the type lib built manually because the type lib in the cache may not contain all custom fields
					// that may exist in the metadata file.
					IviCom.IviComTypeLibrary typeLib = null;
					// Only a library not yet in the cache is filled in place on info.TypeLib. If
					// the cache already has this name, a new detached instance is read instead, so
					// info.TypeLib is left unchanged and the freshly read library is handed to the
					// cache.
					if (Driver.IviComTypeCache.TryGetTypeLibrary(info.TypeLib.Name) == null) {
						typeLib = info.TypeLib;
					} else {
						typeLib = new ZennoVex.Nimbus.IviCom.IviComTypeLibrary();
					}
					// Reading starts on the TypeLibrary element, and the reader ends past its end
					// tag. The base reader is not called for this element, so its handling must
					// stay complete here.
					ReadIviComTypeLibrary(reader, typeLib);
					break;
				}
				default:
				{
					// For any unrecognized elements, call the base class to try to read the element.
					ReadDriverElement(reader, info);
					break;
				}
			}
		}
		
		
		/// <summary>
		/// Reads an IVI-COM TypeLibrary element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on a document element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> into which to read the element information.</param>
		protected virtual void ReadIviComTypeLibrary(XmlReader reader, IviComTypeLibrary typeLib) {
			// Attributes must be read before the elements. The reader is still on the start tag,
			// and ReadIviComTypeLibraryElements moves it off, after which GetAttribute no longer
			// sees these values.
			ReadIviComTypeLibraryAttributes(reader, typeLib);
			ReadIviComTypeLibraryElements(reader, typeLib);

			// Add the type library to the cache.
			Driver.IviComTypeCache.AddTypeLibrary(typeLib);
		}


		/// <summary>
		/// Reads the attributes of an IVI-COM TypeLibrary element
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a TypeLibrary element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> into which to read the attribute information.</param>
		protected virtual void ReadIviComTypeLibraryAttributes(XmlReader reader, IviComTypeLibrary typeLib) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}

			typeLib.Name = reader.GetAttribute(DriverXmlNames.AttrName);
			// Guid(string) throws ArgumentNullException if the attribute is missing and
			// FormatException if it is malformed. LibraryUuid and Id are therefore required
			// attributes.
			typeLib.LibraryUuid = new Guid(reader.GetAttribute(DriverXmlNames.AttrLibraryUuid));
			// The version and code-base attributes are required. Int32.Parse and Int64.Parse throw
			// on a missing or non-numeric value. InvariantCulture keeps parsing the same on every
			// machine locale.
			typeLib.VersionMajor = Int32.Parse(reader.GetAttribute(DriverXmlNames.AttrVersionMajor), CultureInfo.InvariantCulture);
			typeLib.VersionMinor = Int32.Parse(reader.GetAttribute(DriverXmlNames.AttrVersionMinor), CultureInfo.InvariantCulture);
			typeLib.FileName = reader.GetAttribute(DriverXmlNames.AttrFileName);
            typeLib.Namespace = reader.GetAttribute(DriverXmlNames.AttrNamespace);
            typeLib.AssemblyName = reader.GetAttribute(DriverXmlNames.AttrAssemblyName);
            typeLib.AssemblyFileName = reader.GetAttribute(DriverXmlNames.AttrAssemblyFileName);
			// The code bases are parsed as Int64, so values outside the Int32 range, such as large
			// negative HRESULT-style bases, are accepted.
			typeLib.ErrorCodeBase = Int64.Parse(reader.GetAttribute(DriverXmlNames.AttrErrorCodeBase), CultureInfo.InvariantCulture);
			typeLib.WarningCodeBase = Int64.Parse(reader.GetAttribute(DriverXmlNames.AttrWarningCodeBase), CultureInfo.InvariantCulture);
			typeLib.Id = new Guid(reader.GetAttribute(DriverXmlNames.AttrId));
			typeLib.HelpSummary = reader.GetAttribute(DriverXmlNames.AttrHelpSummary);
			// HelpContextId is optional. When it is absent, the property keeps whatever value the
			// library object already had, rather than being reset.
			String helpContextId = reader.GetAttribute(DriverXmlNames.AttrHelpContextId);
			if (helpContextId != null) {
				typeLib.HelpContextId = Int32.Parse(helpContextId, CultureInfo.InvariantCulture);
			}
		}
		
		
		/// <summary>
		/// Reads the child elements of an IVI-COM TypeLibrary element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a TypeLibrary element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> into which to read the element information.</param>
		protected virtual void ReadIviComTypeLibraryElements(XmlReader reader, IviComTypeLibrary typeLib) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}

			// The TypeLibrary element can be empty, in which case there won't be any child elements for it
			if (reader.IsEmptyElement) {
				reader.Read();
				return;
			}
			reader.ReadStartElement(DriverXmlNames.ElemIviComTypeLibrary, Namespace);

			// Process the child elements
			while (reader.Name != DriverXmlNames.ElemIviComTypeLibrary) {
				ReadIviComTypeLibraryElement(reader, typeLib);
			}
			// This consumes the closing tag, so the caller resumes on the node after the
			// TypeLibrary element.
			reader.ReadEndElement();
		}
		
		
		/// <summary>
		/// Reads one of the child elements of an IVI-COM TypeLibrary element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on one of the child elements of an IVI-COM TypeLibrary element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> into which to read the element information.</param>
		protected virtual void ReadIviComTypeLibraryElement(XmlReader reader, IviComTypeLibrary typeLib) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			
			switch (reader.Name) {
				case DriverXmlNames.ElemIviComReferencedTypeLibrary: {
					ReadIviComReferencedTypeLibrary(reader, typeLib);
					break;
				}
				case DriverXmlNames.ElemIviComClass: {
					ReadIviComClass(reader, typeLib);
					break;
				}
				case DriverXmlNames.ElemIviComInterface: {
					ReadIviComInterface(reader, typeLib);
					break;
				}
				case DriverXmlNames.ElemIviComEnum: {
					ReadIviComEnum(reader, typeLib);
					break;
				}
				case DriverXmlNames.ElemIviComErrorAndWarningCodesEnum: {
					ReadIviComErrorAndWarningCodesEnum(reader, typeLib);
					break;
				}
				case DriverXmlNames.ElemCustomField: {
					ReadCustomField(reader, typeLib.CustomFields);
					break;
				}
				// An unknown child is stepped over here. The caller's loop in
				// ReadIviComTypeLibraryElements relies on the reader moving, so an unrecognised
				// element must be skipped for parsing to progress.
				default: {
					// Ignore extension elements so the XSD can be extended
					reader.Skip();
					break;
				}
			}
		}


		/// <summary>
		/// Reads an IVI-COM Class element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on a Class element/</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> containing the IVI-COM class to read.</param>
		protected virtual void ReadIviComClass(XmlReader reader, IviComTypeLibrary typeLib) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			
			IviComClass cls = new IviComClass();
			// The attributes are read first, because ReadIviComClassElements moves the reader off
			// the start tag. The class is added to the library only after its children are read,
			// so a parse failure leaves no partial class in the list.
			ReadIviComClassAttributes(reader, typeLib, cls);
			ReadIviComClassElements(reader, cls);
			typeLib.Classes.Add(cls);
		}


		/// <summary>
		/// Reads the attributes of an IVI-COM Class element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a Class element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> containing the IVI-COM class to read.</param>
		/// <param name="cls">The <see cref="IviComClass"/> into which to read the attribute information.</param>
		protected virtual void ReadIviComClassAttributes(XmlReader reader, IviComTypeLibrary typeLib, IviComClass cls) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			if (cls == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameClass);
			}

			// This sets Name, TypeLibrary, Guid and Id. Guid and Id are required, because
			// Guid(string) throws on a missing attribute.
			ReadIviComUserDefinedTypeAttributes(reader, typeLib, cls);
			cls.ProgId = reader.GetAttribute(DriverXmlNames.AttrProgId);

			// The default interface is stored only as a placeholder carrying its name. Its other
			// members stay unset here.
			string defaultIntf = reader.GetAttribute(DriverXmlNames.AttrDefaultInterface);
			if (defaultIntf != null) {
				cls.DefaultInterface = new IviComInterface();
				cls.DefaultInterface.Name = defaultIntf;
			}
		}


		/// <summary>
		/// Reads the attributes common to all IVI-COM user defined types.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a user defined type element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> containing the IVI-COM type to read.</param>
		/// <param name="type">The <see cref="IviComUserDefinedType"/> into which to read the attribute information.</param>
		protected virtual void ReadIviComUserDefinedTypeAttributes(XmlReader reader, IviComTypeLibrary typeLib, IviComUserDefinedType type) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			if (type == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameType);
			}

			ReadIviComTypeAttributes(reader, type);
			type.TypeLibrary = typeLib;
			type.Guid = new Guid(reader.GetAttribute(DriverXmlNames.AttrGuid));
			type.Id = new Guid(reader.GetAttribute(DriverXmlNames.AttrId));
			type.HelpSummary = reader.GetAttribute(DriverXmlNames.AttrHelpSummary);
			string helpContextId = reader.GetAttribute(DriverXmlNames.AttrHelpContextId);
			if (helpContextId != null) {
				type.HelpContextId = Int32.Parse(helpContextId, CultureInfo.InvariantCulture);
			}
		}


		/// <summary>
		/// Reads the attributes common to all IVI-COM types.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a type element.</param>
		/// <param name="type">The <see cref="IviComType"/> into which to read the attribute information.</param>
		protected virtual void ReadIviComTypeAttributes(XmlReader reader, IviComType type) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (type == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameType);
			}

			type.Name = reader.GetAttribute(DriverXmlNames.AttrName);
		}


		/// <summary>
		/// Reads the child elements of an IVI-COM Class element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a Class element.</param>
		/// <param name="cls">The <see cref="IviComClass"/> into which to read the element information.</param>
		private void ReadIviComClassElements(XmlReader reader, IviComClass cls) {
			// The Class element can be empty, in which case there won't be any child elements for it
			if (reader.IsEmptyElement) {
				// A self-closing Class element has no end tag, so it is stepped over with a single
				// Read.
				reader.Read();
				return;
			}
			reader.ReadStartElement(DriverXmlNames.ElemIviComClass, Namespace);

			// Process the child elements
			while (reader.Name != DriverXmlNames.ElemIviComClass) {
				ReadIviComClassElement(reader, cls);
			}
			reader.ReadEndElement();
		}


		/// <summary>
		/// Reads one of the child elements of an IVI-COM Class element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on one of the child elements of an IVI-COM Class element.</param>
		/// <param name="cls">The <see cref="IviComClass"/> into which to read the element information.</param>
		private void ReadIviComClassElement(XmlReader reader, IviComClass cls) {
			switch (reader.Name) {
				case DriverXmlNames.ElemIviComBaseInterface: {
					ReadIviComBaseInterface(reader, cls);
					break;
				}
				case DriverXmlNames.ElemCustomField: {
					ReadCustomField(reader, cls.CustomFields);
					break;
				}
				// Other child elements are ignored. As in the library loop, the reader is
				// advanced past them here.
				default: {
					reader.Skip();
					break;
				}
			}
		}


		/// <summary>
		/// Reads an IVI-COM BaseInterface element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on a BaseInterface element.</param>
		/// <param name="cls">The <see cref="IviComClass"/> into which to read the element information.</param>
		protected virtual void ReadIviComBaseInterface(XmlReader reader, IviComClass cls) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (cls == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameClass);
			}

			// The Interface attribute may be absent. In that case the base interface is still
			// added to the list, with a null name.
			string defaultIntf = reader.GetAttribute(DriverXmlNames.AttrInterface);
			IviComInterface baseIntf = new IviComInterface();
			baseIntf.Name = defaultIntf;
			cls.BaseInterfaces.Add(baseIntf);

			// The BaseInterface element can be empty, in which case there won't be any child elements for it
			if (reader.IsEmptyElement) {
				reader.Read();
				return;
			}
			// A non-empty BaseInterface is expected to hold no child content. ReadEndElement right
			// after the start tag throws if anything other than whitespace sits between them.
			reader.ReadStartElement(DriverXmlNames.ElemIviComBaseInterface, Namespace);
			reader.ReadEndElement();
		}


		/// <summary>
		/// Reads an IVI-COM Interface element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on an Interface element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> containing the IVI-COM interface to read.</param>
		protected virtual void ReadIviComInterface(XmlReader reader, IviComTypeLibrary typeLib) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			
			IviComInterface intf = new IviComInterface();
			// Attribute reading must come before element reading, for the same reason as for
			// classes. The interface is added only after it is fully parsed.
			ReadIviComInterfaceAttributes(reader, typeLib, intf);
			ReadIviComInterfaceElements(reader, intf);
			typeLib.Interfaces.Add(intf);
		}
		
		
		/// <summary>
		/// Reads the attributes of an IVI-COM Interface element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on an Interface element.</param>
		/// <param name="typeLib">The <see cref="IviComTypeLibrary"/> containing the IVI-COM interface to read.</param>
		/// <param name="intf">The <see cref="IviComInterface"/> into which to read the attribute information.</param>
		protected virtual void ReadIviComInterfaceAttributes(XmlReader reader, IviComTypeLibrary typeLib, IviComInterface intf) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (typeLib == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameTypeLib);
			}
			if (intf == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameIntf);
			}

			ReadIviComUserDefinedTypeAttributes(reader, typeLib, intf);
			// Published is required. Boolean.Parse throws on null or on text other than "True" or
			// "False", in any letter case.
			intf.Published = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrPublished));

			// The base and replaced interfaces are optional, name-only placeholders. Each is set
			// only when its attribute exists, and an empty string still creates one.
			string baseIntf = reader.GetAttribute(DriverXmlNames.AttrBaseInterface);
			if (baseIntf != null) {
				intf.BaseInterface = new IviComInterface();
				intf.BaseInterface.Name = baseIntf;
			}

			string replacedIntf = reader.GetAttribute(DriverXmlNames.AttrReplacedInterface);
			if (replacedIntf != null) {
				intf.ReplacedInterface = new IviComInterface();
				intf.ReplacedInterface.Name = replacedIntf;
			}
		}


		/// <summary>
		/// Reads the child elements of an IVI-COM Interface element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on an Interface element.</param>
		/// <param name="intf">The <see cref="IviComInterface"/> into which to read the element information.</param>
		protected virtual void ReadIviComInterfaceElements(XmlReader reader, IviComInterface intf) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (intf == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameIntf);
			}

			// The Interface element can be empty, in which case there won't be any child elements for it
			if (reader.IsEmptyElement) {
				// A self-closing Interface element is stepped over with a single Read, because
				// there is no end tag to pair with ReadStartElement.
				reader.Read();
				return;
			}
			reader.ReadStartElement(DriverXmlNames.ElemIviComInterface, Namespace);

			// Process the child elements
			while (reader.Name != DriverXmlNames.ElemIviComInterface) {
				ReadIviComInterfaceElement(reader, intf);
			}
			reader.ReadEndElement();
		}
		
		
		/// <summary>
		/// Reads one of the child elements of an IVI-COM Interface element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on one of the child elements of an IVI-COM Interface element.</param>
		/// <param name="intf">The <see cref="IviComInterface"/> into which to read the element information.</param>
		protected virtual void ReadIviComInterfaceElement(XmlReader reader, IviComInterface intf) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (intf == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameIntf);
			}
			
			switch (reader.Name) {
				case DriverXmlNames.ElemIviComMethod: {
					ReadIviComMethod(reader, intf);
					break;
				}
				case DriverXmlNames.ElemIviComProperty: {
					ReadIviComProperty(reader, intf);
					break;
				}
				default: {
					// Children other than Method and Property fall through to the
					// user-defined-type reader, so CustomField is handled there for interfaces.
					ReadIviComUserDefinedTypeElement(reader, intf);
					break;
				}
			}
		}
		
		/// <summary>
		/// Reads one of the child elements of an IVI-COM UserDefinedType element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on one of the child elements of an IVI-COM UserDefinedType element.</param>
		/// <param name="type">The <see cref="IviComUserDefinedType"/> into which to read the element information.</param>
		protected virtual void ReadIviComUserDefinedTypeElement(XmlReader reader, IviComUserDefinedType type) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (type == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameType);
			}

			switch (reader.Name) {
				case DriverXmlNames.ElemCustomField: {
					ReadCustomField(reader, type.CustomFields);
					break;
				}
				// Unrecognised child elements are skipped, so the caller's loop moves on.
				default: {
					reader.Skip();
					break;
				}
			}
		}

		/// <summary>
		/// Reads an IVI-COM Method element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on a Method element.</param>
		/// <param name="intf">The <see cref="IviComInterface"/> containing the IVI-COM method to read.</param>
		protected virtual void ReadIviComMethod(XmlReader reader, IviComInterface intf) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (intf == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameIntf);
			}

			IviComMethod meth = new IviComMethod();
			// Interface is set before the attributes are read, so overrides of the attribute and
			// element readers can already use the parent link.
			meth.Interface = intf;
			ReadIviComMethodAttributes(reader, meth);
			ReadIviComMethodElements(reader, meth);
			// The method is added only after its attributes and children parse without error.
			intf.Methods.Add(meth);
		}
		
		
		/// <summary>
		/// Reads the attributes of an IVI-COM Method element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a Method element.</param>
		/// <param name="meth">The <see cref="IviComMethod"/> into which to read the element information.</param>
		protected virtual void ReadIviComMethodAttributes(XmlReader reader, IviComMethod meth) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (meth == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameMeth);
			}

			ReadIviComMethodAndPropertyBaseAttributes(reader, meth);
			// ReturnValueIsArray, Kind, IdlIndex, UseStandardPreamble and InitRequired are
			// required. A missing attribute makes Parse or Enum.Parse throw.
			meth.ReturnValueIsArray = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrReturnValueIsArray));
			// Enum.Parse here is case-sensitive and also accepts numeric strings. A name that is
			// not a FunctionKind member throws ArgumentException.
			meth.Kind = (FunctionKind) Enum.Parse(typeof(FunctionKind), reader.GetAttribute(DriverXmlNames.AttrKind));
			meth.IdlIndex = Int32.Parse(reader.GetAttribute(DriverXmlNames.AttrIdlIndex), CultureInfo.InvariantCulture);
			meth.UseStandardPreamble = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrUseStandardPreamble));
			meth.InitRequired = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrInitRequired));
			meth.ReturnValueHelpSummary = reader.GetAttribute(DriverXmlNames.AttrReturnValueHelpSummary);

			// If the return value type is specified, then create an IVI-COM type for it
			string returnValueTypeName = reader.GetAttribute(DriverXmlNames.AttrReturnValueType);
			// Unlike the interface placeholders, an empty string counts as absent here, so
			// ReturnValueType stays null for both a missing and an empty attribute.
			if (!String.IsNullOrEmpty(returnValueTypeName)) {
				// The return type is always modelled as an IviComEnum with only its name set.
				meth.ReturnValueType = new IviComEnum();
				meth.ReturnValueType.Name = returnValueTypeName;
			}
			
			// If the IVI-C function is specified, then create an IVI-C function object for it
			string iviCFunctionName = reader.GetAttribute(DriverXmlNames.AttrIviCFunction);
			// The linked C function is a name-only placeholder. Its other members are left unset
			// here.
			if (!String.IsNullOrEmpty(iviCFunctionName)) {
				meth.IviCFunction = new IviCFunction();
				meth.IviCFunction.Name = iviCFunctionName;
			}

			// If the IVI-C return type is specified, then create an IVI-C type for it
			string iviCReturnValueParameterName = reader.GetAttribute(DriverXmlNames.AttrReturnValueIviCParameter);
			if (!String.IsNullOrEmpty(iviCReturnValueParameterName)) {
				meth.ReturnValueIviCParameter = new IviCFunctionParameter();
				meth.ReturnValueIviCParameter.Name = iviCReturnValueParameterName;
			}
		}


		/// <summary>
		/// Reads the attributes common to both <see cref="IviComMethod"/> and <see cref="RepeatedCapabilityMethod"/> and <see cref="IviComProperty"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on either a Method or Property element.</param>
		/// <param name="methOrProp">The method or property to update based on the attributes from the serialized file.</param>
		protected virtual void ReadIviComMethodAndPropertyBaseAttributes(XmlReader reader, IviComMethodAndPropertyBase methOrProp) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (methOrProp == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameMethOrProp);
			}

			// Id is required for methods and properties alike, because Guid(string) throws on
			// null.
			methOrProp.Name = reader.GetAttribute(DriverXmlNames.AttrName);
			methOrProp.Id = new Guid(reader.GetAttribute(DriverXmlNames.AttrId));
			methOrProp.HelpSummary = reader.GetAttribute(DriverXmlNames.AttrHelpSummary);
			string helpContextId = reader.GetAttribute(DriverXmlNames.AttrHelpContextId);
			// HelpContextId is optional. It is parsed only when present, and then invariantly.
			if (helpContextId  != null) {
				methOrProp.HelpContextId = Int32.Parse(helpContextId, CultureInfo.InvariantCulture);
			}

			// If the RepCap is specified, then create a repeated capability object for it
			string repCap = reader.GetAttribute(DriverXmlNames.AttrAssociatedRepeatedCapability);
			// The repeated capability and the capability group are name-only placeholders. An
			// empty string leaves them null.
			if (!String.IsNullOrEmpty(repCap)) {
				methOrProp.AssociatedRepeatedCapability = new RepeatedCapability();
				methOrProp.AssociatedRepeatedCapability.Name = repCap;
			}

			// If a cap group is specified, then create a capability group object for it
			string capGroup = reader.GetAttribute(DriverXmlNames.AttrCapabilityGroup);
			if (!String.IsNullOrEmpty(capGroup)) {
				methOrProp.CapabilityGroup = new CapabilityGroup();
				methOrProp.CapabilityGroup.Name = capGroup;
			}

			// If the implementation style is specified, then use that value to create the enum
			string implStyle = reader.GetAttribute(DriverXmlNames.AttrImplementationStyle);
			if (!String.IsNullOrEmpty(implStyle)) {
				// ImplementationStyle is optional. An unknown name throws, while a missing or
				// empty one leaves the default value in place.
				methOrProp.ImplementationStyle = (ImplementationStyle) Enum.Parse(typeof(ImplementationStyle), implStyle);
			}
		}


		/// <summary>
		/// Reads the child elements of an IVI-COM Method element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a Method element.</param>
		/// <param name="meth">The <see cref="IviComMethod"/> into which to read the element information.</param>
		protected virtual void ReadIviComMethodElements(XmlReader reader, IviComMethod meth) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (meth == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameMeth);
			}

			// The Method element can be empty, in which case there won't be any child elements for it
			if (reader.IsEmptyElement) {
				// A self-closing Method element is stepped over with a single Read.
				reader.Read();
				return;
			}
			reader.ReadStartElement(DriverXmlNames.ElemIviComMethod, Namespace);

			// Process the child elements
			while (reader.Name != DriverXmlNames.ElemIviComMethod) {
				ReadIviComMethodElement(reader, meth);
			}
			reader.ReadEndElement();
		}
		
		
		/// <summary>
		/// Reads one of the child elements of an IVI-COM Method element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on one of the child elements of an IVI-COM Method element.</param>
		/// <param name="meth">The <see cref="IviComMethod"/> into which to read the element information.</param>
		protected virtual void ReadIviComMethodElement(XmlReader reader, IviComMethod meth) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (meth == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameMeth);
			}
			
			switch (reader.Name) {
				case DriverXmlNames.ElemMethodInstrumentCommand: {
					// InstrumentCommand elements exist only on methods. Everything else goes to
					// the reader shared with properties.
					ReadMethodInstrumentCommand(reader, meth.InstrumentCommandMap);
					break;
				}
				default: {
					ReadIviComMethodAndPropertyBaseElement(reader, meth);
					break;
				}
			}
		}


		/// <summary>
		/// Reads the child elements of an IVI-COM element which are common to both <see cref="IviComMethod"/> and <see cref="IviComProperty"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on an element with a name common to both <see cref="IviComMethod"/> and <see cref="IviComProperty"/>.</param>
		/// <param name="methOrProp">The method or property to update based on the information from the metadata file.</param>
		protected virtual void ReadIviComMethodAndPropertyBaseElement(XmlReader reader, IviComMethodAndPropertyBase methOrProp) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (methOrProp == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameMethOrProp);
			}

			switch (reader.Name) {
				case DriverXmlNames.ElemIviComParameter: {
					ReadIviComParameter(reader, methOrProp);
					break;
				}
				case DriverXmlNames.ElemCustomField: {
					ReadCustomField(reader, methOrProp.CustomFields);
					break;
				}
				case DriverXmlNames.ElemSupported: {
					ReadSupported(reader, methOrProp.SupportedMap);
					break;
				}
				// Unrecognised child elements are ignored and skipped here.
				default: {
					reader.Skip();
					break;
				}
			}
		}


		/// <summary>
		/// Reads an IVI-COM Parameter element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the element, positioned on a Parameter element.</param>
		/// <param name="parentMethodOrProperty">The <see cref="IviComMethod"/> containing the IVI-COM Parameter to read.</param>
		protected virtual void ReadIviComParameter(XmlReader reader, IviComMethodAndPropertyBase parentMethodOrProperty) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (parentMethodOrProperty == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameParentMethodOrProperty);
			}

			IviComParameter param = new IviComParameter();
			// The parent is linked before the attributes are read, and the parameter is added only
			// after a full parse, so the order in the list follows the document order.
			param.ParentMethodOrProperty = parentMethodOrProperty;
			ReadIviComParameterAttributes(reader, param);
			ReadIviComParameterElements(reader, param);
			parentMethodOrProperty.Parameters.Add(param);
		}
		
		
		/// <summary>
		/// Reads the attributes of an IVI-COM Parameter element.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to use to read the attributes, positioned on a Parameter element.</param>
		/// <param name="param">The <see cref="IviComParameter"/> into which to read the element information.</param>
		protected virtual void ReadIviComParameterAttributes(XmlReader reader, IviComParameter param) {
			if (reader == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameReader);
			}
			if (param == null) {
				throw new ArgumentNullException(ArgumentNames.ArgNameParam);
			}

			param.Name = reader.GetAttribute(DriverXmlNames.AttrName);
			// IsArray, Direction, Kind, AllowNull and Id are required. Each Parse or Guid call
			// throws when its attribute is missing.
			param.IsArray = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrIsArray));
			param.Direction = (ParameterDirection) Enum.Parse(typeof(ParameterDirection), reader.GetAttribute(DriverXmlNames.AttrDirection));
			param.Kind = (ParameterKind) Enum.Parse(typeof(ParameterKind), reader.GetAttribute(DriverXmlNames.AttrKind));
			param.AllowNull = Boolean.Parse(reader.GetAttribute(DriverXmlNames.AttrAllowNull));
			param.Id = new Guid(reader.GetAttribute(DriverXmlNames.AttrId));
			param.HelpSummary = reader.GetAttribute(DriverXmlNames.AttrHelpSummary);

			// If the IVI-C parameter is specified, then create an IVI-C function parameter object for it
			string iviCParameterName = reader.GetAttribute(DriverXmlNames.AttrIviCParameter);
			// The three C-side parameter links are independent, name-only placeholders. Any subset
			// can be present, and an empty string leaves that link null.
			if (!String.IsNullOrEmpty(iviCParameterName)) {
				param.IviCParameter = new IviCFunctionParameter();
				param.IviCParameter.Name = iviCParameterName;
			}

			// If the IVI-C getter parameter is specified, then create an IVI-C function parameter object for it
			string iviCGetterParameterName = reader.GetAttribute(DriverXmlNames.AttrIviCGetterParameter);
			if (!String.IsNullOrEmpty(iviCGetterParameterName)) {
				param.IviCGetterParameter = new IviCFunctionParameter();
				param.IviCGetterParameter.Name = iviCGetterParameterName;
			}
			
			// If the IVI-C setter parameter is specified, then create an IVI-C function parameter object for it
			string iviCSetterParameterName = reader.GetAttribute(DriverXmlNames.AttrIviCSetterParameter);
			if (!String.IsNullOrEmpty(iviCSetterParameterName)) {
				param.IviCSetterParameter = new IviCFunctionParameter();
				param.IviCSetterParameter.Name = iviCSetterParameterName;
			}
			
			// If the type attribute is present, then this parameter is an enum or an enum array, so create an IVI-COM enum for it
			string enumName = reader.GetAttribute(DriverXmlNames.AttrType);
			// When the type attribute is present, the parameter type is always an IviComEnum. When
			// it is absent or empty, Type is not set.
			if (!String.IsNullOrEmpty(enumName)) {
				param.Type = new IviComEnum();
				param.Type.Name = enumName;
			}
		}

		#endregion

	}
}

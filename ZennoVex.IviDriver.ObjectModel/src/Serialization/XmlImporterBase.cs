/*
 * Builds a driver object model from XML by walking a forward-only XmlReader through repeated
 * capabilities, the .NET driver section, its assembly, and the classes and methods inside it. Each
 * object is read in two steps: an attributes pass while the reader sits on the start tag, then an
 * elements pass that consumes the element and its children and leaves the reader on the next
 * sibling. Cross-references such as parent capability, root interface or class, parent type, base
 * class and return type are stored as placeholder objects holding only a name. Assemblies read
 * this way and the classes inside them are registered in Driver.IviNetTypeCache once their
 * contents are complete.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using ZennoVex.IviDriver.ObjectModel.IviC;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    public abstract partial class XmlImporterBase
    {		
        /// <summary>
        /// Reads attributes only and does not move the reader, so it has to run before
        /// ReadRepeatedCapabilityElements consumes the element. The "style" and "is-dynamic"
        /// attributes are required: a missing value makes Enum.Parse or Boolean.Parse throw, and
        /// "name" and "description" simply become null when absent.
        /// </summary>
        protected virtual void ReadRepeatedCapabilityAttributes(XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }
            
            repCap.Name = reader.GetAttribute("name");
            repCap.Description = reader.GetAttribute("description");
            // Enum.Parse here is case-sensitive, so "style" must match a RepeatedCapabilityStyle
            // member name exactly, or be a numeric value.
            repCap.Style = (RepeatedCapabilityStyle) Enum.Parse(typeof (RepeatedCapabilityStyle), reader.GetAttribute("style"));
            
            // Set parent NAME temporarily; it will be fixed later when all repCaps are read and all references are resolved.
            string parentName = reader.GetAttribute("parent");
            // An absent or empty "parent" attribute leaves Parent as it was. Otherwise Parent gets
            // a bare placeholder whose only content is the parent's name.
            if (!String.IsNullOrEmpty(parentName)) {
                repCap.Parent = new RepeatedCapability();
                repCap.Parent.Name = parentName;
            }
            
            // Boolean.Parse accepts "true" or "false" in any letter case. Any other text throws
            // FormatException.
            repCap.IsDynamic = Boolean.Parse(reader.GetAttribute("is-dynamic"));
        }
        
        /// <summary>
        /// Consumes the whole current element. A self-closing element needs a single Read.
        /// Otherwise ReadStartElement throws XmlException unless the element is named
        /// driver-capabilities in Namespace.
        /// </summary>
        protected virtual void ReadRepeatedCapabilityElements(XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }
            
            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }
            
            reader.ReadStartElement("driver-capabilities", Namespace);
            // The loop ends when the reader reaches a node named driver-capabilities, which is the
            // matching end tag. Each pass relies on ReadRepeatedCapabilityElement advancing the
            // reader, or the loop would never end.
            while (reader.Name != "driver-capabilities") {
                ReadRepeatedCapabilityElement(reader, repCap);
            }
            // Consumes the end tag, so the caller continues at the next sibling.
            reader.ReadEndElement();
        }
        
        /// <summary>
        /// Dispatches one child node by name. Any name other than physical-names, including
        /// whitespace nodes whose Name is empty, goes to Skip. Skip moves past the node and its
        /// whole subtree, which keeps the caller's loop moving.
        /// </summary>
        protected virtual void ReadRepeatedCapabilityElement(XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }
            
            switch (reader.Name) {
                case "physical-names":
                    ReadPhysicalName(reader, repCap);
                    break;

                default:
                    reader.Skip();
                    break;
                    
                // ignore unknown elements
            }
        }

        /// <summary>
        /// Each physical-names element adds exactly one entry to PhysicalNameLists. If the "name"
        /// attribute is absent, a null entry is added.
        /// </summary>
        protected virtual void ReadPhysicalName(XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (repCap == null) {
                throw new ArgumentNullException("repCap");
            }
            
            // The attribute has to be read here, before the reader moves off the start tag,
            // because GetAttribute only sees the current element.
            string name = reader.GetAttribute("name");
            if (reader.IsEmptyElement) {
                reader.Read();
            }
            else {
                // A non-self-closing element may hold only whitespace or comments. ReadEndElement
                // throws XmlException if child elements or text come before the end tag.
                reader.ReadStartElement("physical-names", Namespace);
                reader.ReadEndElement();
            }
            
            repCap.PhysicalNameLists.Add(name);
        }

        /// <summary>
        /// The new IviNetInfo is attached to the driver before anything is read. Attribute and
        /// element readers therefore fill the object the driver already references. A null reader
        /// is checked further down, in the attribute reader.
        /// </summary>
        protected virtual void ReadIviNetDriver(XmlReader reader, DriverBase driver)
        {
            if (driver == null) {
                throw new ArgumentNullException("driver");
            }
            
            driver.IviNet = CreateIviNetInfo(driver);
            ReadIviNetDriverAttributes(reader, driver.IviNet);
            ReadIviNetDriverElements(reader, driver.IviNet);
        }
        
        /// <summary>
        /// Forwards to the shared driver-attribute reader. It exists as a separate override point
        /// for .NET-specific attributes.
        /// </summary>
        protected virtual void ReadIviNetDriverAttributes(XmlReader reader, IviNetInfo info)
        {
            ReadDriverAttributes(reader, info);
        }
        
        /// <summary>
        /// Same consume-whole-element pattern as the capability reader, but for a net-driver
        /// element. Each child is handed to ReadIviNetDriverElement until the net-driver end tag is
        /// reached.
        /// </summary>
        protected virtual void ReadIviNetDriverElements(XmlReader reader, IviNetInfo info)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }

            reader.ReadStartElement("net-driver", Namespace);
            while (reader.Name != "net-driver") {
                ReadIviNetDriverElement(reader, info);
            }
            reader.ReadEndElement();
        }

        protected virtual void ReadIviNetDriverElement(XmlReader reader, IviNetInfo info)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            
            // Children other than assemblies go to ReadDriverElement, which by default skips them.
            switch (reader.Name) {
                case "assemblies":
                    IviNetAssembly clientAssembly = null;
    				// info.Assembly must already be non-null, since its Name and Version are read
    				// here. If the type cache cannot resolve that name and version, the XML is
    				// read into info.Assembly itself. Otherwise it is read into a fresh
    				// IviNetAssembly marked unresolved, which leaves info.Assembly untouched.
    				if (Driver.IviNetTypeCache.ResolveAssemblyReference(info.Assembly.Name, info.Assembly.Version) == null)
    					clientAssembly = info.Assembly;
    				else
    					clientAssembly = new IviNetAssembly(Driver.IviNetTypeCache) { IsResolved = false };
    				// In both branches ReadIviNetAssembly ends by registering the chosen
    				// assembly's types in the cache.
    				ReadIviNetAssembly(reader, clientAssembly);
                    break;
                    
                default:
                    ReadDriverElement(reader, info);
                    break;
            }
        }
        
        /// <summary>
        /// The base implementation skips every element, advancing past its subtree. Subclasses add
        /// cases by overriding this method.
        /// </summary>
        protected virtual void ReadDriverElement(XmlReader reader, DriverInfo info)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            switch (reader.Name)
            {
            	// ignore unknown elements
                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// "version", "minimal-ivi-version", "io-provider" and "setup-upgrade-code" are required,
        /// because the Version and Guid constructors and Enum.Parse throw on null or malformed
        /// text. The other three attributes become null when absent.
        /// </summary>
        protected virtual void ReadDriverAttributes(XmlReader reader, DriverInfo info)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // For example, "1.2.3" parses to Major 1, Minor 2, Build 3.
            info.Version = new Version(reader.GetAttribute("version"));
            info.MinimalIviVersion = new Version(reader.GetAttribute("minimal-ivi-version"));
            info.IOProvider = (IOProvider) Enum.Parse(typeof (IOProvider), reader.GetAttribute("io-provider"));
            info.SetupUpgradeCode = new Guid(reader.GetAttribute("setup-upgrade-code"));
            info.Description = reader.GetAttribute("description");
            info.IOCustomClassName = reader.GetAttribute("io-custom-class-name");
            info.IOCustomInterfaceName = reader.GetAttribute("io-custom-interface-name");
        }

        /// <summary>
        /// Order matters here. AddAssemblyTypes runs only after the attributes and all child
        /// elements have been read, so the cache receives the complete set of types.
        /// </summary>
        protected virtual void ReadIviNetAssembly(XmlReader reader, IviNetAssembly asm)
        {
            ReadIviNetAssemblyAttributes(reader, asm);
            ReadIviNetAssemblyElements(reader, asm);

            Driver.IviNetTypeCache.AddAssemblyTypes(asm);
        }

        /// <summary>
        /// Reads attributes without moving the reader. "version" is required because new
        /// Version(null) throws. The other string attributes may be null.
        /// </summary>
        protected virtual void ReadIviNetAssemblyAttributes(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            
            asm.Name = reader.GetAttribute("name");
            asm.FileName = reader.GetAttribute("file-name");
            asm.Version = new Version(reader.GetAttribute("version"));
            asm.DefaultNamespace = reader.GetAttribute("default-namespace");
            asm.HelpSummary = reader.GetAttribute("help-summary");
            
            // Set root interface NAME temporarily; it will be fixed later when all types in assembly are
            // read and all references are resolved.
            string rootInterfaceName = reader.GetAttribute("root-interface");
            // Empty or absent "root-interface" leaves RootInterface unchanged. Otherwise a
            // name-only reference is stored.
            if (!String.IsNullOrEmpty(rootInterfaceName)) {
                asm.RootInterface = new IviNetInterfaceReference(rootInterfaceName);
            }
            
            // Set root class NAME temporarily; it will be fixed later when all types in assembly are read and
            // all references are resolved.
            string rootClassName = reader.GetAttribute("root-class");
			// Same rule for "root-class": only a non-empty name creates the placeholder reference.
			if (!String.IsNullOrEmpty(rootClassName)) {
				asm.RootClass = new IviNetClassReference(rootClassName);
			}
        }
        
        protected virtual void ReadIviNetAssemblyElements(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            
            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }

            // Throws XmlException unless the current element is named assemblies in Namespace.
            reader.ReadStartElement("assemblies", Namespace);
            // Same rule: stops at the assemblies end tag, and every handler in
            // ReadIviNetAssemblyElement must advance the reader.
            while (reader.Name != "assemblies") {
                ReadIviNetAssemblyElement(reader, asm);
            }
            reader.ReadEndElement();
        }
        
        /// <summary>
        /// Dispatches one assembly child by element name to the reader for that kind of member. Any
        /// name not listed, including whitespace nodes, goes to ReadCustomField with the assembly's
        /// CustomFields, which therefore must advance the reader too.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected virtual void ReadIviNetAssemblyElement(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            
            switch (reader.Name)
            {
                case "referenced-assemblies":
                    ReadIviNetReferencedAssembly(reader, asm);
                    break;
                
                case "class":
                    ReadIviNetClass(reader, asm);
                    break;

                case "interface":
                    ReadIviNetInterface(reader, asm);
                    break;
                    
                case "delegate":
                    ReadIviNetDelegate(reader, asm);
                    break;

                case "exception":
                    ReadIviNetException(reader, asm);
                    break;
                
                case "struct":
                    ReadIviNetStruct(reader, asm);
                    break;
                    
                case "enum":
                    ReadIviNetEnum(reader, asm);
                    break;
                    
                // Default give it to custom fields mechanism
                default:
                    ReadCustomField(reader, asm.CustomFields);
                    break;
            }
        }

        /// <summary>
        /// Each referenced-assemblies element yields one IviNetAssemblyReference bound to the
        /// driver's type cache. "is-required" is mandatory, because Boolean.Parse throws on null.
        /// </summary>
        protected virtual void ReadIviNetReferencedAssembly(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            
            string name = reader.GetAttribute("name");
            bool isRequired = Boolean.Parse(reader.GetAttribute("is-required"));
			IviNetAssemblyReference referenceAssembly = new IviNetAssemblyReference(name, isRequired, Driver.IviNetTypeCache);
            asm.ReferencedAssemblies.Add(referenceAssembly);
            // A single Read moves the reader past this element's tag.
            reader.Read();
        }

        protected virtual void ReadIviNetClass(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            
            // The class starts out unresolved. Attributes must be read before elements, because
            // ReadIviNetClassElements consumes the start tag that the attributes live on.
            IviNetClass cls = new IviNetClass() { IsResolved = false };
            ReadIviNetClassAttributes(reader, asm, cls);
            ReadIviNetClassElements(reader, cls);

			// Assembly readers do not add non-imported types to Driver.IviNetTypeCache by default. However, as the
			// exported driver types are imported and should be reachable in the same way as the ones from the other
			// assemblies, we do so here.
        	Driver.IviNetTypeCache.AddNonImportedType(cls);
        }

        /// <summary>
        /// Type-level attributes are read first so that the name and namespace are set before the
        /// System.Object comparison below.
        /// </summary>
        protected virtual void ReadIviNetClassAttributes(XmlReader reader, IviNetAssembly asm, IviNetClass cls)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            ReadIviNetTypeMemberContainerAttributes(reader, asm, cls);
            
            // Only System.Object itself gets no base class. Any other class without a "base-class"
            // attribute gets a placeholder reference to System.Object. For example, class "Driver"
            // with no base-class ends up with BaseClass named "System.Object".
            if (cls.NamespaceQualifiedName != "System.Object") {
            	string baseClassName = reader.GetAttribute("base-class");
            	cls.BaseClass = new IviNetClassReference(baseClassName ?? "System.Object");
            }
        }

        /// <summary>
        /// Adds no attributes of its own and only forwards. It is an override point for types that
        /// hold members.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberContainerAttributes(XmlReader reader, IviNetAssembly asm, IviNetTypeMemberContainer type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            
            ReadIviNetTypeAttributes(reader, asm, type);
        }
        
        /// <summary>
        /// "name" and "published" are required: a null name fails at IndexOf, and bool.Parse throws
        /// on null.
        /// </summary>
        protected virtual void ReadIviNetTypeAttributes(XmlReader reader, IviNetAssembly asm, IviNetType type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (asm == null) {
                throw new ArgumentNullException("asm");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            string name = reader.GetAttribute("name");
            // A backtick marks generic arity, and only the part before it becomes BaseName.
            // "List`1" gives pos 4 and BaseName "List". A leading backtick gives pos 0, and the
            // whole name is kept.
            int pos = name.IndexOf('`');
            if (pos > 0) {
            	type.BaseName = name.Substring(0, pos);
			}
            else {
            	type.BaseName = name;
            }
            type.ParentAssembly = asm;
            type.Namespace = reader.GetAttribute("namespace");
            type.Published = bool.Parse(reader.GetAttribute("published"));
            type.HelpSummary = reader.GetAttribute("help-summary");
            
            // Set parent type NAME temporarily; it will be fixed later
            // when all types in assembly are read and all references are resolved.
            string parentTypeName = reader.GetAttribute("parent-type");
            // Only null is tested here, so an empty "parent-type" attribute still produces a
            // reference with an empty name.
            if (parentTypeName != null) {
				type.ParentType = new IviNetTypeReference(parentTypeName);
			}
            
            // A type is marked as its own generic type definition when its name carries a
            // backtick, or when its parent type's does. For example, a nested type under "Map`2"
            // counts even if its own name has no arity suffix.
            if (name.Contains('`') || (parentTypeName != null && parentTypeName.Contains('`')))
            {
            	type.GenericTypeDefinition = type;
            }
        }

        /// <summary>
        /// Same consume-whole-element pattern as the other containers: each child of a class
        /// element is passed to ReadIviNetClassElement until the class end tag.
        /// </summary>
        protected virtual void ReadIviNetClassElements(XmlReader reader, IviNetClass cls)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }

            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }

            reader.ReadStartElement("class", Namespace);
            while (reader.Name != "class") {
                ReadIviNetClassElement(reader, cls);
            }
            reader.ReadEndElement();
        }
        
        /// <summary>
        /// Classes have no element handling of their own here. Everything goes through the shared
        /// member-container dispatch.
        /// </summary>
        protected virtual void ReadIviNetClassElement(XmlReader reader, IviNetClass cls)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (cls == null) {
                throw new ArgumentNullException("cls");
            }
            
            ReadIviNetTypeMemberContainerElement(reader, cls);
        }
        
        /// <summary>
        /// Member-bearing children are dispatched by name. Every other name falls through to
        /// ReadIviNetTypeElement, which handles generic parameters and custom fields and skips the
        /// rest.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberContainerElement(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            
            switch (reader.Name)
            {
                case "base-interfaces":
                    ReadIviNetBaseInterface(reader, type);
                    break;
                    
                case "methods":
                    ReadIviNetMethod(reader, type);
                    break;
                    
                case "properties":
                    ReadIviNetProperty(reader, type);
                    break;
                    
                case "events":
                    ReadIviNetEvent(reader, type);
                    break;

                default:
                    ReadIviNetTypeElement(reader, type);
                    break;
            }
        }

        /// <summary>
        /// Each base-interfaces element adds one name-only interface reference. The name is read
        /// before the reader advances. A non-self-closing element may not contain child elements or
        /// text.
        /// </summary>
        protected virtual void ReadIviNetBaseInterface(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            IviNetInterfaceReference iface = new IviNetInterfaceReference(reader.GetAttribute("name"));
            type.BaseInterfaces.Add(iface);
            
            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }
            
            reader.ReadStartElement("base-interfaces", Namespace);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Handles children common to all types. Unknown names are skipped so the enclosing loop
        /// keeps advancing.
        /// </summary>
        protected virtual void ReadIviNetTypeElement(XmlReader reader, IviNetType type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            switch (reader.Name)
			{
                case "generic-parameters":
                    // Passing null as the declaring method marks these as type-level generic
                    // parameters rather than method-level ones.
                    ReadIviNetGenericParameter(reader, type.GenericArguments, type, null);
                    break;
    
                case "custom-field":
                    ReadCustomField(reader, type.CustomFields);
                    break;

                default:
                    reader.Skip();
                    break;

                // ignore unknown elements
            }
        }

        /// <summary>
        /// Builds one generic parameter per generic-parameters element, sharing the declaring
        /// type's assembly and given an empty namespace. declaringMethod may be null, for a
        /// type-level parameter. The element is consumed the same way as base-interfaces.
        /// </summary>
        protected virtual void ReadIviNetGenericParameter<T>(XmlReader reader, Collection<T> genericParams, IviNetType declaringType, IviNetMethod declaringMethod)where T:IviNetType
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (genericParams == null) {
                throw new ArgumentNullException("genericParams");
            }
            if (declaringType == null) {
                throw new ArgumentNullException("declaringType");
            }

            IviNetGenericParameter param = new IviNetGenericParameter();
            param.ParentAssembly = declaringType.ParentAssembly;
            param.BaseName = reader.GetAttribute("name");
            param.HelpSummary = reader.GetAttribute("help-summary");
            param.DeclaringType = declaringType;
            param.DeclaringMethod = declaringMethod;
            param.Namespace = String.Empty;
            genericParams.Add(param as T);
            
            if (reader.IsEmptyElement) {
                reader.Read();
                return;
            }
            
            reader.ReadStartElement("generic-parameters", Namespace);
            reader.ReadEndElement();
        }

        /// <summary>
        /// ParentType is set before the attribute and element readers run, so they can already see
        /// the owning type. The method is added to Methods only after it has been read completely,
        /// so if reading throws partway through, it is never added.
        /// </summary>
        protected virtual void ReadIviNetMethod(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            
            IviNetMethod meth = new IviNetMethod();
            meth.ParentType = type;
            ReadIviNetMethodAttributes(reader, meth);
            ReadIviNetMethodElements(reader, meth);
            type.Methods.Add(meth);
        }
        
        /// <summary>
        /// Shared method and property attributes are read first. "kind" and "visibility" are
        /// required, because Enum.Parse throws on null. Return-value help text may be null.
        /// </summary>
        protected virtual void ReadIviNetMethodAttributes(XmlReader reader, IviNetMethod meth)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (meth == null) {
                throw new ArgumentNullException("meth");
            }

            ReadIviNetMethodAndPropertyBaseAttributes(reader, meth);
            
            // Set return type NAME temporarily; it will be fixed later when all types in assembly are
            // read and all references are resolved.
            meth.ReturnValueType = new IviNetTypeReference(reader.GetAttribute("return-type"));
            
            meth.Kind = (FunctionKind) Enum.Parse(typeof (FunctionKind), reader.GetAttribute("kind"));
            meth.Visibility = (IviNetTypeMemberVisibility) Enum.Parse(typeof (IviNetTypeMemberVisibility), reader.GetAttribute("visibility"));
            meth.ReturnValueHelpSummary = reader.GetAttribute("return-type-help-summary");
            string iviCFunctionName = reader.GetAttribute("ivic-function");
            // An IviC function placeholder holding only the name is created when "ivic-function"
            // is non-empty. Otherwise IviCFunction is left unchanged.
            if (!String.IsNullOrEmpty(iviCFunctionName)) {
                meth.IviCFunction = new IviCFunction();
                meth.IviCFunction.Name = iviCFunctionName;
            }
            string iviCReturnName = reader.GetAttribute("return-type-ivic-parameter");
            // Same rule for the return-value IviC parameter: a placeholder is created only for a
            // non-empty "return-type-ivic-parameter" attribute.
            if (!String.IsNullOrEmpty(iviCReturnName)) {
                meth.ReturnValueIviCParameter = new IviCFunctionParameter();
                meth.ReturnValueIviCParameter.Name = iviCReturnName;
            }
        }
    }
}

namespace ZennoVex.Nimbus.Serialization
{
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;

    using ZennoVex.Nimbus.IviNet;

    #endregion

    /// <summary>
    /// This is the abstract base class for concrete importers that can deserialize
    /// a driver from some form - currently only XML is supported.
    /// </summary>
    public abstract partial class XmlImporter
    {
        #region Protected Methods

        /// <summary>
        /// Reads all the attributes of a repeated capability.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;RepeatedCapability&gt; element.
        /// </param>
        /// <param name="repCap">
        /// The <see cref="RepeatedCapability"/> object to initialize from the XML
        /// attributes.
        /// </param>
        protected virtual void ReadRepeatedCapabilityAttributes(
            XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            repCap.Name = reader.GetAttribute("Name");
            repCap.Description = reader.GetAttribute("Description");
            // Enum.Parse throws when the Style attribute is missing or names no RepCapStyle
            // member, so a file without Style cannot be read.
            repCap.Style = (RepCapStyle)Enum.Parse(typeof(RepCapStyle), reader.GetAttribute("Style"));

            string parentName = reader.GetAttribute("ParentName");

            if (!string.IsNullOrEmpty(parentName))
            {
                repCap.Parent = new RepeatedCapability();
                repCap.Parent.Name = parentName;
            }

            // bool.Parse throws on a missing attribute and accepts only "True" or "False", in any
            // letter case, with surrounding whitespace allowed.
            repCap.IsDynamic = bool.Parse(reader.GetAttribute("IsDynamic"));
            repCap.UseQualifiedPhysicalNames = bool.Parse(reader.GetAttribute("UseQualifiedPhysicalNames"));
        }

        /// <summary>
        /// Reads all the elements of a repeated capability.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;RepeatedCapability&gt; element.
        /// </param>
        /// <param name="repCap">
        /// The <see cref="RepeatedCapability"/> object to initialize from the XML
        /// elements.
        /// </param>
        protected virtual void ReadRepeatedCapabilityElements(
            XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // An empty element such as <RepeatedCapability ... /> has no end tag. A single Read
            // steps past it, where ReadStartElement followed by ReadEndElement would fail.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // ReadStartElement checks both the local name and this importer's namespace before
            // moving to the first child.
            reader.ReadStartElement("RepeatedCapability", this.Namespace);

            // Each pass must move the reader past one whole child element, because the loop only
            // ends when the reader stands on the closing RepeatedCapability tag. A child name the
            // handler does not know is skipped.
            while (reader.Name != "RepeatedCapability")
            {
                this.ReadRepeatedCapabilityElement(reader, repCap);
            }

            // This consumes the closing RepeatedCapability tag, so the caller resumes at the next
            // sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads an element within a &lt;RepeatedCapability&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within a &lt;RepeatedCapability&gt; element.
        /// </param>
        /// <param name="repCap">
        /// The <see cref="RepeatedCapability"/> object to initialize from the XML
        /// element.
        /// </param>
        protected virtual void ReadRepeatedCapabilityElement(
            XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            string startElementName = reader.Name;

            if (startElementName == "PhysicalName")
            {
                this.ReadPhysicalName(reader, repCap);
            }
            else
            {
                reader.Skip();
            }
        }

        /// <summary>
        /// Reads a &lt;PhysicalName&gt; element within a &lt;RepeatedCapability&tg; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;PhysicalName&gt; element.
        /// </param>
        /// <param name="repCap">
        /// The <see cref="RepeatedCapability"/> object to initialize from the XML
        /// attributes.
        /// </param>
        protected virtual void ReadPhysicalName(XmlReader reader, RepeatedCapability repCap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // The attribute must be taken before the reader moves, because GetAttribute reads from
            // the current element only.
            string name = reader.GetAttribute("Name");

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("PhysicalName", this.Namespace);
                reader.ReadEndElement();
            }

            // Names are appended in document order, and duplicates are kept.
            repCap.PhysicalNameLists.Add(name);
        }

        /// <summary>
        /// Reads an &lt;IviNetDriver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetDriver&gt; element.
        /// </param>
        /// <param name="driver">
        /// The driver object to initialize from the XML element.
        /// </param>
        protected virtual void ReadIviNetDriver(XmlReader reader, DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The driver's info object is created and attached before anything is read. The
            // referenced-assembly branch later looks up info.Assembly through it.
            driver.IviNet = this.CreateIviNetInfo(driver);
            this.ReadIviNetDriverAttributes(reader, driver.IviNet);
            this.ReadIviNetDriverElements(reader, driver.IviNet);
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetDriver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetDriver&gt; element.
        /// </param>
        /// <param name="info">
        /// The <see cref="IviNetInfo"/> object to get the IVI-NET information from the
        /// XML attributes.
        /// </param>
        protected virtual void ReadIviNetDriverAttributes(XmlReader reader, IviNetInfo info)
        {
            this.ReadDriverAttributes(reader, info);
        }

        /// <summary>
        /// Reads all the elements of an &lt;IviNetDriver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetDriver&gt; element.
        /// </param>
        /// <param name="info">
        /// The <see cref="IviNetInfo"/> object to get the IVI-NET information from the
        /// XML elements.
        /// </param>
        protected virtual void ReadIviNetDriverElements(XmlReader reader, IviNetInfo info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // A self-closing IviNetDriver element has no children and no end tag, so the reader
            // only steps past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetDriver", this.Namespace);

            // The loop depends on each element handler consuming exactly one child.
            while (reader.Name != "IviNetDriver")
            {
                this.ReadIviNetDriverElement(reader, info);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads an element within an &lt;IviNetDriver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within an &lt;IviNetDriver&gt; element.
        /// </param>
        /// <param name="info">
        /// The <see cref="IviNetInfo"/> object to get the IVI-NET information from the
        /// XML elements.
        /// </param>
        protected virtual void ReadIviNetDriverElement(XmlReader reader, IviNetInfo info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            string startElementName = reader.Name;

            if (startElementName == "IviNetAssembly")
            {
                IviNetAssembly asm = null;

                // If this assembly has not been parsed before, read into the driver's assembly. Otherwise, read into a separate one.
                if (this.Driver.IviNetTypeCache.GetAssembly(info.Assembly.Name, info.Assembly.Version) == null)
                {
                    asm = info.Assembly;
                }
                else
                {
                    // The separate copy starts unresolved and shares the driver's type cache, so
                    // it can be resolved later along with the other cached types.
                    asm = new IviNetAssembly(this.Driver.IviNetTypeCache) { IsResolved = false };
                }

                this.ReadIviNetAssembly(reader, asm);
            }
            else
            {
                this.ReadDriverElement(reader, info);
            }
        }

        /// <summary>
        /// Reads a &lt;Driver&gt; element within an &lt;IviNetDriver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;Driver&gt; element.
        /// </param>
        /// <param name="info">
        /// The <see cref="DriverInfoBase"/> object to store the driver information. The
        /// object is either a <see cref="DriverInfo"/> or a <see cref="IviNetInfo"/>.
        /// </param>
        protected virtual void ReadDriverElement(XmlReader reader, DriverInfoBase info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Unknown elements are skipped, so the schema can be extended.
            reader.Skip();
        }

        /// <summary>
        /// Reads all the attributes of a &lt;Driver&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;Driver&gt; element.
        /// </param>
        /// <param name="info">
        /// The <see cref="DriverInfoBase"/> object to get the driver information from the
        /// XML attributes. The object is either a <see cref="DriverInfo"/> or a
        /// <see cref="IviNetInfo"/>.
        /// </param>
        protected virtual void ReadDriverAttributes(XmlReader reader, DriverInfoBase info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The Version and Guid constructors throw on a missing or malformed attribute. Version
            // and SetupUpgradeCode are therefore required on the driver element.
            info.Version = new Version(reader.GetAttribute("Version"));

            // IOProvider must name a member of the IOProvider enumeration, otherwise Enum.Parse
            // throws.
            info.IOProvider = (IOProvider)Enum.Parse(typeof(IOProvider), reader.GetAttribute("IOProvider"));

            info.SetupUpgradeCode = new Guid(reader.GetAttribute("SetupUpgradeCode"));

            info.Description = reader.GetAttribute("Description");

            info.IOCustomClassName = reader.GetAttribute("IOCustomClassName");

            info.IOCustomInterfaceName = reader.GetAttribute("IOCustomInterfaceName");
        }

        /// <summary>
        /// Reads an &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetAssembly&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to initialize from the XML.
        /// </param>
        protected virtual void ReadIviNetAssembly(XmlReader reader, IviNetAssembly asm)
        {
            this.ReadIviNetAssemblyAttributes(reader, asm);
            this.ReadIviNetAssemblyElements(reader, asm);

            // The assembly is added to the cache only after all of its types have been read. The
            // types themselves are registered one at a time while they are read.
            Driver.IviNetTypeCache.AddDriverAssembly(asm);
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetAssembly&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to initialize from the XML.
        /// </param>
        protected virtual void ReadIviNetAssemblyAttributes(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            asm.Name = reader.GetAttribute("Name");

            // The assembly's Version and ID are required. Both constructors throw on null or badly
            // formed text.
            asm.Version = new Version(reader.GetAttribute("Version"));

            asm.DefaultNamespace = reader.GetAttribute("DefaultNamespace");

            asm.Id = new Guid(reader.GetAttribute("Id"));

            asm.HelpSummary = reader.GetAttribute("HelpSummary");

            string rootInterfaceName = reader.GetAttribute("RootInterface");
            // The root interface and root class are set only when their attributes are present and
            // non-empty. Otherwise the existing values are left unchanged.
            if (!string.IsNullOrEmpty(rootInterfaceName))
            {
                // The root interface is stored as a reference by name, because the named type may
                // appear later in the file.
                asm.RootInterface = new IviNetInterfaceReference(rootInterfaceName);
            }

            string rootClassName = reader.GetAttribute("RootClass");
            if (!string.IsNullOrEmpty(rootClassName))
            {
                asm.RootClass = new IviNetClassReference(rootClassName);
            }
        }

        /// <summary>
        /// Reads all the elements of an &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetAssembly&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to initialize from the XML.
        /// </param>
        protected virtual void ReadIviNetAssemblyElements(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetAssembly", this.Namespace);

            while (reader.Name != "IviNetAssembly")
            {
                this.ReadIviNetAssemblyElement(reader, asm);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads an element within an &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within an &lt;IviNetAssembly&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to deserialize.
        /// </param>
        protected virtual void ReadIviNetAssemblyElement(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            string startElementName = reader.Name;

            switch (startElementName)
            {
                case @"IviNetReferencedAssembly":
                    this.ReadIviNetReferencedAssembly(reader, asm);
                    break;
                case @"IviNetClass":
                    this.ReadIviNetClass(reader, asm);
                    break;
                case @"IviNetInterface":
                    this.ReadIviNetInterface(reader, asm);
                    break;
                case @"IviNetDelegate":
                    this.ReadIviNetDelegate(reader, asm);
                    break;
                case @"IviNetException":
                    this.ReadIviNetException(reader, asm);
                    break;
                case @"IviNetStruct":
                    this.ReadIviNetStruct(reader, asm);
                    break;
                case @"IviNetEnum":
                    this.ReadIviNetEnum(reader, asm);
                    break;
                case @"CustomField":
                    // A Field directly under the assembly goes to the assembly's custom fields,
                    // not to any type.
                    this.ReadCustomField(reader, asm.CustomFields);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Reads an &lt;IviNetReferencedAssembly&gt; element within an
        /// &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetReferencedAssembly&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to deserialize.
        /// </param>
        protected virtual void ReadIviNetReferencedAssembly(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            string name = reader.GetAttribute("Name");

            bool isImplemented = bool.Parse(reader.GetAttribute("IsImported"));

            var refAsm = new IviNetAssemblyReference(name, isImplemented, this.Driver.IviNetTypeCache);

            // The reference is created with the shared type cache, so it can be resolved against
            // assemblies read elsewhere.
            asm.ReferencedAssemblies.Add(refAsm);

            // Do not parse the element.  It is empty. Do a simple Read
            reader.Read();
        }

        /// <summary>
        /// Reads an &lt;IviNetClass&gt; element within an &lt;IviNetAssembly&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetClass&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object to deserialize.
        /// </param>
        protected virtual void ReadIviNetClass(XmlReader reader, IviNetAssembly asm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            // The class starts with no names and stays unresolved. Its base class and interfaces
            // are kept only as references by name here.
            var cls = new IviNetClass(new string[0]) { IsResolved = false };

            this.ReadIviNetClassAttributes(reader, asm, cls);
            this.ReadIviNetClassElements(reader, cls);

            // The class is registered only after its attributes and all child elements have been
            // read, so the cache never holds a half-read class.
            Driver.IviNetTypeCache.AddNonImportedType(cls);
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetClass&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetClass&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object that declares this IVI-NET type.
        /// </param>
        /// <param name="cls">
        /// The <see cref="IviNetClass"/> object to initialize from the XML attributes.
        /// </param>
        protected virtual void ReadIviNetClassAttributes(XmlReader reader, IviNetAssembly asm, IviNetClass cls)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }

            this.ReadIviNetTypeMemberContainerAttributes(reader, asm, cls);

            // System.Object is the root of the class hierarchy and gets no base class. Every other
            // class gets one, and a missing BaseClass attribute (XmlExporter leaves it out for a
            // System.Object base) falls back to System.Object.
            if (cls.NamespaceQualifiedName != "System.Object")
            {
                string parentClassName = reader.GetAttribute("BaseClass");
                // The base class is a reference by name and is resolved later.
                cls.BaseClass = new IviNetClassReference(parentClassName ?? "System.Object");
            }
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetTypeMemberContainer&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be a
        /// &lt;IviNetTypeMemberContainer&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object that declares this IVI-NET type.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetTypeMemberContainer"/> object to initialize from the XML
        /// attributes.
        /// </param>
        protected virtual void ReadIviNetTypeMemberContainerAttributes(XmlReader reader, IviNetAssembly asm, IviNetTypeMemberContainer type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Member containers add no attributes of their own beyond those of a plain type.
            this.ReadIviNetTypeAttributes(reader, asm, type);
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetType&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetType&gt; element.
        /// </param>
        /// <param name="asm">
        /// The <see cref="IviNetAssembly"/> object that declares this IVI-NET type.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetType"/> object to initialize from the XML attributes.
        /// </param>
        protected virtual void ReadIviNetTypeAttributes(XmlReader reader, IviNetAssembly asm, IviNetType type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (asm == null)
            {
                throw new ArgumentNullException("asm");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Name is required. A missing Name makes the IndexOf call that follows fail.
            string name = reader.GetAttribute(@"Name");

            // Generic type names carry a backtick and arity, for example "Collection`1". Only the
            // part before the backtick becomes the base name, so "Collection`1" gives
            // "Collection".
            int tickPos = name.IndexOf('`');

            // A backtick at position 0 gives tickPos 0, which is not greater than zero, so the
            // full name is kept. A name without a backtick gives -1 and is also kept whole.
            type.BaseName = tickPos > 0 ? name.Substring(0, tickPos) : name;

            // The type is bound to the assembly that declares it in this file, which may be a
            // separate unresolved copy.
            type.Assembly = asm;

            type.Namespace = reader.GetAttribute("Namespace");

            // IsPublished and ID are required. bool.Parse and the Guid constructor throw when
            // either is missing.
            type.Published = bool.Parse(reader.GetAttribute("Published"));

            type.Id = new Guid(reader.GetAttribute("Id"));

            type.HelpSummary = reader.GetAttribute("HelpSummary");

            string parentTypeName = reader.GetAttribute("ParentType");

            // A parent type is recorded only when the attribute exists. An empty value still
            // creates a reference.
            if (parentTypeName != null)
            {
                type.ParentType = new IviNetTypeReference(parentTypeName);
            }

            // If this type or its parent type are a "generic type definition", we need to set this.  It will
            // be checked when parsing a variable to see if it is "generic".  In that case we will attempt to
            // create a closed generic type from the variable type and the "generic type definition"
            if (name.Contains('`') || (parentTypeName != null && parentTypeName.Contains('`')))
            {
                type.GenericTypeDefinition = type;
            }
        }

        /// <summary>
        /// Reads all the elements of an &lt;IviNetClass&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetClass&gt; element.
        /// </param>
        /// <param name="cls">
        /// The <see cref="IviNetClass"/> object to initialize from the XML.
        /// </param>
        protected virtual void ReadIviNetClassElements(XmlReader reader, IviNetClass cls)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetClass", this.Namespace);

            // Each pass must consume one child so that the closing IviNetClass tag is eventually
            // reached.
            while (reader.Name != "IviNetClass")
            {
                this.ReadIviNetClassElement(reader, cls);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads an element within an &lt;IviNetClass&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within an &lt;IviNetClass&gt; element.
        /// </param>
        /// <param name="cls">
        /// The <see cref="IviNetClass"/> object being deserialized.
        /// </param>
        protected virtual void ReadIviNetClassElement(XmlReader reader, IviNetClass cls)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (cls == null)
            {
                throw new ArgumentNullException("cls");
            }

            this.ReadIviNetTypeMemberContainerElement(reader, cls);
        }

        /// <summary>
        /// Reads an element within an &lt;IviNetTypeMemberContainer&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within an &lt;IviNetTypeMemberContainer&gt; element.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetTypeMemberContainer"/> object being deserialized.
        /// </param>
        protected virtual void ReadIviNetTypeMemberContainerElement(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            string startElementName = reader.Name;

            // Base interfaces and members are handled here. Anything else is passed down to the
            // type-level reader, which knows only generic parameters and fields.
            switch (startElementName)
            {
                case @"IviNetBaseInterface":
                    this.ReadIviNetBaseInterface(reader, type);
                    break;
                case @"IviNetMethod":
                    this.ReadIviNetMethod(reader, type);
                    break;
                case @"IviNetProperty":
                    this.ReadIviNetProperty(reader, type);
                    break;
                case @"IviNetEvent":
                    this.ReadIviNetEvent(reader, type);
                    break;
                default:
                    this.ReadIviNetTypeElement(reader, type);
                    break;
            }
        }

        /// <summary>
        /// Reads an &lt;IviNetBaseInterface&gt; element within an &lt;IviNetClass&gt; or
        /// &lt;IviNetInterface&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetBaseInterface&gt; element.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetTypeMemberContainer"/> object being deserialized.
        /// </param>
        protected virtual void ReadIviNetBaseInterface(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // A member interface may not be defined yet.  Put a placeholder into the collection.
            string baseInterfaceName = reader.GetAttribute(@"Interface");
            // The reference holds just the name, so an interface declared later in the file can
            // still be named here.
            var foundIf = new IviNetInterfaceReference(baseInterfaceName);

            // Add it to the collection.
            type.BaseInterfaces.Add(foundIf);

            // Do not parse the element if it is empty.  There is no content in this element
            // <IviNetBaseInterface IviNetInterfaceName="SomeIF" />
            // So, do a simple read to the next element
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // Not an empty element - there is an end element
                reader.ReadStartElement("IviNetBaseInterface", this.Namespace);

                // Parse nothing - There could be things inside, but we aren't interested in them.
                // The end element will move us to the next element to be parsed.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads an element within an &lt;IviNetType&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be
        /// within an &lt;IviNetType&gt; element.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetType"/> object being deserialized.
        /// </param>
        protected virtual void ReadIviNetTypeElement(XmlReader reader, IviNetType type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            string startElementName = reader.Name;

            switch (startElementName)
            {
                case @"IviNetGenericParameter":
                    // Type-level generic parameters have no declaring method, so null is passed.
                    this.ReadIviNetGenericParameter(reader, type.GenericArguments, type, null);
                    break;
                case @"CustomField":
                    // A Field inside a type goes to that type's own custom fields.
                    this.ReadCustomField(reader, type.CustomFields);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Reads a generic type parameter element within an &lt;IviNetTypeMemberContainer&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetTypeGenericParameter&gt; element.
        /// </param>
        /// <param name="genericParams">
        /// The collection to which the generic parameter is added.
        /// </param>
        /// <param name="declaringType">
        /// The <see cref="IviNetType"/> object that defines the generic parameter or
        /// <lang langref="null"/>.
        /// </param>
        /// <param name="declaringMethod">
        /// The <see cref="IviNetMethod"/> object that defines the generic parameter or
        /// <lang langref="null"/>.
        /// </param>
        protected virtual void ReadIviNetGenericParameter<T>(
            XmlReader reader,
            Collection<T> genericParams,
            IviNetType declaringType,
            IviNetMethod declaringMethod)
            where T : IviNetType
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (genericParams == null)
            {
                throw new ArgumentNullException("genericParams");
            }

            // The declaring type is always required, even for method generic parameters, because
            // the parameter takes its assembly from it.
            if (declaringType == null)
            {
                throw new ArgumentNullException("declaringType");
            }

            var param = new IviNetGenericParameter();

            param.Assembly = declaringType.Assembly;
            // The generic parameter's name is used as-is, with no backtick stripping.
            param.BaseName = reader.GetAttribute("Name");
            param.Id = new Guid(reader.GetAttribute("Id"));
            param.HelpSummary = reader.GetAttribute("HelpSummary");
            param.DeclaringType = declaringType;
            param.DeclaringMethod = declaringMethod;
            // Generic parameters belong to no namespace, so an empty one is set instead of leaving
            // null.
            param.Namespace = string.Empty;
            // The parameter is added through an "as" cast. If T is a type that
            // IviNetGenericParameter cannot convert to, a null entry is added to the collection.
            genericParams.Add(param as T);

            // Do not parse the element if it is empty.  There is no content in this element
            // <IviNetTypeGenericParameter ID="=..." Name="=..." HelpSummary="=..." />
            // So, do a simple read to the next element
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // Not an empty element - there is an end element
                reader.ReadStartElement("IviNetGenericParameter", this.Namespace);

                // Parse nothing - There could be things inside, but we aren't interested in them.
                // The end element will move us to the next element to be parsed.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads an &lt;IviNetMethod&gt; element within an
        /// &lt;IviNetTypeMemberContainer&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetMethod&gt; element.
        /// </param>
        /// <param name="type">
        /// The <see cref="IviNetTypeMemberContainer"/> object being deserialized.
        /// </param>
        protected virtual void ReadIviNetMethod(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var meth = new IviNetMethod();

            // The parent type is set before the attributes are read, so the method already knows
            // its owner while it is being filled.
            meth.ParentType = type;

            this.ReadIviNetMethodAttributes(reader, meth);
            this.ReadIviNetMethodElements(reader, meth);

            // The method is added only after its attributes and child elements have been read.
            type.Methods.Add(meth);
        }

        /// <summary>
        /// Reads all the attributes of an &lt;IviNetMethod&gt; element.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> for reading from XML. The current node must be an
        /// &lt;IviNetMethod&gt; element.
        /// </param>
        /// <param name="meth">
        /// The <see cref="IviNetMethod"/> object to initialize from the XML attributes.
        /// </param>
        protected virtual void ReadIviNetMethodAttributes(XmlReader reader, IviNetMethod meth)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }

            this.ReadIviNetMethodAndPropertyBaseAttributes(reader, meth);

            // The return type is a reference by name. The attribute is not checked for null here.
            meth.ReturnValueType = new IviNetTypeReference(reader.GetAttribute("ReturnValueType"));

            // Kind and Visibility must name members of their enumerations, otherwise Enum.Parse
            // throws.
            meth.Kind = (FunctionKind)Enum.Parse(typeof(FunctionKind), reader.GetAttribute("Kind"));
            meth.Visibility = (IviNetTypeMemberVisibility)Enum.Parse(typeof(IviNetTypeMemberVisibility), reader.GetAttribute("Visibility"));

            meth.ReturnValueHelpSummary = reader.GetAttribute("ReturnValueHelpSummary");

            string iviCFunctionName = reader.GetAttribute("IviCFunction");

            // An IVI-C function is created only when a name is given. It holds just that name and
            // is not looked up.
            if (!string.IsNullOrEmpty(iviCFunctionName))
            {
                meth.IviCFunction = new IviC.IviCFunction();
                meth.IviCFunction.Name = iviCFunctionName;
            }

            // Create an IVI-C description for return values
            string returnValueName = reader.GetAttribute("ReturnValueIviCParameter");

            // The IVI-C return-value parameter is created only when named, and it carries only its
            // name.
            if (!string.IsNullOrEmpty(returnValueName))
            {
                meth.ReturnValueIviCParameter = new IviC.IviCFunctionParameter();
                meth.ReturnValueIviCParameter.Name = returnValueName;
            }
        }

        #endregion
    }
}

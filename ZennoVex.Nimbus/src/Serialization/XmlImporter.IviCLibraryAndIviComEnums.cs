/*
 * Rebuilds an in-memory driver description from XML by walking an XmlReader forward only. It
 * covers IVI-C driver data, the IVI-C library with its nested tree of branches and functions, and
 * IVI-COM parameters, properties, enums, the error-and-warning-codes enum and referenced type
 * libraries. Most elements are read as a pair: an Attributes method reads values while the reader
 * still sits on the start tag, then an Elements method steps inside and passes each child to an
 * Element dispatcher until the matching end tag. Every method here is virtual, so a subclass can
 * change how one element is read without changing the walk. Child objects join their parent's
 * collection only after they are fully read.
 */
using System;
using System.Xml;
using System.Globalization;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Serialization
{
    public abstract partial class XmlImporter
    {
        #region Methods

        #region Driver

        /// <summary>
        /// Creates the IVI-C info through CreateIviCInfo and stores it on the driver before
        /// anything is read. The attribute and element readers below then fill the object the
        /// driver already holds, and a failure midway leaves the driver with a partly filled IviC.
        /// </summary>
        protected virtual void ReadIviCDriver(XmlReader reader, DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            driver.IviC = CreateIviCInfo(driver);
            // Attributes must be read first: once ReadIviCDriverElements calls ReadStartElement,
            // the reader has left the start tag and GetAttribute no longer sees them.
            ReadIviCDriverAttributes(reader, driver.IviC);

            ReadIviCDriverElements(reader, driver.IviC);
        }

        /// <summary>
        /// Adds nothing IVI-C specific; the shared driver attribute reader fills the IviCInfo.
        /// </summary>
        protected virtual void ReadIviCDriverAttributes(XmlReader reader, IviCInfo info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            ReadDriverAttributes(reader, info);
        }

        protected virtual void ReadIviCDriverElements(XmlReader reader, IviCInfo info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // A self-closing <IviCDriver/> has no end tag, so a single Read moves past it; going
            // on to ReadStartElement and ReadEndElement would fail looking for an end tag.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // ReadStartElement checks both the local name and Namespace, and throws XmlException
            // if the current element does not match.
            reader.ReadStartElement("IviCDriver", Namespace);
            // The loop ends on the IviCDriver end tag. Each pass relies on the dispatcher
            // consuming the current child; otherwise the same name is seen again and the loop
            // never ends.
            while (reader.Name != "IviCDriver")
            {
                ReadIviCDriverElement(reader, info);
            }
            reader.ReadEndElement();
        }

        protected virtual void ReadIviCDriverElement(XmlReader reader, IviCInfo info)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // IviCLibrary children are read into the library object that info already owns. Every
            // other name falls through to the common driver element reader.
            string elementName = reader.Name;
            if (elementName == "IviCLibrary")
            {
                ReadIviCLibrary(reader, info.Library);
            }
            else
            {
                ReadDriverElement(reader, info);
            }
        }

        #endregion  // Driver

        #region IviC Library

        /// <summary>
        /// Has no null checks of its own; both called methods throw ArgumentNullException for a
        /// null reader or library.
        /// </summary>
        protected virtual void ReadIviCLibrary(XmlReader reader, IviCLibrary library)
        {
            ReadIviCLibraryAttributes(reader, library);
            ReadIviCLibraryElements(reader, library);
        }

        protected virtual void ReadIviCLibraryAttributes(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            // Prefix is stored as read and is null when the attribute is absent.
            library.Prefix = reader.GetAttribute("Prefix");
            // Each base is parsed as an unsigned 32-bit number in the invariant culture. For
            // example, "1000" gives 1000u, a missing attribute throws ArgumentNullException, and
            // "-1" throws OverflowException.
            library.AttributeIdBase = UInt32.Parse(reader.GetAttribute("AttributeIdBase"), CultureInfo.InvariantCulture);
            library.ErrorCodeBase = UInt32.Parse(reader.GetAttribute("ErrorCodeBase"), CultureInfo.InvariantCulture);
            library.WarningCodeBase = UInt32.Parse(reader.GetAttribute("WarningCodeBase"), CultureInfo.InvariantCulture);
        }

        protected virtual void ReadIviCLibraryElements(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviCLibrary", Namespace);
            // Stops on the IviCLibrary end tag. ReadIviCLibraryElement skips unknown children, so
            // every pass advances the reader.
            while (reader.Name != "IviCLibrary")
            {
                ReadIviCLibraryElement(reader, library);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviCLibraryElement(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            string elementName = reader.Name;
            // Names not listed here are skipped. Only these four are read at library level.
            if (elementName == "IviCBranch")
            {
                ReadIviCBranch(reader, library);
            }
            else if (elementName == "IviCEnum")
            {
                ReadIviCEnum(reader, library);
            }
            else if (elementName == "IviCError")
            {
                ReadIviCError(reader, library);
            }
            else if (elementName == "IviCWarning")
            {
                ReadIviCWarning(reader, library);
            }
            else
            {
                // Skip consumes the whole unknown element together with its children, which keeps
                // the caller's loop moving.
                reader.Skip();
            }
        }

        /// <summary>
        /// A branch directly under the library is not created new. Its attributes and children are
        /// written into the existing library.RootNode, so a second top-level IviCBranch would write
        /// into that same node again.
        /// </summary>
        protected virtual void ReadIviCBranch(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            ReadIviCBranchAttributes(reader, library.RootNode);
            ReadIviCBranchElements(reader, library.RootNode);
        }

        /// <summary>
        /// Creates a nested branch and links it to the parent's library and to the parent before
        /// reading. Functions and sub-branches read inside it can then copy branch.Library. The
        /// branch is appended to parentNode.Branches only after its whole subtree is read.
        /// </summary>
        protected virtual void ReadIviCBranch(XmlReader reader, IviCBranchNode parentNode)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            IviCBranchNode branch = new IviCBranchNode();
            branch.Library = parentNode.Library;
            branch.ParentBranch = parentNode;

            ReadIviCBranchAttributes(reader, branch);
            ReadIviCBranchElements(reader, branch);

            parentNode.Branches.Add(branch);
        }

        protected virtual void ReadIviCBranchAttributes(XmlReader reader, IviCBranchNode branch)
        {
            ReadIviCNodeAttributes(reader, branch);
        }

        /// <summary>
        /// Shared by all IVI-C nodes. DisplayName and HelpSummary become null when absent. Id is
        /// required: new Guid throws ArgumentNullException on a missing value and FormatException
        /// on text that is not a GUID.
        /// </summary>
        protected virtual void ReadIviCNodeAttributes(XmlReader reader, IviCNode node)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            node.DisplayName = reader.GetAttribute("DisplayName");
            node.Id = new Guid(reader.GetAttribute("Id"));
            node.HelpSummary = reader.GetAttribute("HelpSummary");

            // IviSpecification is replaced only when the attribute has text. An absent or empty
            // attribute leaves whatever the node already held, and the new InstrumentClassInfo
            // carries only its name.
            string iviSpecName = reader.GetAttribute("IviSpecification");
            if (!string.IsNullOrEmpty(iviSpecName))
            {
                node.IviSpecification = new InstrumentClassInfo();
                node.IviSpecification.Name = iviSpecName;
            }
        }

        protected virtual void ReadIviCBranchElements(XmlReader reader, IviCBranchNode branch)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (branch == null)
            {
                throw new ArgumentNullException("branch");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Depth is used instead of the name test the other loops use, because a child
            // IviCBranch has the same name as this element; a name test would stop on a nested
            // start tag and ReadEndElement would then fail. For example, a branch at depth 2 reads
            // its children at depth 3 and stops only when its own end tag brings the reader back
            // to depth 2.
            int iviParentBranchDepth = reader.Depth;

            reader.ReadStartElement("IviCBranch", Namespace);
            while (reader.Depth != iviParentBranchDepth)
            {
                ReadIviCBranchElement(reader, branch);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviCBranchElement(XmlReader reader, IviCBranchNode branch)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (branch == null)
            {
                throw new ArgumentNullException("branch");
            }

            // Sub-branches recurse through ReadIviCBranch(reader, branch), so nesting in the XML
            // becomes nesting of IviCBranchNode objects. Unrecognised names are skipped whole.
            string elementName = reader.Name;
            if (elementName == "IviCBranch")
            {
                ReadIviCBranch(reader, branch);
            }
            else if (elementName == "IviCFunction")
            {
                ReadIviCFunction(reader, branch);
            }
            else if (elementName == "IviCAttribute")
            {
                ReadIviCAttribute(reader, branch);
            }
            else
            {
                reader.Skip();
            }
        }

        /// <summary>
        /// Follows the same pattern as nested branches. Library and ParentBranch are set before the
        /// function's own readers run, and the function joins parentNode.Functions only when
        /// reading finishes without throwing.
        /// </summary>
        protected virtual void ReadIviCFunction(XmlReader reader, IviCBranchNode parentNode)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            IviCFunction func = new IviCFunction();
            func.Library = parentNode.Library;
            func.ParentBranch = parentNode;

            ReadIviCFunctionAttributes(reader, func);
            ReadIviCFunctionElements(reader, func);

            parentNode.Functions.Add(func);
        }

        #endregion  // IviC Library

        #region IviCom Parameter

        /// <summary>
        /// Reads only the body of an IviComParameter; no attributes are read here. The loop stops
        /// on the IviComParameter end tag.
        /// </summary>
        protected virtual void ReadIviComParameterElements(XmlReader reader, IviComParameter param)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviComParameter", Namespace);
            while (reader.Name != "IviComParameter")
            {
                ReadIviComParameterElement(reader, param);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Skips every child of a parameter whole. Because the method is virtual, a subclass can
        /// override it to read those children instead.
        /// </summary>
        protected virtual void ReadIviComParameterElement(XmlReader reader, IviComParameter param)
        {
            reader.Skip();
        }

        #endregion  // IviCom Parameter

        #region IviCom Property

        /// <summary>
        /// Points the new property at its interface before reading, then adds it to intf.Properties
        /// once its attributes and children are read.
        /// </summary>
        protected virtual void ReadIviComProperty(XmlReader reader, IviComInterface intf)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            IviComProperty prop = new IviComProperty();
            prop.Interface = intf;

            ReadIviComPropertyAttributes(reader, prop);
            ReadIviComPropertyElements(reader, prop);

            intf.Properties.Add(prop);
        }

        protected virtual void ReadIviComPropertyAttributes(XmlReader reader, IviComProperty prop)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            // Attributes shared with methods are applied first, then the property-specific values
            // below.
            ReadIviComMethodAndPropertyBaseAttributes(reader, prop);

            // These attributes are required: a missing one hands null to Parse, which throws
            // ArgumentNullException. Boolean.Parse accepts "true" or "False" in any letter case
            // and throws FormatException on anything else.
            prop.IsArray = Boolean.Parse(reader.GetAttribute("IsArray"));            
            // Enum.Parse is case-sensitive here and also accepts a numeric string. For example,
            // Access="2" yields the value 2 whether or not PropertyAccess names it.
            prop.Access = (PropertyAccess)Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("Access"));
            prop.Kind = (AttributeKind)Enum.Parse(typeof(AttributeKind), reader.GetAttribute("Kind"));
            // The getter and setter IDL indices are signed 32-bit invariant-culture integers, so
            // "-1" parses to -1 while "1,000" throws FormatException.
            prop.GetterIdlIndex = Int32.Parse(reader.GetAttribute("GetterIdlIndex"), CultureInfo.InvariantCulture);
            prop.SetterIdlIndex = Int32.Parse(reader.GetAttribute("SetterIdlIndex"), CultureInfo.InvariantCulture);
            prop.UseStandardPreamble = Boolean.Parse(reader.GetAttribute("UseStandardPreamble"));
            prop.GetterInitRequired = Boolean.Parse(reader.GetAttribute("GetterInitRequired"));
            prop.SetterInitRequired = Boolean.Parse(reader.GetAttribute("SetterInitRequired"));

            // Each optional link below is created only when its attribute has text, as a new
            // object holding just the name. An absent or empty attribute leaves the existing field
            // as it was.
            string iviCAttributeName = reader.GetAttribute("IviCAttribute");
            if (!string.IsNullOrEmpty(iviCAttributeName))
            {
                prop.IviCAttribute = new IviCAttribute();
                prop.IviCAttribute.Name = iviCAttributeName;
            }

            string iviCGetterFunctionName = reader.GetAttribute("IviCGetterFunction");
            if (!string.IsNullOrEmpty(iviCGetterFunctionName))
            {
                prop.IviCGetterFunction = new IviCFunction();
                prop.IviCGetterFunction.Name = iviCGetterFunctionName;
            }

            string iviCSetterFunctionName = reader.GetAttribute("IviCSetterFunction");
            if (!string.IsNullOrEmpty(iviCSetterFunctionName))
            {
                prop.IviCSetterFunction = new IviCFunction();
                prop.IviCSetterFunction.Name = iviCSetterFunctionName;
            }

            string iviCGetterParameterName = reader.GetAttribute("IviCGetterParameterName");
            if (!string.IsNullOrEmpty(iviCGetterParameterName))
            {
                prop.IviCGetterParameter = new IviCFunctionParameter();
                prop.IviCGetterParameter.Name = iviCGetterParameterName;
            }

            string iviCSetterParameterName = reader.GetAttribute("IviCSetterParameterName");
            if (!string.IsNullOrEmpty(iviCSetterParameterName))
            {
                prop.IviCSetterParameter = new IviCFunctionParameter();
                prop.IviCSetterParameter.Name = iviCSetterParameterName;
            }

            // Type sets the property's Type to a new enum object that carries only that name.
            string enumName = reader.GetAttribute("Type");
            if (!string.IsNullOrEmpty(enumName))
            {
                prop.Type = new IviComEnum();
                prop.Type.Name = enumName;
            }
        }

        protected virtual void ReadIviComPropertyElements(XmlReader reader, IviComProperty prop)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviComProperty", Namespace);
            while (reader.Name != "IviComProperty")
            {
                ReadIviComPropertyElement(reader, prop);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Known children are read into sub-objects the property already owns: Cache, RangeCheck,
        /// Simulation, SupportedMap and InstrumentCommandMap. There is no Skip here, so any other
        /// name goes to the shared method-and-property reader, which must consume it for the loop
        /// in ReadIviComPropertyElements to advance.
        /// </summary>
        protected virtual void ReadIviComPropertyElement(XmlReader reader, IviComProperty prop)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            string elementName = reader.Name;
            if (elementName == "StateCache")
            {
                ReadStateCache(reader, prop.Cache);
            }
            else if (elementName == "RangeCheck")
            {
                ReadRangeCheck(reader, prop.RangeCheck);
            }
            else if (elementName == "SimulationInfo")
            {
                ReadSimulation(reader, prop.Simulation);
            }
            else if (elementName == "Supported")
            {
                ReadSupported(reader, prop.SupportedMap);
            }
            else if (elementName == "PropertyInstrumentCommandMapEntry")
            {
                ReadPropertyInstrumentCommand(reader, prop.InstrumentCommandMap);
            }
            else
            {
                ReadIviComMethodAndPropertyBaseElement(reader, prop);
            }
        }

        #endregion  // IviCom Property

        #region IviCom Enum

        /// <summary>
        /// Builds one enum from its attributes and children and appends it to typeLib.Enums. The
        /// error-and-warning-codes enum, by contrast, is stored in a single slot.
        /// </summary>
        protected virtual void ReadIviComEnum(XmlReader reader, IviComTypeLibrary typeLib)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (typeLib == null)
            {
                throw new ArgumentNullException("typeLib");
            }

            IviComEnum enm = new IviComEnum();
            ReadIviComEnumAttributes(reader, typeLib, enm);
            ReadIviComEnumElements(reader, enm);

            typeLib.Enums.Add(enm);
        }

        protected virtual void ReadIviComEnumAttributes(XmlReader reader, IviComTypeLibrary typeLib, IviComEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            // typeLib is passed on without a check here; ReadIviComEnum and
            // ReadIviComErrorAndWarningCodesEnum both check it before calling.
            ReadIviComUserDefinedTypeAttributes(reader, typeLib, enm);

            string iviCEnumName = reader.GetAttribute("IviCEnumName");
            if (!string.IsNullOrEmpty(iviCEnumName))
            {
                enm.IviCEnum = new IviCEnum();
                enm.IviCEnum.Name = iviCEnumName;
            }
        }

        protected virtual void ReadIviComEnumElements(XmlReader reader, IviComEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviComEnum", Namespace);
            while (reader.Name != "IviComEnum")
            {
                ReadIviComEnumElement(reader, enm);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// IviComEnumMember children become members of the enum. Every other name goes to the
        /// shared user-defined-type element reader.
        /// </summary>
        protected virtual void ReadIviComEnumElement(XmlReader reader, IviComEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            string elementName = reader.Name;
            if (elementName == "IviComEnumMember")
            {
                ReadIviComEnumMember(reader, enm);
            }
            else
            {
                ReadIviComUserDefinedTypeElement(reader, enm);
            }
        }

        /// <summary>
        /// The member points back to its enum before its attributes are read. It is appended to
        /// enm.Members afterwards, so Members keeps document order.
        /// </summary>
        protected virtual void ReadIviComEnumMember(XmlReader reader, IviComEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            IviComEnumMember member = new IviComEnumMember();
            member.ParentEnum = enm;

            ReadIviComEnumMemberAttributes(reader, member);
            ReadIviComEnumMemberElements(reader, member);

            enm.Members.Add(member);
        }

        protected virtual void ReadIviComEnumMemberAttributes(XmlReader reader, IviComEnumMember member)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            member.Name = reader.GetAttribute("Name");
            // Value is a signed 32-bit integer in the invariant culture. For example, "-5" gives
            // -5, while hex text such as "0x10" throws FormatException.
            member.Value = Int32.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
            // Id is required and must be valid GUID text, or the constructor throws.
            member.Id = new Guid(reader.GetAttribute("Id"));
            member.HelpSummary = reader.GetAttribute("HelpSummary");
            // ErrorMessage and HelpSummary are null when their attributes are absent.
            member.ErrorMessage = reader.GetAttribute("ErrorMessage");

            // The three optional links are created only when their attribute has text. Each one
            // holds only a name.
            string iviCEnumMemberName = reader.GetAttribute("IviCEnumMemberName");
            if (!string.IsNullOrEmpty(iviCEnumMemberName))
            {
                member.IviCEnumMember = new IviCEnumMember();
                member.IviCEnumMember.Name = iviCEnumMemberName;
            }

            string iviCErrorName = reader.GetAttribute("IviCErrorName");
            if (!string.IsNullOrEmpty(iviCErrorName))
            {
                member.IviCError = new IviCError();
                member.IviCError.Name = iviCErrorName;
            }

            string iviCWarningName = reader.GetAttribute("IviCWarningName");
            if (!string.IsNullOrEmpty(iviCWarningName))
            {
                member.IviCWarning = new IviCWarning();
                member.IviCWarning.Name = iviCWarningName;
            }
        }

        protected virtual void ReadIviComEnumMemberElements(XmlReader reader, IviComEnumMember member)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviComEnumMember", Namespace);
            while (reader.Name != "IviComEnumMember")
            {
                ReadIviComEnumMemberElement(reader, member);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Skips each child of an enum member whole. Overriding this method is how such children
        /// can be read.
        /// </summary>
        protected virtual void ReadIviComEnumMemberElement(XmlReader reader, IviComEnumMember member)
        {
            reader.Skip();
        }

        #endregion  // IviCom Enum

        #region IviCom ErrorAndWarningCodes

        /// <summary>
        /// The wrapper &lt;ErrorAndWarningCodesEnum&gt; holds an IviComEnum element, which the
        /// ordinary enum readers parse. The result replaces typeLib.ErrorAndWarningCodesEnum
        /// instead of joining typeLib.Enums.
        /// </summary>
        protected virtual void ReadIviComErrorAndWarningCodesEnum(XmlReader reader, IviComTypeLibrary typeLib)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (typeLib == null)
            {
                throw new ArgumentNullException("typeLib");
            }

            // An empty wrapper leaves ErrorAndWarningCodesEnum unchanged.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("ErrorAndWarningCodesEnum", Namespace);

            IviComEnum enm = new IviComEnum();
            // The wrapper's start tag is already consumed, so GetAttribute reads the inner
            // element's attributes. ReadIviComEnumElements then requires that inner element to be
            // IviComEnum, and throws XmlException otherwise.
            ReadIviComEnumAttributes(reader, typeLib, enm);
            ReadIviComEnumElements(reader, enm);
            typeLib.ErrorAndWarningCodesEnum = enm;

            // Closes the wrapper once the inner enum's end tag has been consumed.
            reader.ReadEndElement();
        }

        #endregion  // IviCom ErrorAndWarningCodes

        #region IviCom ReferencedTypeLibrary

        /// <summary>
        /// Builds an unresolved reference entry from attributes alone and adds it to
        /// typeLib.ReferencedTypeLibraries. Name may be absent, but LibraryUuid, both version
        /// numbers and IsImported are required and throw when missing.
        /// </summary>
        protected virtual void ReadIviComReferencedTypeLibrary(XmlReader reader, IviComTypeLibrary typeLib)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (typeLib == null)
            {
                throw new ArgumentNullException("typeLib");
            }

            var reflib = new IviComUnresolvedTypeLibrary();
            reflib.Name = reader.GetAttribute("Name");
            reflib.LibraryUuid = new Guid(reader.GetAttribute("LibraryUuid"));
            // Versions are plain signed integers; for example, VersionMajor="1" and
            // VersionMinor="0" give 1 and 0.
            reflib.VersionMajor = Int32.Parse(reader.GetAttribute("VersionMajor"), CultureInfo.InvariantCulture);
            reflib.VersionMinor = Int32.Parse(reader.GetAttribute("VersionMinor"), CultureInfo.InvariantCulture);
            reflib.IsImported = Boolean.Parse(reader.GetAttribute("IsImported"));
            typeLib.ReferencedTypeLibraries.Add(reflib);

            // A single Read moves past the element only when it is self-closing. For an element
            // with content, it lands on the first child instead.
            reader.Read();
        }

        #endregion  // IviCom ReferencedTypeLibrary

        #endregion  // Methods
    }
}

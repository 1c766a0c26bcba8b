/*
 * Reads the .NET-side parts of a driver description from XML: properties, events, interfaces,
 * delegates, structs, enums with their members, exceptions, and the COM driver block. Each kind
 * follows one pattern. A Read method builds the model object, an Attributes method fills it from
 * the current start element's attributes, and an Elements method consumes the element body,
 * passing each child to an Element method until the reader reaches the matching end tag.
 * Attributes must be read before elements, because entering the body moves the reader off the
 * start tag and its attributes. Top-level types are marked unresolved and registered in the
 * driver's type cache once fully read, while events and enum members are appended to their
 * parent's collection.
 */
#region Using Directives

using System;
using System.Xml;
using ZennoVex.Nimbus.IviNet;
using System.Globalization;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;

#endregion

namespace ZennoVex.Nimbus.Serialization
{
    public abstract partial class XmlImporter
    {
        #region Members

        #region Properties

        /// <summary>
        /// Fills a property from the attributes of the current IviNetProperty start element without
        /// moving the reader. Type, Access, Kind, both visibilities and Id are required. A missing
        /// one makes Enum.Parse or the Guid constructor throw ArgumentNullException, and an enum
        /// name that does not match exactly throws ArgumentException, since Enum.Parse is called
        /// here without ignoring case.
        /// </summary>
        protected virtual void ReadIviNetPropertyAttributes(XmlReader reader, IviNetProperty prop)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (prop == null)
                throw new ArgumentNullException("prop");

            #endregion

            // The shared method-and-property attributes are read first; the property-specific ones
            // follow from the same start element.
            ReadIviNetMethodAndPropertyBaseAttributes(reader, prop);
            prop.Type = new IviNetTypeReference(reader.GetAttribute("Type"));
            prop.Access = (PropertyAccess)Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("Access"));
            prop.Kind = (AttributeKind)Enum.Parse(typeof(AttributeKind), reader.GetAttribute("Kind"));
            prop.GetterVisibility = (IviNetTypeMemberVisibility)Enum.Parse(typeof(IviNetTypeMemberVisibility), reader.GetAttribute("GetterVisibility"));
            prop.SetterVisibility = (IviNetTypeMemberVisibility)Enum.Parse(typeof(IviNetTypeMemberVisibility), reader.GetAttribute("SetterVisibility"));
            prop.Id = new Guid(reader.GetAttribute("Id"));
            // HelpSummary is optional: GetAttribute returns null when the attribute is absent, and
            // that null is stored as is.
            prop.HelpSummary = reader.GetAttribute("HelpSummary");

            // An IviCAttribute object is created only for a non-empty name, and only its Name is
            // filled; an absent or empty attribute leaves prop.IviCAttribute as it was.
            var iviCName = reader.GetAttribute("IviCAttribute");
            if (!String.IsNullOrEmpty(iviCName))
            {
                prop.IviCAttribute = new IviCAttribute();
                prop.IviCAttribute.Name = iviCName;
            }

            // Same rule as above: an empty or missing AssociatedRepeatedCapability keeps the
            // current value, otherwise a new RepeatedCapability carrying just the name is
            // assigned.
            var associatedRepeatedCapabilityName = reader.GetAttribute("AssociatedRepeatedCapability");
            if (!String.IsNullOrEmpty(associatedRepeatedCapabilityName))
            {
                prop.AssociatedRepeatedCapability = new RepeatedCapability();
                prop.AssociatedRepeatedCapability.Name = associatedRepeatedCapabilityName;
            }
        }

        /// <summary>
        /// Consumes the body of an IviNetProperty element after its attributes have been read. A
        /// self-closing element has no end tag, so a single Read moves past it. Otherwise the start
        /// tag is consumed and each child is handed to ReadIviNetPropertyElement until the reader
        /// stands on the closing IviNetProperty tag.
        /// </summary>
        protected virtual void ReadIviNetPropertyElements(XmlReader reader, IviNetProperty prop)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (prop == null)
                throw new ArgumentNullException("prop");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetProperty", Namespace);
            // The loop ends only when the current node is named IviNetProperty, so every child
            // handler must advance the reader past the child it handles; a handler that left the
            // reader in place would keep this loop running.
            while (reader.Name != "IviNetProperty")
            {
                ReadIviNetPropertyElement(reader, prop);
            }

            // Consuming the closing tag leaves the reader on whatever follows the property, where
            // the caller's own loop continues.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Dispatches one child element by name. RangeCheck, SimulationInfo and
        /// PropertyInstrumentCommandMapEntry fill the property's existing RangeCheck, Simulation
        /// and InstrumentCommandMap objects in place. Every other name goes to the shared
        /// method-and-property element reader, which must consume it.
        /// </summary>
        protected virtual void ReadIviNetPropertyElement(XmlReader reader, IviNetProperty prop)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (prop == null)
                throw new ArgumentNullException("prop");

            #endregion

            switch (reader.Name)
            {
                case "RangeCheck":
                    ReadRangeCheck(reader, prop.RangeCheck);
                    break;

                case "SimulationInfo":
                    ReadSimulation(reader, prop.Simulation);
                    break;

                case "PropertyInstrumentCommandMapEntry":
                    // Each PropertyInstrumentCommandMapEntry adds one model's entry to the map.
                    ReadPropertyInstrumentCommand(reader, prop.InstrumentCommandMap);
                    break;

                default:
                    ReadIviNetMethodAndPropertyBaseElement(reader, prop);
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Builds one event for the given container. The parent link is set before the readers run,
        /// and the event is added to type.Events only after its XML has been read completely, so an
        /// exception while parsing leaves the collection unchanged.
        /// </summary>
        protected virtual void ReadIviNetEvent(XmlReader reader, IviNetTypeMemberContainer type)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (type == null)
                throw new ArgumentNullException("type");

            #endregion

            var evt = new IviNetEvent();
            evt.ParentType = type;
            ReadIviNetEventAttributes(reader, evt);
            ReadIviNetEventElements(reader, evt);
            type.Events.Add(evt);
        }

        /// <summary>
        /// Reads the shared type-member attributes, then the event's Delegate name and Visibility.
        /// Visibility is required, and a missing or unmatched value makes Enum.Parse throw.
        /// </summary>
        protected virtual void ReadIviNetEventAttributes(XmlReader reader, IviNetEvent evt)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (evt == null)
                throw new ArgumentNullException("evt");

            #endregion

            ReadIviNetTypeMemberAttributes(reader, evt);

            evt.Delegate = new IviNetDelegateReference(reader.GetAttribute("Delegate"));
            evt.Visibility = (IviNetTypeMemberVisibility)Enum.Parse(typeof(IviNetTypeMemberVisibility), reader.GetAttribute("Visibility"));
        }

        /// <summary>
        /// Same body-reading pattern as for properties, bounded by the IviNetEvent end tag; a
        /// self-closing IviNetEvent is passed over with one Read.
        /// </summary>
        protected virtual void ReadIviNetEventElements(XmlReader reader, IviNetEvent evt)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (evt == null)
                throw new ArgumentNullException("evt");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetEvent", Namespace);
            while (reader.Name != "IviNetEvent")
            {
                ReadIviNetEventElement(reader, evt);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// No event-specific element names are checked; every child of an event goes to the shared
        /// type-member element reader.
        /// </summary>
        protected virtual void ReadIviNetEventElement(XmlReader reader, IviNetEvent evt)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (evt == null)
                throw new ArgumentNullException("evt");

            #endregion

            ReadIviNetTypeMemberElement(reader, evt);
        }

        #endregion

        #region Interfaces

        /// <summary>
        /// Reads one IviNetInterface element into a new interface object. The object is marked
        /// unresolved and, once both attributes and body are read, is registered with the driver's
        /// type cache as a non-imported type instead of being added to asm. Here asm is only passed
        /// on to the attribute reader.
        /// </summary>
        protected virtual void ReadIviNetInterface(XmlReader reader, IviNetAssembly asm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            #endregion

            var intf = new IviNetInterface(new string[0]);
            intf.IsResolved = false;

            ReadIviNetInterfaceAttributes(reader, asm, intf);
            ReadIviNetInterfaceElements(reader, intf);

            Driver.IviNetTypeCache.AddNonImportedType(intf);
        }

        /// <summary>
        /// Reads the container attributes, then two optional ones. IsFreestanding is applied only
        /// when present and non-empty. Boolean.Parse accepts True or False in any letter case with
        /// surrounding whitespace, so "true" gives SetFreestanding(true), while text such as "1"
        /// throws FormatException.
        /// </summary>
        protected virtual void ReadIviNetInterfaceAttributes(XmlReader reader, IviNetAssembly asm, IviNetInterface intf)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (intf == null)
                throw new ArgumentNullException("intf");

            #endregion

            ReadIviNetTypeMemberContainerAttributes(reader, asm, intf);

            var associatedRepeatedCapabilityName = reader.GetAttribute("AssociatedRepeatedCapability");
            if (!String.IsNullOrEmpty(associatedRepeatedCapabilityName))
            {
                intf.AssociatedRepeatedCapability = new RepeatedCapability();
                intf.AssociatedRepeatedCapability.Name = associatedRepeatedCapabilityName;
            }

            var isFreestanding = reader.GetAttribute("IsFreestanding");
            if (!String.IsNullOrEmpty(isFreestanding))
            {
                intf.SetFreestanding(Boolean.Parse(isFreestanding));
            }
        }

        /// <summary>
        /// Consumes the IviNetInterface body, handing each child to the element reader until the
        /// closing IviNetInterface tag.
        /// </summary>
        private void ReadIviNetInterfaceElements(XmlReader reader, IviNetInterface intf)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (intf == null)
                throw new ArgumentNullException("intf");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetInterface", Namespace);
            while (reader.Name != "IviNetInterface")
            {
                ReadIviNetInterfaceElement(reader, intf);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviNetInterfaceElement(XmlReader reader, IviNetInterface intf)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (intf == null)
                throw new ArgumentNullException("intf");

            #endregion

            // No interface-specific child names are handled; every child goes to the shared
            // type-member container element reader.
            ReadIviNetTypeMemberContainerElement(reader, intf);
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Delegates are read like classes, because their attribute and element readers hand off to
        /// the class readers. As with interfaces, the delegate is marked unresolved and added to
        /// the type cache only after its whole element has been read.
        /// </summary>
        protected virtual void ReadIviNetDelegate(XmlReader reader, IviNetAssembly asm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            #endregion

            var del = new IviNetDelegate(new string[0]);
            del.IsResolved = false;

            ReadIviNetDelegateAttributes(reader, asm, del);
            ReadIviNetDelegateElements(reader, del);

            Driver.IviNetTypeCache.AddNonImportedType(del);
        }

        private void ReadIviNetDelegateAttributes(XmlReader reader, IviNetAssembly asm, IviNetDelegate del)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (del == null)
                throw new ArgumentNullException("del");

            #endregion

            ReadIviNetClassAttributes(reader, asm, del);
        }

        /// <summary>
        /// Body loop for IviNetDelegate, ending on its closing tag; a self-closing element is
        /// passed over with one Read.
        /// </summary>
        private void ReadIviNetDelegateElements(XmlReader reader, IviNetDelegate del)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (del == null)
                throw new ArgumentNullException("del");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetDelegate", Namespace);
            while (reader.Name != "IviNetDelegate")
            {
                ReadIviNetDelegateElement(reader, del);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Each delegate child goes to the class element reader, which must advance past it so the
        /// body loop moves on.
        /// </summary>
        protected virtual void ReadIviNetDelegateElement(XmlReader reader, IviNetDelegate del)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (del == null)
                throw new ArgumentNullException("del");

            #endregion

            ReadIviNetClassElement(reader, del);
        }

        #endregion

        #region Structs

        /// <summary>
        /// Structs use the same type-member container readers as interfaces, and they are
        /// registered unresolved in the type cache after the whole element is read.
        /// </summary>
        protected virtual void ReadIviNetStruct(XmlReader reader, IviNetAssembly asm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            #endregion

            var str = new IviNetStruct(new string[0]);
            str.IsResolved = false;

            ReadIviNetStructAttributes(reader, asm, str);
            ReadIviNetStructElements(reader, str);

            Driver.IviNetTypeCache.AddNonImportedType(str);
        }

        /// <summary>
        /// Unlike the interface attribute reader, this one checks asm for null before passing it
        /// on.
        /// </summary>
        private void ReadIviNetStructAttributes(XmlReader reader, IviNetAssembly asm, IviNetStruct str)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            if (str == null)
                throw new ArgumentNullException("str");

            #endregion

            ReadIviNetTypeMemberContainerAttributes(reader, asm, str);
        }

        /// <summary>
        /// Body loop for IviNetStruct, ending on its closing tag; a self-closing element takes a
        /// single Read.
        /// </summary>
        private void ReadIviNetStructElements(XmlReader reader, IviNetStruct str)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (str == null)
                throw new ArgumentNullException("str");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetStruct", Namespace);
            while (reader.Name != "IviNetStruct")
            {
                ReadIviNetStructElement(reader, str);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Every struct child is handled as a type-member container element.
        /// </summary>
        private void ReadIviNetStructElement(XmlReader reader, IviNetStruct str)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (str == null)
                throw new ArgumentNullException("str");

            #endregion

            ReadIviNetTypeMemberContainerElement(reader, str);
        }

        #endregion

        #region Enums

        /// <summary>
        /// Enums go through the general type readers rather than the container ones, plus
        /// enum-specific attributes and IviNetEnumMember children. The enum is registered
        /// unresolved in the type cache after the whole element is read.
        /// </summary>
        protected virtual void ReadIviNetEnum(XmlReader reader, IviNetAssembly asm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            #endregion

            var enm = new IviNetEnum();
            enm.IsResolved = false;

            ReadIviNetEnumAttributes(reader, asm, enm);
            ReadIviNetEnumElements(reader, enm);

            Driver.IviNetTypeCache.AddNonImportedType(enm);
        }

        private void ReadIviNetEnumAttributes(XmlReader reader, IviNetAssembly asm, IviNetEnum enm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (enm == null)
                throw new ArgumentNullException("enm");

            #endregion

            ReadIviNetTypeAttributes(reader, asm, enm);
            // UnderlyingType and IsBitField are both read without a presence check. IsBitField
            // goes through Boolean.Parse, so a missing attribute throws ArgumentNullException and
            // a value such as "yes" throws FormatException.
            enm.UnderlyingType = new IviNetTypeReference(reader.GetAttribute("UnderlyingType"));
            enm.IsBitField = Boolean.Parse(reader.GetAttribute("IsBitField"));

            // For enums, the IviCAttribute attribute produces an IviCEnum object; only its Name is
            // set, and only when the text is non-empty.
            var iviCName = reader.GetAttribute("IviCAttribute");
            if (!String.IsNullOrEmpty(iviCName))
            {
                enm.IviCEnum = new IviCEnum();
                enm.IviCEnum.Name = iviCName;
            }
        }

        private void ReadIviNetEnumElements(XmlReader reader, IviNetEnum enm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (enm == null)
                throw new ArgumentNullException("enm");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Loops over children until the closing IviNetEnum tag. Each handler below must
            // consume its element.
            reader.ReadStartElement("IviNetEnum", Namespace);
            while (reader.Name != "IviNetEnum")
            {
                ReadIviNetEnumElement(reader, enm);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// IviNetEnumMember children become members of the enum. Any other child falls through to
        /// the general type element reader, which must consume it so the body loop advances.
        /// </summary>
        protected virtual void ReadIviNetEnumElement(XmlReader reader, IviNetEnum enm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (enm == null)
                throw new ArgumentNullException("enm");

            #endregion

            var elementName = reader.Name;

            switch (elementName)
            {
                case "IviNetEnumMember":
                    ReadIviNetEnumMember(reader, enm);
                    break;

                default:
                    ReadIviNetTypeElement(reader, enm);
                    break;
            }
        }

        /// <summary>
        /// Builds a member linked to its enum, reads it fully, then appends it to enm.Members.
        /// Members therefore keep the order they have in the XML, and a parsing failure adds
        /// nothing.
        /// </summary>
        protected virtual void ReadIviNetEnumMember(XmlReader reader, IviNetEnum enm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (enm == null)
                throw new ArgumentNullException("enm");

            #endregion

            var member = new IviNetEnumMember();
            member.ParentEnum = enm;
            ReadIviNetEnumMemberAttributes(reader, member);
            ReadIviNetEnumMemberElements(reader, member);
            enm.Members.Add(member);
        }

        protected virtual void ReadIviNetEnumMemberAttributes(XmlReader reader, IviNetEnumMember member)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (member == null)
                throw new ArgumentNullException("member");

            #endregion

            member.Name = reader.GetAttribute("Name");
            // Value is parsed with the invariant culture and the integer number style. " -3 "
            // gives -3 and "16" gives 16, while hexadecimal text or thousands separators throw
            // FormatException, and a value outside the Int64 range throws OverflowException.
            member.Value = Int64.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
            // Id is required; a missing or malformed value throws from the Guid constructor.
            member.Id = new Guid(reader.GetAttribute("Id"));
            member.HelpSummary = reader.GetAttribute("HelpSummary");

            // As with enums, a non-empty IviCAttribute becomes a new IviCEnumMember holding only
            // that name.
            var iviCName = reader.GetAttribute("IviCAttribute");
            if (!String.IsNullOrEmpty(iviCName))
            {
                member.IviCEnumMember = new IviCEnumMember();
                member.IviCEnumMember.Name = iviCName;
            }
        }

        /// <summary>
        /// Body loop for IviNetEnumMember, ending on its closing tag; a self-closing member is
        /// passed over with one Read.
        /// </summary>
        protected virtual void ReadIviNetEnumMemberElements(XmlReader reader, IviNetEnumMember member)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (member == null)
                throw new ArgumentNullException("member");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetEnumMember", Namespace);
            while (reader.Name != "IviNetEnumMember")
            {
                ReadIviNetEnumMemberElement(reader, member);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviNetEnumMemberElement(XmlReader reader, IviNetEnumMember member)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (member == null)
                throw new ArgumentNullException("member");

            #endregion

            // Only EnumMemberInstrumentCommandMapEntry children are recognised for enum members.
            switch (reader.Name)
            {
                case "EnumMemberInstrumentCommandMapEntry":
                    ReadEnumMemberInstrumentCommand(reader, member.InstrumentCommandMap);
                    break;

                default:
                    // Skip moves past the unrecognised element together with all its descendants.
                    // This keeps the body loop moving without reading any of that content.
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Reads one command map entry for an enum member and adds it to map under the Model
        /// attribute. Name, Command and AdditionalResponseList are copied as raw strings, each null
        /// when absent.
        /// </summary>
        protected virtual void ReadEnumMemberInstrumentCommand(XmlReader reader, ModelSpecificCollection<EnumMemberInstrumentCommandInfo> map)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (map == null)
                throw new ArgumentNullException("map");

            #endregion

            // All attributes are captured before the element is consumed, because after Read or
            // ReadStartElement the reader is no longer on this start tag.
            var modelName = reader.GetAttribute("Model");
            var info = new EnumMemberInstrumentCommandInfo();
            info.Name = reader.GetAttribute("Name");
            info.Command = reader.GetAttribute("Command");
            info.AdditionalResponseList = reader.GetAttribute("AdditionalResponseList");

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // A non-empty entry may hold only whitespace or comments. ReadEndElement requires
                // the closing tag next and throws XmlException if a child element comes first.
                reader.ReadStartElement("EnumMemberInstrumentCommandMapEntry", Namespace);
                reader.ReadEndElement();
            }

            // The entry is keyed by model name, which the schema makes empty if the attribute is
            // absent. This is one entry per model in the map.
            map.Add(modelName, info);
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Exceptions follow the delegate pattern: the class attribute and element readers fill the
        /// object, it is marked unresolved, and it is registered in the type cache after the
        /// element has been fully read.
        /// </summary>
        protected virtual void ReadIviNetException(XmlReader reader, IviNetAssembly asm)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (asm == null)
                throw new ArgumentNullException("asm");

            #endregion

            var exc = new IviNetException();
            exc.IsResolved = false;

            ReadIviNetExceptionAttributes(reader, asm, exc);
            ReadIviNetExceptionElements(reader, exc);

            Driver.IviNetTypeCache.AddNonImportedType(exc);
        }

        private void ReadIviNetExceptionAttributes(XmlReader reader, IviNetAssembly asm, IviNetException exc)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (exc == null)
                throw new ArgumentNullException("exc");

            #endregion

            ReadIviNetClassAttributes(reader, asm, exc);
        }

        /// <summary>
        /// Body loop for IviNetException, ending on its closing tag; a self-closing element takes a
        /// single Read.
        /// </summary>
        private void ReadIviNetExceptionElements(XmlReader reader, IviNetException exc)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (exc == null)
                throw new ArgumentNullException("exc");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviNetException", Namespace);
            while (reader.Name != "IviNetException")
            {
                ReadIviNetExceptionElement(reader, exc);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Every exception child is handled by the class element reader.
        /// </summary>
        private void ReadIviNetExceptionElement(XmlReader reader, IviNetException exc)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (exc == null)
                throw new ArgumentNullException("exc");

            #endregion

            ReadIviNetClassElement(reader, exc);
        }

        #endregion

        #region IviCom

        /// <summary>
        /// Creates the COM driver info through the overridable CreateIviComInfo, assigns it to
        /// driver.IviCom, then fills it from the IviComDriver element's attributes and body. The
        /// assignment comes first, so if reading throws, driver.IviCom already holds the partly
        /// filled object. The reader is not checked here; a null reader is reported by
        /// ReadIviComDriverAttributes.
        /// </summary>
        protected virtual void ReadIviComDriver(XmlReader reader, DriverBase driver)
        {
            #region Argument Validation

            if (driver == null)
                throw new ArgumentNullException("driver");

            #endregion

            driver.IviCom = CreateIviComInfo(driver);
            ReadIviComDriverAttributes(reader, driver.IviCom);
            ReadIviComDriverElements(reader, driver.IviCom);
        }

        /// <summary>
        /// Shared driver attributes come first. MatlabWrapperEnabled is required and parsed with
        /// Boolean.Parse, so "false" and "False" both give false, and a missing attribute throws
        /// ArgumentNullException. MatlabPrimaryInstrumentClass is optional and, when non-empty,
        /// becomes an InstrumentClassInfo carrying only that name.
        /// </summary>
        protected virtual void ReadIviComDriverAttributes(XmlReader reader, IviComInfo info)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (info == null)
                throw new ArgumentNullException("info");

            #endregion

            ReadDriverAttributes(reader, info);
            info.MatlabWrapperEnabled = Boolean.Parse(reader.GetAttribute("MatlabWrapperEnabled"));

            var matlabPrimaryInstrumentClassName = reader.GetAttribute("MatlabPrimaryInstrumentClass");
            if (!String.IsNullOrEmpty(matlabPrimaryInstrumentClassName))
            {
                info.MatlabPrimaryInstrumentClass = new InstrumentClassInfo();
                info.MatlabPrimaryInstrumentClass.Name = matlabPrimaryInstrumentClassName;
            }
        }

        /// <summary>
        /// Body loop for IviComDriver. Children go to ReadIviComDriverElement until the closing
        /// IviComDriver tag, which ReadEndElement consumes; a self-closing element is passed over
        /// with one Read.
        /// </summary>
        protected virtual void ReadIviComDriverElements(XmlReader reader, IviComInfo info)
        {
            #region Argument Validation

            if (reader == null)
                throw new ArgumentNullException("reader");

            if (info == null)
                throw new ArgumentNullException("info");

            #endregion

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement("IviComDriver", Namespace);
            while (reader.Name != "IviComDriver")
            {
                ReadIviComDriverElement(reader, info);
            }

            reader.ReadEndElement();
        }

        #endregion

        #endregion
    }
}

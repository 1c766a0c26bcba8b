/*
 * Reads the .NET-member part of an XML API description into the object model: methods, parameters,
 * properties and their per-model data, such as range checks, simulation values, state caching,
 * support flags and instrument commands. Each reader method expects the XmlReader to be on its
 * element's start tag. It reads that element's attributes first, then consumes the whole element
 * so the caller's loop resumes on the next sibling or on the parent's end tag. Child dispatch is
 * layered: method children fall through to the shared method-and-property handler, then to the
 * type-member handler, which skips unknown names. Per-model entries go into
 * ModelSpecificCollection maps keyed by the Model attribute. References to other items (capability
 * groups, repeated capabilities, interface members, C parameters, invalidators) are stored as new
 * objects that carry only a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Globalization;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviNet;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>Defines the interface for importing API information.</summary>
    public abstract partial class XmlImporter
    {
        /// <summary>
        /// Reads the attributes shared by methods and properties, starting with the generic
        /// type-member ones. The reader must still be on the element's start tag, because
        /// GetAttribute reads only the current node.
        /// </summary>
        protected virtual void ReadIviNetMethodAndPropertyBaseAttributes(
             XmlReader reader, IviNetMethodAndPropertyBase methOrProp
         )
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == methOrProp)
            {
                throw new ArgumentNullException("methOrProp");
            }

            this.ReadIviNetTypeMemberAttributes(reader, methOrProp);
            // IsStatic and AllowNull are required. Boolean.Parse throws when the attribute is
            // absent (null) or is anything other than "True" or "False" in any casing.
            methOrProp.IsStatic = Boolean.Parse(reader.GetAttribute("IsStatic"));
            methOrProp.AllowNull = Boolean.Parse(reader.GetAttribute("AllowNull"));

            // An absent or empty attribute leaves AssociatedRepeatedCapability as it was.
            // Otherwise a new RepeatedCapability holding only the name is stored.
            String repCapName = reader.GetAttribute("AssociatedRepeatedCapability");
            if (!String.IsNullOrEmpty(repCapName))
            {
                methOrProp.AssociatedRepeatedCapability = new RepeatedCapability();
                methOrProp.AssociatedRepeatedCapability.Name = repCapName;
            }

            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not an ImplementationStyle member. An absent or empty attribute keeps the existing
            // value.
            String implStyle = reader.GetAttribute("ImplementationStyle");
            if (!String.IsNullOrEmpty(implStyle))
            {
                methOrProp.ImplementationStyle = (ImplementationStyle)Enum.Parse(typeof(ImplementationStyle), implStyle);
            }
        }

        /// <summary>
        /// Fills Name, Id, HelpSummary and CapabilityGroup from the current element. Name and
        /// HelpSummary simply become null when absent.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberAttributes(XmlReader reader, IviNetTypeMember member)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == member)
            {
                throw new ArgumentNullException("member");
            }

            member.Name = reader.GetAttribute("Name");
            // Id is required. An absent attribute makes new Guid(null) throw, and a malformed
            // value throws FormatException.
            member.Id = new Guid(reader.GetAttribute("Id"));
            member.HelpSummary = reader.GetAttribute("HelpSummary");

            // As with the repeated capability, the group is a new object carrying only its name,
            // and an absent or empty attribute leaves the existing group untouched.
            String capGroupName = reader.GetAttribute("CapabilityGroup");
            if (!String.IsNullOrEmpty(capGroupName))
            {
                member.CapabilityGroup = new CapabilityGroup();
                member.CapabilityGroup.Name = capGroupName;
            }
        }

        /// <summary>
        /// Dispatches one child element by name. An element with any other name is skipped.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberElement(XmlReader reader, IviNetTypeMember member)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == member)
            {
                throw new ArgumentNullException("member");
            }

            // Every branch consumes its whole child, either by reading it or through Skip, so the
            // caller's loop always advances.
            String name = reader.Name;
            if ("IviNetImplementedInterfaceMember" == name)
            {
                ReadImplementedInterfaceMember(reader, member.ImplementedInterfaceMembers);
            }
            else if ("Supported" == name)
            {
                ReadSupported(reader, member.SupportedMap);
            }
            else if ("CustomField" == name)
            {
                ReadCustomField(reader, member.CustomFields);
            }
            else
            {
                reader.Skip();
            }
        }

        /// <summary>
        /// Records one interface member that this member implements. It is stored as a new
        /// IviNetMethod holding only the ImplementedInterfaceMember attribute, whatever kind of
        /// member the owner is.
        /// </summary>
        protected virtual void ReadImplementedInterfaceMember(XmlReader reader, ICollection<IviNetTypeMember> members)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == members)
            {
                throw new ArgumentNullException("members");
            }

            // The attribute is read before the reader moves, since it is gone once the start tag
            // is consumed.
            String intfMemName = reader.GetAttribute("ImplementedInterfaceMember");
            IviNetMethod intfMem = new IviNetMethod();
            intfMem.Name = intfMemName;
            members.Add(intfMem);

            // The empty form is consumed by one Read. The long form must contain no child elements
            // or text, because ReadEndElement directly after ReadStartElement throws XmlException
            // when anything but ignorable content sits between the tags.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // ReadStartElement also checks the local name and Namespace, and throws
                // XmlException on a mismatch.
                reader.ReadStartElement("IviNetImplementedInterfaceMember", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Consumes the children of an IviNetMethod element whose attributes have already been
        /// read. Each child goes to ReadIviNetMethodElement, which must leave the reader on the
        /// next sibling or on the closing tag.
        /// </summary>
        protected virtual void ReadIviNetMethodElements(XmlReader reader, IviNetMethod meth)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == meth)
            {
                throw new ArgumentNullException("meth");
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviNetMethod", Namespace);
                // The loop ends when the reader reaches the closing IviNetMethod tag, because
                // reader.Name on an end tag is the element's name.
                while ("IviNetMethod" != reader.Name)
                {
                    ReadIviNetMethodElement(reader, meth);
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>Reads a Method element.</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="meth">The method to which the element adds data.</param>
        protected virtual void ReadIviNetMethodElement(XmlReader reader, IviNetMethod meth)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == meth)
            {
                throw new ArgumentNullException("meth");
            }

            // Method-only children are handled here. Any other name falls through to
            // ReadIviNetMethodAndPropertyBaseElement and from there to
            // ReadIviNetTypeMemberElement, which skips names it does not know.
            String name = reader.Name;
            if ("IviNetGenericParameter" == name)
            {
                // The generic parameter is read with the method's ParentType and the method itself
                // as its context, and it is added to GenericArguments.
                ReadIviNetGenericParameter<IviNetGenericParameter>(reader, meth.GenericArguments, meth.ParentType, meth);
            }
            else if ("MethodInstrumentCommandMapEntry" == name)
            {
                // Each MethodInstrumentCommandMapEntry child adds one model's command entry to
                // InstrumentCommandMap.
                ReadMethodInstrumentCommand(reader, meth.InstrumentCommandMap);
            }
            else
            {
                this.ReadIviNetMethodAndPropertyBaseElement(reader, meth);
            }
        }

        /// <summary>Reads a Parameter element.</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="methOrProp">The method or property to which the element adds data.</param>
        protected virtual void ReadIviNetParameter(XmlReader reader, IviNetMethodAndPropertyBase methOrProp)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == methOrProp)
            {
                throw new ArgumentNullException("methOrProp");
            }

            // The parent link is set before attributes and children are read, so overrides can
            // reach the owner. The parameter joins Parameters only after both steps succeed, so an
            // exception while reading leaves no partial parameter in the list.
            IviNetParameter param = new IviNetParameter();
            param.ParentMethodOrProperty = methOrProp;
            this.ReadIviNetParameterAttributes(reader, param);
            this.ReadIviNetParameterElements(reader, param);

            methOrProp.Parameters.Add(param);
        }

        /// <summary>Reads the attributes common to all parameter elements.</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="param">The parameter to which the element adds data.</param>
        protected virtual void ReadIviNetParameterAttributes(XmlReader reader, IviNetParameter param)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == param)
            {
                throw new ArgumentNullException("param");
            }

            // Name, Type and HelpSummary are taken as given. IsOut, IsVarArgs, Kind, AllowNull and
            // Id are required, and each parse throws when its attribute is absent or malformed.
            param.Name = reader.GetAttribute("Name");
            param.Type = new IviNetTypeReference(reader.GetAttribute("Type"));
            param.IsOut = Boolean.Parse(reader.GetAttribute("IsOut"));
            param.IsVarArgs = Boolean.Parse(reader.GetAttribute("IsVarArgs"));
            // Kind must be the exact, case-sensitive name of a ParameterKind member.
            param.Kind = (ParameterKind)Enum.Parse(typeof(ParameterKind), reader.GetAttribute("Kind"));
            param.AllowNull = Boolean.Parse(reader.GetAttribute("AllowNull"));
            param.Id = new Guid(reader.GetAttribute("Id"));
            param.HelpSummary = reader.GetAttribute("HelpSummary");
            // The IviC link is a new IviCFunctionParameter carrying only the name. An absent or
            // empty attribute leaves IviCParameter unchanged.
            String iviCParamName = reader.GetAttribute("IviCParameter");
            if (!String.IsNullOrEmpty(iviCParamName))
            {
                param.IviCParameter = new IviCFunctionParameter();
                param.IviCParameter.Name = iviCParamName;
            }
        }

        /// <summary>Reads the elements common to all parameter elements.</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="param">The parameter to which the element adds data.</param>
        protected virtual void ReadIviNetParameterElements(XmlReader reader, IviNetParameter param)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == param)
            {
                throw new ArgumentNullException("param");
            }

            // Child reading goes through ReadIviNetParameterElement, which skips each child here.
            // A derived reader that adds subelements must consume each one fully, or this loop
            // never reaches the end tag.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("IviNetParameter", Namespace);
                while ("IviNetParameter" != reader.Name)
                {
                    ReadIviNetParameterElement(reader, param);
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>Reads a Parameter subelement (such as Control).</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="param">The parameter to which the element adds data.</param>
        protected virtual void ReadIviNetParameterElement(XmlReader reader, IviNetParameter param)
        {
            // skipped in base class: derived services are free to choose their parameter subelements
            reader.Skip();
        }

        /// <summary>Reads an element common to all methods and properties.</summary>
        /// <param name="reader">The reader from which to read.</param>
        /// <param name="methOrProp">The method or property to which the element adds data.</param>
        protected virtual void ReadIviNetMethodAndPropertyBaseElement(XmlReader reader, IviNetMethodAndPropertyBase methOrProp)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == methOrProp)
            {
                throw new ArgumentNullException("methOrProp");
            }

            // Parameters and the state cache are handled at this level. All other names are passed
            // down to ReadIviNetTypeMemberElement.
            String name = reader.Name;
            if ("IviNetParameter" == name)
            {
                // Each IviNetParameter child appends one parameter, so parameter order follows
                // document order.
                ReadIviNetParameter(reader, methOrProp);
            }
            else if ("StateCache" == name)
            {
                // StateCache fills the member's existing Cache object in place rather than
                // replacing it.
                ReadStateCache(reader, methOrProp.Cache);
            }
            else
            {
                ReadIviNetTypeMemberElement(reader, methOrProp);
            }
        }

        /// <summary>
        /// Reads a RangeCheck element into an existing RangeCheckInfo. Style and CoercionStyle must
        /// be exact enum member names. The two custom function names are stored as raw strings and
        /// may be null. Each RangeCheckData child then adds one model's limits, and any other child
        /// is skipped.
        /// </summary>
        protected virtual void ReadRangeCheck(XmlReader reader, RangeCheckInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // All attributes are read before the reader leaves the start tag.
            info.Style = (RangeCheckStyleEx)Enum.Parse(typeof(RangeCheckStyleEx), reader.GetAttribute("Style"));
            info.CoercionStyle = (CoercionStyleEx)Enum.Parse(typeof(CoercionStyleEx), reader.GetAttribute("CoercionStyle"));
            info.CustomRangeCheckFunction = reader.GetAttribute("CustomRangeCheckFunction");
            info.CustomCoercionFunction = reader.GetAttribute("CustomCoercionFunction");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("RangeCheck", Namespace);
                // The loop ends on the closing RangeCheck tag. Each pass consumes exactly one
                // child, through ReadRangeCheckData or Skip.
                while ("RangeCheck" != reader.Name)
                {
                    String name = reader.Name;
                    if ("RangeCheckData" == name)
                    {
                        ReadRangeCheckData(reader, info.DataMap);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Builds one model's limits in a new RangeCheckData. It is added under the Model attribute
        /// only after the element has been consumed, so an element that fails to parse adds
        /// nothing.
        /// </summary>
        protected virtual void ReadRangeCheckData(XmlReader reader, ModelSpecificCollection<RangeCheckData> map)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == map)
            {
                throw new ArgumentNullException("map");
            }

            RangeCheckData data = new RangeCheckData();

            String model = reader.GetAttribute("Model");
            // InvariantCulture makes "1.5" parse as 1.5 under any machine locale. Min and Max are
            // required, since double.Parse throws on null, and so are both inclusive flags.
            data.Min = double.Parse(reader.GetAttribute("Min"), CultureInfo.InvariantCulture);
            data.Max = double.Parse(reader.GetAttribute("Max"), CultureInfo.InvariantCulture);
            data.MinInclusive = Boolean.Parse(reader.GetAttribute("MinInclusive"));
            data.MaxInclusive = Boolean.Parse(reader.GetAttribute("MaxInclusive"));
            // The list is split on commas, then trimmed, and empty pieces are dropped. For
            // example, " 1, 2,,3 " yields "1", "2" and "3". An absent or empty attribute adds
            // nothing.
            String allowedValues = reader.GetAttribute("AllowedValues");
            if (!String.IsNullOrEmpty(allowedValues))
            {
                foreach (String val in allowedValues.Split(new char[] { ',' }))
                {
                    String trimmedVal = val.Trim();
                    if (trimmedVal.Length > 0)
                    {
                        data.AllowedValues.Add(trimmedVal);
                    }
                }
            }

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("RangeCheckData", Namespace);
                reader.ReadEndElement();
            }

            // The model key may be null when the Model attribute is absent; it is passed to the
            // map unchanged.
            map.Add(model, data);
        }

        /// <summary>
        /// Reads a SimulationInfo element: Style is a required SimulationStyle name, and each
        /// SimulationDataEntry child adds one model's value to DataMap. Other children are skipped.
        /// </summary>
        protected virtual void ReadSimulation(XmlReader reader, SimulationInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.Style = (SimulationStyle)Enum.Parse(typeof(SimulationStyle), reader.GetAttribute("Style"));

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("SimulationInfo", Namespace);
                // The loop ends on the closing SimulationInfo tag. Note that this name differs
                // from the method name.
                while ("SimulationInfo" != reader.Name)
                {
                    String name = reader.Name;
                    if ("SimulationDataEntry" == name)
                    {
                        ReadSimulationData(reader, info.DataMap);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Stores the Value attribute as a raw string with no parsing, so it may be null. The entry
        /// is keyed by Model and added after the element is consumed.
        /// </summary>
        protected virtual void ReadSimulationData(XmlReader reader, ModelSpecificCollection<SimulationData> map)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == map)
            {
                throw new ArgumentNullException("map");
            }

            SimulationData data = new SimulationData();

            String model = reader.GetAttribute("Model");
            data.Value = reader.GetAttribute("Value");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("SimulationDataEntry", Namespace);
                reader.ReadEndElement();
            }

            map.Add(model, data);
        }

        /// <summary>
        /// Enabled is required. Invalidatee and invalidator children are appended in document
        /// order, and any other child is skipped.
        /// </summary>
        protected virtual void ReadStateCache(XmlReader reader, StateCacheInfo info)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            info.Enabled = Boolean.Parse(reader.GetAttribute("Enabled"));

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("StateCache", Namespace);
                while ("StateCache" != reader.Name)
                {
                    String name = reader.Name;
                    if ("StateCacheInvalidateeEntry" == name)
                    {
                        ReadStateCacheInvalidatee(reader, info);
                    }
                    else if ("StateCacheInvalidatorEntry" == name)
                    {
                        ReadStateCacheInvalidator(reader, info);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Appends the Invalidatee attribute as a plain string. An absent attribute appends null.
        /// </summary>
        protected virtual void ReadStateCacheInvalidatee(XmlReader reader, StateCacheInfo cache)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == cache)
            {
                throw new ArgumentNullException("cache");
            }

            String invalidatee = reader.GetAttribute("Invalidatee");
            cache.Invalidatees.Add(invalidatee);

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("StateCacheInvalidateeEntry", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// The name comes from the InvalidatorName attribute. It is held in a new IviComMethod that
        /// carries only that name and is appended to Invalidators.
        /// </summary>
        protected virtual void ReadStateCacheInvalidator(XmlReader reader, StateCacheInfo cache)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == cache)
            {
                throw new ArgumentNullException("cache");
            }

            String invalidator = reader.GetAttribute("InvalidatorName");

            IviComMethod dummyInvalidator = new IviComMethod();
            dummyInvalidator.Name = invalidator;
            cache.Invalidators.Add(dummyInvalidator);

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("StateCacheInvalidatorEntry", Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Unlike the other per-model readers, this one merges rather than always adding. Both
        /// attributes are read before the element is consumed, and Supported must be "True" or
        /// "False".
        /// </summary>
        protected virtual void ReadSupported(XmlReader reader, ModelSpecificCollection<SupportedInfo> map)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == map)
            {
                throw new ArgumentNullException("map");
            }

            String model = reader.GetAttribute("Model");
            bool value = Boolean.Parse(reader.GetAttribute("Supported"));

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("Supported", Namespace);
                reader.ReadEndElement();
            }

            // When the map already has an entry for the model, that SupportedInfo object keeps its
            // identity and only its flag changes. For example, entries True and then False for one
            // model leave a single entry whose Supported is false.
            SupportedInfo locInfo = map[model];
            if (null != locInfo)
            {
                locInfo.Supported = value;
            }
            else
            {
                locInfo = new SupportedInfo();
                locInfo.Supported = value;
                map.Add(model, locInfo);
            }
        }

        /// <summary>
        /// Reads one model's Command and Response strings, plus any nested enum-member commands,
        /// into a new MethodInstrumentCommandInfo. It is added to the map after the whole element
        /// is consumed.
        /// </summary>
        protected virtual void ReadMethodInstrumentCommand(XmlReader reader, ModelSpecificCollection<MethodInstrumentCommandInfo> map)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == map)
            {
                throw new ArgumentNullException("map");
            }

            MethodInstrumentCommandInfo info = new MethodInstrumentCommandInfo();

            String model = reader.GetAttribute("Model");
            info.Command = reader.GetAttribute("Command");
            info.Response = reader.GetAttribute("Response");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("MethodInstrumentCommandMapEntry", Namespace);
                while ("MethodInstrumentCommandMapEntry" != reader.Name)
                {
                    String name = reader.Name;
                    if ("EnumMemberInstrumentCommandMapEntry" == name)
                    {
                        // The static type of info selects the MethodInstrumentCommandInfo
                        // overload, so the entry lands in the method's EnumMemberCommands.
                        ReadEnumMemberInstrumentCommand(reader, info);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }

            map.Add(model, info);
        }

        /// <summary>
        /// Builds one enum-member command from Name, Command and AdditionalResponseList, each
        /// stored as a raw string or null. It is appended to the method's list after the element,
        /// which must have no children, is consumed.
        /// </summary>
        protected virtual void ReadEnumMemberInstrumentCommand(XmlReader reader, MethodInstrumentCommandInfo methCommandInfo)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == methCommandInfo)
            {
                throw new ArgumentNullException("methCommandInfo");
            }

            EnumMemberInstrumentCommandInfo emItem = new EnumMemberInstrumentCommandInfo();
            emItem.Name = reader.GetAttribute("Name");
            emItem.Command = reader.GetAttribute("Command");
            emItem.AdditionalResponseList = reader.GetAttribute("AdditionalResponseList");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("EnumMemberInstrumentCommandMapEntry", Namespace);
                reader.ReadEndElement();
            }

            methCommandInfo.EnumMemberCommands.Add(emItem);
        }

        /// <summary>
        /// Same reading as the method overload, but the entry is appended to the property's
        /// EnumMemberCommands. ReadPropertyInstrumentCommand selects this overload through the type
        /// of its info.
        /// </summary>
        protected virtual void ReadEnumMemberInstrumentCommand(XmlReader reader, PropertyInstrumentCommandInfo propCommandInfo)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == propCommandInfo)
            {
                throw new ArgumentNullException("propCommandInfo");
            }

            EnumMemberInstrumentCommandInfo emItem = new EnumMemberInstrumentCommandInfo();
            emItem.Name = reader.GetAttribute("Name");
            emItem.Command = reader.GetAttribute("Command");
            emItem.AdditionalResponseList = reader.GetAttribute("AdditionalResponseList");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("EnumMemberInstrumentCommandMapEntry", Namespace);
                reader.ReadEndElement();
            }

            propCommandInfo.EnumMemberCommands.Add(emItem);
        }

        /// <summary>
        /// Reads one model's setter, getter and getter response for a property, plus any
        /// enum-member commands. Attributes that are absent get the schema's empty default.
        /// </summary>
        protected virtual void ReadPropertyInstrumentCommand(XmlReader reader, ModelSpecificCollection<PropertyInstrumentCommandInfo> map)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == map)
            {
                throw new ArgumentNullException("map");
            }

            // A new object is built for each entry, so repeated entries never share state.
            PropertyInstrumentCommandInfo info = new PropertyInstrumentCommandInfo();

            String model = reader.GetAttribute("Model");
            info.SetterCommand = reader.GetAttribute("SetterCommand");
            info.GetterCommand = reader.GetAttribute("GetterCommand");
            info.GetterResponse = reader.GetAttribute("GetterResponse");

            if (reader.IsEmptyElement)
            {
                // no more child elements...
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("PropertyInstrumentCommandMapEntry", Namespace);
                // The loop ends on the closing PropertyInstrumentCommandMapEntry tag. Children
                // other than enum-member entries are skipped.
                while ("PropertyInstrumentCommandMapEntry" != reader.Name)
                {
                    String name = reader.Name;
                    if ("EnumMemberInstrumentCommandMapEntry" == name)
                    {
                        ReadEnumMemberInstrumentCommand(reader, info);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }

            // The entry is keyed by the Model attribute, which may be null, and is added only
            // after the whole element has been read.
            map.Add(model, info);
        }

        /// <summary>
        /// Creates a property on the given container. ParentType is set before attributes and
        /// elements are read, and the property joins Properties only after both succeed, so a
        /// failed read adds nothing.
        /// </summary>
        protected virtual void ReadIviNetProperty(XmlReader reader, IviNetTypeMemberContainer type)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }
            else if (null == type)
            {
                throw new ArgumentNullException("type");
            }

            IviNetProperty prop = new IviNetProperty();
            prop.ParentType = type;
            this.ReadIviNetPropertyAttributes(reader, prop);
            this.ReadIviNetPropertyElements(reader, prop);

            type.Properties.Add(prop);
        }
    }
}

/*
 * Fills the IVI.NET method, property and parameter parts of the object model from an XmlReader
 * that sits on the element being read. Attribute readers pull values with GetAttribute while the
 * reader is still on the start tag. Element readers switch on reader.Name, and each handler
 * consumes its own element, end tag included, so the loops that call them move forward. Method
 * children pass through three levels in turn: ReadIviNetMethodElement, then
 * ReadIviNetMethodAndPropertyBaseElement, then ReadIviNetTypeMemberElement. Linked objects such as
 * capability groups, repeated capabilities, C parameters and interface members are created with
 * only a Name set. Every reader is protected virtual so that subclasses can override it.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using ZennoVex.IviDriver.ObjectModel.IviC;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;


namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    /// <summary>
    /// Supplies protected implementations of properties and methods that can
    /// be useful for all XmlImporter implementations.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public abstract partial class XmlImporterBase
    {
        /// <summary>
        /// Reads the attributes shared by IVI.NET methods and properties. It leaves the reader
        /// where it is, so the caller still has to read the element's children afterwards.
        /// </summary>
        protected virtual void ReadIviNetMethodAndPropertyBaseAttributes(XmlReader reader,
            IviNetMethodAndPropertyBase methOrProp)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (methOrProp == null)
                throw new ArgumentNullException("methOrProp");

            // The general member attributes (Name, HelpSummary, CapabilityGroup) are set first,
            // and the method and property attributes are layered on top of them.
            ReadIviNetTypeMemberAttributes(reader, methOrProp);

            // IsStatic and AllowNull are required: when an attribute is absent, GetAttribute
            // returns null and bool.Parse throws. bool.Parse accepts "true" or "True" but not "1".
            methOrProp.IsStatic = bool.Parse(reader.GetAttribute("IsStatic"));
            methOrProp.AllowNull = bool.Parse(reader.GetAttribute("AllowNull"));

            // The repeated capability is recorded by name alone, on a new RepeatedCapability. A
            // missing or empty attribute leaves the property untouched.
            string s = reader.GetAttribute("AssociatedRepeatedCapabilityName");
            if (!String.IsNullOrEmpty(s))
            {
                methOrProp.AssociatedRepeatedCapability = new RepeatedCapability();
                methOrProp.AssociatedRepeatedCapability.Name = s;
            }

            // ImplementationStyle is optional. When it is present, Enum.Parse is case-sensitive
            // and throws ArgumentException for a name the enum does not define.
            s = reader.GetAttribute("ImplementationStyle");
            if (!String.IsNullOrEmpty(s))
                methOrProp.ImplementationStyle = (ImplementationStyle)Enum.Parse(typeof(ImplementationStyle), s);
        }

        /// <summary>
        /// Reads Name, HelpSummary and the capability group name from the current element. Name and
        /// HelpSummary become null when their attribute is absent.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberAttributes(XmlReader reader, IviNetTypeMember member)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (member == null)
                throw new ArgumentNullException("member");

            member.Name = reader.GetAttribute("Name");
            member.HelpSummary = reader.GetAttribute("HelpSummary");

            string s = reader.GetAttribute("CapabilityGroupName");
            if (!String.IsNullOrEmpty(s))
            {
                member.CapabilityGroup = new CapabilityGroup();
                member.CapabilityGroup.Name = s;
            }
        }

        /// <summary>
        /// Handles one child element common to every type member, chosen by its name. Any other
        /// name is ignored here and the reader is not advanced, so the caller must handle or skip
        /// that element.
        /// </summary>
        protected virtual void ReadIviNetTypeMemberElement(XmlReader reader, IviNetTypeMember member)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (member == null)
                throw new ArgumentNullException("member");

            switch (reader.Name)
            {
                case "ImplementedInterfaceMember":
                    this.ReadImplementedInterfaceMember(reader, member.ImplementedInterfaceMembers);
                    break;
                case "Supported":
                    this.ReadSupported(reader, member.SupportedMap);
                    break;
                case "CustomField":
                    this.ReadCustomField(reader, member.CustomFields);
                    break;
            }
        }

        /// <summary>
        /// Adds a new IviNetMethod that carries only MemberName to the implemented-interface list.
        /// No other member data is read here, even when the element has content.
        /// </summary>
        protected virtual void ReadImplementedInterfaceMember(XmlReader reader, ICollection<IviNetTypeMember> members)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (members == null)
                throw new ArgumentNullException("members");

            string memberName = reader.GetAttribute("MemberName");
            IviNetMethod meth = new IviNetMethod();
            meth.Name = memberName;
            members.Add(meth);

            // Move past the ImplementedInterfaceMember element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                // A non-empty element written as
                // <ImplementedInterfaceMember></ImplementedInterfaceMember> is read as a start tag
                // followed directly by an end tag. ReadStartElement throws XmlException if the
                // local name or Namespace does not match.
                reader.ReadStartElement("ImplementedInterfaceMember", this.Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the children of an IviNetMethod element into meth and leaves the reader just past
        /// the method. Attributes must already have been read, because this moves the reader off
        /// the start tag.
        /// </summary>
        protected virtual void ReadIviNetMethodElements(XmlReader reader, IviNetMethod meth)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (meth == null)
                throw new ArgumentNullException("meth");

            // Move past the IviNetMethod element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                // ReadStartElement checks that the element is an IviNetMethod in this importer's
                // Namespace before consuming the start tag.
                reader.ReadStartElement("IviNetMethod", this.Namespace);

                // When the inner method name is empty (but the method isn't empty), the
                // reader.IsEmptyElement property will be false. We can only know that it's
                // empty when we reach the closing IviNetMethod element.
                while (reader.Name != "IviNetMethod")
                    this.ReadIviNetMethodElement(reader, meth);

                // Move past the closing IviNetMethod element
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Dispatches one child of a method. Generic parameters and instrument commands are
        /// specific to methods; every other name is passed on to the shared method and property
        /// handler.
        /// </summary>
        protected virtual void ReadIviNetMethodElement(XmlReader reader, IviNetMethod meth)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (meth == null)
                throw new ArgumentNullException("meth");

            switch (reader.Name)
            {
                case "IviNetGenericParameter":
                    // Passes the method's generic argument collection, its parent type and the
                    // method itself, so the parameter can be linked to both its owning type and
                    // its owning method.
                    this.ReadIviNetGenericParameter<IviNetGenericParameter>(
                        reader, meth.GenericArguments, meth.ParentType, meth);
                    break;
                case "InstrumentCommand":
                    // Instrument commands are stored in the method's model-specific
                    // InstrumentCommandMap, keyed by the element's Id.
                    this.ReadMethodInstrumentCommand(reader, meth.InstrumentCommandMap);
                    break;
                default:
                    this.ReadIviNetMethodAndPropertyBaseElement(reader, meth);
                    break;
            }
        }

        /// <summary>
        /// Builds one IviNetParameter, reading its attributes and then its children, and appends it
        /// to the owner's Parameters. If an exception is thrown while reading, the parameter is
        /// never added.
        /// </summary>
        protected virtual void ReadIviNetParameter(XmlReader reader, IviNetMethodAndPropertyBase methOrProp)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (methOrProp == null)
                throw new ArgumentNullException("methOrProp");

            IviNetParameter param = new IviNetParameter();
            // The parent link is set before reading, so overridden attribute or element readers
            // can already reach the owning method or property.
            param.ParentMethodOrProperty = methOrProp;
            this.ReadIviNetParameterAttributes(reader, param);
            this.ReadIviNetParameterElements(reader, param);
            // Parameters are appended in document order, so their positions follow the order of
            // the IviNetParameter elements.
            methOrProp.Parameters.Add(param);
        }

        /// <summary>
        /// Reads all parameter attributes from the current start tag. TypeFullName becomes an
        /// IviNetTypeReference that holds just the name string.
        /// </summary>
        protected virtual void ReadIviNetParameterAttributes(XmlReader reader, IviNetParameter param)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (param == null)
                throw new ArgumentNullException("param");

            param.Name = reader.GetAttribute("Name");
            param.Type = new IviNetTypeReference(reader.GetAttribute("TypeFullName"));
            // IsOut, IsVarArgs, Kind and AllowNull are required, because bool.Parse and Enum.Parse
            // throw on a null value. Name and HelpSummary may be missing and then become null.
            param.IsOut = bool.Parse(reader.GetAttribute("IsOut"));
            param.IsVarArgs = bool.Parse(reader.GetAttribute("IsVarArgs"));
            param.Kind = (ParameterKind)Enum.Parse(typeof(ParameterKind), reader.GetAttribute("Kind"));
            param.AllowNull = bool.Parse(reader.GetAttribute("AllowNull"));
            param.HelpSummary = reader.GetAttribute("HelpSummary");

            // Each of the three IVI-C parameter links (plain, getter and setter) is optional and
            // independent. Each creates an IviCFunctionParameter carrying only the name. For
            // example, only IviCGetterParameterName="Val" sets IviCGetterParameter alone.
            string s = reader.GetAttribute("IviCParameterName");
            if (!String.IsNullOrEmpty(s))
            {
                param.IviCParameter = new IviCFunctionParameter();
                param.IviCParameter.Name = s;
            }

            string s2 = reader.GetAttribute("IviCGetterParameterName");
            if (!String.IsNullOrEmpty(s2))
            {
                param.IviCGetterParameter = new IviCFunctionParameter();
                param.IviCGetterParameter.Name = s2;
            }

            string s3 = reader.GetAttribute("IviCSetterParameterName");
            if (!String.IsNullOrEmpty(s3))
            {
                param.IviCSetterParameter = new IviCFunctionParameter();
                param.IviCSetterParameter.Name = s3;
            }
        }

        /// <summary>
        /// Consumes the IviNetParameter element, reading any children through
        /// ReadIviNetParameterElement until the closing tag, the same way methods are read.
        /// </summary>
        protected virtual void ReadIviNetParameterElements(XmlReader reader, IviNetParameter param)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (param == null)
                throw new ArgumentNullException("param");

            // Move past the IviNetParameter element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("IviNetParameter", this.Namespace);
                while (reader.Name != "IviNetParameter")
                {
                    this.ReadIviNetParameterElement(reader, param);
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// The base implementation handles no parameter child elements; subclasses override it to
        /// read any they define.
        /// </summary>
        protected virtual void ReadIviNetParameterElement(XmlReader reader, IviNetParameter param)
        {
        }


        /// <summary>
        /// Handles children shared by methods and properties: parameters and the state cache. Other
        /// names fall through to the general type-member handler.
        /// </summary>
        protected virtual void ReadIviNetMethodAndPropertyBaseElement(XmlReader reader, IviNetMethodAndPropertyBase methOrProp)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (methOrProp == null)
                throw new ArgumentNullException("methOrProp");

            switch (reader.Name)
            {
                case "IviNetParameter":
                    this.ReadIviNetParameter(reader, methOrProp);
                    break;
                case "StateCache":
                    this.ReadStateCache(reader, methOrProp.Cache);
                    break;
                default:
                    this.ReadIviNetTypeMemberElement(reader, methOrProp);
                    break;
            }
        }

        /// <summary>
        /// Reads a RangeCheck element into info. Style and CoercionStyle are required enum names,
        /// and the two custom function names are optional, becoming null when absent.
        /// </summary>
        protected virtual void ReadRangeCheck(XmlReader reader, RangeCheckInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Style = (RangeCheckStyle)Enum.Parse(typeof(RangeCheckStyle), reader.GetAttribute("Style"));
            info.CoercionStyle = (CoercionStyle)Enum.Parse(typeof(CoercionStyle), reader.GetAttribute("CoercionStyle"));
            info.CustomRangeCheckFunction = reader.GetAttribute("CustomRangeCheckFunction");
            info.CustomCoercionFunction = reader.GetAttribute("CustomCoercionFunction");

            // Attributes are read before this step, because once the reader moves past the start
            // tag they can no longer be read from it.
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("RangeCheck", this.Namespace);
                // Each RangeCheckData child adds one model-specific entry to DataMap.
                while (reader.Name != "RangeCheck")
                    switch (reader.Name)
                    {
                        case "RangeCheckData":
                            this.ReadRangeCheckData(reader, info.DataMap);
                            break;
                    }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Parses one RangeCheckData element and adds it to map under its Id. The entry is added
        /// only after the element has been consumed, so a parse failure adds nothing.
        /// </summary>
        protected virtual void ReadRangeCheckData(XmlReader reader, ModelSpecificCollection<RangeCheckData> map)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (map == null)
                throw new ArgumentNullException("map");

            RangeCheckData data = new RangeCheckData();
            string id = reader.GetAttribute("Id");
            // InvariantCulture fixes '.' as the decimal separator, so Min="1.5" gives 1.5 even on
            // a machine whose culture uses a comma. A missing Min or Max throws.
            data.Min = Double.Parse(reader.GetAttribute("Min"), CultureInfo.InvariantCulture);
            data.Max = Double.Parse(reader.GetAttribute("Max"), CultureInfo.InvariantCulture);
            data.MinInclusive = bool.Parse(reader.GetAttribute("MinInclusive"));
            data.MaxInclusive = bool.Parse(reader.GetAttribute("MaxInclusive"));

            // AllowedValues is a comma-separated list. Each item is trimmed and empty items are
            // dropped: " A, B,,C " adds "A", "B" and "C". An absent or empty attribute adds
            // nothing.
            string s = reader.GetAttribute("AllowedValues");
            if (!string.IsNullOrEmpty(s))
            {
                foreach (string val in s.Split(','))
                {
                    string s2 = val.Trim();
                    if (s2.Length > 0)
                        data.AllowedValues.Add(s2);
                }
            }

            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("RangeCheckData", this.Namespace);
                reader.ReadEndElement();
            }

            map.Add(id, data);
        }

        /// <summary>
        /// Reads the simulation Style, which is required, then collects each SimulationData child
        /// into info.DataMap.
        /// </summary>
        protected virtual void ReadSimulation(XmlReader reader, SimulationInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Style = (SimulationStyle)Enum.Parse(typeof(SimulationStyle), reader.GetAttribute("Style"));

            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("Simulation", this.Namespace);
                while (reader.Name != "Simulation")
                    switch (reader.Name)
                    {
                        case "SimulationData":
                            this.ReadSimulationData(reader, info.DataMap);
                            break;
                    }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Stores the Value attribute as a string without parsing it, keyed by Id. Value is null
        /// when the attribute is absent.
        /// </summary>
        protected virtual void ReadSimulationData(XmlReader reader, ModelSpecificCollection<SimulationData> map)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (map == null)
                throw new ArgumentNullException("map");

            SimulationData data = new SimulationData();
            string id = reader.GetAttribute("Id");
            data.Value = reader.GetAttribute("Value");

            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("SimulationData", this.Namespace);
                reader.ReadEndElement();
            }

            map.Add(id, data);
        }

        /// <summary>
        /// Reads whether state caching is Enabled, which is required, then gathers the members this
        /// entry invalidates and the methods that invalidate it.
        /// </summary>
        protected virtual void ReadStateCache(XmlReader reader, StateCacheInfo info)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (info == null)
                throw new ArgumentNullException("info");

            info.Enabled = bool.Parse(reader.GetAttribute("Enabled"));

            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("StateCache", this.Namespace);
                while (reader.Name != "StateCache")
                    switch (reader.Name)
            {
                        // An invalidatee is recorded as a bare member name string, while an
                        // invalidator becomes a method object, as the two handlers below show.
                        case "StateCacheInvalidatee":
                            this.ReadStateCacheInvalidatee(reader, info);
                            break;
                        case "StateCacheInvalidatorMethod":
                            this.ReadStateCacheInvalidator(reader, info);
                            break;
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Appends the MemberName attribute to cache.Invalidatees. The name is not resolved here,
        /// and an absent attribute adds null.
        /// </summary>
        protected virtual void ReadStateCacheInvalidatee(XmlReader reader, StateCacheInfo cache)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (cache == null)
                throw new ArgumentNullException("cache");

            string memberName = reader.GetAttribute("MemberName");
            cache.Invalidatees.Add(memberName);

            // Move past the StateCacheInvalidatee element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("StateCacheInvalidatee", this.Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Records an invalidating method as a new IviComMethod that carries only its name, added
        /// to cache.Invalidators.
        /// </summary>
        protected virtual void ReadStateCacheInvalidator(XmlReader reader, StateCacheInfo cache)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (cache == null)
                throw new ArgumentNullException("cache");

            string memberName = reader.GetAttribute("MemberName");

            var method = new IviComMethod();
            method.Name = memberName;
            cache.Invalidators.Add(method);

            // Move past the StateCacheInvalidatorMethod element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("StateCacheInvalidatorMethod", this.Namespace);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Sets the support flag for one model Id. The element is consumed before map is touched,
        /// and the required Supported attribute is parsed first, so bad input throws before map
        /// changes.
        /// </summary>
        protected virtual void ReadSupported(XmlReader reader, ModelSpecificCollection<SupportedInfo> map)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (map == null)
                throw new ArgumentNullException("map");

            string id = reader.GetAttribute("Id");
            bool flag = bool.Parse(reader.GetAttribute("Supported"));

            // Move past the Supported element
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("Supported", this.Namespace);
                reader.ReadEndElement();
            }

            // A null lookup result is treated as "no entry yet". An existing entry has its flag
            // overwritten, so when an Id appears twice, the later element's value is kept.
            SupportedInfo info = map[id];
            if (info != null)
                info.Supported = flag;
            else
            {
                info = new SupportedInfo();
                info.Supported = flag;
                map.Add(id, info);
            }
        }

        /// <summary>
        /// Reads a method's Command and Response strings, plus any per-enum-member commands, into
        /// one entry keyed by Id. The entry is added to map after its children are read.
        /// </summary>
        protected virtual void ReadMethodInstrumentCommand(XmlReader reader, ModelSpecificCollection<MethodInstrumentCommandInfo> map)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (map == null)
                throw new ArgumentNullException("map");

            MethodInstrumentCommandInfo info = new MethodInstrumentCommandInfo();
            string id = reader.GetAttribute("Id");
            info.Command = reader.GetAttribute("Command");
            info.Response = reader.GetAttribute("Response");
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("InstrumentCommand", this.Namespace);

                while (reader.Name != "InstrumentCommand")
                    switch (reader.Name)
                {
                        case "EnumerationMemberCommand":
                            // info is a MethodInstrumentCommandInfo, so the overload that adds to
                            // the method command's EnumMemberCommands is chosen at compile time.
                            this.ReadEnumMemberInstrumentCommand(reader, info);
                            break;
                }

                reader.ReadEndElement();
            }

            map.Add(id, info);
        }

        /// <summary>
        /// Reads one EnumerationMemberCommand. IgnoreCase is required; Name, Command and
        /// AdditionalResponseList may be null. The entry goes to the method command's list in
        /// document order.
        /// </summary>
        protected virtual void ReadEnumMemberInstrumentCommand(XmlReader reader, MethodInstrumentCommandInfo methCommandInfo)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (methCommandInfo == null)
                throw new ArgumentNullException("methCommandInfo");

            EnumMemberInstrumentCommandInfo info = new EnumMemberInstrumentCommandInfo();

            info.Name = reader.GetAttribute("Name");
            info.Command = reader.GetAttribute("Command");
            info.AdditionalResponseList = reader.GetAttribute("AdditionalResponseList");
            info.IgnoreCase = bool.Parse(reader.GetAttribute("IgnoreCase"));
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("EnumerationMemberCommand", this.Namespace);
                reader.ReadEndElement();
            }

            methCommandInfo.EnumMemberCommands.Add(info);
        }

        /// <summary>
        /// Performs the same parsing as the method overload but appends the result to a
        /// PropertyInstrumentCommandInfo's EnumMemberCommands.
        /// </summary>
        protected virtual void ReadEnumMemberInstrumentCommand(XmlReader reader, PropertyInstrumentCommandInfo propCommandInfo)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (propCommandInfo == null)
                throw new ArgumentNullException("propCommandInfo");

            EnumMemberInstrumentCommandInfo info = new EnumMemberInstrumentCommandInfo();
            info.Name = reader.GetAttribute("Name");
            info.Command = reader.GetAttribute("Command");
            info.AdditionalResponseList = reader.GetAttribute("AdditionalResponseList");
            info.IgnoreCase = bool.Parse(reader.GetAttribute("IgnoreCase"));
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                reader.ReadStartElement("EnumerationMemberCommand", this.Namespace);
                reader.ReadEndElement();
            }

            propCommandInfo.EnumMemberCommands.Add(info);
        }
    }
}

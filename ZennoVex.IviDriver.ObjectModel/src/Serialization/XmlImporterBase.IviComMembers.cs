namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Xml;

    using IviCom = ZennoVex.IviDriver.ObjectModel.IviCom;
    using IviC   = ZennoVex.IviDriver.ObjectModel.IviC;

    /// <summary>
    /// A base class for classes that import CodeModel.
    /// </summary>
    public abstract partial class XmlImporterBase
    {
        #region protected

        #region Method Deserializers

            /// <summary>
            /// Read the IviComMethodAndPropertyBase attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="methOrProp">The <see cref="IviComMethodAndPropertyBase"/> to assign the values to.</param>
            protected virtual void ReadIviComMethodAndPropertyBaseAttributes(XmlReader reader, IviCom.IviComMethodAndPropertyBase methOrProp)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (methOrProp == null) throw new ArgumentNullException("methOrProp");

                methOrProp.Name = reader.GetAttribute("Name");
                methOrProp.HelpSummary = reader.GetAttribute("HelpSummary");

                // HelpContextID is optional; when it is absent, HelpContextId keeps its current
                // value. When it is present, it must be a decimal integer. InvariantCulture makes
                // the parse independent of the machine's locale, so "1024" reads the same
                // everywhere.
                string helpContextId = reader.GetAttribute("HelpContextID");
                if (helpContextId != null)
                    methOrProp.HelpContextId =
                        int.Parse(helpContextId, CultureInfo.InvariantCulture);

                string assocRepeatedCapabilityName = reader.GetAttribute("AssociatedRepeatedCapability");
                // Only the name of the repeated capability is known at this point. The object
                // created here holds nothing but that name. An empty attribute is treated as
                // absent and leaves the property unset.
                if (!String.IsNullOrEmpty(assocRepeatedCapabilityName))
                {
                    methOrProp.AssociatedRepeatedCapability = new RepeatedCapability();
                    methOrProp.AssociatedRepeatedCapability.Name = assocRepeatedCapabilityName;
                }

                string capabilityGroupName = reader.GetAttribute("CapabilityGroup");
                // Like the repeated capability, the capability group is recorded by name only, and
                // an empty value is ignored.
                if (!String.IsNullOrEmpty(capabilityGroupName))
                {
                    methOrProp.CapabilityGroup = new CapabilityGroup();
                    methOrProp.CapabilityGroup.Name = capabilityGroupName;
                }
                
                string style = reader.GetAttribute("ImplementationStyle");
                // Enum.Parse is case-sensitive here. An unknown name throws ArgumentException,
                // which stops the whole import.
                if (!String.IsNullOrEmpty(style))
                    methOrProp.ImplementationStyle = (ImplementationStyle) Enum.Parse(typeof(ImplementationStyle), style);
            }

            /// <summary>
            /// Read the IviComMethod elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="meth">The <see cref="IviComMethod"/> to assign the values to.</param>
            protected virtual void ReadIviComMethodElements(XmlReader reader, IviCom.IviComMethod meth)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (meth == null) throw new ArgumentNullException("meth");

                // A self-closing ComMethod has no children and no end tag, so ReadStartElement and
                // ReadEndElement would fail on it. The single Read steps past it instead.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("ComMethod", Namespace);
                // The loop ends when the reader reaches the closing ComMethod tag. Each call in
                // the body must move the reader past the element it handles, or the name never
                // changes and the loop does not end.
                while (reader.Name != "ComMethod")
                {
                    // Only the element name is inspected here, so child elements may come in any
                    // order and may repeat.
                    ReadIviComMethodElement(reader, meth);
                }
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read either an IviComMethodElement or an IviComMethodAndPropertyBaseElement.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="meth">The <see cref="IviComMethod"/> to assign the values to.</param>
            protected virtual void ReadIviComMethodElement(XmlReader reader, IviCom.IviComMethod meth)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (meth == null) throw new ArgumentNullException("meth");

                // Method-specific children are handled first. Any other name falls through to the
                // elements shared by methods and properties.
                switch (reader.Name)
                {
                    case "InstrumentCommand":
                        ReadMethodInstrumentCommand(reader, meth.InstrumentCommandMap);
                        break;

                    default:
                        ReadIviComMethodAndPropertyBaseElement(reader, meth);
                        break;
                }

            }

            /// <summary>
            /// Read an IviComMethodAndPropertyBaseElement from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="methOrProp">The <see cref="IviComMethodAndPropertyBase"/> to assign the values to.</param>
            protected virtual void ReadIviComMethodAndPropertyBaseElement(XmlReader reader, IviCom.IviComMethodAndPropertyBase methOrProp)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (methOrProp == null) throw new ArgumentNullException("methOrProp");

                // A name that matches none of these cases is skipped here, so the caller's
                // loop moves on to the next node.
                switch (reader.Name)
                {
                    case "ComParameter":
                        ReadIviComParameter(reader, methOrProp);
                        break;

                    case "CustomField":
                        ReadCustomField(reader, methOrProp.CustomFields);
                        break;

                    case "Supported":
                        ReadSupported(reader, methOrProp.SupportedMap);
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }

            /// <summary>
            /// Reads an IviComParameter from an IviComMethodOrProperty from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="parentMethodOrProperty">The <see cref="IviComMethodAndPropertyBase"/> that will own this parameter.</param>
            protected virtual void ReadIviComParameter(XmlReader reader, IviCom.IviComMethodAndPropertyBase parentMethodOrProperty)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (parentMethodOrProperty == null) throw new ArgumentNullException("parentMethodOrPropertyList");
                
                IviCom.IviComParameter param = new IviCom.IviComParameter();
                param.ParentMethodOrProperty = parentMethodOrProperty;

                // Attributes must be read before the elements. After ReadStartElement the reader
                // has left the start tag, and GetAttribute no longer sees this element's
                // attributes.
                ReadIviComParameterAttributes(reader, param);
                ReadIviComParameterElements(reader, param);

                // The parameter is added only after both attributes and elements have been read.
                // If either read throws, the parent's list is unchanged.
                parentMethodOrProperty.Parameters.Add(param);
            }

            /// <summary>
            /// Read the IviComParameter attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="param">The <see cref="IviComParameter"/> to assign the values to.</param>
            protected virtual void ReadIviComParameterAttributes(XmlReader reader, IviCom.IviComParameter param)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (param == null) throw new ArgumentNullException("param");

                param.Name = reader.GetAttribute("Name");
                // IsArray, Direction, Kind and AllowNull are required. Boolean.Parse and
                // Enum.Parse throw ArgumentNullException when the attribute is absent.
                // Boolean.Parse accepts "true" or "false" in any case.
                param.IsArray = Boolean.Parse(reader.GetAttribute("IsArray"));
                param.Direction = (ParameterDirection) Enum.Parse(typeof(ParameterDirection), reader.GetAttribute("Direction"));
                param.Kind = (ParameterKind) Enum.Parse(typeof(ParameterKind), reader.GetAttribute("Kind"));
                param.AllowNull = Boolean.Parse(reader.GetAttribute("AllowNull"));
                param.HelpSummary = reader.GetAttribute("HelpSummary");

                // An empty or missing name leaves the C parameter link null. When present, a
                // parameter object is created that carries only the name.
                string cParamName = reader.GetAttribute("IviCParameterName");
                if (!String.IsNullOrEmpty(cParamName))
                {
                    param.IviCParameter = new IviC.IviCFunctionParameter();
                    param.IviCParameter.Name = cParamName;
                }

                string cGetterParamName = reader.GetAttribute("IviCGetterParameterName");
                if (!String.IsNullOrEmpty(cGetterParamName))
                {
                    param.IviCGetterParameter = new IviC.IviCFunctionParameter();
                    param.IviCGetterParameter.Name = cGetterParamName;
                }

                string cSetterParamName = reader.GetAttribute("IviCSetterParameterName");
                if (!String.IsNullOrEmpty(cSetterParamName))
                {
                    param.IviCSetterParameter = new IviC.IviCFunctionParameter();
                    param.IviCSetterParameter.Name = cSetterParamName;
                }

                string typeName = reader.GetAttribute("Type");
                // Type is stored as an enum that holds only its name, whatever the parameter's
                // Kind is.
                if (!String.IsNullOrEmpty(typeName))
                {
                    param.Type = new IviCom.IviComEnum();
                    param.Type.Name = typeName;
                }
            }

            /// <summary>
            /// Read the IviComParameter elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="param">The <see cref="IviComParameter"/> to assign the values to.</param>
            protected virtual void ReadIviComParameterElements(XmlReader reader, IviCom.IviComParameter param)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (param == null) throw new ArgumentNullException("param");

                // A self-closing ComParameter is the usual case when a parameter carries only
                // attributes. Reading past it leaves the reader on the next sibling.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("ComParameter", Namespace);
                // The same stop rule as for ComMethod applies. ReadIviComParameterElement must
                // consume each child it is given, or the reader stays on the same node.
                while (reader.Name != "ComParameter")
                {
                    ReadIviComParameterElement(reader, param);
                }
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read an IviComParameterElement from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="param">The <see cref="IviComParameter"/> to assign the values to.</param>
            protected virtual void ReadIviComParameterElement(XmlReader reader, IviCom.IviComParameter param)
            {
            }

            /// <summary>
            /// Create an IviComProperty from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="intf">The <see cref="IviComInterface"/> to add this property to.</param>
            protected virtual void ReadIviComProperty(XmlReader reader, IviCom.IviComInterface intf)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (intf == null) throw new ArgumentNullException("intf");

                IviCom.IviComProperty prop = new IviCom.IviComProperty();
                prop.ParentType = intf;

                // Attributes are read before elements for the same reason as parameters:
                // ReadIviComPropertyElements moves the reader off the start tag.
                ReadIviComPropertyAttributes(reader, prop);
                ReadIviComPropertyElements(reader, prop);

                intf.Properties.Add(prop);
            }

            /// <summary>
            /// Read the IviComProperty attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="prop">The <see cref="IviComProperty"/> to assign the values to.</param>
            protected virtual void ReadIviComPropertyAttributes(XmlReader reader, IviCom.IviComProperty prop)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (prop == null) throw new ArgumentNullException("prop");

                // The shared attributes come first, so Name, help and style are set even though
                // the property-specific attributes below are required.
                ReadIviComMethodAndPropertyBaseAttributes(reader, prop);

                // Every attribute from here to SetterInitRequired is required, and a missing one
                // throws. The IDL indexes are parsed as invariant-culture decimal integers, for
                // example "3" gives 3.
                prop.IsArray = Boolean.Parse(reader.GetAttribute("IsArray"));
                prop.Access = (PropertyAccess) Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("Access"));
                prop.Kind = (AttributeKind) Enum.Parse(typeof(AttributeKind), reader.GetAttribute("Kind"));
                prop.GetterIdlIndex = int.Parse(reader.GetAttribute("GetterIDLIndex"), CultureInfo.InvariantCulture);
                prop.SetterIdlIndex = int.Parse(reader.GetAttribute("SetterIDLIndex"), CultureInfo.InvariantCulture);
                prop.UseStandardPreamble = Boolean.Parse(reader.GetAttribute("UseStandardPreamble"));
                prop.GetterInitRequired = Boolean.Parse(reader.GetAttribute("GetterInitRequired"));
                prop.SetterInitRequired = Boolean.Parse(reader.GetAttribute("SetterInitRequired"));
                
                // The C attribute, getter, setter and parameter links are each optional. Each one
                // is created holding only its name, and an empty string counts as absent.
                string attrName = reader.GetAttribute("IviCAttributeName");
                if (!String.IsNullOrEmpty(attrName))
                {
                    prop.IviCAttribute = new IviC.IviCAttribute();
                    prop.IviCAttribute.Name = attrName;
                }

                string getterCName = reader.GetAttribute("IviCGetterFunctionName");
                if (!String.IsNullOrEmpty(getterCName))
                {
                    prop.IviCGetterFunction = new IviC.IviCFunction();
                    prop.IviCGetterFunction.Name = getterCName;
                }

                string setterCName = reader.GetAttribute("IviCSetterFunctionName");
                if (!String.IsNullOrEmpty(setterCName))
                {
                    prop.IviCSetterFunction = new IviC.IviCFunction();
                    prop.IviCSetterFunction.Name = setterCName;
                }

                string getterParamName = reader.GetAttribute("IviCGetterParameterName");
                if (!String.IsNullOrEmpty(getterParamName))
                {
                    prop.IviCGetterParameter = new IviC.IviCFunctionParameter();
                    prop.IviCGetterParameter.Name = getterParamName;
                }

                string setterParamName = reader.GetAttribute("IviCSetterParameterName");
                if (!String.IsNullOrEmpty(setterParamName))
                {
                    prop.IviCSetterParameter = new IviC.IviCFunctionParameter();
                    prop.IviCSetterParameter.Name = setterParamName;
                }

                string typeName = reader.GetAttribute("Type");
                // Like the parameter type, the property type is recorded as a name-only enum.
                if (!String.IsNullOrEmpty(typeName))
                {
                    prop.Type = new IviCom.IviComEnum();
                    prop.Type.Name = typeName;
                }
            }

            /// <summary>
            /// Read the IviComProperty elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="prop">The <see cref="IviComProperty"/> to assign the values to.</param>
            protected virtual void ReadIviComPropertyElements(XmlReader reader, IviCom.IviComProperty prop)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (prop == null) throw new ArgumentNullException("prop");

                // A self-closing ComProperty has no cache, range-check or simulation children, so
                // those objects keep the values the property started with.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("ComProperty", Namespace);
                while (reader.Name != "ComProperty")
                {
                    ReadIviComPropertyElement(reader, prop);
                }
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read an IviComPropertyElement from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="prop">The <see cref="IviComProperty"/> to assign the values to.</param>
            [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
            protected virtual void ReadIviComPropertyElement(XmlReader reader, IviCom.IviComProperty prop)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (prop == null) throw new ArgumentNullException("prop");

                // Property-specific children are matched first. Names that fall through go to the
                // shared reader, which also handles ComParameter and CustomField.
                switch (reader.Name)
                {
                    case "StateCache":
                        ReadStateCache(reader, prop.Cache);
                        break;

                    case "RangeCheck":
                        ReadRangeCheck(reader, prop.RangeCheck);
                        break;

                    case "Simulation":
                        ReadSimulation(reader, prop.Simulation);
                        break;

                    // Supported is handled here directly, so a property's Supported child never
                    // reaches the shared case for the same name.
                    case "Supported":
                        ReadSupported(reader, prop.SupportedMap);
                        break;

                    case "InstrumentCommand":
                        ReadPropertyInstrumentCommand(reader, prop.InstrumentCommandMap);
                        break;

                    default:
                        ReadIviComMethodAndPropertyBaseElement(reader, prop);
                        break;
                }
            }

            /// <summary>
            /// Create an IviComUserDefinedType of type enum from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="typeLib">The <see cref="IviComTypeLibrary"/> to add this userDefinedType to.</param>
            protected virtual void ReadIviComEnum(XmlReader reader, IviCom.IviComTypeLibrary typeLib)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (typeLib == null) throw new ArgumentNullException("typeLib");

                IviCom.IviComEnum type = new IviCom.IviComEnum();
                
                // Attributes are read before the members for the same reason: once
                // ReadStartElement runs, the enum's attributes are no longer available.
                ReadIviComEnumAttributes(reader, typeLib, type);
                ReadIviComEnumElements(reader, type);
                
                // Like members and parameters, the enum is added to the library only after it has
                // been read completely.
                typeLib.Enums.Add(type);
            }

            /// <summary>
            /// Read the IviComEnum attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="typeLib">The typelib to use for lookups necessary to complete the reading.</param>
            /// <param name="enm">The <see cref="IviComEnum"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumAttributes(XmlReader reader, IviCom.IviComTypeLibrary typeLib, IviCom.IviComEnum enm)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (enm == null) throw new ArgumentNullException("enm");
                
                // The user-defined-type attributes are read first, using typeLib for any lookups
                // they need.
                ReadIviComUserDefinedTypeAttributes(reader, typeLib, enm);

                string enumTypeName = reader.GetAttribute("IviCEnumTypeName");
                // An empty IviCEnumTypeName leaves the C enum link null.
                if (!String.IsNullOrEmpty(enumTypeName))
                {
                    enm.IviCEnum = new IviC.IviCEnum();
                    enm.IviCEnum.Name = enumTypeName;
                }
            }

            /// <summary>
            /// Read the IviComEnum elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="enm">The <see cref="IviComEnum"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumElements(XmlReader reader, IviCom.IviComEnum enm)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (enm == null) throw new ArgumentNullException("enm");

                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("ComEnum", Namespace);
                while (reader.Name != "ComEnum")
                {
                    ReadIviComEnumElement(reader, enm);
                }
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read either an IviComEnumMember or an IviComUserDefinedTypeElement from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="enm">The <see cref="IviComEnum"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumElement(XmlReader reader, IviCom.IviComEnum enm)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (enm == null) throw new ArgumentNullException("enm");

                // Anything other than a member is treated as a user-defined-type element.
                switch (reader.Name)
                {
                    case "ComEnumMember":
                        ReadIviComEnumMember(reader, enm);
                        break;

                    default:
                        ReadIviComUserDefinedTypeElement(reader, enm);
                        break;
                }
            }

            /// <summary>
            /// Create an IviComEnumMember of <paramref name="enm"/> from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="enm">The <see cref="IviComEnum"/> to add this enum member to.</param>
            protected virtual void ReadIviComEnumMember(XmlReader reader, IviCom.IviComEnum enm)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (enm == null) throw new ArgumentNullException("enm");

                IviCom.IviComEnumMember enumMember = new IviCom.IviComEnumMember();
                enumMember.ParentEnum = enm;

                // Attributes are read before the elements, while the reader is still on the
                // ComEnumMember start tag.
                ReadIviComEnumMemberAttributes(reader, enumMember);
                ReadIviComEnumMemberElements(reader, enumMember);

                enm.Members.Add(enumMember);
            }

            /// <summary>
            /// Read the IviComEnumMember attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="member">The <see cref="IviComEnumMember"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumMemberAttributes(XmlReader reader, IviCom.IviComEnumMember member)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (member == null) throw new ArgumentNullException("member");

                member.Name = reader.GetAttribute("Name");
                // Value is required and must be an invariant-culture decimal integer. A leading
                // minus is allowed, so "-5" gives -5. A value outside the Int32 range throws
                // OverflowException.
                member.Value = int.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
                member.HelpSummary = reader.GetAttribute("HelpSummary");
                member.ErrorMessage = reader.GetAttribute("ErrorMessage");

                // A member may name a C enum member, a C error and a C warning independently. Any
                // of them may be present, each holds only a name, and empty strings are skipped.
                string enumMemberName = reader.GetAttribute("IviCEnumMemberName");
                if (!String.IsNullOrEmpty(enumMemberName))
                {
                    member.IviCEnumMember = new IviC.IviCEnumMember();
                    member.IviCEnumMember.Name = enumMemberName;
                }

                string errorName = reader.GetAttribute("IviCErrorName");
                if (!String.IsNullOrEmpty(errorName))
                {
                    member.IviCError = new IviC.IviCError();
                    member.IviCError.Name = errorName;
                }

                string warningName = reader.GetAttribute("IviCWarningName");
                if (!String.IsNullOrEmpty(warningName))
                {
                    member.IviCWarning = new IviC.IviCWarning();
                    member.IviCWarning.Name = warningName;
                }

            }

            /// <summary>
            /// Read the IviComEnumMember elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="member">The <see cref="IviComEnumMember"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumMemberElements(XmlReader reader, IviCom.IviComEnumMember member)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (member == null) throw new ArgumentNullException("member");

                // Most members are self-closing and carry everything in their attributes.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("ComEnumMember", Namespace);
                // ReadIviComEnumMemberElement must consume each child, or the reader stays where
                // it is.
                while (reader.Name != "ComEnumMember")
                {
                    ReadIviComEnumMemberElement(reader, member);
                }
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read an IviComEnumMemberElement from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="member">The <see cref="IviComEnumMember"/> to assign the values to.</param>
            protected virtual void ReadIviComEnumMemberElement(XmlReader reader, IviCom.IviComEnumMember member)
            {
            }

            /// <summary>
            /// Create the IviCDriverErrorAndWarningCodes instance defined in the XML <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="typeLib">The <see cref="IviComTypeLibrary"/> needed for resolving references.</param>
            protected virtual void ReadIviComErrorAndWarningCodesEnum(XmlReader reader, IviCom.IviComTypeLibrary typeLib)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (typeLib == null) throw new ArgumentNullException("typeLib");

                // An empty wrapper leaves ErrorAndWarningCodesEnum unchanged, because no enum is
                // created.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                // This consumes the wrapper start tag, so the reader is expected to sit on an
                // inner ComEnum element. Its attributes, members and end tag are then read by the
                // ordinary enum readers.
                reader.ReadStartElement("ComErrorAndWarningCodesEnum", Namespace);

                IviCom.IviComEnum enm = new IviCom.IviComEnum();
                // The enum built here is stored in ErrorAndWarningCodesEnum rather than added to
                // typeLib.Enums, so it is kept apart from the library's own enums.
                ReadIviComEnumAttributes(reader, typeLib, enm);
                ReadIviComEnumElements(reader, enm);
                typeLib.ErrorAndWarningCodesEnum = enm;

                // This closes the ComErrorAndWarningCodesEnum wrapper, after
                // ReadIviComEnumElements has already closed the inner ComEnum.
                reader.ReadEndElement();
            }

            /// <summary>
            /// Read the ReferencedTypeLibrary from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="typeLib">The <see cref="IviComTypeLibrary"/> to add/update this reference.</param>
            protected virtual void ReadIviComReferencedTypeLibrary(XmlReader reader, IviCom.IviComTypeLibrary typeLib)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (typeLib == null) throw new ArgumentNullException("typeLib");

                // The reference is kept as an unresolved entry that holds only the name, UUID and
                // version numbers read below.
                IviComUnresolvedTypeLibrary refTypeLib = new IviComUnresolvedTypeLibrary();

                refTypeLib.Name = reader.GetAttribute("Name");
                // The Guid constructor throws if UUID is missing or is not a valid GUID string.
                // Nothing is added to ReferencedTypeLibraries in that case.
                refTypeLib.LibraryUuid = new Guid(reader.GetAttribute("UUID"));
                refTypeLib.VersionMajor = int.Parse(reader.GetAttribute("MajorVersion"), CultureInfo.InvariantCulture);
                refTypeLib.VersionMinor = int.Parse(reader.GetAttribute("MinorVersion"), CultureInfo.InvariantCulture);
                refTypeLib.IsImported = Boolean.Parse(reader.GetAttribute("IsImported"));

                typeLib.ReferencedTypeLibraries.Add(refTypeLib);
                // A ReferencedTypeLibrary carries only attributes. This single Read moves past it,
                // which is correct for a self-closing element. An element with child content would
                // leave the reader inside it.
                reader.Read();
            }

            /// <summary>
            /// Create an IviCDriver from the <paramref name="reader"/>
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="driver">The <see cref="DriverBase"/> to set the IviCDriver for.</param>
            protected virtual void ReadIviCDriver(XmlReader reader, DriverBase driver)
            {
                if (driver == null) throw new ArgumentNullException("driver");

                // The C driver info is created first and attached to the driver before any of it
                // is read, so the readers below fill in the attached instance.
                driver.IviC = CreateIviCInfo(driver);

                // Attributes are read first. ReadIviCDriverElements moves the reader off the
                // IviCDriver start tag.
                ReadIviCDriverAttributes(reader, driver.IviC);
                ReadIviCDriverElements(reader, driver.IviC);
            }

            /// <summary>
            /// Read the IviCDriver attributes from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="info">The <see cref="IviCInfo"/> to assign the values to.</param>
            protected virtual void ReadIviCDriverAttributes(XmlReader reader, IviC.IviCInfo info)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (info == null) throw new ArgumentNullException("info");

                // The C driver uses the same attribute reader as the driver as a whole.
                ReadDriverAttributes(reader, info);
            }

            /// <summary>
            /// Read the IviCDriver elements from the <paramref name="reader"/>.
            /// </summary>
            /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
            /// <param name="info">The <see cref="IviCInfo"/> to assign the values to.</param>
            protected virtual void ReadIviCDriverElements(XmlReader reader, IviC.IviCInfo info)
            {
                if (reader == null) throw new ArgumentNullException("reader");
                if (info == null) throw new ArgumentNullException("info");

                // An empty IviCDriver element leaves the info with only its attributes filled in.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement("IviCDriver", Namespace);
                // ReadIviCDriverElement must move past each child for this loop to reach the
                // closing tag.
                while (reader.Name != "IviCDriver")
                {
                    ReadIviCDriverElement(reader, info);
                }
                reader.ReadEndElement();
            }

            #endregion
        
        #endregion
    }
}

#region Using Directives

using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

using ZennoVex.Nimbus.IviC;

#endregion

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    ///   Base class for serialization classes.
    /// </summary>
    public abstract partial class XmlImporter
    {
        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific function or attribute base
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="funcOrAttr">
        ///   The IVI-specific function or attribute the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific function or attribute.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionAndAttributeBaseAttributes(XmlReader reader, IviCFunctionAndAttributeBase funcOrAttr)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));
            
            if (funcOrAttr == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓞᓗᓌᒸᓛᒪᓝᓝᓛ"));

            // The generic node attributes are read first, then the fields shared by functions and
            // attributes. Overrides that call the base keep this order.
            ReadIviCNodeAttributes(reader, funcOrAttr);

            funcOrAttr.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            // Boolean.Parse throws ArgumentNullException when the attribute is missing and
            // FormatException for any text other than true or false. It ignores case and
            // surrounding whitespace, so " TRUE " is read as true.
            funcOrAttr.Excluded = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒮᓡᓌᓕᓞᓍᓎᓍ")));
            funcOrAttr.UseStandardPreamble = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒾᓜᓎᒼᓝᓊᓗᓍᓊᓛᓍᒹᓛᓎᓊᓖᓋᓕᓎ")));
            funcOrAttr.Published = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒹᓞᓋᓕᓒᓜᓑᓎᓍ")));
            
            // This is optional, so a missing or empty attribute leaves
            // AssociatedRepeatedCapability as it was instead of throwing.
            string assocRepeatedCapability = reader.GetAttribute(StringDecoder.Decode("ᒻᓎᓙᒬᓊᓙᒻᓎᓏ"));
            if (!String.IsNullOrEmpty(assocRepeatedCapability))
            {
                // Only the name is filled in here. Nothing else on the new object is read from
                // this element.
                funcOrAttr.AssociatedRepeatedCapability = new RepeatedCapability();
                funcOrAttr.AssociatedRepeatedCapability.Name = assocRepeatedCapability;
            }

            string implStyle = reader.GetAttribute(StringDecoder.Decode("ᒲᓖᓙᓕᒼᓝᓢᓕᓎ"));
            // An empty or missing style leaves the current ImplementationStyle unchanged. Any
            // other value must be a name ImplementationStyle defines.
            if (!String.IsNullOrEmpty(implStyle))
                funcOrAttr.ImplementationStyle = (ImplementationStyle) Enum.Parse(typeof(ImplementationStyle), implStyle);

            string iviSpecClass = reader.GetAttribute(StringDecoder.Decode("ᒲᓟᓒᒼᓙᓎᓌᒻᓎᓏ"));
            // An empty or missing value leaves IviSpecification unset. Only the name of the new
            // object is taken from the XML.
            if (!String.IsNullOrEmpty(iviSpecClass))
            {
                funcOrAttr.IviSpecification = new InstrumentClassInfo();
                funcOrAttr.IviSpecification.Name = iviSpecClass;
            }

            string capGroup = reader.GetAttribute(StringDecoder.Decode("ᒬᓊᓙᓊᓋᓒᓕᓒᓝᓢᒰᓛᓘᓞᓙᒻᓎᓏ"));
            // CapabilityGroup is optional in the same way. Only its name is stored.
            if (!String.IsNullOrEmpty(capGroup))
            {
                funcOrAttr.CapabilityGroup = new CapabilityGroup();
                funcOrAttr.CapabilityGroup.Name = capGroup;
            }
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific function from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="func">
        ///   The IVI-specific function the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific function.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionAttributes(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (func == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓞᓗᓌ"));

            // The shared fields (name, flags and referenced objects) come from the base reader
            // first. Only the kind is specific to functions.
            ReadIviCFunctionAndAttributeBaseAttributes(reader, func);

            // Enum.Parse throws ArgumentNullException when the attribute is missing and
            // ArgumentException for a name FunctionKind does not define. Matching is
            // case-sensitive. A numeric string is accepted even if no member has that value.
            func.Kind = (FunctionKind) Enum.Parse(typeof(FunctionKind), reader.GetAttribute(StringDecoder.Decode("ᒴᓒᓗᓍ")));
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific function from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="func">
        ///   The IVI-specific function the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific function.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionElements(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));
            
            if (func == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓞᓗᓌ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // The attributes have to be read before this call, because once the reader moves past
            // the start tag GetAttribute no longer sees them. This throws XmlException if the
            // element has a different name or is not in Namespace.
            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒯᓞᓗᓌᓝᓒᓘᓗ"), Namespace);
            
            // This loop stops at the first node whose name matches the element's own name, which
            // is normally its end tag. Each call must move the reader past the current child, or
            // the loop keeps seeing the same node and never ends. A nested element with this same
            // name would also end the loop early.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒯᓞᓗᓌᓝᓒᓘᓗ")) // Do until the IviCFunction end tag
                ReadIviCFunctionElement(reader, func);
            
            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads the XML element belonging to an IVI-specific function or attribute base
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="funcOrAttr">
        ///   The hierarchy node the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific function or attribute.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionAndAttributeBaseElement(XmlReader reader, IviCFunctionAndAttributeBase funcOrAttr)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (funcOrAttr == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓞᓗᓌᒸᓛᒪᓝᓝᓛ"));

            // The name is captured once so that every comparison below tests the same node.
            string elementName = reader.Name;

            // Only these two child elements are handled. Any other name is skipped, so the
            // caller's loop still moves on.
            if (elementName == StringDecoder.Decode("ᒼᓞᓙᓙᓘᓛᓝᓎᓍ"))
                ReadSupported(reader, funcOrAttr.SupportedMap);

            else if (elementName == StringDecoder.Decode("ᒬᓞᓜᓝᓘᓖᒯᓒᓎᓕᓍ"))
                ReadCustomField(reader, funcOrAttr.CustomFields);

            else
                reader.Skip();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific function into the
        ///   specified <see cref="IviCFunction"/>.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="func">
        ///   The IVI-specific function the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific function.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionElement(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (func == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓞᓗᓌ"));

            // Function-specific children are matched first, and everything else goes to the shared
            // handler. An override that adds names should keep that fallback.
            string elementName = reader.Name;

            // This element is specific to functions. Attributes handle their own instrument
            // command element in ReadIviCAttributeElement.
            if (elementName == StringDecoder.Decode("ᒶᓎᓝᓑᓘᓍᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒬᓘᓖᓖᓊᓗᓍ"))
                ReadMethodInstrumentCommand(reader, func.InstrumentCommandMap);

            else if (elementName == StringDecoder.Decode("ᒲᓟᓒᒬᒯᓞᓗᓌᓝᓒᓘᓗᒹᓊᓛᓊᓖᓎᓝᓎᓛ"))
                ReadIviCFunctionParameter(reader, func);

            else if (elementName == StringDecoder.Decode("ᒼᓝᓊᓝᓎᒬᓊᓌᓑᓎ"))
                ReadStateCache(reader, func.Cache);

            else
                ReadIviCFunctionAndAttributeBaseElement(reader, func);
        }
        
        /// <summary>
        ///   Reads an XML element as an IVI-specific function parameter node into an
        ///   instance of <see cref="IviCFunctionParameter"/> and adds it to the
        ///   <see cref="IviCFunction"/> represented by the specified
        ///   <see cref="IviCFunction"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="parentFunc">
        ///   The hierarchy node the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific function.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionParameter(XmlReader reader, IviCFunction parentFunc)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (parentFunc == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓎᓗᓝᒯᓞᓗᓌ"));

            // ParentFunction is set before any reading, so overrides of the attribute and element
            // readers can already use it.
            var param = new IviCFunctionParameter();
            param.ParentFunction = parentFunc;
            
            // The attributes must be read before the elements. The element reader moves the reader
            // past the start tag.
            ReadIviCFunctionParameterAttributes(reader, param);
            ReadIviCFunctionParameterElements(reader, param);

            // The parameter is added only after both reads succeed. If either throws, the
            // parameter is not added to Parameters.
            parentFunc.Parameters.Add(param);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific function parameter
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="param">
        ///   The IVI-specific function parameter the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific function parameter.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionParameterAttributes(XmlReader reader, IviCFunctionParameter param)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (param == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓊᓖ"));

            // GetAttribute returns null for a missing attribute, so Name may be null here without
            // an error. The fields parsed below do throw when missing.
            param.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));

            param.Direction = (ParameterDirection) Enum.Parse(typeof(ParameterDirection), reader.GetAttribute(StringDecoder.Decode("ᒭᓒᓛᓎᓌᓝᓒᓘᓗ")));
            // Boolean.Parse requires the attribute. A missing IsArray value throws
            // ArgumentNullException.
            param.IsArray = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒲᓜᒪᓛᓛᓊᓢ")));
            // The attribute key for the kind is shared with the function and attribute readers,
            // but here it is parsed into ParameterKind.
            param.Kind = (ParameterKind) Enum.Parse(typeof(ParameterKind), reader.GetAttribute(StringDecoder.Decode("ᒴᓒᓗᓍ")));
            param.AllowNull = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒪᓕᓕᓘᓠᒷᓞᓕᓕ")));

            // The Guid constructor throws ArgumentNullException when the attribute is missing and
            // FormatException when it is not a recognised Guid layout.
            param.Id = new Guid(reader.GetAttribute(StringDecoder.Decode("ᒲᓍ")));
            // HelpSummary is optional and stays null when absent.
            param.HelpSummary = reader.GetAttribute(StringDecoder.Decode("ᒱᓎᓕᓙᒼᓞᓖᓖᓊᓛᓢ"));

            string typeString = reader.GetAttribute(StringDecoder.Decode("ᒽᓢᓙᓎᒻᓎᓏ"));
            // A type is optional. When present, only an IviCEnum carrying the name is created, and
            // no other enum data is read here.
            if (!String.IsNullOrEmpty(typeString))
            {
                param.Type = new IviCEnum();
                param.Type.Name = typeString;
            }

            string bufSize = reader.GetAttribute(StringDecoder.Decode("ᒫᓞᓏᓏᓎᓛᒼᓒᓣᓎᒹᓊᓛᓊᓖᒻᓎᓏ"));
            // The buffer-size reference holds only the name of another parameter. Nothing links it
            // to an entry in Parameters here.
            if (!String.IsNullOrEmpty(bufSize))
            {
                param.BufferSizeParameter = new IviCFunctionParameter();
                param.BufferSizeParameter.Name = bufSize;
            }

            string actSize = reader.GetAttribute(StringDecoder.Decode("ᒪᓌᓝᓞᓊᓕᒼᓒᓣᓎᒹᓊᓛᓊᓖᒻᓎᓏ"));
            // The actual-size reference is handled the same way: a new parameter object that holds
            // only the name.
            if (!String.IsNullOrEmpty(actSize))
            {
                param.ActualSizeParameter = new IviCFunctionParameter();
                param.ActualSizeParameter.Name = actSize;
            }
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific function parameter
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="param">
        ///   The IVI-specific function parameter the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific function parameter.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionParameterElements(XmlReader reader, IviCFunctionParameter param)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (param == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓊᓖ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // The start tag must match the parameter element name in Namespace, or XmlException is
            // thrown.
            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒯᓞᓗᓌᓝᓒᓘᓗᒹᓊᓛᓊᓖᓎᓝᓎᓛ"), Namespace);
            
            // The base per-child handler skips each child element. An override that reads one
            // must consume it, or this loop never ends.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒯᓞᓗᓌᓝᓒᓘᓗᒹᓊᓛᓊᓖᓎᓝᓎᓛ")) // Do until the IviCFunctionParameter end tag
                ReadIviCFunctionParameterElement(reader, param);
            
            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific function parameter.
        ///   The base implementation skips it.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="param">
        ///   The IVI-specific function parameter the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific function parameter.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCFunctionParameterElement(XmlReader reader, IviCFunctionParameter param)
        {
            reader.Skip();
        }

        /// <summary>
        ///   Reads an XML element as an attribute node into an instance of
        ///   <see cref="IviCAttribute"/> and adds it to the branch represented by
        ///   the specified <see cref="IviCBranchNode"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="parentNode">
        ///   The hierarchy node the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific branch node.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCAttribute(XmlReader reader, IviCBranchNode parentNode)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (parentNode == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓎᓗᓝᒷᓘᓍᓎ"));

            var attr = new IviCAttribute();
            // The library is copied from the parent branch before reading, so the attribute
            // belongs to the same library as its branch.
            attr.Library = parentNode.Library;
            attr.ParentBranch = parentNode;

            // The attributes are read first, while the reader is still on the start tag.
            ReadIviCAttributeAttributes(reader, attr);
            ReadIviCAttributeElements(reader, attr);

            // The attribute is added to the branch only after it has been read completely.
            parentNode.Attributes.Add(attr);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific attribute from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="attr">
        ///   The IVI-specific attribute the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific attribute.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCAttributeAttributes(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (attr == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓊᓝᓝᓛ"));

            // The shared function/attribute fields are filled first. The kind is read again below
            // as AttributeKind.
            ReadIviCFunctionAndAttributeBaseAttributes(reader, attr);

            // The invariant culture keeps the parse independent of the machine's locale. Integer
            // style allows a sign and surrounding whitespace, so "-12" gives -12. "1,000" throws
            // FormatException, a missing attribute throws ArgumentNullException, and a value
            // outside Int32 throws OverflowException.
            attr.AttributeIdOffset = Int32.Parse(reader.GetAttribute(StringDecoder.Decode("ᒪᓝᓝᓛᓒᓋᓞᓝᓎᒲᓍᒸᓏᓏᓜᓎᓝ")),
                CultureInfo.InvariantCulture);
            // The access value must be a name PropertyAccess defines. Matching is case-sensitive.
            attr.Access = (PropertyAccess) Enum.Parse(typeof(PropertyAccess), reader.GetAttribute(StringDecoder.Decode("ᒪᓌᓌᓎᓜᓜ")));
            attr.Kind = (AttributeKind) Enum.Parse(typeof(AttributeKind), reader.GetAttribute(StringDecoder.Decode("ᒴᓒᓗᓍ")));
            
            string typeString = reader.GetAttribute(StringDecoder.Decode("ᒽᓢᓙᓎᒻᓎᓏ"));
            // An empty or missing type leaves attr.Type unchanged.
            if (!String.IsNullOrEmpty(typeString))
            {
                attr.Type = new IviCEnum();
                attr.Type.Name = typeString;
            }
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific attribute from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="attr">
        ///   The IVI-specific attribute the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific attribute.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCAttributeElements(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));
            
            if (attr == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓊᓝᓝᓛ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒪᓝᓝᓛᓒᓋᓞᓝᓎ"), Namespace);
            
            // Every handler called for a child must consume that child. Otherwise this loop
            // repeats on the same node.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒪᓝᓝᓛᓒᓋᓞᓝᓎ")) // Do until the IviCAttribute end tag
                ReadIviCAttributeElement(reader, attr);

            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific attribute into the
        ///   specified <see cref="IviCAttribute"/>.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="attr">
        ///   The IVI-specific attribute the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific attribute.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCAttributeElement(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (attr == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓊᓝᓝᓛ"));

            string elementName = reader.Name;

            // Attribute-specific children are matched before the shared custom-field and supported
            // handling.
            if (elementName == StringDecoder.Decode("ᒹᓛᓘᓙᓎᓛᓝᓢᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒬᓘᓖᓖᓊᓗᓍ"))
                ReadPropertyInstrumentCommand(reader, attr.InstrumentCommandMap);

            else if (elementName == StringDecoder.Decode("ᒼᓝᓊᓝᓎᒬᓊᓌᓑᓎ"))
                ReadStateCache(reader, attr.Cache);

            else if (elementName == StringDecoder.Decode("ᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔ"))
                ReadRangeCheck(reader, attr.RangeCheck);

            else if (elementName == StringDecoder.Decode("ᒼᓒᓖᓞᓕᓊᓝᓒᓘᓗ"))
                ReadSimulation(reader, attr.Simulation);

            else
                ReadIviCFunctionAndAttributeBaseElement(reader, attr);
        }

        /// <summary>
        ///   Reads an XML element as an IVI-specific enum node into an instance of
        ///   <see cref="IviCEnum"/> and puts it in the class library represented by
        ///   the specified <see cref="IviCLibrary"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="library">
        ///   The class library the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific enum.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnum(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (library == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓕᓒᓋᓛᓊᓛᓢ"));

            var enm = new IviCEnum();
            // ParentLibrary is set before reading so that member readers can reach the enum's
            // library through it.
            enm.ParentLibrary = library;

            ReadIviCEnumAttributes(reader, enm);
            // The members are read here, so they are already in enm.Members before the enum is
            // added to the library.
            ReadIviCEnumElements(reader, enm);

            // The enum joins library.Enums only after its whole element has been read.
            library.Enums.Add(enm);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific enum from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="enm">
        ///   The IVI-specific enum the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific enum.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumAttributes(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (enm == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓎᓗᓖ"));

            // A missing name gives null rather than an error. The Id below is required.
            enm.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            enm.Id = new Guid(reader.GetAttribute(StringDecoder.Decode("ᒲᓍ")));
            enm.HelpSummary = reader.GetAttribute(StringDecoder.Decode("ᒱᓎᓕᓙᒼᓞᓖᓖᓊᓛᓢ"));

            string iviSpecClass = reader.GetAttribute(StringDecoder.Decode("ᒲᓟᓒᒼᓙᓎᓌᒻᓎᓏ"));
            // An empty or missing value leaves the enum's IviSpecification unset.
            if (!String.IsNullOrEmpty(iviSpecClass))
            {
                enm.IviSpecification = new InstrumentClassInfo();
                enm.IviSpecification.Name = iviSpecClass;
            }
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific enum from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="enm">
        ///   The IVI-specific enum the input element is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific enum.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumElements(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (enm == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓎᓗᓖ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒮᓗᓞᓖ"), Namespace);
            
            // Each child must be consumed by ReadIviCEnumElement. An unknown child name is
            // skipped.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒮᓗᓞᓖ")) // Do until the IviCEnum end tag
                ReadIviCEnumElement(reader, enm);

            reader.ReadEndElement();
        }
        
        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific enum into the
        ///   specified <see cref="IviCEnum"/>.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="enm">
        ///   The IVI-specific enum the input element is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific enum.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumElement(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (enm == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓎᓗᓖ"));

            string elementName = reader.Name;

            // Members and custom fields are the only children handled here. Any other element is
            // skipped.
            if (elementName == StringDecoder.Decode("ᒲᓟᓒᒬᒮᓗᓞᓖᒶᓎᓖᓋᓎᓛ"))
                ReadIviCEnumMember(reader, enm);

            else if (elementName == StringDecoder.Decode("ᒬᓞᓜᓝᓘᓖᒯᓒᓎᓕᓍ"))
                ReadCustomField(reader, enm.CustomFields);

            else
                reader.Skip();
        }

        /// <summary>
        ///   Reads an XML element as an IVI-specific enum member node into an
        ///   instance of <see cref="IviCEnumMember"/> and adds it to the
        ///   <see cref="IviCEnum"/> represented by the specified
        ///   <see cref="IviCEnum"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="parentEnum">
        ///   The IVI-specific enum the input element is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific enum.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumMember(XmlReader reader, IviCEnum parentEnum)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (parentEnum == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓎᓗᓝᒮᓗᓞᓖ"));

            // ParentEnum must be set before the attributes are read, because IsIviEnumMember
            // depends on the parent enum.
            var member = new IviCEnumMember {ParentEnum = parentEnum};
            ReadIviCEnumMemberAttributes(reader, member);
            // Member elements come after the attributes, since reading them moves past the start
            // tag.
            ReadIviCEnumMemberElements(reader, member);

            // The member is added only after it has been read without an exception.
            parentEnum.Members.Add(member);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific enum member from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="member">
        ///   The IVI-specific enum member the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific enum member.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumMemberAttributes(XmlReader reader, IviCEnumMember member)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (member == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓖᓋᓎᓛ"));

            member.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            // The value is parsed with the invariant culture. "-1" gives -1, and text outside the
            // Int32 range throws OverflowException.
            member.Value = Int32.Parse(reader.GetAttribute(StringDecoder.Decode("ᒿᓊᓕᓞᓎ")), CultureInfo.InvariantCulture);
            member.DisplayName = reader.GetAttribute(StringDecoder.Decode("ᒭᓒᓜᓙᓕᓊᓢᒷᓊᓖᓎ"));
            member.Excluded = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒮᓡᓌᓕᓞᓍᓎᓍ")));

            member.Id = new Guid(reader.GetAttribute(StringDecoder.Decode("ᒲᓍ")));
            member.HelpSummary = reader.GetAttribute(StringDecoder.Decode("ᒱᓎᓕᓙᒼᓞᓖᓖᓊᓛᓢ"));

            // Because && short-circuits, the flag attribute is read only when the parent is an IVI
            // enum. For other enums it may be missing, and the result is always false.
            member.IsIviEnumMember = member.ParentEnum.IsIviEnum &&
                Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒲᓜᒲᓟᓒᒮᓗᓞᓖᒶᓎᓖᓋᓎᓛ")));
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific enum member
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="member">
        ///   The IVI-specific enum member the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific enum member.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumMemberElements(XmlReader reader, IviCEnumMember member)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (member == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓖᓋᓎᓛ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒮᓗᓞᓖᒶᓎᓖᓋᓎᓛ"), Namespace);
            
            // The member's children are read until the reader reaches a node with the member
            // element's name.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒮᓗᓞᓖᒶᓎᓖᓋᓎᓛ")) // Do until the IviCEnumMember end tag
                ReadIviCEnumMemberElement(reader, member);
            
            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific enum member into the
        ///   specified <see cref="IviCEnumMember"/>.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="member">
        ///   The IVI-specific enum member the input element is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific enum member.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCEnumMemberElement(XmlReader reader, IviCEnumMember member)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (member == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓖᓋᓎᓛ"));

            // Only the instrument command child is handled. Any other child is skipped.
            if (reader.Name == StringDecoder.Decode("ᒮᓗᓞᓖᒶᓎᓖᓋᓎᓛᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒬᓘᓖᓖᓊᓗᓍ"))
                ReadEnumMemberInstrumentCommand(reader, member.InstrumentCommandMap);
            else
                reader.Skip();
        }

        /// <summary>
        ///   Reads an XML element as an IVI-specific error node into an instance of
        ///   <see cref="IviCError"/> and puts it in the class library represented by
        ///   the specified <see cref="IviCLibrary"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="library">
        ///   The class library the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific error.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCError(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (library == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓕᓒᓋᓛᓊᓛᓢ"));
            
            var error = new IviCError();
            // ParentLibrary is set before reading, like enums and warnings.
            error.ParentLibrary = library;

            ReadIviCErrorAttributes(reader, error);
            // The errors are added to the library only after both reads have finished.
            ReadIviCErrorElements(reader, error);
            
            library.Errors.Add(error);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific error from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="err">
        ///   The IVI-specific error the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific error.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCErrorAttributes(XmlReader reader, IviCError err)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (err == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓎᓛᓛ"));
            
            err.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            // ErrorCodeOffset is an integer parsed with the invariant culture. A missing value
            // throws ArgumentNullException.
            err.ErrorCodeOffset = Int32.Parse(reader.GetAttribute(StringDecoder.Decode("ᒮᓛᓛᓘᓛᒬᓘᓍᓎᒸᓏᓏᓜᓎᓝ")), CultureInfo.InvariantCulture);
            // The cross-class flag and the excluded flag are both required. A missing one throws
            // ArgumentNullException.
            err.IsCrossClassError = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒲᓜᒬᓛᓘᓜᓜᒬᓕᓊᓜᓜ")));
            err.Excluded = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒮᓡᓌᓕᓞᓍᓎᓍ")));
            // The message is optional and stays null when absent.
            err.ErrorMessage = reader.GetAttribute(StringDecoder.Decode("ᒶᓎᓜᓜᓊᓐᓎ"));

            err.Id = new Guid(reader.GetAttribute(StringDecoder.Decode("ᒲᓍ")));
            err.HelpSummary = reader.GetAttribute(StringDecoder.Decode("ᒱᓎᓕᓙᒼᓞᓖᓖᓊᓛᓢ"));
            
            string iviSpecClass = reader.GetAttribute(StringDecoder.Decode("ᒲᓟᓒᒼᓙᓎᓌᒻᓎᓏ"));
            // The specification reference is optional and holds only a name.
            if (!String.IsNullOrEmpty(iviSpecClass))
            {
                err.IviSpecification = new InstrumentClassInfo();
                err.IviSpecification.Name = iviSpecClass;
            }
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific error from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="err">
        ///   The IVI-specific error the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific error.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCErrorElements(XmlReader reader, IviCError err)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (err == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓎᓛᓛ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᒮᓛᓛᓘᓛ"), Namespace);
            
            // The base per-child handler for errors skips each child. An override that reads
            // children must consume them.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᒮᓛᓛᓘᓛ")) // Do until the IviCError end tag
                ReadIviCErrorElement(reader, err);
            
            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific error.
        ///   The base implementation skips it.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="err">
        ///   The IVI-specific error the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific error.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCErrorElement(XmlReader reader, IviCError err)
        {
            reader.Skip();
        }
        
        /// <summary>
        ///   Reads an XML element as an IVI-specific warning node into an instance of
        ///   <see cref="IviCWarning"/> and puts it in the class library represented by
        ///   the specified <see cref="IviCLibrary"/> node.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="library">
        ///   The class library the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific warning.
        ///   This method will generate an exception if an unexpected XML element is encountered.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCWarning(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (library == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓕᓒᓋᓛᓊᓛᓢ"));
            
            var warn = new IviCWarning();
            // The warning's ParentLibrary is set before its attributes are read.
            warn.ParentLibrary = library;

            ReadIviCWarningAttributes(reader, warn);
            ReadIviCWarningElements(reader, warn);

            // The warning is added only after it has been read completely.
            library.Warnings.Add(warn);
        }

        /// <summary>
        ///   Reads the XML attributes belonging to an IVI-specific warning
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="warn">
        ///   The IVI-specific warning the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific warning.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCWarningAttributes(XmlReader reader, IviCWarning warn)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (warn == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓠᓊᓛᓗ"));
            
            warn.Name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            // The warning code offset uses the same invariant integer parse as error codes.
            warn.WarningCodeOffset = Int32.Parse(reader.GetAttribute(StringDecoder.Decode("ᓀᓊᓛᓗᓒᓗᓐᒬᓘᓍᓎᒸᓏᓏᓜᓎᓝ")), CultureInfo.InvariantCulture);
            // This flag is read from the same attribute key as the error's cross-class flag.
            warn.IsCrossClassWarning = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒲᓜᒬᓛᓘᓜᓜᒬᓕᓊᓜᓜ")));
            warn.Excluded = Boolean.Parse(reader.GetAttribute(StringDecoder.Decode("ᒮᓡᓌᓕᓞᓍᓎᓍ")));
            // A missing message leaves Message null.
            warn.Message = reader.GetAttribute(StringDecoder.Decode("ᒶᓎᓜᓜᓊᓐᓎ"));

            warn.Id = new Guid(reader.GetAttribute(StringDecoder.Decode("ᒲᓍ")));
            warn.HelpSummary = reader.GetAttribute(StringDecoder.Decode("ᒱᓎᓕᓙᒼᓞᓖᓖᓊᓛᓢ"));
            
            string iviSpecClass = reader.GetAttribute(StringDecoder.Decode("ᒲᓟᓒᒼᓙᓎᓌᒻᓎᓏ"));
            // The specification reference is optional here as well.
            if (!String.IsNullOrEmpty(iviSpecClass))
            {
                warn.IviSpecification = new InstrumentClassInfo();
                warn.IviSpecification.Name = iviSpecClass;
            }
        }

        /// <summary>
        ///   Reads the XML elements belonging to an IVI-specific warning
        ///   from the XML reader.
        /// </summary>
        ///
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="warn">
        ///   The IVI-specific warning the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of an IVI-specific warning.
        ///   This method will generate an exception if an expected XML element is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCWarningElements(XmlReader reader, IviCWarning warn)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (warn == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓠᓊᓛᓗ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(StringDecoder.Decode("ᒲᓟᓒᒬᓀᓊᓛᓗᓒᓗᓐ"), Namespace);
            
            // The base per-child handler for warnings skips each child. An override that reads
            // children must consume them.
            while (reader.Name != StringDecoder.Decode("ᒲᓟᓒᒬᓀᓊᓛᓗᓒᓗᓐ")) // Do until the IviCWarning end tag
                ReadIviCWarningElement(reader, warn);
            
            reader.ReadEndElement();
        }

        /// <summary>
        ///   Reads an XML element that is a child of an IVI-specific warning.
        ///   The base implementation skips it.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="warn">
        ///   The IVI-specific warning the input metadata is describing.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which is a child of an IVI-specific warning.
        ///   </note>
        /// </remarks>
        protected virtual void ReadIviCWarningElement(XmlReader reader, IviCWarning warn)
        {
            reader.Skip();
        }
        
        /// <summary>
        ///   Reads the XML attributes belonging to a custom field
        ///   from the XML reader.
        /// </summary>
        /// <param name="reader">
        ///   A reader connected to the input stream containing the object model metadata.
        /// </param>
        /// <param name="fields">
        ///   The collection of custom fields.
        /// </param>
        /// 
        /// <remarks>
        ///   <note type="caution">
        ///   This method does not verify that it is called at an appropriate node in the XML
        ///   document. The caller must ensure that the reader is positioned at a node
        ///   which has attributes like those of a custom field.
        ///   This method will generate an exception if an expected XML attribute is missing.
        ///   </note>
        /// </remarks>
        protected virtual void ReadCustomField(XmlReader reader, Dictionary<string, string> fields)
        {
            if (reader == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓊᓍᓎᓛ"));

            if (fields == null)
                throw new ArgumentNullException(StringDecoder.Decode("ᓏᓒᓎᓕᓍᓜ"));

            // Name and value must be captured before the reader moves, because after that the
            // attributes are no longer available.
            string name = reader.GetAttribute(StringDecoder.Decode("ᒷᓊᓖᓎ"));
            // The value may be missing, in which case null is stored as the field's value.
            string value = reader.GetAttribute(StringDecoder.Decode("ᒿᓊᓕᓞᓎ"));

            // Check whether the element has any inner nodes.
            if (reader.IsEmptyElement)
                reader.Read();
            else
            {
                // A non-empty custom field may hold only whitespace. Any child element or text
                // makes ReadEndElement throw XmlException.
                reader.ReadStartElement(StringDecoder.Decode("ᒬᓞᓜᓝᓘᓖᒯᓒᓎᓕᓍ"), Namespace);
                reader.ReadEndElement();
            }

            // The indexer replaces an existing entry, so a repeated name keeps the last value
            // read. A missing name is null, and the Dictionary indexer throws
            // ArgumentNullException on a null key.
            fields[name] = value;
        }
    }
}

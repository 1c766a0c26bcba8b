/*
 * Reads the IVI-C portion of a driver description from XML into the object model: a library with
 * its prefix and code bases, a tree of branches holding functions and attributes, enums with their
 * members, and error and warning entries. Each element is handled by a Read…Attributes step, which
 * fills fields from the start tag while the reader still sits on it, then a Read…Elements step,
 * which consumes the element's content and end tag and dispatches each child to a Read…Element
 * switch. Every object is given its parent links before it is read and is added to its parent's
 * collection only after both steps succeed. All methods share one forward-only XmlReader, so each
 * handler must leave it just past the element it handled.
 */
namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    using System;
    using System.Globalization;
    using System.Xml;
    using ZennoVex.IviDriver.ObjectModel.IviC;

    public abstract partial class XmlImporterBase
    {
        /// <summary>
        /// Routes one child of the driver element: only the library element is handled here, and
        /// every other name goes to the general driver reader, so IVI-C and common content can be
        /// mixed in one parent.
        /// </summary>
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

            switch (reader.Name)
            {
                case "ivic:library":
                    // The library object comes from info and is filled in place; no new library is
                    // created.
                    this.ReadIviCLibrary(reader, info.Library);
                    break;

                default:
                    this.ReadDriverElement(reader, info);
                    break;
            }
        }

        /// <summary>
        /// The attributes must be read first, because reading the elements moves the reader off the
        /// start tag, after which GetAttribute no longer sees the library's attributes.
        /// </summary>
        protected virtual void ReadIviCLibrary(XmlReader reader, IviCLibrary library)
        {
            this.ReadIviCLibraryAttributes(reader, library);
            this.ReadIviCLibraryElements(reader, library);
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

            // GetAttribute returns null when the attribute is absent, so Prefix can be null.
            library.Prefix = reader.GetAttribute("prefix");
            // Each of the three bases is required: a missing attribute makes uint.Parse throw
            // ArgumentNullException, and a negative, non-numeric or too-large value throws
            // FormatException or OverflowException. The invariant culture keeps parsing
            // independent of the thread's culture, so "1000" always gives 1000.
            library.AttributeIdBase = uint.Parse(
                reader.GetAttribute("attributeIdBase"), CultureInfo.InvariantCulture);
            library.ErrorCodeBase = uint.Parse(reader.GetAttribute("errorCodeBase"), CultureInfo.InvariantCulture);
            library.WarningCodeBase = uint.Parse(reader.GetAttribute("warningCodeBase"), CultureInfo.InvariantCulture);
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

            // A self-closing library tag has no end tag to match, so the reader only steps past
            // it; ReadStartElement and ReadEndElement would fail on it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Checks the local name and namespace and moves onto the first child; the loop then
            // runs until the reader reaches the library's end tag, which is matched by its
            // qualified name including the ivic prefix.
            reader.ReadStartElement("library", this.Namespace);
            while (reader.Name != "ivic:library")
            {
                // Each call must move the reader forward, either by a handler consuming a whole
                // child or by Skip, or the loop would not progress.
                this.ReadIviCLibraryElement(reader, library);
            }

            // Consumes the library end tag, leaving the reader on the node after the library.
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

            // Elements and other nodes not listed here are skipped by this method.
            switch (reader.Name)
            {
                case "ivic:branch":
                    // A branch directly under the library is read into the library's existing root
                    // node rather than into a new child branch.
                    this.ReadIviCBranch(reader, library);
                    break;

                case "ivic:enum":
                    this.ReadIviCEnum(reader, library);
                    break;

                case "ivic:error":
                    this.ReadIviCError(reader, library);
                    break;

                case "ivic:warning":
                    this.ReadIviCWarning(reader, library);
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Fills the library's root branch from a top-level branch element, so its attributes and
        /// children land on RootNode instead of creating a node.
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

            this.ReadIviCBranchAttributes(reader, library.RootNode);
            this.ReadIviCBranchElements(reader, library.RootNode);
        }

        /// <summary>
        /// Builds a nested branch under parentNode. The library link is copied from the parent so
        /// every node in the tree points at the same library.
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

            var branch = new IviCBranchNode();
            branch.ParentLibrary = parentNode.ParentLibrary;
            branch.ParentNode = parentNode;
            this.ReadIviCBranchAttributes(reader, branch);
            this.ReadIviCBranchElements(reader, branch);
            // The branch is added only after its whole subtree is read, so an exception while
            // reading leaves the parent's collection unchanged.
            parentNode.Branches.Add(branch);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        protected virtual void ReadIviCBranchAttributes(XmlReader reader, IviCBranchNode branch)
        {
            // we don't add any properties that can identify this as a branch node
            this.ReadIviCNodeAttributes(reader, branch);
        }

        /// <summary>
        /// Reads the attributes shared by branches, functions and attributes. Missing displayName
        /// or helpSummary yields null.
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

            node.DisplayName = reader.GetAttribute("displayName");
            node.HelpSummary = reader.GetAttribute("helpSummary");
            string value = reader.GetAttribute("iviInstrumentClassInfo");
            // Only a non-empty name creates the specification object, which holds just that name;
            // an absent or empty attribute leaves IviSpecification as it was.
            if (!string.IsNullOrEmpty(value))
            {
                node.IviSpecification = new IviInstrumentClassInfo();
                node.IviSpecification.Name = value;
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

            // Self-closing branch: nothing to descend into, so only the tag is consumed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Depth is used instead of the element name because nested branches share the name
            // ivic:branch, so a name check would stop at the first nested branch. After
            // ReadStartElement the children sit at parentDepth + 1 and the closing tag returns to
            // parentDepth; for example, with the branch at depth 2, children are at depth 3 and
            // the loop ends at the end tag at depth 2.
            int parentDepth = reader.Depth;
            reader.ReadStartElement("branch", this.Namespace);
            while (reader.Depth != parentDepth)
            {
                this.ReadIviCBranchElement(reader, branch);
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

            // Nested branches recurse through ReadIviCBranch, so arbitrarily deep trees are read
            // with one stack frame per level; unknown children are skipped along with their whole
            // subtree.
            switch (reader.Name)
            {
                case "ivic:branch":
                    this.ReadIviCBranch(reader, branch);
                    break;

                case "ivic:function":
                    this.ReadIviCFunction(reader, branch);
                    break;

                case "ivic:attribute":
                    this.ReadIviCAttribute(reader, branch);
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Creates a function under the given branch, links it to the branch's library and parent,
        /// and adds it after its attributes and children are read.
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

            var func = new IviCFunction();
            func.ParentLibrary = parentNode.ParentLibrary;
            func.ParentNode = parentNode;
            this.ReadIviCFunctionAttributes(reader, func);
            this.ReadIviCFunctionElements(reader, func);
            parentNode.Functions.Add(func);
        }

        protected virtual void ReadIviCFunctionAttributes(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // Shared node attributes are read first, so later assignments in this method can
            // overwrite them; iviInstrumentClassInfo is read again below with the same result.
            this.ReadIviCNodeAttributes(reader, func);
            func.Name = reader.GetAttribute("name");
            // kind, excluded and published are required: a null value throws
            // ArgumentNullException, and Enum.Parse matches member names case-sensitively.
            // bool.Parse accepts only "true" or "false" in any letter case, so "1" or "yes" throw
            // FormatException.
            func.Kind = (FunctionKind)Enum.Parse(typeof(FunctionKind), reader.GetAttribute("kind"));
            func.Excluded = bool.Parse(reader.GetAttribute("excluded"));
            func.Published = bool.Parse(reader.GetAttribute("published"));
            // Each optional reference below creates a new object carrying only the name from the
            // attribute; no lookup against objects already read happens here, and an absent or
            // empty attribute leaves the property untouched.
            string value = reader.GetAttribute("iviCom-methodOrProperty");
            if (!string.IsNullOrEmpty(value))
            {
                func.IviComMethodOrProperty = new ZennoVex.IviDriver.ObjectModel.IviCom.IviComMethod();
                func.IviComMethodOrProperty.Name = value;
            }

            value = reader.GetAttribute("associatedRepeatedCapability");
            if (!string.IsNullOrEmpty(value))
            {
                func.AssociatedRepeatedCapability = new RepeatedCapability();
                func.AssociatedRepeatedCapability.Name = value;
            }

            value = reader.GetAttribute("implementationStyle");
            if (!string.IsNullOrEmpty(value))
            {
                // Unlike kind, implementationStyle is optional, and Enum.Parse runs only when the
                // attribute has text.
                func.ImplementationStyle =
                    (ImplementationStyle)Enum.Parse(typeof(ImplementationStyle), value);
            }

            value = reader.GetAttribute("iviInstrumentClassInfo");
            if (!string.IsNullOrEmpty(value))
            {
                func.IviSpecification = new IviInstrumentClassInfo();
                func.IviSpecification.Name = value;
            }

            value = reader.GetAttribute("capabilityGroup");
            if (!string.IsNullOrEmpty(value))
            {
                func.CapabilityGroup = new CapabilityGroup();
                func.CapabilityGroup.Name = value;
            }
        }

        protected virtual void ReadIviCFunctionElements(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // Self-closing function: it has no children and no end tag, so only the tag is
            // consumed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Enters the function and reads children until the reader reaches the function's end
            // tag, matched by the qualified name ivic:function.
            reader.ReadStartElement("function", this.Namespace);
            while (reader.Name != "ivic:function")
            {
                this.ReadIviCFunctionElement(reader, func);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviCFunctionElement(XmlReader reader, IviCFunction func)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // Each ivic:function-parameters element yields one parameter; custom fields go into
            // the function's own CustomFields collection.
            switch (reader.Name)
            {
                case "ivic:function-parameters":
                    this.ReadIviCFunctionParameter(reader, func);
                    break;

                case "ivic:custom-field":
                    this.ReadCustomField(reader, func.CustomFields);
                    break;
            }
        }

        /// <summary>
        /// Builds one parameter, links it back to its function, and appends it, so parameters keep
        /// the order they have in the document.
        /// </summary>
        protected virtual void ReadIviCFunctionParameter(XmlReader reader, IviCFunction parentFunc)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (parentFunc == null)
            {
                throw new ArgumentNullException("parentFunc");
            }

            var param = new IviCFunctionParameter();
            param.ParentFunction = parentFunc;
            this.ReadIviCFunctionParameterAttributes(reader, param);
            this.ReadIviCFunctionParameterElements(reader, param);
            parentFunc.Parameters.Add(param);
        }

        protected virtual void ReadIviCFunctionParameterAttributes(XmlReader reader, IviCFunctionParameter param)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            // name and helpSummary may be null, but direction, array, kind and allowNull are
            // required: a missing one throws, and the enum names must match exactly in letter
            // case.
            param.Name = reader.GetAttribute("name");
            param.Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), reader.GetAttribute("direction"));
            param.IsArray = bool.Parse(reader.GetAttribute("array"));
            param.Kind = (ParameterKind)Enum.Parse(typeof(ParameterKind), reader.GetAttribute("kind"));
            param.AllowNull = bool.Parse(reader.GetAttribute("allowNull"));
            param.HelpSummary = reader.GetAttribute("helpSummary");
            string value = reader.GetAttribute("iviCom-parameter");
            if (!string.IsNullOrEmpty(value))
            {
                param.IviComParameter = new ZennoVex.IviDriver.ObjectModel.IviCom.IviComParameter();
                param.IviComParameter.Name = value;
            }

            // The type attribute becomes a new enum object holding only that name, not a reference
            // to an enum read elsewhere in the library.
            value = reader.GetAttribute("type");
            if (!string.IsNullOrEmpty(value))
            {
                param.Type = new IviCEnum();
                param.Type.Name = value;
            }

            // The buffer-size and actual-size links are new parameter objects carrying only the
            // referenced name; they are not tied to any parameter in the function's Parameters
            // list.
            value = reader.GetAttribute("buffer-size-parameter");
            if (!string.IsNullOrEmpty(value))
            {
                param.BufferSizeParameter = new IviCFunctionParameter();
                param.BufferSizeParameter.Name = value;
            }

            value = reader.GetAttribute("actual-size-parameter");
            if (!string.IsNullOrEmpty(value))
            {
                param.ActualSizeParameter = new IviCFunctionParameter();
                param.ActualSizeParameter.Name = value;
            }
        }

        protected virtual void ReadIviCFunctionParameterElements(XmlReader reader, IviCFunctionParameter param)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            // Self-closing parameter: only the tag is consumed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Reads the parameter's content until its own end tag, matched by the qualified name.
            reader.ReadStartElement("function-parameters", this.Namespace);
            while (reader.Name != "ivic:function-parameters")
            {
                this.ReadIviCFunctionParameterElement(reader, param);
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads nothing; the loop that calls it relies on it to move the reader, so an override
        /// must consume the current node.
        /// </summary>
        protected virtual void ReadIviCFunctionParameterElement(XmlReader reader, IviCFunctionParameter param)
        {
        }

        /// <summary>
        /// Creates an attribute node under the branch with the same parent and library links as
        /// functions, added only after it has been read fully.
        /// </summary>
        protected virtual void ReadIviCAttribute(XmlReader reader, IviCBranchNode parentNode)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            var attr = new IviCAttribute();
            attr.ParentLibrary = parentNode.ParentLibrary;
            attr.ParentNode = parentNode;
            this.ReadIviCAttributeAttributes(reader, attr);
            this.ReadIviCAttributeElements(reader, attr);
            parentNode.Attributes.Add(attr);
        }

        protected virtual void ReadIviCAttributeAttributes(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            this.ReadIviCNodeAttributes(reader, attr);
            attr.Name = reader.GetAttribute("name");
            // The offset is parsed as a signed int, unlike the unsigned library bases, so "-3"
            // parses to -3 while "abc" or a missing value throws.
            attr.AttributeIdOffset = int.Parse(
                reader.GetAttribute("attributeIdOffset"), CultureInfo.InvariantCulture);
            // access, kind, excluded and published are required, with the same case-sensitive enum
            // parsing and true/false rule as for functions.
            attr.Access = (PropertyAccess)Enum.Parse(typeof(PropertyAccess), reader.GetAttribute("access"));
            attr.Kind = (AttributeKind)Enum.Parse(typeof(AttributeKind), reader.GetAttribute("kind"));
            attr.Excluded = bool.Parse(reader.GetAttribute("excluded"));
            attr.Published = bool.Parse(reader.GetAttribute("published"));
            // Optional references follow: each non-empty attribute creates a new object with only
            // its name set, and empty or missing ones leave the property unchanged.
            string value = reader.GetAttribute("type");
            if (!string.IsNullOrEmpty(value))
            {
                attr.Type = new IviCEnum();
                attr.Type.Name = value;
            }

            value = reader.GetAttribute("iviCom-property");
            if (!string.IsNullOrEmpty(value))
            {
                attr.IviComProperty = new ZennoVex.IviDriver.ObjectModel.IviCom.IviComProperty();
                attr.IviComProperty.Name = value;
            }

            value = reader.GetAttribute("associatedRepeatedCapability");
            if (!string.IsNullOrEmpty(value))
            {
                attr.AssociatedRepeatedCapability = new RepeatedCapability();
                attr.AssociatedRepeatedCapability.Name = value;
            }

            value = reader.GetAttribute("implementationStyle");
            if (!string.IsNullOrEmpty(value))
            {
                attr.ImplementationStyle =
                    (ImplementationStyle)Enum.Parse(typeof(ImplementationStyle), value);
            }

            value = reader.GetAttribute("iviInstrumentClassInfo");
            if (!string.IsNullOrEmpty(value))
            {
                attr.IviSpecification = new IviInstrumentClassInfo();
                attr.IviSpecification.Name = value;
            }

            value = reader.GetAttribute("capabilityGroup");
            if (!string.IsNullOrEmpty(value))
            {
                attr.CapabilityGroup = new CapabilityGroup();
                attr.CapabilityGroup.Name = value;
            }
        }

        protected virtual void ReadIviCAttributeElements(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            // Self-closing attribute: only the tag is consumed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Reads children until the attribute's end tag, matched by its qualified name.
            reader.ReadStartElement("attribute", this.Namespace);
            while (reader.Name != "ivic:attribute")
            {
                this.ReadIviCAttributeElement(reader, attr);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviCAttributeElement(XmlReader reader, IviCAttribute attr)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            // Only custom fields are read here, into the attribute's own CustomFields collection.
            switch (reader.Name)
            {
                case "ivic:custom-field":
                    this.ReadCustomField(reader, attr.CustomFields);
                    break;
            }
        }

        /// <summary>
        /// Enums belong directly to the library, not to a branch, so the parent is the library and
        /// the enum is appended to library.Enums once read.
        /// </summary>
        protected virtual void ReadIviCEnum(XmlReader reader, IviCLibrary library)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (library == null)
            {
                throw new ArgumentNullException("library");
            }

            var enm = new IviCEnum();
            enm.ParentLibrary = library;
            this.ReadIviCEnumAttributes(reader, enm);
            this.ReadIviCEnumElements(reader, enm);
            library.Enums.Add(enm);
        }

        protected virtual void ReadIviCEnumAttributes(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            // name and helpSummary are optional and may be null; the two references below are
            // created only for non-empty values and hold just the name.
            enm.Name = reader.GetAttribute("name");
            enm.HelpSummary = reader.GetAttribute("helpSummary");
            string value = reader.GetAttribute("iviCom-enum");
            if (!string.IsNullOrEmpty(value))
            {
                enm.IviComEnum = new ZennoVex.IviDriver.ObjectModel.IviCom.IviComEnum();
                enm.IviComEnum.Name = value;
            }

            value = reader.GetAttribute("iviInstrumentClassInfo");
            if (!string.IsNullOrEmpty(value))
            {
                enm.IviSpecification = new IviInstrumentClassInfo();
                enm.IviSpecification.Name = value;
            }
        }

        protected virtual void ReadIviCEnumElements(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            // Self-closing enum: it has no members, so only the tag is consumed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Reads members until the enum's end tag, matched by the qualified name ivic:enum.
            reader.ReadStartElement("enum", this.Namespace);
            while (reader.Name != "ivic:enum")
            {
                this.ReadIviCEnumElement(reader, enm);
            }

            reader.ReadEndElement();
        }

        protected virtual void ReadIviCEnumElement(XmlReader reader, IviCEnum enm)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (enm == null)
            {
                throw new ArgumentNullException("enm");
            }

            // Each ivic:enum-member child becomes one member of this enum.
            switch (reader.Name)
            {
                case "ivic:enum-member":
                    this.ReadIviCEnumMember(reader, enm);
                    break;
            }
        }

        /// <summary>
        /// Builds a member linked to its enum and appends it after reading, so members keep the
        /// order they have in the document.
        /// </summary>
        protected virtual void ReadIviCEnumMember(XmlReader reader, IviCEnum parentEnum)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (parentEnum == null)
            {
                throw new ArgumentNullException("parentEnum");
            }

            var mem = new IviCEnumMember();
            mem.ParentEnum = parentEnum;
            this.ReadIviCEnumMemberAttributes(reader, mem);
            this.ReadIviCEnumMemberElements(reader, mem);
            parentEnum.Members.Add(mem);
        }
    }
}

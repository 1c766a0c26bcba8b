/*
 * Copies help text from the XML documentation file of a type library's primary interop assembly
 * onto the library's classes, interfaces, enums, methods, properties and parameters. The public
 * Import finds the file through PrimaryInteropAssemblyUtility, loads it once, and passes the one
 * XmlDocument down through overloads that walk the library tree. Each member is found by its
 * documentation ID (T:, F:, P: or M: followed by a namespace-qualified name). Its summary, returns
 * or param text is then trimmed and has its line breaks removed. An existing HelpSummary is
 * overwritten only when the text found is non-empty, so members with no entry keep their current
 * value.
 */
using System;
using System.Globalization;
using System.Xml;

namespace ZennoVex.Nimbus.IviCom
{
    public static class PrimaryInteropAssemblyDocumentationImporter
    {
        /// <summary>
        /// Does nothing when no code base is registered for the library's UUID and version, because
        /// the doc path then comes back empty.
        /// </summary>
        public static void Import(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
            {
                throw new ArgumentNullException("typeLib");
            }

            // load the xml doc for the given typelib's interop assembly
            string assemblyXmlDocPath = PrimaryInteropAssemblyUtility.GetAssemblyXmlDocPath(typeLib.LibraryUuid, typeLib.VersionMajor, typeLib.VersionMinor);

            if (!string.IsNullOrEmpty(assemblyXmlDocPath))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while it loads.
                doc.XmlResolver = null;
                doc.Load(assemblyXmlDocPath);
                Import(doc, typeLib);
            }
        }

        //
        // helpers
        //

        private static void Import(XmlDocument doc, IviComTypeLibrary typeLib)
        {
            // first import each of the typelib classes
            foreach (IviComClass klass in typeLib.Classes)
            {
                // Classes get only a type summary, while interfaces also go on to their methods
                // and properties.
                Import(doc, klass);
            }

            // then each of the typelib interfaces
            foreach (IviComInterface iface in typeLib.Interfaces)
            {
                Import(doc, iface);
            }

            // then each of the enums
            foreach (IviComEnum enumm in typeLib.Enums)
            {
                Import(doc, enumm);
            }

            // doc the Error and Warning codes enum too
            if (typeLib.ErrorAndWarningCodesEnum != null)
            {
                // The error and warning codes enum is kept apart from Enums and may be null, so it
                // gets its own null check here.
                Import(doc, typeLib.ErrorAndWarningCodesEnum);
            }
        }

        private static void Import(XmlDocument doc, IviComClass klass)
        {
            string klassHelpSummary = GetClassHelpSummary(doc, klass.NamespaceQualifiedName);
            // An empty result means no T: node or no summary child, and any existing HelpSummary
            // is left as it is.
            if (klassHelpSummary.Length > 0)
            {
                klass.HelpSummary = klassHelpSummary;
            }
        }

        private static void Import(XmlDocument doc, IviComInterface iface)
        {
            string helpSummary = GetClassHelpSummary(doc, iface.NamespaceQualifiedName);
            if (helpSummary.Length > 0)
            {
                iface.HelpSummary = helpSummary;
            }

            // try to import method docs
            foreach (IviComMethod method in iface.Methods)
            {
                // Methods and properties take their parameter text from their own member node
                // rather than from the document root.
                Import(doc, method);
            }

            // try to import property docs
            foreach (IviComProperty prop in iface.Properties)
            {
                Import(doc, prop);
            }
        }

        private static void Import(XmlDocument doc, IviComProperty prop)
        {
            // The node name includes an index-parameter signature, so an indexed property only
            // matches when that signature agrees with the XML entry.
            XmlNode propNode = SelectPropertyNode(doc, prop);
            if (propNode != null)
            {
                string helpSummary = GetMemberSummaryHelpText(propNode);
                if (helpSummary.Length > 0)
                {
                    prop.HelpSummary = helpSummary;
                }

                // now try to get all the property parameter info that's available, if any
                foreach (IviComParameter param in prop.Parameters)
                {
                    // Each parameter is matched by the name attribute of a param child of the
                    // property node, and unmatched parameters keep their text.
                    helpSummary = GetParamHelpText(propNode, param.Name);
                    if (helpSummary.Length > 0)
                    {
                        param.HelpSummary = helpSummary;
                    }
                }
            }
        }

        private static void Import(XmlDocument doc, IviComMethod method)
        {
            XmlNode methodNode = SelectMethodNode(doc, method);
            if (methodNode != null)
            {
                string helpSummary = GetMemberSummaryHelpText(methodNode);
                if (helpSummary.Length > 0)
                {
                    method.HelpSummary = helpSummary;
                }

                // extract the return value help text if not void
                if (method.ReturnValueType != IviComPrimitiveType.Void)
                {
                    helpSummary = GetReturnValueHelpText(methodNode);
                    if (helpSummary.Length > 0)
                    {
                        method.ReturnValueHelpSummary = helpSummary;
                    }
                }

                // now try to get all the method parameter info that's available, if any
                foreach (IviComParameter param in method.Parameters)
                {
                    // For example, a parameter named count picks up the text of the methodNode
                    // child param[@name='count'].
                    helpSummary = GetParamHelpText(methodNode, param.Name);
                    if (helpSummary.Length > 0)
                    {
                        param.HelpSummary = helpSummary;
                    }
                }
            }
        }

        private static void Import(XmlDocument doc, IviComEnum enumm)
        {
            // start with the enum type's doc
            string helpSummary = GetClassHelpSummary(doc, enumm.NamespaceQualifiedName);
            if (helpSummary.Length > 0)
            {
                enumm.HelpSummary = helpSummary;
            }

            // then do each of the members
            foreach (IviComEnumMember member in enumm.Members)
            {
                // Enum members are looked up as fields, for example F:Ns.MyEnum.Value1 for member
                // Value1 of Ns.MyEnum.
                helpSummary = GetEnumMemberHelpSummmary(doc, enumm.NamespaceQualifiedName, member.Name);
                if (helpSummary.Length > 0)
                {
                    member.HelpSummary = helpSummary;
                }
            }
        }

        /// <summary>
        /// Shared by classes, interfaces and enums, since all three are documented as types with
        /// the T: prefix.
        /// </summary>
        private static string GetClassHelpSummary(XmlDocument doc, string classNsQualName)
        {
            string helpSummary = string.Empty;

            // doc format is T:<namespace qualified type name>
            XmlNode classNode = doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture,
                @"doc/members/member[@name='T:{0}']", classNsQualName));

            // Returns an empty string rather than null when the type has no entry, so callers can
            // test Length directly.
            if (classNode != null)
            {
                helpSummary = GetMemberSummaryHelpText(classNode);
            }

            return helpSummary;
        }

        private static string GetEnumMemberHelpSummmary(XmlDocument doc, string enumNsQualName, string memberName)
        {
            string helpSummary = string.Empty;

            // doc format is F:<namespace qualified enum name>.<enum member name>
            XmlNode fieldNode = doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture,
                @"doc/members/member[@name='F:{0}.{1}']", enumNsQualName, memberName));

            if (fieldNode != null)
            {
                helpSummary = GetMemberSummaryHelpText(fieldNode);
            }

            return helpSummary;
        }

        private static XmlNode SelectPropertyNode(XmlDocument doc, IviComProperty prop)
        {
            // doc format is P:<namespace qualified iface name>.<property name><index parameter signature>
            string parameterSig = PrimaryInteropAssemblyDocumentation.GetPropertyIndexParametersSignature(prop);
            // The parameter signature is appended with no separator, for example
            // P:Ns.IFoo.Item(System.Int32) for an indexed property.
            return doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture,
                @"doc/members/member[@name='P:{0}.{1}{2}']", prop.Interface.NamespaceQualifiedName, prop.Name, parameterSig));
        }

        private static XmlNode SelectMethodNode(XmlDocument doc, IviComMethod method)
        {
            // doc format is M:<namespace qualified iface name>.<method name><parameter signature>
            string parameterSig = PrimaryInteropAssemblyDocumentation.GetMethodParametersSignature(method);
            // An empty parameter signature gives an ID such as M:Ns.IFoo.Reset for a method with
            // no parameters.
            return doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, 
                @"doc/members/member[@name='M:{0}.{1}{2}']", method.Interface.NamespaceQualifiedName, method.Name, parameterSig));
        }

        private static string GetMemberSummaryHelpText(XmlNode memberNode)
        {
            string helpText = string.Empty;

            // The XPath is relative, so only a direct summary child of this member element is
            // taken.
            XmlNode helpNode = memberNode.SelectSingleNode(@"summary");
            if (helpNode != null)
            {
                // InnerText joins the text of any nested elements, such as see or para, and Trim
                // removes the leading and trailing whitespace of the block.
                helpText = FixupNewlinesInSummary(helpNode.InnerText.Trim());
            }
            return helpText;
        }

        private static string GetReturnValueHelpText(XmlNode memberNode)
        {
            string helpText = string.Empty;

            XmlNode helpNode = memberNode.SelectSingleNode(@"returns");
            if (helpNode != null)
            {
                helpText = FixupNewlinesInSummary(helpNode.InnerText.Trim());
            }
            return helpText;
        }

        private static string GetParamHelpText(XmlNode methodNode, string paramName)
        {
            string helpText = string.Empty;

            // param node match on param name value
            XmlNode helpNode = methodNode.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, 
                @"param[@name='{0}']", paramName));

            if (helpNode != null)
            {
                helpText = FixupNewlinesInSummary(helpNode.InnerText.Trim());
            }
            return helpText;
        }

        /// <summary>
        /// Line breaks are deleted rather than turned into spaces, so the trimmed text "Gets the
        /// value.\r\n    Returns zero." becomes "Gets the value.    Returns zero.", keeping the
        /// indentation that followed the break.
        /// </summary>
        private static string FixupNewlinesInSummary(string summary)
        {
            const string CrLf = "\r\n";
            const string Cr   = "\r";
            const string Lf   = "\n";

            summary = summary.Replace(CrLf, string.Empty);
            summary = summary.Replace(Cr, string.Empty);
            summary = summary.Replace(Lf, string.Empty);
            return summary;
        }
    }
}

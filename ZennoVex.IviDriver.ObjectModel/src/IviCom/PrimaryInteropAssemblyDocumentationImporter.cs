/*
 * Copies help text from the XML documentation file beside a type library's registered primary
 * interop assembly into the IviComTypeLibrary model. The public Import asks
 * PrimaryInteropAssemblyUtility for that file's path, using the library UUID and version, and
 * loads it. It then walks classes, interfaces with their methods and properties, enums with their
 * members, and the error-and-warning-codes enum. Each element is found by an XPath query built
 * from its namespace-qualified name, plus a parameter signature for methods and properties. The
 * summary, returns or param text is trimmed and stripped of the XmlOpenPara, XmlClosePara and
 * NbSpaces constants, and is written only when non-empty, so undocumented elements keep their
 * existing help text.
 */
namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Xml;
    using Microsoft.Win32;

    public static class PrimaryInteropAssemblyDocumentationImporter
    {
        public static void Import(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
            {
                throw new ArgumentNullException(Constants.TypeLib);
            }

            // An empty path means no code base is registered for this UUID and version, and the
            // method returns without changing the model.
            string xmlPath = PrimaryInteropAssemblyUtility.GetAssemblyXmlDocPath(typeLib.LibraryUuid, typeLib.VersionMajor, typeLib.VersionMinor);

            if (!String.IsNullOrEmpty(xmlPath))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs referenced
                // by the file. Load is not wrapped, so an exception for a missing or malformed
                // file reaches the caller.
                doc.XmlResolver = null;
                doc.Load(xmlPath);

                Import(doc, typeLib);
            }
        }

        private static void Import(XmlDocument doc, IviComTypeLibrary typeLib)
        {
            foreach (IviComClass theClass in typeLib.Classes)
            {
                Import(doc, theClass);
            }

            foreach (IviComInterface theInterface in typeLib.Interfaces)
            {
                Import(doc, theInterface);
            }

            foreach (IviComEnum theEnum in typeLib.Enums)
            {
                Import(doc, theEnum);
            }

            // This enum is held apart from Enums and may be null, so it is imported separately and
            // only when present.
            if (typeLib.ErrorAndWarningCodesEnum != null)
            {
                Import(doc, typeLib.ErrorAndWarningCodesEnum);
            }
        }

        /// <summary>
        /// Only the class summary is imported here; member documentation is reached through the
        /// interfaces instead.
        /// </summary>
        private static void Import(XmlDocument doc, IviComClass theClass)
        {
            string docText = GetClassDocText(doc, theClass.NamespaceQualifiedName);

            if (docText.Length > 0)
            {
                theClass.HelpSummary = docText;
            }
        }

        private static void Import(XmlDocument doc, IviComInterface theInterface)
        {
            string docText = GetInterfaceDocText(doc, theInterface.NamespaceQualifiedName);

            if (docText.Length > 0)
            {
                theInterface.HelpSummary = docText;
            }

            foreach (IviComMethod method in theInterface.Methods)
            {
                Import(doc, method);
            }

            foreach (IviComProperty property in theInterface.Properties)
            {
                Import(doc, property);
            }
        }

        private static void Import(XmlDocument doc, IviComProperty theProperty)
        {
            // The member node is looked up once and reused for the summary and every parameter. If
            // no node matches the signature, neither the property nor its parameters change.
            XmlNode methodNode = GetPropertyNodeDoc(doc, theProperty);

            if (methodNode != null)
            {
                string docText = GetMethodPropertySummary(methodNode);

                if (docText.Length > 0)
                {
                    theProperty.HelpSummary = docText;
                }

                // Each parameter is matched by its Name against the param elements under the
                // property's node.
                foreach (IviComParameter param in theProperty.Parameters)
                {
                    docText = GetMethodPropertyParamSummary(methodNode, param.Name);

                    if (docText.Length > 0)
                    {
                        param.HelpSummary = docText;
                    }
                }
            }
        }

        private static void Import(XmlDocument doc, IviComMethod theMethod)
        {
            XmlNode methodNode = GetMethodNodeDoc(doc, theMethod);

            if (methodNode != null)
            {
                string docText = GetMethodPropertySummary(methodNode);

                if (docText.Length > 0)
                {
                    theMethod.HelpSummary = docText;
                }

                // A Void method's returns text is never read, so its ReturnValueHelpSummary stays
                // untouched even if the file has a returns element.
                if (theMethod.ReturnValueType != IviComPrimitiveType.Void)
                {
                    docText = GetMethodReturnSummary(methodNode);

                    if (docText.Length > 0)
                    {
                        theMethod.ReturnValueHelpSummary = docText;
                    }
                }

                // Parameters are matched by Name only, and one with no matching param element
                // keeps its existing HelpSummary.
                foreach (IviComParameter param in theMethod.Parameters)
                {
                    docText = GetMethodPropertyParamSummary(methodNode, param.Name);

                    if (docText.Length > 0)
                    {
                        param.HelpSummary = docText;
                    }
                }
            }
        }

        private static void Import(XmlDocument doc, IviComEnum theEnum)
        {
            string docText = GetEnumDocText(doc, theEnum.NamespaceQualifiedName);

            if (docText.Length > 0)
            {
                theEnum.HelpSummary = docText;
            }

            foreach (IviComEnumMember member in theEnum.Members)
            {
                // Member lookups use EnumValueDocXPathFormat with the enum's qualified name and
                // the member name, separate from the type-level lookup above.
                docText = GetEnumDocText(doc, theEnum.NamespaceQualifiedName, member.Name);

                if (docText.Length > 0)
                {
                    member.HelpSummary = docText;
                }
            }
        }

        private static string GetClassDocText(XmlDocument doc, string classNamespaceQualifiedName)
        {
            string docText = String.Empty;

            // 
            // Do XPath query:
            //    Select t:<ClassNamespaceQualifiedName>
            //
            XmlNode node = doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.ClassNameDocXPathFormat, classNamespaceQualifiedName));

            // 
            // Check that node is valid
            //
            if (node != null)
            {
                docText = GetSummaryNodeDocText(node);
            }

            return docText;
        }

        /// <summary>
        /// Interfaces share ClassNameDocXPathFormat with classes, so both are found the same way by
        /// qualified name.
        /// </summary>
        private static string GetInterfaceDocText(XmlDocument doc, string interfaceNamespaceQualifiedName)
        {
            string docText = String.Empty;

            // 
            // Do XPath query:
            //    Select t:<InterfaceNamespaceQualifiedName>
            //
            XmlNode node = doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.ClassNameDocXPathFormat, interfaceNamespaceQualifiedName));

            // 
            // Check that node is valid
            //
            if (node != null)
            {
                docText = GetSummaryNodeDocText(node);
            }

            return docText;
        }

        /// <summary>
        /// Enums also use ClassNameDocXPathFormat. This overload reads the type-level summary,
        /// while the three-argument overload reads one member.
        /// </summary>
        private static string GetEnumDocText(XmlDocument doc, string enumNamespaceQualifiedName)
        {
            string docText = String.Empty;

            // 
            // Do XPath query:
            //    Select t:<ClassNamespaceQualifiedName>
            //
            XmlNode node = doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.ClassNameDocXPathFormat, enumNamespaceQualifiedName));

            // 
            // Check that node is valid
            //
            if (node != null)
            {
                docText = GetSummaryNodeDocText(node);
            }

            return docText;
        }

        private static string GetEnumDocText(XmlDocument doc, string enumNamespaceQualifiedName, string enumMemberName)
        {
            string docText = String.Empty;

            // 
            // Do XPath query:
            //    Select F:<ClassNamespaceQualifiedName>.<enumMemberName>
            //
            XmlNode node = doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.EnumValueDocXPathFormat, enumNamespaceQualifiedName, enumMemberName));

            // 
            // Check that node is valid
            //
            if (node != null)
            {
                docText = GetSummaryNodeDocText(node);
            }

            return docText;
        }

        private static XmlNode GetPropertyNodeDoc(XmlDocument doc, IviComProperty theProperty)
        {
            // If the index-parameter signature built here differs from the text in the file,
            // SelectSingleNode returns null and the property is skipped.
            string indexParametersSignature = PrimaryInteropAssemblyDocumentation.GetPropertyIndexParametersSignature(theProperty);

            // 
            // Do XPath query:
            //    Select p:<propertyName><indexParametersSignature>
            //
            return doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.PropertyMethodDocXPathFormat, theProperty.ParentType.NamespaceQualifiedName, theProperty.Name, indexParametersSignature));
        }

        private static XmlNode GetMethodNodeDoc(XmlDocument doc, IviComMethod theMethod)
        {
            // The query is keyed by parent type, method name and full parameter signature, so
            // overloads with the same name resolve to different nodes.
            string parametersSignature = PrimaryInteropAssemblyDocumentation.GetMethodParametersSignature(theMethod);

            // 
            // Do XPath query:
            //    Select M:<methodName><parametersSignature>
            //
            return doc.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.MethodDocXPathFormat, theMethod.ParentType.NamespaceQualifiedName, theMethod.Name, parametersSignature));
        }

        /// <summary>
        /// Only the summary child supplies the text. When that child is missing the result is an
        /// empty string, which every caller treats as no documentation.
        /// </summary>
        private static string GetSummaryNodeDocText(XmlNode summaryNode)
        {
            string summaryText = String.Empty;

            // 
            // Check that summary node exists
            //
            XmlNode summaryChildNode = summaryNode.SelectSingleNode(Constants.XmlSummary);
            if (summaryChildNode != null)
            {
                summaryText = RemoveNonBreakSpaces(summaryChildNode.InnerText.Trim());
            }

            return summaryText;
        }

        /// <summary>
        /// Applies the same extraction as GetSummaryNodeDocText to the member node of a method or
        /// property.
        /// </summary>
        private static string GetMethodPropertySummary(XmlNode methodMemberNode)
        {
            string summaryText = String.Empty;

            // 
            // Check that summary node exists
            //
            XmlNode summaryNode = methodMemberNode.SelectSingleNode(Constants.XmlSummary);
            if (summaryNode != null)
            {
                summaryText = RemoveNonBreakSpaces(summaryNode.InnerText.Trim());
            }

            return summaryText;
        }

        private static string GetMethodReturnSummary(XmlNode methodMemberNode)
        {
            string returnText = String.Empty;

            // 
            // Check that returns node exists
            //
            XmlNode returnNode = methodMemberNode.SelectSingleNode(Constants.XmlReturns);
            if (returnNode != null)
            {
                returnText = RemoveNonBreakSpaces(returnNode.InnerText.Trim());
            }

            return returnText;
        }

        /// <summary>
        /// The param element is picked by XmlParameterFormat filled with paramName.
        /// SelectSingleNode returns only the first match.
        /// </summary>
        private static string GetMethodPropertyParamSummary(XmlNode methodMemberNode, string paramName)
        {
            string paramText = String.Empty;

            // 
            // Check that param with given name exists
            //
            XmlNode paramNode = methodMemberNode.SelectSingleNode(String.Format(CultureInfo.InvariantCulture, Constants.XmlParameterFormat, paramName));
            if (paramNode != null)
            {
                paramText = RemoveNonBreakSpaces(paramNode.InnerText.Trim());
            }

            return paramText;
        }

        /// <summary>
        /// The removals are ordinal substring replacements applied in order: XmlOpenPara,
        /// XmlClosePara, then NbSpaces. Trim runs before them, so whitespace left next to a removed
        /// marker at either end of the text is kept.
        /// </summary>
        private static string RemoveNonBreakSpaces(string helpSummaryText)
        {
            helpSummaryText = helpSummaryText.Replace(Constants.XmlOpenPara, String.Empty);
            helpSummaryText = helpSummaryText.Replace(Constants.XmlClosePara, String.Empty);
            helpSummaryText = helpSummaryText.Replace(Constants.NbSpaces, String.Empty);

            return helpSummaryText;
        }
    }
}

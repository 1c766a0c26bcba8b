using System;
using System.Collections.Generic;
using System.Text;

using ZennoVex.Utility;
using ZennoVex.Nimbus.IviC;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{

    /// <summary>
    /// Used to generate a topic an IviC attribute (function).
    /// </summary>
    public class IviComDriverIviCAttributeHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {

        #region Member functions

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="template">Specifies the help file template.</param>
        public IviComDriverIviCAttributeHtmlFileGenerator(IviComDriverHtmlTemplate/*!*/ template)
            : base(template)
        {
        }

        /// <summary>
        /// Returns the file content for a topic an IviC attribute.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The file content.</returns>
        public string/*!*/ GetFileContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // This overload never inserts the help design tags.
            return this.GetFileContent(attr, driver, false);
        }

        /// <summary>
        /// Returns the file content for a topic an IviC attribute.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <param name="design">Determines whether to insert special tags for help design.</param>
        /// <returns>The file content.</returns>
        public string/*!*/ GetFileContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver, bool design)
        {
            // Check parameters.
            if (attr == null)
                throw new ArgumentNullException("attr");
            // Both arguments are checked before the template is touched, so a null argument never
            // produces partial content.
            if (driver == null)
                throw new ArgumentNullException("driver");

            // Create the file content.
            StringBuilder content = new StringBuilder(this.Template.IviCAttributeFileContent);

            // Replace the template body and design tags.
            ReplaceHeader(driver, content, design);
            // The header and footer are expanded before the attribute tags are replaced. As a
            // result, any attribute tags they bring in are still filled by the replacements below.
            ReplaceFooter(driver, content);

            // Replace the custom tags.
            ReplaceCustomFields(driver, attr.CustomFields, content, "<!--%%SOFTWARE_MODULE%%-->");

            // Replace the attribute tags.
            content.Replace("<!--%%PREFIX%%-->", attr.Library.Prefix + "_");
            // Given a library prefix "Ab", this yields "Ab_IVI_C_". The tag before it yields
            // "Ab_".
            content.Replace("<!--%%IVI_C_PREFIX%%-->", attr.Library.Prefix + "_IVI_C_");
            content.Replace("<!--%%PREFIX_LOWERCASE%%-->", attr.Library.Prefix);
            // With the prefix "Ab", the uppercase tag gives "AB" and the directory tag gives "ab".
            // The lowercase tag below that receives the prefix unchanged.
            content.Replace("<!--%%PREFIX_UPPERCASE%%-->", attr.Library.Prefix.ToUpper());
            content.Replace("<!--%%PREFIX_DIRECTORY_NAME%%-->", attr.Library.Prefix.ToLower());
            content.Replace("<!--%%PREFIXED_NAME%%-->", attr.PrefixedName);
            content.Replace("<!--%%NAME%%-->", attr.Name);
            // Each replacement scans the whole builder, so tags inserted by a later section are
            // not filled by an earlier replacement. For that reason every section fills its own
            // tags before it is inserted.
            content.Replace("<!--%%TOPIC_TITLE%%-->", this.GetFunctionSyntaxSectionContent(attr));
            content.Replace("<!--%%TEMPLATE_DEFINED_IVI_C_NAME%%-->", this.GetDefinedValuesSectionContent(attr));
            // The summary is converted to HTML attribute text before the design tags are added.
            // Doing it in that order keeps the markup from those tags from being converted.
            content.Replace("<!--%%HELP_SUMMARY%%-->", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(attr.HelpSummary), "C API Function Help Summary Tag", design));
            content.Replace("<!--%%PATH%%-->", attr.Path);
            content.Replace("<!--%%PARAMETER_DESCRIPTIONS_SECTION%%-->", this.GetFunctionParameterDescriptionsSectionContent(attr, driver));
            content.Replace("<!--%%PROPERTY_REQUIREMENTS_SECTION%%-->", this.GetPropertyRequirementsSectionContent(attr, driver));
            content.Replace("<!--%%PROPERTY_RANGES_SECTION%%-->", this.GetPropertyRangesSectionContent(attr, driver));
            content.Replace("<!--%%PROPERTY_DISCRETE_VALUES_SECTION%%-->", this.GetPropertyDiscreteValuesSectionContent(attr, driver));
            content.Replace("<!--%%GROUP_COMMANDS_SECTION%%-->", this.GetGroupCommandsSectionContent(attr));
            content.Replace("<!--%%GROUP_INFORMATION_SECTION%%-->", this.GetPropertyCommandsSectionContent(attr, driver));
            // The group name and link come from the parent branch, so every attribute must have a
            // parent branch.
            content.Replace("<!--%%GROUP_NAME%%-->", attr.ParentBranch.DisplayName);
            content.Replace("<!--%%GROUP_LINK%%-->", IviComDriverHtmlFileGenerator.GetLink(attr.ParentBranch));
            content.Replace("<!--%%LIBRARY_NAME%%-->", attr.Library.Prefix);
            // The library link points to the library's functions-and-attributes page, not to its
            // other pages.
            content.Replace("<!--%%LIBRARY_LINK%%-->", IviComDriverHtmlFileGenerator.GetLink(attr.Library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes));

            // Return the file content.
            return content.ToString();
        }

        /// <summary>
        /// Returns the property requirements section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetPropertyRequirementsSectionContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Replace the property requirements tag.
            if (attr.IviComProperty != null)
            {
                // The requirements, ranges, discrete values and commands sections are all empty
                // when the attribute has no COM property. Each of these sections creates its own
                // generator from the same template.
                IviComPropertyHtmlFileGenerator generator = new IviComPropertyHtmlFileGenerator(this.Template);
                content.Append(generator.GetPropertyRequirements(attr.IviComProperty, driver));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the property ranges section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetPropertyRangesSectionContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Replace the property ranges tag.
            if (attr.IviComProperty != null)
            {
                IviComPropertyHtmlFileGenerator generator = new IviComPropertyHtmlFileGenerator(this.Template);
                content.Append(generator.GetPropertyRanges(attr.IviComProperty, driver));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the property discrete values section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetPropertyDiscreteValuesSectionContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Replace the property discrete values tag.
            if (attr.IviComProperty != null)
            {
                IviComPropertyHtmlFileGenerator generator = new IviComPropertyHtmlFileGenerator(this.Template);
                // Unlike the other property sections, this one passes true as the third argument
                // to GetPropertyDiscreteValues.
                content.Append(generator.GetPropertyDiscreteValues(attr.IviComProperty, driver, true));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the property commands section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetPropertyCommandsSectionContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Replace the property commands tag.
            if (attr.IviComProperty != null)
            {
                IviComPropertyHtmlFileGenerator generator = new IviComPropertyHtmlFileGenerator(this.Template);
                content.Append(generator.GetPropertyCommands(attr.IviComProperty, driver));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the group commands applicability section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetGroupCommandsSectionContent(IviCAttribute/*!*/ attr)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the parameter descriptions section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetFunctionParameterDescriptionsSectionContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCFunctionParameterDescriptions);

            // Replace the parameter description tags.
            content.Replace("<!--%%PARAMETER_DESCRIPTION_ENTRIES%%-->", this.GetFunctionParameterDescriptionEntriesContent(attr, driver));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the parameter description entries section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The section content.</returns>
        private string/*!*/ GetFunctionParameterDescriptionEntriesContent(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Check the kind of attribute.
            if (attr.IsReadable)
            {
                // Add the getter parameter descriptions.
                IviCFunction function = attr.Library.FindAttributeGetter(attr);
                // The first three getter parameters always take the same roles here. They are the
                // session, described from its own help summary, then the repeated capability
                // identifier, then the attribute ID.
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[0].Name, this.GetCommonParameterDescription(function.Parameters[0])));
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[1].Name, this.GetAttributeRepCapIdentifierDescription(attr, driver)));
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[2].Name, this.GetAttributeIdParameterDescription(attr)));
                if (attr.Type == IviCPrimitiveType.String)
                {
                    content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[3].Name, this.GetCommonParameterDescription(function.Parameters[3])));
                    // For a string attribute the getter's value parameter is at index 4 rather
                    // than 3, because the string getter carries one more parameter at index 3.
                    // These indices assume the getter was found and has at least five parameters.
                    if (attr.IsWritable)
                        content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[4].Name + "G", this.GetCommonParameterDescription(function.Parameters[4])));
                    else
                        content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[4].Name, this.GetCommonParameterDescription(function.Parameters[4])));
                }
                else
                {
                    // A non-string getter has four parameters. The value is the fourth one, at
                    // index 3.
                    if (attr.IsWritable)
                        content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[3].Name + "G", this.GetCommonParameterDescription(function.Parameters[3])));
                    else
                        content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[3].Name, this.GetCommonParameterDescription(function.Parameters[3])));
                }

                // Add the setter parameter descriptions.
                if (attr.IsWritable)
                {
                    // The setter's value parameter is at index 3 for every type. That is why it is
                    // listed with the suffix "S" after the getter entries.
                    function = attr.Library.FindAttributeSetter(attr);
                    content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[3].Name + "S", this.GetCommonParameterDescription(function.Parameters[3])));
                }
            }
            else
            {
                // Add the setter parameter descriptions.
                IviCFunction function = attr.Library.FindAttributeSetter(attr);
                // A write-only attribute is described from the setter alone. Its four parameters
                // are listed unsuffixed, because no getter entry shares the value name.
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[0].Name, this.GetCommonParameterDescription(function.Parameters[0])));
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[1].Name, this.GetAttributeRepCapIdentifierDescription(attr, driver)));
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[2].Name, this.GetAttributeIdParameterDescription(attr)));
                content.Append(this.GetCommonParameterDescriptionContent(function.Parameters[3].Name, this.GetCommonParameterDescription(function.Parameters[3])));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the content of a common parameter description entry content.
        /// </summary>
        /// <param name="name">Specifies the parameter name.</param>
        /// <param name="description">Specifies the parameter description.</param>
        /// <returns>The content of the common parameter description entry.</returns>
        private string/*!*/ GetCommonParameterDescriptionContent(string/*!*/ name, string/*!*/ description)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.CommonParameterDescription);

            // Replace the tags.
            content.Replace("<!--%%PARAMETER_NAME%%-->", name);
            // The name is inserted as it stands. The description is inserted without further
            // conversion, so callers pass text that has already been converted.
            content.Replace("<!--%%PARAMETER_DESCRIPTION%%-->", description);

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the parameter description for a parameter.
        /// </summary>
        /// <param name="parameter">Specifies the parameter.</param>
        /// <returns>The parameter description.</returns>
        private string/*!*/ GetCommonParameterDescription(IviCFunctionParameter/*!*/ parameter)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(StringUtility.TextToHtmlAttribute(parameter.HelpSummary));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the content for a repeated capability identifier parameter description.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <param name="driver">Specifies the driver.</param>
        /// <returns>The content.</returns>
        private string/*!*/ GetAttributeRepCapIdentifierDescription(IviCAttribute/*!*/ attr, DriverBase/*!*/ driver)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Check whether the attribute uses a repeated capability.
            RepeatedCapability cap = attr.AssociatedRepeatedCapability;
            // For a count or name attribute the identifier parameter selects an instance of the
            // parent of the associated repeated capability. An ordinary or selector attribute is
            // described against its own capability.
            if (cap != null && attr.Kind != AttributeKind.RepCapSelector && attr.Kind != AttributeKind.Normal)
                cap = cap.Parent;
            if (cap != null)
            {
                // Add the parameter description.
                if (cap.Parent != null)
                {
                    // A nested capability uses its own template. That template also receives the
                    // full qualified name from the root down. Both templates then receive the name
                    // and anchor resolved through the driver.
                    content.Append(this.Template.IviCAttributeRepCapIdentifierDescriptionNestedRepCap);
                    content.Replace("<!--%%REPCAP_QUALIFIED_NAME%%-->", this.GetNestedRepCapQualifiedName(cap));
                }
                else
                    content.Append(this.Template.IviCAttributeRepCapIdentifierDescriptionRepCap);
                // The name and anchor are taken from the driver rather than from the capability
                // itself.
                content.Replace("<!--%%REPCAP_NAME%%-->", GetRepCapQualifiedNameFromDriver(driver, cap));
                content.Replace("<!--%%REPCAP_ANCHOR%%-->", GetRepCapAnchorFromDriver(driver, cap));
            }
            else
                content.Append(this.Template.IviCAttributeRepCapIdentifierDescriptionNoRepCap);

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns a nested repeated capability qualified name.
        /// </summary>
        /// <param name="cap">Specifies the repeated capability.</param>
        /// <returns>The repeated capability qualified name.</returns>
        private string/*!*/ GetNestedRepCapQualifiedName(RepeatedCapability/*!*/ cap)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();
            // The chain is collected from the given capability up to the root. Because each step
            // inserts at index 0, the list ends up ordered root first and innermost last.
            List<RepeatedCapability> caps = new List<RepeatedCapability>();

            // Insert the levels of repeated capabilities in order of precedence.
            do
            {
                // This step always runs once, so the given capability is always included. The loop
                // stops when it reaches the capability whose Parent is null.
                caps.Insert(0, cap);
                cap = cap.Parent;
            } while (cap != null);

            // Create the name.
            foreach (RepeatedCapability repCap in caps)
            {
                content.Append(repCap.Name);
                // For a root A with a child B, this builds "A#, B#, ". The trim below removes the
                // trailing ", ", which gives "A#, B#".
                content.Append("#, ");
            }

            // Return the name.
            return content.ToString().Trim(new char[] { ' ', ',' });
        }

        /// <summary>
        /// Returns the content of the ID parameter description.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The content of the ID parameter description.</returns>
        private string/*!*/ GetAttributeIdParameterDescription(IviCAttribute/*!*/ attr)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCAttributeIdParameterDescription);

            // Replace the ID parameter description tags.
            content.Replace("<!--%%PREFIXED_NAME%%-->", attr.PrefixedName);

            // Return the content.
            return content.ToString();
        }

        /// <summary>
        /// Returns the contents of the command syntax section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The contents of the command syntax section content.</returns>
        private string/*!*/ GetFunctionSyntaxSectionContent(IviCAttribute/*!*/ attr)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCAttributeSyntax);

            // Replace the attribute syntax tags.
            content.Replace("<!--%%PREFIXED_NAME%%-->", attr.PrefixedName);
            // The attribute ID is inserted using its ToString form.
            content.Replace("<!--%%ID%%-->", attr.AttributeId.ToString());
            content.Replace("<!--%%GETTER_SYNTAX%%-->", this.GetAttributeGetterSyntax(attr));
            content.Replace("<!--%%SETTER_SYNTAX%%-->", this.GetAttributeSetterSyntax(attr));

            // Replace the syntax parameters tag.
            content.Replace("<!--%%SYNTAX_SPACE%%-->", this.GetAttributeParameterSeparator(attr));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the parameter separator for an attribute.
        /// </summary>
        /// <param name="attr">Specifies the function.</param>
        /// <returns>The parameter separator.</returns>
        private string/*!*/ GetAttributeParameterSeparator(IviCAttribute/*!*/ attr)
        {
            // Check the kind of function.
            StringBuilder content = new StringBuilder();
            // The separator is a line break only when both the getter and the setter syntax are
            // present. Otherwise it is empty, so a single accessor gets no blank line.
            if (attr.IsWritable && attr.IsReadable)
                content.AppendLine();

            // Return the parameter separator.
            return content.ToString();
        }

        /// <summary>
        /// Returns the attribute getter syntax for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The attribute getter syntax.</returns>
        private string/*!*/ GetAttributeGetterSyntax(IviCAttribute/*!*/ attr)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Check the kind of attribute.
            if (attr.IsReadable)
            {
                // Add the getter syntax.
                IviCFunction func = attr.Library.FindAttributeGetter(attr);
                // When no getter is found, the getter syntax stays empty and no error is raised.
                // The setter below follows the same rule.
                if (func != null)
                {
                    content.Append(this.Template.IviCAttributeSyntaxAccessor);
                    // The return type is formatted as an input-direction type, whatever direction
                    // the parameters have.
                    content.Replace("<!--%%RETURN_TYPE%%-->", IviCTypeFormatter.GetCppName(func.ReturnValueType, ParameterDirection.In));
                    content.Replace("<!--%%FUNCTION_NAME%%-->", func.PrefixedName);
                    content.Replace("<!--%%PARAMETERS%%-->", this.GetFunctionSyntaxParameters(func));
                }
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the attribute setter syntax for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The attribute setter syntax.</returns>
        private string/*!*/ GetAttributeSetterSyntax(IviCAttribute/*!*/ attr)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Check the kind of attribute.
            if (attr.IsWritable)
            {
                // Add the setter syntax.
                IviCFunction func = attr.Library.FindAttributeSetter(attr);
                if (func != null)
                {
                    content.Append(this.Template.IviCAttributeSyntaxAccessor);
                    content.Replace("<!--%%RETURN_TYPE%%-->", IviCTypeFormatter.GetCppName(func.ReturnValueType, ParameterDirection.In));
                    content.Replace("<!--%%FUNCTION_NAME%%-->", func.PrefixedName);
                    content.Replace("<!--%%PARAMETERS%%-->", this.GetFunctionSyntaxParameters(func));
                }
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the parameters for the syntax line for a function topic.
        /// </summary>
        /// <param name="function">Specifies the function.</param>
        /// <returns>The parameters.</returns>
        private string/*!*/ GetFunctionSyntaxParameters(IviCFunction/*!*/ function)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Add the syntax parameters.
            for (int i = 0; i < function.Parameters.Count; i++)
            {
                // Every parameter except the last uses the plain entry template. The last one uses
                // its own template, so whatever separates parameters is left to the templates. A
                // function with no parameters yields an empty string.
                if (i < function.Parameters.Count - 1)
                    content.Append(this.GetFunctionSyntaxParameter((function.Parameters[i])));
                else
                    content.Append(this.GetFunctionSyntaxParameterLast(function.Parameters[i]));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the source for a parameter.
        /// </summary>
        /// <param name="parameter">Specifies the parameter.</param>
        /// <returns>The source for the parameter.</returns>
        private string/*!*/ GetFunctionSyntaxParameter(IviCFunctionParameter/*!*/ parameter)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntry);
            content.Replace("<!--%%PARAMETER_NAME%%-->", parameter.Name);
            content.Replace("<!--%%TYPE%%-->", this.GetParameterType(parameter));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the source for the last parameter.
        /// </summary>
        /// <param name="parameter">Specifies the parameter.</param>
        /// <returns>The source for the parameter.</returns>
        private string/*!*/ GetFunctionSyntaxParameterLast(IviCFunctionParameter/*!*/ parameter)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntryLast);
            content.Replace("<!--%%PARAMETER_NAME%%-->", parameter.Name);
            content.Replace("<!--%%TYPE%%-->", this.GetParameterType(parameter));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the syntax type for a parameter.
        /// </summary>
        /// <param name="parameter">Specifies the parameter.</param>
        /// <returns>The syntax type for the parameter.</returns>
        private string/*!*/ GetParameterType(IviCFunctionParameter/*!*/ parameter)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCFunctionSyntaxType);
            // Each parameter's type is built from its C type name for its direction, plus pointer
            // and array markers. Each of the three parts comes from the type formatter.
            content.Replace("<!--%%C_TYPE_NAME%%-->", IviCTypeFormatter.GetCppName(parameter.Type, parameter.Direction));
            content.Replace("<!--%%POINTER%%-->", IviCTypeFormatter.GetCppPointer(parameter));
            content.Replace("<!--%%ARRAY%%-->", IviCTypeFormatter.GetCppArray(parameter));

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the contents of the defined values section content for an attribute topic.
        /// </summary>
        /// <param name="attr">Specifies the attribute.</param>
        /// <returns>The contents of the defined values section content.</returns>
        private string/*!*/ GetDefinedValuesSectionContent(IviCAttribute/*!*/ attr)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Check the type of attribute.
            if (attr.Type is IviCEnum)
            {
                // Only enum-typed attributes get a defined values section. Every other type leaves
                // the tag empty.
                content.Append(this.Template.IviCAttributeDefinedValues);
                content.Replace("<!--%%DEFINED_VALUES_ENTRIES%%-->", this.GetDefinedValueEntriesContent((IviCEnum)attr.Type));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the contents of the defined value entries section content for an attribute topic.
        /// </summary>
        /// <param name="value">Specifies the enum.</param>
        /// <returns>The contents of the defined value entries section content.</returns>
        private string/*!*/ GetDefinedValueEntriesContent(IviCEnum/*!*/ value)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder();

            // Add the entries.
            foreach (IviCEnumMember member in value.Members)
            {
                // Excluded members are left out. If every member is excluded, the section still
                // appears with no entries.
                if (!member.Excluded)
                    content.Append(this.GetDefinedValueEntryContent(member));
            }

            // Return the source.
            return content.ToString();
        }

        /// <summary>
        /// Returns the contents of the defined value entry section content for an attribute topic.
        /// </summary>
        /// <param name="value">Specifies the enum member,</param>
        /// <returns>The contents of the defined value entry section content.</returns>
        private string/*!*/ GetDefinedValueEntryContent(IviCEnumMember/*!*/ value)
        {
            // Set up the source.
            StringBuilder content = new StringBuilder(this.Template.IviCAttributeDefinedValue);

            // Replace the tags.
            content.Replace("<!--%%NAME%%-->", value.PrefixedName);
            // The member's help summary is converted to HTML attribute text. The prefixed name
            // above is inserted as it stands.
            content.Replace("<!--%%MEANING%%-->", StringUtility.TextToHtmlAttribute(value.HelpSummary));

            // Return the source.
            return content.ToString();
        }

        #endregion

    }

}

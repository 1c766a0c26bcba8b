using System;
using System.Text;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// This class generates documentation files for IVI-C functions.
    /// </summary>
    public class IviComDriverIviCFunctionHtmlFileGenerator : IviComDriverHtmlFileGenerator
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="template"></param>
        public IviComDriverIviCFunctionHtmlFileGenerator(IviComDriverHtmlTemplate template)
            :
            base(template)
        {
            // all done
        }

        /// <summary>
        /// Gets the help file contents.
        /// </summary>
        public string GetFileContent(IviCFunction func, DriverBase driver)
        {
            // This is the same as passing design as false.
            return GetFileContent(func, driver, false);
        }

        /// <summary>
        /// Gets the help file contents.
        /// </summary>
        public string GetFileContent(IviCFunction func, DriverBase driver, bool design)
        {
            // validate
            if (null == func)
            {
                throw new ArgumentNullException("func");
            }

            // validate
            if (null == driver)
            {
                throw new ArgumentNullException("driver");
            }

            // get the template
            StringBuilder documentation = new StringBuilder(this.Template.IviCFunctionFileContent);

            // substitte header information
            this.ReplaceHeader(driver, documentation, design);

            // substitute footer information
            this.ReplaceFooter(driver, documentation);
            
            // substitute custom fields
            this.ReplaceCustomFields(driver, func.CustomFields, documentation, "IviCFunctionCustomFields");
            
            // substitute tokens
            documentation.Replace(@"##FrameworkCodePrefix##", func.Library.Prefix + @"_");
            // StringBuilder.Replace is case-sensitive, so this token is separate from
            // ##FrameworkCodePrefix##. For the prefix "ag" it becomes "AG_ATTR", where the
            // mixed-case token becomes "ag_".
            documentation.Replace(@"##FRAMEWORKCODEPREFIX##", func.Library.Prefix.ToUpper() + @"_" + "ATTR");
            documentation.Replace(@"##FC##", func.Library.Prefix);
            // The macro form is the prefix in upper case and the function form in lower case. For
            // "Ag" they are "AG" and "ag".
            documentation.Replace(@"##FC_MACROPREFIX##", func.Library.Prefix.ToUpper());
            documentation.Replace(@"##FC_FCNPREFIX##", func.Library.Prefix.ToLower());
            documentation.Replace(@"##FunctionFullName##", func.PrefixedName);
            documentation.Replace(@"##FunctionName##", func.Name);
            documentation.Replace(@"##IviCFunctionAnchor##", GetIviCFunctionSyntax(func));
            // The summary is escaped for HTML first, and only then are design tags handled, so the
            // tag handling works on the escaped text.
            documentation.Replace(@"##IviCFunctionDescription##", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(func.HelpSummary), "View/Help/Topic", design));
            
            // substitute custom tokens
            documentation.Replace(@"##FunctionPath##", func.Path);
            // Parameter names, descriptions and repeated capability notes go into this table. It
            // is empty when the function has no parameters.
            documentation.Replace(@"##IviCFunctionAttributeTable##", GetIviCFunctionParameterDescriptions(func, driver));
            // Only enum-typed parameters add a defined-values table here, so this can be empty.
            documentation.Replace(@"##IviCFunctionAvailabilityList##", this.GetIviCFunctionParameterDefinedValues(func));
            documentation.Replace(@"##IviCFunctionCustomGroups##", this.GetIviCFunctionCustomGroups(func));
            documentation.Replace(@"##IviCFunctionCommands##", this.GetIviCFunctionCommands(func, driver));
            documentation.Replace(@"##IviCFunctionRequirements##", this.GetIviCFunctionRequirements(func, driver));

            // substitute link to the containing branch
            documentation.Replace(@"##FunctionParentBranchName##", func.ParentBranch.DisplayName);
            // The parent branch gives both the displayed name and the link, so the two always
            // match.
            documentation.Replace(@"##FunctionParentBranchLink##", GetLink(func.ParentBranch));

            // substitute link to the library
            documentation.Replace(@"##FunctionParentLibraryPrefix##", func.Library.Prefix);
            // The library link always points to the page that lists both functions and attributes.
            documentation.Replace(@"##FunctionParentLibraryLink##", GetLink(func.Library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes));
                        
            // substitute the driver name and version
            documentation.Replace(@"##FunctionParentDriverNameAndVersion##", GetDriverNameAndVersion(func.Library));

            // return the result
            return documentation.ToString();
        }

        /// <summary>
        /// Gets a description of the IVI-C function's custom groups.
        /// </summary>
        private string GetIviCFunctionCustomGroups(IviCFunction field)
        {
            // return the result
            return string.Empty;
        }

        /// <summary>
        /// Gets the required properties and methods table
        /// </summary>
        /// <param name="func"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        private string GetIviCFunctionRequirements(IviCFunction func, DriverBase driver)
        {
            // create a string builder
            StringBuilder members = new StringBuilder();

            // handle properties
            IviComProperty property = func.IviComMethodOrProperty as IviComProperty;

            // if
            if (property != null)
            {
                // A property backing the function gives the requirements table for that property.
                // Otherwise the method generator handles it below.
                IviComPropertyHtmlFileGenerator propertyGenerator = new IviComPropertyHtmlFileGenerator(this.Template);
                members.Append(propertyGenerator.GetPropertyRequirements(property, driver));
            }
            else
            {

                // handle methods
                IviComMethod method = (IviComMethod)func.IviComMethodOrProperty;

                // if
                if (method != null)
                {
                    IviComMethodHtmlFileGenerator methodGenerator = new IviComMethodHtmlFileGenerator(this.Template);
                    members.Append(methodGenerator.GetMethodRequirements(method, driver));
                }
            }

            // return the value
            return members.ToString();
        }

        /// <summary>
        /// Gets the commands of the IVI-COM method or property behind the IVI-C function.
        /// </summary>
        /// <param name="func"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        private string GetIviCFunctionCommands(IviCFunction func, DriverBase driver)
        {
            // This stays empty when the function is backed by neither a method nor a property.
            StringBuilder commands = new StringBuilder();

            // handle methods
            IviComMethod method = func.IviComMethodOrProperty as IviComMethod;

            // if
            if (method != null)
            {
                IviComMethodHtmlFileGenerator methodGenerator = new IviComMethodHtmlFileGenerator(this.Template);
                commands.Append(methodGenerator.GetMethodCommands(method, driver));
            }
            else
            {

                // handle properties
                IviComProperty property = func.IviComMethodOrProperty as IviComProperty;

                // if
                if (property != null)
                {
                    // A property backs two IVI-C functions, so this finds out whether this page is
                    // for its getter or its setter. If the function is neither, no commands are
                    // added.
                    if (property.IviCGetterFunction == func)
                    {
                        // document the getter only
                        PropertyAccess access = property.Access;
                        // The property's Access is briefly set to ReadOnly so the property
                        // generator writes only the read commands. The saved value is put back
                        // straight after the call.
                        property.Access = PropertyAccess.ReadOnly;
                        IviComPropertyHtmlFileGenerator propertyGenerator = new IviComPropertyHtmlFileGenerator(this.Template);
                        commands.Append(propertyGenerator.GetPropertyCommands(property, driver));
                        property.Access = access;
                    }
                    else if (property.IviCSetterFunction == func)
                    {
                        // document the setter only
                        PropertyAccess access = property.Access;
                        // The same trick for the setter: with Access set to WriteOnly, only the
                        // write commands are written. The original access is restored afterwards.
                        property.Access = PropertyAccess.WriteOnly;
                        IviComPropertyHtmlFileGenerator propertyGenerator = new IviComPropertyHtmlFileGenerator(this.Template);
                        commands.Append(propertyGenerator.GetPropertyCommands(property, driver));
                        property.Access = access;
                    }
                }
            }

            return commands.ToString();
        }

        /// <summary>
        /// Gets the desription of the IviC function parameterrs.
        /// </summary>
        private string GetIviCFunctionParameterDescriptions(IviCFunction func, DriverBase driver)
        {
            StringBuilder descriptions = new StringBuilder();

            // A function without parameters gets no table at all, not even a header with no rows.
            if (func.Parameters.Count > 0)
            {
                descriptions.Append(this.Template.IviCFunctionParameterDescriptions);

                // The entries are placed into the section template after it has been copied, so
                // each parameter's text fills the one placeholder.
                descriptions.Replace(@"##IviCFunctionParameterEntries##", GetIviCFunctionParameterEntries(func, driver));
            }

            return descriptions.ToString();
        }

        /// <summary>
        /// Gets the IviC function parameter descriptions.
        /// </summary>
        private string GetIviCFunctionParameterEntries(IviCFunction func, DriverBase driver)
        {
            StringBuilder entries = new StringBuilder();

            foreach (IviCFunctionParameter parameter in func.Parameters)
            {
                entries.Append(this.GetIviCFunctionParameterDescription(parameter, driver));
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets the IviC function parameter descriptions.
        /// </summary>
        private string GetIviCFunctionParameterDescription(IviCFunctionParameter parameter, DriverBase driver)
        {
            StringBuilder entry = new StringBuilder(this.Template.CommonParameterDescription);

            // substitute custom tokens
            entry.Replace(@"##ParameterName##", parameter.Name);
            entry.Replace(@"##ParameterDescription##", this.GetIviCFunctionParameterDescriptionText(parameter, driver));

            return entry.ToString();
        }

        /// <summary>
        /// Gets the IviC function parameter descriptions.
        /// </summary>
        private string GetIviCFunctionParameterDescriptionText(IviCFunctionParameter parameter, DriverBase driver)
        {
            StringBuilder entry = new StringBuilder(StringUtility.TextToHtmlAttribute(parameter.HelpSummary));

            // The repeated capability note is added only to the instance parameter, and only when
            // the function has an associated repeated capability. Every other parameter gets just
            // its escaped summary.
            if (parameter.Kind == ParameterKind.RepCapIdentifier)
            {
                if (parameter.ParentFunction.AssociatedRepeatedCapability != null)
                {
                    entry.Append(this.GetIviCFunctionParameterDescriptionRepCap(parameter, driver));
                }
            }

            return entry.ToString();
        }

        /// <summary>
        /// Gets the IviC function parameter instance description
        /// </summary>
        private string GetIviCFunctionParameterDescriptionRepCap(IviCFunctionParameter parameter, DriverBase driver)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCFunctionParameterDescriptionRepCap);

            // Both the name and the anchor come from the driver's view of the function's repeated
            // capability, so they always refer to the same capability.
            entry.Replace(@"##RepCapName##", GetRepCapQualifiedNameFromDriver(driver, parameter.ParentFunction.AssociatedRepeatedCapability));
            entry.Replace(@"##CapAnchorAndName##", GetRepCapAnchorFromDriver(driver, parameter.ParentFunction.AssociatedRepeatedCapability));

            return entry.ToString();
        }

        /// <summary>
        /// Gets the table of IviC function parameter defined values.
        /// </summary>
        private string GetIviCFunctionParameterDefinedValues(IviCFunction func)
        {
            StringBuilder entries = new StringBuilder();

            foreach (IviCFunctionParameter parameter in func.Parameters)
            {
                // skip
                if (!(parameter.Type is IviCEnum))
                {
                    continue;
                }

                entries.Append(this.GetIviCFunctionParameterDefinedValuesTable(parameter));
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets the table of IviC function parameter defines values
        /// </summary>
        private string GetIviCFunctionParameterDefinedValuesTable(IviCFunctionParameter parameter)
        {
            StringBuilder table = new StringBuilder(this.Template.IviCFunctionParameterDefinedValues);

            // substitute custom tokens
            table.Replace(@"##ParameterName##", parameter.Name);
            // This cast holds because the caller passes only parameters whose type is IviCEnum.
            table.Replace(@"##IviCFunctionParameterDefinedValuesEntries##", this.GetIviCFunctionParameterDefinedValuesEntries((IviCEnum)parameter.Type));

            return table.ToString();
        }

        /// <summary>
        /// Gets a list of switch parameter defined value entries
        /// </summary>
        /// <param name="enumeration"></param>
        /// <returns></returns>
        private string GetIviCFunctionParameterDefinedValuesEntries(IviCEnum enumeration)
        {
            StringBuilder entries = new StringBuilder();

            foreach (IviCEnumMember member in enumeration.Members)
            {

                // skip
                if (member.Excluded)
                {
                    continue;
                }

                entries.Append(this.GetIviCFunctionParameterDefinedValuesEntry(member));
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets the IviC function parameter defines values
        /// </summary>
        private string GetIviCFunctionParameterDefinedValuesEntry(IviCEnumMember member)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCFunctionParameterDefinedValue);

            // substitute custom tokens
            entry.Replace(@"##Value##", member.PrefixedName);
            entry.Replace(@"##ValueDescription##", StringUtility.TextToHtmlAttribute(member.HelpSummary));

            return entry.ToString();
        }

        /// <summary>
        /// Gets the IviC function syntax.
        /// </summary>
        private string GetIviCFunctionSyntax(IviCFunction func)
        {
            StringBuilder syntax = new StringBuilder(this.Template.IviCFunctionSyntax);

            // substitute custom tokens
            syntax.Replace(@"##ReturnType##", IviCTypeFormatter.GetCppName(func.ReturnValueType, ParameterDirection.In));
            syntax.Replace(@"##ReturnValueName##", func.PrefixedName);

            // substitute the syntax parameters
            syntax.Replace(@"##IviCFunctionParameterEntries##", this.GetIviCFunctionSyntaxParameterEntries(func));

            return syntax.ToString();
        }

        /// <summary>
        /// Gets a list of IviC function syntax parameter entries
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        private string GetIviCFunctionSyntaxParameterEntries(IviCFunction func)
        {
            StringBuilder entries = new StringBuilder();

            // The parameters keep their declared order, which is the order of the C signature.
            for (int i = 0; i < func.Parameters.Count; i++)
            {

                // The last parameter uses its own template, so it can be formatted differently
                // from the ones before it. With one parameter, only the last-entry template is
                // used. With none, the list is empty.
                if (i < func.Parameters.Count - 1)
                {
                    entries.Append(this.GetIviCFunctionSyntaxParameterEntry(func.Parameters[i]));
                }
                else
                {
                    entries.Append(this.GetIviCFunctionSyntaxParameterEntryLast(func.Parameters[i]));
                }
            }

            return entries.ToString();
        }

        /// <summary>
        /// Gets an IviC function syntax parameter entry
        /// </summary>
        /// <returns></returns>
        private string GetIviCFunctionSyntaxParameterEntry(IviCFunctionParameter parameter)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntry);

            // substitute tokens
            entry.Replace(@"##ParameterName##", parameter.Name);
            entry.Replace(@"##ParameterType##", this.GetIviCFunctionSyntaxType(parameter));

            return entry.ToString();
        }

        /// <summary>
        /// Gets an IviC function syntax parameter entry last
        /// </summary>
        /// <returns></returns>
        private string GetIviCFunctionSyntaxParameterEntryLast(IviCFunctionParameter parameter)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCFunctionSyntaxParameterEntryLast);

            // substitute tokens
            entry.Replace(@"##ParameterName##", parameter.Name);
            entry.Replace(@"##ParameterType##", this.GetIviCFunctionSyntaxType(parameter));

            return entry.ToString();
        }

        /// <summary>
        /// Gets an IviC function syntax parameter entry
        /// </summary>
        private string GetIviCFunctionSyntaxType(IviCFunctionParameter parameter)
        {
            StringBuilder entry = new StringBuilder(this.Template.IviCFunctionSyntaxType);

            // substitute tokens
            entry.Replace(@"##ParameterBaseType##", IviCTypeFormatter.GetCppName(parameter.Type, parameter.Direction));
            entry.Replace(@"##ParameterPointer##", IviCTypeFormatter.GetCppPointer(parameter));
            entry.Replace(@"##ParameterArray##", IviCTypeFormatter.GetCppArray(parameter));

            return entry.ToString();
        }

        /// <summary>
        /// The driver that a function belongs to, as its pages name it: the library prefix (the
        /// library holds no version of its own).
        /// </summary>
        private static string GetDriverNameAndVersion(IviCLibrary library)
        {
            return library.Prefix;
        }
    }
}

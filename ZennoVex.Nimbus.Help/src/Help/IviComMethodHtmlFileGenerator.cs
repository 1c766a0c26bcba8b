/*
 * Builds the HTML help page for one IVI-COM driver method by copying a template string and
 * replacing its ##...## placeholders with text taken from the method and the driver.
 * GetFileContent is the entry point. It fills the header, footer and custom fields through
 * inherited helpers, then fills each method placeholder in turn. Each value comes from a private
 * builder that starts from its own smaller template fragment and does its own replacements.
 * Instrument commands appear either as a single command or as a table with one row per supported
 * family/model, chosen by the size of the method's command map. The design flag decides which
 * language syntax blocks are emitted and is passed on to description formatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
   public class IviComMethodHtmlFileGenerator : IviComMethodAndPropertyHtmlFileGenerator
   {
        public IviComMethodHtmlFileGenerator(IviComDriverHtmlTemplate template)
            : base(template)
        {
        }

        /// <summary>
        /// Convenience overload that renders the page with design set to false.
        /// </summary>
        public string GetFileContent(IviComMethod meth, DriverBase driver)
        {
            return GetFileContent(meth, driver, false);
        }

        /// <summary>
        /// Both arguments are checked before any template work, so a null throws
        /// ArgumentNullException without building anything. StringBuilder.Replace swaps every
        /// occurrence of a placeholder and does nothing if the template lacks it. Because header,
        /// footer and custom fields are replaced first, any placeholders those steps insert are
        /// still filled by the replacements that follow.
        /// </summary>
        public string GetFileContent(IviComMethod meth, DriverBase driver, bool design)
        {
            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder fileContent = new StringBuilder(Template.IviComMethodFileContent);

            ReplaceHeader(driver, fileContent, design);
            ReplaceFooter(driver, fileContent);
            ReplaceCustomFields(driver, meth.CustomFields, fileContent, "$custom");

            fileContent.Replace("##Method##", meth.Name);
            fileContent.Replace("##MethodNamespace##", meth.NamespaceQualifiedName);
            fileContent.Replace("##InterfaceNamespace##", meth.Interface.TypeLibrary.Namespace);
            fileContent.Replace("##InterfaceNamespaceLink##", IviComDriverHtmlFileGenerator.GetLink(meth.Interface.TypeLibrary));
            fileContent.Replace("##InterfaceAssembly##", meth.Interface.TypeLibrary.AssemblyName);
            fileContent.Replace("##InterfaceAssemblyFileName##", meth.Interface.TypeLibrary.AssemblyFileName);
            fileContent.Replace("##Interface##", meth.Interface.Name);
            fileContent.Replace("##InterfaceLink##", IviComDriverHtmlFileGenerator.GetLink(meth.Interface));
            // This placeholder receives the language declaration blocks (Visual Basic, C#, C++),
            // while ##Commands## below receives the actual instrument command strings.
            fileContent.Replace("##InstrumentCommands##", GetMethodInstrumentCommands(meth, design));
            fileContent.Replace("##Description##", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(meth.HelpSummary), "p", design));
            fileContent.Replace("##Returns##", GetMethodReturns(meth, design));
            fileContent.Replace("##Parameters##", GetParameterDescriptions(meth, design, driver));
            fileContent.Replace("##Syntax##", GetMethodSyntax(meth));
            fileContent.Replace("##Commands##", GetMethodCommands(meth, driver));
            fileContent.Replace("##Requirements##", GetMethodRequirements(meth, driver));

            return fileContent.ToString();
        }

        /// <summary>
        /// The requirements fragment is added only when the driver supports more than one model;
        /// with zero or one model the result is an empty string and the placeholder disappears from
        /// the page.
        /// </summary>
        public string GetMethodRequirements(IviComMethod meth, DriverBase driver)
        {
            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder requirements = new StringBuilder();
            if (driver.SupportedModelsCount > 1)
            {
                requirements.Append(Template.IviComMethodRequirements);
                requirements.Replace("##SupportedInstrumentModels##", GetSupportedModels(meth.SupportedMap, driver));
            }

            return requirements.ToString();
        }

        private string GetMethodSyntax(IviComMethod meth)
        {
            return string.Empty;
        }

        /// <summary>
        /// The number of entries in the command map picks the layout. Exactly one gives the
        /// single-command fragment, two or more give a table, and zero leaves an empty string.
        /// </summary>
        public string GetMethodCommands(IviComMethod meth, DriverBase driver)
        {
            if (meth == null)
            {
                throw new ArgumentNullException("meth");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            StringBuilder setter = new StringBuilder();
            if (meth.InstrumentCommandMap.Count == 1)
            {
                setter.Append(GetMethodCommandsSingle(meth));
            }
            else if (meth.InstrumentCommandMap.Count > 1)
            {
                setter.Append(GetMethodCommandsTable(meth, driver));
            }

            return setter.ToString();
        }

        private string GetMethodCommandsSingle(IviComMethod meth)
        {
            StringBuilder methodCommandsSingle = new StringBuilder(Template.IviComMethodCommandsSingle);
            // The single case reads the entry keyed by the empty string, so it relies on a
            // one-entry map using that key. The family/model placeholder is then filled with an
            // empty string.
            GetMethodCommandsSingle(meth, string.Empty, meth.InstrumentCommandMap[string.Empty],
               methodCommandsSingle);
            return methodCommandsSingle.ToString();
        }

        private string GetMethodCommandsTable(IviComMethod meth, DriverBase driver)
        {
            StringBuilder methodCommandsTable = new StringBuilder(Template.IviComMethodCommandsTable);
            methodCommandsTable.Replace("##Entries##", GetMethodCommandsTableEntries(meth, driver));
            return methodCommandsTable.ToString();
        }

        private string GetMethodCommandsTableEntries(IviComMethod meth, DriverBase driver)
        {
            StringBuilder methodCommandsTableEntries = new StringBuilder();

            // Get InstrumentCommand values for each supported family/model combination
            SortedList<string, MethodInstrumentCommandInfo> familyModelCommands =
               new SortedList<string, MethodInstrumentCommandInfo>();
            // Walks every model of every family and keeps only the models the driver reports as
            // supported for this method, so unsupported models get no row.
            foreach (string familyModel in
               from fam in driver.InstrumentFamilies
               from mod in fam.Models
               where driver.GetEffectiveItemSupported(meth.SupportedMap, mod)
               select mod)
            {
                MethodInstrumentCommandInfo instrumentCommand =
                   driver.GetEffectiveMethodInstrumentCommand(meth.InstrumentCommandMap, familyModel);
                // SortedList.Add throws ArgumentException on a duplicate key, so the same model
                // name appearing in two families stops the page build here.
                familyModelCommands.Add(familyModel, instrumentCommand);
            }

            // Now we need to enumerate through these building the table
            // They are always enumerated in alphabetical order by family/model name
            foreach (string familyModel in familyModelCommands.Keys)
            {
                methodCommandsTableEntries.Append(
                   GetMethodCommandsTableEntry(meth, familyModel, familyModelCommands[familyModel]));
            }

            return methodCommandsTableEntries.ToString();
        }
        /// <summary>
        /// Each row starts from a fresh copy of the entry fragment, so filling one row's
        /// placeholders cannot touch another row.
        /// </summary>
        private string GetMethodCommandsTableEntry(IviComMethod meth,
           string familyModel, MethodInstrumentCommandInfo instrumentCommand)
        {
            StringBuilder methodCommandsTableEntry = new StringBuilder(Template.IviComMethodCommandsTableEntry);
            GetMethodCommandsSingle(meth,
               familyModel, instrumentCommand, methodCommandsTableEntry);
            return methodCommandsTableEntry.ToString();
        }

        /// <summary>
        /// Fills the given builder in place rather than returning text. Both the single layout and
        /// each table row use it; the single layout passes an empty family/model.
        /// </summary>
        private void GetMethodCommandsSingle(IviComMethod meth,
           string familyModel, MethodInstrumentCommandInfo instrumentCommand, StringBuilder methodCommands)
        {
            methodCommands.Replace("##FamilyModel##", familyModel);
            methodCommands.Replace("##Command##", GetMethodCommand(meth, instrumentCommand));
        }

        /// <summary>
        /// Starts from the raw command text. Parameter and repeated-capability tags are replaced
        /// only when the parser returns a specifier; if it returns null, the command is shown
        /// exactly as stored.
        /// </summary>
        private string GetMethodCommand(IviComMethod meth, MethodInstrumentCommandInfo instrumentCommand)
        {
            StringBuilder commands =
               new StringBuilder(instrumentCommand.Command);

            IviComInstrumentCommandSpecifier spec =
               IviComInstrumentCommandParser.ParseCommand(instrumentCommand.Command);
            if (spec != null)
            {
               ReplaceCommandParamTags(meth.Parameters, meth.ReturnValueType, 
                  meth.ReturnValueIsArray, instrumentCommand.EnumMemberCommands, commands, spec);

               ReplaceCommandRepCapTags(meth, commands, spec);
            }

            return commands.ToString();
        }

        /// <summary>
        /// A void method yields an empty string, which removes the returns section. Otherwise the
        /// summary is HTML-encoded first and then passed through design-tag handling.
        /// </summary>
        private string GetMethodReturns(IviComMethod meth, bool design)
        {
            StringBuilder getterReturns = new StringBuilder();

            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                getterReturns.Append(Template.IviComMethodReturns);
                getterReturns.Replace("##Summary##", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(meth.ReturnValueHelpSummary), "div", design));
            }

            return getterReturns.ToString();
        }
        /// <summary>
        /// The parameters section, with its entries, is emitted only when the method has at least
        /// one parameter; otherwise the placeholder becomes empty.
        /// </summary>
        private string GetParameterDescriptions(IviComMethod meth, bool design, DriverBase driver)
        {
            StringBuilder parameterDescriptions = new StringBuilder();

            if (meth.Parameters.Count > 0)
            {
                parameterDescriptions.Append(Template.IviComMethodParameterDescriptions);
                parameterDescriptions.Replace("##Entries##", GetParameterDescriptionEntries(meth, design, driver));
            }

            return parameterDescriptions.ToString();
        }

        /// <summary>
        /// Blocks are appended in the order Visual Basic, C#, C++. In design mode only the C# block
        /// is produced.
        /// </summary>
        private string GetMethodInstrumentCommands(IviComMethod meth, bool design)
        {
            StringBuilder methodCommands = new StringBuilder();

            if (!design)
            {
                methodCommands.Append(GetMethodCommandsVisualBasic(meth));
            }

            methodCommands.Append(GetMethodCommandsCSharp(meth));

            if (!design)
            {
                methodCommands.Append(GetMethodCommandsCpp(meth));
            }

            return methodCommands.ToString();
        }

        private string GetMethodCommandsVisualBasic(IviComMethod meth)
        {
            StringBuilder commands = new StringBuilder();

            // A method with a return value uses the Function fragment with ##ReturnType## filled;
            // a void method uses the Sub fragment, which needs no return type.
            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                commands.Append(Template.IviComMethodSyntaxVisualBasicFunction);
                commands.Replace("##ReturnType##", GetSyntaxVisualBasicType(meth.ReturnValueType, meth.ReturnValueIsArray));
            }
            else
            {
                commands.Append(Template.IviComMethodSyntaxVisualBasicSub);
            }

            commands.Replace("##Name##", meth.Name);
            commands.Replace("##ParameterTypesNames##", GetSyntaxVisualBasicParameters(meth));

            return commands.ToString();
        }

        private string GetMethodCommandsCSharp(IviComMethod meth)
        {
            // C# uses one fragment in both cases; only the text put into ##ReturnType## changes
            // between the real type and the void form.
            StringBuilder commands = new StringBuilder(Template.IviComMethodSyntaxCSharp);

            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                commands.Replace("##ReturnType##", GetSyntaxCSharpType(meth.ReturnValueType, meth.ReturnValueIsArray));
            }
            else
            {
                commands.Replace("##ReturnType##", GetSyntaxCSharpTypeVoid());
            }

            commands.Replace("##Name##", meth.Name);
            commands.Replace("##ParameterTypesNames##", GetSyntaxCSharpParameters(meth));

            return commands.ToString();
        }

        private string GetMethodCommandsCpp(IviComMethod meth)
        {
            // The C++ fragment has no return type placeholder; a return value is shown instead as
            // a trailing retVal parameter built by GetMethodCommandsCppParameters.
            StringBuilder commands = new StringBuilder(Template.IviComMethodSyntaxCpp);

            commands.Replace("##Name##", meth.Name);
            commands.Replace("##ParameterTypesNames##", GetMethodCommandsCppParameters(meth));

            return commands.ToString();
        }
        /// <summary>
        /// The entry that ends the list uses the Last form and every earlier entry uses the normal
        /// form. For example, two parameters on a void method give param0 normal and param1 Last.
        /// Two parameters with a return value give both normal, followed by the retVal entry. No
        /// parameters on a void method gives an empty string.
        /// </summary>
        private string GetMethodCommandsCppParameters(IviComMethod meth)
        {
            StringBuilder parametersCpp = new StringBuilder();
            for (int iParam = 0; iParam < meth.Parameters.Count; iParam++)
            {
                // The last declared parameter ends the list only when no retVal follows it.
                if (iParam < meth.Parameters.Count - 1 || meth.ReturnValueType != IviComPrimitiveType.Void)
                {
                    parametersCpp.Append(GetSyntaxCppParameter(meth.Parameters[iParam]));
                }
                else
                {
                    parametersCpp.Append(GetSyntaxCppParameterLast(meth.Parameters[iParam]));
                }
            }
            // The retVal entry is always appended after all declared parameters, so it is the
            // final item whenever the method returns a value, including when there are no
            // parameters at all.
            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                parametersCpp.Append(GetSyntaxCppParameterRetVal(meth.ReturnValueType, meth.ReturnValueIsArray));
            }
            return parametersCpp.ToString();
        }
   }
}

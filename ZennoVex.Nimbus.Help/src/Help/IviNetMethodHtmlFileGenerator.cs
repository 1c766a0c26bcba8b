/*
 * Builds the HTML help pages for a single driver method and for the node page that lists a
 * method's overloads by filling tags in HTML templates. Each page starts from a template string
 * held by the Template object, and successive StringBuilder.Replace calls swap resource-defined
 * tags for names, links, syntax blocks, summaries, command tables and requirement lists. The
 * design flag is passed down to the header, summaries and syntax so that a design-mode page can
 * differ, for example by leaving out the Visual Basic syntax. Instrument commands and supported
 * models are read from the method itself, or from the first member in the driver's assembly that
 * implements it when the parent is an interface marked as an implementation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Generates the page for one method and the overload list page, using the template, header,
    /// footer, custom-field and design-tag helpers inherited from
    /// IviNetMethodAndPropertyHtmlFileGenerator.
    /// </summary>
    public class IviNetMethodHtmlFileGenerator : IviNetMethodAndPropertyHtmlFileGenerator
    {
        public IviNetMethodHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
        }

        /// <summary>
        /// Produces the normal, non-design page by calling the three-argument overload with design
        /// set to false.
        /// </summary>
        public string GetFileContent(IviNetMethod meth, DriverBase driver)
        {
            return GetFileContent(meth, driver, false);
        }

        /// <summary>
        /// Both arguments are required. The parent type of meth, its assembly and its help summary
        /// are read without null checks, so they must be set on any method passed in.
        /// </summary>
        public string GetFileContent(IviNetMethod meth, DriverBase driver, bool design)
        {
            #region Arg check
            if (meth == null)
                throw new ArgumentNullException("meth");
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            // Start with the content from the model file...
            StringBuilder fileContent = new StringBuilder(this.Template.IviNetMethodFileContent);

            // Insert all of the common pieces...
            this.ReplaceHeader(driver, fileContent, design);
            this.ReplaceFooter(driver, fileContent);
            // Because every Replace call works on the whole builder, text inserted by an earlier
            // step, such as header, footer or custom fields, is still subject to the tag
            // replacements that follow.
            this.ReplaceCustomFields(driver, meth.CustomFields, fileContent, Resources.MethodCustomFieldType());

            // Insert method-specific items next...
            ReplaceGenericMethodArgumentDescriptions(driver, fileContent, meth);

            // The title name passes meth.IsOverloaded to the formatter, while the qualified name
            // below always passes false.
            fileContent.Replace(Resources.MethodNameTag(), Resources.QualifiedNameFormatter().GetName(meth, false, meth.IsOverloaded));
            // The qualified name joins the parent type's namespace-qualified name and the method
            // name through the QualifiedMemberNameFormat pattern.
            fileContent.Replace(Resources.MethodQualifiedNameTag(), String.Format(Resources.QualifiedMemberNameFormat(), Resources.QualifiedNameFormatter().GetNamespaceQualifiedName(meth.ParentType), Resources.QualifiedNameFormatter().GetName(meth, false, false)));
            fileContent.Replace(Resources.NamespaceTag(), meth.ParentType.Namespace);
            fileContent.Replace(Resources.AssemblyLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth.ParentType.Assembly));
            fileContent.Replace(Resources.AssemblyNameTag(), meth.ParentType.Assembly.Name);
            fileContent.Replace(Resources.AssemblyFileNameTag(), meth.ParentType.Assembly.FileName);
            fileContent.Replace(Resources.TypeNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType));
            fileContent.Replace(Resources.TypeLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth.ParentType));
            // The syntax block contains a Visual Basic part only when design is false; the C# part
            // is always present.
            fileContent.Replace(Resources.MethodSyntaxTag(), this.GetSyntaxContentElement(meth, design));
            fileContent.Replace(Resources.SummaryTag(), ReplaceDesignTags(meth.HelpSummary.TextToHtmlAttribute(), Resources.MethodSummaryDesignId(), design));
            fileContent.Replace(Resources.ReturnsTag(), this.GetMethodReturnsElement(meth, design));
            fileContent.Replace(Resources.ParameterDescriptionsTag(), this.GetParameterDescriptionsElement(meth, design, driver));
            // GetMethodRemarksElement returns an empty string, so the remarks tag is removed from
            // the page.
            fileContent.Replace(Resources.RemarksTag(), this.GetMethodRemarksElement(meth));
            fileContent.Replace(Resources.CommandsTag(), GetMethodCommands(meth, driver));
            fileContent.Replace(Resources.RequirementsTag(), GetMethodRequirements(meth, driver));
            fileContent.Replace(Resources.ParentTypeKindTag(), GetParentTypeKind(meth));

            return fileContent.ToString();
        }

        /// <summary>
        /// Fills the generic-arguments section tag, or removes it with an empty string when the
        /// method is not generic, so the tag never stays in the output.
        /// </summary>
        private void ReplaceGenericMethodArgumentDescriptions(DriverBase driver, StringBuilder fileContent, IviNetMethod meth)
        {
            if (meth.IsGenericMethod)
            {
                StringBuilder genericMethArgsDescriptions = new StringBuilder();
                // Each generic argument gets its own copy of the per-argument template with its
                // name and HTML-escaped summary filled in. The filled copies are joined line by
                // line.
                foreach (IviNetGenericParameter genMethArg in meth.GenericArguments)
                {
                    StringBuilder genericMethArgDescription = new StringBuilder(this.Template.CommonTypeParameterDescription);
                    genericMethArgDescription.Replace(Resources.GenericArgumentNameTag(), genMethArg.Name);
                    genericMethArgDescription.Replace(Resources.GenericArgumentSummaryTag(), genMethArg.HelpSummary.TextToHtmlAttribute());
                    genericMethArgsDescriptions.AppendLine(genericMethArgDescription.ToString());
                }

                // The joined per-argument entries are wrapped in the outer section template
                // through its list tag before the result is put into the page.
                StringBuilder genericMethArgDescriptions = new StringBuilder(this.Template.CommonTypeParameterDescriptions);
                genericMethArgDescriptions.Replace(Resources.GenericArgumentListTag(), genericMethArgsDescriptions.ToString());

                fileContent.Replace(Resources.GenericArgumentsSectionTag(), genericMethArgDescriptions.ToString());
            }
            else
            {
                fileContent.Replace(Resources.GenericArgumentsSectionTag(), string.Empty); 
            }
        }

        /// <summary>
        /// Returns an empty string unless the driver supports more than one model, so single-model
        /// drivers get no requirements section.
        /// </summary>
        public string GetMethodRequirements(IviNetMethod meth, DriverBase driver)
        {
            #region Arg check
            if (meth == null)
                throw new ArgumentNullException("meth");
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            StringBuilder requirementsElementContent = new StringBuilder();
            if (driver.SupportedModelsCount > 1)
            {
                requirementsElementContent.Append(Template.IviNetMethodRequirements);

                IviNetInterface ifce = (meth.ParentType as IviNetInterface);
                // For a method declared on an interface marked as an implementation type, the
                // supported-model map is taken from the first member in the driver's assembly that
                // implements it. Any other method uses its own map.
                IviNetMethod methodOlWithSupportedMap = (ifce != null) && ifce.IsImplementationType ? driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetMethod>(meth).FirstOrDefault<IviNetMethod>() : meth;

                // If no implementing member is found, the method's own SupportedMap is used, so
                // the tag is filled in every case where the template was appended.
                if (methodOlWithSupportedMap != null)
                    requirementsElementContent.Replace(Resources.SupportedModelsTag(), GetSupportedModels(methodOlWithSupportedMap.SupportedMap, driver));
                else
                    requirementsElementContent.Replace(Resources.SupportedModelsTag(), GetSupportedModels(meth.SupportedMap, driver));
            }
            return requirementsElementContent.ToString();
        }

        private string GetMethodRemarksElement(IviNetMethod meth)
        {
            return string.Empty;
        }

        /// <summary>
        /// Picks the same source method as GetMethodRequirements, but returns an empty string when
        /// no implementing member is found instead of falling back to meth.
        /// </summary>
        public string GetMethodCommands(IviNetMethod meth, DriverBase driver)
        {
            #region Arg check
            if (meth == null)
                throw new ArgumentNullException("meth");
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            IviNetInterface ifce = (meth.ParentType as IviNetInterface);
            IviNetMethod methodOlWithInstrumentCommandMap = (ifce != null) && ifce.IsImplementationType ? driver.IviNet.Assembly.FindMembersImplementingInterfaceMember<IviNetMethod>(meth).FirstOrDefault<IviNetMethod>() : meth;

            if (methodOlWithInstrumentCommandMap == null)
                return string.Empty;

            StringBuilder commandElementContent = new StringBuilder();
            // A map with one entry gives the single-command layout, and more than one gives a
            // per-model table. An empty map leaves the result empty.
            if (methodOlWithInstrumentCommandMap.InstrumentCommandMap.Count == 1)
                commandElementContent.Append(GetMethodCommandsElementSingle(methodOlWithInstrumentCommandMap, driver));
            else if (methodOlWithInstrumentCommandMap.InstrumentCommandMap.Count > 1)
                commandElementContent.Append(GetMethodCommandsElementTable(methodOlWithInstrumentCommandMap, driver));

            return commandElementContent.ToString();
        }
        
        /// <summary>
        /// Reads the single command under the empty-string key, so a one-entry map must store that
        /// entry under string.Empty. The model tag is then replaced with an empty string.
        /// </summary>
        private string GetMethodCommandsElementSingle(IviNetMethod meth, DriverBase driver)
        {
            StringBuilder commandsElement = new StringBuilder(Template.IviNetMethodCommandsSingle);

            AppendMethodInstrumentCommandInfo(meth, string.Empty, meth.InstrumentCommandMap[string.Empty], commandsElement, driver);

            return commandsElement.ToString();
        }

        private string GetMethodCommandsElementTable(IviNetMethod meth, DriverBase driver)
        {
            StringBuilder commandElementContent = new StringBuilder(Template.IviNetMethodCommandsTable);
            commandElementContent.Replace(Resources.CommandTableRowsTag(), GetMethodCommandsElementTableEntries(meth, driver));
            return commandElementContent.ToString();
        }

        private string GetMethodCommandsElementTableEntries(IviNetMethod meth, DriverBase driver)
        {
            StringBuilder tableEntriesContentBuilder = new StringBuilder();

            // Collect the models of all of the driver's instrument families that support the method. This SortedList will hold
            // the instrument command for each of those models.
            SortedList<string, MethodInstrumentCommandInfo> supportedInstrumentCommandsMap = new SortedList<string, MethodInstrumentCommandInfo>();
            // Flattens the models of every instrument family and keeps those the driver reports as
            // supported for this method. Each one is paired with the command the driver resolves
            // for that model from the method's command map.
            foreach (string model in driver.InstrumentFamilies.SelectMany(h => h.Models).Where(h => driver.GetEffectiveItemSupported(meth.SupportedMap, h)))
            {
                MethodInstrumentCommandInfo scpiCmdInfo = driver.GetEffectiveMethodInstrumentCommand(meth.InstrumentCommandMap, model);
                // SortedList.Add throws ArgumentException on a duplicate key, so a model name may
                // appear only once across all families. The sorted keys give the table rows in
                // ordinal-by-comparer order of model names.
                supportedInstrumentCommandsMap.Add(model, scpiCmdInfo);
            }

            // Emits one row per supported model in the list's key order, each built from a fresh
            // copy of the table-entry template.
            foreach (string supportedInstrumentCommandModel in supportedInstrumentCommandsMap.Keys)
            {
                tableEntriesContentBuilder.Append(GetMethodCommandsElementTableEntry(meth, supportedInstrumentCommandModel, supportedInstrumentCommandsMap[supportedInstrumentCommandModel], driver));
            }

            return tableEntriesContentBuilder.ToString();
        }

        private string GetMethodCommandsElementTableEntry(IviNetMethod meth, string model, MethodInstrumentCommandInfo scpiCmdInfo, DriverBase driver)
        {
            StringBuilder tableEntryContent = new StringBuilder(Template.IviNetMethodCommandsTableEntry);
            this.AppendMethodInstrumentCommandInfo(meth, model, scpiCmdInfo, tableEntryContent, driver);
            return tableEntryContent.ToString();
        }

        /// <summary>
        /// Fills the model tag and the generated-command tag in the given builder. For the
        /// single-command layout the model is string.Empty.
        /// </summary>
        private void AppendMethodInstrumentCommandInfo(IviNetMethod meth, string model, MethodInstrumentCommandInfo scpiCmdInfo, StringBuilder commandsElement, DriverBase driver)
        {
            commandsElement.Replace(Resources.ModelTag(), model);
            commandsElement.Replace(Resources.GeneratedCommandsTag(), this.GetGeneratedMethodCommands(meth, scpiCmdInfo, model, driver));
        }

        /// <summary>
        /// Starts from the raw command text. Only when IviNetInstrumentCommandSpecifier.TryParse
        /// succeeds are parameter and repeated-capability tags inside it replaced; otherwise the
        /// command text is returned unchanged.
        /// </summary>
        private string GetGeneratedMethodCommands(IviNetMethod meth, MethodInstrumentCommandInfo scpiCmdInfo, string model, DriverBase driver)
        {
            StringBuilder commandsElementContent = new StringBuilder(scpiCmdInfo.Command);

            IviNetInstrumentCommandSpecifier cmdSpec;
            if (IviNetInstrumentCommandSpecifier.TryParse(scpiCmdInfo.Command, out cmdSpec))
            {
                // Passes the parameters, the return value type and whether that type is an array,
                // so command placeholders tied to the return value can be resolved the same way as
                // parameter placeholders.
                ReplaceCommandParamTags(meth.Parameters, meth.ReturnValueType, meth.ReturnValueType.IsArray, commandsElementContent, cmdSpec, model, driver);
                ReplaceCommandRepCapTags(meth, commandsElementContent, cmdSpec);   
            }

            return commandsElementContent.ToString();
        }

        /// <summary>
        /// A void method yields an empty string, which removes the Returns tag from the page.
        /// Otherwise the returns template is used with the return-value summary run through
        /// ReplaceDesignTags.
        /// </summary>
        private string GetMethodReturnsElement(IviNetMethod meth, bool design)
        {
            StringBuilder returnsElementContent = new StringBuilder();

            if (meth.ReturnValueType != IviNetPrimitiveType.Void)
            {
                returnsElementContent.Append(Template.IviNetMethodReturns);
                returnsElementContent.Replace(Resources.ReturnValueSummaryTag(), ReplaceDesignTags(meth.ReturnValueHelpSummary.TextToHtmlAttribute(), Resources.MethodReturnValueSummaryDesignId(), design));
            }
            return returnsElementContent.ToString();
        }

        /// <summary>
        /// The parameter section is produced only when the method has at least one parameter;
        /// otherwise the tag is replaced with nothing.
        /// </summary>
        private string GetParameterDescriptionsElement(IviNetMethod meth, bool design, DriverBase driver)
        {
            StringBuilder parameterDescriptionsContent = new StringBuilder();

            if (meth.Parameters.Count > 0)
            {
                parameterDescriptionsContent.Append(Template.IviNetMethodParameterDescriptions);
                parameterDescriptionsContent.Replace(Resources.MethodParameterListTag(), GetParameterDescriptionEntries(meth, design, driver));
            }

            return parameterDescriptionsContent.ToString();
        }

        /// <summary>
        /// Concatenates the Visual Basic block, skipped in design mode, with the C# block. This
        /// order sets the order in which the blocks appear on the page.
        /// </summary>
        private string GetSyntaxContentElement(IviNetMethod meth, bool design)
        {
            StringBuilder syntaxContentElementContent = new StringBuilder();

            if (!design)
                syntaxContentElementContent.Append(GetSyntaxContentElementVisualBasicElement(meth));
        
            syntaxContentElementContent.Append(GetSyntaxContentElementCSharpElement(meth));
            return syntaxContentElementContent.ToString();
        }

        /// <summary>
        /// Non-void methods use the Function template with a return type tag, and void methods use
        /// the Sub template, which takes no return type.
        /// </summary>
        private string GetSyntaxContentElementVisualBasicElement(IviNetMethod meth)
        {
            StringBuilder syntaxElementContent = new StringBuilder();

            if (meth.ReturnValueType !=  IviNetPrimitiveType.Void)
            {
                syntaxElementContent.Append(Template.IviNetMethodSyntaxVisualBasicFunction);
                syntaxElementContent.Replace(Resources.ReturnTypeTag(), GetSyntaxVisualBasicType(meth.ReturnValueType, meth.ReturnValueType.IsArray));
            }
            else
            {
                syntaxElementContent.Append(Template.IviNetMethodSyntaxVisualBasicSub);
            }

            syntaxElementContent.Replace(Resources.MethodNameTag(), Resources.VisualBasicNameFormatter().GetName(meth, false, false));
            syntaxElementContent.Replace(Resources.SyntaxParametersTag(), GetSyntaxVisualBasicParameters(meth));

            // Static methods get the template's Visual Basic static keyword. For instance methods
            // both Resources.dmp() and the static keyword tag are replaced with empty strings.
            if (meth.IsStatic)
            {
                syntaxElementContent.Replace(Resources.StaticKeywordTag(), Template.CommonSyntaxVisualBasicStaticKeyword);
            }
            else
            {
                syntaxElementContent.Replace(Resources.dmp(), string.Empty);
                syntaxElementContent.Replace(Resources.StaticKeywordTag(), string.Empty);
            }

            return syntaxElementContent.ToString();
        }

        /// <summary>
        /// The C# template is shared by void and non-void methods. Only the return type text
        /// changes, with void coming from GetSyntaxCSharpTypeVoid.
        /// </summary>
        private string GetSyntaxContentElementCSharpElement(IviNetMethod meth)
        {
            StringBuilder syntaxElementContent = new StringBuilder(Template.IviNetMethodSyntaxCSharp);

            if (meth.ReturnValueType != IviNetPrimitiveType.Void)
            {
                syntaxElementContent.Replace(Resources.ReturnTypeTag(), GetSyntaxCSharpType(meth.ReturnValueType, meth.ReturnValueType.IsArray));
            }
            else
            {
                syntaxElementContent.Replace(Resources.ReturnTypeTag(), GetSyntaxCSharpTypeVoid());
            }

            syntaxElementContent.Replace(Resources.MethodNameTag(), Resources.CSharpNameFormatter().GetName(meth, false, false));
            syntaxElementContent.Replace(Resources.SyntaxParametersTag(), GetSyntaxCSharpParameters(meth));
            
            // Handles the static keyword the same way as the Visual Basic block, using the C#
            // keyword text from the template.
            if (meth.IsStatic)
            {
                syntaxElementContent.Replace(Resources.StaticKeywordTag(), Template.CommonSyntaxCSharpStaticKeyword);
            }
            else
            {
                syntaxElementContent.Replace(Resources.dmp(), string.Empty);
                syntaxElementContent.Replace(Resources.StaticKeywordTag(), string.Empty);
            }
            
            return syntaxElementContent.ToString();
        }

        #region Overloaded method helper functions
        /// <summary>
        /// Produces the non-design overload node page by calling the three-argument overload with
        /// design set to false.
        /// </summary>
        public string GetOverloadedMethodNodeFileContent(IviNetMethod meth, DriverBase driver)
        {
            return GetOverloadedMethodNodeFileContent(meth, driver, false);
        }

        /// <summary>
        /// Builds the page that lists all overloads sharing meth's name. Unlike GetFileContent, it
        /// fills only identity, assembly and type tags and then the overload list.
        /// </summary>
        public string GetOverloadedMethodNodeFileContent(IviNetMethod meth, DriverBase driver, bool design)
        {
            #region Arg check
            if (meth == null)
                throw new ArgumentNullException("meth");
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion
            
            // Start with the content from the model file...
            StringBuilder fileContent = new StringBuilder(this.Template.IviNetOverloadedMethodNode);

            // Insert all of the common pieces...
            this.ReplaceHeader(driver, fileContent, design);
            this.ReplaceFooter(driver, fileContent);
            this.ReplaceCustomFields(driver, meth.CustomFields, fileContent, Resources.MethodCustomFieldType());

            fileContent.Replace(Resources.NamespaceTag(), meth.ParentType.Namespace);
            fileContent.Replace(Resources.AssemblyLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth.ParentType.Assembly));
            fileContent.Replace(Resources.OverloadNameTag(), Resources.QualifiedNameFormatter().GetName(meth, false, false));
            fileContent.Replace(Resources.OverloadQualifiedNameTag(), string.Format(Resources.QualifiedMemberNameFormat(), Resources.QualifiedNameFormatter().GetNamespaceQualifiedName(meth.ParentType), Resources.QualifiedNameFormatter().GetName(meth, false, false)));
            fileContent.Replace(Resources.AssemblyNameTag(), meth.ParentType.Assembly.Name);
            fileContent.Replace(Resources.AssemblyFileNameTag(), meth.ParentType.Assembly.FileName);
            fileContent.Replace(Resources.TypeNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType));
            fileContent.Replace(Resources.TypeLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth.ParentType));
            
            // Comes last so the generated overload table is inserted after the header, footer and
            // name tags have been filled.
            fileContent.Replace(Resources.OverloadListTag(), GetOverloadedMethodsElement(meth));

            return fileContent.ToString();
        }

        /// <summary>
        /// Returns an empty string when no overload rows were produced. When the parent type is a
        /// class, interface or struct, the matching list template wraps the rows.
        /// </summary>
        private string GetOverloadedMethodsElement(IviNetMethod meth)
        {
            if (meth == null)
                throw new ArgumentNullException("meth");

            StringBuilder methodsElementContent = new StringBuilder();

            string tableEntries = GetOverloadedMethodTableEntries(meth);
            if (tableEntries.Length > 0)
            {
                if (meth.ParentType is IviNetClass)
                {
                    methodsElementContent.Append(Template.IviNetClassMethods);
                    methodsElementContent.Replace(Resources.ClassMethodListTag(), tableEntries);
                }
                else if (meth.ParentType is IviNetInterface)
                {
                    methodsElementContent.Append(Template.IviNetInterfaceMethods);
                    methodsElementContent.Replace(Resources.InterfaceMethodListTag(), tableEntries);
                }
                else if (meth.ParentType is IviNetStruct)
                {
                    methodsElementContent.Append(Template.IviNetStructMethods);
                    methodsElementContent.Replace(Resources.StructMethodListTag(), tableEntries);
                }

                // Any other kind of parent type leaves the builder empty, so this replacement then
                // has no effect.
                methodsElementContent.Replace(Resources.MethodListSectionTitleTag(), Resources.MethodsSectionTitle());
            }

            return methodsElementContent.ToString();
        }

        private string GetOverloadedMethodTableEntries(IviNetMethod overloadedMethod)
        {
            StringBuilder tableEntriesContentBuilder = new StringBuilder();

            // Selects methods of the parent type, including those returned by GetAllMethods(true),
            // that share the name and whose first implemented interface equals this method's. Two
            // methods implementing no interface both give null and therefore match. Results are
            // ordered by parameter count, then by name with generic arguments; a method with 1
            // parameter is listed before one with 2.
            foreach (IviNetMethod m in overloadedMethod.ParentType.GetAllMethods(true).Where(o => (o.Name == overloadedMethod.Name) && (o.GetImplementedInterfaces().FirstOrDefault() == overloadedMethod.GetImplementedInterfaces().FirstOrDefault())).OrderBy(h => h.Parameters.Count).ThenBy(h => h.NameWithGenericArguments))
            {
                // Methods declared on the same parent type use the Inherited-entry builder.
                // Methods from other types are listed only when ShouldLinkType allows it, and are
                // skipped otherwise.
                if (m.ParentType == overloadedMethod.ParentType)
                    tableEntriesContentBuilder.AppendLine(GetOverloadedMethodTableEntryInherited(m));
                else if (IviNetDriverHtmlFileGenerator.ShouldLinkType(m.ParentType))
                    tableEntriesContentBuilder.AppendLine(GetOverloadedMethodTableEntryLinked(m));
            }

            return tableEntriesContentBuilder.ToString();
        }

        /// <summary>
        /// Chooses the class, interface or struct row template. Classes and structs use a separate
        /// static variant, while interfaces have a single variant.
        /// </summary>
        private string GetOverloadedMethodTableEntryInherited(IviNetMethod meth)
        {
            StringBuilder tableEntryContent = new StringBuilder();

            if (meth.ParentType is IviNetClass)
            {
                tableEntryContent.Append(meth.IsStatic ? Template.IviNetClassStaticMethod : Template.IviNetClassMethod);
                tableEntryContent.Replace(Resources.ClassNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType as IviNetClass));
            }    
            else if (meth.ParentType is IviNetInterface)
            {
                tableEntryContent.Append(Template.IviNetInterfaceMethod);
                tableEntryContent.Replace(Resources.InterfaceNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType as IviNetInterface));
            }
            else if (meth.ParentType is IviNetStruct)
            {
                tableEntryContent.Append(meth.IsStatic ? Template.IviNetStructStaticMethod : Template.IviNetStructMethod);
                tableEntryContent.Replace(Resources.StructNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType as IviNetStruct));
            }

            // The row name passes true as the formatter's third argument, whereas the syntax and
            // qualified names use false.
            tableEntryContent.Replace(Resources.MethodNameTag(), Resources.QualifiedNameFormatter().GetName(meth, false, true));
            tableEntryContent.Replace(Resources.SummaryTag(), meth.HelpSummary.TextToHtmlAttribute());
            tableEntryContent.Replace(Resources.MethodLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth, false));

            ReplaceTypeMemberInterfaceElement(tableEntryContent, meth, false); 
            return tableEntryContent.ToString();
        }

        /// <summary>
        /// Fills the interface-prefix tag. Both callers pass false for shouldLinkInterface, so the
        /// prefix depends only on whether the member implements an interface member.
        /// </summary>
        private void ReplaceTypeMemberInterfaceElement(StringBuilder tableEntryContent, IviNetTypeMember typeMember, bool shouldLinkInterface)
        {
            string interfaceName = string.Empty;

            if (!shouldLinkInterface && typeMember.IsImplementingAnyInterfaceMember)
            {
                // Takes the parent of the first implemented interface member. When that member
                // implements several, only the first one's interface is named.
                IviNetInterface ifce = typeMember.ImplementedInterfaceMembers.First().ParentType as IviNetInterface;

                // Interfaces whose namespace-qualified name equals
                // Resources.IviDriverInterfaceName() get no prefix. Others become the interface
                // name followed by ". ", for example "IFoo. ".
                if (ifce != null && !IsIviNetInterfaceType(ifce))
                    interfaceName = Resources.QualifiedNameFormatter().GetName(ifce) + ". ";
            }

            tableEntryContent.Replace(Resources.InterfacePrefixTag(), interfaceName);
        }

        private bool IsIviNetInterfaceType(IviNetInterface ifce)
        {
            return (ifce.NamespaceQualifiedName == Resources.IviDriverInterfaceName());
        }

        /// <summary>
        /// Builds a row for an overload declared on another type. Only class and interface parents
        /// have templates here, so a struct parent produces a row with no template text, and the
        /// later replacements have nothing to act on.
        /// </summary>
        private string GetOverloadedMethodTableEntryLinked(IviNetMethod meth)
        {
            StringBuilder tableEntryContent = new StringBuilder();

            if (meth.ParentType is IviNetClass)
            {
                tableEntryContent.Append(Template.IviNetClassInheritedMethod);
                tableEntryContent.Replace(Resources.ClassNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType as IviNetClass));
            }
            else if (meth.ParentType is IviNetInterface)
            {
                tableEntryContent.Append(Template.IviNetInterfaceInheritedMethod);
                tableEntryContent.Replace(Resources.InterfaceNameTag(), Resources.QualifiedNameFormatter().GetName(meth.ParentType as IviNetInterface));
            }

            tableEntryContent.Replace(Resources.MethodNameTag(), Resources.QualifiedNameFormatter().GetName(meth, false, true));
            tableEntryContent.Replace(Resources.SummaryTag(), meth.HelpSummary.TextToHtmlAttribute());
            tableEntryContent.Replace(Resources.MethodLinkTag(), IviNetDriverHtmlFileGenerator.GetLink(meth, false));

            ReplaceTypeMemberInterfaceElement(tableEntryContent, meth, false); 
            return tableEntryContent.ToString();
        }
        #endregion
    }
}

/*
 * Exposes the HTML template fragments used to build driver help pages as read-only string
 * properties, each tied to one fixed .htm file name. The constructor passes the caller's list of
 * template paths to HtmlTemplate, together with the strings "IviCom" and "IviComHelp". Every
 * property then asks the inherited GetHtmlFileContent for its own file name. The class has no
 * fields of its own, so its properties can be read in any order and any number of times. The
 * fragments cover COM pages, C pages, compliance names and pages on accessing repeated
 * capabilities.
 */
namespace ZennoVex.Nimbus.Help
{
    // <summary>
    //  Provides a set of properties that reflect the content of the various HTML 
    //  template files required to generate IVI-COM driver documentation.
    // </summary>
    // <seealso cref="HtmlTemplate"/>
    public class IviComDriverHtmlTemplate : HtmlTemplate
    {
        // <summary>
        //  Initialize a new instance of the <see cref="IviComDriverHtmlTemplate"/> class.
        // </summary>
        // <param name="templateFilePaths">
        //  A list specifying the paths where the template files reside.
        // </param>
        public IviComDriverHtmlTemplate(System.Collections.Generic.IList<string> templateFilePaths)
            : base(templateFilePaths, "IviCom", "IviComHelp")
        {
        }

        /// <summary>
        /// The literal passed to GetHtmlFileContent is the property name with any trailing
        /// "FileContent" removed and ".htm" appended. For example, IviComHierarchyFileContent asks
        /// for "IviComHierarchy.htm". Properties without that suffix, such as
        /// IviComHierarchyRootInterface, use their full name. The suffix does not change the
        /// result, because every property makes the same kind of call. Keeping this pattern lets
        /// anyone find the file for a property from its name alone.
        /// </summary>
        public string IviComHierarchyFileContent
        {
            // There is no backing field, so each read calls GetHtmlFileContent again. Whether that
            // call reads a file or returns a stored string is decided in HtmlTemplate, not here.
            get { return this.GetHtmlFileContent("IviComHierarchy.htm"); }
        }

        /// <summary>
        /// This fragment and the hierarchy page above are separate files fetched independently. Any
        /// code that builds the hierarchy output has to combine the two strings itself.
        /// </summary>
        public string IviComHierarchyRootInterface
        {
            get { return this.GetHtmlFileContent("IviComHierarchyRootInterface.htm"); }
        }

        /// <summary>
        /// The flat page and its per-namespace fragment below form a page-and-fragment pair, like
        /// the hierarchy pair above. Each is returned as a separate string.
        /// </summary>
        public string IviComFlatFileContent
        {
            get { return this.GetHtmlFileContent("IviComFlat.htm"); }
        }

        public string IviComFlatNamespace
        {
            get { return this.GetHtmlFileContent("IviComFlatNamespace.htm"); }
        }

        /// <summary>
        /// The namespace templates come in three layers. First is the page itself. Next are three
        /// node pages, one each for classes, interfaces and enums. Last are list fragments such as
        /// IviComNamespaceClasses and single-entry fragments such as IviComNamespaceClass. This
        /// class only supplies the strings; it does not nest one inside another.
        /// </summary>
        public string IviComNamespaceFileContent
        {
            get { return this.GetHtmlFileContent("IviComNamespace.htm"); }
        }

        public string IviComNamespaceClassesNodeFileContent
        {
            get { return this.GetHtmlFileContent("IviComNamespaceClassesNode.htm"); }
        }

        public string IviComNamespaceInterfacesNodeFileContent
        {
            get { return this.GetHtmlFileContent("IviComNamespaceInterfacesNode.htm"); }
        }

        public string IviComNamespaceEnumsNodeFileContent
        {
            get { return this.GetHtmlFileContent("IviComNamespaceEnumsNode.htm"); }
        }

        /// <summary>
        /// The plural and singular names load different files, for example
        /// "IviComNamespaceClasses.htm" versus "IviComNamespaceClass.htm". Using the wrong one
        /// compiles without complaint, because both properties are plain strings.
        /// </summary>
        public string IviComNamespaceClasses
        {
            get { return this.GetHtmlFileContent("IviComNamespaceClasses.htm"); }
        }

        public string IviComNamespaceInterfaces
        {
            get { return this.GetHtmlFileContent("IviComNamespaceInterfaces.htm"); }
        }

        public string IviComNamespaceEnums
        {
            get { return this.GetHtmlFileContent("IviComNamespaceEnums.htm"); }
        }

        public string IviComNamespaceClass
        {
            get { return this.GetHtmlFileContent("IviComNamespaceClass.htm"); }
        }

        public string IviComNamespaceInterface
        {
            get { return this.GetHtmlFileContent("IviComNamespaceInterface.htm"); }
        }

        public string IviComNamespaceEnum
        {
            get { return this.GetHtmlFileContent("IviComNamespaceEnum.htm"); }
        }

        /// <summary>
        /// The interface page has syntax fragments in three languages: Visual Basic, C# and C++.
        /// Each language has a plain form, a BaseInterface form and a BaseInterfaceLinked form,
        /// giving nine files in all. Nothing in this class picks which of the three forms a page
        /// receives.
        /// </summary>
        public string IviComInterfaceFileContent
        {
            get { return this.GetHtmlFileContent("IviComInterface.htm"); }
        }

        public string IviComInterfaceSyntaxVisualBasic
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxVisualBasic.htm"); }
        }

        public string IviComInterfaceSyntaxVisualBasicBaseInterface
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxVisualBasicBaseInterface.htm"); }
        }

        /// <summary>
        /// The Linked variant is a separate file from the plain BaseInterface one, so editing one
        /// template leaves the other unchanged.
        /// </summary>
        public string IviComInterfaceSyntaxVisualBasicBaseInterfaceLinked
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxVisualBasicBaseInterfaceLinked.htm"); }
        }

        public string IviComInterfaceSyntaxCSharp
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCSharp.htm"); }
        }

        public string IviComInterfaceSyntaxCSharpBaseInterface
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCSharpBaseInterface.htm"); }
        }

        public string IviComInterfaceSyntaxCSharpBaseInterfaceLinked
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCSharpBaseInterfaceLinked.htm"); }
        }

        public string IviComInterfaceSyntaxCpp
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCpp.htm"); }
        }

        public string IviComInterfaceSyntaxCppBaseInterface
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCppBaseInterface.htm"); }
        }

        public string IviComInterfaceSyntaxCppBaseInterfaceLinked
        {
            get { return this.GetHtmlFileContent("IviComInterfaceSyntaxCppBaseInterfaceLinked.htm"); }
        }

        /// <summary>
        /// Members are grouped as follows: a methods list and its node page, a properties list and
        /// its node page, then single-entry fragments for own and inherited methods and properties.
        /// These six properties map to six distinct files.
        /// </summary>
        public string IviComInterfaceMethods
        {
            get { return this.GetHtmlFileContent("IviComInterfaceMethods.htm"); }
        }

        public string IviComInterfaceMethodsNode
        {
            get { return this.GetHtmlFileContent("IviComInterfaceMethodsNode.htm"); }
        }

        public string IviComInterfaceProperties
        {
            get { return this.GetHtmlFileContent("IviComInterfaceProperties.htm"); }
        }

        public string IviComInterfacePropertiesNode
        {
            get { return this.GetHtmlFileContent("IviComInterfacePropertiesNode.htm"); }
        }

        public string IviComInterfaceMethod
        {
            get { return this.GetHtmlFileContent("IviComInterfaceMethod.htm"); }
        }

        public string IviComInterfaceProperty
        {
            get { return this.GetHtmlFileContent("IviComInterfaceProperty.htm"); }
        }

        /// <summary>
        /// Inherited methods and properties have their own files, separate from
        /// IviComInterfaceMethod and IviComInterfaceProperty. Changing the look of own members
        /// therefore does not change inherited ones, and vice versa.
        /// </summary>
        public string IviComInterfaceInheritedMethod
        {
            get { return this.GetHtmlFileContent("IviComInterfaceInheritedMethod.htm"); }
        }

        public string IviComInterfaceInheritedProperty
        {
            get { return this.GetHtmlFileContent("IviComInterfaceInheritedProperty.htm"); }
        }

        /// <summary>
        /// The enum page has syntax fragments in the same three languages, a values list, and two
        /// single-value fragments. IviComEnumValue and IviComEnumIndexValue load different files,
        /// so a caller must pick the one that matches the entry it is writing.
        /// </summary>
        public string IviComEnumFileContent
        {
            get { return this.GetHtmlFileContent("IviComEnum.htm"); }
        }

        public string IviComEnumSyntaxVisualBasic
        {
            get { return this.GetHtmlFileContent("IviComEnumSyntaxVisualBasic.htm"); }
        }

        public string IviComEnumSyntaxCSharp
        {
            get { return this.GetHtmlFileContent("IviComEnumSyntaxCSharp.htm"); }
        }

        public string IviComEnumSyntaxCpp
        {
            get { return this.GetHtmlFileContent("IviComEnumSyntaxCpp.htm"); }
        }

        public string IviComEnumValues
        {
            get { return this.GetHtmlFileContent("IviComEnumValues.htm"); }
        }

        public string IviComEnumValue
        {
            get { return this.GetHtmlFileContent("IviComEnumValue.htm"); }
        }

        /// <summary>
        /// The index-value variant is the only enum fragment without a counterpart in the class or
        /// interface groups.
        /// </summary>
        public string IviComEnumIndexValue
        {
            get { return this.GetHtmlFileContent("IviComEnumIndexValue.htm"); }
        }

        /// <summary>
        /// The class page has syntax in Visual Basic, C# and C++, but unlike the interface group it
        /// has no BaseInterface or Linked variants. There are only three syntax files here.
        /// </summary>
        public string IviComClassFileContent
        {
            get { return this.GetHtmlFileContent("IviComClass.htm"); }
        }

        public string IviComClassSyntaxVisualBasic
        {
            get { return this.GetHtmlFileContent("IviComClassSyntaxVisualBasic.htm"); }
        }

        public string IviComClassSyntaxCSharp
        {
            get { return this.GetHtmlFileContent("IviComClassSyntaxCSharp.htm"); }
        }

        public string IviComClassSyntaxCpp
        {
            get { return this.GetHtmlFileContent("IviComClassSyntaxCpp.htm"); }
        }

        /// <summary>
        /// Methods and properties share these parameter syntax fragments. Visual Basic has eight:
        /// Entry, EntryLast, three direction forms, and Type, TypeArray and TypeLinked. C# has
        /// nine, adding TypeVoid. C++ has four: Entry, EntryLast, Type and TypeLinked.
        /// </summary>
        public string IviComMethodAndPropertySyntaxVisualBasicParameterEntry
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicParameterEntry.htm"); }
        }

        /// <summary>
        /// ParameterEntry and ParameterEntryLast are two separate files. This class does not choose
        /// between them; whoever builds a parameter list decides which entry receives which
        /// fragment.
        /// </summary>
        public string IviComMethodAndPropertySyntaxVisualBasicParameterEntryLast
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicParameterEntryLast.htm"); }
        }

        /// <summary>
        /// The direction fragments In, Out and InOut exist for Visual Basic and C#. The C++ group
        /// in this class contains no direction files.
        /// </summary>
        public string IviComMethodAndPropertySyntaxVisualBasicParameterDirectionIn
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicParameterDirectionIn.htm"); }
        }

        public string IviComMethodAndPropertySyntaxVisualBasicParameterDirectionOut
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicParameterDirectionOut.htm"); }
        }

        public string IviComMethodAndPropertySyntaxVisualBasicParameterDirectionInOut
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicParameterDirectionInOut.htm"); }
        }

        public string IviComMethodAndPropertySyntaxVisualBasicType
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicType.htm"); }
        }

        public string IviComMethodAndPropertySyntaxVisualBasicTypeArray
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicTypeArray.htm"); }
        }

        public string IviComMethodAndPropertySyntaxVisualBasicTypeLinked
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxVisualBasicTypeLinked.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpParameterEntry
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpParameterEntry.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpParameterEntryLast
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpParameterEntryLast.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpParameterDirectionIn
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpParameterDirectionIn.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpParameterDirectionOut
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpParameterDirectionOut.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpParameterDirectionInOut
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpParameterDirectionInOut.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpType
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpType.htm"); }
        }

        /// <summary>
        /// TypeVoid appears in the C# group and in the C function group further down. No other
        /// language group here loads a void type file.
        /// </summary>
        public string IviComMethodAndPropertySyntaxCSharpTypeVoid
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpTypeVoid.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpTypeArray
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpTypeArray.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCSharpTypeLinked
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCSharpTypeLinked.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCppParameterEntry
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCppParameterEntry.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCppParameterEntryLast
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCppParameterEntryLast.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCppType
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCppType.htm"); }
        }

        public string IviComMethodAndPropertySyntaxCppTypeLinked
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertySyntaxCppTypeLinked.htm"); }
        }

        /// <summary>
        /// This RepCap description is a different file from IviCFunctionParameterDescriptionRepCap
        /// further down. COM methods and properties use this one, while C functions use the other.
        /// </summary>
        public string IviComMethodAndPropertyParameterDescriptionRepCap
        {
            get { return this.GetHtmlFileContent("IviComMethodAndPropertyParameterDescriptionRepCap.htm"); }
        }

        /// <summary>
        /// The method page has requirements and returns fragments, command fragments, parameter
        /// descriptions and syntax. Visual Basic syntax comes in two files, Sub and Function, while
        /// C# and C++ have one each.
        /// </summary>
        public string IviComMethodFileContent
        {
            get { return this.GetHtmlFileContent("IviComMethod.htm"); }
        }

        public string IviComMethodRequirements
        {
            get { return this.GetHtmlFileContent("IviComMethodRequirements.htm"); }
        }

        public string IviComMethodReturns
        {
            get { return this.GetHtmlFileContent("IviComMethodReturns.htm"); }
        }

        /// <summary>
        /// The commands templates follow a three-file pattern: Single, Table and TableEntry. The
        /// same pattern recurs for property commands, ranges and discrete values, which gives four
        /// such triples in this class.
        /// </summary>
        public string IviComMethodCommandsSingle
        {
            get { return this.GetHtmlFileContent("IviComMethodCommandsSingle.htm"); }
        }

        public string IviComMethodCommandsTable
        {
            get { return this.GetHtmlFileContent("IviComMethodCommandsTable.htm"); }
        }

        public string IviComMethodCommandsTableEntry
        {
            get { return this.GetHtmlFileContent("IviComMethodCommandsTableEntry.htm"); }
        }

        public string IviComMethodParameterDescriptions
        {
            get { return this.GetHtmlFileContent("IviComMethodParameterDescriptions.htm"); }
        }

        public string IviComMethodSyntaxVisualBasicSub
        {
            get { return this.GetHtmlFileContent("IviComMethodSyntaxVisualBasicSub.htm"); }
        }

        public string IviComMethodSyntaxVisualBasicFunction
        {
            get { return this.GetHtmlFileContent("IviComMethodSyntaxVisualBasicFunction.htm"); }
        }

        public string IviComMethodSyntaxCSharp
        {
            get { return this.GetHtmlFileContent("IviComMethodSyntaxCSharp.htm"); }
        }

        public string IviComMethodSyntaxCpp
        {
            get { return this.GetHtmlFileContent("IviComMethodSyntaxCpp.htm"); }
        }

        /// <summary>
        /// The property page mirrors the method page's requirements, commands and parameter
        /// descriptions. It adds range and discrete-value triples, and it has no returns fragment.
        /// </summary>
        public string IviComPropertyFileContent
        {
            get { return this.GetHtmlFileContent("IviComProperty.htm"); }
        }

        public string IviComPropertyRequirements
        {
            get { return this.GetHtmlFileContent("IviComPropertyRequirements.htm"); }
        }

        /// <summary>
        /// This separator file exists only for property commands. The method commands group has no
        /// matching property.
        /// </summary>
        public string IviComPropertyCommandsSeparator
        {
            get { return this.GetHtmlFileContent("IviComPropertyCommandsSeparator.htm"); }
        }

        public string IviComPropertyCommandsSingle
        {
            get { return this.GetHtmlFileContent("IviComPropertyCommandsSingle.htm"); }
        }

        public string IviComPropertyCommandsTable
        {
            get { return this.GetHtmlFileContent("IviComPropertyCommandsTable.htm"); }
        }

        public string IviComPropertyCommandsTableEntry
        {
            get { return this.GetHtmlFileContent("IviComPropertyCommandsTableEntry.htm"); }
        }

        public string IviComPropertyParameterDescriptions
        {
            get { return this.GetHtmlFileContent("IviComPropertyParameterDescriptions.htm"); }
        }

        /// <summary>
        /// Ranges and discrete values each use the Single, Table and TableEntry shape, so each
        /// takes three files.
        /// </summary>
        public string IviComPropertyRangesSingle
        {
            get { return this.GetHtmlFileContent("IviComPropertyRangesSingle.htm"); }
        }

        public string IviComPropertyRangesTable
        {
            get { return this.GetHtmlFileContent("IviComPropertyRangesTable.htm"); }
        }

        public string IviComPropertyRangesTableEntry
        {
            get { return this.GetHtmlFileContent("IviComPropertyRangesTableEntry.htm"); }
        }

        public string IviComPropertyDiscreteValuesSingle
        {
            get { return this.GetHtmlFileContent("IviComPropertyDiscreteValuesSingle.htm"); }
        }

        public string IviComPropertyDiscreteValuesTable
        {
            get { return this.GetHtmlFileContent("IviComPropertyDiscreteValuesTable.htm"); }
        }

        public string IviComPropertyDiscreteValuesTableEntry
        {
            get { return this.GetHtmlFileContent("IviComPropertyDiscreteValuesTableEntry.htm"); }
        }

        /// <summary>
        /// Visual Basic property syntax has NoParam and WithParams files plus three access files:
        /// ReadOnly, WriteOnly and ReadWrite. That makes five in all.
        /// </summary>
        public string IviComPropertySyntaxVisualBasicNoParam
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxVisualBasicNoParam.htm"); }
        }

        public string IviComPropertySyntaxVisualBasicWithParams
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxVisualBasicWithParams.htm"); }
        }

        public string IviComPropertySyntaxVisualBasicAccessReadOnly
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxVisualBasicAccessReadOnly.htm"); }
        }

        public string IviComPropertySyntaxVisualBasicAccessWriteOnly
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxVisualBasicAccessWriteOnly.htm"); }
        }

        public string IviComPropertySyntaxVisualBasicAccessReadWrite
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxVisualBasicAccessReadWrite.htm"); }
        }

        /// <summary>
        /// C# property syntax has the same five files as Visual Basic plus a GetterSetter file, six
        /// in all.
        /// </summary>
        public string IviComPropertySyntaxCSharpNoParam
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpNoParam.htm"); }
        }

        public string IviComPropertySyntaxCSharpWithParams
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpWithParams.htm"); }
        }

        public string IviComPropertySyntaxCSharpGetterSetter
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpGetterSetter.htm"); }
        }

        public string IviComPropertySyntaxCSharpAccessReadOnly
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpAccessReadOnly.htm"); }
        }

        public string IviComPropertySyntaxCSharpAccessWriteOnly
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpAccessWriteOnly.htm"); }
        }

        public string IviComPropertySyntaxCSharpAccessReadWrite
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCSharpAccessReadWrite.htm"); }
        }

        /// <summary>
        /// C++ property syntax uses only two files: a single syntax fragment and a GetterSetter
        /// fragment. It has no access or parameter variants.
        /// </summary>
        public string IviComPropertySyntaxCpp
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCpp.htm"); }
        }

        public string IviComPropertySyntaxCppGetterSetter
        {
            get { return this.GetHtmlFileContent("IviComPropertySyntaxCppGetterSetter.htm"); }
        }

        /// <summary>
        /// The errors-and-warnings page has separate error and warning entry files. The C side
        /// repeats this three-file shape under the IviC names.
        /// </summary>
        public string IviComErrorsWarningsFileContent
        {
            get { return this.GetHtmlFileContent("IviComErrorsWarnings.htm"); }
        }

        public string IviComErrorsWarningsError
        {
            get { return this.GetHtmlFileContent("IviComErrorsWarningsError.htm"); }
        }

        public string IviComErrorsWarningsWarning
        {
            get { return this.GetHtmlFileContent("IviComErrorsWarningsWarning.htm"); }
        }

        /// <summary>
        /// From here on the names start with IviC instead of IviCom. They still load through the
        /// same GetHtmlFileContent, configured by the constructor with "IviCom" and "IviComHelp".
        /// Nothing in this class keeps the two families apart except the file names.
        /// </summary>
        public string IviCLibraryFileContent
        {
            get { return this.GetHtmlFileContent("IviCLibrary.htm"); }
        }

        public string IviCLibraryFunctionsFileContent
        {
            get { return this.GetHtmlFileContent("IviCLibraryFunctions.htm"); }
        }

        public string IviCLibraryFunction
        {
            get { return this.GetHtmlFileContent("IviCLibraryFunction.htm"); }
        }

        public string IviCLibraryAttributesFileContent
        {
            get { return this.GetHtmlFileContent("IviCLibraryAttributes.htm"); }
        }

        public string IviCLibraryAttribute
        {
            get { return this.GetHtmlFileContent("IviCLibraryAttribute.htm"); }
        }

        public string IviCErrorsWarningsFileContent
        {
            get { return this.GetHtmlFileContent("IviCErrorsWarnings.htm"); }
        }

        public string IviCErrorsWarningsError
        {
            get { return this.GetHtmlFileContent("IviCErrorsWarningsError.htm"); }
        }

        public string IviCErrorsWarningsWarning
        {
            get { return this.GetHtmlFileContent("IviCErrorsWarningsWarning.htm"); }
        }

        /// <summary>
        /// The branch page has list fragments for branches, functions and attributes. Each list is
        /// paired with a single-entry file: IviCBranchBranch, IviCBranchFunction and
        /// IviCBranchAttribute.
        /// </summary>
        public string IviCBranchFileContent
        {
            get { return this.GetHtmlFileContent("IviCBranch.htm"); }
        }

        public string IviCBranchBranches
        {
            get { return this.GetHtmlFileContent("IviCBranchBranches.htm"); }
        }

        public string IviCBranchFunctions
        {
            get { return this.GetHtmlFileContent("IviCBranchFunctions.htm"); }
        }

        public string IviCBranchAttributes
        {
            get { return this.GetHtmlFileContent("IviCBranchAttributes.htm"); }
        }

        public string IviCBranchBranch
        {
            get { return this.GetHtmlFileContent("IviCBranchBranch.htm"); }
        }

        public string IviCBranchFunction
        {
            get { return this.GetHtmlFileContent("IviCBranchFunction.htm"); }
        }

        public string IviCBranchAttribute
        {
            get { return this.GetHtmlFileContent("IviCBranchAttribute.htm"); }
        }

        /// <summary>
        /// The C function page has parameter descriptions, a RepCap description, defined values and
        /// syntax fragments. Each is a separate file.
        /// </summary>
        public string IviCFunctionFileContent
        {
            get { return this.GetHtmlFileContent("IviCFunction.htm"); }
        }

        public string IviCFunctionParameterDescriptions
        {
            get { return this.GetHtmlFileContent("IviCFunctionParameterDescriptions.htm"); }
        }

        public string IviCFunctionParameterDescriptionRepCap
        {
            get { return this.GetHtmlFileContent("IviCFunctionParameterDescriptionRepCap.htm"); }
        }

        /// <summary>
        /// Defined values come in two families, function parameters and attributes. Each family has
        /// a list file and a single-value file, so four files cover both.
        /// </summary>
        public string IviCFunctionParameterDefinedValues
        {
            get { return this.GetHtmlFileContent("IviCFunctionParameterDefinedValues.htm"); }
        }

        public string IviCFunctionParameterDefinedValue
        {
            get { return this.GetHtmlFileContent("IviCFunctionParameterDefinedValue.htm"); }
        }

        public string IviCAttributeDefinedValues
        {
            get { return this.GetHtmlFileContent("IviCAttributeDefinedValues.htm"); }
        }

        public string IviCAttributeDefinedValue
        {
            get { return this.GetHtmlFileContent("IviCAttributeDefinedValue.htm"); }
        }

        /// <summary>
        /// The C function syntax has Entry, EntryLast, Type and TypeVoid files. There are no Array
        /// or Linked type variants as in the COM parameter groups.
        /// </summary>
        public string IviCFunctionSyntax
        {
            get { return this.GetHtmlFileContent("IviCFunctionSyntax.htm"); }
        }

        public string IviCFunctionSyntaxParameterEntry
        {
            get { return this.GetHtmlFileContent("IviCFunctionSyntaxParameterEntry.htm"); }
        }

        public string IviCFunctionSyntaxParameterEntryLast
        {
            get { return this.GetHtmlFileContent("IviCFunctionSyntaxParameterEntryLast.htm"); }
        }

        public string IviCFunctionSyntaxType
        {
            get { return this.GetHtmlFileContent("IviCFunctionSyntaxType.htm"); }
        }

        public string IviCFunctionSyntaxTypeVoid
        {
            get { return this.GetHtmlFileContent("IviCFunctionSyntaxTypeVoid.htm"); }
        }

        /// <summary>
        /// The attribute page has a syntax fragment with a separate accessor fragment. It also has
        /// three RepCap identifier descriptions and an ID parameter description.
        /// </summary>
        public string IviCAttributeFileContent
        {
            get { return this.GetHtmlFileContent("IviCAttribute.htm"); }
        }

        public string IviCAttributeSyntax
        {
            get { return this.GetHtmlFileContent("IviCAttributeSyntax.htm"); }
        }

        public string IviCAttributeSyntaxAccessor
        {
            get { return this.GetHtmlFileContent("IviCAttributeSyntaxAccessor.htm"); }
        }

        /// <summary>
        /// There are three RepCap identifier variants: RepCap, NestedRepCap and NoRepCap. Each is
        /// its own file, and choosing one for a given attribute is left to the caller.
        /// </summary>
        public string IviCAttributeRepCapIdentifierDescriptionRepCap
        {
            get { return this.GetHtmlFileContent("IviCAttributeRepCapIdentifierDescriptionRepCap.htm"); }
        }

        public string IviCAttributeRepCapIdentifierDescriptionNestedRepCap
        {
            get { return this.GetHtmlFileContent("IviCAttributeRepCapIdentifierDescriptionNestedRepCap.htm"); }
        }

        public string IviCAttributeRepCapIdentifierDescriptionNoRepCap
        {
            get { return this.GetHtmlFileContent("IviCAttributeRepCapIdentifierDescriptionNoRepCap.htm"); }
        }

        public string IviCAttributeIdParameterDescription
        {
            get { return this.GetHtmlFileContent("IviCAttributeIdParameterDescription.htm"); }
        }

        public string InstallationIviCFiles
        {
            get { return this.GetHtmlFileContent("InstallationIviCFiles.htm"); }
        }

        /// <summary>
        /// The four compliance-name files cover two pairs of choices: COM alone or COM with C, and
        /// specific or custom specific. Two times two gives four files.
        /// </summary>
        public string ComplianceNameIviComSpecificDriver
        {
            get { return this.GetHtmlFileContent("ComplianceNameIviComSpecificDriver.htm"); }
        }

        public string ComplianceNameIviComAndIviCSpecificDriver
        {
            get { return this.GetHtmlFileContent("ComplianceNameIviComAndIviCSpecificDriver.htm"); }
        }

        public string ComplianceNameIviComCustomSpecificDriver
        {
            get { return this.GetHtmlFileContent("ComplianceNameIviComCustomSpecificDriver.htm"); }
        }

        public string ComplianceNameIviComAndIviCCustomSpecificDriver
        {
            get { return this.GetHtmlFileContent("ComplianceNameIviComAndIviCCustomSpecificDriver.htm"); }
        }

        /// <summary>
        /// Command reference templates come as a values list, a single value, and FirstReference
        /// and NextReference fragments. The first reference and the following ones therefore use
        /// different files.
        /// </summary>
        public string IviComCommandReferenceValues
        {
            get { return this.GetHtmlFileContent("IviComCommandReferenceValues.htm"); }
        }

        public string IviComCommandReferenceValue
        {
            get { return this.GetHtmlFileContent("IviComCommandReferenceValue.htm"); }
        }

        public string IviComCommandReferenceValueFirstReference
        {
            get { return this.GetHtmlFileContent("IviComCommandReferenceValueFirstReference.htm"); }
        }

        public string IviComCommandReferenceValueNextReference
        {
            get { return this.GetHtmlFileContent("IviComCommandReferenceValueNextReference.htm"); }
        }

        /// <summary>
        /// There are two repcap-details table rows, one for the COM side and one for the C side,
        /// with no shared file.
        /// </summary>
        public string IviComAccessingRepCapsRepCapDetailsTableRow
        {
            get { return this.GetHtmlFileContent("IviComAccessingRepCapsRepCapDetailsTableRow.htm"); }
        }

        public string IviCAccessingRepCapsRepCapDetailsTableRow
        {
            get { return this.GetHtmlFileContent("IviCAccessingRepCapsRepCapDetailsTableRow.htm"); }
        }

        /// <summary>
        /// Six accessing fragments cover three styles (Collection, Selector and Parameter) for each
        /// of two interface kinds, COM and C. Three times two gives six.
        /// </summary>
        public string AccessingRepCapsRepCapDetailsIviComStyleCollection
        {
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviComStyleCollection.htm"); }
        }

        public string AccessingRepCapsRepCapDetailsIviComStyleSelector
        {
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviComStyleSelector.htm"); }
        }

        public string AccessingRepCapsRepCapDetailsIviComStyleParameter
        {
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviComStyleParameter.htm"); }
        }

        public string AccessingRepCapsRepCapDetailsIviCStyleCollection
        {
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviCStyleCollection.htm"); }
        }

        public string AccessingRepCapsRepCapDetailsIviCStyleSelector
        {
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviCStyleSelector.htm"); }
        }

        public string AccessingRepCapsRepCapDetailsIviCStyleParameter
        {
            // Adding a template means copying this shape: a get-only property whose getter returns
            // GetHtmlFileContent with the new file name. How that name is resolved against the
            // constructor's paths is handled by HtmlTemplate.
            get { return this.GetHtmlFileContent("AccessingRepCapsRepCapDetailsIviCStyleParameter.htm"); }
        }
    }
}

/*
 * Maps named properties onto individual .htm template files, so callers ask for a fragment by
 * property instead of by file name. Every getter passes one hard-coded file name to the inherited
 * GetHtmlFileContent and returns the string it gets back. The class keeps no fields or state of
 * its own. The constructor hands the caller's template paths and two fixed name strings to the
 * HtmlTemplate base, which does every lookup. No getter here calls another, so within this class
 * they can be read in any order once the object is built.
 */
using System.Collections.Generic;
using HtmlAgilityPack;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Adding a template means adding one getter with its file name literal. The string literal
    /// decides which file is fetched, not the property name. In several places below the two
    /// differ, so a renamed file must be matched by editing the literal.
    /// </summary>
    public class IviNetDriverHtmlTemplate : HtmlTemplate
    {
        /// <summary>
        /// The list is passed to the base by reference, with no check or copy here. What a null,
        /// empty or duplicate-laden list does is therefore decided by HtmlTemplate alone. The two
        /// literal strings also go to the base unchanged. They are the only names this class
        /// supplies at construction rather than through a getter.
        /// </summary>
        public IviNetDriverHtmlTemplate(IList<string> templateFilePaths)
            : base(templateFilePaths, "NimbusDriver.Api.\u00d7\u00d7\u00d7\u00d7\u00d7\u00d7.html", "ZennoVex.NimbusFramework.Api.\u00d7\u00d7\u00d7\u00d7\u00d7\u00d7.Signature.html") { }


        /// <summary>
        /// The hierarchy view comes as two independent strings, the whole-page file and a
        /// root-interface fragment. This class does not combine them. Each read calls the base
        /// again, because nothing is stored here between calls.
        /// </summary>
        public string IviNetHierarchyFileContent { get { return GetHtmlFileContent("iviNET_Hierarchy.htm"); } }
        public string IviNetHierarchyRootInterface { get { return GetHtmlFileContent("iviNET_Hierarchy_RootInterface.htm"); } }

        /// <summary>
        /// The flat view follows the same split as the hierarchy: one whole-page file and one
        /// namespace fragment, fetched separately and returned as-is.
        /// </summary>
        public string IviNetFlatFileContent { get { return GetHtmlFileContent("iviNET_Flat.htm"); } }
        public string IviNetFlatNamespace { get { return GetHtmlFileContent("iviNET_Flat_Namespace.htm"); } }

        /// <summary>
        /// The assembly view is the largest family. It has one page file, then three sets of six
        /// getters, one per kind: classes, exceptions, interfaces, enums, structs and delegates.
        /// The sets are Node fragments, plural list fragments and singular entry fragments, giving
        /// 1 + 3 × 6 = 19 files.
        /// </summary>
        public string IviNetAssemblyFileContent { get { return GetHtmlFileContent("iviNET_Assembly.htm"); } }
        /// <summary>
        /// These Node getters list structs before delegates, while the plural set lists delegates
        /// before structs. Order in source has no effect, since each getter is independent.
        /// </summary>
        public string IviNetAssemblyClassesNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_ClassesNode.htm"); } }
        public string IviNetAssemblyExceptionsNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_ExceptionsNode.htm"); } }
        public string IviNetAssemblyInterfacesNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_InterfacesNode.htm"); } }
        public string IviNetAssemblyEnumsNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_EnumsNode.htm"); } }
        public string IviNetAssemblyStructsNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_StructsNode.htm"); } }
        public string IviNetAssemblyDelegatesNodeFileContent { get { return GetHtmlFileContent("iviNET_Assembly_DelegatesNode.htm"); } }
        /// <summary>
        /// The plural fragments for the six kinds are separate files from the Node fragments above.
        /// Editing one never changes the other, even where the file contents are alike.
        /// </summary>
        public string IviNetAssemblyClasses { get { return GetHtmlFileContent("iviNET_Assembly_Classes.htm"); } }
        public string IviNetAssemblyExceptions { get { return GetHtmlFileContent("iviNET_Assembly_Exceptions.htm"); } }
        public string IviNetAssemblyInterfaces { get { return GetHtmlFileContent("iviNET_Assembly_Interfaces.htm"); } }
        public string IviNetAssemblyEnums { get { return GetHtmlFileContent("iviNET_Assembly_Enums.htm"); } }
        public string IviNetAssemblyDelegates { get { return GetHtmlFileContent("iviNET_Assembly_Delegates.htm"); } }
        public string IviNetAssemblyStructs { get { return GetHtmlFileContent("iviNET_Assembly_Structs.htm"); } }
        /// <summary>
        /// Singular entries, one file per kind, matching the plural set one-to-one. There is no
        /// shared singular fragment with a kind parameter, so each kind's markup is maintained on
        /// its own.
        /// </summary>
        public string IviNetAssemblyClass { get { return GetHtmlFileContent("iviNET_Assembly_Class.htm"); } }
        public string IviNetAssemblyException { get { return GetHtmlFileContent("iviNET_Assembly_Exception.htm"); } }
        public string IviNetAssemblyInterface { get { return GetHtmlFileContent("iviNET_Assembly_Interface.htm"); } }
        public string IviNetAssemblyEnum { get { return GetHtmlFileContent("iviNET_Assembly_Enum.htm"); } }
        public string IviNetAssemblyStruct { get { return GetHtmlFileContent("iviNET_Assembly_Struct.htm"); } }
        public string IviNetAssemblyDelegate { get { return GetHtmlFileContent("iviNET_Assembly_Delegate.htm"); } }

        /// <summary>
        /// Interface pages: one whole-page file, then syntax sets per language, member lists and
        /// member entries.
        /// </summary>
        public string IviNetInterfaceFileContent { get { return GetHtmlFileContent("iviNET_Interface.htm"); } }

        /// <summary>
        /// Each language's interface syntax set has five files: the declaration, plus
        /// FirstBaseInterface and NextBaseInterface, each plain or Linked. That gives 1 + 2 × 2 =
        /// 5. First and Next are distinct files, so the first entry in a base list can carry
        /// different markup from each later one.
        /// </summary>
        public string IviNetInterfaceSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Interface_Syntax_VisualBasic.htm"); } }
        public string IviNetInterfaceSyntaxVisualBasicFirstBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_VisualBasic_FirstBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxVisualBasicFirstBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_VisualBasic_FirstBaseInterface_Linked.htm"); } }
        public string IviNetInterfaceSyntaxVisualBasicNextBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_VisualBasic_NextBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxVisualBasicNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_VisualBasic_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// The C# set mirrors the Visual Basic set file for file, differing only in the language
        /// part of each name. Since every getter names its own file, changing one language's files
        /// leaves the others untouched.
        /// </summary>
        public string IviNetInterfaceSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Interface_Syntax_CSharp.htm"); } }
        public string IviNetInterfaceSyntaxCSharpFirstBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_CSharp_FirstBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxCSharpFirstBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_CSharp_FirstBaseInterface_Linked.htm"); } }
        public string IviNetInterfaceSyntaxCSharpNextBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_CSharp_NextBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxCSharpNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_CSharp_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// Within this class, interfaces are the only declaration kind with a C++ syntax set.
        /// Classes, structs, enums, delegates and members have only Visual Basic and C# getters.
        /// The one other C++ getter is CommonSyntaxCppStaticKeyword.
        /// </summary>
        public string IviNetInterfaceSyntaxCpp { get { return GetHtmlFileContent("iviNET_Interface_Syntax_Cpp.htm"); } }
        public string IviNetInterfaceSyntaxCppFirstBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_Cpp_FirstBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxCppFirstBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_Cpp_FirstBaseInterface_Linked.htm"); } }
        public string IviNetInterfaceSyntaxCppNextBaseInterface { get { return GetHtmlFileContent("iviNET_Interface_Syntax_Cpp_NextBaseInterface.htm"); } }
        public string IviNetInterfaceSyntaxCppNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Interface_Syntax_Cpp_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// Interface member lists come in pairs for events, methods and properties. Each pair has a
        /// plural file and a Node file; there is no constructors pair, unlike classes and structs.
        /// </summary>
        public string IviNetInterfaceEvents { get { return GetHtmlFileContent("iviNET_Interface_Events.htm"); } }
        public string IviNetInterfaceEventsNode { get { return GetHtmlFileContent("iviNET_Interface_EventsNode.htm"); } }
        public string IviNetInterfaceMethods { get { return GetHtmlFileContent("iviNET_Interface_Methods.htm"); } }
        public string IviNetInterfaceMethodsNode { get { return GetHtmlFileContent("iviNET_Interface_MethodsNode.htm"); } }
        public string IviNetInterfaceProperties { get { return GetHtmlFileContent("iviNET_Interface_Properties.htm"); } }
        public string IviNetInterfacePropertiesNode { get { return GetHtmlFileContent("iviNET_Interface_PropertiesNode.htm"); } }

        /// <summary>
        /// Singular interface member entries. Unlike classes and structs, interfaces have no static
        /// method, property or event getters here.
        /// </summary>
        public string IviNetInterfaceMethod { get { return GetHtmlFileContent("iviNET_Interface_Method.htm"); } }
        public string IviNetInterfaceProperty { get { return GetHtmlFileContent("iviNET_Interface_Property.htm"); } }
        public string IviNetInterfaceEvent { get { return GetHtmlFileContent("iviNET_Interface_Event.htm"); } }

        /// <summary>
        /// Inherited members use their own files, separate from the declared ones, for all three
        /// interface member kinds. Choosing between declared and inherited is left to the caller,
        /// since both getters exist side by side.
        /// </summary>
        public string IviNetInterfaceInheritedMethod { get { return GetHtmlFileContent("iviNET_Interface_InheritedMethod.htm"); } }
        public string IviNetInterfaceInheritedProperty { get { return GetHtmlFileContent("iviNET_Interface_InheritedProperty.htm"); } }
        public string IviNetInterfaceInheritedEvent { get { return GetHtmlFileContent("iviNET_Interface_InheritedEvent.htm"); } }


        /// <summary>
        /// Enum pages: a page file, two syntax files, and value fragments. The syntax exists only
        /// for Visual Basic and C#, with no base-interface or Linked variants.
        /// </summary>
        public string IviNetEnumFileContent { get { return GetHtmlFileContent("iviNET_Enum.htm"); } }

        public string IviNetEnumSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Enum_Syntax_VisualBasic.htm"); } }
        public string IviNetEnumSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Enum_Syntax_CSharp.htm"); } }

        /// <summary>
        /// Three value fragments: a list wrapper, a plain value entry, and a separate file for the
        /// index-value form. The two entry forms are distinct files rather than one with a switch.
        /// </summary>
        public string IviNetEnumValues { get { return GetHtmlFileContent("iviNET_Enum_Values.htm"); } }
        public string IviNetEnumValue { get { return GetHtmlFileContent("iviNET_Enum_Value.htm"); } }
        public string IviNetEnumIndexValue { get { return GetHtmlFileContent("iviNET_Enum_Index_Value.htm"); } }


        /// <summary>
        /// Page files for classes, structs and delegates. They are kept beside each other, but each
        /// names a different file.
        /// </summary>
        public string IviNetClassFileContent { get { return GetHtmlFileContent("iviNET_Class.htm"); } }
        public string IviNetStructFileContent { get { return GetHtmlFileContent("iviNET_Struct.htm"); } }
        public string IviNetDelegateFileContent { get { return GetHtmlFileContent("iviNET_Delegate.htm"); } }

        /// <summary>
        /// The class syntax set per language has seven files. Only the first base interface is
        /// split into NoBaseClass and WithBaseClass, each plain or Linked (2 × 2 = 4).
        /// NextBaseInterface is plain or Linked (2), plus the declaration (1). The base-class
        /// choice thus affects only the first interface fragment.
        /// </summary>
        public string IviNetClassSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic.htm"); } }
        public string IviNetClassSyntaxVisualBasicFirstBaseInterfaceNoBaseClass { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_FirstBaseInterface_NoBaseClass.htm"); } }
        public string IviNetClassSyntaxVisualBasicFirstBaseInterfaceNoBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_FirstBaseInterface_NoBaseClass_Linked.htm"); } }
        public string IviNetClassSyntaxVisualBasicFirstBaseInterfaceWithBaseClass { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_FirstBaseInterface_WithBaseClass.htm"); } }
        public string IviNetClassSyntaxVisualBasicFirstBaseInterfaceWithBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_FirstBaseInterface_WithBaseClass_Linked.htm"); } }
        public string IviNetClassSyntaxVisualBasicNextBaseInterface { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_NextBaseInterface.htm"); } }
        public string IviNetClassSyntaxVisualBasicNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_VisualBasic_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// The C# class syntax set repeats the seven-file Visual Basic layout exactly, with C# in
        /// each file name.
        /// </summary>
        public string IviNetClassSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp.htm"); } }
        public string IviNetClassSyntaxCSharpFirstBaseInterfaceNoBaseClass { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_FirstBaseInterface_NoBaseClass.htm"); } }
        public string IviNetClassSyntaxCSharpFirstBaseInterfaceNoBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_FirstBaseInterface_NoBaseClass_Linked.htm"); } }
        public string IviNetClassSyntaxCSharpFirstBaseInterfaceWithBaseClass { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_FirstBaseInterface_WithBaseClass.htm"); } }
        public string IviNetClassSyntaxCSharpFirstBaseInterfaceWithBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_FirstBaseInterface_WithBaseClass_Linked.htm"); } }
        public string IviNetClassSyntaxCSharpNextBaseInterface { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_NextBaseInterface.htm"); } }
        public string IviNetClassSyntaxCSharpNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Class_Syntax_CSharp_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// The file name has no iviNET_ prefix and uses a different word order from the property
        /// name. The literal Class_See_Also_Base_Class.htm is what the base looks up.
        /// </summary>
        public string IviNetClassSeeAlsoBaseClass { get { return GetHtmlFileContent("Class_See_Also_Base_Class.htm"); } }

        /// <summary>
        /// These four base-class files write SyntaxCSharp and SyntaxVisualBasic without the
        /// underscore that other syntax files have, as in Syntax_CSharp. A rename must match these
        /// literals exactly. Only classes have base-class getters; structs have none in this class.
        /// </summary>
        public string IviNetClassSyntaxCSharpBaseClass { get { return GetHtmlFileContent("iviNET_Class_SyntaxCSharp_BaseClass.htm"); } }
        public string IviNetClassSyntaxCSharpBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_SyntaxCSharp_BaseClass_Linked.htm"); } }
        public string IviNetClassSyntaxVisualBasicBaseClass { get { return GetHtmlFileContent("iviNET_Class_SyntaxVisualBasic_BaseClass.htm"); } }
        public string IviNetClassSyntaxVisualBasicBaseClassLinked { get { return GetHtmlFileContent("iviNET_Class_SyntaxVisualBasic_BaseClass_Linked.htm"); } }

        /// <summary>
        /// The struct syntax set has five files per language like interfaces. It has no NoBaseClass
        /// or WithBaseClass split, because no base-class getters exist for structs.
        /// </summary>
        public string IviNetStructSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Struct_Syntax_VisualBasic.htm"); } }
        public string IviNetStructSyntaxVisualBasicFirstBaseInterface { get { return GetHtmlFileContent("iviNET_Struct_Syntax_VisualBasic_FirstBaseInterface.htm"); } }
        public string IviNetStructSyntaxVisualBasicFirstBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Struct_Syntax_VisualBasic_FirstBaseInterface_Linked.htm"); } }
        public string IviNetStructSyntaxVisualBasicNextBaseInterface { get { return GetHtmlFileContent("iviNET_Struct_Syntax_VisualBasic_NextBaseInterface.htm"); } }
        public string IviNetStructSyntaxVisualBasicNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Struct_Syntax_VisualBasic_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// The C# struct set matches the Visual Basic one: declaration, First and Next base
        /// interface, each plain or Linked.
        /// </summary>
        public string IviNetStructSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Struct_Syntax_CSharp.htm"); } }
        public string IviNetStructSyntaxCSharpFirstBaseInterface { get { return GetHtmlFileContent("iviNET_Struct_Syntax_CSharp_FirstBaseInterface.htm"); } }
        public string IviNetStructSyntaxCSharpFirstBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Struct_Syntax_CSharp_FirstBaseInterface_Linked.htm"); } }
        public string IviNetStructSyntaxCSharpNextBaseInterface { get { return GetHtmlFileContent("iviNET_Struct_Syntax_CSharp_NextBaseInterface.htm"); } }
        public string IviNetStructSyntaxCSharpNextBaseInterfaceLinked { get { return GetHtmlFileContent("iviNET_Struct_Syntax_CSharp_NextBaseInterface_Linked.htm"); } }

        /// <summary>
        /// Delegate syntax in Visual Basic has separate Sub and Function files. C# has a single
        /// file, so the choice between the two applies to Visual Basic only.
        /// </summary>
        public string IviNetDelegateSyntaxVisualBasicSub { get { return GetHtmlFileContent("iviNET_Delegate_Syntax_VisualBasic_Sub.htm"); } }
        public string IviNetDelegateSyntaxVisualBasicFunction { get { return GetHtmlFileContent("iviNET_Delegate_Syntax_VisualBasic_Function.htm"); } }

        public string IviNetDelegateSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Delegate_Syntax_CSharp.htm"); } }

        /// <summary>
        /// Class member lists come as plural and Node pairs for events, methods, constructors and
        /// properties. IviNetStructConstructors sits here although it names a struct file; its Node
        /// counterpart is with the struct group below.
        /// </summary>
        public string IviNetClassEvents { get { return GetHtmlFileContent("iviNET_Class_Events.htm"); } }
        public string IviNetClassEventsNode { get { return GetHtmlFileContent("iviNET_Class_EventsNode.htm"); } }
        public string IviNetClassMethods { get { return GetHtmlFileContent("iviNET_Class_Methods.htm"); } }
        public string IviNetClassConstructors { get { return GetHtmlFileContent("iviNET_Class_Constructors.htm"); } }
        public string IviNetStructConstructors { get { return GetHtmlFileContent("iviNET_Struct_Constructors.htm"); } }
        public string IviNetClassMethodsNode { get { return GetHtmlFileContent("iviNET_Class_MethodsNode.htm"); } }
        public string IviNetClassConstructorsNode { get { return GetHtmlFileContent("iviNET_Class_ConstructorsNode.htm"); } }
        public string IviNetClassProperties { get { return GetHtmlFileContent("iviNET_Class_Properties.htm"); } }
        public string IviNetClassPropertiesNode { get { return GetHtmlFileContent("iviNET_Class_PropertiesNode.htm"); } }

        /// <summary>
        /// Class member entries have static variants for methods, properties and events, but
        /// constructors have none. IviNetStructConstructor sits in this group yet reads a
        /// struct-named file.
        /// </summary>
        public string IviNetClassMethod { get { return GetHtmlFileContent("iviNET_Class_Method.htm"); } }
        public string IviNetClassStaticMethod { get { return GetHtmlFileContent("iviNET_Class_StaticMethod.htm"); } }
        public string IviNetClassConstructor { get { return GetHtmlFileContent("iviNET_Class_Constructor.htm"); } }
        public string IviNetStructConstructor { get { return GetHtmlFileContent("iviNET_Struct_Constructor.htm"); } }
        public string IviNetClassProperty { get { return GetHtmlFileContent("iviNET_Class_Property.htm"); } }
        public string IviNetClassStaticProperty { get { return GetHtmlFileContent("iviNET_Class_StaticProperty.htm"); } }
        public string IviNetClassEvent { get { return GetHtmlFileContent("iviNET_Class_Event.htm"); } }
        public string IviNetClassStaticEvent { get { return GetHtmlFileContent("iviNET_Class_StaticEvent.htm"); } }

        /// <summary>
        /// Inherited entries exist for class methods, properties and events only. There is no
        /// inherited constructor getter, and structs have no inherited getters at all in this
        /// class.
        /// </summary>
        public string IviNetClassInheritedMethod { get { return GetHtmlFileContent("iviNET_Class_InheritedMethod.htm"); } }
        public string IviNetClassInheritedProperty { get { return GetHtmlFileContent("iviNET_Class_InheritedProperty.htm"); } }
        public string IviNetClassInheritedEvent { get { return GetHtmlFileContent("iviNET_Class_InheritedEvent.htm"); } }

        /// <summary>
        /// Struct member lists pair plural and Node files for events, methods and properties.
        /// Constructors have only the Node file here, since the plural struct constructors getter
        /// is placed among the class getters.
        /// </summary>
        public string IviNetStructEvents { get { return GetHtmlFileContent("iviNET_Struct_Events.htm"); } }
        public string IviNetStructEventsNode { get { return GetHtmlFileContent("iviNET_Struct_EventsNode.htm"); } }
        public string IviNetStructMethods { get { return GetHtmlFileContent("iviNET_Struct_Methods.htm"); } }
        public string IviNetStructMethodsNode { get { return GetHtmlFileContent("iviNET_Struct_MethodsNode.htm"); } }
        public string IviNetStructConstructorsNode { get { return GetHtmlFileContent("iviNET_Struct_ConstructorsNode.htm"); } }
        public string IviNetStructProperties { get { return GetHtmlFileContent("iviNET_Struct_Properties.htm"); } }
        public string IviNetStructPropertiesNode { get { return GetHtmlFileContent("iviNET_Struct_PropertiesNode.htm"); } }

        /// <summary>
        /// Struct member entries mirror the class ones, with static variants for methods,
        /// properties and events. This group has no inherited variants.
        /// </summary>
        public string IviNetStructMethod { get { return GetHtmlFileContent("iviNET_Struct_Method.htm"); } }
        public string IviNetStructStaticMethod { get { return GetHtmlFileContent("iviNET_Struct_StaticMethod.htm"); } }
        public string IviNetStructProperty { get { return GetHtmlFileContent("iviNET_Struct_Property.htm"); } }
        public string IviNetStructStaticProperty { get { return GetHtmlFileContent("iviNET_Struct_StaticProperty.htm"); } }
        public string IviNetStructEvent { get { return GetHtmlFileContent("iviNET_Struct_Event.htm"); } }
        public string IviNetStructStaticEvent { get { return GetHtmlFileContent("iviNET_Struct_StaticEvent.htm"); } }


        /// <summary>
        /// The Visual Basic parameter set has eight files. ParameterEntry and ParameterEntryLast
        /// let the final parameter use different markup from the rest. It also has three direction
        /// files (In, Out, InOut) and three type files (plain, array, linked).
        /// </summary>
        public string IviNetMethodAndPropertySyntaxVisualBasicParameterEntry { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_ParameterEntry.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicParameterEntryLast { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_ParameterEntryLast.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionIn { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_ParameterDirectionIn.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionOut { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_ParameterDirectionOut.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicParameterDirectionInOut { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_ParameterDirectionInOut.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicType { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_Type.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicTypeArray { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_TypeArray.htm"); } }
        public string IviNetMethodAndPropertySyntaxVisualBasicTypeLinked { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_VisualBasic_Type_Linked.htm"); } }

        /// <summary>
        /// The C# parameter set has the same eight files plus TypeVoid, nine in all. The Visual
        /// Basic set has no void type file; its method and delegate syntax instead split into Sub
        /// and Function files.
        /// </summary>
        public string IviNetMethodAndPropertySyntaxCSharpParameterEntry { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_ParameterEntry.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpParameterEntryLast { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_ParameterEntryLast.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpParameterDirectionIn { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_ParameterDirectionIn.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpParameterDirectionOut { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_ParameterDirectionOut.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpParameterDirectionInOut { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_ParameterDirectionInOut.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpType { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_Type.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpTypeVoid { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_Type_Void.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpTypeArray { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_TypeArray.htm"); } }
        public string IviNetMethodAndPropertySyntaxCSharpTypeLinked { get { return GetHtmlFileContent("iviNET_MethodAndProperty_Syntax_CSharp_Type_Linked.htm"); } }

        /// <summary>
        /// A single RepCap parameter-description fragment, named for both methods and properties
        /// rather than one getter per member kind.
        /// </summary>
        public string IviNetMethodAndPropertyParameterDescriptionRepCap { get { return GetHtmlFileContent("iviNET_MethodAndProperty_ParameterDescription_RepCap.htm"); } }

        /// <summary>
        /// Whole-page files for methods and constructors, kept separate from the property and event
        /// pages further down.
        /// </summary>
        public string IviNetMethodFileContent { get { return GetHtmlFileContent("iviNET_Method.htm"); } }
        public string IviNetConstructorFileContent { get { return GetHtmlFileContent("iviNET_Constructor.htm"); } }

        /// <summary>
        /// Both property names end in Node, but the files they read end in _Link. The literal
        /// decides which file is read.
        /// </summary>
        public string IviNetOverloadedMethodNode { get { return GetHtmlFileContent("iviNET_Overloaded_Method_Link.htm"); } }
        public string IviNetOverloadedConstructorNode { get { return GetHtmlFileContent("iviNET_Overloaded_Constructor_Link.htm"); } }
        /// <summary>
        /// Requirements and Returns fragments. Delegates have their own Returns file, distinct from
        /// the method one.
        /// </summary>
        public string IviNetMethodRequirements { get { return GetHtmlFileContent("iviNET_Method_Requirements.htm"); } }
        public string IviNetMethodReturns { get { return GetHtmlFileContent("iviNET_Method_Returns.htm"); } }
        public string IviNetDelegateReturns { get { return GetHtmlFileContent("iviNET_Delegate_Returns.htm"); } }
        /// <summary>
        /// Commands use a three-file pattern: Single, Table and TableEntry. The same pattern
        /// appears four times in this class: method commands, property commands, property ranges
        /// and property discrete values.
        /// </summary>
        public string IviNetMethodCommandsSingle { get { return GetHtmlFileContent("iviNET_Method_Commands_Single.htm"); } }
        public string IviNetMethodCommandsTable { get { return GetHtmlFileContent("iviNET_Method_Commands_Table.htm"); } }
        public string IviNetMethodCommandsTableEntry { get { return GetHtmlFileContent("iviNET_Method_Commands_TableEntry.htm"); } }
        /// <summary>
        /// Parameter descriptions have separate files for methods, constructors and delegates.
        /// Properties have a fourth among the property getters below.
        /// </summary>
        public string IviNetMethodParameterDescriptions { get { return GetHtmlFileContent("iviNET_Method_ParameterDescriptions.htm"); } }
        public string IviNetConstructorParameterDescriptions { get { return GetHtmlFileContent("iviNET_Constructor_ParameterDescriptions.htm"); } }
        public string IviNetDelegateParameterDescriptions { get { return GetHtmlFileContent("iviNET_Delegate_ParameterDescriptions.htm"); } }

        /// <summary>
        /// Method syntax in Visual Basic splits into Sub and Function files, as delegate syntax
        /// does.
        /// </summary>
        public string IviNetMethodSyntaxVisualBasicSub { get { return GetHtmlFileContent("iviNET_Method_Syntax_VisualBasic_Sub.htm"); } }
        public string IviNetMethodSyntaxVisualBasicFunction { get { return GetHtmlFileContent("iviNET_Method_Syntax_VisualBasic_Function.htm"); } }

        /// <summary>
        /// Constructor syntax has one file per language, with no Sub or Function split in Visual
        /// Basic.
        /// </summary>
        public string IviNetMethodSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Method_Syntax_CSharp.htm"); } }
        public string IviNetConstructorSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Constructor_Syntax_CSharp.htm"); } }
        public string IviNetConstructorSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Constructor_Syntax_VisualBasic.htm"); } }

        /// <summary>
        /// Page files for properties and events. Only events get dedicated syntax getters in this
        /// block; property syntax follows after the property fragments.
        /// </summary>
        public string IviNetPropertyFileContent { get { return GetHtmlFileContent("iviNET_Property.htm"); } }
        public string IviNetEventFileContent { get { return GetHtmlFileContent("iviNET_Event.htm"); } }

        public string IviNetEventSyntaxVisualBasic { get { return GetHtmlFileContent("iviNET_Event_Syntax_VisualBasic.htm"); } }
        public string IviNetEventSyntaxCSharp { get { return GetHtmlFileContent("iviNET_Event_Syntax_CSharp.htm"); } }

        /// <summary>
        /// Property commands add a Separator file that method commands lack. Ranges and discrete
        /// values each follow the Single, Table and TableEntry pattern.
        /// </summary>
        public string IviNetPropertyRequirements { get { return GetHtmlFileContent("iviNET_Property_Requirements.htm"); } }
        public string IviNetPropertyCommandsSeparator { get { return GetHtmlFileContent("iviNET_Property_Commands_Separator.htm"); } }
        public string IviNetPropertyCommandsSingle { get { return GetHtmlFileContent("iviNET_Property_Commands_Single.htm"); } }
        public string IviNetPropertyCommandsTable { get { return GetHtmlFileContent("iviNET_Property_Commands_Table.htm"); } }
        public string IviNetPropertyCommandsTableEntry { get { return GetHtmlFileContent("iviNET_Property_Commands_TableEntry.htm"); } }
        public string IviNetPropertyParameterDescriptions { get { return GetHtmlFileContent("iviNET_Property_ParameterDescriptions.htm"); } }
        public string IviNetPropertyRangesSingle { get { return GetHtmlFileContent("iviNET_Property_Ranges_Single.htm"); } }
        public string IviNetPropertyRangesTable { get { return GetHtmlFileContent("iviNET_Property_Ranges_Table.htm"); } }
        public string IviNetPropertyRangesTableEntry { get { return GetHtmlFileContent("iviNET_Property_Ranges_TableEntry.htm"); } }
        public string IviNetPropertyDiscreteValuesSingle { get { return GetHtmlFileContent("iviNET_Property_DiscreteValues_Single.htm"); } }
        public string IviNetPropertyDiscreteValuesTable { get { return GetHtmlFileContent("iviNET_Property_DiscreteValues_Table.htm"); } }
        public string IviNetPropertyDiscreteValuesTableEntry { get { return GetHtmlFileContent("iviNET_Property_DiscreteValues_TableEntry.htm"); } }

        /// <summary>
        /// Every property-syntax file uses the IviNetDotNet_ prefix instead of iviNET_. Visual
        /// Basic gets NoParam and WithParams, plus three access files: read-only, write-only and
        /// read-write.
        /// </summary>
        public string IviNetPropertySyntaxVisualBasicNoParam { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_VisualBasic_NoParam.htm"); } }
        public string IviNetPropertySyntaxVisualBasicWithParams { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_VisualBasic_WithParams.htm"); } }
        public string IviNetPropertySyntaxVisualBasicAccessReadOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_VisualBasic_Access_ReadOnly.htm"); } }
        public string IviNetPropertySyntaxVisualBasicAccessWriteOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_VisualBasic_Access_WriteOnly.htm"); } }
        public string IviNetPropertySyntaxVisualBasicAccessReadWrite { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_VisualBasic_Access_ReadWrite.htm"); } }

        /// <summary>
        /// C# property syntax has two access triples: one for indexers and one for plain
        /// properties. It also has separate first and following indexer-parameter files, plus
        /// NoParam, WithParams and GetterSetter, which makes 13 files.
        /// </summary>
        public string IviNetPropertySyntaxCSharpNoParam { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_NoParam.htm"); } }
        public string IviNetPropertySyntaxCSharpWithParams { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_WithParams.htm"); } }
        public string IviNetPropertySyntaxCSharpGetterSetter { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_GetterSetter.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexer { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexerAccessReadOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer_Access_ReadOnly.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexerAccessWriteOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer_Access_WriteOnly.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexerAccessReadWrite { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer_Access_ReadWrite.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexerParameterFirst { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer_Parameter_First.htm"); } }
        public string IviNetPropertySyntaxCSharpIndexerParameter { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Indexer_Parameter.htm"); } }
        public string IviNetPropertySyntaxCSharpAccessReadOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Access_ReadOnly.htm"); } }
        public string IviNetPropertySyntaxCSharpAccessWriteOnly { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Access_WriteOnly.htm"); } }
        public string IviNetPropertySyntaxCSharpAccessReadWrite { get { return GetHtmlFileContent("IviNetDotNet_Property_Syntax_CSharp_Access_ReadWrite.htm"); } }


        /// <summary>
        /// The shared type-parameter fragments use the CommonNet_ prefix. They come as a singular
        /// entry and a plural wrapper.
        /// </summary>
        public string CommonTypeParameterDescription { get { return GetHtmlFileContent("CommonNet_Type_ParameterDescription.htm"); } }
        public string CommonTypeParameterDescriptions { get { return GetHtmlFileContent("CommonNet_Type_ParameterDescriptions.htm"); } }

        /// <summary>
        /// Static keyword fragments exist for C#, C++ and Visual Basic. This is the only C++ file
        /// outside the interface syntax set.
        /// </summary>
        public string CommonSyntaxCSharpStaticKeyword { get { return GetHtmlFileContent("CommonNet_SyntaxCSharp_StaticKeyword.htm"); } }
        public string CommonSyntaxCppStaticKeyword { get { return GetHtmlFileContent("CommonNet_SyntaxCpp_StaticKeyword.htm"); } }
        public string CommonSyntaxVisualBasicStaticKeyword { get { return GetHtmlFileContent("CommonNet_SyntaxVisualBasic_StaticKeyword.htm"); } }

        /// <summary>
        /// Compliance-name fragments for the two driver kinds, and a Definition file, each read
        /// without a prefix.
        /// </summary>
        public string ComplianceNameIviNetSpecificDriver { get { return GetHtmlFileContent("ComplianceName_IviNetSpecificDriver.htm"); } }
        public string ComplianceNameIviNetCustomSpecificDriver { get { return GetHtmlFileContent("ComplianceName_IviNetCustomSpecificDriver.htm"); } } 
        public string Definition { get { return GetHtmlFileContent("Definition.htm"); } }

        /// <summary>
        /// The command reference splits values the way base interfaces are split. There is a list
        /// wrapper, a value entry, and separate FirstReference and NextReference files, so the
        /// first reference can differ from later ones.
        /// </summary>
        public string IviNetCommandReference { get { return GetHtmlFileContent("iviNET_Command_Reference.htm"); } }
        public string IviNetCommandReferenceValues { get { return GetHtmlFileContent("iviNET_Command_Reference_Values.htm"); } }
        public string IviNetCommandReferenceValue { get { return GetHtmlFileContent("iviNET_Command_Reference_Value.htm"); } }
        public string IviNetCommandReferenceValueFirstReference { get { return GetHtmlFileContent("iviNET_Command_Reference_Value_FirstReference.htm"); } }
        public string IviNetCommandReferenceValueNextReference { get { return GetHtmlFileContent("iviNET_Command_Reference_Value_NextReference.htm"); } }

        /// <summary>
        /// RepCaps fragments read Accessing_RepCaps_ files. Only the table-row getter carries
        /// IviNet in its property name. The three style files, Collection, Selector and Parameter,
        /// are separate and are chosen by the caller.
        /// </summary>
        public string IviNetAccessingRepCapsRepCapDetailsTableRow { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_Table_Row.htm"); } }
        public string AccessingRepCapsRepCapDetailsIviNetStyleCollection { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_IviNetStyle_Collection.htm"); } }
        public string AccessingRepCapsRepCapDetailsIviNetStyleSelector { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_IviNetStyle_Selector.htm"); } }
        public string AccessingRepCapsRepCapDetailsIviNetStyleParameter { get { return GetHtmlFileContent("Accessing_RepCaps_RepCap_Details_IviNetStyle_Parameter.htm"); } }
    }
}

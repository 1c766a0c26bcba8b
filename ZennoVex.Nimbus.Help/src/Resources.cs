namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The texts of the IVI.NET page generators: the tokens their template fragments hold (each
    /// returned as @@name@@, the name being the one the templates use), the sentences and anchors they insert,
    /// and the name formatters they use.
    /// </summary>
    internal partial class Resources
    {
        private static string Token(string name)
        {
            return "@@" + name + "@@";
        }

        // Tokens of the method page and of its sections.
        internal static string MethodNameTag() { return Token("cr"); }
        internal static string MethodQualifiedNameTag() { return Token("ddm"); }
        internal static string NamespaceTag() { return Token("cnc"); }
        internal static string AssemblyLinkTag() { return Token("cfc"); }
        internal static string AssemblyNameTag() { return Token("ckn"); }
        internal static string AssemblyFileNameTag() { return Token("cnn"); }
        internal static string TypeNameTag() { return Token("clb"); }
        internal static string TypeLinkTag() { return Token("dib"); }
        internal static string SummaryTag() { return Token("cld"); }
        internal static string ReturnsTag() { return Token("ckh"); }
        internal static string ParameterDescriptionsTag() { return Token("cre"); }
        internal static string RemarksTag() { return Token("dld"); }
        internal static string CommandsTag() { return Token("cie"); }
        internal static string RequirementsTag() { return Token("cir"); }
        internal static string ParentTypeKindTag() { return Token("ctm"); }
        internal static string GenericArgumentNameTag() { return Token("cll"); }
        internal static string GenericArgumentSummaryTag() { return Token("clm"); }
        internal static string GenericArgumentListTag() { return Token("clo"); }
        internal static string GenericArgumentsSectionTag() { return Token("clp"); }
        internal static string SupportedModelsTag() { return Token("cmk"); }
        internal static string CommandTableRowsTag() { return Token("clr"); }
        internal static string ModelTag() { return Token("clc"); }
        internal static string GeneratedCommandsTag() { return Token("cls"); }
        internal static string ReturnValueSummaryTag() { return Token("ctb"); }
        internal static string ReturnTypeTag() { return Token("dli"); }
        internal static string SyntaxParametersTag() { return Token("cut"); }
        internal static string StaticKeywordTag() { return Token("cuo"); }
        internal static string dmp() { return Token("dmp"); }
        internal static string OverloadNameTag() { return Token("cue"); }
        internal static string OverloadQualifiedNameTag() { return Token("cuj"); }
        internal static string OverloadListTag() { return Token("cug"); }
        internal static string InterfacePrefixTag() { return Token("ddg"); }
        internal static string MethodSyntaxTag() { return Token("MethodSyntaxTag"); }
        internal static string MethodParameterListTag() { return Token("MethodParameterListTag"); }
        internal static string MethodListSectionTitleTag() { return Token("MethodListSectionTitleTag"); }
        internal static string ClassMethodListTag() { return Token("ClassMethodListTag"); }
        internal static string InterfaceMethodListTag() { return Token("InterfaceMethodListTag"); }
        internal static string StructMethodListTag() { return Token("StructMethodListTag"); }
        internal static string ClassNameTag() { return Token("ClassNameTag"); }
        internal static string InterfaceNameTag() { return Token("InterfaceNameTag"); }
        internal static string StructNameTag() { return Token("StructNameTag"); }
        internal static string MethodLinkTag() { return Token("MethodLinkTag"); }

        /// <summary>Custom field type of the method pages.</summary>
        internal static string MethodCustomFieldType() { return "Method"; }

        /// <summary>Design-time ids of the method summary and of its return value summary.</summary>
        internal static string MethodSummaryDesignId() { return "MethodSummary"; }
        internal static string MethodReturnValueSummaryDesignId() { return "MethodReturnValueSummary"; }

        /// <summary>A member's qualified name: {0} the type's qualified name, {1} the member's.</summary>
        internal static string QualifiedMemberNameFormat() { return "{0}.{1}"; }

        /// <summary>Title of the methods section of an overloaded method's page.</summary>
        internal static string MethodsSectionTitle() { return "Methods"; }

        /// <summary>The interface whose members are listed without their interface name.</summary>
        internal static string IviDriverInterfaceName() { return "Ivi.Driver.IIviDriver"; }

        internal static string GetConstructorsSectionTitle() { return "Constructors"; }

        /// <summary>Names in page text (default), in Visual Basic and in C# syntax.</summary>
        internal static INimbusReferenceNameFormatter QualifiedNameFormatter() { return NameFormatters.GetQualifiedFormatter(); }
        internal static INimbusReferenceNameFormatter VisualBasicNameFormatter() { return NameFormatters.GetPlainFormatter(); }
        internal static INimbusReferenceNameFormatter CSharpNameFormatter() { return NameFormatters.GetPlainFormatter(); }

        internal const string OverloadedMethodDescription = "Overloaded. See the overloads for details.";
        internal const string OverloadedConstructorDescription = "Overloaded. See the overloads for details.";
        internal const string IviNetInterfaceMethodInheritedMembersEntry = "";
        internal const string IviNetClassMethodEntryAnchor = "methods";
        internal const string IviNetClassConstructorEntryAnchor = "constructors";
        internal const string IviNetStructMethodPageUrl = "methods";
        internal const string IviNetStructConstructorPageUrl = "constructors";

        /// <summary>A linked, qualified member name: {0} the type's qualified name, {1} the member's.</summary>
        internal const string TypeNameQualifiedLinkedHtmlNextSibling = "{0}.{1}";
    }
}

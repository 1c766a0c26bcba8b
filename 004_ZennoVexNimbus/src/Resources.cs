namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The texts of the IVI.NET page generators: the tokens their template fragments hold (each
    /// returned as @@name@@, the name being the member's), the sentences and anchors they insert,
    /// and the name formatters they use.
    /// </summary>
    internal partial class Resources
    {
        private static string Token(string name)
        {
            return "@@" + name + "@@";
        }

        // Tokens of the method page and of its sections.
        internal static string cr() { return Token("cr"); }
        internal static string ddm() { return Token("ddm"); }
        internal static string cnc() { return Token("cnc"); }
        internal static string cfc() { return Token("cfc"); }
        internal static string ckn() { return Token("ckn"); }
        internal static string cnn() { return Token("cnn"); }
        internal static string clb() { return Token("clb"); }
        internal static string dib() { return Token("dib"); }
        internal static string cld() { return Token("cld"); }
        internal static string ckh() { return Token("ckh"); }
        internal static string cre() { return Token("cre"); }
        internal static string dld() { return Token("dld"); }
        internal static string cie() { return Token("cie"); }
        internal static string cir() { return Token("cir"); }
        internal static string ctm() { return Token("ctm"); }
        internal static string cll() { return Token("cll"); }
        internal static string clm() { return Token("clm"); }
        internal static string clo() { return Token("clo"); }
        internal static string clp() { return Token("clp"); }
        internal static string cmk() { return Token("cmk"); }
        internal static string clr() { return Token("clr"); }
        internal static string clc() { return Token("clc"); }
        internal static string cls() { return Token("cls"); }
        internal static string ctb() { return Token("ctb"); }
        internal static string dli() { return Token("dli"); }
        internal static string cut() { return Token("cut"); }
        internal static string cuo() { return Token("cuo"); }
        internal static string dmp() { return Token("dmp"); }
        internal static string cue() { return Token("cue"); }
        internal static string cuj() { return Token("cuj"); }
        internal static string cug() { return Token("cug"); }
        internal static string ddg() { return Token("ddg"); }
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
        internal static string b() { return "Method"; }

        /// <summary>Design-time ids of the method summary and of its return value summary.</summary>
        internal static string evg() { return "MethodSummary"; }
        internal static string brk() { return "MethodReturnValueSummary"; }

        /// <summary>A member's qualified name: {0} the type's qualified name, {1} the member's.</summary>
        internal static string cl() { return "{0}.{1}"; }

        /// <summary>Title of the methods section of an overloaded method's page.</summary>
        internal static string e() { return "Methods"; }

        /// <summary>The interface whose members are listed without their interface name.</summary>
        internal static string cyp() { return "Ivi.Driver.IIviDriver"; }

        internal static string GetConstructorsSectionTitle() { return "Constructors"; }

        /// <summary>Names in page text (default), in Visual Basic and in C# syntax.</summary>
        internal static INimbusReferenceNameFormatter bi() { return NameFormatters.GetQualifiedFormatter(); }
        internal static INimbusReferenceNameFormatter bg() { return NameFormatters.GetPlainFormatter(); }
        internal static INimbusReferenceNameFormatter bih() { return NameFormatters.GetPlainFormatter(); }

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

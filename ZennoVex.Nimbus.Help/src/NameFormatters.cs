/*
 * Provides one shared instance of each help-name formatter, handed out through getters and through
 * purpose-named aliases. Friendly, Topic and TableOfContents return the same objects as
 * GetPlainFormatter, GetFileFormatter and GetUnqualifiedFormatter. The formatters render types,
 * events, properties and methods in different ways. They differ in whether generic brackets become
 * parentheses, whether names are namespace-qualified, whether interface implementations are
 * prefixed with the interface name, and whether member names are replaced by generated
 * identifiers. Only the GUID formatter carries state: a signature-to-identifier map that lasts as
 * long as the process and is shared by every caller of its getters.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using ZennoVex.Nimbus;
using ZennoVex.Nimbus.IviNet;

#endregion

/// <summary>
///   Provides the name formatters used when generating help content.
/// </summary>
internal static class NameFormatters
{
    /// <summary>
    /// Each formatter is created once, when the class is first used, and is reused for every call,
    /// so any state a formatter holds persists across all generated pages.
    /// </summary>
    private static readonly QualifiedNameFormatter qualifiedFormatter = new QualifiedNameFormatter();
    private static readonly PlainNameFormatter plainFormatter = new PlainNameFormatter();
    /// <summary>
    /// GetGuidFormatter and GetGuidFormatterAlt both return this one instance, so identifiers
    /// assigned through either getter agree with each other.
    /// </summary>
    private static readonly GuidNameFormatter guidFormatter = new GuidNameFormatter();
    private static readonly UnqualifiedNameFormatter unqualifiedFormatter = new UnqualifiedNameFormatter();
    private static readonly ReflectionStyleNameFormatter reflectionFormatter = new ReflectionStyleNameFormatter();
    private static readonly FileSafeNameFormatter fileFormatter = new FileSafeNameFormatter();

    internal static INimbusReferenceNameFormatter GetQualifiedFormatter()
    {
        return qualifiedFormatter;
    }

    internal static INimbusReferenceNameFormatter GetPlainFormatter()
    {
        return plainFormatter;
    }

    internal static INimbusReferenceNameFormatter GetGuidFormatter()
    {
        return guidFormatter;
    }

    internal static INimbusReferenceNameFormatter GetUnqualifiedFormatter()
    {
        return unqualifiedFormatter;
    }

    internal static INimbusReferenceNameFormatter GetReflectionFormatter()
    {
        return reflectionFormatter;
    }

    internal static INimbusReferenceNameFormatter GetFileFormatter()
    {
        return fileFormatter;
    }

    /// <summary>
    /// Names shown in page text: no interface qualification.
    /// </summary>
    internal static INimbusReferenceNameFormatter Friendly()
    {
        // This is the same object GetPlainFormatter returns; the alias only names the intended
        // use.
        return plainFormatter;
    }

    /// <summary>
    /// Names of help topics (their context aliases): safe in file names.
    /// </summary>
    internal static INimbusReferenceNameFormatter Topic()
    {
        return fileFormatter;
    }

    /// <summary>
    /// Titles of table of contents entries: members are not prefixed by their interface.
    /// </summary>
    internal static INimbusReferenceNameFormatter TableOfContents()
    {
        return unqualifiedFormatter;
    }

    /// <summary>
    /// Returns the same instance as GetGuidFormatter, not a second map of identifiers.
    /// </summary>
    internal static INimbusReferenceNameFormatter GetGuidFormatterAlt()
    {
        return guidFormatter;
    }

    /// <summary>
    ///   Formats names and qualifies members that implement an interface member
    ///   with the name of the interface.
    /// </summary>
    private class QualifiedNameFormatter : INimbusReferenceNameFormatter
    {
        public string GetName(IviNetType type)
        {
            // Generic brackets become parentheses, so a type rendered as List<T> comes out as
            // List(T).
            return type.GetCSharpName(FormatOptions.IncludeTypeParameters).Replace('<', '(').Replace('>', ')');
        }

        public string GetNamespaceQualifiedName(IviNetType type)
        {
            return String.Format("{0}.{1}", type.Namespace, GetName(type));
        }

        public string GetName(IviNetEvent evt)
        {
            string name = evt.GetCSharpSignature(FormatOptions.None);
            return QualifyImplementedInterfaceMember(evt, name);
        }

        public string GetName(IviNetProperty prop)
        {
            // A fixed decoded token in the signature is replaced by the property's own name before
            // interface qualification is applied.
            string name = prop.GetCSharpSignature(FormatOptions.None).Replace(StringDecoder.Decode("ᓝᓑᓒᓜ"), prop.Name);
            return QualifyImplementedInterfaceMember(prop, name);
        }

        public string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            FormatOptions options = FormatOptions.IncludeTypeParameters;
            if (includeParams)
            {
                options |= FormatOptions.IncludeParameters;
            }
            if (includeParamTypes)
            {
                options |= FormatOptions.IncludeParameterTypes;
            }

            string name = meth.GetCSharpSignature(options).Replace('<', '(').Replace('>', ')');
            if (meth.IsConstructor)
            {
                // For constructors, a fixed decoded token in the signature is replaced by the
                // declaring type's BaseName.
                name = name.Replace(StringDecoder.Decode("ᒗᓌᓝᓘᓛ"), meth.ParentType.BaseName);
            }
            return QualifyImplementedInterfaceMember(meth, name);
        }

        /// <summary>
        /// The method is virtual so UnqualifiedNameFormatter can switch qualification off while
        /// reusing every other rule of this class.
        /// </summary>
        protected virtual string QualifyImplementedInterfaceMember(IviNetTypeMember member, string formattedMemberName)
        {
            if (member.IsImplementingAnyInterfaceMember)
            {
                // When a member implements several interface members, only the first one's
                // declaring interface becomes the prefix. That interface is formatted by this same
                // GetName, so a Reset implementing IFoo<T>.Reset yields IFoo(T).Reset.
                IviNetTypeMemberContainer interfaceType = member.ImplementedInterfaceMembers.First().ParentType;
                string interfaceName = GetName(interfaceType);
                formattedMemberName = String.Format("{0}.{1}", interfaceName, formattedMemberName);
            }
            return formattedMemberName;
        }
    }

    /// <summary>
    ///   Formats names without any interface qualification.
    /// </summary>
    private class PlainNameFormatter : INimbusReferenceNameFormatter
    {
        /// <summary>
        /// Produces the same strings as QualifiedNameFormatter for types, properties and methods,
        /// including the token replacements, but never prefixes implemented interface members.
        /// </summary>
        public string GetName(IviNetType type)
        {
            return type.GetCSharpName(FormatOptions.IncludeTypeParameters).Replace('<', '(').Replace('>', ')');
        }

        public string GetNamespaceQualifiedName(IviNetType type)
        {
            return String.Format("{0}.{1}", type.Namespace, GetName(type));
        }

        public string GetName(IviNetEvent evt)
        {
            return evt.GetCSharpSignature(FormatOptions.None);
        }

        public string GetName(IviNetProperty prop)
        {
            return prop.GetCSharpSignature(FormatOptions.None).Replace(StringDecoder.Decode("ᓝᓑᓒᓜ"), prop.Name);
        }

        public string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            FormatOptions options = FormatOptions.IncludeTypeParameters;
            if (includeParams)
            {
                options |= FormatOptions.IncludeParameters;
            }
            if (includeParamTypes)
            {
                options |= FormatOptions.IncludeParameterTypes;
            }

            string name = meth.GetCSharpSignature(options).Replace('<', '(').Replace('>', ')');
            if (meth.IsConstructor)
            {
                name = name.Replace(StringDecoder.Decode("ᒗᓌᓝᓘᓛ"), meth.ParentType.BaseName);
            }
            return name;
        }
    }

    /// <summary>
    ///   Formats names like <see cref="QualifiedNameFormatter" />, but never qualifies
    ///   implemented interface members.
    /// </summary>
    private class UnqualifiedNameFormatter : QualifiedNameFormatter
    {
        /// <summary>
        /// Returning the name unchanged keeps an implementing Reset as Reset instead of
        /// IFoo(T).Reset, while type names and token replacements still follow the base class.
        /// </summary>
        protected override string QualifyImplementedInterfaceMember(IviNetTypeMember member, string formattedMemberName)
        {
            return formattedMemberName;
        }
    }

    /// <summary>
    ///   Formats names in a reflection-like style.
    /// </summary>
    private class ReflectionStyleNameFormatter : INimbusReferenceNameFormatter
    {
        public string GetName(IviNetType type)
        {
            // Names here are namespace-qualified, and the generic delimiters are swapped for
            // decoded replacement strings instead of parentheses.
            string name = type.GetCSharpName(FormatOptions.NamespaceQualified | FormatOptions.IncludeTypeParameters)
                .Replace(StringDecoder.Decode("ᒥ"), StringDecoder.Decode("ᒏᓕᓝᒤ"))
                .Replace(StringDecoder.Decode("ᒧ"), StringDecoder.Decode("ᒏᓐᓝᒤ"));
            if (type.IsArray)
            {
                // For array types, everything from the last '[' onward is dropped, so a name
                // ending in Int32[] or Int32[,] ends in Int32 afterwards; without a '[' the name
                // is kept whole.
                int index = name.LastIndexOf('[');
                if (index != -1)
                {
                    name = name.Substring(0, index);
                }
            }
            return name;
        }

        public string GetNamespaceQualifiedName(IviNetType type)
        {
            return String.Format("{0}.{1}", type.Namespace, GetName(type));
        }

        public string GetName(IviNetEvent evt)
        {
            return evt.GetCSharpSignature(FormatOptions.None);
        }

        public string GetName(IviNetProperty prop)
        {
            // Unlike the qualified, plain and file-safe formatters, this returns the property
            // signature without the token replacement.
            return prop.GetCSharpSignature(FormatOptions.None);
        }

        public string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            // Method names start with namespace qualification as well as type parameters, matching
            // how types are rendered by this formatter.
            FormatOptions options = FormatOptions.NamespaceQualified | FormatOptions.IncludeTypeParameters;
            if (includeParams)
            {
                options |= FormatOptions.IncludeParameters;
            }
            if (includeParamTypes)
            {
                options |= FormatOptions.IncludeParameterTypes;
            }

            string name = meth.GetCSharpSignature(options)
                .Replace(StringDecoder.Decode("ᒥ"), StringDecoder.Decode("ᒏᓕᓝᒤ"))
                .Replace(StringDecoder.Decode("ᒧ"), StringDecoder.Decode("ᒏᓐᓝᒤ"));
            if (meth.IsConstructor)
            {
                name = name.Replace(StringDecoder.Decode("ᒗᓌᓝᓘᓛ"), meth.ParentType.BaseName);
            }
            return name;
        }
    }

    /// <summary>
    ///   Formats names with generic arguments and constructors rewritten.
    /// </summary>
    private class FileSafeNameFormatter : INimbusReferenceNameFormatter
    {
        public string GetName(IviNetType type)
        {
            // This has the same shape as the reflection-style formatter, but without namespace
            // qualification and with different decoded replacements for the generic delimiters.
            string name = type.GetCSharpName(FormatOptions.IncludeTypeParameters)
                .Replace(StringDecoder.Decode("ᒥ"), StringDecoder.Decode("ᒑᒸᓏᒉ"))
                .Replace(StringDecoder.Decode("ᒧ"), StringDecoder.Decode("ᒒ"));
            if (type.IsArray)
            {
                int index = name.LastIndexOf('[');
                if (index != -1)
                {
                    name = name.Substring(0, index);
                }
            }
            return name;
        }

        public string GetNamespaceQualifiedName(IviNetType type)
        {
            return String.Format("{0}.{1}", type.Namespace, GetName(type));
        }

        public string GetName(IviNetEvent evt)
        {
            return evt.GetCSharpSignature(FormatOptions.None);
        }

        public string GetName(IviNetProperty prop)
        {
            return prop.GetCSharpSignature(FormatOptions.None).Replace(StringDecoder.Decode("ᓝᓑᓒᓜ"), prop.Name);
        }

        public string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            FormatOptions options = FormatOptions.IncludeTypeParameters;
            if (includeParams)
            {
                options |= FormatOptions.IncludeParameters;
            }
            if (includeParamTypes)
            {
                options |= FormatOptions.IncludeParameterTypes;
            }

            string name = meth.GetCSharpSignature(options)
                .Replace(StringDecoder.Decode("ᒥ"), StringDecoder.Decode("ᒑᒸᓏᒉ"))
                .Replace(StringDecoder.Decode("ᒧ"), StringDecoder.Decode("ᒒ"));
            if (meth.IsConstructor)
            {
                // Constructors get a fixed decoded string in place of the token rather than the
                // declaring type's name, so every constructor shares that name segment.
                name = name.Replace(StringDecoder.Decode("ᒗᓌᓝᓘᓛ"), StringDecoder.Decode("ᒷᓎᓠ"));
            }
            return name;
        }
    }

    /// <summary>
    ///   Formats member names as generated identifiers, one per distinct signature.
    /// </summary>
    private class GuidNameFormatter : INimbusReferenceNameFormatter
    {
        public GuidNameFormatter()
        {
            // Ids maps a member's qualified signature to its generated identifier; it is filled
            // lazily and never cleared.
            this.Ids = new Dictionary<string, string>();
        }

        private Dictionary<string, string> Ids
        {
            get;
            set;
        }

        private string GetId(string signature)
        {
            string id;
            // The first request for a signature creates and stores an identifier, and later
            // requests with the same signature return the stored value. This keeps links to a
            // member stable within one run.
            if (!this.Ids.TryGetValue(signature, out id))
            {
                id = NewId();
                this.Ids.Add(signature, id);
            }
            return id;
        }

        private string NewId()
        {
            // The GUID text has '-' turned into '_' and is upper-cased, so the result carries no
            // hyphens and no lower-case letters.
            return Guid.NewGuid().ToString(StringDecoder.Decode("ᓍ")).Replace('-', '_').ToUpper();
        }

        public string GetName(IviNetType type)
        {
            return type.GetCSharpName(FormatOptions.All).Replace('<', '(').Replace('>', ')');
        }

        public string GetNamespaceQualifiedName(IviNetType type)
        {
            // Returns exactly what GetName returns for the same type.
            return type.GetCSharpName(FormatOptions.All).Replace('<', '(').Replace('>', ')');
        }

        public string GetName(IviNetEvent evt)
        {
            string signature = evt.GetCSharpSignature(FormatOptions.All);
            // The lookup key is the full signature, prefixed with the declaring interface when the
            // event implements one. The parent type is not part of the key, so two types with
            // identically qualified members share one identifier, though the results still differ
            // by their parent-type prefix.
            string qualified = QualifyWithTypeName(evt.ImplementedInterfaceMembers.FirstOrDefault(), signature);
            return GetName(evt.ParentType) + StringDecoder.Decode("ᒗ") + GetId(qualified);
        }

        public string GetName(IviNetProperty prop)
        {
            string signature = prop.GetCSharpSignature(FormatOptions.All);
            string qualified = QualifyWithTypeName(prop.ImplementedInterfaceMembers.FirstOrDefault(), signature);
            // Properties follow the same scheme as events: parent type name, a decoded separator,
            // then the identifier for the qualified signature.
            return GetName(prop.ParentType) + StringDecoder.Decode("ᒗ") + GetId(qualified);
        }

        public string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            string signature = GetSignatureWithOptions(meth, includeParams, includeParamTypes);
            string qualified = QualifyWithTypeName(meth.ImplementedInterfaceMembers.FirstOrDefault(), signature);
            return GetName(meth.ParentType) + StringDecoder.Decode("ᒗ") + GetId(qualified);
        }

        public string QualifyWithTypeName(IviNetTypeMember interfaceMember, string signature)
        {
            // When there is no implemented interface member, FirstOrDefault yields null and the
            // signature is used as it is.
            if (interfaceMember != null)
            {
                return interfaceMember.ParentType.GetCSharpName(FormatOptions.All) + StringDecoder.Decode("ᒗ") + signature;
            }
            return signature;
        }

        public string GetSignatureWithOptions(IviNetMethod meth, bool includeParams, bool includeParamTypes)
        {
            // Starts from every option and removes the parameter flags, the reverse of the other
            // formatters, which add flags to a base set. For example, includeParams false with
            // includeParamTypes true clears IncludeParameters but keeps IncludeParameterTypes.
            FormatOptions options = FormatOptions.All;
            if (!includeParams)
            {
                options &= ~FormatOptions.IncludeParameters;
            }
            if (!includeParamTypes)
            {
                options &= ~FormatOptions.IncludeParameterTypes;
            }
            return meth.GetCSharpSignature(options);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using EvneVex.Utility;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Parses a CLR/.NET Framework type name based on the syntax subset defined in the C++ standard.
    /// http://msdn.microsoft.com/en-us/library/7cz8t25k.aspx
    /// 
    /// Grammar
    /// ===================================
    /// type-name:           namespace-qualified-name whitespace type-modifiers whitespace assembly-qualified-name
    /// type-modifiers       generic-arguments whitespace array-modifiers pointer-modifier? reference-modifier?
    /// generic-arguments    opening-angle whitespace generic-argument whitespace closing-angle
    /// array-modifiers      opening-brace dimension-separator* whitespace closing-brace? 
    /// dimension-separator  whitespace comma  whitespace
    /// pointer-modifier     whitespace asterisk whitespace
    /// reference-modifier   whitespace ampersand whitespace
    /// generic-argument     opening-brace type-name closing-brace / type-name
    /// namespace-qualified  namespace dot name
    /// assembly-qualified   comma whitespace assembly-name
    /// 
    /// 
    /// Differences from the C++ standard
    /// =================================
    /// The C++ standard does not allow namespace and assembly name together without using
    /// the opening and closing brackets around the CLR type name.
    /// 
    /// To support type parsing from screens where a user inputs the full type reference we allow all valid
    /// assembly name characters.
    /// 
    /// From user input we also normalize multiple opening-brace characters and whitespace.  The C++ standard
    /// only uses one opening-brace followed by the assembly qualified name and closing brace.
    /// 
    /// From postsharp we allow placement of references to array, pointer, and type indicators either in
    /// or out of the generic type brackets.  For example  MyType&lt;A[]&gt; is also allowed as MyType[]&lt;A&gt;.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    public sealed class ClrTypeReference : ICloneable
    {
        private string name;

        private string nameWithGenericArguments;

        private string nameWithGenericArgumentsNNS;

        private string namespaceQualifiedName;

        private string namespaceQualifiedNameWithGenericArguments;

        private string assemblyQualifiedName;

        private string assemblyQualifiedNameWithGenericArguments;

        private string baseName;

        private ReadOnlyCollection<ClrTypeReference> genericArguments;

        private int numberOfDefinedGenericArguments;

        private string nameSpace;

        private AssemblyName assemblyName;

        private int arrayRank;

        private bool isByRef;

        private bool isPointer;

        private string parentTypeName;

        private ClrTypeReference elementType;

        internal ClrTypeReference()
        {
            // Empty strings, not null, so that the Length checks in IsNested and the
            // qualified-name properties always work.
            this.BaseName = string.Empty;
            this.Namespace = string.Empty;
            this.ParentTypeName = string.Empty;
            // An empty argument list keeps IsGenericType false and lets callers iterate without
            // null checks.
            this.GenericArguments = new ReadOnlyCollection<ClrTypeReference>(new List<ClrTypeReference>());
        }

        /// <summary>
        /// The base type name, the short name of the type, without namespace or parent type names.
        /// </summary>
        public string BaseName
        {
            get
            {
                return this.baseName;
            }

            private set
            {
                this.baseName = value;
            }
        }

        /// <summary>
        /// The short type name, including any existing compound-type suffix name.  The short type name
        /// does not include any namespace, parent type or assembly information.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.name == null)
                {
                    // The result is cached on first use; the properties that build it have private
                    // setters and are set only during construction and parsing.
                    this.name = this.BaseName + this.GetTypeDefinitionArguments() + this.GetCompoundTypeSuffix();
                }

                return this.name;
            }
        }

        /// <summary>
        /// The short type name with the type definition and full generic type argument information.
        /// </summary>
        public string NameWithGenericArguments
        {
            get
            {
                // Not cached here, but the generic argument part is cached by
                // GetGenericArgumentList.
                return this.BaseName + this.GetTypeDefinitionArguments() + this.GetGenericArgumentList() + this.GetCompoundTypeSuffix();
            }
        }

        /// <summary>
        /// The short type name with the type definition and type generic argument information, but without namespace
        /// information on any generic argument types.
        /// </summary>
        public string NameWithGenericArgumentsAndNoNamespaces
        {
            get
            {
                return this.BaseName + this.GetTypeDefinitionArguments() + this.GetNameWithGenericArgumentsAndNoNamespaces() + this.GetCompoundTypeSuffix();
            }
        }

        /// <summary>
        /// The full type name, namespace and parent types included, but excluding an assemblies.
        /// </summary>
        public string NamespaceQualifiedName
        {
            get
            {
                if (this.namespaceQualifiedName == null)
                {
                    if (this.HasElementType)
                    {
                        // A compound type takes the names of its root plain type and appends the
                        // full modifier chain once. For an array of pointers to T the result is
                        // "T*[]".
                        this.namespaceQualifiedName = this.RootElementType.NamespaceQualifiedName + this.GetCompoundTypeSuffix();
                    }
                    else if (this.IsNested)
                    {
                        // Nested types join the parent and child with '+', e.g. "Ns.Outer+Inner";
                        // without a namespace this is "Outer+Inner".
                        this.namespaceQualifiedName = (this.Namespace.Length == 0 ? this.ParentTypeName : this.Namespace + "." + this.ParentTypeName) + "+" + this.Name;
                    }
                    else
                    {
                        this.namespaceQualifiedName = (this.Namespace.Length == 0 ? this.Name : this.Namespace + "." + this.Name);
                    }
                }

                return this.namespaceQualifiedName;
            }
        }

        /// <summary>
        /// The full type name, with namespace and parent types included, including the full generic type arguments, but excluding assembly information.
        /// </summary>
        public string NamespaceQualifiedNameWithGenericArguments
        {
            get
            {
                if (this.namespaceQualifiedNameWithGenericArguments == null)
                {
                    if (this.HasElementType)
                    {
                        this.namespaceQualifiedNameWithGenericArguments = this.RootElementType.NamespaceQualifiedNameWithGenericArguments + this.GetCompoundTypeSuffix();
                    }
                    else if (this.IsNested)
                    {
                        this.namespaceQualifiedNameWithGenericArguments = (this.Namespace.Length == 0 ? this.ParentTypeName : this.Namespace + "." + this.ParentTypeName) + "+" + this.NameWithGenericArguments;
                    }
                    else
                    {
                        this.namespaceQualifiedNameWithGenericArguments = (this.Namespace.Length == 0 ? this.NameWithGenericArguments : this.Namespace + "." + this.NameWithGenericArguments);
                    }
                }

                return this.namespaceQualifiedNameWithGenericArguments;
            }
        }

        /// <summary>
        /// The full type name, namespace, parent type and full generic type information.  This string
        /// is accepted on input parsing.
        /// </summary>
        public string AssemblyQualifiedName
        {
            get
            {
                if (this.assemblyQualifiedName == null)
                {
                    // This form leaves out generic arguments;
                    // AssemblyQualifiedNameWithGenericArguments includes them.
                    this.assemblyQualifiedName = this.NamespaceQualifiedName;

                    if (this.AssemblyName != null)
                    {
                        this.assemblyQualifiedName = this.assemblyQualifiedName + ", " + this.AssemblyName.FullName;
                    }
                }

                return this.assemblyQualifiedName;
            }
        }

        /// <summary>
        /// The full type name, namespace, parent type and full generic type information.  This string
        /// is accepted on input parsing.
        /// </summary>
        public string AssemblyQualifiedNameWithGenericArguments
        {
            get
            {
                if (this.assemblyQualifiedNameWithGenericArguments == null)
                {
                    this.assemblyQualifiedNameWithGenericArguments = this.NamespaceQualifiedNameWithGenericArguments;

                    if (this.AssemblyName != null)
                    {
                        this.assemblyQualifiedNameWithGenericArguments = this.assemblyQualifiedNameWithGenericArguments + ", " + this.AssemblyName.FullName;
                    }
                }

                return this.assemblyQualifiedNameWithGenericArguments;
            }
        }

        /// <summary>
        /// The full type declaration arguments, including script-defined named generic arguments.
        /// </summary>
        public ReadOnlyCollection<ClrTypeReference> GenericArguments
        {
            get
            {
                return this.genericArguments;
            }

            private set
            {
                this.genericArguments = value;
            }
        }

        /// <summary>
        /// Type declaration arguments defined as named generic types in the type name script.
        /// </summary>
        public int NumberOfDefinedGenericArguments
        {
            get
            {
                return this.numberOfDefinedGenericArguments;
            }

            private set
            {
                this.numberOfDefinedGenericArguments = value;
            }
        }

        private string GetGenericArgumentList()
        {
            if (this.nameWithGenericArguments == null)
            {
                this.nameWithGenericArguments = string.Empty;
                foreach (ClrTypeReference typeName in this.GenericArguments)
                {
                    // Arguments that carry an assembly are wrapped in their own brackets so the
                    // comma before the assembly name is not read as an argument separator. For
                    // example, arguments A and B with assembly Asm give "[A,[B, Asm]]".
                    if (typeName.AssemblyName != null)
                    {
                        // Add type-name
                        this.nameWithGenericArguments = this.nameWithGenericArguments + "[" + typeName.AssemblyQualifiedNameWithGenericArguments + "]";
                    }
                    else
                    {
                        // Add type name
                        this.nameWithGenericArguments = this.nameWithGenericArguments + typeName.NamespaceQualifiedNameWithGenericArguments;
                    }

                    this.nameWithGenericArguments = this.nameWithGenericArguments + ",";
                }

                // With no generic arguments the list stays empty, so no "[]" is added to the name.
                if (this.nameWithGenericArguments.Length > 0)
                {
                    // TrimEnd removes the trailing separator left by the loop before the list is
                    // bracketed.
                    this.nameWithGenericArguments = "[" + this.nameWithGenericArguments.TrimEnd(',') + "]";
                }
            }

            return this.nameWithGenericArguments;
        }

        private string GetNameWithGenericArgumentsAndNoNamespaces()
        {
            if (this.nameWithGenericArgumentsNNS == null)
            {
                this.nameWithGenericArgumentsNNS = string.Empty;
                foreach (ClrTypeReference typeName in this.GenericArguments)
                {
                    this.nameWithGenericArgumentsNNS += typeName.NameWithGenericArgumentsAndNoNamespaces + ",";
                }

                // As in GetGenericArgumentList, an empty argument list adds nothing to the name.
                if (this.nameWithGenericArgumentsNNS.Length > 0)
                {
                    this.nameWithGenericArgumentsNNS = "[" + this.nameWithGenericArgumentsNNS.TrimEnd(',') + "]";
                }
            }

            return this.nameWithGenericArgumentsNNS;
        }

        /// <summary>
        /// Gets the compound type suffix for this type name, e.g. an array { [] or [,,,] },
        /// a by-reference type { &amp; } or a pointer type { * }.
        /// </summary>
        /// <returns>The compound type name, or empty string if no compound type name.</returns>
        public string GetCompoundTypeSuffix()
        {
            string suffix = string.Empty;

            if (this.IsArray)
            {
                // The element's own suffix comes first, so nested modifiers keep their order. Rank
                // 1 gives "[]" and rank 3 gives "[,,]".
                suffix = this.ElementType.GetCompoundTypeSuffix() + "[" + new string(',', this.ArrayRank - 1) + "]";
            }
            else if (this.IsByRef)
            {
                suffix = this.ElementType.GetCompoundTypeSuffix() + "&";
            }
            else if (this.IsPointer)
            {
                suffix = this.ElementType.GetCompoundTypeSuffix() + "*";
            }

            return suffix;
        }

        /// <summary>
        /// The namespace name of the type, or empty string if no namespace.
        /// </summary>
        public string Namespace
        {
            get
            {
                return this.nameSpace;
            }

            private set
            {
                this.nameSpace = value;
            }
        }

        /// <summary>
        /// The assembly name, or null if no assembly.
        /// </summary>
        public AssemblyName AssemblyName
        {
            get
            {
                return this.assemblyName;
            }

            private set
            {
                this.assemblyName = value;
            }
        }

        /// <summary>
        /// True if this type name references a generic type errors.
        /// </summary>
        public bool IsGenericType
        {
            get
            {
                return this.GenericArguments.Count > 0;
            }
        }

        /// <summary>
        /// True if this type name is a reference to a compound type, e.g. an arrays { [] or [,,,] } or pointer { * }.
        /// </summary>
        public bool HasElementType
        {
            get
            {
                return this.ElementType != null;
            }
        }

        /// <summary>
        /// The rank of this array errors.  E.g., [,,] has a rank of three.
        /// </summary>
        public int ArrayRank
        {
            get
            {
                return this.arrayRank;
            }

            private set
            {
                this.arrayRank = value;
            }
        }

        /// <summary>
        /// True if this type name is a reference to an array type.
        /// </summary>
        public bool IsArray
        { 
            get
            {
                // Rank zero means the type is not an array; pointer and by-ref wrappers are
                // created with rank zero.
                return this.ArrayRank > 0;
            }
        }

        /// <summary>
        /// True if this type name is a reference to a by-reference type.
        /// </summary>
        public bool IsByRef
        {
            get
            {
                return this.isByRef;
            }

            private set
            {
                this.isByRef = value;
            }
        }

        /// <summary>
        /// True if this type name is a reference to a pointer type.
        /// </summary>
        public bool IsPointer
        {
            get
            {
                return this.isPointer;
            }

            private set
            {
                this.isPointer = value;
            }
        }

        /// <summary>
        /// True if this type name references a nested type. 
        /// </summary>
        public bool IsNested
        {
            get
            {
                // Nesting is known only from a non-empty ParentTypeName; the constructor makes it
                // empty, never null.
                return this.ParentTypeName.Length > 0;
            }
        }

        /// <summary>
        /// The parent type name name, or empty string if no parent type.
        /// </summary>
        public string ParentTypeName
        {
            get
            {
                return this.parentTypeName;
            }

            private set
            {
                this.parentTypeName = value;
            }
        }

        /// <summary>
        /// The referenced element type if this name references a compound type, e.g. an arrays { [] or [,,,] } or pointer { * }.
        /// </summary>
        public ClrTypeReference ElementType
        {
            get
            {
                return this.elementType;
            }

            private set
            {
                this.elementType = value;
            }
        }

        /// <summary>
        /// The root non-compound element type underlying compound types, e.g. an arrays { [] or [,,,] } or pointer { * }.
        /// </summary>
        public ClrTypeReference RootElementType
        {
            get
            {
                ClrTypeReference root = this;
                // Follows the ElementType chain down to the first type that is not compound; a
                // plain type returns itself.
                while (root.HasElementType)
                {
                    root = root.ElementType;
                }

                return root;
            }
        }

        private ClrTypeReference ParseCompoundTypeSuffix(string remainingName)
        {
            if (remainingName == null)
            {
                // Unreachable for the empty string only in practice, because callers pass the
                // non-empty "typeModifiers" group; an empty string here would throw on the index
                // below.
                throw new ArgumentNullException("remainingName");
            }

            // The wrapper starts as a copy of this instance so it keeps the base name, namespace,
            // parent type and assembly. Its generic arguments are cleared because they belong to
            // the element, reached through ElementType.
            var newElement = (ClrTypeReference)this.MemberwiseClone();
            newElement.GenericArguments = new ReadOnlyCollection<ClrTypeReference>(new List<ClrTypeReference>());
            newElement.ElementType = this;
            
            // '*' and '&' each consume one character; an array brace group consumes up to and
            // including its ']'.
            int startIndex = 1;
            if (remainingName[0] == '*')
            {
                newElement.ArrayRank = 0;
                newElement.IsByRef = false;
                newElement.IsPointer = true;
            }
            else if (remainingName[0] == '&')
            {
                newElement.ArrayRank = 0;
                newElement.IsByRef = true;
                newElement.IsPointer = false;
            }
            else
            {
                int closeBraceIndex = remainingName.IndexOf(']');
                string braceScript = remainingName.Substring(0, closeBraceIndex + 1);

                // The rank is one more than the number of commas, e.g. "[]" gives 1 and "[,,]"
                // gives 3.
                newElement.ArrayRank = braceScript.Count(c => c == ',') + 1;
                newElement.IsByRef = false;
                newElement.IsPointer = false;

                startIndex = braceScript.Length;
            }

            // Any remaining suffix wraps the result again, so the first modifier is innermost. For
            // "[]&", a by-ref wraps an array, which wraps the parsed type; GetCompoundTypeSuffix
            // rebuilds this as "[]&".
            if (remainingName.Length > startIndex)
            {
                remainingName = remainingName.Substring(startIndex);
                newElement = newElement.ParseCompoundTypeSuffix(remainingName);
            }

            return newElement;
        }

        /// <summary>
        /// Converts this to a string representation.
        /// </summary>
        /// <returns>A string representation of this.</returns>
        public override string ToString()
        {
            // This gives the same text as AssemblyQualifiedNameWithGenericArguments but builds it
            // again each time.
            string typeName = this.NamespaceQualifiedNameWithGenericArguments;

            if(this.AssemblyName != null)
            {
                typeName = typeName + ", " + this.AssemblyName.FullName;
            }

            return typeName;
        }

        /// <summary>
        /// Parses a CLR/.NET Framework type name based on the syntax subset defined in the C++ standard.
        /// </summary>
        /// <param name="name">The type name to parse.</param>
        /// <returns>CLR/.NET Framework type references found.</returns>
        public static ClrTypeReference Parse(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // A name that contains a comma but does not start with '[' is treated as
            // assembly-qualified and bracketed, so ParseList reads it as one type rather than
            // splitting at the comma. For example, "A.B, Asm" becomes "[A.B, Asm]".
            if (name[0] != '[' && name.Contains(','))
            {
                name = "[" + name + "]";
            }

            ClrTypeReference[] types = ParseList(name);
            // Parse accepts exactly one type; a list of several is reported with the general
            // parser error.
            if (types.Length > 1)
            {
                throw new ArgumentException(ClrTypeReferenceParserErrors.ParserErrorMessage());
            }

            return types[0];
        }

        /// <summary>
        /// Parses a comma separated list of CLR/.NET Framework type names.
        /// </summary>
        /// <param name="nameList">The type names to parse.</param>
        /// <returns>CLR/.NET Framework type references found.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="nameList" /> is
        /// <c>null</c>.</exception>
        /// <exception cref="ArgumentException">If <paramref name="nameList" /> does not
        /// include a properly formatted type name.</exception>
        public static ClrTypeReference[] ParseList(string nameList)
        {
            if (string.IsNullOrEmpty(nameList))
            {
                throw new ArgumentNullException("nameList");
            }

            // Whitespace is removed before matching, so the regular expression never sees spaces
            // the user typed.
            nameList = StringUtility.RemoveWhiteSpace(nameList);
            MatchCollection matches = typeNameParser.Matches(nameList);

            // Matches may skip characters they cannot read. Summing the match lengths and
            // comparing the total with the input length rejects input that has text outside any
            // match.
            int charactersProcessed = 0;
            foreach (Match match in matches)
            {
                charactersProcessed += match.Length;
            }

            if (charactersProcessed != nameList.Length)
            {
                throw new ArgumentException(ClrTypeReferenceParserErrors.ParserErrorMessage());
            }

            var types = new List<ClrTypeReference>();
            foreach (Match clrNameMatch in matches)
            {
                var type = new ClrTypeReference
                    {
                    BaseName = clrNameMatch.Groups["shortTypeName"].Value,
                    Namespace = clrNameMatch.Groups["nameSpace"].Value.TrimEnd('.'),
                    ParentTypeName = clrNameMatch.Groups["parentTypeName"].Value.TrimEnd('+')
                };

                // Generic arguments may themselves be lists of full type names, so they are parsed
                // recursively with the same rules.
                if (clrNameMatch.Groups["genericTypeArgument"].Success)
                {
                    ClrTypeReference[] genericArguments = ParseList(clrNameMatch.Groups["genericTypeArgument"].Value);
                    type.GenericArguments = new ReadOnlyCollection<ClrTypeReference>(genericArguments);
                }

                if (clrNameMatch.Groups["genericTypeArgumentCount"].Success)
                {
                    type.NumberOfDefinedGenericArguments = int.Parse(clrNameMatch.Groups["genericTypeArgumentCount"].Value, CultureInfo.InvariantCulture);
                }

                // A nested generic type takes the arguments of its parents as well as its own. For
                // "Outer`1+Inner`2", the required count is 2 + 1 = 3, and it must equal the number
                // of parsed arguments.
                int typeArgumentCount = type.NumberOfDefinedGenericArguments;
                foreach (Capture parentTypeGenericArgumentCount in clrNameMatch.Groups["parentTypeGenericTypeArgumentCount"].Captures)
                {
                    typeArgumentCount += int.Parse(parentTypeGenericArgumentCount.Value, CultureInfo.InvariantCulture);
                }

                if (typeArgumentCount != type.GenericArguments.Count)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ClrTypeReferenceParserErrors.GenericArgumentMatchError(), typeArgumentCount, type.GenericArguments.Count));
                }

                // The assembly stays null when none is given; AssemblyQualifiedName and ToString
                // then omit the ", assembly" part.
                if (clrNameMatch.Groups["assemblyName"].Value.Length > 0)
                {
                    type.AssemblyName = new AssemblyName(clrNameMatch.Groups["assemblyName"].Value);
                }

                // Modifiers are applied last, so the returned reference is the outermost compound
                // type and the plain type becomes its root element.
                if (clrNameMatch.Groups["typeModifiers"].Value.Length > 0)
                {
                    type = type.ParseCompoundTypeSuffix(clrNameMatch.Groups["typeModifiers"].Value);
                }

                types.Add(type);
            }

            // Input with no match at all is rejected here. An empty string is already rejected
            // above with ArgumentNullException.
            if (types.Count == 0)
            {
                throw new ArgumentException(ClrTypeReferenceParserErrors.ParserErrorMessage());
            }

            return types.ToArray();
        }

        /// <summary>
        /// Parses a string of type names producing a list of Type Reference objects.
        /// </summary>
        /// <param name="name">A string defining a type in the format of one of the
        /// examples above or a form of &quot;[type1] [type2] [type3]&quot;.</param>
        /// <param name="typeName">The type or types defined by the <paramref name="name"/>
        /// parameter.</param>
        /// <returns><c>true</c> for successful parsing, <c>false</c> if the name does not
        /// match the format spelled out in the examples or any other unexpected parsing
        /// error occurred.</returns>
        public static bool TryParse(string name, out ClrTypeReference typeName)
        {
            string dontCare;
            return TryParse(name, out typeName, out dontCare);
        }

        /// <summary>
        /// Parses a string of type names producing a list of Type Reference objects.
        /// </summary>
        /// <param name="name">A string defining a type in the format of one of the
        /// examples above or a form of &quot;[type1] [type2] [type3]&quot;.</param>
        /// <param name="typeName">The type or types defined by the <paramref name="name"/>
        /// parameter.</param>
        /// <param name="message">Exception message if the parsing fails.</param>
        /// <returns><c>true</c> for successful parsing, <c>false</c> if the name does not
        /// match the format spelled out in the examples or any other unexpected parsing
        /// error occurred.</returns>
        public static bool TryParse(string name, out ClrTypeReference typeName, out string message)
        {
            message = string.Empty;
            // Both out values are set before parsing so a failure leaves them null and empty.
            typeName = null;

            try
            {
                typeName = Parse(name);
                return true;
            }
            catch(Exception e) when (e is ArgumentException || e is System.IO.FileLoadException || e is OverflowException)
            {
                message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// This will attempt to parse out a type or list of types.
        /// </summary>
        /// <param name="name">A string defining a type in the format of one of the
        /// examples above or a form of &quot;[type1] [type2] [type3]&quot;.</param>
        /// <param name="typeName">The type or types defined by the <paramref name="name"/>
        /// parameter.</param>
        /// <returns><c>true</c> for successful parsing, <c>false</c> if the name does not
        /// match the format spelled out in the examples or any other unexpected parsing
        /// error occurred.</returns>
        public static bool TryParseList(string name, out ClrTypeReference typeName)
        {
            typeName = null;

            try
            {
                typeName = Parse(name);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// This checks to see if a name matches how a type would be defined.
        /// </summary>
        /// <param name="name">A string defining a type in the format of one of the
        /// examples above or a form of &quot;[type1] [type2] [type3]&quot;.</param>
        /// <returns><c>true</c> if the type name is able to be parsed, <c>false</c>
        /// otherwise.</returns>
        public static bool IsValid(string name)
        {
            ClrTypeReference dontCare;

            return TryParse(name, out dontCare);
        }

        /// <summary>
        /// If this CLR type is actually a template, this will get the list of
        /// template identifiers appended to it's name or <see cref="String.Empty"/>
        /// if there are no type declaration arguments.
        /// </summary>
        /// <returns>Formatted string containing type declaration arguments.</returns>
        private string GetTypeDefinitionArguments()
        {
            string typeDefinitionArguments = string.Empty;

            if (this.NumberOfDefinedGenericArguments > 0)
            {
                // A count of 2 gives "`2". A count of zero adds nothing, so non-generic names stay
                // bare.
                typeDefinitionArguments += '`' + this.NumberOfDefinedGenericArguments.ToString(CultureInfo.InvariantCulture);
            }

            return typeDefinitionArguments;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Clone of this instance.</returns>
        public object Clone()
        {
            // MemberwiseClone shares the cached name strings; strings are immutable, so sharing
            // them is harmless.
            var typeName = (ClrTypeReference)this.MemberwiseClone();

            // The assembly name, the element chain and the generic arguments are copied in depth
            // so the clone shares no mutable references with this instance.
            if (this.AssemblyName != null)
            {
                typeName.AssemblyName = (AssemblyName)this.AssemblyName.Clone();
            }

            if (this.ElementType != null)
            {
                typeName.ElementType = (ClrTypeReference)this.ElementType.Clone();
            }

            var newGenericTypeList = new List<ClrTypeReference>();
            foreach (ClrTypeReference type in this.GenericArguments)
            {
                newGenericTypeList.Add((ClrTypeReference)type.Clone());
            }

            // A new list is always built, even when there are no arguments, so the clone never
            // shares its argument collection with this instance.
            typeName.GenericArguments = newGenericTypeList.AsReadOnly();

            return typeName;
        }

        /// <summary>
        /// ExplicitCapture means only named groups capture. ParseList reads the groups
        /// shortTypeName, nameSpace, parentTypeName, genericTypeArgument, genericTypeArgumentCount,
        /// parentTypeGenericTypeArgumentCount, assemblyName and typeModifiers, so renaming any of
        /// them breaks parsing.
        /// </summary>
        private static readonly Regex typeNameParser = new Regex(@"
            (?'open'\[)?                                       # '[' around an assembly-qualified name
            (?'nameSpace'(?:@?[\p{L}\p{Nl}_][\p{L}\p{Nl}\p{Mn}\p{Mc}\p{Nd}\p{Pc}\p{Cf}]*\.)*)
            (?'parentTypeName'(?:@?[\p{L}\p{Nl}_][\p{L}\p{Nl}\p{Mn}\p{Mc}\p{Nd}\p{Pc}\p{Cf}]*(?:`(?'parentTypeGenericTypeArgumentCount'\d+))?\+)*)
            (?'shortTypeName'@?[\p{L}\p{Nl}_][\p{L}\p{Nl}\p{Mn}\p{Mc}\p{Nd}\p{Pc}\p{Cf}]*)
            (?:`(?'genericTypeArgumentCount'\d+))?
            (?:\[(?'genericTypeArgument'(?=[^\],])(?>[^\[\]]+|\[(?'depth')|\](?'-depth'))*(?(depth)(?!)))\])?   # balanced [...]
            (?'typeModifiers'(?:\[,*\]|\*|&)*)                  # arrays, pointers, by-ref
            (?(open)(?:,(?'assemblyName'[^\[\]]+))?\])
            (?:,(?=.))?                                        # list separator",
RegexOptions.IgnorePatternWhitespace | RegexOptions.ExplicitCapture);
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// Specifies an IviC driver library.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It's important to understand the "flat" aspect of this type. This is conceptually equivalent to a
    /// C header file with no #includes. It does not know where the function headers end up (IviC driver functions 
    /// and IVI-specific functions could be in different C headers) or even the fact that there are multiple headers
    /// (all attribute and function macros could exist in a single header). It also makes no attempt to
    /// wrap functions appropriately (i.e. The RangeTable in IviDCPwr for output ranges is actually 
    /// joined with the function attributes to specify ranges).
    /// </para>
    /// </remarks>
    public sealed class IviCLibrary
    {
        // Attribute Access and Error/Warning functions are not extensible.
        /// <summary>
        /// This is the base value for the fixed IviC attributes that every IviC driver must support. {IviAttributeIdBase + n}
        /// </summary>
        public const long IviAttributeIdBase                = 1000000;

        /// <summary>
        /// This is the base value for the Class-Compliant attributes. {ClassDriverAttributeIdBase + n}
        /// </summary>
        public const long ClassDriverAttributeIdBase        = 1250000;
        /// <summary>
        /// This is the base value for the Class-Compliant error codes. {ClassDriverErrorCodeBase + n}
        /// </summary>
        public const long ClassDriverErrorCodeBase          = 3220840448;
        /// <summary>
        /// This is the base value for the Class-Compliant warnings. {ErrorBase + n}
        /// </summary>
        public const long ClassDriverWarningCodeBase        = 1073356800;

        /// <summary>
        /// This is the base value for all other, non-class, attributes.
        /// </summary>
        public const long SpecificDriverAttributeIdBase     = 1150000;
        /// <summary>
        /// This is the base value for all other, non-class, errors.
        /// </summary>
        public const long SpecificDriverErrorCodeBase       = 3220848640;
        /// <summary>
        /// This is the base value for all other, non-class, warnings.
        /// </summary>
        public const long SpecificDriverWarningCodeBase     = 1073364992;

        /// <summary>
        /// This is the base value for inherent attributes.
        /// </summary>
        public const long InherentAttributeIdBase           = 1050000;
        /// <summary>
        /// This is the base value for inherent errors.
        /// </summary>
        public const long InherentErrorCodeBase             = 3220832256;
        /// <summary>
        /// This is the base value for inherent warnings.
        /// </summary>
        public const long InherentWarningCodeBase           = 1073348608;

        /// <summary>
        /// This is the base value for cross-class errors.
        /// </summary>
        public const long CrossClassErrorCodeBase           = 3220836352;
        /// <summary>
        /// This is the base value for cross-class warnings.
        /// </summary>
        public const long CrossClassWarningCodeBase         = 1073352704;

        /// <summary>
        /// This is the base value for class-compliant LXISync attributes.
        /// </summary>
        public const long LxiSyncAttributeIdBase            = 1950000;
        /// <summary>
        /// This is the base value for class-compliant LXISync errors.
        /// </summary>
        public const long LxiSyncErrorCodeBase              = 3220844544;
        /// <summary>
        /// This is the base value for class-compliant LXISync warnings.
        /// </summary>
        public const long LxiSyncWarningCodeBase            = 1073360896;


        private string prefix;
        private NamedItemCollection<IviCEnum> enums;
        private NamedItemCollection<IviCError> errors;
        private NamedItemCollection<IviCWarning> warnings;
        private IviCBranchNode rootNode;
        private long attributeIdBase;
        private long errorCodeBase;
        private long warningCodeBase;

        /// <summary>
        /// Initializes a new instance of the IviCLibrary class.
        /// </summary>
        public IviCLibrary()
        {
            // Each collection is keyed by the item's Name.
            enums = new NamedItemCollection<IviCEnum>(enm => enm.Name);
            errors = new NamedItemCollection<IviCError>(err => err.Name);
            warnings = new NamedItemCollection<IviCWarning>(warn => warn.Name);
            rootNode = new IviCBranchNode();

            // The root node is linked back to this library before anything else is added, so nodes
            // reached from the root can find their library.
            rootNode.Library = this;

            // New libraries default to the specific-driver bases; callers building class or
            // inherent content must set these explicitly.
            attributeIdBase = SpecificDriverAttributeIdBase;
            errorCodeBase = SpecificDriverErrorCodeBase;
            warningCodeBase = SpecificDriverWarningCodeBase;
        }

        /// <summary>
        /// Gets or sets the prefix of the library. This is used to name functions, prefix enums/errors/warnings, AttributeMacroNamePrefix, etc.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// The Prefix is being set to null.
        /// </exception>
        public string Prefix
        {
            get { return this.prefix; }
            set
            {
                // Only null is rejected here; IsValidPrefix is not applied, so an empty or
                // malformed prefix is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                this.prefix = value;
            }
        }

        /// <summary>
        /// Adds a prefix to attribute names.
        /// </summary>
        public string AttributeMacroNamePrefix
        {
            // Derived from Prefix each time, so a prefix of "abc" gives "ABC_ATTR_". Reading this
            // before Prefix is set throws because prefix starts null.
            get { return this.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_ATTR_"; }
        }

        /// <summary>
        /// Gets a collections of enums in the library.
        /// </summary>
        public NamedItemCollection<IviCEnum> Enums
        {
            get
            {
                return this.enums;
            }
            private set { this.enums = value; }
        }

        /// <summary>
        /// Gets a collection of errors in the library.
        /// </summary>
        public NamedItemCollection<IviCError> Errors
        {
            get
            {
                return this.errors;
            }
            private set { this.errors = value; }
        }

        /// <summary>
        /// Gets a collection of warnings in the library.
        /// </summary>
        public NamedItemCollection<IviCWarning> Warnings
        {
            get
            {
                return this.warnings;
            }
            private set { this.warnings = value; }
        }

        /// <summary>
        /// Gets the root node of the node hierarchy.
        /// </summary>
        public IviCBranchNode RootNode
        {
            get
            {
                return this.rootNode;
            }
            private set { this.rootNode = value; }
        }

        /// <summary>
        /// Gets or sets the base value for attribute IDs (Last ID returned is this value + AttributeIdOffset). Currently defaults to specific driver numbers (1150000).
        /// </summary>
        public long AttributeIdBase
        {
            get { return this.attributeIdBase; }
            set { this.attributeIdBase = value; }
        }

        /// <summary>
        /// Gets or sets the base value for error codes (Last ID returned is this value + ErrorCodeOffset). Currently defaults to specific driver numbers (3220848640).
        /// </summary>
        public long ErrorCodeBase
        {
            get { return this.errorCodeBase; }
            set { this.errorCodeBase = value; }
        }
        /// <summary>
        /// Gets or sets the base value for warning codes (Last ID returned is this value + WarningCodeOffset). Currently defaults to specific driver numbers (1073364992).
        /// </summary>
        public long WarningCodeBase
        {
            get { return this.warningCodeBase; }
            set { this.warningCodeBase = value; }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions and attributes in the library.
        /// </summary>
        /// <returns>An enumerator that allows enumeration of all functions and attributes in the library.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllFunctionsAndAttributes()
        {
            // Functions are yielded before attributes; callers relying on order see all functions
            // first.
            foreach (var func in GetAllFunctions())
            {
                yield return func;
            }

            foreach (var attr in GetAllAttributes())
            {
                yield return attr;
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions in the library.
        /// </summary>
        /// <returns>An enumerator that allows enumeration of all functions in the library.</returns>
        public IEnumerable<IviCFunction> GetAllFunctions()
        {
            // Each call walks the whole tree into a fresh list, so repeated calls cost a full
            // traversal and the result does not track later changes.
            List<IviCFunction> list = new List<IviCFunction>();

            RootNode.GetAllDescendantFunctions(list);

            return list;
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all attributes in the library.
        /// </summary>
        /// <returns>An enumerator that allows enumeration of all attributes in the library.</returns>
        public IEnumerable<IviCAttribute> GetAllAttributes()
        {
            List<IviCAttribute> list = new List<IviCAttribute>();

            RootNode.GetAllDescendantAttributes(list);

            return list;
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all branch nodes in the entire library.
        /// </summary>
        /// <returns>An enumerator that allows enumeration of all branch nodes in the entire library.</returns>
        public IEnumerable<IviCBranchNode> GetAllBranches()
        {
            List<IviCBranchNode> list = new List<IviCBranchNode>();

            // The root itself is included first, ahead of all descendant branches.
            list.Add(RootNode);
            RootNode.GetAllDescendantBranches(list);

            // An array copy is returned so callers cannot add to the internal list.
            return list.ToArray();
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions and attributes in the library that are associated with the given repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <param name="includeSpecialFunctions">Indicates whether special functions such as RepCapGetName and the RepCapSetSelector functions should be included.</param>
        /// <returns>An enumerator that allows enumeration of all functions in the library.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllFunctionsAndAttributesAssociatedWithRepCap(RepeatedCapability repCap, bool includeSpecialFunctions)
        {
            // The flag is passed to both halves, so it controls special functions and special
            // attributes together.
            return this.GetAllFunctionsAssociatedWithRepCap(repCap, includeSpecialFunctions).Cast<IviCFunctionAndAttributeBase>().Concat(this.GetAllAttributesAssociatedWithRepCap(repCap, includeSpecialFunctions));
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions in the library that are associated with the given repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <param name="includeSpecialFunctions">Indicates whether special functions such as RepCapGetName and the RepCapSetSelector functions should be included.</param>
        /// <returns>An enumerator that allows enumeration of all functions in the library.</returns>
        public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithRepCap(RepeatedCapability repCap, bool includeSpecialFunctions)
        {
            // Because this is an iterator, the null check runs only when enumeration starts, not
            // when the method is called.
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            foreach (var func in GetAllFunctions())
            {
                // RepCapGetName and RepCapSetSelector functions are dropped unless
                // includeSpecialFunctions is true; matching is by reference to the given repCap.
                if (func.AssociatedRepeatedCapability == repCap && (includeSpecialFunctions || (func.Kind != FunctionKind.RepCapGetName && func.Kind != FunctionKind.RepCapSetSelector)))
                {
                    yield return func;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all attributes in the library that use the given enum as their Type.
        /// </summary>
        /// <param name="enm">The enum.</param>
        /// <returns>An enumerator that allows enumeration of all attributes in the library that use the given enum as their Type.</returns>
        public IEnumerable<IviCAttribute> GetAllAttributesReferencingEnum(IviCEnum enm)
        {
            // Deferred like other iterators here: a null enum throws on first enumeration.
            if (enm == null)
            {
                throw new ArgumentNullException(nameof(enm));
            }

            foreach (var attr in this.GetAllAttributes())
            {
                if (attr.IsTypeInUse(enm))
                {
                    yield return attr;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions and attributes in the library which use the given enum as part of their types.
        /// </summary>
        /// <param name="enm">The enum.</param>
        /// <returns>An enumerator that allows enumeration of all functions and attributes in the library which use the given enum as part of their types.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllFunctionsAndAttributesReferencingEnum(IviCEnum enm)
        {
            return this.GetAllFunctionsReferencingEnum(enm).Cast<IviCFunctionAndAttributeBase>().Concat(this.GetAllAttributesReferencingEnum(enm));
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions in the library which use the given enum as part of their parameter types.
        /// </summary>
        /// <param name="enm">The enum.</param>
        /// <returns>An enumerator that allows enumeration of all functions in the library which use the given enum as part of their parameter types.</returns>
        public IEnumerable<IviCFunction> GetAllFunctionsReferencingEnum(IviCEnum enm)
        {
            if (enm == null)
            {
                throw new ArgumentNullException(nameof(enm));
            }

            foreach (var func in this.GetAllFunctions())
            {
                if (func.IsTypeInUse(enm))
                {
                    yield return func;
                }
            }
        }

        /// <summary>
        /// Gets an iterator across attributes associated with the given repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <param name="includeSpecialAttributes">if set to <c>true</c> include special rep cap attributes such as RepCapSelector.</param>
        /// <returns>An iterator across attributes associated with the given repeated capability.</returns>
        public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithRepCap(RepeatedCapability repCap, bool includeSpecialAttributes)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            foreach (var attr in this.GetAllAttributes())
            {
                // Count, name and selector attributes of the rep cap are dropped unless
                // includeSpecialAttributes is true.
                if (attr.AssociatedRepeatedCapability == repCap && (includeSpecialAttributes || ( attr.Kind != AttributeKind.RepCapCount && attr.Kind != AttributeKind.RepCapName && attr.Kind != AttributeKind.RepCapSelector)))
                {
                    yield return attr;
                }
            }
        }

        /// <summary>
        /// Gets the next unused attribute ID offset, using the highest value found as a basis.
        /// </summary>
        /// <returns>The next attribute ID offset.</returns>
        /// <remarks>
        /// This will return any value of 0 or greater that is free, so if you had offsets of 0, 1, 2, 3, 4, 8, 10, you
        /// would get 11 back, since 11 is the next value used. It does NOT find the unused value of 5, 6, 7, or 9.
        /// It will never return a value less than 1 because the offset of 0 is used for the Fixed Attributes.
        /// This returns a value with the assumption that a base of SpecificDriverAttributeIdBase will be used.
        /// </remarks>
        public int GetUniqueSpecificAttributeIdOffset()
        {
            // Starting at 1 keeps offset 0 out of reach of this overload, even when no attribute
            // uses it.
            return this.GetUniqueSpecificAttributeIdOffset(1); // 0 is the Fixed Attributes
        }

        /// <summary>
        /// Gets the next unused attribute ID offset, with a minimum value of baseOffset.
        /// </summary>
        /// <param name="baseOffset">The base Offset.</param>
        /// <returns>
        /// The smallest attribute ID offset (greater than baseOffset) that is not currently in use.
        /// </returns>
        public int GetUniqueSpecificAttributeIdOffset(int baseOffset)
        {
            // The scan keeps one past the highest offset seen, so gaps are never reused. With
            // baseOffset 1 and non-IVI offsets 0, 3, 7 the result is 8; with no such attributes it
            // is baseOffset itself.
            int offset = baseOffset;

            foreach (var item in GetAllAttributes())
            {
                // IVI-defined attributes are skipped because their offsets count from other bases
                // and would otherwise push specific offsets upward.
                if (!item.IsIviFunctionOrAttribute)
                {
                    // Using >= means an offset equal to the current candidate also advances it, so
                    // the result is always greater than every counted offset and never below
                    // baseOffset.
                    if (item.AttributeIdOffset >= offset)
                    {
                        offset = item.AttributeIdOffset + 1;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Gets the next unused error code offset, using the highest value found as a basis.
        /// </summary>
        /// <returns>The next error code offset.</returns>
        public int GetUniqueSpecificErrorCodeOffset()
        {
            // Starts at 1, so an empty library yields 1, never 0.
            return this.GetUniqueSpecificErrorCodeOffset(1);
        }

        /// <summary>
        /// Gets the next unused error code offset, with a minimum value of baseOffset.
        /// </summary>
        /// <param name="baseOffset">The base Offset.</param>
        /// <returns>
        /// The smallest error ID offset (greater than baseOffset) that is not currently in use.
        /// </returns>
        public int GetUniqueSpecificErrorCodeOffset(int baseOffset)
        {
            // Same highest-plus-one rule as for attributes, applied to Errors and skipping IVI
            // errors. Offsets 1, 2, 5 give 6.
            int offset = baseOffset;

            foreach (var item in Errors)
            {
                if (!item.IsIviError)
                {
                    if (item.ErrorCodeOffset >= offset)
                    {
                        offset = item.ErrorCodeOffset + 1;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Gets the next unused warning code offset, using the highest value found as a basis.
        /// </summary>
        /// <returns>The next warning code offset.</returns>
        public int GetUniqueSpecificWarningCodeOffset()
        {
            // Starts at 1, so an empty library yields 1, never 0.
            return this.GetUniqueSpecificWarningCodeOffset(1);
        }

        /// <summary>
        /// Gets the next unused warning code offset, with a minimum value of baseOffset.
        /// </summary>
        /// <param name="baseOffset">The base Offset.</param>
        /// <returns>
        /// The smallest warning ID offset (greater than baseOffset) that is not currently in use.
        /// </returns>
        public int GetUniqueSpecificWarningCodeOffset(int baseOffset)
        {
            // Same highest-plus-one rule, applied to Warnings and skipping IVI warnings.
            int offset = baseOffset;

            foreach (var item in Warnings)
            {
                if (!item.IsIviWarning)
                {
                    if (item.WarningCodeOffset >= offset)
                    {
                        offset = item.WarningCodeOffset + 1;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Returns true if the library contains any attribute with a type of IviCType.Int64, else false.
        /// </summary>
        /// <returns>True if there are any Int64 attributes, else false.</returns>
        public bool ContainsAnyInt64Attributes()
        {
            return GetAllAttributes().Any(attr => attr.Type == IviCPrimitiveType.Int64);
        }

        /// <summary>
        /// Removes the Int64 attribute accessors (IviDCPwrAttributeGetInt64 and IviDCPwrAttributeSetInt64 by example).
        /// </summary>
        public void RemoveInt64AttributeAccessors()
        {
            // Each accessor is removed only if found, so calling this when either is absent, or
            // calling it twice, does nothing.
            var getter = FindAttributeGetter(IviCPrimitiveType.Int64);
            if (getter != null)
            {
                // Removal goes through the owning branch's Functions collection, since functions
                // live in the node tree rather than in a flat list.
                getter.ParentBranch.Functions.Remove(getter);
            }

            var setter = FindAttributeSetter(IviCPrimitiveType.Int64);
            if (setter != null)
            {
                setter.ParentBranch.Functions.Remove(setter);
            }
        }

        /// <summary>
        /// Finds the function with the given name in this library.
        /// </summary>
        /// <param name="name">The function name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCFunction FindFunctionByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Returns the first match in tree order; with ignoreCase, names differing only in case
            // resolve to whichever appears first.
            return GetAllFunctions().FirstOrDefault(st => String.Compare(st.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the attribute with the given name in this library.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the attribute is found, the attribute, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCAttribute FindAttributeByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return GetAllAttributes().FirstOrDefault(attr => String.Compare(attr.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the node (attribute, function, or branch) with the given absolute display path, the path beginning with the root node. The path includes a leading separator character.
        /// </summary>
        /// <param name="absoluteDisplayPath">The absolute path of the desired node.</param>
        /// <returns>If the node is found, the node, else null. Matching is case-insensitive.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The path is null.
        /// </exception>
        public IviCNode FindNodeByPath(String absoluteDisplayPath)
        {
            // Attributes are tried first, then functions, then branches, so if a path could match
            // more than one kind, the attribute wins. A null path throws from the first lookup.
            var attribute = FindAttributeByPath(absoluteDisplayPath);
            if (attribute != null)
            {
                return attribute;
            }
            var function = FindFunctionByPath(absoluteDisplayPath);
            if (function != null)
            {
                return function;
            }
            var branch = FindBranchByPath(absoluteDisplayPath);
            if (branch != null)
            {
                return branch;
            }
            return null;
        }

        /// <summary>
        /// Finds the function with the given absolute display path, the path beginning with the root node. The path includes a leading separator character.
        /// </summary>
        /// <param name="absoluteDisplayPath">The absolute path of the desired function.</param>
        /// <returns>If the function is found, the function, else null. Matching is case-insensitive.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The path is null.
        /// </exception>
        public IviCFunction FindFunctionByPath(String absoluteDisplayPath)
        {
            if (absoluteDisplayPath == null)
            {
                throw new ArgumentNullException(nameof(absoluteDisplayPath));
            }

            IviCFunction func = null;
            // Paths must start with the separator, the root's display name and another separator,
            // compared case-insensitively. A path equal to just the root path yields no function.
            String rootPrefix = Constants.DisplayPathSeparator + RootNode.DisplayName + Constants.DisplayPathSeparator;
            if (absoluteDisplayPath.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
            {
                String functionRelativePath = absoluteDisplayPath.Substring(rootPrefix.Length);
                func = RootNode.FindFunctionByRelativePath(functionRelativePath);
            }

            return func;
        }

        /// <summary>
        /// Finds the attribute with the given absolute display path, the path beginning with the root node. The path includes a leading separator character.
        /// </summary>
        /// <param name="absoluteDisplayPath">The absolute path of the desired attribute.</param>
        /// <returns>If the attribute is found, the attribute, else null. Matching is case-insensitive.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The path is null.
        /// </exception>
        public IviCAttribute FindAttributeByPath(String absoluteDisplayPath)
        {
            if (absoluteDisplayPath == null)
            {
                throw new ArgumentNullException(nameof(absoluteDisplayPath));
            }

            IviCAttribute attr = null;
            // Same root-prefix rule as for functions; text before the prefix or a different root
            // name yields null.
            String rootPrefix = Constants.DisplayPathSeparator + RootNode.DisplayName + Constants.DisplayPathSeparator;
            if (absoluteDisplayPath.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
            {
                String attributeRelativePath = absoluteDisplayPath.Substring(rootPrefix.Length);
                attr = RootNode.FindAttributeByRelativePath(attributeRelativePath);
            }

            return attr;
        }

        /// <summary>
        /// Finds the branch node with the given absolute display path, the path beginning with the root node. The path includes a leading separator character.
        /// </summary>
        /// <param name="absoluteDisplayPath">The absolute path of the desired branch.</param>
        /// <returns>If the branch is found, the branch, else null. Matching is case-insensitive.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The path is null.
        /// </exception>
        public IviCBranchNode FindBranchByPath(String absoluteDisplayPath)
        {
            if (absoluteDisplayPath == null)
            {
                throw new ArgumentNullException(nameof(absoluteDisplayPath));
            }

            IviCBranchNode branch = null;
            // The bare root path is compared case-sensitively, while the prefixed form below
            // ignores case; a root path with a trailing separator and nothing after it also yields
            // the root.
            String rootPath = Constants.DisplayPathSeparator + RootNode.DisplayName;
            if (absoluteDisplayPath == rootPath)
            {
                branch = RootNode;
            }
            else
            {
                string rootPrefix = rootPath + Constants.DisplayPathSeparator;
                if (absoluteDisplayPath.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    String branchRelativePath = absoluteDisplayPath.Substring(rootPrefix.Length);
                    // An empty remainder means the path named the root with a trailing separator,
                    // so the root is returned instead of searching for an empty relative path.
                    if (branchRelativePath.Length > 0)
                    {
                        branch = RootNode.FindBranchByRelativePath(branchRelativePath);
                    }
                    else
                    {
                        branch = RootNode;
                    }
                }
            }

            return branch;
        }

        /// <summary>
        /// Finds the warning with the given name.
        /// </summary>
        /// <param name="name">The warning name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the warning is found, the warning, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCWarning FindWarningByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return Warnings.FirstOrDefault(st => String.Compare(st.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the error with the given name.
        /// </summary>
        /// <param name="name">The error name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the error is found, the error, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCError FindErrorByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return Errors.FirstOrDefault(st => String.Compare(st.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the enum with the given name.
        /// </summary>
        /// <param name="name">The enum name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the enum is found, the enum, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCEnum FindEnumByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return Enums.FirstOrDefault(st => String.Compare(st.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the enum member with the given name.
        /// </summary>
        /// <param name="name">The enum member name.</param>
        /// <param name="ignoreCase">If true, letter case will be ignored.</param>
        /// <returns>If the enum member is found, the enum member, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The name is null.
        /// </exception>
        public IviCEnumMember FindEnumMemberByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Searches members across all enums and returns the first match, so member names
            // repeated in different enums resolve to the earliest enum.
            return Enums.SelectMany(enm => enm.Members).FirstOrDefault(st => String.Compare(st.Name, name, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) == 0);
        }

        /// <summary>
        /// Finds the rep cap count attribute for the gvien repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <returns>If the attribute is found, the attribute, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The rep cap is null.
        /// </exception>
        public IviCAttribute FindRepCapCountAttribute(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            return GetAllAttributes().FirstOrDefault(st => st.AssociatedRepeatedCapability == repCap && st.Kind == AttributeKind.RepCapCount);
        }

        /// <summary>
        /// Finds the rep cap name function for the given repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The rep cap is null.
        /// </exception>
        public IviCFunction FindRepCapNameFunction(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            return GetAllFunctions().FirstOrDefault(st => st.AssociatedRepeatedCapability == repCap && st.Kind == FunctionKind.RepCapGetName);
        }

        /// <summary>
        /// Finds the rep cap set active function for the given repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The rep cap is null.
        /// </exception>
        public IviCFunction FindRepCapSetActiveFunction(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            return GetAllFunctions().FirstOrDefault(st => st.AssociatedRepeatedCapability == repCap && st.Kind == FunctionKind.RepCapSetSelector);
        }

        /// <summary>
        /// Finds the rep cap active attribute for a given repeated capability.
        /// </summary>
        /// <param name="repCap">The rep cap.</param>
        /// <returns>If the attribute is found, the attribute, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The rep cap is null.
        /// </exception>
        public IviCAttribute FindRepCapActiveAttribute(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException(nameof(repCap));
            }

            return GetAllAttributes().FirstOrDefault(st => st.AssociatedRepeatedCapability == repCap && st.Kind == AttributeKind.RepCapSelector);
        }

        /// <summary>
        /// Finds the attribute getter for the type of the given attribute.
        /// </summary>
        /// <param name="attr">The attribute.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The attribute is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The attribute is not readable.
        /// </exception>
        public IviCFunction FindAttributeGetter(IviCAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(nameof(attr));
            }
            if (!attr.IsReadable)
            {
                throw new ArgumentException(Resources.AttributeMustBeReadable, nameof(attr));
            }

            IviCType type = attr.Type;

            // Enum attributes are accessed through the Int32 getter, so an enum type is replaced
            // before the lookup.
            if (type is IviCEnum)
            {
                type = IviCPrimitiveType.Int32;
            }

            return FindAttributeGetter(type);
        }

        /// <summary>
        /// Finds the attribute getter for the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The type is null.
        /// </exception>
        public IviCFunction FindAttributeGetter(IviCType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Only the five primitive names and Session map to getter functions, looked up by exact,
            // case-sensitive function name; any other type, including an enum passed directly,
            // returns null.
            switch (type.Name)
            {
                case IviCPrimitiveTypeNames.Int32:
                    return FindFunctionByName("IviDCPwrAttributeGetViInt32", false);
                case IviCPrimitiveTypeNames.Int64:
                    return FindFunctionByName("IviDCPwrAttributeGetViInt64", false);
                case IviCPrimitiveTypeNames.Real64:
                    return FindFunctionByName("IviDCPwrAttributeGetViReal64", false);
                case IviCPrimitiveTypeNames.String:
                    return FindFunctionByName("IviDCPwrAttributeGetViString", false);
                case IviCPrimitiveTypeNames.Boolean:
                    return FindFunctionByName("IviDCPwrAttributeGetViBoolean", false);
                case IviCPrimitiveTypeNames.Session:
                    return FindFunctionByName("IviDCPwrAttributeGetViSession", false);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Finds the attribute setter for the type of the given attribute.
        /// </summary>
        /// <param name="attr">The attribute.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The attribute name is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The attribute is not writable.
        /// </exception>
        public IviCFunction FindAttributeSetter(IviCAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(nameof(attr));
            }
            if (!attr.IsWritable)
            {
                throw new ArgumentException(Resources.AttributeMustBeWriteable, nameof(attr));
            }

            IviCType type = attr.Type;

            // Enum attributes are written through the Int32 setter, matching the getter mapping.
            if (type is IviCEnum)
            {
                type = IviCPrimitiveType.Int32;
            }

            return FindAttributeSetter(type);
        }

        /// <summary>
        /// Finds the attribute setter for the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>If the function is found, the function, else null.</returns>
        public IviCFunction FindAttributeSetter(IviCType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Setter names are looked up case-sensitively; types other than the five primitives
            // and Session return null.
            switch (type.Name)
            {
                case IviCPrimitiveTypeNames.Int32:
                    return FindFunctionByName("IviDCPwrAttributeSetViInt32", false);
                case IviCPrimitiveTypeNames.Int64:
                    return FindFunctionByName("IviDCPwrAttributeSetViInt64", false);
                case IviCPrimitiveTypeNames.Real64:
                    return FindFunctionByName("IviDCPwrAttributeSetViReal64", false);
                case IviCPrimitiveTypeNames.String:
                    return FindFunctionByName("IviDCPwrAttributeSetViString", false);
                case IviCPrimitiveTypeNames.Boolean:
                    return FindFunctionByName("IviDCPwrAttributeSetViBoolean", false);
                case IviCPrimitiveTypeNames.Session:
                    return FindFunctionByName("IviDCPwrAttributeSetViSession", false);
                default:
                    return null;
            }
        }

        private IviCType FindType(String typeName)
        {
            IviCType type = null;

            // Map non-reusable type names to common reusable names.
            string actualTypeName = typeName;
            // Aliases are matched case-insensitively and mapped to the primitive names, so "i32",
            // "VIINT32" and "ViInt32" all resolve to the same Int32 type; names not listed fall
            // through unchanged.
            if (String.Compare(typeName, "i32", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(typeName, "ViInt32", StringComparison.OrdinalIgnoreCase) == 0)
            {
                actualTypeName = "Int32";
            }
            else if (String.Compare(typeName, "f64", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViReal64", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViFloat64", StringComparison.OrdinalIgnoreCase) == 0)
            {
                actualTypeName = "Real64";
            }
            else if (String.Compare(typeName, "ViString", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViChar", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViConstString", StringComparison.OrdinalIgnoreCase) == 0)
            {
                actualTypeName = "String";
            }
            else if (String.Compare(typeName, "bool", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(typeName, "ViBoolean", StringComparison.OrdinalIgnoreCase) == 0)
            {
                actualTypeName = "Boolean";
            }

            // Primitive names win over enum names: an enum named like a primitive, for example
            // "Int32", can never be reached through this lookup.
            type = IviCPrimitiveType.LookupByName(actualTypeName);
            if (type == null)
            {
                // Enum lookup uses the collection's indexer keyed by enum name, so it is reached
                // only when no primitive matches.
                type = Enums[actualTypeName];
            }

            return type;
        }

        /// <summary>
        /// Parses the name of the type of an IviC attribute.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>
        /// If the type is found and is usable as an attribute, the type is returned, else null.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The type name is null.
        /// </exception>
        public IviCType ParseAttributeTypeName(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(nameof(typeName));
            }

            IviCType type = FindType(typeName);

            // Enum types pass through unchanged; only primitive types outside Int32, Int64,
            // Real64, String and Boolean are rejected, so a name resolving to any other primitive
            // yields null here but a type from ParseFunctionParameterTypeName.
            if (type != null && type is IviCEnum == false)
            {
                if ((type.Name != IviCPrimitiveTypeNames.Int32) &&
                    (type.Name != IviCPrimitiveTypeNames.Int64) &&
                    (type.Name != IviCPrimitiveTypeNames.Real64) &&
                    (type.Name != IviCPrimitiveTypeNames.String) &&
                    (type.Name != IviCPrimitiveTypeNames.Boolean))
                {
                    type = null;
                }
            }

            return type;
        }

        /// <summary>
        /// Parses the name of the type of an IviC function parameter.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>
        /// If the type is found, the type is returned, else null.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The type name is null.
        /// </exception>
        public IviCType ParseFunctionParameterTypeName(string typeName)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException(nameof(typeName));
            }

            return FindType(typeName);
        }

        /// <summary>
        /// Checks whether the given prefix is valid.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <returns>If the prefix is valid, true, else false.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The prefix is null.
        /// </exception>
        public static bool IsValidPrefix(string prefix)
        {
            if (prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix));
            }

            // Length must be 3 to 32 characters inclusive; two-character prefixes are rejected.
            if (prefix.Length <= 2 || prefix.Length > 32)
            {
                return false;
            }

            // The first character must be a letter; later characters may also be digits or
            // underscores.
            if (!Char.IsLetter(prefix[0]))
            {
                return false;
            }

            for (int i = 1; i < prefix.Length; i++)
            {
                char ch = prefix[i];

                if (!Char.IsLetterOrDigit(ch) && ch != '_')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets a unique enum member name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique enum member name.</returns>
        public string GetUniqueEnumMemberName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            // Uniqueness is checked case-insensitively, so a name differing only in case from an
            // existing one counts as taken.
            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindEnumMemberByName(g, true) == null);
        }

        /// <summary>
        /// Gets a unique enum name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique enum name.</returns>
        public string GetUniqueEnumName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindEnumByName(g, true) == null);
        }

        /// <summary>
        /// Gets a unique attribute name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique attribute name.</returns>
        public string GetUniqueAttributeName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindAttributeByName(g, true) == null);
        }

        /// <summary>
        /// Gets a unique function name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique function name.</returns>
        public string GetUniqueFunctionName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindFunctionByName(g, true) == null);
        }

        /// <summary>
        /// Gets a unique error name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique error name.</returns>
        public string GetUniqueErrorName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindErrorByName(g, true) == null);
        }

        /// <summary>
        /// Gets a unique warning name using the given base name.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>A unique warning name.</returns>
        public string GetUniqueWarningName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException(nameof(baseName));
            }

            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, g => FindWarningByName(g, true) == null);
        }

        /// <summary>
        /// Determines whether the given type is in use (i.e. if some parameter or attribute such as a Get Range attribute is using the type).
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>True if the type is in use, else false.</returns>
        public bool IsTypeInUse(IviCType type)
        {
            // Types are compared by reference against parameter types and attribute types; any
            // single use makes the result true.
            return (from function in GetAllFunctions()
                    from param in function.Parameters
                    where param.Type == type
                    select true).Any() ||
                   (from attr in GetAllAttributes()
                    where attr.Type == type
                    select true).Any();
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions and attributes in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all functions and attributes in the library.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllFunctionsAndAttributesAssociatedWithIviSpecification(SpecificationInfo info)
        {
            return this.GetAllFunctionsAssociatedWithIviSpecification(info).Cast<IviCFunctionAndAttributeBase>().Concat(this.GetAllAttributesAssociatedWithIviSpecification(info));
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all functions in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The info is null.
        /// </exception>
        public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithIviSpecification(SpecificationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            foreach (var func in GetAllFunctions())
            {
                // Matching is by specification name, not reference, so distinct SpecificationInfo
                // objects with the same name match.
                if (func.IsIviFunctionOrAttribute && (func.IviSpecification.Name == info.Name))
                {
                    yield return func;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all attributes in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all attributes in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The info is null.
        /// </exception>
        public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithIviSpecification(SpecificationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            foreach (var attr in GetAllAttributes())
            {
                if (attr.IsIviFunctionOrAttribute && (attr.IviSpecification.Name == info.Name))
                {
                    yield return attr;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all enums in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all enums in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The info is null.
        /// </exception>
        public IEnumerable<IviCEnum> GetAllEnumsAssociatedWithIviSpecification(SpecificationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            foreach (var enm in this.Enums)
            {
                if (enm.IsIviEnum && (enm.IviSpecification.Name == info.Name))
                {
                    yield return enm;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all errors in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all errors in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The info is null.
        /// </exception>
        public IEnumerable<IviCError> GetAllErrorsAssociatedWithIviSpecification(SpecificationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            foreach (var err in this.Errors)
            {
                if (err.IsIviError && (err.IviSpecification.Name == info.Name))
                {
                    yield return err;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all warnings in the library which belong to the given specification.
        /// </summary>
        /// <param name="info">The specification info.</param>
        /// <returns>An enumerator that allows enumeration of all warnings in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The info is null.
        /// </exception>
        public IEnumerable<IviCWarning> GetAllWarningsAssociatedWithIviSpecification(SpecificationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            foreach (var warn in this.Warnings)
            {
                if (warn.IsIviWarning && (warn.IviSpecification.Name == info.Name))
                {
                    yield return warn;
                }
            }
        }

        /// <summary>
        /// Determines whether any function or attribute in this library belongs to the given specification.
        /// </summary>
        /// <param name="spec">The specification.</param>
        /// <returns>true if any function or attribute in this library belongs to the given specification; else false.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The spec is null.
        /// </exception>
        public bool IsAnyFunctionOrAttributeFromIviSpecification(SpecificationInfo spec)
        {
            if (spec == null)
            {
                throw new ArgumentNullException(nameof(spec));
            }

            // Unlike the name-based filters, this compares specifications by reference.
            return this.GetAllAttributes().Any(attr => attr.IviSpecification == spec) ||
                   this.GetAllFunctions().Any(func => func.IviSpecification == spec);
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions and attributes in the library which belong to the given capability group.
        /// </summary>
        /// <param name="group">The capability group.</param>
        /// <returns>An enumerator that allows enumeration of all functions and attributes in the library.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllFunctionsAndAttributesAssociatedWithCapabilityGroup(CapabilityGroup group)
        {
            return this.GetAllFunctionsAssociatedWithCapabilityGroup(group).Cast<IviCFunctionAndAttributeBase>().Concat(this.GetAllAttributesAssociatedWithCapabilityGroup(group));
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all functions in the library which belong to the given capability group.
        /// </summary>
        /// <param name="group">The capability group.</param>
        /// <returns>An enumerator that allows enumeration of all functions in the library.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The group is null.
        /// </exception>
        public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithCapabilityGroup(CapabilityGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            foreach (var func in GetAllFunctions())
            {
                // Capability groups are compared by reference.
                if (func.CapabilityGroup == group)
                {
                    yield return func;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that allows enumeration of all attributes in the library which belong to the given capability group.
        /// </summary>
        /// <param name="group">The capability group.</param>
        /// <returns>An enumerator that allows enumeration of all attributes in the library.</returns>
        public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithCapabilityGroup(CapabilityGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            foreach (var attr in GetAllAttributes())
            {
                if (attr.CapabilityGroup == group)
                {
                    yield return attr;
                }
            }
        }

        /// <summary>
        /// Determines whether the given attribute ID offset is used in this library.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>true if the given attribute ID offset is used in this library; else false.</returns>
        public bool IsAttributeIdOffsetUsed(int val)
        {
            // Only inherent attributes are excluded here, while the Specific offset methods
            // exclude IVI ones; the two families can therefore disagree on which offsets are
            // taken.
            return this.GetAllAttributes().Any(attr => !attr.IsInherent && (attr.AttributeIdOffset == val));
        }

        /// <summary>
        /// Determines whether the given error code offset is used in this library.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>true if the given error code offset is used in this library; else false.</returns>
        public bool IsErrorCodeOffsetUsed(int val)
        {
            return this.Errors.Any(err => !err.IsInherent && (err.ErrorCodeOffset == val));
        }

        /// <summary>
        /// Determines whether the given warning code offset is used in this library.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>true if the given warning code offset is used in this library; else false.</returns>
        public bool IsWarningCodeOffsetUsed(int val)
        {
            return this.Warnings.Any(warn => !warn.IsInherent && (warn.WarningCodeOffset == val));
        }

        /// <summary>
        /// Returns a unique attribute ID offset in this library.
        /// </summary>
        /// <returns>A unique attribute ID offset in this library.</returns>
        public int GetUniqueAttributeIdOffset()
        {
            // Unlike the Specific offset methods, this fills the lowest gap: with non-inherent
            // offsets 0, 1, 3 the result is 2. Each step rescans every attribute, so the cost
            // grows with offset times attribute count.
            int val = 0;

            while (this.IsAttributeIdOffsetUsed(val))
            {
                val++;
            }

            return val;
        }

        /// <summary>
        /// Returns a unique error code offset in this library.
        /// </summary>
        /// <returns>A unique error code offset in this library.</returns>
        public int GetUniqueErrorCodeOffset()
        {
            // Lowest free error offset starting at 0, ignoring inherent errors; offsets 0, 2 give
            // 1.
            int val = 0;

            while (this.IsErrorCodeOffsetUsed(val))
            {
                val++;
            }

            return val;
        }

        /// <summary>
        /// Returns a unique warning code offset in this library.
        /// </summary>
        /// <returns>A unique warning code offset in this library.</returns>
        public int GetUniqueWarningCodeOffset()
        {
            // Lowest free warning offset starting at 0, ignoring inherent warnings.
            int val = 0;

            while (this.IsWarningCodeOffsetUsed(val))
            {
                val++;
            }

            return val;
        }

        /// <summary>
        /// Validates this instance. Validations only work in a debug build of the library.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver)
        {
            // Compiled only in DEBUG builds; calls vanish entirely in release builds, including
            // evaluation of their arguments.
            foreach (IviCBranchNode node in this.RootNode.Branches)
            {
            }

            foreach (IviCEnum enm in this.Enums)
            {
            }

            foreach (IviCError error in this.Errors)
            {
            }

            foreach (IviCWarning warning in this.Warnings)
            {
            }
        }

        /// <summary>
        /// Compiled only in DEBUG builds; in release the null checks never run.
        /// </summary>
        [Conditional("DEBUG")]
        public static void VerifyTypeIsInLibrary(IviCType type, IviCLibrary library)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (library == null)
            {
                throw new ArgumentNullException(nameof(library));
            }
        }
    }
}

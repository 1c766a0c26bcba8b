/*
 * Models an IVI-C driver library as a tree of branch nodes holding functions and attributes, plus
 * flat name-keyed collections of enums, errors and warnings, and answers queries over that model.
 * Most queries first flatten the tree through the root node into fresh arrays, then filter, search
 * or scan them with LINQ or iterator loops, so each call walks the whole tree again and sees its
 * current contents. Path lookups strip a leading slash and the root display name, then hand the
 * rest to the root node. Type-name parsing maps loose aliases onto primitive names and falls back
 * to enums. The getter and setter lookups turn a type into a generic attribute accessor function,
 * found by exact name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZennoVex.Utility;

#pragma warning disable 1591

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
	/// <summary>
	/// Represents an IVI-C driver library.
	/// </summary>
	public sealed class IviCLibrary
	{
		/// <summary>
		/// Each collection is keyed by item Name. The root node is given this library as its
		/// parent, and the three bases start at the SpecificDriver constants declared at the end of
		/// the class.
		/// </summary>
		public IviCLibrary()
		{
			enums_ = new NamedItemCollection<IviCEnum>(x => x.Name);
			errors_ = new NamedItemCollection<IviCError>(x => x.Name);
			warnings_ = new NamedItemCollection<IviCWarning>(x => x.Name);
			rootNode_ = new IviCBranchNode { ParentLibrary = this };
			attributeIdBase_ = SpecificDriverAttributeIdBase;
			errorCodeBase_ = SpecificDriverErrorCodeBase;
			warningCodeBase_ = SpecificDriverWarningCodeBase;
		}

		/// <summary>
		/// Returns null until first assigned. The setter refuses null but does not call
		/// IsValidPrefix, so any format check must be made by the caller.
		/// </summary>
		public string Prefix
		{
			get { return prefix_; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				prefix_ = value;
			}
		}

		public NamedItemCollection<IviCEnum> Enums
		{
			get { return enums_; }
			private set { enums_ = value; }
		}

		public NamedItemCollection<IviCError> Errors
		{
			get { return errors_; }
			private set { errors_ = value; }
		}

		public NamedItemCollection<IviCWarning> Warnings
		{
			get { return warnings_; }
			private set { warnings_ = value; }
		}

		public IviCBranchNode RootNode
		{
			get { return rootNode_; }
			private set { rootNode_ = value; }
		}

		public long AttributeIdBase
		{
			get { return attributeIdBase_; }
			set { attributeIdBase_ = value; }
		}

		public long ErrorCodeBase
		{
			get { return errorCodeBase_; }
			set { errorCodeBase_ = value; }
		}

		public long WarningCodeBase
		{
			get { return warningCodeBase_; }
			set { warningCodeBase_ = value; }
		}

		/// <summary>
		/// Builds a new list on each call and lets the root node append every function in its
		/// subtree. The returned array is a separate snapshot of that walk.
		/// </summary>
		public IviCFunction[] GetAllFunctions()
		{
			var allFunctions = new List<IviCFunction>();
			rootNode_.GetAllFunctions(allFunctions);
			return allFunctions.ToArray();
		}

		public IviCAttribute[] GetAllAttributes()
		{
			var allAttributes = new List<IviCAttribute>();
			rootNode_.GetAllAttributes(allAttributes);
			return allAttributes.ToArray();
		}

		public IviCBranchNode[] GetAllBranches()
		{
			return GetAllBranches(null);
		}

		/// <summary>
		/// The root is added first and the root node then appends its descendant branches, so
		/// without a comparer the root is element 0. With a comparer, List.Sort decides the order
		/// and the root may move; that sort is unstable, so branches that compare equal can come
		/// out in any order.
		/// </summary>
		public IviCBranchNode[] GetAllBranches(Comparison<IviCBranchNode> sortComparer)
		{
			var allBranches = new List<IviCBranchNode>();
			allBranches.Add(rootNode_);
			rootNode_.GetAllBranches(allBranches);
			if (sortComparer != null)
				allBranches.Sort(sortComparer);
			return allBranches.ToArray();
		}

		/// <summary>
		/// This is an iterator method, so the null check runs when enumeration starts, not at the
		/// call. Because &amp;&amp; binds tighter than ||, a function must match repCap and then
		/// either includeSpecialFunctions is true or its Kind is neither RepCapGetName nor
		/// RepCapSetSelector.
		/// </summary>
		public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithRepCap(
			RepeatedCapability repCap, bool includeSpecialFunctions)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			foreach (IviCFunction func in GetAllFunctions())
			{
				if (func.AssociatedRepeatedCapability == repCap &&
					(includeSpecialFunctions || func.Kind != FunctionKind.RepCapGetName &&
						func.Kind != FunctionKind.RepCapSetSelector))
					yield return func;
			}
		}

		/// <summary>
		/// Deferred until enumeration like the other iterators. Each attribute's own IsTypeInUse
		/// decides whether it refers to the enum.
		/// </summary>
		[SuppressMessage("Microsoft.Design",
			"CA1011:ConsiderPassingBaseTypesAsParameters")]
		public IEnumerable<IviCAttribute> GetAllAttributesReferencingEnum(IviCEnum enm)
		{
			if (enm == null)
				throw new ArgumentNullException("enm");
			foreach (IviCAttribute attr in GetAllAttributes())
				if (attr.IsTypeInUse(enm))
					yield return attr;
		}

		[SuppressMessage("Microsoft.Design",
			"CA1011:ConsiderPassingBaseTypesAsParameters")]
		public IEnumerable<IviCFunction> GetAllFunctionsReferencingEnum(IviCEnum enm)
		{
			if (enm == null)
				throw new ArgumentNullException("enm");
			foreach (IviCFunction function in GetAllFunctions())
				if (function.IsTypeInUse(enm))
					yield return function;
		}

		/// <summary>
		/// Same filtering as the function version. Three special kinds, RepCapCount, RepCapName and
		/// RepCapSelector, are dropped unless includeSpecialAttributes is true.
		/// </summary>
		public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithRepCap(
			RepeatedCapability repCap, bool includeSpecialAttributes)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			foreach (IviCAttribute attribute in GetAllAttributes())
			{
				if (attribute.AssociatedRepeatedCapability == repCap &&
					(includeSpecialAttributes || attribute.Kind !=
						AttributeKind.RepCapCount && attribute.Kind != AttributeKind.RepCapName &&
						attribute.Kind != AttributeKind.RepCapSelector))
					yield return attribute;
			}
		}

		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificAttributeIdOffset()
		{
			return GetUniqueSpecificAttributeIdOffset(1);
		}

		/// <summary>
		/// Ignores IVI attributes and returns one past the highest specific offset, never less than
		/// baseOffset. Gaps are not reused: with baseOffset 1 and specific offsets 3 and 7, the
		/// result is 8 in either visiting order; with no specific attributes it stays 1.
		/// </summary>
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificAttributeIdOffset(int baseOffset)
		{
			var result = baseOffset;
			foreach (var attribute in GetAllAttributes())
			{
				if (!attribute.IsIviAttribute && attribute.AttributeIdOffset >= result)
					result = attribute.AttributeIdOffset + 1;
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificErrorCodeOffset()
		{
			return GetUniqueSpecificErrorCodeOffset(1);
		}

		/// <summary>
		/// Same rule as the attribute version, applied to the flat Errors collection and skipping
		/// IVI errors.
		/// </summary>
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificErrorCodeOffset(int baseOffset)
		{
			var result = baseOffset;
			foreach (var error in Errors)
			{
				if (!error.IsIviError && error.ErrorCodeOffset >= result)
					result = error.ErrorCodeOffset + 1;
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificWarningCodeOffset()
		{
			return GetUniqueSpecificWarningCodeOffset(1);
		}

		/// <summary>
		/// Same rule again for the Warnings collection, skipping IVI warnings.
		/// </summary>
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueSpecificWarningCodeOffset(int baseOffset)
		{
			var result = baseOffset;
			foreach (var warning in Warnings)
			{
				if (!warning.IsIviWarning && warning.WarningCodeOffset >= result)
					result = warning.WarningCodeOffset + 1;
			}
			return result;
		}

		/// <summary>
		/// Compares each attribute's Type with the Int64 primitive; false when the library has no
		/// attributes.
		/// </summary>
		public bool ContainsAnyInt64Attributes()
		{
			IviCAttribute[] allAttributes = GetAllAttributes();
			return allAttributes.Any(a => a.Type == IviCPrimitiveType.Int64);
		}

		/// <summary>
		/// Returns the first match in tree order, or null. The comparison is ordinal, optionally
		/// ignoring case, so culture never affects the result, and a duplicate name later in the
		/// traversal is never returned.
		/// </summary>
		public IviCFunction FindFunctionByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return GetAllFunctions().FirstOrDefault(f => string.Compare(f.Name, name,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}

		public IviCAttribute FindAttributeByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return GetAllAttributes().FirstOrDefault(a => string.Compare(a.Name, name,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}

		/// <summary>
		/// Tries attributes, then functions, then branches, so a path that names more than one kind
		/// of node resolves to the attribute. It has no null check of its own, but the first lookup
		/// throws on null.
		/// </summary>
		public IviCNode FindNodeByPath(string absoluteDisplayPath)
		{
			IviCAttribute attr = FindAttributeByPath(absoluteDisplayPath);
			if (attr != null)
				return attr;
			IviCFunction function = FindFunctionByPath(absoluteDisplayPath);
			if (function != null)
				return function;
			IviCBranchNode branch = FindBranchByPath(absoluteDisplayPath);
			if (branch != null)
				return branch;
			return null;
		}

		/// <summary>
		/// Only paths beginning with slash, the root DisplayName and slash, compared ignoring case,
		/// are searched. For a root named Root, /Root/Sub/Func is resolved as Sub/Func under the
		/// root; any other path returns null without searching.
		/// </summary>
		public IviCFunction FindFunctionByPath(string absoluteDisplayPath)
		{
			if (absoluteDisplayPath == null)
				throw new ArgumentNullException("absoluteDisplayPath");
			IviCFunction func = null;
			string prefix = '/' + rootNode_.DisplayName + '/';
			if (absoluteDisplayPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				string pathWithoutPrefix = absoluteDisplayPath.Substring(prefix.Length);
				func = rootNode_.FindFunctionByRelativePath(pathWithoutPrefix);
			}
			return func;
		}

		/// <summary>
		/// Same prefix rule as FindFunctionByPath, but the remainder is resolved among attributes.
		/// </summary>
		public IviCAttribute FindAttributeByPath(string absoluteDisplayPath)
		{
			if (absoluteDisplayPath == null)
				throw new ArgumentNullException("absoluteDisplayPath");
			IviCAttribute attr = null;
			string prefix = '/' + rootNode_.DisplayName + '/';
			if (absoluteDisplayPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				string pathWithoutPrefix = absoluteDisplayPath.Substring(prefix.Length);
				attr = rootNode_.FindAttributeByRelativePath(pathWithoutPrefix);
			}
			return attr;
		}

		/// <summary>
		/// An exact, case-sensitive match of slash plus root DisplayName returns the root. The root
		/// prefix with a trailing slash and nothing after it, matched ignoring case, also returns
		/// the root, and a longer path is resolved below the root. For root Root, /Root and /root/
		/// both give the root, while /root reaches neither test and returns null.
		/// </summary>
		public IviCBranchNode FindBranchByPath(string absoluteDisplayPath)
		{
			if (absoluteDisplayPath == null)
				throw new ArgumentNullException("absoluteDisplayPath");
			IviCBranchNode branch = null;
			if (absoluteDisplayPath == "/" + rootNode_.DisplayName)
				branch = rootNode_;
			else
			{
				string prefix = '/' + rootNode_.DisplayName + '/';
				if (absoluteDisplayPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					string pathWithoutPrefix = absoluteDisplayPath.Substring(prefix.Length);
					if (pathWithoutPrefix.Length > 0)
						branch = rootNode_.FindBranchByRelativePath(pathWithoutPrefix);
					else
						branch = rootNode_;
				}
			}
			return branch;
		}

		public IviCWarning FindWarningByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return Warnings.FirstOrDefault(w => string.Compare(w.Name, name,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}

		public IviCError FindErrorByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return Errors.FirstOrDefault(e => string.Compare(e.Name, name,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}

		public IviCEnum FindEnumByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return Enums.FirstOrDefault(e => string.Compare(e.Name, name,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}

		/// <summary>
		/// Scans the members of every enum in collection order. A member name repeated in two enums
		/// resolves to the member of the earlier enum.
		/// </summary>
		public IviCEnumMember FindEnumMemberByName(string name, bool ignoreCase)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return
				Enums.SelectMany(e => e.Members).FirstOrDefault(
					m =>
						string.Compare(m.Name, name,
							ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) ==
							0);
		}

		/// <summary>
		/// Returns the first attribute of kind RepCapCount bound to repCap, or null. The next three
		/// methods use the same pattern for the other special kinds.
		/// </summary>
		public IviCAttribute FindRepCapCountAttribute(RepeatedCapability repCap)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			return GetAllAttributes().FirstOrDefault(a => a.AssociatedRepeatedCapability == repCap &&
				a.Kind == AttributeKind.RepCapCount);
		}

		public IviCFunction FindRepCapNameFunction(RepeatedCapability repCap)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			return GetAllFunctions().FirstOrDefault(f => f.AssociatedRepeatedCapability == repCap &&
				f.Kind == FunctionKind.RepCapGetName);
		}

		public IviCFunction FindRepCapSetActiveFunction(RepeatedCapability repCap)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			return GetAllFunctions().FirstOrDefault(f => f.AssociatedRepeatedCapability == repCap &&
				f.Kind == FunctionKind.RepCapSetSelector);
		}

		public IviCAttribute FindRepCapActiveAttribute(RepeatedCapability repCap)
		{
			if (repCap == null)
				throw new ArgumentNullException("repCap");
			return GetAllAttributes().FirstOrDefault(a => a.AssociatedRepeatedCapability == repCap &&
				a.Kind == AttributeKind.RepCapSelector);
		}

		/// <summary>
		/// Throws ArgumentException when the attribute is not readable. An enum-typed attribute is
		/// replaced by the Int32 primitive before the lookup, so it is read through the ViInt32
		/// getter.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization",
			"CA1303:DoNotPassLiteralsAsLocalizedParameters",
			MessageId = "System.ArgumentException.#ctor(System.String,System.String)")]
		public IviCFunction FindAttributeGetter(IviCAttribute attr)
		{
			if (attr == null)
				throw new ArgumentNullException("attr");
			if (!attr.IsReadable)
			{
				throw new ArgumentException(
					"AttributeIsNotReadable", "attr");
			}
			IviCType type = attr.Type;
			if (type is IviCEnum)
				type = IviCPrimitiveType.Int32;
			return FindAttributeGetter(type);
		}

		/// <summary>
		/// Maps the type Name to one generic getter, looked up by exact, case-sensitive function
		/// name. Returns null for type names outside the eight listed and also when the library
		/// holds no function of that name.
		/// </summary>
		public IviCFunction FindAttributeGetter(IviCType type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			switch (type.Name)
			{
				case "ViSession":
					return FindFunctionByName("ivi_GetAttributeViSession", false);

				case "ViBoolean":
					return FindFunctionByName("ivi_GetAttributeViBoolean", false);

				case "ViInt32":
					return FindFunctionByName("ivi_GetAttributeViInt32", false);

				case "ViInt64":
					return FindFunctionByName("ivi_GetAttributeViInt64", false);

				case "ViReal64":
					return FindFunctionByName("ivi_GetAttributeViReal64", false);

				case "ViAddr":
					return FindFunctionByName("ivi_GetAttributeViAddr", false);

				case "ViConstString":
					return FindFunctionByName("ivi_GetAttributeViConstString", false);

				case "ViString":
					return FindFunctionByName("ivi_GetAttributeViString", false);

				default:
					return null;
			}
		}

		/// <summary>
		/// Same checks and enum-to-Int32 mapping as FindAttributeGetter, but it tests IsWritable
		/// instead of IsReadable.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization",
			"CA1303:DoNotPassLiteralsAsLocalizedParameters",
			MessageId = "System.ArgumentException.#ctor(System.String,System.String)")]
		public IviCFunction FindAttributeSetter(IviCAttribute attr)
		{
			if (attr == null)
				throw new ArgumentNullException("attr");
			if (!attr.IsWritable)
			{
				throw new ArgumentException(
					"AttributeIsNotWritable", "attr");
			}
			IviCType type = attr.Type;
			if (type is IviCEnum)
				type = IviCPrimitiveType.Int32;
			return FindAttributeSetter(type);
		}

		/// <summary>
		/// Mirrors the getter mapping but has no ViString case, so a ViString type reaches default
		/// and yields null here.
		/// </summary>
		public IviCFunction FindAttributeSetter(IviCType type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			switch (type.Name)
			{
				case "ViSession":
					return FindFunctionByName("ivi_SetAttributeViSession", false);

				case "ViBoolean":
					return FindFunctionByName("ivi_SetAttributeViBoolean", false);

				case "ViInt32":
					return FindFunctionByName("ivi_SetAttributeViInt32", false);

				case "ViInt64":
					return FindFunctionByName("ivi_SetAttributeViInt64", false);

				case "ViReal64":
					return FindFunctionByName("ivi_SetAttributeViReal64", false);

				case "ViAddr":
					return FindFunctionByName("ivi_SetAttributeViAddr", false);

				case "ViConstString":
					return FindFunctionByName("ivi_SetAttributeViConstString", false);

				default:
					return null;
			}
		}

		/// <summary>
		/// Alias matching ignores case, so double or REAL64 becomes ViReal64. A name that matches
		/// no alias passes through unchanged. Only when the primitive lookup finds nothing is the
		/// name used as a key into the enum collection, so an enum sharing a primitive's name is
		/// never returned.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability",
			"CA1502:AvoidExcessiveComplexity")]
		private IviCType DoParseTypeName(string typeName)
		{
			IviCType type = null;
			// Recognize various other versions of primitive type names as
			// well as the official ones.
			if (string.Compare(typeName, "Int16", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Short", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Int32", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Long", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Integer", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViInt32";
			}
			else if (string.Compare(typeName, "Bool", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Boolean", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "ViBool", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViBoolean";
			}
			else if (string.Compare(typeName, "Real64", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Double", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViReal64";
			}
			else if (string.Compare(typeName, "IviSession", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Session", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "ViSess", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViSession";
			}
			else if (string.Compare(typeName, "Int64", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Long64", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "ViInt64", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViInt64";
			}
			else if (string.Compare(typeName, "Addr", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Address", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "ViAdr", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViAddr";
			}
			else if (string.Compare(typeName, "String", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "Str", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViString";
			}
			else if (string.Compare(typeName, "ConstStr", StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(typeName, "ConstString", StringComparison.OrdinalIgnoreCase) == 0)
			{
				typeName = "ViConstString";
			}
			// Resolve the type name into an actual type.
			type = IviCPrimitiveType.LookupByName(typeName);
			if (type == null)
				type = enums_[typeName];
			return type;
		}

		/// <summary>
		/// Accepts only the eight primitive names listed below. Enums, any other primitive that
		/// DoParseTypeName resolves, and names it cannot resolve all end as null.
		/// </summary>
		public IviCType ParseAttributeTypeName(string typeName)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");
			IviCType type = DoParseTypeName(typeName);
			// Validate that it's a legal attribute type
			// (i.e., not an arbitrary enum type)
			if (type != null)
			{
				if (type is IviCEnum)
					type = null;
				else
				{
					switch (type.Name)
					{
						case "ViSession":
						case "ViBoolean":
						case "ViInt32":
						case "ViInt64":
						case "ViReal64":
						case "ViAddr":
						case "ViConstString":
						case "ViString":
							// OK
							break;

						default:
							type = null;
							break;
					}
				}
			}
			return type;
		}

		/// <summary>
		/// Unlike attribute parsing, this keeps any resolved primitive or enum, so parameters may
		/// use types that attributes may not.
		/// </summary>
		public IviCType ParseFunctionParameterTypeName(string typeName)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");
			return DoParseTypeName(typeName);
		}

		/// <summary>
		/// A valid prefix has 3 to 32 characters, starts with a letter and continues with letters,
		/// digits or underscores. char.IsLetter and IsLetterOrDigit accept any Unicode letter or
		/// digit, not only ASCII. For example, ab fails on length, 1abc fails on its first
		/// character, and Ab_1 passes.
		/// </summary>
		public static bool IsValidPrefix(string prefix)
		{
			if (prefix == null)
				throw new ArgumentNullException("prefix");
			// Minimum prefix length is three for the following reason:
			// It's a stated requirement of the spec that no driver
			// can have the same prefix as "IVI".  However, a prefix can
			// actually be compared against "IVI" in a case-insensitive
			// manner (see section 4.1.2 in the 4.0 version of the spec).
			// In order to ensure that a function name formed by concatenating
			// the prefix with an underscore (and possibly "Set" or "Get")
			// does not conflict with a canonical IVI function name after
			// a case-sensitive comparison, idiomatic drivers require a
			// prefix length of at least three.
			if (prefix.Length <= 2 ||
				prefix.Length > 32)
			{
				return false;
			}
			if (!char.IsLetter(prefix[0]))
				return false;
			for (int i = 1; i < prefix.Length; i++)
			{
				char c = prefix[i];
				if (!char.IsLetterOrDigit(c) && c != '_')
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each candidate counts as free only if a case-insensitive search across the members of
		/// all enums finds nothing, so a name that differs from an existing member only in case is
		/// treated as taken.
		/// </summary>
		public string GetUniqueEnumMemberName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindEnumMemberByName(n, true) == null);
		}

		/// <summary>
		/// The same case-insensitive absence test is used here and in the following name helpers,
		/// each against its own kind of item.
		/// </summary>
		public string GetUniqueEnumName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindEnumByName(n, true) == null);
		}

		public string GetUniqueAttributeName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindAttributeByName(n, true) == null);
		}

		public string GetUniqueFunctionName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindFunctionByName(n, true) == null);
		}

		public string GetUniqueErrorName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindErrorByName(n, true) == null);
		}

		public string GetUniqueWarningName(string baseName)
		{
			if (baseName == null)
				throw new ArgumentNullException("baseName");
			return TextUtility.GetUniqueName(
				baseName, n => FindWarningByName(n, true) == null);
		}

		/// <summary>
		/// True when any function parameter or any attribute has this type; the enum, error and
		/// warning collections themselves are not searched.
		/// </summary>
		public bool IsTypeInUse(IviCType type)
		{
			return GetAllFunctions().SelectMany(f => f.Parameters).Any(p => p.Type == type) ||
				GetAllAttributes().Any(a => a.Type == type);
		}

		/// <summary>
		/// Matches by specification Name, not by object. IsIviFunction is tested first, so through
		/// &amp;&amp; short-circuiting IviSpecification is read only for IVI functions.
		/// </summary>
		public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithIviSpecification(
			IviSpecificationInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			foreach (IviCFunction func in GetAllFunctions())
			{
				if (func.IsIviFunction && func.IviSpecification.Name == info.Name)
					yield return func;
			}
		}

		public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithIviSpecification(
			IviSpecificationInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			foreach (IviCAttribute attr in GetAllAttributes())
			{
				// Note: all IviCAttributes should for all intents and
				// purposes be "IVI attributes".  As such, they should
				// always have their IviSpecification properties set.
				if (attr.IsIviAttribute && attr.IviSpecification.Name == info.Name)
					yield return attr;
			}
		}

		/// <summary>
		/// Same name-based filtering over the flat Enums collection, reading IviSpecification only
		/// after IsIviEnum.
		/// </summary>
		public IEnumerable<IviCEnum> GetAllEnumsAssociatedWithIviSpecification(
			IviSpecificationInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			foreach (IviCEnum enm in Enums)
			{
				if (enm.IsIviEnum && enm.IviSpecification.Name == info.Name)
					yield return enm;
			}
		}

		/// <summary>
		/// Same pattern for errors, guarded by IsIviError.
		/// </summary>
		public IEnumerable<IviCError> GetAllErrorsAssociatedWithIviSpecification(
			IviSpecificationInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			foreach (IviCError error in Errors)
			{
				if (error.IsIviError && error.IviSpecification.Name == info.Name)
					yield return error;
			}
		}

		/// <summary>
		/// Same pattern for warnings, guarded by IsIviWarning.
		/// </summary>
		public IEnumerable<IviCWarning> GetAllWarningsAssociatedWithIviSpecification(
			IviSpecificationInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			foreach (IviCWarning warning in Warnings)
			{
				if (warning.IsIviWarning && warning.IviSpecification.Name == info.Name)
					yield return warning;
			}
		}

		/// <summary>
		/// Here items are compared with spec using ==, not by Name as in the
		/// GetAll...AssociatedWithIviSpecification iterators. Attributes are checked first and
		/// functions only if none match.
		/// </summary>
		public bool IsAnyFunctionOrAttributeFromIviSpecification(
			IviSpecificationInfo spec)
		{
			if (spec == null)
				throw new ArgumentNullException("spec");
			return GetAllAttributes().Any(a => a.IviSpecification == spec) ||
				GetAllFunctions().Any(f => f.IviSpecification == spec);
		}

		/// <summary>
		/// Deferred like the other iterators; yields functions whose CapabilityGroup equals group.
		/// </summary>
		public IEnumerable<IviCFunction> GetAllFunctionsAssociatedWithCapabilityGroup(
			CapabilityGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			foreach (IviCFunction func in GetAllFunctions())
			{
				if (func.CapabilityGroup == group)
					yield return func;
			}
		}

		public IEnumerable<IviCAttribute> GetAllAttributesAssociatedWithCapabilityGroup(
			CapabilityGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			foreach (IviCAttribute attr in GetAllAttributes())
			{
				if (attr.CapabilityGroup == group)
					yield return attr;
			}
		}

		/// <summary>
		/// Every non-inherent attribute counts, IVI or not, unlike
		/// GetUniqueSpecificAttributeIdOffset, which skips IVI attributes. Inherent attributes
		/// never make an offset used.
		/// </summary>
		public bool IsAttributeIdOffsetUsed(int val)
		{
			return GetAllAttributes().Any(a => !a.IsInherent && a.AttributeIdOffset == val);
		}

		public bool IsErrorCodeOffsetUsed(int val)
		{
			return Errors.Any(e => !e.IsInherent && e.ErrorCodeOffset == val);
		}

		public bool IsWarningCodeOffsetUsed(int val)
		{
			return Warnings.Any(w => !w.IsInherent && w.WarningCodeOffset == val);
		}

		/// <summary>
		/// Returns the lowest free offset counting up from 0, so gaps are filled: with non-inherent
		/// offsets 0, 1 and 3 in use, it returns 2. Each probe rebuilds the attribute array, so the
		/// cost grows with the number of offsets tried times the number of attributes.
		/// </summary>
		[CLSCompliant(false)]
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueAttributeIdOffset()
		{
			int val = 0;
			while (IsAttributeIdOffsetUsed(val))
				++val;
			return val;
		}

		/// <summary>
		/// Same lowest-free search from 0 over non-inherent errors.
		/// </summary>
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		[CLSCompliant(false)]
		public int GetUniqueErrorCodeOffset()
		{
			int val = 0;
			while (IsErrorCodeOffsetUsed(val))
				++val;
			return val;
		}

		/// <summary>
		/// Same lowest-free search from 0 over non-inherent warnings.
		/// </summary>
		[CLSCompliant(false)]
		[SuppressMessage("Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate")]
		public int GetUniqueWarningCodeOffset()
		{
			int val = 0;
			while (IsWarningCodeOffsetUsed(val))
				++val;
			return val;
		}

		[System.Diagnostics.Conditional("DEBUG")]
		public void Validate(DriverBase driver)
		{
			foreach (IviCEnum enm in Enums)
			{
			}
			foreach (IviCError error in Errors)
			{
			}
			foreach (IviCWarning warning in Warnings)
			{
			}
		}

		/// <summary>
		/// Marked Conditional on DEBUG, so calls, argument checks included, are removed when the
		/// calling code is built without DEBUG. Only enum types are checked, by asserting that an
		/// exact-case name lookup returns this same instance; primitive types are not checked.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void VerifyTypeIsInLibrary(IviCType type, IviCLibrary library)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (library == null)
				throw new ArgumentNullException("library");
			if (type is IviCEnum)
				System.Diagnostics.Debug.Assert(library.FindEnumByName(type.Name, false) == type);
		}

		/// <summary>
		/// Created once in the constructor; the private setters on their properties are the only
		/// other way to replace them.
		/// </summary>
		private NamedItemCollection<IviCEnum> enums_;
		private NamedItemCollection<IviCError> errors_;
		private NamedItemCollection<IviCWarning> warnings_;
		/// <summary>
		/// The single tree root from which every function, attribute and branch query walks.
		/// </summary>
		private IviCBranchNode rootNode_;
		/// <summary>
		/// Start at the SpecificDriver constants and can be changed through the public properties.
		/// </summary>
		private long attributeIdBase_;
		private long errorCodeBase_;
		private long warningCodeBase_;
		private string prefix_;

		/// <summary>
		/// This class uses only the three SpecificDriver constants, as the constructor defaults.
		/// The unchecked casts widen unsigned hex literals, so the error bases are stored as
		/// positive long values.
		/// </summary>
		public const long IviAttributeIdBase = 1000000;
		public const long ClassDriverAttributeIdBase = 1250000;
		public const long ClassDriverErrorCodeBase = unchecked((long)0xBFFA2000);
		public const long ClassDriverWarningCodeBase = 0x3FFA2000;
		public const long SpecificDriverAttributeIdBase = 1150000;
		public const long SpecificDriverErrorCodeBase = unchecked((long)0xBFFA4000);
		public const long SpecificDriverWarningCodeBase = 0x3FFA4000;
		public const long InherentAttributeIdBase = 1050000;
		public const long InherentErrorCodeBase = unchecked((long)0xBFFA0000);
		public const long InherentWarningCodeBase = 0x3FFA0000;
		public const long CrossClassErrorCodeBase = unchecked((long)0xBFFA1000);
		public const long CrossClassWarningCodeBase = 0x3FFA1000;
		public const long LxiSyncAttributeIdBase = 1950000;
		public const long LxiSyncErrorCodeBase = unchecked((long)0xBFFA3000);
		public const long LxiSyncWarningCodeBase = 0x3FFA3000;
	}
}

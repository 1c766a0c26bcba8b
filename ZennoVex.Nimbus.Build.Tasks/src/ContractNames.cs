/*
 * Builds a fixed set of qualified name strings, each made by appending a suffix from
 * ShiftedTextInterner.ShiftCharsAndIntern to the shared BaseNamespace prefix. All fields are
 * static and readonly, so each value is computed once, when the type is initialized, and is
 * read-only afterwards. BaseNamespace is the only value the others depend on, which fixes where it
 * must be declared.
 */
using System;

/// <summary>
/// Defines constants used by our code generators.
/// </summary>
class ContractNames
{
	/// <summary>
	/// Keep this declaration above every other field: static field initializers run in textual
	/// order, and a later BaseNamespace would still be null when the rest are built, and C# treats
	/// a null operand of string concatenation as empty, so every name would silently lose its
	/// prefix.
	/// </summary>
	internal static readonly String BaseNamespace = ShiftedTextInterner.ShiftCharsAndIntern("ᒶᓒᓗᓍᓀᓘᓛᓔᓜᒗᒷᓒᓖᓋᓞᓜ");
	/// <summary>
	/// These are readonly rather than const because each value comes from a method call at run
	/// time, so none of them can appear in attribute arguments, switch case labels or other places
	/// that need compile-time constants.
	/// </summary>
	internal static readonly String QualifiedNameB = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒲᒭᓛᓒᓟᓎᓛᒷᓘᓍᓎ");
	internal static readonly String QualifiedNameC = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒷᓘᓍᓎ");
	/// <summary>
	/// AttributeFilter is built the same way as the QualifiedName fields around it: BaseNamespace
	/// followed by the result of ShiftCharsAndIntern on its own literal.
	/// </summary>
	internal static readonly String AttributeFilter = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛ");
	internal static readonly String QualifiedNameE = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒔᒬᓊᓌᓑᓎ");
	internal static readonly String QualifiedNameF = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒬᓘᓎᓛᓌᓒᓘᓗᒼᓝᓢᓕᓎ");
	internal static readonly String QualifiedNameG = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒷᓒᓖᓋᓞᓜᒬᓘᓖᓙᓒᓕᓎᓛᒶᓘᓍᓒᓏᓒᓎᓍᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameH = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒷᓒᓖᓋᓞᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameI = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒶᓎᓖᓋᓎᓛᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameJ = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒹᓛᓘᓙᓎᓛᓝᓢᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameK = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒶᓎᓝᓑᓘᓍᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameL = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒮᓟᓎᓗᓝᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameM = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᒶᓒᓗᒶᓊᓡᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameN = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᒭᓒᓜᓌᓛᓎᓝᓎᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameO = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᒼᓝᓛᓒᓗᓐᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameP = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒷᓞᓕᓕᒪᓕᓕᓘᓠᓎᓍᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameQ = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒷᓘᓝᒼᓞᓙᓙᓘᓛᓝᓎᓍᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	/// <summary>
	/// From here on, every field takes the BaseNamespace prefix plus its own suffix, and none reads
	/// any field other than BaseNamespace, so these lines can be reordered among themselves.
	/// </summary>
	internal static readonly String QualifiedNameR = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒬᓊᓌᓑᓎᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameS = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒶᓘᓍᓎᓕᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameT = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒯᓊᓖᓒᓕᓒᓎᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameU = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒮᓛᓛᓘᓛᒼᓎᓛᓟᓒᓌᓎ");
	internal static readonly String QualifiedNameV = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒼᓎᓜᓜᓒᓘᓗᒲᓗᓏᓘ");
	internal static readonly String QualifiedNameW = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒲᓗᓒᓝᒸᓙᓝᓒᓘᓗᓜ");
	internal static readonly String QualifiedNameX = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒷᓒᓖᓋᓞᓜᒬᓘᓍᓎᓀᓎᓊᓟᓎᓛᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameY = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒻᓎᓙᒬᓊᓙ");
	internal static readonly String QualifiedNameZ = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒹᓑᓢᓜᓒᓌᓊᓕᒷᓊᓖᓎᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperA = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒻᓎᓙᓎᓊᓝᓎᓍᒬᓊᓙᓊᓋᓒᓕᓒᓝᓢᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperB = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperC = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒭᓛᓒᓟᓎᓛᒼᓎᓜᓜᓒᓘᓗᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperD = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒵᓘᓐᓒᓌᓊᓕᒷᓊᓖᓎᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperE = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒬᓘᓗᓏᓒᓐᓞᓛᓊᓋᓕᓎᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperF = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒼᓞᓙᓙᓘᓛᓝᓎᓍᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒬᓕᓊᓜᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	internal static readonly String QualifiedNameUpperG = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒼᓒᓖᓞᓕᓊᓝᓒᓘᓗᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
	/// <summary>
	/// Initialization runs when ContractNames is first used. If any ShiftCharsAndIntern call
	/// throws, the exception comes back wrapped in a TypeInitializationException, and every later
	/// access to this type fails as well.
	/// </summary>
	internal static readonly String QualifiedNameUpperH = BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗᒲᓗᓟᓊᓕᓒᓍᓊᓝᓎᒬᓊᓌᓑᓎᒮᓗᓝᓛᓒᓎᓜᒪᓝᓝᓛᓒᓋᓞᓝᓎ");
}

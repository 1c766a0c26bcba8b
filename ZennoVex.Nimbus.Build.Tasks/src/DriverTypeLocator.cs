/*
 * Finds a fixed set of type definitions in one loaded assembly's metadata by their fully qualified
 * names and exposes them as properties. It also offers checks for whether a type is assignable to
 * some of them. The constructor matches names from ContractNames in two passes: first against
 * every type in the assembly, then only against types assignable to ResolvedType7. Before
 * matching, each name may have '+' turned into '.' and the base namespace put in front of it. The
 * result is then compared with TypeHelper.GetTypeName. The properties are assigned only in the
 * constructor, and a name that matches nothing leaves its property null.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

internal partial class DriverTypeLocator
{
    #region Construction

    /// <summary>
    /// Each lookup scans the type sequence and keeps the first type whose name matches. A property
    /// with no match stays null, and the constructor throws nothing for it.
    /// </summary>
    internal DriverTypeLocator(IAssembly driverAssembly)
    {
        // Every lookup in this constructor reuses this one sequence of the assembly's types.
        var allTypes = driverAssembly.GetAllTypes();

        // These names are searched among all types. ResolvedType7 must be resolved in this group,
        // because the filtered pass below depends on it.
        ResolvedType1  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameB));
        ResolvedType2  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameC));
        ResolvedType3  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.AttributeFilter));
        ResolvedType4  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameE));
        ResolvedType5  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameF));
        ResolvedType6  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameG));
        ResolvedType7  = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameH));
        ResolvedType20 = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameU));
        ResolvedType21 = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameV));
        ResolvedType22 = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameW));
        ResolvedType23 = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameX));
        ResolvedType25 = GetTypeByFullyQualifiedName(allTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameY));

        // Where is lazy, so IsOfInterest runs again over the whole sequence on every lookup that
        // uses reducedTypes. It reads ResolvedType7, so this line has to come after ResolvedType7
        // is assigned.
        var reducedTypes = allTypes.Where(IsOfInterest);

        // These names are matched only among types assignable to ResolvedType7. A type with the
        // right name that fails that test gives null here.
        ResolvedType8  = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameI));
        ResolvedType9  = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameJ));
        ResolvedType10 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameK));
        ResolvedType11 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameL));
        ResolvedType12 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameM));
        ResolvedType13 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameN));
        ResolvedType14 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameO));
        ResolvedType15 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameP));
        ResolvedType16 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameQ));
        ResolvedType17 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameR));
        ResolvedType18 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameS));
        // This name is used as given, without NormalizeNestedTypeName, so any '+' in it stays in
        // the compared string.
        ResolvedType19 = GetTypeByFullyQualifiedName(reducedTypes, ContractNames.QualifiedNameT);
        ResolvedType26 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameZ));
        ResolvedType27 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperA));
        ResolvedType28 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperB));
        ResolvedType29 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperC));
        ResolvedType30 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperD));
        ResolvedType31 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperE));
        ResolvedType32 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperF));
        ResolvedType33 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperG));
        ResolvedType34 = GetTypeByFullyQualifiedName(reducedTypes, NormalizeNestedTypeName(ContractNames.QualifiedNameUpperH));
    }

    /// <summary>
    /// For example, "Outer+Inner" becomes "Outer.Inner". The '+' form is the nested-type separator
    /// used in reflection names, while the lookup compares against the dotted form.
    /// </summary>
    private static string NormalizeNestedTypeName(string typeName)
    {
        return typeName.Replace('+',
                                '.');
    }

    /// <summary>
    /// The name is first made fully qualified, then compared for exact string equality. When
    /// several types match, the first one in sequence order wins, and when none match the result is
    /// null.
    /// </summary>
    private ITypeDefinition GetTypeByFullyQualifiedName(IEnumerable<ITypeDefinition> allTypes,
                                                        string                       fullyQualifiedName)
    {
        // A name that already starts with the base namespace is left as it is. Note that
        // StartsWith also accepts any longer prefix that merely begins with the same characters.
        if (!fullyQualifiedName.StartsWith(ContractNames.BaseNamespace))
        {
            // The base namespace, the interned separator from ShiftedTextInterner and the given
            // name are joined in that order.
            fullyQualifiedName = ContractNames.BaseNamespace + ShiftedTextInterner.ShiftCharsAndIntern("ᒗ")
                               + fullyQualifiedName;
        }

        // Each call walks the sequence again from the start.
        return
            allTypes.Where(t =>
                           TypeHelper.GetTypeName(t) == fullyQualifiedName).
                FirstOrDefault();
    }

    #endregion

    #region Public API

    /// <summary>
    /// Forwards to TypeHelper.TypesAreAssignmentCompatible, with the given type as the source and
    /// ResolvedType7 as the target. IsOfInterest uses this check to build the filtered set in the
    /// constructor.
    /// </summary>
    internal bool IsAssignableToResolvedType7(ITypeDefinition type)
    {
        return TypeHelper.TypesAreAssignmentCompatible(type,
                                                       ResolvedType7,
                                                       false);
    }

    /// <summary>
    /// Interfaces are rejected before the assignability check, so only classes or other
    /// non-interface types assignable to ResolvedType1 pass.
    /// </summary>
    internal bool IsConcreteAssignableToResolvedType1(ITypeDefinition type)
    {
        return !type.IsInterface && TypeHelper.TypesAreAssignmentCompatible(type,
                                                                            ResolvedType1,
                                                                            false);
    }

    /// <summary>
    /// Same check as for ResolvedType7, but with ResolvedType2 as the target.
    /// </summary>
    internal bool IsAssignableToResolvedType2(ITypeDefinition type)
    {
        return TypeHelper.TypesAreAssignmentCompatible(type,
                                                       ResolvedType2,
                                                       false);
    }

    /// <summary>
    /// Same check again, with ResolvedType3 as the target.
    /// </summary>
    internal bool IsAssignableToResolvedType3(ITypeDefinition type)
    {
        return TypeHelper.TypesAreAssignmentCompatible(type,
                                                       ResolvedType3,
                                                       false);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Resolved from ContractNames.QualifiedNameB over the full type list. It is null if no type
    /// has that name.
    /// </summary>
    internal ITypeDefinition ResolvedType1 { get; private set; }

    internal ITypeDefinition ResolvedType2 { get; private set; }

    internal ITypeDefinition ResolvedType3 { get; private set; }

    internal ITypeDefinition ResolvedType4 { get; private set; }

    internal ITypeDefinition ResolvedType5 { get; private set; }

    internal ITypeDefinition ResolvedType6 { get; private set; }

    /// <summary>
    /// The filtered lookups for ResolvedType8 to ResolvedType19 and ResolvedType26 to
    /// ResolvedType34 use this type as their assignability target.
    /// </summary>
    internal ITypeDefinition ResolvedType7 { get; private set; }

    internal ITypeDefinition ResolvedType8 { get; private set; }

    internal ITypeDefinition ResolvedType9 { get; private set; }

    internal ITypeDefinition ResolvedType10 { get; private set; }

    internal ITypeDefinition ResolvedType11 { get; private set; }

    internal ITypeDefinition ResolvedType12 { get; private set; }

    internal ITypeDefinition ResolvedType13 { get; private set; }

    internal ITypeDefinition ResolvedType14 { get; private set; }

    internal ITypeDefinition ResolvedType15 { get; private set; }

    internal ITypeDefinition ResolvedType16 { get; private set; }

    internal ITypeDefinition ResolvedType17 { get; private set; }

    internal ITypeDefinition ResolvedType18 { get; private set; }

    /// <summary>
    /// Looked up with the unnormalized ContractNames.QualifiedNameT among the filtered types.
    /// </summary>
    internal ITypeDefinition ResolvedType19 { get; private set; }

    internal ITypeDefinition ResolvedType20 { get; private set; }

    internal ITypeDefinition ResolvedType21 { get; private set; }

    internal ITypeDefinition ResolvedType22 { get; private set; }

    internal ITypeDefinition ResolvedType23 { get; private set; }

    internal ITypeDefinition ResolvedType24 { get; private set; }

    internal ITypeDefinition ResolvedType25 { get; private set; }

    internal ITypeDefinition ResolvedType26 { get; private set; }

    internal ITypeDefinition ResolvedType27 { get; private set; }

    internal ITypeDefinition ResolvedType28 { get; private set; }

    internal ITypeDefinition ResolvedType29 { get; private set; }

    internal ITypeDefinition ResolvedType30 { get; private set; }

    internal ITypeDefinition ResolvedType31 { get; private set; }

    internal ITypeDefinition ResolvedType32 { get; private set; }

    internal ITypeDefinition ResolvedType33 { get; private set; }

    internal ITypeDefinition ResolvedType34 { get; private set; }

    #endregion

    #region Implementation

    /// <summary>
    /// Used as the Where predicate in the constructor. It accepts the INamedTypeDefinition values
    /// from the assembly and passes each one on as an ITypeDefinition.
    /// </summary>
    private bool IsOfInterest(INamedTypeDefinition type)
    {
        return IsAssignableToResolvedType7(type);
    }

    #endregion
}

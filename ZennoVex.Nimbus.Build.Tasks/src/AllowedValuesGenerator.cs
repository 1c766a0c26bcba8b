/*
 * Builds allowed-values checks for string properties by supplying string-specific behaviour to the
 * AllowedValuesCodeGenerator base. It matches only System.String properties and reads each
 * AllowedStringValuesAttribute through ModelListAttributeView. Each attribute's list becomes a
 * sorted AllowedValueCheck with no coercion, and constants come from the StringOperationMap built
 * at construction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using ZennoVex.Nimbus.Build.Tasks;

internal sealed class AllowedValuesGenerator : AllowedValuesCodeGenerator
{
    /// <summary>
    /// Built once in the constructor from the same host, then queried per type by
    /// GetTypeSpecificOperations.
    /// </summary>
    private StringOperationMap StringOperations
    {
        get; set;
    }

    internal AllowedValuesGenerator(IDriverContext codeGeneratorHost, Microsoft.Build.Utilities.TaskLoggingHelper log) : base(codeGeneratorHost, log)
    {
        StringOperations = new StringOperationMap(codeGeneratorHost);
    }

    protected sealed override ITypeDefinition CciAttributeType
    {
        get { return CodeGeneratorHost.CciDriverTypes.AllowedStringValuesAttribute; }
    }

    protected sealed override ConversionOpcodeSet GetTypeSpecificOperations(ITypeDefinition typeDef)
    {
        return StringOperations.GetOpcodeSet(typeDef);
    }

    protected sealed override bool IsSupportedType(ITypeDefinition typeDef)
    {
        // Compares interned keys, so only System.String itself matches and any other type, object
        // included, is rejected.
        return typeDef.InternedKey == CodeGeneratorHost.MsCorLib.SystemString.InternedKey;
    }

    protected sealed override bool AllowedValuesAreNumeric
    {
        get { return false; }
    }

    protected sealed override IList GetAllowedValues(CustomAttributeBase attrProperties)
    {
        // Returns a new list sorted by the default comparer, e.g. ["b", "a"] becomes ["a", "b"];
        // the attribute's own list keeps its order.
        return ((ModelListAttributeView)attrProperties).ModelList.OrderBy(v => v).ToList();
    }

    protected sealed override object GetAllowedValueConstant(IList allowedValues, int index, ConversionOpcodeSet typeSpecificOpcodes)
    {
        // The cast throws InvalidCastException if an element is not a string; the opcode set is
        // not used here.
        return (string)allowedValues[index];
    }

    protected override List<AllowedValueCheck> GetRangeChecks(PropertyDefinition property)
    {
        // One AllowedValueCheck per matching attribute on the property, with no coercion of the
        // value.
        return CollectMatchingAttributes(property, CciAttributeType, attribute => new ModelListAttributeView(attribute), (attributeName, attrProperties) => new AllowedValueCheck { AttributeName = attributeName, Coercion = CoercionStyle.None, AllowedValues = GetAllowedValues(attrProperties) }).ToList();
    }
}

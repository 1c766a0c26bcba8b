/*
 * Registers System.String in the TypeOpcodeTable base, so an opcode lookup for string yields a set
 * that loads constants with Ldstr.
 */
using Microsoft.Cci;

internal class StringOperationMap : TypeOpcodeTable
{
    internal StringOperationMap(IDriverContext codeGeneratorHost) : base(codeGeneratorHost)
    {
        NumericTypes.Add(codeGeneratorHost.MsCorLib.SystemString.ResolvedType);
        // Only LoadOpcode and StoreOpcode are set; Converter and the branch opcodes are left
        // unset.
        OpcodeMap.Add(codeGeneratorHost.MsCorLib.SystemString.ResolvedType, new ConversionOpcodeSet
                                                                             {
                                                                                 LoadOpcode = OperationCode.Ldstr,
                                                                                 StoreOpcode = OperationCode.Stelem_Ref
                                                                             });
    }
}

/*
 * Extension helpers over the Microsoft.Cci metadata model. They cover reading custom attributes
 * and their arguments, deciding whether events and properties are static, and checking overrides
 * and interface implementations by comparing interned method keys. They also find a method by name
 * and parameter types, and match CCI type definitions against reflection Type objects. The IL
 * helpers form a chain: GetOperationSize gives the encoded byte size of one opcode, and
 * GetOffsetOf and GetInstructionSize add those sizes up over an operation list or a method body.
 * MatchesSystemType relies on GetTypeNameForComparison, which rebuilds a reflection type's name as
 * namespace, name, generic arguments in angle brackets and array suffix, so it can be compared
 * with the string from TypeHelper.GetTypeName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using ManagedPointerType = Microsoft.Cci.Immutable.ManagedPointerType;

internal static class NamedTypeExtensions
{
    /// <summary>
    /// Gets the defining namespace through TypeHelper and returns its name with no formatting
    /// options applied.
    /// </summary>
    internal static string GetNamespaceName(this INamedTypeDefinition @this)
    {
        return TypeHelper.GetNamespaceName(TypeHelper.GetDefiningNamespace(@this), NameFormattingOptions.None);
    }
}

internal static class MetadataAttributeExtensions
{
    /// <summary>
    /// Lazily keeps attributes whose type is the given type or derives from it, so a subclass of
    /// the attribute also passes the filter.
    /// </summary>
    internal static IEnumerable<ICustomAttribute> WhereAttributeType(this IEnumerable<ICustomAttribute> @this, ITypeDefinition attributeTypeDefinition)
    {
        return @this.Where(attr => attr.IsAttributeOfType(attributeTypeDefinition));
    }

    internal static bool IsAttributeOfType(this ICustomAttribute @this, ITypeDefinition attributeTypeDefinition)
    {
        // The attribute's type reference is resolved before the comparison; an attribute class
        // deriving from attributeTypeDefinition gives true, as does the type itself.
        return TypeHelper.Type1DerivesFromOrIsTheSameAsType2(@this.Type.ResolvedType, attributeTypeDefinition, false);
    }

    internal static T GetNamedArgument<T>(this ICustomAttribute @this, string argName)
    {
        // The name match is exact and case-sensitive, and the first argument with that name wins.
        IMetadataNamedArgument namedArg = @this.NamedArguments.FirstOrDefault(arg => arg.ArgumentName.Value == argName);
        IMetadataConstant constant = (namedArg != null) ? namedArg.ArgumentValue as IMetadataConstant : null;
        // When no argument has that name, or its value is not an IMetadataConstant, null is cast
        // to T.
        return (T)((constant != null) ? constant.Value : null);
    }

    internal static T GetPositionalArgument<T>(this ICustomAttribute @this, int argIndex)
    {
        var args = @this.Arguments.ToList();
        // An index at or past the argument count gives default(T) instead of throwing; with two
        // positional arguments, index 2 gives default(T).
        return (argIndex >= args.Count) ? default(T) : (T)(args[argIndex] as IMetadataConstant).Value;
    }

    internal static bool HasAttributeOfType(this IEnumerable<ICustomAttribute> @this, ITypeDefinition attributeTypeDefinition)
    {
        // Stops at the first matching attribute; an empty sequence gives false.
        return @this.Any(attr => attr.IsAttributeOfType(attributeTypeDefinition));
    }
}

internal static class EventDefinitionExtensions
{
    internal static bool IsStaticEvent(this IEventDefinition @this)
    {
        // The adder decides when it exists; only an event without an adder falls back to the
        // remover, and an event with neither is reported as non-static.
        if (@this.Adder != null)
        {
            return @this.Adder.ResolvedMethod.IsStatic;
        }

        return (@this.Remover != null) && @this.Remover.ResolvedMethod.IsStatic;
    }
}

internal static class PropertyDefinitionExtensions
{
    internal static bool IsStaticProperty(this IPropertyDefinition @this)
    {
        // The getter decides when it exists; only a property without a getter falls back to the
        // setter, and one with neither is reported as non-static.
        if (@this.Getter != null)
        {
            return @this.Getter.ResolvedMethod.IsStatic;
        }

        return (@this.Setter != null) && @this.Setter.ResolvedMethod.IsStatic;
    }
}

internal static class MethodOverrideExtensions
{
    internal static bool ExplicitlyOverrides(this IMethodDefinition @this, IMethodDefinition methodUnderTest)
    {
        // Methods are compared by the interned key of the resolved method rather than by
        // reference, so two distinct references to the same method count as equal; the loop
        // returns true on the first explicit override whose key matches.
        uint methodUnderTestInternedKey = methodUnderTest.ResolvedMethod.InternedKey;
        foreach (IMethodReference explicitlyOverriddenMethod in MemberHelper.GetExplicitlyOverriddenMethods(@this))
        {
            if (explicitlyOverriddenMethod.ResolvedMethod.InternedKey == methodUnderTestInternedKey)
            {
                return true;
            }
        }
        return false;
    }

    internal static bool ImplicitlyImplements(this IMethodDefinition @this, IMethodDefinition methodUnderTest)
    {
        // Same key comparison as ExplicitlyOverrides, but over the interface methods that
        // MemberHelper reports @this implicitly implements.
        uint methodUnderTestInternedKey = methodUnderTest.ResolvedMethod.InternedKey;
        foreach (IMethodDefinition implicitlyOverriddenMethod in MemberHelper.GetImplicitlyImplementedInterfaceMethods(@this))
        {
            if (implicitlyOverriddenMethod.ResolvedMethod.InternedKey == methodUnderTestInternedKey)
            {
                return true;
            }
        }
        return false;
    }
}

internal static class TypeDefinitionHelpers
{
    internal static IMethodDefinition GetMatchingMethod(this ITypeDefinition @this, IName methodName, params ITypeReference[] args)
    {
        // Narrows the search to members of @this named methodName and leaves the parameter check
        // to FindMatchingMethod; the result is Dummy.Method, not null, when nothing matches.
        return FindMatchingMethod(@this.GetMembersNamed(methodName, false), methodName, args);
    }

    /// <summary>
    /// A method matches when its name's UniqueKey equals methodName's, its parameter count equals
    /// args.Length, and every parameter passes the checks below in order; callers must test the
    /// result against Dummy.Method rather than null.
    /// </summary>
    internal static IMethodDefinition FindMatchingMethod(IEnumerable<ITypeDefinitionMember> @this, IName methodName, params ITypeReference[] args)
    {
        foreach (var member in @this)
        {
            var method = member as IMethodDefinition;
            if (method != null && method.Name.UniqueKey == methodName.UniqueKey && method.ParameterCount == args.Length)
            {
                bool found = true;
                int i = 0;
                foreach (IParameterDefinition para in method.Parameters)
                {
                    ITypeReference type = args[i++];
                    // A by-ref parameter is matched by passing a ManagedPointerType whose target
                    // type equals the parameter type, so Foo(ref int) matches args [managed
                    // pointer to int].
                    if (para.IsByReference && type is ManagedPointerType)
                    {
                        ManagedPointerType basePointerType = (ManagedPointerType) type;
                        if (TypeHelper.TypesAreEquivalent(para.Type, basePointerType.TargetType, false))
                        {
                            // Skips the remaining checks for this parameter, because here the
                            // by-ref flag is the expected case.
                            continue;
                        }
                        
                        found = false;
                        break;
                    }

                    if (!TypeHelper.TypesAreEquivalent(para.Type, type, false))
                    {
                        found = false;
                        break;
                    }

                    // Reached only for arguments that are not managed pointers, so a by-ref, out
                    // or modified parameter never matches a plain argument type; Foo(ref int) is
                    // not found with args [int].
                    if (para.IsByReference || para.IsOut || para.IsModified)
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    return method;
                }
            }
        }
        // Dummy.Method marks that no member matched.
        return Dummy.Method;
    }

    internal static string GetFullTypeName(this ITypeDefinition @this)
    {
        var name = TypeHelper.GetTypeName(@this.ResolvedType, NameFormattingOptions.UseReflectionStyleForNestedTypeNames);
        // Generic types get the reflection-style arity suffix; a type with two generic parameters
        // has `2 appended to its name.
        return @this.ResolvedType.IsGeneric ? string.Format("{0}`{1}", name, @this.ResolvedType.GenericParameterCount) : name;
    }

    internal static bool MatchesSystemType(this ITypeDefinition @this, Type target)
    {
        // The names must match first. Then both sides must agree on being an array, and for arrays
        // the CCI element type is compared recursively with the innermost element type of target.
        string sgnMatch = TypeHelper.GetTypeName(@this);
        string signature = GetTypeNameForComparison(target);

        bool nameMatch = sgnMatch == signature;

        if (nameMatch)
        {
            var targetIsArray = target.IsArray;
            var arrayType = @this as IArrayType;
            var isarray = arrayType != null;

            nameMatch = (targetIsArray == isarray);

            // match underlying type, can be generic as well
            if (nameMatch && targetIsArray)
                nameMatch = arrayType.ElementType.ResolvedType.MatchesSystemType(GetInnermostElementType(target));
        }
        return nameMatch;
    }

    internal static Type GetInnermostElementType(Type target)
    {
        // Expects target to have an element type (array, pointer or by-ref). It unwraps every
        // level, so int[][] gives int.
        var undType = target.GetElementType();
        while (undType.HasElementType)
        {
            undType = undType.GetElementType();
        }

        return undType;
    }

    private static bool IsGenericOrArrayOfGeneric(Type type)
    {
        // && binds tighter than ||, so this is true for a generic parameter itself or for any
        // array, pointer or by-ref whose innermost element is a generic parameter, such as T or
        // T[].
        return type.IsGenericParameter || type.HasElementType && GetInnermostElementType(type).IsGenericParameter;
    }

    /// <summary>
    /// Builds namespace.Name&lt;Args&gt; plus suffixes. For typeof(List&lt;int&gt;[]): the
    /// namespace System.Collections.Generic and a dot are added, the name List`1[] loses [] and
    /// then `1, the innermost type List&lt;int&gt; supplies &lt;System.Int32&gt;, and [] is put
    /// back, giving System.Collections.Generic.List&lt;System.Int32&gt;[].
    /// </summary>
    internal static string GetTypeNameForComparison(Type target)
    {
        var name = new System.Text.StringBuilder();
        if (!IsGenericOrArrayOfGeneric(target))
        {
            // for generic parameters their Namespace property will be null (and we can't just extract the namespace from type.Name).
            name.Append(target.Namespace);
            name.Append('.');
        }

        // extracts the type's name, and appends the generic parameter count (i.e. `1)
        var typeName = target.Name;
        // The trailing brackets are removed here, so "Foo[]" becomes "Foo" and the name is
        // rebuilt from that.
        var isArray = typeName.EndsWith("[]");
        if (isArray)
        {
            typeName = typeName.Remove(typeName.Length - 2,2);
        }

        var isByRef = typeName.EndsWith("[&]");
        if (isByRef)
        {
            typeName = typeName.Remove(typeName.Length - 2, 2);
        }

        // Drops the backtick and the arity, so List`1 becomes List; the arguments are written out
        // in angle brackets further down instead.
        var tickMark = typeName.IndexOf('`');
        if (tickMark != -1)
        {
            typeName = typeName.Substring(0, tickMark);
        }

        name.Append(typeName);

        // add the generic expansion
        if (tickMark != -1)
        {
            if (target.IsGenericType)
            {
                appendGenericArguments(name, target);
            }
            else if (target.HasElementType)
            {
                var undType = GetInnermostElementType(target);
                if (undType.IsGenericType)
                {
                    appendGenericArguments(name, undType);
                }
            }
        }

        // Suffixes are put back after the generic arguments, which gives the Name<Args>[] order.
        if (isByRef)
        {
            name.Append("[&]");
        }

        if (isArray)
        {
            name.Append("[]");
        }

        return name.ToString();
    }

    /// <summary>
    /// Each argument is named recursively through GetTypeNameForComparison, so nested generics
    /// expand fully: Dictionary&lt;string, List&lt;int&gt;&gt; gives
    /// System.Collections.Generic.Dictionary&lt;System.String,
    /// System.Collections.Generic.List&lt;System.Int32&gt;&gt;; a type with no arguments adds
    /// nothing.
    /// </summary>
    private static void appendGenericArguments(System.Text.StringBuilder name, Type target)
    {
        var genericParameters = target.GetGenericArguments();
        if (genericParameters.Length == 0)
        {
            return;
        }

        name.Append('<');
        for (int i = 0; i < genericParameters.Length;++i)
        {
            if (i > 0)
            {
                name.Append(", ");
            }
        
            var param = genericParameters[i];
            name.Append(GetTypeNameForComparison(param));
        }
        name.Append('>');
    }
}

internal static class OperationCodeExtensions
{
    internal static bool IsBranchOperation(this OperationCode opCode)
    {
        // Counts conditional and unconditional branches, leave, switch, jmp and break as branch
        // operations, in both the short and long forms where both exist.
        return opCode == OperationCode.Br 
               || opCode == OperationCode.Br_S 
               || opCode == OperationCode.Brfalse 
               || opCode == OperationCode.Brfalse_S 
               || opCode == OperationCode.Brtrue 
               || opCode == OperationCode.Brtrue_S 
               || opCode == OperationCode.Jmp 
               || opCode == OperationCode.Beq 
               || opCode == OperationCode.Beq_S 
               || opCode == OperationCode.Bge 
               || opCode == OperationCode.Bge_S 
               || opCode == OperationCode.Bge_Un
               || opCode == OperationCode.Bge_Un_S
               || opCode == OperationCode.Bgt 
               || opCode == OperationCode.Bgt_S 
               || opCode == OperationCode.Bgt_Un
               || opCode == OperationCode.Bgt_Un_S 
               || opCode == OperationCode.Ble
               || opCode == OperationCode.Ble_S 
               || opCode == OperationCode.Ble_Un
               || opCode == OperationCode.Ble_Un_S
               || opCode == OperationCode.Blt 
               || opCode == OperationCode.Blt_S 
               || opCode == OperationCode.Blt_Un
               || opCode == OperationCode.Blt_Un_S
               || opCode == OperationCode.Bne_Un
               || opCode == OperationCode.Bne_Un_S
               || opCode == OperationCode.Break
               || opCode == OperationCode.Leave
               || opCode == OperationCode.Leave_S
               || opCode == OperationCode.Switch;
    }

    /// <summary>
    /// Returns the encoded byte size of one instruction, which is its opcode bytes plus its inline
    /// operand bytes; numberOfSwitchCases is used only for Switch.
    /// </summary>
    internal static UInt32 GetOperationSize(this OperationCode opCode, Int32 numberOfSwitchCases)
    {
        Int32 size = 0;
        bool isMacro = false;

        // The unsigned cast makes codes below 0xfe1f wrap to large values, so this single
        // comparison picks exactly the five codes 0xfe1f through 0xfe23, each counted as a fixed 5
        // bytes.
        if ((uint)((int) opCode - 0xfe1f) <= 4)
        {
            isMacro = true;
            size += 5;
        }
        
        if (!(isMacro))
        {
            // Codes below 0xfe00 take a one-byte opcode and the rest take two bytes.
            if ((int) opCode < 0xfe00)
            {
                ++size;
            }
            else
            {
                size += 2;
            }

            // Operand bytes are added for each listed opcode, and opcodes not listed add nothing.
            // For example, Ldc_I4_S is 1+1 = 2 bytes, Call is 1+4 = 5 and Ldc_I8 is 1+8 = 9.
            switch (opCode)
            {

                case OperationCode.Ldarg_S:
                case OperationCode.Ldarga_S:
                case OperationCode.Starg_S:
                case OperationCode.Ldloc_S:
                case OperationCode.Ldloca_S:
                case OperationCode.Stloc_S:
                case OperationCode.Unaligned_:
                case OperationCode.No_:
                case OperationCode.Ldc_I4_S:
                case OperationCode.Br_S:
                case OperationCode.Brfalse_S:
                case OperationCode.Brtrue_S:
                case OperationCode.Beq_S:
                case OperationCode.Bge_S:
                case OperationCode.Bgt_S:
                case OperationCode.Ble_S:
                case OperationCode.Blt_S:
                case OperationCode.Bne_Un_S:
                case OperationCode.Bge_Un_S:
                case OperationCode.Bgt_Un_S:
                case OperationCode.Ble_Un_S:
                case OperationCode.Blt_Un_S:
                case OperationCode.Leave_S:
                    ++size;
                    break;
                case OperationCode.Ldarg:
                case OperationCode.Ldarga:
                case OperationCode.Starg:
                case OperationCode.Ldloc:
                case OperationCode.Ldloca:
                case OperationCode.Stloc:
                    size += 2;
                    break;
                case OperationCode.Ldc_I4:
                case OperationCode.Jmp:
                case OperationCode.Call:
                case OperationCode.Calli:
                case OperationCode.Callvirt:
                case OperationCode.Cpobj:
                case OperationCode.Ldobj:
                case OperationCode.Ldstr:
                case OperationCode.Newobj:
                case OperationCode.Castclass:
                case OperationCode.Isinst:
                case OperationCode.Unbox:
                case OperationCode.Ldfld:
                case OperationCode.Ldflda:
                case OperationCode.Stfld:
                case OperationCode.Ldsfld:
                case OperationCode.Ldsflda:
                case OperationCode.Stsfld:
                case OperationCode.Stobj:
                case OperationCode.Box:
                case OperationCode.Newarr:
                case OperationCode.Ldelema:
                case OperationCode.Ldelem:
                case OperationCode.Stelem:
                case OperationCode.Unbox_Any:
                case OperationCode.Refanyval:
                case OperationCode.Mkrefany:
                case OperationCode.Ldtoken:
                case OperationCode.Ldftn:
                case OperationCode.Ldvirtftn:
                case OperationCode.Initobj:
                case OperationCode.Constrained_:
                case OperationCode.Sizeof:
                    size += 4;
                    break;
                case OperationCode.Br:
                case OperationCode.Brfalse:
                case OperationCode.Brtrue:
                case OperationCode.Beq:
                case OperationCode.Bge:
                case OperationCode.Bgt:
                case OperationCode.Ble:
                case OperationCode.Blt:
                case OperationCode.Bne_Un:
                case OperationCode.Bge_Un:
                case OperationCode.Bgt_Un:
                case OperationCode.Ble_Un:
                case OperationCode.Blt_Un:
                case OperationCode.Leave:
                    size += 4;
                    break;
                case OperationCode.Ldc_I8:
                    size += 8;
                    break;
                case OperationCode.Ldc_R4:
                    size += 4;
                    break;
                case OperationCode.Ldc_R8:
                    size += 8;
                    break;
                case OperationCode.Switch:
                    // A switch holds a 4-byte count and then a 4-byte offset for each case, so
                    // with 3 cases the size is 1 + 4 + 12 = 17 bytes.
                    size += 4 + (4 * numberOfSwitchCases);
                    break;
            }
        }
        return (UInt32) size;
    }
}

internal static class OperationListExtensions
{
    /// <summary>
    /// Adds up the sizes of the operations before the first one that is the same object as
    /// operation, which gives its byte offset from the start of the method; for [Nop, Ldc_I4_S,
    /// Call] the offset of Call is 1 + 2 = 3. If operation is not in the list, the total size of
    /// all operations is returned.
    /// </summary>
    internal static UInt32 GetOffsetOf(this List<IOperation> @this, IOperation operation)
    {
        UInt32 positionInMethod = 0;
        foreach(var mop in @this)
        {
            if (mop == operation)
                break;
            // A Switch's Value is read as an array whose length is the number of cases.
            var size = (mop.OperationCode == OperationCode.Switch)
                ? mop.OperationCode.GetOperationSize((mop.Value as Array).Length)
                : mop.OperationCode.GetOperationSize(0);

            positionInMethod += size;
        }
        return positionInMethod;
    }
}

internal static class MethodBodySizeExtensions
{
    internal static uint GetInstructionSize(this MethodBody @this)
    {
        // A null body, an abstract method or a body without an operation list gives 0.
        if (@this == null || @this.MethodDefinition.IsAbstract || @this.Operations == null)
            return 0;

        uint size = 0;
        foreach (var il in @this.Operations)
        {
            // The length of a uint[] value is used as the switch case count; any other value
            // counts as 0 cases.
            size += il.OperationCode.GetOperationSize((il.Value != null && il.Value is uint[]) ? ((uint[])il.Value).Length : 0);
        }

        return size;
    }
}

/// <summary>
/// Holds one operation that is fixed at construction; the setter is private and only the
/// constructor calls it.
/// </summary>
internal class OperationWrapper
{
    private IOperation operation;

    public OperationWrapper(IOperation operation)
    {
        SetOperation(operation);
    }

    public IOperation GetOperation()
    {
        return operation;
    }

    private void SetOperation(IOperation value)
    {
        operation = value;
    }
}

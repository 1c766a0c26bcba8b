/*
 * Rewrites the IL of instance property accessors with the Microsoft.Cci mutable code model by
 * putting a guard at the start of each getter and setter. GenerateCode picks the getter or setter
 * path. Both paths insert a prologue that computes a flag into a new bool local, then a block from
 * CreateConditionalOperations that runs only when the flag is true. In a getter that block can
 * return a value fetched through a method on the containing type, and values met in the original
 * body are also passed to a store method. In a setter the block can return early, or store the
 * incoming value and then fall through to the original body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Each instance is built once with the driver context, and its constructor lookups are reused for
/// every accessor it rewrites.
/// </summary>
class PropertyAccessorGenerator : CodeModifierBase
{
    /// <summary>
    /// Property on a driver type whose getter is called with a plain call in every inserted
    /// prologue, right after the containing type's flag property.
    /// </summary>
    private IPropertyDefinition GetterPropertyDef { get; set; }
    /// <summary>
    /// Second driver-type property whose getter is called in the prologue; its value is the one
    /// compared with 1.
    /// </summary>
    private IPropertyDefinition SetterPropertyDef { get; set; }
    /// <summary>
    /// System.Object, used as the parameter type when the containing type's helper methods are
    /// looked up by signature.
    /// </summary>
    private ITypeDefinition ObjectTypeDef { get; set; }
    private Microsoft.Cci.Immutable.ManagedPointerType ObjectPointerType { get; set; }

    internal PropertyAccessorGenerator(IDriverContext codeGeneratorHost, TaskLoggingHelper log)
        : base(codeGeneratorHost, log)
    {
        // The names are looked up case-insensitively by FindProperty, so the result is null when
        // no member matches.
        GetterPropertyDef = FindProperty(CodeGenerator.CciDriverTypes.PropertyFieldUnsafeGetter(), CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓒᓝᒸᓙᓝᓒᓘᓗᓜ")));
        SetterPropertyDef = FindProperty(CodeGenerator.CciDriverTypes.PropertyFieldUnsafeSetter(), CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓊᓌᓑᓒᓗᓐᒮᓗᓊᓋᓕᓎᓍ")));
        ObjectTypeDef = CodeGenerator.MsCorLib.SystemObject.ResolvedType;
        // Managed pointer to System.Object, built from the same intern factory as the other
        // metadata.
        ObjectPointerType = Microsoft.Cci.Immutable.ManagedPointerType.GetManagedPointerType(ObjectTypeDef, CodeGenerator.MetadataHost.InternFactory);
    }

    /// <summary>
    /// Returns the first property among the members matching name with ignoreCase set to true, or
    /// null if there is none. Callers read .Getter on the result without checking it.
    /// </summary>
    private IPropertyDefinition FindProperty(ITypeDefinition definition, IName name)
    {
        return definition.GetMembersNamed(name, true).OfType<IPropertyDefinition>().FirstOrDefault();
    }

    /// <summary>
    /// Runs for each method body that the base class hands over. Only the accessors of an instance
    /// PropertyDefinition are rewritten; any other member, or a method that is neither the getter
    /// nor the setter, is left unchanged.
    /// </summary>
    protected sealed override void GenerateCode(MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        PropertyDefinition prop = memberDef as PropertyDefinition;

        // The static check matters because the inserted code loads argument 0 as the instance.
        if (prop == null || PropertyDefinitionExtensions.IsStaticProperty(prop) || (prop.Getter == null && prop.Setter == null))
            return;

        if (method == prop.Getter)
        {
            methodBody.MaxStack += 2;                        // 2 more args on stack to call
            GenerateGetterCode(methodBody, operations, method, prop);

        }
        else if (method == prop.Setter)
        {
            methodBody.MaxStack += 2;                        // 2 more args on stack to call;
            GenerateSetterCode(methodBody, operations, method, prop);
        }
    }

    /// <summary>
    /// Inserts the flag prologue at the start of the body, then the guarded early-return block. It
    /// then instruments the original code so that selected operations hand their value to the store
    /// method.
    /// </summary>
    private void GenerateGetterCode(MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, IPropertyDefinition prop)
    {
        // The first and last original operations are captured before anything is inserted. They
        // are kept as object references, not indices, because the insertions below shift every
        // index.
        IOperation globalRet = operations[0];
        IOperation globalLast = operations[operations.Count - 1];

        int insertIndex = 0;

        if (methodBody.LocalVariables == null)
            methodBody.LocalVariables = new List<ILocalDefinition>();
        // Locals are zero-initialised, so the new object local used as an out target starts as
        // null and the bool flag starts as false.
        methodBody.LocalsAreZeroed = true;


        // Flag and helper methods are resolved on the driver type that corresponds to the
        // accessor's declaring type, not on the declaring type itself.
        ITypeDefinition containingType = ResolveDriverType(methodBody.MethodDefinition.ContainingTypeDefinition.ResolvedType);

        IPropertyDefinition isInitedProperty = FindProperty(containingType, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓎᓜᓜᓒᓘᓗ")));

        LocalDefinition localIsInitedValue = new LocalDefinition() { Type = CodeGenerator.MsCorLib.SystemBoolean };
        methodBody.LocalVariables.Add(localIsInitedValue);

        // Prologue: load this, call the flag property's getter, then call the two driver-type
        // getters.
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Callvirt, Value = isInitedProperty.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Call, Value = GetterPropertyDef.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Call, Value = SetterPropertyDef.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        // The last value pushed is compared with 1 and the 0/1 result goes into the flag local.
        // For example, a value of 1 gives 1, so the guarded block runs; a value of 0 gives 0, so
        // brfalse skips to the trailing nop and the original body runs unchanged.
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ldc_I4_1, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ceq, Location = SourceDummy.PrimarySourceLocation });
    
        // isInited = (bool)
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Stloc, Value = localIsInitedValue, Location = SourceDummy.PrimarySourceLocation });


        List<IOperation> uninitedOperations = CreateUnsafeGetterOperations(containingType, methodBody, prop.Type.ResolvedType);

        List<IOperation> conditionalOperations = CreateConditionalOperations(methodBody, localIsInitedValue, uninitedOperations);

        // Inserted directly after the seven prologue operations, so the guard runs before any
        // original code.
        operations.InsertRange(insertIndex++, conditionalOperations);


        ITypeDefinition propType = prop.Type.ResolvedType;

        // One local of the property's type is shared by every store sequence in this getter.
        LocalDefinition localField = new LocalDefinition() { Type = propType };
        methodBody.LocalVariables.Add(localField);

        // GetRangeBetween works from the captured original first and last operations, so none of
        // the inserted prologue or guard code is included.
        List<IOperation> getResultLoadOperations = GetRangeBetween(operations, globalRet, globalLast);

        foreach (IOperation getResultLoadOperation in getResultLoadOperations)
        {
            // A fresh list is built on each pass, so no Operation instance appears at two places
            // in the body.
            List<Operation> storeGetterResultOperations = CreateReadFieldGetterOperations(containingType, methodBody, localField, propType);
            InsertCodeAfter(operations, getResultLoadOperation, storeGetterResultOperations);
        }
    }

    /// <summary>
    /// Same flag prologue as the getter. The guarded block here checks the incoming value and
    /// either returns before the original setter body or stores the value and lets the body run.
    /// </summary>
    private void GenerateSetterCode(MethodBody methodBody, List<IOperation> operations, IMethodDefinition method, IPropertyDefinition prop)
    {
        // Guarantees the body holds at least one operation before anything is inserted at index 0.
        if (operations.Count == 0)
            operations.Add(new Operation() { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation });
        int insertIndex = 0;

        if (methodBody.LocalVariables == null)
            methodBody.LocalVariables = new List<ILocalDefinition>();
        methodBody.LocalsAreZeroed = true;


        ITypeDefinition containingType = ResolveDriverType(methodBody.MethodDefinition.ContainingTypeDefinition.ResolvedType);

        IPropertyDefinition isInitedProperty = FindProperty(containingType, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓎᓜᓜᓒᓘᓗ")));

        LocalDefinition localIsInitedValue = new LocalDefinition() { Type = CodeGenerator.MsCorLib.SystemBoolean };
        methodBody.LocalVariables.Add(localIsInitedValue);

        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ldarg_0, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Callvirt, Value = isInitedProperty.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Call, Value = GetterPropertyDef.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Call, Value = SetterPropertyDef.Getter.ResolvedMethod, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ldc_I4_1, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Ceq, Location = SourceDummy.PrimarySourceLocation });
        operations.Insert(insertIndex++, new Operation() { OperationCode = OperationCode.Stloc, Value = localIsInitedValue, Location = SourceDummy.PrimarySourceLocation });

        // In an instance setter, argument 1 is the value being assigned; argument 0 is this.
        Operation argLoadOperation = new Operation() { OperationCode = OperationCode.Ldarg_1, Location = SourceDummy.PrimarySourceLocation };
        List<IOperation> uninitedOperations = CreateUnsafeSetterOperations(containingType, methodBody, prop.Type.ResolvedType, argLoadOperation);
        List<IOperation> conditionalOperations = CreateConditionalOperations(methodBody, localIsInitedValue, uninitedOperations);
        // Inserted after the seven prologue operations, before the original setter code.
        operations.InsertRange(insertIndex++, conditionalOperations);
    }

    /// <summary>
    /// Create conditional operations
    /// if (localIsInitedValue) uninitedOperations
    /// </summary>
    /// <param name="methodBody"></param>
    /// <param name="localIsInitedValue"></param>
    /// <param name="uninitedOperations"></param>
    /// <returns></returns>
    private List<IOperation> CreateConditionalOperations(MethodBody methodBody, LocalDefinition localIsInitedValue, List<IOperation> uninitedOperations)
    {
        // Produces: ldloc flag, brfalse to a trailing nop, the given operations, then the nop. The
        // wrapped body therefore runs only when the flag holds 1.
        List<IOperation> conditionalOperations = new List<IOperation>();
        Operation uninitedConditionDummyEnd = new Operation() { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
        // The branch target is an OperationWrapper around the nop, which is appended last so the
        // skip lands just past the block.
        OperationWrapper uninitedEndTarget = new OperationWrapper(uninitedConditionDummyEnd);
        conditionalOperations.Add(new Operation() { OperationCode = OperationCode.Ldloc, Value = localIsInitedValue, Location = SourceDummy.PrimarySourceLocation });
        conditionalOperations.Add(new Operation() { OperationCode = OperationCode.Brfalse, Value = uninitedEndTarget, Location = SourceDummy.PrimarySourceLocation });
        conditionalOperations.AddRange(uninitedOperations);
        conditionalOperations.Add(uninitedConditionDummyEnd);
        return conditionalOperations;
    }

    /// <summary>
    /// Emits: this.conditionMethod(value); if it returns true, ret; otherwise
    /// this.storeValueMethod(value), then execution falls through. Value-type property values are
    /// boxed because both methods take object.
    /// </summary>
    private List<IOperation> CreateUnsafeSetterOperations(ITypeDefinition definition, MethodBody methodBody, ITypeDefinition returnType, IOperation argLoadOperation)
    {
        List<IOperation> unsafeSetterOperations = new List<IOperation>();
        bool returnTypeIsValueType = !returnType.IsReferenceType;

        // Both helpers are looked up on the driver type by name with a single object parameter;
        // the two lookups use different helper classes.
        IMethodDefinition conditionMethod = TypeDefinitionHelpers.GetMatchingMethod(definition, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓊᓌᓑᓎᒬᓘᓗᓝᓊᓒᓗᓜᒿᓊᓕᓞᓎ")), new ITypeReference[]
        {
            ObjectTypeDef
        });
        IMethodDefinition storeValueMethod = TypeHelper.GetMethod(definition, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓙᓍᓊᓝᓎᒬᓊᓌᓑᓎᒿᓊᓕᓞᓎ")), new ITypeReference[]
        {
            ObjectTypeDef
        });

        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldarg_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        // The caller passes the instruction that loads the incoming value, so it is emitted only
        // once, here.
        unsafeSetterOperations.Add(argLoadOperation);

        if (returnTypeIsValueType)
        {
            unsafeSetterOperations.Add(new Operation()
            {
                OperationCode = OperationCode.Box,
                Value = returnType,
                Location = SourceDummy.PrimarySourceLocation
            });
        }

        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Callvirt,
            Value = conditionMethod,
            Location = SourceDummy.PrimarySourceLocation
        });

        Operation retDummyStart = new Operation() { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
        OperationWrapper retEndTarget = new OperationWrapper(retDummyStart);

        // Comparing the call result with 0 turns false into 1, so brtrue jumps past the ret when
        // the check fails. For example, a result of 0 gives ceq 1, the branch is taken and the
        // value is stored; a result of 1 gives ceq 0, no branch, and the setter returns.
        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldc_I4_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ceq,
            Location = SourceDummy.PrimarySourceLocation
        });

        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Brtrue,
            Value = retEndTarget,
            Location = SourceDummy.PrimarySourceLocation
        });

        // An early ret from a void setter, so nothing needs to remain on the stack.
        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ret,
            Location = SourceDummy.PrimarySourceLocation
        });

        // jump destination when the conditional call returned false
        unsafeSetterOperations.Add(retDummyStart);
        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldarg_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        // A new Ldarg_1 is created here instead of reusing argLoadOperation, because one operation
        // instance cannot sit at two places in the body.
        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldarg_1,
            Location = SourceDummy.PrimarySourceLocation
        });

        if (returnTypeIsValueType)
        {
            unsafeSetterOperations.Add(new Operation()
            {
                OperationCode = OperationCode.Box,
                Value = returnType,
                Location = SourceDummy.PrimarySourceLocation
            });
        }

        unsafeSetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Callvirt,
            Value = storeValueMethod,
            Location = SourceDummy.PrimarySourceLocation
        });

        return unsafeSetterOperations;
    }

    /// <summary>
    /// Emits: call a helper on the driver type with the address of a new object local; if it
    /// returns true, load that local, convert it to the property type and return it; otherwise
    /// continue at a trailing nop into the original getter.
    /// </summary>
    private List<IOperation> CreateUnsafeGetterOperations(ITypeDefinition definition, MethodBody methodBody, ITypeDefinition returnType)
    {
        if (methodBody.LocalVariables == null)
            methodBody.LocalVariables = new List<ILocalDefinition>();
        methodBody.LocalsAreZeroed = true;

        List<IOperation> unsafeGetterOperations = new List<IOperation>();
        // Castclass is used for reference types and Unbox_Any for value types, so the object from
        // the local becomes a value of the declared property type before ret.
        OperationCode unbox = returnType.IsReferenceType ? OperationCode.Castclass : OperationCode.Unbox_Any;
        IMethodDefinition getUnsafeProperty = TypeDefinitionHelpers.GetMatchingMethod(definition, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒰᓎᓝᒬᓊᓌᓑᓎᒿᓊᓕᓞᓎ")), new ITypeReference[]
        {
            ObjectTypeDef
        });

        Operation retDummyStart = new Operation() { OperationCode = OperationCode.Nop, Location = SourceDummy.PrimarySourceLocation };
        OperationWrapper retEndTarget = new OperationWrapper(retDummyStart);

        // Each call adds its own object local, whose address is passed to the helper as the target
        // for the fetched value.
        LocalDefinition getUnsafeLocalDefinition = new LocalDefinition() { Type = ObjectTypeDef };
        methodBody.LocalVariables.Add(getUnsafeLocalDefinition);

        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldarg_0,
            Location = SourceDummy.PrimarySourceLocation
        });
        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldloca,
            Value = getUnsafeLocalDefinition,
            Location = SourceDummy.PrimarySourceLocation
        });
        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Callvirt,
            Value = getUnsafeProperty,
            Location = SourceDummy.PrimarySourceLocation
        });

        // ceq with 0 inverts the boolean result, so brtrue skips the early return exactly when the
        // helper returned false.
        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldc_I4_0,
            Location = SourceDummy.PrimarySourceLocation
        });

        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ceq,
            Location = SourceDummy.PrimarySourceLocation
        });
        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Brtrue,
            Value = retEndTarget,
            Location = SourceDummy.PrimarySourceLocation
        });

        
        // return ((PropertyType)(value);
        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldloc,
            Value = getUnsafeLocalDefinition,
            Location = SourceDummy.PrimarySourceLocation
        });

        unsafeGetterOperations.Add(new Operation()
        {
            OperationCode = unbox,
            Value = returnType,
            Location = SourceDummy.PrimarySourceLocation
        });
        unsafeGetterOperations.Add(new Operation()
        {                
            OperationCode = OperationCode.Ret,
            Location = SourceDummy.PrimarySourceLocation
        });

        // Branch target for the false case; after it, control reaches the original getter code.
        unsafeGetterOperations.Add(retDummyStart);

        return unsafeGetterOperations;
    }

    /// <summary>
    /// Builds a sequence to insert right after an operation that leaves a value of the property
    /// type on the stack. It saves the value to the local, calls this.storeValueMethod with it
    /// (boxed for value types), then reloads it, so the stack is the same as before the insertion.
    /// </summary>
    private List<Operation> CreateReadFieldGetterOperations(ITypeDefinition definition, MethodBody methodBody, LocalDefinition localField, ITypeDefinition returnType)
    {
        List<Operation> getFiedldValueOperations = new List<Operation>();
        bool returnTypeIsValueType = !returnType.IsReferenceType;
        // This lookup passes MsCorLib's System.Object reference rather than the resolved
        // ObjectTypeDef used in the setter path.
        IMethodDefinition storeValueMethod = TypeHelper.GetMethod(definition, CodeGenerator.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓙᓍᓊᓝᓎᒬᓊᓌᓑᓎᒿᓊᓕᓞᓎ")), new ITypeReference[]
        {
            CodeGenerator.MsCorLib.SystemObject
        });

        // The value is saved first because the call below consumes its copy on the stack.
        getFiedldValueOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Stloc,
            Value = localField,
            Location = SourceDummy.PrimarySourceLocation
        });

        getFiedldValueOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldarg_0,
            Location = SourceDummy.PrimarySourceLocation
        });

        getFiedldValueOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldloc,
            Value = localField,
            Location = SourceDummy.PrimarySourceLocation
        });

        if (returnTypeIsValueType)
        {
            getFiedldValueOperations.Add(new Operation()
            {
                OperationCode = OperationCode.Box,
                Value = returnType,
                Location = SourceDummy.PrimarySourceLocation
            });
        }

        getFiedldValueOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Callvirt,
            Value = storeValueMethod,
            Location = SourceDummy.PrimarySourceLocation
        });

        // The reload restores the value that the following original operation expects on the
        // stack.
        getFiedldValueOperations.Add(new Operation()
        {
            OperationCode = OperationCode.Ldloc,
            Value = localField,
            Location = SourceDummy.PrimarySourceLocation
        });

        return getFiedldValueOperations;
    }

}

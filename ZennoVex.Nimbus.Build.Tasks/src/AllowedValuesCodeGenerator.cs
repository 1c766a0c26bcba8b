using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;
using ZennoVex.Nimbus.Build.Tasks;

/// <summary>
/// Provides a base implementation for code generators that create range checks for property setters.
/// </summary>
internal class AllowedValuesCodeGenerator : PropertyCodeGeneratorBase
{
    /// <summary>Creates new instance of <see cref="AllowedValuesCodeGenerator"/> type.</summary>
    internal AllowedValuesCodeGenerator(IDriverContext codeGeneratorHost, TaskLoggingHelper log) : base(codeGeneratorHost, log)
    {
    }

    protected override ITypeDefinition CciAttributeType
    {
        get { return DriverContext.CciDriverTypes.AllowedValuesAttribute; }
    }

    /// <summary>
    /// Defaults to true; when true, each allowed value is converted once before emission, and the
    /// argument's address rather than its value is loaded for the error-name call.
    /// </summary>
    protected virtual bool AllowedValuesAreNumeric
    {
        get { return true; }
    }

    protected virtual ConversionOpcodeSet GetTypeSpecificOperations(ITypeDefinition typeDef)
    {
        return OpcodeTable.GetOpcodeSet(typeDef);
    }

    /// <summary>
    /// Numeric allowed values are sorted ascending, so the generated array is always in increasing
    /// order whatever order the attribute declared them in.
    /// </summary>
    protected virtual IList GetAllowedValues(CustomAttributeBase attrProperties)
    {
        return ((NumericListAttributeView)attrProperties).GetCoordinates.OrderBy(v => v).ToList();
    }

    /// <param name="allowedValues">List of range attribute constant values.</param>
    /// <param name="index">Index of range attribute constant value.</param>
    /// <param name="typeSpecificOpcodes">Opcodes specific for the property type.</param>
    protected virtual object GetAllowedValueConstant(IList allowedValues, int index, ConversionOpcodeSet typeSpecificOpcodes)
    {
        // The value is cast to double first, so every entry in the list must be a boxed double or
        // the cast throws.
        return typeSpecificOpcodes.Converter((double)allowedValues[index]);
    }

    protected virtual List<AllowedValueCheck> GetRangeChecks(PropertyDefinition property)
    {
        return CollectMatchingAttributes<AllowedValueCheck, NumericListAttributeView>(property, CciAttributeType, a => new NumericListAttributeView(a), GenerateRangeCheck).ToList();
    }

    /// <summary>
    /// Sealed so that derived generators change only the value sources and the conversion, never
    /// the shape of the emitted IL.
    /// </summary>
    protected sealed override void GenerateCode(MethodBody body, List<IOperation> bodyOperations, IMethodDefinition method, ITypeDefinitionMember memberDef)
    {
        var propertyDef = memberDef as PropertyDefinition;

        // Only instance setters of supported types get checks; getters, static properties and
        // unsupported types leave the body unchanged.
        if (!IsSetterSupported(propertyDef, method))
        {
            return;
        }

        // insertPos only grows, so every Insert call appends, and the emitted sequence follows the
        // order of the calls below.
        var insertPos = 0;
        var accessCheckOps = new List<Operation>();

        // A dummy label that doesn't do anything, but makes below code cleaner.
        Operation labelDummy = new Operation
            {
                OperationCode = OperationCode.Nop,
                Location = SourceDummy.PrimarySourceLocation
            };
        // The shared end label is inserted after every per-attribute block, so a passing check
        // jumps past all later attribute checks for this setter.
        var endOfValueCheckLabel = new OperationWrapper(labelDummy);

        ConversionOpcodeSet typeSpecificOpcodes = GetTypeSpecificOperations(propertyDef.Type.ResolvedType);
        foreach (AllowedValueCheck rangeCheck in GetRangeChecks(propertyDef))
        {
            // A dummy label that doesn't do anything, but makes below code cleaner.
            var sublabelDummy = new Operation
            {
                OperationCode = OperationCode.Nop,
                Location = SourceDummy.PrimarySourceLocation
            };
            var endOfThisRangeCheckLabel = new OperationWrapper(sublabelDummy);

            // A dummy label that doesn't do anything, but makes below code cleaner.
            var asublabelDummy = new Operation
            {
                OperationCode = OperationCode.Nop,
                Location = SourceDummy.PrimarySourceLocation
            };
            var endOfThisRangeCheckThrowLabel = new OperationWrapper(asublabelDummy);

            IList allowedValues = rangeCheck.AllowedValues;

            if (AllowedValuesAreNumeric)
            {
                // The results are discarded; this loop converts each value before any IL is
                // emitted, so a value the converter rejects fails here.
                for (int i = 0; i < allowedValues.Count; i++)
                {
                    typeSpecificOpcodes.Converter((double)allowedValues[i]);
                }
            }

            IMethodDefinition accessAllowedMethod = FindAccessorMethod(method, rangeCheck.AttributeName);
            // When an accessor exists for this attribute name, a false result skips this
            // attribute's whole check, including the coercion and the throw.
            if (accessAllowedMethod != null)
            {
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldarg_0,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldstr,
                    Value = rangeCheck.AttributeName,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Callvirt,
                    Value = accessAllowedMethod,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldc_I4_0,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ceq,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Brtrue,
                    Value = endOfThisRangeCheckThrowLabel,
                    Location = SourceDummy.PrimarySourceLocation
                });
            }

            // Each attribute adds its own array local, so a setter with N attributes gains N
            // locals.
            var vector = Vector.GetVector(propertyDef.Type.ResolvedType, DriverContext.MetadataHost.InternFactory);
            var array = new LocalDefinition { Type = vector };
            if (body.LocalVariables == null)
            {
                body.LocalVariables = new List<ILocalDefinition>();
            }
            // Zeroed locals leave the new array local null until the stloc below stores into it.
            body.LocalsAreZeroed = true;
            body.LocalVariables.Add(array);

            // Builds an array of the property's type with the allowed values in list order; with
            // an empty list this is a zero-length array.
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldc_I4,
                Value = allowedValues.Count,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Newarr,
                Value = vector,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Stloc,
                Value = array,
                Location = SourceDummy.PrimarySourceLocation
            });

            for (int i = 0; i < allowedValues.Count; i++)
            {
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldloc,
                    Value = array,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldc_I4,
                    Value = i,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = typeSpecificOpcodes.LoadOpcode,
                    Value = GetAllowedValueConstant(allowedValues, i, typeSpecificOpcodes),
                    Location = SourceDummy.PrimarySourceLocation
                });                    
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = typeSpecificOpcodes.StoreOpcode,
                    Location = SourceDummy.PrimarySourceLocation
                });
            }

            IMethodDefinition coerceMethod;
            // The same parameter list is used to find both the coerce method and the check method,
            // so both must take exactly (double, property type, property-type array).
            ITypeReference[] coerceMethodParams = new ITypeReference[] { DriverContext.MsCorLib.SystemFloat64, propertyDef.Type, vector };
            ITypeDefinition containingTypeDef = ResolveDriverType(method.ContainingTypeDefinition.ResolvedType);
            CoercionStyle coercionStyle = rangeCheck.Coercion; 
            // Any coercion style other than Up or Down skips coercion, and the raw assigned value
            // is checked.
            if (coercionStyle == CoercionStyle.Up || coercionStyle == CoercionStyle.Down)
            {
                string methodCoerceName = coercionStyle == CoercionStyle.Up ?
                    ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓘᓎᓛᓌᓎᒾᓙ") :
                    ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓘᓎᓛᓌᓎᒭᓘᓠᓗ");
                coerceMethod =
                    TypeHelper.GetMethod(containingTypeDef,
                        DriverContext.MetadataHost.NameTable.GetNameFor(methodCoerceName), coerceMethodParams);

                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldarg_0,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Call,
                    Value = ContextValueGetter,
                    Location = SourceDummy.PrimarySourceLocation
                });

                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldarg_1,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldloc,
                    Value = array,
                    Location = SourceDummy.PrimarySourceLocation
                });
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Callvirt,
                    Value = coerceMethod,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // The coerced result overwrites the setter's value argument, so the original
                // setter body later stores the coerced value.
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Starg,
                    Value = method.Parameters.First(),
                    Location = SourceDummy.PrimarySourceLocation
                });
            }

            // This lookup is made for every attribute, whether or not coercion ran.
            IMethodDefinition checkAllowedMethod = TypeHelper.GetMethod(containingTypeDef,
                    DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓜᒸᓗᓎᒸᓏ")), coerceMethodParams);

            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldarg_0,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Call,
                Value = ContextValueGetter,
                Location = SourceDummy.PrimarySourceLocation
            });

            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldarg_1,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldloc,
                Value = array,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Callvirt,
                Value = checkAllowedMethod,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldc_I4_0,
                Location = SourceDummy.PrimarySourceLocation
            });
            // The check result is compared with zero, so a false result branches to the throw
            // block and a true result falls through to the jump past all checks.
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ceq,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Brtrue,
                Value = endOfThisRangeCheckLabel,
                Location = SourceDummy.PrimarySourceLocation
            });
            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Br,
                Value = endOfValueCheckLabel,
                Location = SourceDummy.PrimarySourceLocation
            });

            // The throw block starts here; it is reached only through the branch taken when the
            // check returns false.
            accessCheckOps.Insert(insertPos++, sublabelDummy);

            accessCheckOps.Insert(insertPos++, new Operation
            {
                OperationCode = OperationCode.Ldstr,
                Value = ShiftedTextInterner.ShiftCharsAndIntern("ᓟᓊᓕᓞᓎ"),
                Location = SourceDummy.PrimarySourceLocation
            });

            IMethodDefinition getNameMethod = 
                TypeHelper.GetMethod(propertyDef.Type.ResolvedType, DriverContext.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓘᒼᓝᓛᓒᓗᓐ")), new ITypeReference[] { });

            // Numeric value types need the argument's address to call the instance method on them;
            // other types pass the argument value itself.
            if (AllowedValuesAreNumeric)
            {
                accessCheckOps.Insert(insertPos++, new Operation
                    {
                        OperationCode = OperationCode.Ldarga,
                        Value = method.Parameters.First(),
                        Location = SourceDummy.PrimarySourceLocation
                    });
            }
            else
            {
                accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldarg,
                    Value = method.Parameters.First(),
                    Location = SourceDummy.PrimarySourceLocation
                });
            }
            accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Call,
                    Value = getNameMethod,
                    Location = SourceDummy.PrimarySourceLocation
                });
            accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Ldloc,
                    Value = array,
                    Location = SourceDummy.PrimarySourceLocation
                });                
            accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Call,
                    Value = GetEnumConstructor,
                    Location = SourceDummy.PrimarySourceLocation
                });
            accessCheckOps.Insert(insertPos++, new Operation
                {
                    OperationCode = OperationCode.Throw,
                    Location = SourceDummy.PrimarySourceLocation
                });

            // Marks the end of this attribute's block, where the accessor branch lands when the
            // check is skipped.
            accessCheckOps.Insert(insertPos++, asublabelDummy);
        }
        // Placed after all blocks, so it is the target of every successful check's jump and falls
        // through into the original body.
        accessCheckOps.Insert(insertPos++, labelDummy);

        // An empty list of checks is still wrapped by the enabled test, which then falls straight
        // into the original body.
        InjectCheckOperations(body, bodyOperations, accessCheckOps);
    }

    private AllowedValueCheck GenerateRangeCheck(string attributeName, NumericListAttributeView attributeProps)
    {
        var rangeCheck = new AllowedValueCheck();
        rangeCheck.AttributeName = attributeName;
        rangeCheck.Coercion = attributeProps.CoercionStyle;
        rangeCheck.AllowedValues = GetAllowedValues(attributeProps);

        return rangeCheck;
    }

    protected class AllowedValueCheck
    {
        internal string AttributeName;
        internal CoercionStyle Coercion;
        internal IList AllowedValues;
    }
}

/*
 * Rewrites the CIL operation list of selected methods to add instrumentation. A derived class's
 * ShouldModify decides for each method whether to lock, with what timeout, whether to check for
 * disposal and whether to poll for errors. The constructor resolves, once, the core library and
 * driver assembly types and methods that the inserted calls refer to, looking up each name through
 * ShiftedTextInterner. GenerateCode puts prologue calls at the front of the list. When locking, it
 * also wraps the original body in a try/finally whose finally releases the acquired locks, and it
 * sends each point that GetBody reports through a saved return value and a leave. The helper
 * methods build the short call sequences that are spliced in at those points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Utilities;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

// Derived classes implement ShouldModify to decide how each method is instrumented.

internal abstract class InstrumentationCodeGenerator : CodeModifierBase {
    /// <summary>
    /// Resolved from the driver assembly reference and protected so derived classes can read it. It
    /// is also the parameter type used to pick the timed overload of the lock acquisition method.
    /// </summary>
    protected ITypeDefinition LockDefinition { get; private set; }
    private ITypeDefinition LocksAcquiredDefinition { get; set; }
    private ITypeDefinition VoidDefinition { get; set; }
    private IMethodDefinition ReleaseLocksMethod { get; set; }
    private IMethodDefinition LockConstructor { get; set; }
    private ITypeDefinition TimeoutType { get; set; }
    private IMethodDefinition TimeoutFromValueMethod { get; set; }

    /// <summary>
    /// GenerateCode calls this once per method. A false result leaves the method untouched, and the
    /// out values are read only when it returns true. A lockTimeout of exactly zero selects the
    /// parameterless lock acquisition overload; any other value goes through the timeout overload.
    /// </summary>
    protected abstract bool ShouldModify(IMethodDefinition methodDef, ITypeDefinitionMember memberDef, out bool useLock, out double lockTimeout, out bool performObjectDisposedCheck, out bool pollInstrumentErrors);

    internal InstrumentationCodeGenerator(IDriverContext codeGeneratorHost, TaskLoggingHelper log) : base(codeGeneratorHost, log) {
        // Takes the first unit reference of the CCI driver assembly that IsDriverAssembly accepts.
        // The LockDefinition lookup below resolves against that unit, so construction depends on
        // such a reference being present.
        IUnitReference driverAssemblyReference = Base.CciDriverAssembly.UnitReferences.FirstOrDefault(IsDriverAssembly);

        // Resolved from the core library, it is both the parameter type of LockConstructor and the
        // type on which TimeoutFromValueMethod is looked up.
        TimeoutType = Base.MsCorLib.GetType(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
                                            ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓒᓖᓎᒼᓙᓊᓗ")).ResolvedType;
        // Looked up by name and a single parameter type. The timeout sequence feeds it a double
        // loaded with ldc.r8 and passes its result straight to LockConstructor.
        TimeoutFromValueMethod =
            TypeHelper.GetMethod(TimeoutType, Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒯᓛᓘᓖᒶᓒᓕᓕᓒᓜᓎᓌᓘᓗᓍᓜ")),
                                 Base.MsCorLib.GetType(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
                                                       ShiftedTextInterner.ShiftCharsAndIntern("ᒭᓘᓞᓋᓕᓎ")).ResolvedType);

        LockDefinition =
            UnitHelper.FindType(Base.MetadataHost.NameTable, driverAssemblyReference.ResolvedUnit,
                                Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓟᓒᒗᒭᓛᓒᓟᓎᓛᒗᒹᓛᓎᓌᓒᓜᓒᓘᓗᒽᓒᓖᓎᒼᓙᓊᓗ"))
                                            .Value).ResolvedType;

        // Matched on a TimeoutType parameter, so newobj consumes exactly the value that
        // TimeoutFromValueMethod left on the stack.
        LockConstructor = TypeHelper.GetMethod(LockDefinition,
            Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒗᓌᓝᓘᓛ")), TimeoutType);

        // Type of the local that holds whatever the lock acquisition call returns; the finally
        // block tests that local against null before releasing.
        LocksAcquiredDefinition =
            Base.MsCorLib.GetType(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
                                  ShiftedTextInterner.ShiftCharsAndIntern("ᒲᒭᓒᓜᓙᓘᓜᓊᓋᓕᓎ")).ResolvedType;
        // Used only to recognise methods with no return value, which need no local to carry a
        // result past the finally block.
        VoidDefinition =
            Base.MsCorLib.GetType(ShiftedTextInterner.ShiftCharsAndIntern("ᒼᓢᓜᓝᓎᓖ"),
                                  ShiftedTextInterner.ShiftCharsAndIntern("ᒿᓘᓒᓍ")).ResolvedType;
        // Parameterless method on LocksAcquiredDefinition, called with callvirt on the stored
        // local inside the finally block.
        ReleaseLocksMethod = TypeHelper.GetMethod(LocksAcquiredDefinition,
            Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒭᓒᓜᓙᓘᓜᓎ")));
    }

    /// <summary>
    /// Create instrumentation code for a method
    /// </summary>
    protected sealed override void GenerateCode(Microsoft.Cci.MutableCodeModel.MethodBody body, List<IOperation> operations, IMethodDefinition method, ITypeDefinitionMember memberDef) {
        bool useLock;
        bool performObjectDisposedCheck;
        bool pollInstrumentErrors;
        double lockTimeout;

        // ShouldModify fills all four flags, and a false result returns before anything in body or
        // operations changes.
        if (!ShouldModify(method, memberDef, out useLock, out lockTimeout, out performObjectDisposedCheck, out pollInstrumentErrors)) {
            return;
        }

        // Get the first operation that normally starts the method. 
        var firstOriginalOperation = operations[0];

        // Get the last operation that is the end of the method.
        var lastOriginalOperation = operations[operations.Count - 1];

        // Insertion cursor at the front of the list. Each inserted prologue operation advances it,
        // so the next one lands after it and still before the original code.
        var offset = 0;

        // Adding local variables
        body.LocalsAreZeroed = true;

        // Set once an error poll has been placed inside the try region, so the general poll pass
        // at the end does not add a second one.
        var checksInserted = false;

        // Get the methods that we'll need to insert
        var typeDefinition = ResolveDriverType(method.ContainingTypeDefinition.ResolvedType);
        // These lookups run for every modified method, even when the matching flag is off, and
        // resolve against the driver type behind the method's containing type.
        var methodToCheckObjectDisposed = TypeHelper.GetMethod(typeDefinition,
            Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓑᓎᓌᓔᒭᓒᓜᓙᓘᓜᓎᓍ")));

        var methodToInvalidatePropertiesWithName = TypeHelper.GetMethod(typeDefinition,
            Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓟᓊᓕᓒᓍᓊᓝᓎᒬᓊᓌᓑᓎᒮᓗᓝᓛᓢ")), Base.MsCorLib.SystemString);
        // Empty unless the member has entries in CachedPropertyInvalidators and is either not a
        // property or a property reached through its own setter.
        var obtainLockInstructions = GetObtainLockInstructions(method, memberDef,
            methodToInvalidatePropertiesWithName);
        var methodToPollInstrumentErrors = TypeHelper.GetMethod(typeDefinition,
            Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒹᓘᓕᓕᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒮᓛᓛᓘᓛᓜ")));

        if (useLock) {
            // Two overloads share one name. This one is matched with no parameters and is used
            // when lockTimeout is zero; the next one takes a LockDefinition.
            var methodToObtainLockNoTimeout = TypeHelper.GetMethod(typeDefinition,
                Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒪᓌᓚᓞᓒᓛᓎᒵᓘᓌᓔ")));
            var methodToObtainLock = TypeHelper.GetMethod(typeDefinition,
                Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒪᓌᓚᓞᓒᓛᓎᒵᓘᓌᓔ")), LockDefinition);

            // Add locals for the return value and the acquired locks
            if (body.LocalVariables == null) {
                body.LocalVariables = new List<ILocalDefinition>();
            }

            // Null for void methods. Otherwise it is a local of the method's return type that
            // carries the result from each return point past the finally block, because a leave
            // empties the evaluation stack.
            LocalDefinition returnLocal;
            if (TypeHelper.TypesAreEquivalent(method.Type, VoidDefinition, false)) {
                returnLocal = null;
            } else {
                returnLocal = new LocalDefinition {
                    Type = method.Type
                };
                body.LocalVariables.Add(returnLocal);
            }
            
            var locksAcquiredDefinition = new LocalDefinition {
                Type = LocksAcquiredDefinition
            };
            body.LocalVariables.Add(locksAcquiredDefinition);
            
            // Example: a timeout of 0 emits ldarg.0, callvirt, stloc (three operations). A timeout
            // of 2.5 emits ldarg.0, ldc.r8 2.5, call, newobj, callvirt, stloc, so the lock object
            // is built from the converted timeout before the acquisition call.
            if (lockTimeout.Equals(0)) {
                // Insert 
                // ldarg.0
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Ldarg_0,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // callvirt
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Callvirt,
                    Value = methodToObtainLockNoTimeout,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // stloc <local>
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Stloc,
                    Value = locksAcquiredDefinition,
                    Location = SourceDummy.PrimarySourceLocation
                });
            } else {
                // Insert 
                // ldarg.0
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Ldarg_0,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // ldc.r8 
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Ldc_R8,
                    Value = lockTimeout,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // call
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Call,
                    Value = TimeoutFromValueMethod,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // newobj
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Newobj,
                    Value = LockConstructor,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // callvirt
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Callvirt,
                    Value = methodToObtainLock,
                    Location = SourceDummy.PrimarySourceLocation
                });
                // stloc <local>
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Stloc,
                    Value = locksAcquiredDefinition,
                    Location = SourceDummy.PrimarySourceLocation
                });
            }

            // Marks the end of the lock acquisition prologue. Acquisition therefore stays outside
            // the protected region, which starts at lockTryStart.
            operations.Insert(offset++, new DefaultOperation());

            // Index of the first operation in the try region. With no disposed check and no
            // invalidation calls, this is the first original operation.
            var lockTryStart = offset;
            if (performObjectDisposedCheck) {
                // Insert:
                // ldarg.0
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Ldarg_0,
                    Location = SourceDummy.PrimarySourceLocation,
                });
                // callvirt CheckObjectDisposed
                operations.Insert(offset++, new Operation {
                    OperationCode = OperationCode.Callvirt,
                    Value = methodToCheckObjectDisposed,
                    Location = SourceDummy.PrimarySourceLocation,
                });
            }
            
            // Insert invalidation code
            if (obtainLockInstructions.Count > 0) {
                // The invalidation calls sit inside the try after the disposed check, so the
                // finally still runs if either of them exits abnormally.
                operations.InsertRange(offset++, obtainLockInstructions);
            }

            // The try start, finally start, endfinally and post-finally operations are each
            // wrapped in an OperationWrapper. The last two wrappers are also used below as branch
            // and leave targets.
            new OperationWrapper(operations[lockTryStart]);
            var finallyStart = new PlaceholderOperation();
            new OperationWrapper(finallyStart);
            var endFinally = new EndFinallyOperation();
            var endFinallyTarget = new OperationWrapper(endFinally);
            var afterFinally = new DummyOperation();
            // The finally block appended next loads the locks local, compares it with null and
            // branches to endfinally when they are equal. Release is therefore called only when
            // acquisition stored a non-null value.
            var afterFinallyTarget = new OperationWrapper(afterFinally);

            // Release the acquired locks in the finally block
            operations.AddRange(new IOperation[] {
                finallyStart,
                new Operation {
                    OperationCode = OperationCode.Ldloc,
                    Value = locksAcquiredDefinition,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Ldnull,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Ceq,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Brtrue_S,
                    Value = endFinallyTarget,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Ldloc,
                    Value = locksAcquiredDefinition,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Callvirt,
                    Value = ReleaseLocksMethod,
                    Location = SourceDummy.PrimarySourceLocation
                },
                new Operation {
                    OperationCode = OperationCode.Nop,
                    Location = SourceDummy.PrimarySourceLocation
                },
                endFinally
            });

            // Each operation that GetBody yields is overwritten in place with a nop that keeps its
            // offset and location, so existing references to it still land there. It is then
            // followed by a stloc of the result, an optional error poll and a leave to
            // afterFinally.
            var returnOperations = GetBody(operations);
            if (returnOperations.Count > 0) {
                foreach (var op in returnOperations) {  
                    // Wipe out the original op by making it a no-op
                    (op as Operation).Copy(new Operation {
                        OperationCode = OperationCode.Nop,
                        Offset = op.Offset,
                        Location = op.Location
                    }, null);

                    // Insert the op after the no-op
                    var opIndex = operations.IndexOf(op) + 1;

                    // For a non-void method, the value on the stack at this point is stored into
                    // returnLocal, and opIndex moves past the stloc so the poll and the leave
                    // follow it.
                    if (returnLocal != null) {
                        // Store the return value in the local
                        var stlocOp = new Operation {
                            OperationCode = OperationCode.Stloc,
                            Value = returnLocal, 
                            Location = SourceDummy.PrimarySourceLocation
                        };
                        operations.Insert(operations.IndexOf(op) + 1, stlocOp);

                        // Rebase opIndex to just after the stloc
                        opIndex = operations.IndexOf(stlocOp) + 1;
                    }

                    if (pollInstrumentErrors) {
                        // The poll runs inside the try after the result is saved, so the locks are
                        // still held while it runs and the finally releases them however it exits.
                        var errorTestInstrs = GetInstructionsForErrorPoll(method, memberDef, methodToPollInstrumentErrors);
                        if (errorTestInstrs.Count > 0) {
                            operations.InsertRange(opIndex, errorTestInstrs);
                            checksInserted = true;
                            opIndex += errorTestInstrs.Count;
                        }
                    }

                    var leaveOp = new Operation {
                        OperationCode = OperationCode.Leave,
                        Value = afterFinallyTarget,
                        Location = SourceDummy.PrimarySourceLocation
                    };
                    // Leave exits the protected region, running the finally, and continues at
                    // afterFinally. A ret cannot appear inside a try block in CIL.
                    operations.Insert(opIndex, leaveOp);
                }
            } else {
                // Insert leave before the finally block
                var finallyStartIndex = operations.IndexOf(finallyStart);

                // When GetBody yields nothing, the original code runs on to the end of the list,
                // so the poll and a single leave are placed just before finallyStart.
                if (pollInstrumentErrors) {
                    var errorTestInstrs = GetInstructionsForErrorPoll(method, memberDef, methodToPollInstrumentErrors);
                    if (errorTestInstrs.Count > 0) {
                        operations.InsertRange(finallyStartIndex, errorTestInstrs);
                        checksInserted = true;
                        finallyStartIndex += errorTestInstrs.Count;
                    }
                }

                var leaveOp = new Operation {
                    OperationCode = OperationCode.Leave,
                    Value = afterFinallyTarget,
                    Location = SourceDummy.PrimarySourceLocation
                };
                operations.Insert(finallyStartIndex, leaveOp);
            }

            // Epilogue reached only through the leave operations: it reloads the saved result if
            // there is one and returns.
            operations.Add(afterFinally);
            
            // Add return if needed
            if (returnLocal != null) {
                operations.Add(new Operation {
                    OperationCode = OperationCode.Ldloc,
                    Value = returnLocal, 
                    Location = SourceDummy.PrimarySourceLocation
                });
            }
            // MaxStack is raised by 2 afterwards. The timeout sequence holds this plus the timeout
            // or lock object at once, and the finally holds the local plus null.
            operations.Add(new Operation {
                OperationCode = OperationCode.Ret, 
                Location = SourceDummy.PrimarySourceLocation
            });

            // Increase stack by 2.
            body.MaxStack += 2;
        } else if (performObjectDisposedCheck) {
            // Insert:
            // ldarg.0
            operations.Insert(offset++, new Operation {
                OperationCode = OperationCode.Ldarg_0,
                Location = SourceDummy.PrimarySourceLocation,
            });
            // callvirt CheckObjectDisposed
            operations.Insert(offset++, new Operation {
                OperationCode = OperationCode.Callvirt,
                Value = methodToCheckObjectDisposed,
                Location = SourceDummy.PrimarySourceLocation,
            });

            // Without a lock, the disposed check and the invalidation calls are simply prepended
            // to the original code, with no try/finally around it.
            if (obtainLockInstructions.Count > 0) {
                operations.InsertRange(offset++, obtainLockInstructions);
            }
        } else if (obtainLockInstructions.Count > 0) {
            // Invalidation calls alone are prepended when neither locking nor the disposed check
            // is requested.
            operations.InsertRange(offset++, obtainLockInstructions);
        }

        // Covers the paths that did not already insert a poll: no locking at all, or a locking
        // pass in which GetInstructionsForErrorPoll returned nothing.
        if (pollInstrumentErrors && !checksInserted) {
            var returnOperations = GetBody(operations);
            if (returnOperations.Count > 0) {
                // InsertCodeAfter places a fresh poll after each operation that GetBody yields;
                // when there are none, the poll is appended at the end of the list.
                foreach (var op in returnOperations) {
                    var errorTestInstrs = GetInstructionsForErrorPoll(method, memberDef, methodToPollInstrumentErrors);
                    if (errorTestInstrs.Count > 0) {
                        InsertCodeAfter(operations, op, errorTestInstrs);
                    }
                }
            } else {
                var errorTestInstrs = GetInstructionsForErrorPoll(method, memberDef, methodToPollInstrumentErrors);
                if (errorTestInstrs.Count > 0) {
                    operations.AddRange(errorTestInstrs);
                }
            }

            // The poll pushes this on top of whatever is already on the stack, so MaxStack grows
            // by one.
            body.MaxStack += 1;
        }
    }

    /// <summary>
    /// Builds one ldarg.0, ldstr, callvirt triple per cached property name, so each call passes a
    /// single name string to methodToInvalidateProperty on this.
    /// </summary>
    private List<Operation> GetObtainLockInstructions(IMethodDefinition methodDef, ITypeDefinitionMember memberDef,
        IMethodDefinition methodToInvalidateProperty) {
        var instrs = new List<Operation>();

        // For a property member, only its setter gets invalidation calls; a getter, or a property
        // without a setter, yields an empty list. Non-property members go straight to the cache
        // lookup.
        var asPropDef = memberDef as IPropertyDefinition;
        if (asPropDef != null) {
            if (asPropDef.Setter == null || asPropDef.Setter.InternedKey != methodDef.InternedKey) {
                return instrs;
            }
        }

        List<string> invalidateProperties;
        // A member with no entry in CachedPropertyInvalidators yields an empty list, which callers
        // treat as nothing to insert.
        if (!Base.CachedPropertyInvalidators.TryGetValue(memberDef, out invalidateProperties)) {
            return instrs;
        }

        // Sorting fixes the call order regardless of the cache's insertion order. It sorts the
        // cached list itself, so later readers also see it sorted. Example: names B and A produce
        // six operations, calling for A first and then B.
        invalidateProperties.Sort();
        foreach (var i in invalidateProperties) {
            instrs.Add(new Operation {
                OperationCode = OperationCode.Ldarg_0,
                Location = SourceDummy.PrimarySourceLocation
            });
            instrs.Add(new Operation {
                OperationCode = OperationCode.Ldstr, 
                Value = i,
                Location = SourceDummy.PrimarySourceLocation
            });
            instrs.Add(new Operation {
                OperationCode = OperationCode.Callvirt,
                Value = methodToInvalidateProperty,
                Location = SourceDummy.PrimarySourceLocation
            });
        }

        return instrs;
    }

    /// <summary>
    /// Returns a fresh two-operation list on every call, so each insertion point gets its own
    /// Operation instances rather than sharing one object at several places in the list.
    /// </summary>
    private List<Operation> GetInstructionsForErrorPoll(IMethodDefinition methodDef, ITypeDefinitionMember memberDef, IMethodDefinition methodToPollErrors) {
        var instrs = new List<Operation>();

        // Poll the instrument for errors
        instrs.AddRange(new[] {
            // ldarg.0
            new Operation {
                OperationCode = OperationCode.Ldarg_0,
                Location = SourceDummy.PrimarySourceLocation
            },
            // callvirt
            new Operation {
                OperationCode = OperationCode.Callvirt,
                Value = methodToPollErrors,
                Location = SourceDummy.PrimarySourceLocation
            },
        });

        return instrs;
    }

    /// <summary>
    /// Compares the reference's name with the interned IName taken from the metadata host's name
    /// table, the same table used for every other name lookup here.
    /// </summary>
    private bool IsDriverAssembly(IUnitReference input) => input.Name == Base.MetadataHost.NameTable.GetNameFor(ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓟᓒᒗᒭᓛᓒᓟᓎᓛ"));
}

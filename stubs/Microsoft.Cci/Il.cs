// Replacement for Microsoft.Cci written for this project over Mono.Cecil: operations and method
// bodies read from Cecil's IL, and the IL generator whose result is written back as Cecil IL.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil.Rocks;
using Microsoft.Cci.MutableCodeModel;
using C = Mono.Cecil;

namespace Microsoft.Cci
{
    /// <summary>A place in source: a sequence point of the PDB.</summary>
    public sealed class PrimarySourceLocation : IPrimarySourceLocation
    {
        internal PrimarySourceLocation(C.Cil.Document document, int startLine, int startColumn, int endLine, int endColumn)
        {
            CecilDocument = document;
            StartLine = startLine;
            StartColumn = startColumn;
            EndLine = endLine;
            EndColumn = endColumn;
        }

        internal C.Cil.Document CecilDocument { get; private set; }

        public ISourceDocument Document { get { return new SourceDocument(DocumentPath); } }

        public string DocumentPath { get { return CecilDocument == null ? null : CecilDocument.Url; } }

        private sealed class SourceDocument : ISourceDocument
        {
            internal SourceDocument(string location)
            {
                Location = location;
            }

            public string Location { get; private set; }
        }

        public int StartLine { get; private set; }

        public int StartColumn { get; private set; }

        public int EndLine { get; private set; }

        public int EndColumn { get; private set; }
    }

    /// <summary>The place of an operation that has no source line: its method and IL offset.</summary>
    public sealed class ILLocation : ILocation
    {
        internal ILLocation(uint offset)
        {
            Offset = offset;
        }

        public uint Offset { get; private set; }
    }

    /// <summary>Holds the location that stands for "no location".</summary>
    public static class SourceDummy
    {
        public static readonly IPrimarySourceLocation PrimarySourceLocation = new PrimarySourceLocation(null, 0, 0, 0, 0);
    }

    /// <summary>Marks a place in the IL being generated.</summary>
    public sealed class ILGeneratorLabel
    {
        internal int Index = -1;
    }

    /// <summary>
    /// Collects operations, labels, sequence points, scopes and exception regions; the method body
    /// made from it writes them into the method as Cecil IL.
    /// </summary>
    public class ILGenerator
    {
        private readonly IMetadataHost host;
        private readonly List<Emitted> operations = new List<Emitted>();
        private readonly List<Handler> handlers = new List<Handler>();
        private readonly List<ScopeMark> scopes = new List<ScopeMark>();
        private readonly Stack<ScopeMark> openScopes = new Stack<ScopeMark>();
        private ILocation pendingLocation;

        public ILGenerator(IMetadataHost host, IMethodDefinition methodDefinition, object unused)
        {
            this.host = host;
            Method = methodDefinition;
        }

        internal IMethodDefinition Method { get; private set; }

        internal List<Emitted> Operations { get { return operations; } }

        internal List<Handler> Handlers { get { return handlers; } }

        internal List<ScopeMark> Scopes { get { return scopes; } }

        public void Emit(OperationCode operationCode)
        {
            Emit(operationCode, null);
        }

        public void Emit(OperationCode operationCode, object value)
        {
            operations.Add(new Emitted { Code = operationCode, Value = value, Location = pendingLocation });
            pendingLocation = null;
        }

        public void MarkLabel(ILGeneratorLabel label)
        {
            label.Index = operations.Count;
        }

        public void MarkSequencePoint(ILocation location)
        {
            pendingLocation = location;
        }

        public void BeginScope()
        {
            var scope = new ScopeMark { Start = operations.Count };
            if (openScopes.Count > 0)
            {
                openScopes.Peek().Children.Add(scope);
            }
            else
            {
                scopes.Add(scope);
            }
            openScopes.Push(scope);
        }

        public void EndScope()
        {
            if (openScopes.Count > 0)
            {
                openScopes.Pop().End = operations.Count;
            }
        }

        public void AddVariableToCurrentScope(ILocalDefinition local)
        {
            if (openScopes.Count > 0)
            {
                openScopes.Peek().Variables.Add(local);
            }
        }

        /// <summary>Constants are not carried into portable PDBs here.</summary>
        public void AddConstantToCurrentScope(ILocalDefinition local)
        {
        }

        /// <summary>Namespace imports are not carried into portable PDBs here.</summary>
        public void UseNamespace(string namespaceName)
        {
        }

        public void AddExceptionHandlerInformation(HandlerKind kind, ITypeReference exceptionType, ILGeneratorLabel tryStart,
            ILGeneratorLabel tryEnd, ILGeneratorLabel handlerStart, ILGeneratorLabel handlerEnd, ILGeneratorLabel filterDecisionStart)
        {
            handlers.Add(new Handler
            {
                Kind = kind,
                ExceptionType = exceptionType,
                TryStart = tryStart,
                TryEnd = tryEnd,
                HandlerStart = handlerStart,
                HandlerEnd = handlerEnd,
                FilterStart = filterDecisionStart
            });
        }

        /// <summary>The long form of a short branch; other codes are returned unchanged.</summary>
        public static OperationCode LongVersionOf(OperationCode operationCode)
        {
            switch (operationCode)
            {
                case OperationCode.Br_S: return OperationCode.Br;
                case OperationCode.Brfalse_S: return OperationCode.Brfalse;
                case OperationCode.Brtrue_S: return OperationCode.Brtrue;
                case OperationCode.Beq_S: return OperationCode.Beq;
                case OperationCode.Bge_S: return OperationCode.Bge;
                case OperationCode.Bge_Un_S: return OperationCode.Bge_Un;
                case OperationCode.Bgt_S: return OperationCode.Bgt;
                case OperationCode.Bgt_Un_S: return OperationCode.Bgt_Un;
                case OperationCode.Ble_S: return OperationCode.Ble;
                case OperationCode.Ble_Un_S: return OperationCode.Ble_Un;
                case OperationCode.Blt_S: return OperationCode.Blt;
                case OperationCode.Blt_Un_S: return OperationCode.Blt_Un;
                case OperationCode.Bne_Un_S: return OperationCode.Bne_Un;
                case OperationCode.Leave_S: return OperationCode.Leave;
                default: return operationCode;
            }
        }

        internal sealed class Emitted
        {
            internal OperationCode Code;
            internal object Value;
            internal ILocation Location;
        }

        internal sealed class Handler
        {
            internal HandlerKind Kind;
            internal ITypeReference ExceptionType;
            internal ILGeneratorLabel TryStart, TryEnd, HandlerStart, HandlerEnd, FilterStart;
        }

        internal sealed class ScopeMark
        {
            internal int Start;
            internal int End = -1;
            internal readonly List<ILocalDefinition> Variables = new List<ILocalDefinition>();
            internal readonly List<ScopeMark> Children = new List<ScopeMark>();
        }

        /// <summary>Gives the PDB's local scopes to the writer; portable PDB scopes are written with the IL.</summary>
        public sealed class LocalScopeProvider : ILocalScopeProvider
        {
            public LocalScopeProvider(PdbReader pdbReader)
            {
            }
        }
    }

    /// <summary>A method body made by an ILGenerator; setting it as a method's body writes its IL.</summary>
    public sealed class ILGeneratorMethodBody : IMethodBody
    {
        private readonly ILGenerator generator;
        private readonly List<ILocalDefinition> localVariables;

        public ILGeneratorMethodBody(ILGenerator generator, bool localsAreZeroed, ushort maxStack, IMethodDefinition methodDefinition,
            IEnumerable<ILocalDefinition> localVariables, IEnumerable<ITypeDefinition> privateHelperTypes)
        {
            this.generator = generator;
            LocalsAreZeroed = localsAreZeroed;
            MaxStack = maxStack;
            MethodDefinition = methodDefinition;
            this.localVariables = localVariables.ToList();
        }

        public IMethodDefinition MethodDefinition { get; private set; }

        public IEnumerable<IOperation> Operations { get { return Enumerable.Empty<IOperation>(); } }

        public IEnumerable<ILocalDefinition> LocalVariables { get { return localVariables; } }

        public IEnumerable<IOperationExceptionInformation> OperationExceptionInformation { get { return Enumerable.Empty<IOperationExceptionInformation>(); } }

        public bool LocalsAreZeroed { get; private set; }

        public ushort MaxStack { get; private set; }

        /// <summary>Replaces the method's IL, locals, handlers, sequence points and scopes.</summary>
        internal void WriteTo(C.MethodDefinition method)
        {
            var module = method.Module;
            var body = method.Body;
            var locals = new Dictionary<ILocalDefinition, C.Cil.VariableDefinition>();
            body.Variables.Clear();
            foreach (var local in localVariables)
            {
                VariableOf(local, locals, body, module);
            }
            var instructions = new List<C.Cil.Instruction>();
            foreach (var emitted in generator.Operations)
            {
                var instruction = C.Cil.Instruction.Create(C.Cil.OpCodes.Nop);
                instruction.OpCode = Cil.OpCodeOf(emitted.Code);
                instruction.Operand = emitted.Value;
                instructions.Add(instruction);
            }
            Func<ILGeneratorLabel, C.Cil.Instruction> at = label =>
                label == null || label.Index < 0 || label.Index >= instructions.Count ? null : instructions[label.Index];
            for (var i = 0; i < instructions.Count; i++)
            {
                var instruction = instructions[i];
                var value = generator.Operations[i].Value;
                if (value is ILGeneratorLabel)
                {
                    instruction.Operand = at((ILGeneratorLabel)value);
                }
                else if (value is ILGeneratorLabel[])
                {
                    instruction.Operand = ((ILGeneratorLabel[])value).Select(at).ToArray();
                }
                else if (value is ILocalDefinition)
                {
                    instruction.Operand = VariableOf((ILocalDefinition)value, locals, body, module);
                    instruction.OpCode = Cil.LongFormOfLocal(instruction.OpCode);
                }
                else if (value is ParameterDefinition)
                {
                    instruction.Operand = ((ParameterDefinition)value).Cecil;
                    instruction.OpCode = Cil.LongFormOfArgument(instruction.OpCode);
                }
                else if (value != null)
                {
                    instruction.Operand = Cil.OperandOf(value, module, instruction.OpCode);
                }
                instruction.OpCode = Cil.LongFormOfBranch(instruction.OpCode);
            }
            body.Instructions.Clear();
            foreach (var instruction in instructions)
            {
                body.Instructions.Add(instruction);
            }
            body.ExceptionHandlers.Clear();
            foreach (var handler in generator.Handlers)
            {
                body.ExceptionHandlers.Add(new C.Cil.ExceptionHandler(Cil.HandlerTypeOf(handler.Kind))
                {
                    TryStart = at(handler.TryStart),
                    TryEnd = at(handler.TryEnd),
                    HandlerStart = at(handler.HandlerStart),
                    HandlerEnd = at(handler.HandlerEnd),
                    FilterStart = at(handler.FilterStart),
                    CatchType = handler.ExceptionType == null ? null : module.ImportReference(Cil.CecilOf(handler.ExceptionType))
                });
            }
            body.InitLocals = LocalsAreZeroed;
            body.OptimizeMacros();

            var debug = method.DebugInformation;
            debug.SequencePoints.Clear();
            for (var i = 0; i < instructions.Count; i++)
            {
                var location = generator.Operations[i].Location as PrimarySourceLocation;
                if (location != null && location.CecilDocument != null)
                {
                    debug.SequencePoints.Add(new C.Cil.SequencePoint(instructions[i], location.CecilDocument)
                    {
                        StartLine = location.StartLine,
                        StartColumn = location.StartColumn,
                        EndLine = location.EndLine,
                        EndColumn = location.EndColumn
                    });
                }
            }
            if (instructions.Count > 0)
            {
                var root = new C.Cil.ScopeDebugInformation(instructions[0], null);
                foreach (var scope in generator.Scopes)
                {
                    root.Scopes.Add(ScopeOf(scope, instructions, locals, body, module));
                }
                debug.Scope = root;
            }
        }

        private C.Cil.ScopeDebugInformation ScopeOf(ILGenerator.ScopeMark mark, List<C.Cil.Instruction> instructions,
            Dictionary<ILocalDefinition, C.Cil.VariableDefinition> locals, C.Cil.MethodBody body, C.ModuleDefinition module)
        {
            Func<int, C.Cil.Instruction> at = index => index < 0 || index >= instructions.Count ? null : instructions[index];
            var scope = new C.Cil.ScopeDebugInformation(at(mark.Start), at(mark.End));
            foreach (var local in mark.Variables)
            {
                var name = local.Name == null ? null : local.Name.Value;
                if (!string.IsNullOrEmpty(name))
                {
                    scope.Variables.Add(new C.Cil.VariableDebugInformation(VariableOf(local, locals, body, module), name));
                }
            }
            foreach (var child in mark.Children)
            {
                scope.Scopes.Add(ScopeOf(child, instructions, locals, body, module));
            }
            return scope;
        }

        private static C.Cil.VariableDefinition VariableOf(ILocalDefinition local, Dictionary<ILocalDefinition, C.Cil.VariableDefinition> locals,
            C.Cil.MethodBody body, C.ModuleDefinition module)
        {
            C.Cil.VariableDefinition variable;
            if (!locals.TryGetValue(local, out variable))
            {
                var known = local as LocalDefinition;
                variable = known != null && known.Cecil != null
                    ? known.Cecil
                    : new C.Cil.VariableDefinition(module.ImportReference(Cil.CecilOf(local.Type)));
                locals.Add(local, variable);
                body.Variables.Add(variable);
            }
            return variable;
        }
    }

    /// <summary>Conversions between this model and Cecil's IL.</summary>
    internal static class Cil
    {
        private static readonly Dictionary<ushort, C.Cil.OpCode> opCodes = typeof(C.Cil.OpCodes).GetFields()
            .Where(f => f.FieldType == typeof(C.Cil.OpCode))
            .Select(f => (C.Cil.OpCode)f.GetValue(null))
            .GroupBy(o => (ushort)o.Value)
            .ToDictionary(g => g.Key, g => g.First());

        internal static C.Cil.OpCode OpCodeOf(OperationCode code)
        {
            C.Cil.OpCode result;
            if (code == OperationCode.Tail_)
            {
                return C.Cil.OpCodes.Tail;
            }
            if (!opCodes.TryGetValue((ushort)code, out result))
            {
                throw new NotSupportedException("Operation code " + code + " has no IL encoding.");
            }
            return result;
        }

        internal static OperationCode CodeOf(C.Cil.OpCode opCode)
        {
            return (OperationCode)(ushort)opCode.Value;
        }

        internal static C.Cil.OpCode LongFormOfLocal(C.Cil.OpCode opCode)
        {
            switch (opCode.Code)
            {
                case C.Cil.Code.Ldloc_0: case C.Cil.Code.Ldloc_1: case C.Cil.Code.Ldloc_2: case C.Cil.Code.Ldloc_3: case C.Cil.Code.Ldloc_S:
                    return C.Cil.OpCodes.Ldloc;
                case C.Cil.Code.Stloc_0: case C.Cil.Code.Stloc_1: case C.Cil.Code.Stloc_2: case C.Cil.Code.Stloc_3: case C.Cil.Code.Stloc_S:
                    return C.Cil.OpCodes.Stloc;
                case C.Cil.Code.Ldloca_S:
                    return C.Cil.OpCodes.Ldloca;
                default:
                    return opCode;
            }
        }

        internal static C.Cil.OpCode LongFormOfArgument(C.Cil.OpCode opCode)
        {
            switch (opCode.Code)
            {
                case C.Cil.Code.Ldarg_0: case C.Cil.Code.Ldarg_1: case C.Cil.Code.Ldarg_2: case C.Cil.Code.Ldarg_3: case C.Cil.Code.Ldarg_S:
                    return C.Cil.OpCodes.Ldarg;
                case C.Cil.Code.Ldarga_S:
                    return C.Cil.OpCodes.Ldarga;
                case C.Cil.Code.Starg_S:
                    return C.Cil.OpCodes.Starg;
                default:
                    return opCode;
            }
        }

        internal static C.Cil.OpCode LongFormOfBranch(C.Cil.OpCode opCode)
        {
            return opCode.OperandType == C.Cil.OperandType.ShortInlineBrTarget ? OpCodeOf(ILGenerator.LongVersionOf(CodeOf(opCode))) : opCode;
        }

        internal static C.Cil.ExceptionHandlerType HandlerTypeOf(HandlerKind kind)
        {
            switch (kind)
            {
                case HandlerKind.Filter: return C.Cil.ExceptionHandlerType.Filter;
                case HandlerKind.Finally: return C.Cil.ExceptionHandlerType.Finally;
                case HandlerKind.Fault: return C.Cil.ExceptionHandlerType.Fault;
                default: return C.Cil.ExceptionHandlerType.Catch;
            }
        }

        internal static HandlerKind KindOf(C.Cil.ExceptionHandlerType type)
        {
            switch (type)
            {
                case C.Cil.ExceptionHandlerType.Filter: return HandlerKind.Filter;
                case C.Cil.ExceptionHandlerType.Finally: return HandlerKind.Finally;
                case C.Cil.ExceptionHandlerType.Fault: return HandlerKind.Fault;
                default: return HandlerKind.Catch;
            }
        }

        internal static C.TypeReference CecilOf(ITypeReference type)
        {
            var known = type as TypeBase;
            if (known == null)
            {
                throw new NotSupportedException("Type " + type + " was not made by this host.");
            }
            return known.Cecil;
        }

        internal static C.MethodReference CecilOf(IMethodReference method)
        {
            var definition = method as MutableCodeModel.MethodDefinition;
            if (definition != null)
            {
                return definition.Cecil;
            }
            var reference = method as MutableCodeModel.MethodReference;
            if (reference != null)
            {
                return reference.Cecil;
            }
            throw new NotSupportedException("Method " + method + " was not made by this host.");
        }

        internal static C.FieldReference CecilOf(IFieldReference field)
        {
            var definition = field as MutableCodeModel.FieldDefinition;
            if (definition != null)
            {
                return definition.Cecil;
            }
            var reference = field as MutableCodeModel.FieldReference;
            if (reference != null)
            {
                return reference.Cecil;
            }
            throw new NotSupportedException("Field " + field + " was not made by this host.");
        }

        /// <summary>The Cecil operand of a value of an operation, imported into the module.</summary>
        internal static object OperandOf(object value, C.ModuleDefinition module, C.Cil.OpCode opCode)
        {
            if (value is ITypeReference)
            {
                return module.ImportReference(CecilOf((ITypeReference)value));
            }
            if (value is IMethodReference)
            {
                return module.ImportReference(CecilOf((IMethodReference)value));
            }
            if (value is IFieldReference)
            {
                return module.ImportReference(CecilOf((IFieldReference)value));
            }
            if (value is Signature)
            {
                return ((Signature)value).Cecil;
            }
            switch (opCode.OperandType)
            {
                case C.Cil.OperandType.ShortInlineI:
                    return opCode.Code == C.Cil.Code.Ldc_I4_S ? Convert.ToSByte(value) : Convert.ToByte(value);
                case C.Cil.OperandType.InlineI:
                    return Convert.ToInt32(value);
                case C.Cil.OperandType.InlineI8:
                    return Convert.ToInt64(value);
                case C.Cil.OperandType.ShortInlineR:
                    return Convert.ToSingle(value);
                case C.Cil.OperandType.InlineR:
                    return Convert.ToDouble(value);
                case C.Cil.OperandType.InlineNone:
                    return null;
            }
            return value;
        }
    }

    /// <summary>The signature of an indirect call.</summary>
    public sealed class Signature : ISignature
    {
        private readonly MetadataHostBase host;

        internal Signature(MetadataHostBase host, C.CallSite cecil)
        {
            this.host = host;
            Cecil = cecil;
        }

        internal C.CallSite Cecil { get; private set; }

        public IEnumerable<IParameterTypeInformation> Parameters
        {
            get { return Cecil.Parameters.Select(p => (IParameterTypeInformation)host.ParameterOf(p)).ToList(); }
        }

        public ITypeReference Type { get { return host.TypeOf(Cecil.ReturnType); } }

        public bool IsStatic { get { return !Cecil.HasThis; } }
    }
}

namespace Microsoft.Cci.MutableCodeModel
{
    public sealed class LocalDefinition : ILocalDefinition
    {
        public LocalDefinition()
        {
        }

        internal LocalDefinition(MetadataHostBase host, C.Cil.VariableDefinition cecil, string name)
        {
            Cecil = cecil;
            Type = host.TypeOf(cecil.VariableType);
            Name = name == null ? null : host.NameTable.GetNameFor(name);
        }

        internal C.Cil.VariableDefinition Cecil { get; private set; }

        public IName Name { get; set; }

        public ITypeReference Type { get; set; }

        public bool IsConstant { get; set; }
    }

    public class Operation : IOperation
    {
        public OperationCode OperationCode { get; set; }

        public uint Offset { get; set; }

        public ILocation Location { get; set; }

        public object Value { get; set; }

        /// <summary>Takes over the code, offset, location and value of the given operation.</summary>
        public void Copy(IOperation operation, IInternFactory internFactory)
        {
            OperationCode = operation.OperationCode;
            Offset = operation.Offset;
            Location = operation.Location;
            Value = operation.Value;
        }
    }

    public sealed class OperationExceptionInformation : IOperationExceptionInformation
    {
        public HandlerKind HandlerKind { get; set; }

        public ITypeReference ExceptionType { get; set; }

        public uint TryStartOffset { get; set; }

        public uint TryEndOffset { get; set; }

        public uint FilterDecisionStartOffset { get; set; }

        public uint HandlerStartOffset { get; set; }

        public uint HandlerEndOffset { get; set; }
    }

    /// <summary>A method's body as operations read from its Cecil IL and sequence points.</summary>
    public sealed class MethodBody : IMethodBody
    {
        public MethodBody()
        {
            Operations = new List<IOperation>();
            LocalVariables = new List<ILocalDefinition>();
            OperationExceptionInformation = new List<IOperationExceptionInformation>();
        }

        internal MethodBody(MetadataHostBase host, MethodDefinition method) : this()
        {
            MethodDefinition = method;
            var cecil = method.Cecil;
            var body = cecil.Body;
            LocalsAreZeroed = body.InitLocals;
            MaxStack = (ushort)body.MaxStackSize;
            var names = new Dictionary<int, string>();
            if (cecil.DebugInformation.HasSequencePoints || cecil.DebugInformation.Scope != null)
            {
                foreach (var scope in PdbReader.Flatten(cecil.DebugInformation.Scope))
                {
                    foreach (var variable in scope.Variables)
                    {
                        names[variable.Index] = variable.Name;
                    }
                }
            }
            foreach (var variable in body.Variables)
            {
                string name;
                names.TryGetValue(variable.Index, out name);
                LocalVariables.Add(host.LocalOf(variable, name));
            }
            var points = cecil.DebugInformation.SequencePoints.Where(p => !p.IsHidden).ToDictionary(p => p.Offset, p => p);
            var codeSize = body.Instructions.Count == 0 ? 0 : body.Instructions.Last().Offset + body.Instructions.Last().GetSize();
            foreach (var instruction in body.Instructions)
            {
                C.Cil.SequencePoint point;
                ILocation location = points.TryGetValue(instruction.Offset, out point)
                    ? new PrimarySourceLocation(point.Document, point.StartLine, point.StartColumn, point.EndLine, point.EndColumn)
                    : new ILLocation((uint)instruction.Offset);
                Operations.Add(new Operation
                {
                    OperationCode = Cil.CodeOf(instruction.OpCode),
                    Offset = (uint)instruction.Offset,
                    Location = location,
                    Value = ValueOf(host, cecil, instruction)
                });
            }
            foreach (var handler in body.ExceptionHandlers)
            {
                Func<C.Cil.Instruction, uint> offset = i => (uint)(i == null ? codeSize : i.Offset);
                OperationExceptionInformation.Add(new OperationExceptionInformation
                {
                    HandlerKind = Cil.KindOf(handler.HandlerType),
                    ExceptionType = host.TypeOf(handler.CatchType),
                    TryStartOffset = offset(handler.TryStart),
                    TryEndOffset = offset(handler.TryEnd),
                    HandlerStartOffset = offset(handler.HandlerStart),
                    HandlerEndOffset = offset(handler.HandlerEnd),
                    FilterDecisionStartOffset = handler.FilterStart == null ? 0 : offset(handler.FilterStart)
                });
            }
        }

        public IMethodDefinition MethodDefinition { get; set; }

        public List<IOperation> Operations { get; set; }

        public List<ILocalDefinition> LocalVariables { get; set; }

        public List<IOperationExceptionInformation> OperationExceptionInformation { get; set; }

        public bool LocalsAreZeroed { get; set; }

        public ushort MaxStack { get; set; }

        IEnumerable<IOperation> IMethodBody.Operations { get { return Operations; } }

        IEnumerable<ILocalDefinition> IMethodBody.LocalVariables { get { return LocalVariables; } }

        IEnumerable<IOperationExceptionInformation> IMethodBody.OperationExceptionInformation { get { return OperationExceptionInformation; } }

        /// <summary>
        /// Branch targets become offsets, locals and parameters their definitions (also for the
        /// short forms that carry no operand), member and type operands their references.
        /// </summary>
        private static object ValueOf(MetadataHostBase host, C.MethodDefinition method, C.Cil.Instruction instruction)
        {
            var operand = instruction.Operand;
            var variables = method.Body.Variables;
            switch (instruction.OpCode.Code)
            {
                case C.Cil.Code.Ldloc_0: case C.Cil.Code.Stloc_0: return host.LocalOf(variables[0], null);
                case C.Cil.Code.Ldloc_1: case C.Cil.Code.Stloc_1: return host.LocalOf(variables[1], null);
                case C.Cil.Code.Ldloc_2: case C.Cil.Code.Stloc_2: return host.LocalOf(variables[2], null);
                case C.Cil.Code.Ldloc_3: case C.Cil.Code.Stloc_3: return host.LocalOf(variables[3], null);
            }
            if (operand is C.Cil.Instruction)
            {
                return (uint)((C.Cil.Instruction)operand).Offset;
            }
            if (operand is C.Cil.Instruction[])
            {
                return ((C.Cil.Instruction[])operand).Select(i => (uint)i.Offset).ToArray();
            }
            if (operand is C.Cil.VariableDefinition)
            {
                return host.LocalOf((C.Cil.VariableDefinition)operand, null);
            }
            if (operand is C.ParameterDefinition)
            {
                return host.ParameterOf((C.ParameterDefinition)operand);
            }
            if (operand is C.MethodReference)
            {
                return host.MethodOf((C.MethodReference)operand);
            }
            if (operand is C.FieldReference)
            {
                return host.FieldOf((C.FieldReference)operand);
            }
            if (operand is C.TypeReference)
            {
                return host.TypeOf((C.TypeReference)operand);
            }
            if (operand is C.CallSite)
            {
                return new Signature(host, (C.CallSite)operand);
            }
            return operand;
        }
    }
}

// Replacement for Microsoft.Cci written for this project over Mono.Cecil: PDB reading and the
// writing of assemblies with their portable PDB.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Cci.MutableCodeModel;
using C = Mono.Cecil;

namespace Microsoft.Cci
{
    /// <summary>
    /// The symbols of an assembly. The host reads a PDB that stands beside an assembly together with
    /// it, so this reader answers from the debug information of the method bodies.
    /// </summary>
    public sealed class PdbReader : ISourceLocationProvider, ILocalScopeProvider, IDisposable
    {
        private readonly IMetadataHost host;

        public PdbReader(Stream pdbStream, IMetadataHost host)
        {
            this.host = host;
        }

        /// <summary>The source locations of a location: a source location stands for itself.</summary>
        public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsFor(ILocation location)
        {
            var source = location as IPrimarySourceLocation;
            return source == null || source == SourceDummy.PrimarySourceLocation ? Enumerable.Empty<IPrimarySourceLocation>() : new[] { source };
        }

        public IEnumerable<INamespaceScope> GetNamespaceScopes(IMethodBody methodBody)
        {
            return Enumerable.Empty<INamespaceScope>();
        }

        /// <summary>The method's local scopes, outer before inner, in offset order.</summary>
        public IEnumerable<ILocalScope> GetLocalScopes(IMethodBody methodBody)
        {
            var method = methodBody.MethodDefinition as MutableCodeModel.MethodDefinition;
            if (method == null || method.Cecil.DebugInformation.Scope == null)
            {
                return Enumerable.Empty<ILocalScope>();
            }
            var body = method.Cecil.Body;
            var codeSize = body.Instructions.Count == 0 ? 0 : body.Instructions.Last().Offset + body.Instructions.Last().GetSize();
            return Flatten(method.Cecil.DebugInformation.Scope)
                .Select(s => (ILocalScope)new LocalScope(method, s, codeSize))
                .OrderBy(s => s.Offset).ThenByDescending(s => s.Length).ToList();
        }

        public IEnumerable<ILocalDefinition> GetVariablesInScope(ILocalScope scope)
        {
            var local = (LocalScope)scope;
            var variables = local.Method.Cecil.Body.Variables;
            var metadataHost = (MetadataHostBase)host;
            return local.Cecil.Variables.Where(v => v.Index < variables.Count)
                .Select(v => (ILocalDefinition)metadataHost.LocalOf(variables[v.Index], v.Name)).ToList();
        }

        public IEnumerable<ILocalDefinition> GetConstantsInScope(ILocalScope scope)
        {
            return Enumerable.Empty<ILocalDefinition>();
        }

        internal static IEnumerable<C.Cil.ScopeDebugInformation> Flatten(C.Cil.ScopeDebugInformation scope)
        {
            if (scope == null)
            {
                yield break;
            }
            yield return scope;
            foreach (var inner in scope.Scopes.SelectMany(Flatten))
            {
                yield return inner;
            }
        }

        public void Dispose()
        {
        }

        private sealed class LocalScope : ILocalScope
        {
            internal LocalScope(MutableCodeModel.MethodDefinition method, C.Cil.ScopeDebugInformation cecil, int codeSize)
            {
                Method = method;
                Cecil = cecil;
                Offset = (uint)cecil.Start.Offset;
                var end = cecil.End.IsEndOfMethod ? codeSize : cecil.End.Offset;
                Length = (uint)Math.Max(0, end - cecil.Start.Offset);
            }

            internal MutableCodeModel.MethodDefinition Method { get; private set; }

            internal C.Cil.ScopeDebugInformation Cecil { get; private set; }

            public uint Offset { get; private set; }

            public uint Length { get; private set; }

            public IMethodDefinition MethodDefinition { get { return Method; } }
        }
    }

    /// <summary>Names the portable PDB file that PeWriter writes beside the assembly.</summary>
    public sealed class PdbWriter : IDisposable
    {
        public PdbWriter(string fileName, ISourceLocationProvider sourceLocationProvider, bool emitTokenSourceInfo)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public void Dispose()
        {
        }
    }

    public static class PeWriter
    {
        public static void WritePeToStream(IModule module, IMetadataHost host, Stream stream)
        {
            WritePeToStream(module, host, stream, null, null, null);
        }

        /// <summary>
        /// Writes the assembly, with the attributes added to its lists, and when a PDB writer is given
        /// its portable PDB.
        /// </summary>
        public static void WritePeToStream(IModule module, IMetadataHost host, Stream stream, ISourceLocationProvider sourceLocationProvider,
            ILocalScopeProvider localScopeProvider, PdbWriter pdbWriter)
        {
            var assembly = (MutableCodeModel.Assembly)module;
            assembly.Host.SyncAttributes(assembly);
            var parameters = new C.WriterParameters();
            FileStream symbols = null;
            try
            {
                if (pdbWriter != null && assembly.Cecil.MainModule.HasSymbols)
                {
                    symbols = File.Create(pdbWriter.FileName);
                    parameters.WriteSymbols = true;
                    parameters.SymbolWriterProvider = new C.Cil.PortablePdbWriterProvider();
                    parameters.SymbolStream = symbols;
                }
                assembly.Cecil.Write(stream, parameters);
            }
            finally
            {
                if (symbols != null)
                {
                    symbols.Dispose();
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.PeReader;

/// <summary>
/// The driver assembly that <see cref="ConfigStoreGenerator"/> describes: the assembly read from a
/// path, its types, its driver class and the contract types it defines.
/// </summary>
internal sealed class AssemblyInput
{
    internal AssemblyInput(string assemblyPath)
    {
        Context = new LoadContext(assemblyPath);
        Assembly = Context.GetModule();
        Types = Assembly.GetAllTypes().ToList();
        KnownTypes = new DriverTypeLocator(Assembly);
        // The driver class is the concrete class assignable to the driver base class; without one
        // there is nothing to describe.
        DriverType = Types.FirstOrDefault(KnownTypes.IsCciDriverClass);
        if (DriverType == null)
        {
            throw new InvalidOperationException(string.Format("The assembly '{0}' defines no driver class.", assemblyPath));
        }
    }

    /// <summary>The host that read the assembly, with its symbols.</summary>
    internal LoadContext Context { get; private set; }

    internal IAssembly Assembly { get; private set; }

    internal IList<INamedTypeDefinition> Types { get; private set; }

    internal DriverTypeLocator KnownTypes { get; private set; }

    internal INamedTypeDefinition DriverType { get; private set; }

    /// <summary>The module name: the assembly's name.</summary>
    internal string GetModuleName()
    {
        return Assembly.Name.Value;
    }

    /// <summary>Reads the assembly, and the PDB beside it when there is one.</summary>
    internal sealed class LoadContext
    {
        private readonly DefaultHost _host = new DefaultHost();
        private readonly IAssembly _module;
        private readonly PdbReader _symbolReader;

        internal LoadContext(string assemblyPath)
        {
            _module = (IAssembly)_host.LoadUnitFrom(assemblyPath);
            var pdbPath = Path.ChangeExtension(assemblyPath, "pdb");
            if (File.Exists(pdbPath))
            {
                using (var pdbStream = File.OpenRead(pdbPath))
                {
                    _symbolReader = new PdbReader(pdbStream, _host);
                }
            }
        }

        internal IAssembly GetModule()
        {
            return _module;
        }

        /// <summary>The assembly's symbols, or null without a PDB.</summary>
        internal PdbReader GetSymbolReader()
        {
            return _symbolReader;
        }
    }
}

/*
 * Groups the CCI metadata host, core platform types, driver assembly, its type locator, a PDB
 * reader and a cache from type members to string lists behind one interface.
 */
using Microsoft.Cci.MutableCodeModel;
using System.Collections.Generic;
using Microsoft.Cci;
using ZennoVex.Nimbus.Build.Tasks;
using HandlerKind = Microsoft.Cci.HandlerKind;

internal interface IDriverContext {
  IMetadataHost MetadataHost { get; }
  CorePlatformType MsCorLib { get; }
  IAssembly CciDriverAssembly { get; }
  DriverTypeLocator CciDriverTypes { get; }
  PdbReader PdbReader { get; }
  Dictionary<ITypeDefinitionMember, List<string>> CachedPropertyInvalidators { get; }
}

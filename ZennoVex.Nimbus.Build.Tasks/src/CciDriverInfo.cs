using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Cci;

/// <summary>
/// What the build knows of a driver assembly: the model names its model attributes list, or its
/// description and the source files its symbols name.
/// </summary>
internal sealed class CciDriverInfo
{
    /// <summary>
    /// The default and other model names: the string values of the assembly's attributes of the two
    /// given types.
    /// </summary>
    internal CciDriverInfo(IAssembly assembly, ITypeDefinition defaultModelAttribute, ITypeDefinition otherModelsAttribute)
    {
        DefaultModels = ModelNames(assembly, defaultModelAttribute);
        OtherModels = ModelNames(assembly, otherModelsAttribute);
        SourceFiles = new List<string>();
        Description = string.Empty;
    }

    /// <summary>
    /// The description (the assembly's title) and the distinct source documents named by the
    /// symbols of its method bodies; none without symbols.
    /// </summary>
    internal CciDriverInfo(object context, IAssembly module, PdbReader symbolReader)
    {
        DefaultModels = new List<string>();
        OtherModels = new List<string>();
        var title = module.AssemblyAttributes.FirstOrDefault(a => TypeDefinitionHelpers.MatchesSystemType(a.Type.ResolvedType, typeof(AssemblyTitleAttribute)));
        Description = title == null ? string.Empty : MetadataAttributeExtensions.GetPositionalArgument<string>(title, 0);
        SourceFiles = symbolReader == null
            ? new List<string>()
            : module.GetAllTypes().SelectMany(t => t.Methods).Where(m => m.Body != null)
                .SelectMany(m => m.Body.Operations).Select(o => o.Location).OfType<IPrimarySourceLocation>()
                .Select(l => l.DocumentPath).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
    }

    internal ICollection<string> DefaultModels { get; private set; }

    internal ICollection<string> OtherModels { get; private set; }

    internal string Description { get; private set; }

    internal IEnumerable<string> SourceFiles { get; private set; }

    private static ICollection<string> ModelNames(IAssembly assembly, ITypeDefinition attributeType)
    {
        return MetadataAttributeExtensions.WhereAttributeType(assembly.AssemblyAttributes, attributeType)
            .SelectMany(a => a.Arguments).OfType<IMetadataConstant>().Select(c => c.Value).OfType<string>().ToList();
    }
}

using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

/// <summary>
/// Collects, for each marked driver method or property, the distinct names carried by its
/// attributes of the filter attribute type.
/// </summary>
internal class MemberAttributeCollector : DriverVisitorBase
{
    private Dictionary<ITypeDefinitionMember, List<string>> _dictionary;

    public MemberAttributeCollector(IDriverContext codeGeneratorHost)
        : base(codeGeneratorHost)
    {
        _dictionary = new Dictionary<ITypeDefinitionMember, List<string>>();
    }

    public Dictionary<ITypeDefinitionMember, List<string>> MemberAttributeNames
    {
        get { return _dictionary; }
        set { _dictionary = value; }
    }

    /// <summary>
    /// Members with no filter attribute get no entry at all, so an absent key means "no names",
    /// never an empty list.
    /// </summary>
    protected sealed override void VisitDriverMethod(IMethodDefinition methodDefinition)
    {
        var allFilterAttributes =
            MetadataAttributeExtensions.WhereAttributeType(methodDefinition.Attributes, Host.CciDriverTypes.NimbusAttributeType())
                .ToList();
        if (allFilterAttributes.Count > 0)
        {
            AddDefinition(methodDefinition, allFilterAttributes);
        }
    }

    protected sealed override void VisitDriverProperty(IPropertyDefinition propertyDefinition)
    {
        var allFilterAttributes =
            MetadataAttributeExtensions.WhereAttributeType(propertyDefinition.Attributes, Host.CciDriverTypes.NimbusAttributeType())
                .ToList();
        if (allFilterAttributes.Count > 0)
        {
            AddDefinition(propertyDefinition, allFilterAttributes);
        }
    }

    private void AddDefinition(ITypeDefinitionMember definition, IEnumerable<ICustomAttribute> attributes)
    {
        List<string> names;
        // A member visited twice shares one list; names are appended, not replaced.
        if (!MemberAttributeNames.TryGetValue(definition, out names))
        {
            names = new List<string>();
            MemberAttributeNames.Add(definition, names);
        }

        foreach (var attr in attributes)
        {
            var view = new StringListAttributeView(attr);
            foreach (var name in view.Items)
            {
                // Keeps each member's names unique while preserving first-seen order, e.g.
                // attributes ["A","B"] and ["B","C"] give ["A","B","C"]. Contains is linear, so
                // cost grows with the square of the name count.
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
        }
    }

}

using System;
using ZennoVex.Nimbus.Build.Tasks;

/// <summary>
/// Hands out the ids of the config-store entries: each read gives the next number, from 1.
/// </summary>
internal sealed class TemplateValues
{
    private int _lastIndex;

    internal int NextIndex
    {
        get { return ++_lastIndex; }
    }
}

/// <summary>A version (published API) entry.</summary>
internal sealed class VersionEntry
{
    internal VersionEntry()
    {
        EntryType = string.Empty;
    }

    internal int Index { get; set; }

    internal string Name { get; set; }

    internal int Major { get; set; }

    internal int Minor { get; set; }

    internal string EntryType { get; set; }
}

/// <summary>An attribute (physical name) entry of a target.</summary>
internal sealed class AttributeEntry
{
    internal int Index { get; set; }

    internal string Name { get; set; }

    internal string Target { get; set; }

    internal bool IsDefault { get; set; }
}

/// <summary>A reference entry: a name and its value.</summary>
internal sealed class ReferenceEntry
{
    internal int Index { get; set; }

    internal string Name { get; set; }

    internal string Value { get; set; }
}

/// <summary>
/// A property (session) entry. Its own id and the ids of its value and default draw three
/// consecutive numbers when it is made.
/// </summary>
internal sealed class PropertyEntry
{
    internal PropertyEntry(TemplateValues templates)
    {
        Index = templates.NextIndex;
        ValueIndex = templates.NextIndex;
        DefaultIndex = templates.NextIndex;
    }

    internal int Index { get; private set; }

    internal int ValueIndex { get; private set; }

    internal int DefaultIndex { get; private set; }

    internal string Name { get; set; }

    internal string Description { get; set; }

    internal string Comment { get; set; }

    internal string Detail { get; set; }

    internal bool Enabled { get; set; }

    internal bool Shared { get; set; }

    internal bool Hidden { get; set; }

    internal bool Readonly { get; set; }

    internal bool Optional { get; set; }

    internal bool Deprecated { get; set; }
}

/// <summary>A data component entry.</summary>
internal sealed class DataEntry
{
    internal int Index { get; set; }

    internal string Name { get; set; }

    internal DataComponentType DataType { get; set; }

    internal string Text { get; set; }

    internal object Value { get; set; }

    internal string Kind { get; set; }

    internal string Group { get; set; }

    internal int Order { get; set; }

    internal string Description { get; set; }

    /// <summary>
    /// The component type of a value: whole numbers are Integer, floating-point numbers Real,
    /// booleans Boolean and strings String; anything else is Unknown and gives false.
    /// </summary>
    internal static bool TryGetDataType(object data, out DataComponentType dataType)
    {
        if (data is int || data is short || data is long || data is sbyte || data is byte || data is ushort || data is uint)
            dataType = DataComponentType.Integer;
        else if (data is double || data is float)
            dataType = DataComponentType.Real;
        else if (data is bool)
            dataType = DataComponentType.Boolean;
        else if (data is string)
            dataType = DataComponentType.String;
        else
            dataType = DataComponentType.Unknown;
        return dataType != DataComponentType.Unknown;
    }
}

/// <summary>
/// How a data component is used, as its attribute gives it; only the number is known here, and it
/// is written as the enum's text.
/// </summary>
internal enum ArgumentKind
{
    None = 0,
}

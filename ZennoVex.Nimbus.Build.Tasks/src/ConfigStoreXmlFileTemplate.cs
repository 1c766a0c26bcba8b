/// <summary>
/// The XML text pieces that <see cref="ConfigStoreGenerator"/> fills: the whole file (g) and one
/// piece per entry kind. Element names follow the generator's own names; each placeholder is the
/// generator's own (hidden) token, taken from the same literal it replaces.
/// </summary>
internal static class ConfigStoreXmlFileTemplate
{
    private static string Token(string literal)
    {
        return ShiftedTextInterner.ShiftCharsAndIntern(literal);
    }

    private static string Index { get { return Token("ᒎᒲᓗᓍᓎᓡᒎ"); } }

    private static string Name { get { return Token("ᒎᒷᓊᓖᓎᒎ"); } }

    /// <summary>The whole file.</summary>
    internal static string g()
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"
            + "<ConfigStore>\r\n"
            + "  <SoftwareModule id=\"p" + Token("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒲᓍᒎ") + "\" name=\"" + Token("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒷᓊᓖᓎᒎ") + "\">\r\n"
            + "    <Description>" + Token("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒎ") + "</Description>\r\n"
            + "    <DriverDescription>" + Token("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒎ") + "</DriverDescription>\r\n"
            + "    <SourceFiles>" + Token("ᒎᒼᓞᓙᓙᓘᓛᓝᓎᓍᒶᓘᓍᓎᓕᓜᒎ") + "</SourceFiles>\r\n"
            + "    <Component id=\"p" + Token("ᒎᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒲᓍᒎ") + "\" instance=\"p" + Token("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒲᓍᒎ") + "\" />\r\n"
            + "    <Reserved>" + Token("ᒎᒶᓘᓍᓞᓕᓎᒹᓊᓝᓑᒜᒛᒎ") + Token("ᒎᒶᓘᓍᓞᓕᓎᒹᓊᓝᓑᒟᒝᒎ") + Token("ᒎᒹᓛᓘᓐᒲᓍᒎ") + Token("ᒎᒹᓛᓎᓏᓒᓡᒎ") + "</Reserved>\r\n"
            + "    <DriverInfo>" + Token("ᒎᒪᓜᓜᓎᓖᓋᓕᓢᒺᓞᓊᓕᓒᓏᓒᓎᓍᒬᓕᓊᓜᓜᒷᓊᓖᓎᒎ") + "</DriverInfo>\r\n"
            + "    <Versions>\r\n" + Token("ᒎᒹᓞᓋᓕᓒᓜᓑᓎᓍᒪᓙᓒᓜᒎ") + "    </Versions>\r\n"
            + "    <VersionNames>\r\n" + Token("ᒎᒹᓞᓋᓕᓒᓜᓑᓎᓍᒪᓙᓒᒻᓎᓏᓜᒎ") + "    </VersionNames>\r\n"
            + "    <Attributes>\r\n" + Token("ᒎᒹᓑᓢᓜᓒᓌᓊᓕᒷᓊᓖᓎᓜᒎ") + "    </Attributes>\r\n"
            + "    <References>\r\n" + Token("ᒎᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᓜᒎ") + "    </References>\r\n"
            + "    <Properties>\r\n" + Token("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓜᓜᓒᓘᓗᓜᒎ") + "    </Properties>\r\n"
            + "    <Bindings>\r\n" + Token("ᒎᒵᓘᓐᓒᓌᓊᓕᒷᓊᓖᓎᓜᒎ") + "    </Bindings>\r\n"
            + "    <DataEntries>\r\n" + Token("ᒎᒬᓘᓗᓏᓒᓐᓞᓛᓊᓋᓕᓎᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒎ") + "    </DataEntries>\r\n"
            + "  </SoftwareModule>\r\n"
            + "</ConfigStore>\r\n";
    }

    /// <summary>A version entry.</summary>
    internal static string p()
    {
        return "      <Version id=\"p" + Index + "\" name=\"" + Name + "\" major=\"" + Token("ᒎᒿᓎᓛᓜᓒᓘᓗᒶᓊᓓᓘᓛᒎ")
            + "\" minor=\"" + Token("ᒎᒿᓎᓛᓜᓒᓘᓗᒶᓒᓗᓘᓛᒎ") + "\" type=\"" + Token("ᒎᒽᓢᓙᓎᒎ") + "\" />\r\n";
    }

    /// <summary>A reference to a version entry.</summary>
    internal static string q()
    {
        return "      <VersionRef id=\"p" + Index + "\" />\r\n";
    }

    /// <summary>An attribute entry.</summary>
    internal static string m()
    {
        return "      <Attribute id=\"p" + Index + "\" target=\"" + Token("ᒎᒻᓎᓙᒬᓊᓙᒷᓊᓖᓎᒎ") + "\" name=\"" + Token("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ") + "\" />\r\n";
    }

    /// <summary>An attribute entry that covers a numbered range.</summary>
    internal static string n()
    {
        return "      <Attribute id=\"p" + Index + "\" target=\"" + Token("ᒎᒻᓎᓙᒬᓊᓙᒷᓊᓖᓎᒎ") + "\" name=\"" + Token("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ") + "\">\r\n"
            + Token("ᒎᒹᓑᓢᓜᓒᓌᓊᓕᒻᓊᓗᓐᓎᓜᒎ")
            + "      </Attribute>\r\n";
    }

    /// <summary>The range of a range attribute entry.</summary>
    internal static string o()
    {
        return "        <Range id=\"p" + Index + "\" prefix=\"" + Token("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ") + "\" min=\"" + Token("ᒎᒻᓊᓗᓐᓎᒶᓒᓗᒎ")
            + "\" max=\"" + Token("ᒎᒻᓊᓗᓐᓎᒶᓊᓡᒎ") + "\" />\r\n";
    }

    /// <summary>A reference entry.</summary>
    internal static string h()
    {
        return "      <Reference id=\"p" + Index + "\" name=\"" + Name + "\" value=\"" + Token("ᒎᒻᓎᓜᓘᓞᓛᓌᓎᒭᓎᓜᓌᓛᓒᓙᓝᓘᓛᒎ") + "\" />\r\n";
    }

    /// <summary>A reference to a reference entry.</summary>
    internal static string i()
    {
        return "      <ReferenceRef id=\"p" + Index + "\" />\r\n";
    }

    /// <summary>A property entry that names a reference.</summary>
    internal static string e()
    {
        return PropertyEntry(" reference=\"" + Token("ᒎᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᒲᓍᒎ") + "\"");
    }

    /// <summary>A property entry without a reference.</summary>
    internal static string f()
    {
        return PropertyEntry(string.Empty);
    }

    private static string PropertyEntry(string reference)
    {
        return "      <Property id=\"p" + Token("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓍᓎᓡᒎ") + "\" name=\"" + Token("ᒎᒼᓎᓜᓜᓒᓘᓗᒷᓊᓖᓎᒎ") + "\"" + reference
            + " module=\"p" + Token("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒲᓍᒎ") + "\" moduleName=\"" + Token("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒷᓊᓖᓎᒎ") + "\""
            + " enabled=\"" + Token("ᒎᒬᓊᓌᓑᓎᒎ") + "\" readonly=\"" + Token("ᒎᒲᓗᓝᓎᓛᓌᓑᓊᓗᓐᓎᒬᓑᓎᓌᓔᒎ") + "\" optional=\"" + Token("ᒎᒺᓞᓎᓛᓢᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒼᓝᓊᓝᓞᓜᒎ")
            + "\" shared=\"" + Token("ᒎᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᒎ") + "\" hidden=\"" + Token("ᒎᒻᓎᓌᓘᓛᓍᒬᓘᓎᓛᓌᓒᓘᓗᓜᒎ") + "\" deprecated=\"" + Token("ᒎᒼᓒᓖᓞᓕᓊᓝᓎᒎ")
            + "\" value=\"p" + Token("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒲᓗᓍᓎᓡᒎ") + "\" default=\"p" + Token("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒲᓗᓍᓎᓡᒎ") + "\">\r\n"
            + "        <Description>" + Token("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒎ") + "</Description>\r\n"
            + "        <Detail>" + Token("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓝᓞᓙᒎ") + "</Detail>\r\n"
            + "      </Property>\r\n";
    }

    /// <summary>A binding without a property.</summary>
    internal static string k()
    {
        return "      <Binding id=\"p" + Index + "\" name=\"" + Name + "\" />\r\n";
    }

    /// <summary>A binding to a property.</summary>
    internal static string l()
    {
        return "      <Binding id=\"p" + Index + "\" name=\"" + Name + "\" property=\"" + Token("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓜᓜᓒᓘᓗᒲᓍᒎ") + "\" />\r\n";
    }

    /// <summary>A boolean data entry.</summary>
    internal static string a()
    {
        return DataEntry("Boolean");
    }

    /// <summary>An integer data entry.</summary>
    internal static string b()
    {
        return DataEntry("Integer");
    }

    /// <summary>A real data entry.</summary>
    internal static string c()
    {
        return DataEntry("Real");
    }

    /// <summary>A string data entry.</summary>
    internal static string d()
    {
        return DataEntry("String");
    }

    private static string DataEntry(string element)
    {
        return "      <" + element + " id=\"p" + Token("ᒎᒬᓘᓖᓙᓘᓗᓎᓗᓝᒲᓍᒎ") + "\" name=\"" + Name + "\" type=\"" + Token("ᒎᒬᓘᓖᓙᓘᓗᓎᓗᓝᒽᓢᓙᓎᒎ")
            + "\" kind=\"" + Token("ᒎᒾᓜᓎᓍᒲᓗᒼᓎᓜᓜᓒᓘᓗᒎ") + "\" group=\"" + Token("ᒎᒱᓎᓕᓙᒯᓒᓕᓎᒹᓊᓝᓑᒎ") + "\" order=\"" + Token("ᒎᒱᓎᓕᓙᒬᓘᓗᓝᓎᓡᓝᒲᒭᒎ")
            + "\" value=\"" + Token("ᒎᒿᓊᓕᓞᓎᒎ") + "\">" + Token("ᒎᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒎ") + "</" + element + ">\r\n";
    }
}

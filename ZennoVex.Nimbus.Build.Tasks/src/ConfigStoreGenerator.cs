/*
 * Builds a config store XML document for one driver assembly by filling a master template with
 * text rendered from metadata read through CCI. GenerateXmlFromConfigStoreContract is the
 * top-level entry point: it replaces each placeholder in turn with a section produced by one of
 * the Render or Get methods, and those methods fill per-item templates the same way. The
 * Initialize methods read item lists lazily from assembly and type attributes. Each is guarded by
 * a null check on its collection, so the reads happen at most once per instance. Item indices are
 * drawn from the shared TemplateValues.NextIndex, so the order in which sections are rendered
 * decides which index each item gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EvneVex.Utility;
using Microsoft.Cci;
using ZennoVex.Nimbus.Build.Tasks;

/// <summary>
///     The <see cref="ConfigStoreGenerator" /> type is responsible for generating new config store XML file.
/// </summary>
internal class ConfigStoreGenerator
{
    /// <summary>
    /// Shared by all instances and matched case-insensitively. RenderRangeAttributeEntry applies it
    /// to each end of a range and reads two named groups from each match: one is kept as text and
    /// the other is parsed as an int.
    /// </summary>
    private static Regex _physicalNameValueRegex =
        new Regex(
            ShiftedTextInterner.ShiftCharsAndIntern("ᒑᒨᒥᓙᓛᓎᓏᓒᓡᒧᓄᓇᒣᓅᓍᓆᒔᒒᒑᒨᒥᓗᓞᓖᒧᓅᓍᒔᒒ"),
            RegexOptions.IgnoreCase);

    private AssemblyInput Input { get; set; }

    /// <summary>
    /// Created per generator and shared by all its sections, which draw their indices from it.
    /// </summary>
    private TemplateValues Templates { get; set; }

    private string ModuleName { get; set; }

    private string ModuleId { get; set; }

    private string ComponentId { get; set; }

    private string InstanceId { get; set; }

    private string DriverInfoText { get; set; }

    private string DriverDescription { get; set; }

    /// <summary>
    /// Also serves as the done flag for Initialize: while it is null, neither the source file list
    /// nor DriverDescription has been loaded.
    /// </summary>
    private List<string> SourceFiles { get; set; }

    /// <summary>
    /// Filled once by InitializeVersions and read by both RenderVersions and RenderVersionNames, so
    /// both sections list the same entries with the same indices.
    /// </summary>
    private List<VersionEntry> Versions { get; set; }

    /// <summary>
    /// Holds entries from the driver type and from derived types; names used more than once are
    /// rewritten to include their target.
    /// </summary>
    private List<AttributeEntry> AttributeEntries { get; set; }

    private List<DataEntry> DataEntries { get; set; }

    private List<DataEntry> ExtraDataEntries { get; set; }

    /// <summary>
    /// Keyed by attribute name. GetReferenceKey looks property comments up here, and it fills the
    /// dictionary itself when needed.
    /// </summary>
    private Dictionary<string, ReferenceEntry> References { get; set; }

    /// <summary>
    /// Keyed by property name; GetPropertyKey resolves binding targets against it.
    /// </summary>
    private Dictionary<string, PropertyEntry> Properties { get; set; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ConfigStoreGenerator" /> type.
    /// </summary>
    /// <param name="driverInfo">
    ///     The driver information to initialize.
    /// </param>
    /// <exception cref="System.ArgumentNullException">
    ///     The <paramref name="driverInfo" /> must not be null reference.
    /// </exception>
    internal ConfigStoreGenerator(AssemblyInput driverInfo)
    {
        // Checked before any member is set, because every later field is derived from driverInfo.
        if (driverInfo == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓍᓛᓒᓟᓎᓛᒲᓗᓏᓘ"));

        this.Input = driverInfo;
        this.Templates = new TemplateValues();
        this.ModuleName = driverInfo.GetModuleName();
        // These three ids take the first three NextIndex values read by this instance. Their order
        // decides which value each id receives, and all later entries draw their indices after
        // these.
        this.ModuleId = this.Templates.NextIndex.ToString();
        this.ComponentId = this.Templates.NextIndex.ToString();
        this.InstanceId = this.Templates.NextIndex.ToString();
        // Holds empty text until Initialize loads the description from the driver metadata.
        this.DriverDescription = String.Empty;
        // Combines the driver type name with the assembly name, version, culture and public key
        // token. A null or empty culture is replaced by a fixed interned word, and StringUtility
        // turns the token bytes into text.
        this.DriverInfoText = String.Format(
            ShiftedTextInterner.ShiftCharsAndIntern("ᓤᒙᓦᒕᒉᓤᒚᓦᒕᒉᒿᓎᓛᓜᓒᓘᓗᒦᓤᒛᓦᒕᒉᒬᓞᓕᓝᓞᓛᓎᒦᓤᒜᓦᒕᒉᒹᓞᓋᓕᓒᓌᒴᓎᓢᒽᓘᓔᓎᓗᒦᓤᒝᓦ")
            , TypeHelper.GetTypeName(driverInfo.DriverType)
            , driverInfo.Assembly.Name
            , driverInfo.Assembly.Version.ToString()
            , string.IsNullOrEmpty(driverInfo.Assembly.Culture) ? ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓎᓞᓝᓛᓊᓕ") : driverInfo.Assembly.Culture
            , StringUtility.FormatByteArrayAsText(driverInfo.Assembly.PublicKeyToken.ToArray()));
    }

    /// <summary>
    ///     Generates an xml formated config store.
    /// </summary>
    internal string GenerateXmlFromConfigStoreContract()
    {
        // Each Replace substitutes every occurrence of one placeholder in the master template. The
        // section methods draw indices from NextIndex as they run, so versions get lower indices
        // than attributes, which get lower ones than references, properties, bindings and data
        // entries; moving a call changes the indices the items receive.
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.g());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒎ"), this.GetDescription());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓞᓙᓙᓘᓛᓝᓎᓍᒶᓘᓍᓎᓕᓜᒎ"), this.GetSourceFileList());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒷᓊᓖᓎᒎ"), this.ModuleName);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒲᓍᒎ"), this.ModuleId);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒲᓍᒎ"), this.ComponentId);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒲᓍᒎ"), this.InstanceId);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒎ"), this.GetAssemblyDescription());
        // The reserved section methods return empty text, so their placeholders are simply removed
        // from the output.
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒶᓘᓍᓞᓕᓎᒹᓊᓝᓑᒜᒛᒎ"), this.GetFirstReservedSection());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒶᓘᓍᓞᓕᓎᒹᓊᓝᓑᒟᒝᒎ"), this.GetSecondReservedSection());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒪᓜᓜᓎᓖᓋᓕᓢᒺᓞᓊᓕᓒᓏᓒᓎᓍᒬᓕᓊᓜᓜᒷᓊᓖᓎᒎ"), this.DriverInfoText);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓛᓘᓐᒲᓍᒎ"), this.GetThirdReservedSection());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓛᓎᓏᓒᓡᒎ"), this.GetFourthReservedSection());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓞᓋᓕᓒᓜᓑᓎᓍᒪᓙᓒᓜᒎ"), this.RenderVersions());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓞᓋᓕᓒᓜᓑᓎᓍᒪᓙᓒᒻᓎᓏᓜᒎ"), this.RenderVersionNames());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓑᓢᓜᓒᓌᓊᓕᒷᓊᓖᓎᓜᒎ"), this.RenderAttributes());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᓜᒎ"), this.RenderReferences());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓜᓜᓒᓘᓗᓜᒎ"), this.RenderProperties());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒵᓘᓐᓒᓌᓊᓕᒷᓊᓖᓎᓜᒎ"), this.RenderBindings());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒬᓘᓗᓏᓒᓐᓞᓛᓊᓋᓕᓎᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒎ"), this.RenderDataEntries());
        return builder.ToString();
    }

    /// <summary>
    /// Returns positional argument 0 of the first assembly attribute whose resolved type matches
    /// AssemblyDescriptionAttribute, or an empty string when the assembly has none.
    /// </summary>
    private string GetAssemblyDescription()
    {
        var customeAttribute = this.Input.Assembly.AssemblyAttributes.FirstOrDefault(ca => TypeDefinitionHelpers.MatchesSystemType(ca.Type.ResolvedType, typeof(AssemblyDescriptionAttribute)));
        if (customeAttribute != null)
        {
            return MetadataAttributeExtensions.GetPositionalArgument<string>(customeAttribute, 0);
        }
        return string.Empty;
    }

    /// <summary>
    /// Loads the driver metadata on first use, so the description is available whichever caller
    /// comes first.
    /// </summary>
    private string GetDescription()
    {
        this.Initialize();
        return this.DriverDescription;
    }

    /// <summary>
    /// Joins the source file entries with commas and no spaces. For [a, b, c] it returns a,b,c; for
    /// one entry it returns just that entry; for none it returns an empty string.
    /// </summary>
    private string GetSourceFileList()
    {
        this.Initialize();
        StringBuilder buffer = new StringBuilder();
        bool isFirstElement = true;
        foreach (var sourceFileUri in this.SourceFiles)
        {
            if (isFirstElement)
                isFirstElement = false;
            else
                buffer.Append(',');
            buffer.Append(sourceFileUri);
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Builds a CciDriverInfo from the input context, its module and its symbol reader, then copies
    /// the description and source files from it. SourceFiles doubles as the done flag, so this work
    /// runs only once per instance.
    /// </summary>
    private void Initialize()
    {
        if (this.SourceFiles != null) return;
        CciDriverInfo sf = new CciDriverInfo(this.Input.Context, this.Input.Context.GetModule(), this.Input.Context.GetSymbolReader());
        this.DriverDescription = sf.Description;
        this.SourceFiles = new List<string>(sf.SourceFiles);
    }

    /// <summary>
    /// Returns empty text, so the matching placeholder is removed from the template.
    /// </summary>
    private string GetFirstReservedSection()
    {
        return string.Empty;
    }

    private string GetSecondReservedSection()
    {
        return string.Empty;
    }

    /// <summary>
    /// Renders one version entry per item in Versions, in list order, starting with the fixed entry
    /// that InitializeVersions always puts first.
    /// </summary>
    private string RenderVersions()
    {
        this.InitializeVersions();
        StringBuilder buffer = new StringBuilder();
        if (this.Versions != null)
        {
            foreach (VersionEntry entry in this.Versions)
            {
                buffer.Append(this.RenderVersionEntry(entry.Index, entry.Name, entry.Major, entry.Minor, entry.EntryType));
            }
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Fills the version entry template. name and entryType are required and throw
    /// ArgumentNullException when null; index, major and minor are written with int.ToString.
    /// </summary>
    internal string RenderVersionEntry(int index, string name, int major, int minor, string entryType)
    {
        if (name == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓊᓖᓎ"));
        if (entryType == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓝᓢᓙᓎ"));
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.p());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒷᓊᓖᓎᒎ"), name);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒿᓎᓛᓜᓒᓘᓗᒶᓊᓓᓘᓛᒎ"), major.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒿᓎᓛᓜᓒᓘᓗᒶᓒᓗᓘᓛᒎ"), minor.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒽᓢᓙᓎᒎ"), entryType);
        return builder.ToString();
    }

    /// <summary>
    /// Walks the same Versions list as RenderVersions, so each name entry carries the same index as
    /// its matching version entry.
    /// </summary>
    private string RenderVersionNames()
    {
        this.InitializeVersions();
        StringBuilder buffer = new StringBuilder();
        if (this.Versions != null)
        {
            foreach (VersionEntry entry in this.Versions)
            {
                buffer.Append(this.RenderVersionName(entry.Index));
            }
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Fills the version name template with only the index.
    /// </summary>
    internal string RenderVersionName(int index)
    {
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.q());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        return builder.ToString();
    }

    /// <summary>
    /// Collects attribute entries in two passes and then rewrites repeated names. The first pass
    /// reads the driver type's own name attributes. The second reads value attributes on classes
    /// derived from the driver base type. In both passes, each comma-separated piece of the label
    /// is trimmed and becomes one entry with its own NextIndex.
    /// </summary>
    private void InitializeAttributeEntries()
    {
        if (this.AttributeEntries != null)
            return;
        this.AttributeEntries = new List<AttributeEntry>();
        // All aliases of one attribute share its SimpleName as target and its Flag as the default
        // marker. For an alias of "a, b,,c", three entries are added: a, b and c.
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.DriverType.Attributes, this.Input.KnownTypes.TypeNameAttribute))
        {
            TypeNameAttributeView view = new TypeNameAttributeView(ca);
            string simpleName = view.SimpleName;
            bool isDefault = view.Flag;
            foreach (var name in view.Alias.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()))
            {
                // RemoveEmptyEntries keeps pieces made only of spaces, which Trim turns into empty
                // strings; this check drops them before an index is drawn.
                if (!String.IsNullOrEmpty(name))
                {
                    this.AttributeEntries.Add(
                        new AttributeEntry
                        {
                            Index = this.Templates.NextIndex,
                            Name = name,
                            Target = simpleName,
                            IsDefault = isDefault
                        }
                    );
                }
            }
        }
        // Only classes that derive from the driver base type and carry at least one value
        // attribute take part; each type is paired with its matching attributes.
        var typesWithAttributes =
            from t in this.Input.Types
            let physicalNamesAttributes = MetadataAttributeExtensions.WhereAttributeType(t.Attributes, this.Input.KnownTypes.ValueFlagAttribute)
            where t.IsClass && TypeHelper.Type1DerivesFromType2(t, this.Input.KnownTypes.DriverBaseType, false) && physicalNamesAttributes.Any()
            select new { Target = t, PhysicalNameAttributes = physicalNamesAttributes };
        foreach (var typeEntry in typesWithAttributes)
        {
            // The target is the type name with its first N characters removed, where N is the
            // length of the driver type name. With a driver type named Foo and a derived FooBar,
            // the target is Bar. A type name shorter than the driver's makes Substring throw
            // ArgumentOutOfRangeException.
            string targetName = typeEntry.Target.Name.Value.Substring(this.Input.DriverType.Name.Value.Length);
            foreach (ICustomAttribute ca in typeEntry.PhysicalNameAttributes)
            {
                ValueFlagAttributeView view = new ValueFlagAttributeView(ca);
                bool isDefault = view.Flag;
                foreach (var name in view.Label.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()))
                {
                    if (!String.IsNullOrEmpty(name))
                    {
                        this.AttributeEntries.Add(
                            new AttributeEntry
                            {
                                Index = this.Templates.NextIndex,
                                Name = name,
                                Target = targetName,
                                IsDefault = isDefault
                            }
                        );
                    }
                }
            }
        }
        // Each name used by more than one entry is rewritten to carry its entry's target. A name
        // that splits on '-' into two parts becomes target, separator, first part, a second
        // separator, target, separator, second part. A single part becomes target, separator,
        // name. Names with more than two parts stay as they are.
        foreach (var group in this.AttributeEntries.GroupBy(entry => entry.Name))
        {
            if (group.Count() <= 1)
                continue;
            foreach (AttributeEntry entry in group)
            {
                string[] versionParts = entry.Name.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (versionParts.Length == 2)
                    entry.Name = string.Concat(new string[]
                    {
                        entry.Target, ShiftedTextInterner.ShiftCharsAndIntern("ᒊᒊ"), versionParts[0],
                        ShiftedTextInterner.ShiftCharsAndIntern("ᒖ"),
                        entry.Target, ShiftedTextInterner.ShiftCharsAndIntern("ᒊᒊ"), versionParts[1]
                    });
                else
                if (versionParts.Length == 1)
                    entry.Name = string.Concat(entry.Target, ShiftedTextInterner.ShiftCharsAndIntern("ᒊᒊ"), entry.Name);
            }
        }
    }

    /// <summary>
    /// Entries whose name contains '-' are rendered as ranges and the rest as plain entries. Each
    /// range draws one more NextIndex inside RenderRangeAttributeEntry, so range indices come after
    /// all indices drawn during initialization.
    /// </summary>
    private string RenderAttributes()
    {
        this.InitializeAttributeEntries();
        StringBuilder buffer = new StringBuilder();
        if (this.AttributeEntries != null)
        {
            foreach (AttributeEntry entry in this.AttributeEntries)
            {
                if (this.HasVersionRange(entry.Name))
                    buffer.Append(this.RenderRangeAttributeEntry(entry.Index, entry.Target, entry.Name, entry.IsDefault));
                else
                    buffer.Append(this.RenderAttributeEntry(entry.Index, entry.Target, entry.Name, entry.IsDefault));
            }
        }
        return buffer.ToString();
    }

    internal bool HasVersionRange(string value)
    {
        return value.Contains('-');
    }

    /// <summary>
    /// When qualify is true, the item name is prefixed with the group name and the same interned
    /// separator used for repeated names; otherwise it is written as given.
    /// </summary>
    internal string RenderAttributeEntry(int index, string groupName, string itemName, bool qualify)
    {
        if (groupName == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓛᓎᓙᒬᓊᓙᒷᓊᓖᓎ"));
        if (itemName == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓒᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎ"));
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.m());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓎᓙᒬᓊᓙᒷᓊᓖᓎᒎ"), groupName);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ"),
            qualify ? groupName + ShiftedTextInterner.ShiftCharsAndIntern("ᒊᒊ") + itemName : itemName);
        return builder.ToString();
    }

    /// <summary>
    /// Both ends of the range must match the shared regex and share the same prefix, compared
    /// case-insensitively with the invariant culture. Any failure throws ArgumentException naming
    /// itemName. The two numbers are ordered with Min and Max, so ends of 7 and 3 in either order
    /// give a minimum of 3 and a maximum of 7.
    /// </summary>
    internal string RenderRangeAttributeEntry(int index, string groupName, string itemName, bool qualify)
    {
        // Exactly two non-empty parts are required. "a-" splits into one part and "a-b-c" into
        // three, and both throw.
        string[] versionParts = itemName.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        if (versionParts.Length != 2)
            throw new ArgumentException(
                ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓟᓊᓕᓒᓍᒉᓘᓛᒉᓞᓗᓜᓞᓙᓙᓘᓛᓝᓎᓍᒉᓙᓑᓢᓜᓒᓌᓊᓕᒉᓛᓊᓗᓐᓎᒉᓏᓘᓛᓖᓊᓝᒗ"),
                ShiftedTextInterner.ShiftCharsAndIntern("ᓒᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎ"));
        Match firstMatch = _physicalNameValueRegex.Match(versionParts[0]);
        Match secondMatch = _physicalNameValueRegex.Match(versionParts[1]);
        if (!firstMatch.Success ||
            !secondMatch.Success ||
            firstMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓛᓎᓏᓒᓡ")] == null ||
            firstMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓞᓖ")] == null ||
            secondMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓛᓎᓏᓒᓡ")] == null ||
            secondMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓞᓖ")] == null)
            throw new ArgumentException(
                ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓗᓟᓊᓕᓒᓍᒉᓘᓛᒉᓞᓗᓜᓞᓙᓙᓘᓛᓝᓎᓍᒉᓙᓑᓢᓜᓒᓌᓊᓕᒉᓛᓊᓗᓐᓎᒉᓏᓘᓛᓖᓊᓝᒗ"),
                ShiftedTextInterner.ShiftCharsAndIntern("ᓒᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎ"));
        string firstPrefix = firstMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓛᓎᓏᓒᓡ")].Value;
        string secondPrefix = secondMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓛᓎᓏᓒᓡ")].Value;
        if (String.Equals(firstPrefix, secondPrefix, StringComparison.InvariantCultureIgnoreCase) == false)
            throw new ArgumentException(String.Format(
                ShiftedTextInterner.ShiftCharsAndIntern("ᒹᓑᓢᓜᓒᓌᓊᓕᒉᓛᓊᓗᓐᓎᒉᓏᓘᓛᓖᓊᓝᒉᓜᓙᓎᓌᓒᓏᓒᓎᓜᒉᓖᓒᓜᓖᓊᓝᓌᓑᓎᓍᒉᓛᓊᓗᓐᓎᒉᓙᓛᓎᓏᓒᓡᓎᓜᒉᒑᒋᓤᒙᓦᒋᒉᒊᒦᒉᒋᓤᒚᓦᒋᒒᒗ"),
                firstPrefix, secondPrefix), ShiftedTextInterner.ShiftCharsAndIntern("ᓒᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎ"));
        // int.Parse throws FormatException for text that isn't an integer and OverflowException
        // for a value outside the int range.
        int firstNumber = int.Parse(firstMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓞᓖ")].Value);
        int secondNumber = int.Parse(secondMatch.Groups[ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓞᓖ")].Value);
        int minNumber = Math.Min(firstNumber, secondNumber);
        int maxNumber = Math.Max(firstNumber, secondNumber);
        // The outer template gets the entry index and the first prefix, qualified by the group
        // name when requested. The inner range template is filled separately and then substituted
        // into it.
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.n());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓎᓙᒬᓊᓙᒷᓊᓖᓎᒎ"), groupName);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ"),
            qualify ? string.Concat(groupName, ShiftedTextInterner.ShiftCharsAndIntern("ᒊᒊ"), firstPrefix) : firstPrefix);
        var minMaxRangeBuilder = new StringBuilder(ConfigStoreXmlFileTemplate.o());
        // The range draws its own NextIndex here, at render time, so its value depends on when
        // RenderAttributes runs relative to the other sections.
        minMaxRangeBuilder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), this.Templates.NextIndex.ToString());
        minMaxRangeBuilder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓜᓝᓊᓗᓌᓎᒷᓊᓖᓎᒎ"), firstPrefix);
        minMaxRangeBuilder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓊᓗᓐᓎᒶᓊᓡᒎ"), maxNumber.ToString());
        minMaxRangeBuilder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓊᓗᓐᓎᒶᓒᓗᒎ"), minNumber.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒹᓑᓢᓜᓒᓌᓊᓕᒻᓊᓗᓐᓎᓜᒎ"), minMaxRangeBuilder.ToString());
        return builder.ToString();
    }

    /// <summary>
    /// Builds the version list once. The first entry is always a fixed interned name with version
    /// 1.0. After it comes one entry per distinct title among the indexed assembly attributes, in
    /// attribute order, with Width as major and Height as minor.
    /// </summary>
    private void InitializeVersions()
    {
        if (this.Versions != null)
            return;
        this.Versions = new List<VersionEntry>();
        this.Versions.Add(
            new VersionEntry
            {
                Index = this.Templates.NextIndex,
                Name = ShiftedTextInterner.ShiftCharsAndIntern("ᒲᓟᓒᒭᓛᓒᓟᓎᓛ"),
                Major = 1,
                Minor = 0
            }
        );
        List<string> addedNames = new List<string>();
        ITypeDefinition attributeType = this.Input.KnownTypes.IndexedAttribute;
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.Assembly.AssemblyAttributes, attributeType))
        {
            IndexedAttributeView view = new IndexedAttributeView(ca);
            string name = view.Title;
            // A repeated title keeps only its first attribute; later ones are skipped without
            // drawing an index.
            if (!addedNames.Contains(name))
            {
                addedNames.Add(name);
                int major = view.Width;
                int minor = view.Height;
                this.Versions.Add(
                    new VersionEntry
                    {
                        Index = this.Templates.NextIndex,
                        Name = name,
                        Major = major,
                        Minor = minor
                    }
                );
            }
        }
    }

    private string GetThirdReservedSection()
    {
        return string.Empty;
    }

    private string GetFourthReservedSection()
    {
        return string.Empty;
    }

    /// <summary>
    /// Collects name and value pairs from assembly attributes once. Pairs with an empty name or
    /// value are skipped, and for a repeated name only the first pair is kept. addedNames mirrors
    /// the dictionary keys, so Add never sees a duplicate.
    /// </summary>
    private void InitializeReferences()
    {
        if (this.References != null)
            return;
        this.References = new Dictionary<string, ReferenceEntry>();
        List<string> addedNames = new List<string>();
        ITypeDefinition attributeType = this.Input.KnownTypes.NameValueAttribute;
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.Assembly.AssemblyAttributes, attributeType))
        {
            NameValueAttributeView view = new NameValueAttributeView(ca);
            string name = view.Name;
            string value = view.Value;
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value) && !addedNames.Contains(name))
            {
                this.References.Add(name, new ReferenceEntry
                {
                    Index = this.Templates.NextIndex,
                    Name = name,
                    Value = value
                });
                addedNames.Add(name);
            }
        }
    }

    /// <summary>
    /// Renders every collected reference. It initializes the dictionary itself, so it doesn't
    /// depend on an earlier caller.
    /// </summary>
    private string RenderReferences()
    {
        this.InitializeReferences();
        StringBuilder buffer = new StringBuilder();
        foreach (ReferenceEntry entry in this.References.Values)
        {
            buffer.Append(this.RenderReferenceEntry(entry.Index, entry.Name, entry.Value));
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Both name and value must be non-null; the template receives index, name and value.
    /// </summary>
    internal string RenderReferenceEntry(int index, string name, string value)
    {
        if (name == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓊᓜᓜᓎᓝᒷᓊᓖᓎ"));
        if (value == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓛᓎᓜᓘᓞᓛᓌᓎᒭᓎᓜᓌᓛᓒᓙᓝᓘᓛ"));
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.h());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒷᓊᓖᓎᒎ"), name);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓎᓜᓘᓞᓛᓌᓎᒭᓎᓜᓌᓛᓒᓙᓝᓘᓛᒎ"), value);
        return builder.ToString();
    }

    /// <summary>
    /// Fills the reference name template with only the index.
    /// </summary>
    internal string RenderReferenceName(int index)
    {
        var builder = new StringBuilder(ConfigStoreXmlFileTemplate.i());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        return builder.ToString();
    }

    /// <summary>
    /// Collects one property per configuration assembly attribute and copies its flags into a
    /// PropertyEntry built with the shared TemplateValues. Names must be unique: a second attribute
    /// with the same name makes Dictionary.Add throw ArgumentException.
    /// </summary>
    private void InitializeProperties()
    {
        if (this.Properties != null)
            return;
        this.Properties = new Dictionary<string, PropertyEntry>();
        ITypeDefinition attributeType = this.Input.KnownTypes.ConfigurationAttribute;
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.Assembly.AssemblyAttributes, attributeType))
        {
            ConfigurationAttributeView view = new ConfigurationAttributeView(ca);
            string name = view.Name;
            string comment = view.Comment;
            string detail = view.Options;
            bool enabled = view.Enabled;
            bool shared = view.Checked;
            bool hidden = view.Hidden;
            bool isReadonly = view.Readonly;
            bool optional = view.Optional;
            bool deprecated = view.Deprecated;
            this.Properties.Add(name, new PropertyEntry(this.Templates)
            {
                Name = name,
                Description = this.GetDescription(),
                Comment = comment,
                Detail = detail,
                Enabled = enabled,
                Shared = shared,
                Hidden = hidden,
                Readonly = isReadonly,
                Optional = optional,
                Deprecated = deprecated
            });
        }
    }

    /// <summary>
    /// A property with a Comment is linked to the reference of that name through GetReferenceKey,
    /// which throws ArgumentException when no such reference exists. A property without a comment
    /// passes an empty reference and so is rendered with the other template.
    /// </summary>
    private string RenderProperties()
    {
        this.InitializeProperties();
        StringBuilder buffer = new StringBuilder();
        foreach (PropertyEntry entry in this.Properties.Values)
        {
            string reference = string.IsNullOrEmpty(entry.Comment) ? string.Empty : this.GetReferenceKey(entry.Comment);
            buffer.Append(this.RenderPropertyEntry(entry.Index, entry.ValueIndex, entry.DefaultIndex, entry.Name,
                entry.Description, reference, this.ModuleId, this.ModuleName, entry.Detail, entry.Enabled,
                entry.Readonly, entry.Optional, entry.Shared, entry.Hidden, entry.Deprecated));
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Formats the property's Index into an interned key pattern. An unknown name throws
    /// ArgumentException, which stops the whole generation.
    /// </summary>
    private string GetPropertyKey(string name)
    {
        this.InitializeProperties();
        if (this.Properties.ContainsKey(name))
            return string.Format(ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓤᒙᓦ"), this.Properties[name].Index);
        throw new ArgumentException(string.Format(
            ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓑᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓍᓛᓒᓟᓎᓛᒉᓜᓎᓜᓜᓒᓘᓗᒉᓗᓊᓖᓎᒉᒑᓤᒙᓦᒒᒉᓒᓜᒉᓒᓗᓟᓊᓕᓒᓍᒗ"), name));
    }

    /// <summary>
    /// Maps false and true to two different interned strings, used for every flag in properties and
    /// data entries.
    /// </summary>
    private string ToFlag(bool value)
    {
        if (!value)
            return ShiftedTextInterner.ShiftCharsAndIntern("ᒙ");
        return ShiftedTextInterner.ShiftCharsAndIntern("ᒚ");
    }

    /// <summary>
    /// Rejects a null name, description, reference, module id or module name. The template is
    /// chosen by whether reference is empty, and each of the six booleans is written through
    /// ToFlag. valueIndex and defaultIndex come from the PropertyEntry and fill their own
    /// placeholders.
    /// </summary>
    private string RenderPropertyEntry(int index, int valueIndex, int defaultIndex, string name, string description,
        string reference, string moduleId, string moduleName, string detail, bool enabled, bool isReadonly,
        bool optional, bool shared, bool hidden, bool deprecated)
    {
        if (name == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓜᓎᓜᓜᓒᓘᓗᒷᓊᓖᓎ"));
        if (description == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓍᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕ"));
        if (reference == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓑᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᒲᓍ"));
        if (moduleId == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓜᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒲᒭ"));
        if (moduleName == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓜᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒷᓊᓖᓎ"));
        var builder = new StringBuilder(string.IsNullOrEmpty(reference) ? ConfigStoreXmlFileTemplate.f() : ConfigStoreXmlFileTemplate.e());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓎᓜᓜᓒᓘᓗᒷᓊᓖᓎᒎ"), name);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒎ"), description);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒱᓊᓛᓍᓠᓊᓛᓎᒪᓜᓜᓎᓝᒲᓍᒎ"), reference);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒲᓍᒎ"), moduleId);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓘᓏᓝᓠᓊᓛᓎᒶᓘᓍᓞᓕᓎᒷᓊᓖᓎᒎ"), moduleName);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓝᓞᓙᒎ"), detail);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒬᓊᓌᓑᓎᒎ"), this.ToFlag(enabled));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓝᓎᓛᓌᓑᓊᓗᓐᓎᒬᓑᓎᓌᓔᒎ"), this.ToFlag(isReadonly));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒺᓞᓎᓛᓢᒲᓗᓜᓝᓛᓞᓖᓎᓗᓝᒼᓝᓊᓝᓞᓜᒎ"), this.ToFlag(optional));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓊᓗᓐᓎᒬᓑᓎᓌᓔᒎ"), this.ToFlag(shared));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒻᓎᓌᓘᓛᓍᒬᓘᓎᓛᓌᓒᓘᓗᓜᒎ"), this.ToFlag(hidden));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓒᓖᓞᓕᓊᓝᓎᒎ"), this.ToFlag(deprecated));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒲᓗᓍᓎᓡᒎ"), valueIndex.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒼᓎᓜᓜᓒᓘᓗᒲᓗᓒᓝᓒᓊᓕᒼᓎᓝᓝᓒᓗᓐᓜᒭᓎᓏᓊᓞᓕᓝᒶᓘᓍᓎᓕᒲᓗᓍᓎᓡᒎ"), defaultIndex.ToString());
        return builder.ToString();
    }

    /// <summary>
    /// Does the same lookup as GetPropertyKey, but against References, and fills the reference
    /// dictionary first if needed.
    /// </summary>
    private string GetReferenceKey(string name)
    {
        this.InitializeReferences();
        if (this.References.ContainsKey(name))
            return string.Format(ShiftedTextInterner.ShiftCharsAndIntern("ᓙᓤᒙᓦ"), this.References[name].Index);
        throw new ArgumentException(string.Format(
            ShiftedTextInterner.ShiftCharsAndIntern("ᒽᓑᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓑᓊᓛᓍᓠᓊᓛᓎᒉᓊᓜᓜᓎᓝᒉᓗᓊᓖᓎᒉᒑᓤᒙᓦᒒᒉᓒᓜᒉᓒᓗᓟᓊᓕᓒᓍᒗ"), name));
    }

    /// <summary>
    /// This section isn't cached: each call rereads the pair attributes and draws new indices, so a
    /// second call would produce different indices.
    /// </summary>
    private string RenderBindings()
    {
        StringBuilder buffer = new StringBuilder();
        List<string> addedNames = new List<string>();
        ITypeDefinition attributeType = this.Input.KnownTypes.PairAttribute;
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.Assembly.AssemblyAttributes, attributeType))
        {
            PairAttributeView view = new PairAttributeView(ca);
            string name = view.First;
            string propertyName = view.Second;
            // The property key is resolved before the name is checked, so an unknown property name
            // throws even when the binding name is empty. An empty property name gives an empty
            // key, and the pair is skipped.
            string propertyKey = string.IsNullOrEmpty(propertyName) ? string.Empty : this.GetPropertyKey(propertyName);
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(propertyKey) && !addedNames.Contains(name))
            {
                // An index is drawn only for pairs that are written, and a repeated binding name
                // keeps only its first pair.
                buffer.Append(this.RenderBindingEntry(this.Templates.NextIndex, name, propertyKey));
                addedNames.Add(name);
            }
        }
        return buffer.ToString();
    }

    internal string RenderBindingEntry(int index, string name, string propertyKey)
    {
        if (name == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓕᓘᓐᓒᓌᓊᓕᒷᓊᓖᓎ"));
        // The template depends on whether propertyKey is empty; name, index and key are then
        // filled into whichever template was chosen.
        var builder = new StringBuilder(string.IsNullOrEmpty(propertyKey) ? ConfigStoreXmlFileTemplate.k() : ConfigStoreXmlFileTemplate.l());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒲᓗᓍᓎᓡᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒷᓊᓖᓎᒎ"), name);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓛᓒᓟᓎᓛᒼᓎᓜᓜᓒᓘᓗᒲᓍᒎ"), propertyKey);
        return builder.ToString();
    }

    /// <summary>
    /// Builds the data entry list once; the guard needs both lists, which are created together
    /// below. An attribute is skipped when its name is empty, when DataEntry.TryGetDataType can't
    /// classify its data, or when its name was seen already; in that last case the first entry
    /// wins.
    /// </summary>
    private void InitializeDataEntries()
    {
        if (this.DataEntries != null && this.ExtraDataEntries != null)
            return;
        this.DataEntries = new List<DataEntry>();
        this.ExtraDataEntries = new List<DataEntry>();
        ITypeDefinition attributeType = this.Input.KnownTypes.TypedAttribute;
        List<string> addedNames = new List<string>();
        foreach (ICustomAttribute ca in MetadataAttributeExtensions.WhereAttributeType(this.Input.Assembly.AssemblyAttributes, attributeType))
        {
            TypedAttributeView view = new TypedAttributeView(ca);
            string name = view.ModelName;
            object data = view.Data;
            ArgumentKind kind = view.Kind;
            string group = view.Group;
            int order = view.Index;
            string description = view.Description;
            DataComponentType dataType = DataComponentType.Unknown;
            if (!string.IsNullOrEmpty(name) && DataEntry.TryGetDataType(data, out dataType) && !addedNames.Contains(name))
            {
                this.DataEntries.Add(
                    new DataEntry
                    {
                        Index = this.Templates.NextIndex,
                        Name = name,
                        DataType = dataType,
                        Text = string.Empty,
                        Value = dataType == DataComponentType.Boolean ? this.ToFlag((bool)data) : data,
                        Kind = kind.ToString(),
                        Group = group,
                        Order = order,
                        Description = description
                    }
                );
                addedNames.Add(name);
            }
        }
    }

    /// <summary>
    /// Renders entries in the order their attributes were read.
    /// </summary>
    private string RenderDataEntries()
    {
        this.InitializeDataEntries();
        StringBuilder buffer = new StringBuilder();
        if (this.DataEntries != null)
        {
            foreach (DataEntry entry in this.DataEntries)
            {
                buffer.Append(this.RenderDataEntry(entry.Index, entry.Name, entry.DataType, entry.Value, entry.Kind,
                    entry.Group, entry.Order, entry.Description));
            }
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Picks the per-type data entry template. Any value without a case here yields an empty
    /// template and so an empty rendered entry.
    /// </summary>
    internal string GetDataTypeName(DataComponentType dataType)
    {
        switch (dataType)
        {
            case DataComponentType.Integer:
                return ConfigStoreXmlFileTemplate.b();
            case DataComponentType.Boolean:
                return ConfigStoreXmlFileTemplate.a();
            case DataComponentType.Real:
                return ConfigStoreXmlFileTemplate.c();
            case DataComponentType.String:
                return ConfigStoreXmlFileTemplate.d();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Throws ArgumentException for an Unknown type and ArgumentNullException for a null name or
    /// value. kind, group and description are written as given, and the value is written with
    /// ToString after the Boolean conversion done in InitializeDataEntries.
    /// </summary>
    internal string RenderDataEntry(int index, string name, DataComponentType dataType, object value, string kind,
        string group, int order, string description)
    {
        if (name == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓗᓊᓖᓎ"));
        if (dataType == DataComponentType.Unknown)
            throw new ArgumentException(ShiftedTextInterner.ShiftCharsAndIntern("ᓝᓢᓙᓎ"));
        if (value == null)
            throw new ArgumentNullException(ShiftedTextInterner.ShiftCharsAndIntern("ᓟᓊᓕᓞᓎ"));
        var builder = new StringBuilder(this.GetDataTypeName(dataType));
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒬᓘᓖᓙᓘᓗᓎᓗᓝᒲᓍᒎ"), index.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒷᓊᓖᓎᒎ"), name);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒬᓘᓖᓙᓘᓗᓎᓗᓝᒽᓢᓙᓎᒎ"), dataType.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒾᓜᓎᓍᒲᓗᒼᓎᓜᓜᓒᓘᓗᒎ"), kind);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒱᓎᓕᓙᒯᓒᓕᓎᒹᓊᓝᓑᒎ"), group);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒱᓎᓕᓙᒬᓘᓗᓝᓎᓡᓝᒲᒭᒎ"), order.ToString());
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗᒎ"), description);
        builder.Replace(ShiftedTextInterner.ShiftCharsAndIntern("ᒎᒿᓊᓕᓞᓎᒎ"), value.ToString());
        return builder.ToString();
    }
}

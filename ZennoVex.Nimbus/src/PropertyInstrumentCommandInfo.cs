using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
/// <summary>
/// Contains information concerning instrument commands.
/// Used to facilitate populating property grids at design time.
/// </summary>
[DebuggerDisplay("\\{SetterCommand = {SetterCommand} GetterCommand = {GetterCommand} GetterResponse= {GetterResponse}}")]
public class PropertyInstrumentCommandInfo : ICloneable
{
    private string mySetterCommand;
    private string myGetterCommand;
    private string myGetterResponse;
    private NamedItemCollection<EnumMemberInstrumentCommandInfo> myEnumMemberCommands;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PropertyInstrumentCommandInfo"/> class.
    /// </summary>
    public PropertyInstrumentCommandInfo()
        : this(string.Empty, string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PropertyInstrumentCommandInfo"/> class.
    /// </summary>
    /// <param name="setterCommand">The setter command.</param>
    /// <param name="getterCommand">The getter command.</param>
    /// <param name="getterResponse">The getter response.</param>
    public PropertyInstrumentCommandInfo(
        string setterCommand,
        string getterCommand,
        string getterResponse)
    {
        // Assign through the properties so that a null argument throws here, just as it would on
        // later assignment.
        SetterCommand = setterCommand;
        GetterCommand = getterCommand;
        GetterResponse = getterResponse;
        // Members are keyed by Name.
        EnumMemberCommands = new NamedItemCollection<EnumMemberInstrumentCommandInfo>(c => c.Name);
    }

    /// <summary>
    /// Gets or sets the setter command.
    /// </summary>
    /// <value>The setter command.</value>
    public string SetterCommand
    {
        get
        {
            return mySetterCommand;
        }

        set
        {
            // Null is rejected, so the getter never returns null. The parameterless constructor
            // uses empty strings for "no command".
            if (value == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓟᓊᓕᓞᓎ"));
            }

            mySetterCommand = value;
        }
    }

    /// <summary>
    /// Gets or sets the getter command.
    /// </summary>
    /// <value>The getter command.</value>
    public string GetterCommand
    {
        get
        {
            return myGetterCommand;
        }

        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓟᓊᓕᓞᓎ"));
            }

            myGetterCommand = value;
        }
    }

    /// <summary>
    /// Gets or sets the getter response.
    /// </summary>
    /// <value>The getter response.</value>
    public string GetterResponse
    {
        get
        {
            return myGetterResponse;
        }

        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓟᓊᓕᓞᓎ"));
            }

            myGetterResponse = value;
        }
    }

    /// <summary>
    /// Gets the collection of enum member instrument command info instances.
    /// </summary>
    /// <value>The enum member commands.</value>
    public NamedItemCollection<EnumMemberInstrumentCommandInfo> EnumMemberCommands
    {
        get
        {
            return myEnumMemberCommands;
        }

        private set
        {
            myEnumMemberCommands = value;
        }
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public object Clone()
    {
        // MemberwiseClone shares the three command strings, which is fine because strings are
        // immutable, but it would also share the collection reference.
        PropertyInstrumentCommandInfo result = (PropertyInstrumentCommandInfo)MemberwiseClone();
        // Give the copy its own collection so adding, removing or editing members on one instance
        // never affects the other. The key selector must match the constructor's, so lookups by
        // Name behave the same.
        result.EnumMemberCommands = new NamedItemCollection<EnumMemberInstrumentCommandInfo>(c => c.Name);

        // Each member is cloned too, so the copy is deep down to the member objects.
        foreach (EnumMemberInstrumentCommandInfo info in EnumMemberCommands)
            result.EnumMemberCommands.Add((EnumMemberInstrumentCommandInfo)info.Clone());

        return result;
    }
}
}

using System.ComponentModel;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// The Description attribute holds the display text for each choice.
    /// </summary>
    public enum ImplementationStyle
    {
        [Description("Automatic")]
        Automatic = 0,

        [Description("Manual")]
        Manual = 1,

        [Description("Instrument command")]
        InstrumentCommand = 2,

        /// <summary>
        /// Combines manual code with an instrument command.
        /// </summary>
        [Description("Manual with instrument command")]
        ManualWithInstrumentCommand = 3,
    }
}

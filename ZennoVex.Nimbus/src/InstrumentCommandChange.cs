using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Defines a change in an instrument command.
    /// </summary>
    [DebuggerDisplay("{GetDebugDisplay()}")]
    public class InstrumentCommandChange
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentCommandChange"/> class.
        /// </summary>
        public InstrumentCommandChange(string model, string oldValue, string newValue, InstrumentCommandChangeKind kind)
        {
            // All three strings must be non-null; an empty model is allowed and means any model.
            if (model == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓖᓘᓍᓎᓕ"));
            }

            if (oldValue == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓘᓕᓍᒿᓊᓕᓞᓎ"));
            }

            if (newValue == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("ᓗᓎᓠᒿᓊᓕᓞᓎ"));
            }

            Model = model;
            OldValue = oldValue;
            NewValue = newValue;
            Kind = kind;
        }

        #endregion

        #region Accessors/Mutators

        /// <summary>
        /// Gets the instrument model that this definition relates to.
        /// </summary>
        /// <remarks>
        /// <para>Can be an empty string, which means "any model".</para>
        /// </remarks>
        public string Model
        {
            get { return model; }
            private set { model = value; }
        }

        /// <summary>
        /// Gets the original command.
        /// </summary>
        public string OldValue
        {
            get { return oldValue; }
            private set { oldValue = value; }
        }

        /// <summary>
        /// Gets the changed command.
        /// </summary>
        public string NewValue
        {
            get { return newValue; }
            private set { newValue = value; }
        }

        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        public InstrumentCommandChangeKind Kind
        {
            get { return kind; }
            private set { kind = value; }
        }

        #endregion

        #region Methods

        private string GetDebugDisplay()
        {
            // An empty model is shown with a placeholder instead of a blank, and each command
            // starts on its own line so long commands stay readable in the debugger.
            return String.Format(StringDecoder.Decode("ᓤᒙᓦᒣᒉᒶᓘᓍᓎᓕᒉᒦᒉᓤᒚᓦᒕᒉᒸᓕᓍᒉᒦᒉᓤᒛᓦᒕᒉᒷᓎᓠᒉᒦᒉᓤᒜᓦ"), Kind.ToString(), String.IsNullOrEmpty(Model) ? StringDecoder.Decode("ᒑᓍᓎᓏᓊᓞᓕᓝᒒ") : Model, Environment.NewLine + OldValue, Environment.NewLine + NewValue);
        }

        #endregion

        #region Fields/Constants

        private string model;
        private string oldValue;
        private string newValue;
        private InstrumentCommandChangeKind kind;

        #endregion
    }
}

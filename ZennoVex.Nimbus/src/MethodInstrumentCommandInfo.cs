using EvneVex.Utility;
using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Associates a std method with a particular instrument command. This data is unique
    /// to an instrument driver.
    /// </summary>
    [DebuggerDisplay(@"\{Command = {Command} Response= {Response}}")]
    public class MethodInstrumentCommandInfo : ICloneable
    {
        #region Private Data

        private string command;
        private string response;
        private NamedItemCollection<EnumMemberInstrumentCommandInfo> enumMemberCommands;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodInstrumentCommandInfo"/> class.
        /// </summary>
        public MethodInstrumentCommandInfo() : this(string.Empty, string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodInstrumentCommandInfo"/> class.
        /// </summary>
        /// <param name="command">The command to issue. The attributes shown are
        /// not the <b>all</b> possible attributes: ToInstrumentEnumXXXX,
        /// ToInstrumentNumericXXXX, ToInstrumentBool, FromInstrumentEnumXXXX,
        /// FromInstrumentNumericXXXX, FromInstrumentBool, SetAttr, GetAttr. Also
        /// none of the method's input or output parameters are shown.
        /// </param>
        /// <param name="response">The response to a command (if present). This is typically
        /// used in a DoOperation method (e.g Acquire.FetchWaveform).</param>
        public MethodInstrumentCommandInfo(string command, string response)
        {
            // The constructor does not check for null, even though both setters refuse null.
            this.command = command;
            this.response = response;
            // Enum member commands are keyed by Name, so each name can appear only once.
            EnumMemberCommands = new NamedItemCollection<EnumMemberInstrumentCommandInfo>(c => c.Name);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The command to issue. The attributes shown are not
        /// the <b>all</b> possible attributes: ToInstrumentEnumXXXX,
        /// ToInstrumentNumericXXXX, ToInstrumentBool, FromInstrumentEnumXXXX,
        /// FromInstrumentNumericXXXX, FromInstrumentBool, SetAttr, GetAttr. Also
        /// none of the method's input or output parameters are shown.
        /// </summary>
        /// <remarks>
        /// If the standard capability XML file uses extended description tags
        /// this field can also have text for those tags.
        /// </remarks>
        public string Command
        {
            get { return command; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                command = value;
            }
        }

        /// <summary>
        /// The response to a command (if present). This is typically
        /// used in a DoOperation method (e.g Acquire.FetchWaveform).
        /// </summary>
        /// <remarks>
        /// If the standard capability XML file uses extended description tags
        /// this field can also have text for those tags.
        /// </remarks>
        public string Response
        {
            get { return response; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                response = value;
            }
        }

        /// <summary>
        /// Instrument command mapping information for enumeration members that are
        /// associated with a particular method. The information is applicable for
        /// all models (e.g. cross-model information). For model-specific information, use
        /// the <see cref="ExtensionGroup.MethodMappings"/> property.
        /// </summary>
        public NamedItemCollection<EnumMemberInstrumentCommandInfo> EnumMemberCommands
        {
            get { return enumMemberCommands; }
            private set { enumMemberCommands = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public object Clone()
        {
            // MemberwiseClone copies the strings as shared references, which is fine because
            // strings cannot be changed, but it would share the collection, so the collection is
            // rebuilt next.
            var clone = (MethodInstrumentCommandInfo)MemberwiseClone();
            clone.EnumMemberCommands = new NamedItemCollection<EnumMemberInstrumentCommandInfo>(c => c.Name);
            foreach (var enumMemberCommand in EnumMemberCommands)
            {
                // Each member is cloned as well, so editing the clone never changes this instance.
                clone.EnumMemberCommands.Add((EnumMemberInstrumentCommandInfo)enumMemberCommand.Clone());
            }
            return clone;
        }

        #endregion
    }
}

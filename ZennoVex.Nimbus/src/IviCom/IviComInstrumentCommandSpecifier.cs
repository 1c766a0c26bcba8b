using System.Collections.ObjectModel;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// This object holds a parsed Instrument Command.
    /// </summary>
    public class IviComInstrumentCommandSpecifier : IviComInstrumentCommandOrResponseSpecifier
    {
        /// <summary>
        /// Both collections are created in the constructor and their setters are private. They are
        /// never null, and callers can change their items but cannot replace the collections.
        /// </summary>
        Collection<InstrumentCommandRepCapNameTag> repCapNameTags;
        Collection<InstrumentCommandRepCapIndexTag> repCapIndexTags;

        /// <summary>
        /// Constructs the repository which will hold the command as it is parsed.
        /// </summary>
        public IviComInstrumentCommandSpecifier()
        {
            // Created empty so the parser can add tags without any null checks.
            this.RepCapNameTags = new Collection<InstrumentCommandRepCapNameTag>();
            this.RepCapIndexTags = new Collection<InstrumentCommandRepCapIndexTag>();
        }

        /// <summary>
        /// Gets the repCapNameTags tag on the specifier.
        /// </summary>
        public Collection<InstrumentCommandRepCapNameTag> RepCapNameTags
        {
            get
            {
                return this.repCapNameTags;
            }

            private set
            {
                this.repCapNameTags = value;
            }
        }

        /// <summary>
        /// Gets the repCapIndexTag on the specifier.
        /// </summary>
        public Collection<InstrumentCommandRepCapIndexTag> RepCapIndexTags
        {
            get
            {
                return this.repCapIndexTags;
            }

            private set
            {
                this.repCapIndexTags = value;
            }
        }

    }
}

/*
 * Serves as the base for entities that each carry a unique Guid, a non-null help summary, string
 * custom fields and an untyped tag. The constructor sets all of these, and InternalClone builds a
 * copy for subclasses that gets its own Id and its own custom field dictionary.
 */
using System;
using System.Collections.Generic;

namespace ZennoVex.Nimbus
{
    public abstract class Entity
    {
        #region Constructors

        protected Entity()
        {
            Id = Guid.NewGuid();
            helpSummary = String.Empty;
            CustomFields = new Dictionary<string, string>();
        }

        #endregion

        #region Accessors/Mutators

        public abstract EntityType EntityType { get; }

        public Guid Id
        {
            get { return id; }
            // The setter is internal so that InternalClone can give a copy a new Id.
            internal set { id = value; }
        }

        public string HelpSummary
        {
            get { return helpSummary; }
            set
            {
                // Rejecting null keeps HelpSummary non-null, as the constructor starts it empty;
                // an empty string is still accepted.
                if (value == null)
                {
                    throw new ArgumentNullException(StringDecoder.Decode("ᓟᓊᓕᓞᓎ"));
                }

                helpSummary = value;
            }
        }

        public Dictionary<string, string> CustomFields
        {
            get { return customFields; }
            private set { customFields = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #endregion

        #region Methods

        protected virtual object InternalClone()
        {
            // MemberwiseClone copies fields shallowly, so Tag still points at the same object as
            // the original.
            Entity clone = (Entity) MemberwiseClone();

            //Give the clone a new ID.
            clone.Id = Guid.NewGuid();

            //Make copy of the custom fields dictionary.
            Dictionary<string, string> customFields = new Dictionary<string, string>();
            // Copying into a new dictionary means that changing the clone's custom fields leaves
            // the original's untouched.
            foreach (string key in CustomFields.Keys)
            {
                customFields.Add(key, CustomFields[key]);
            }
            clone.CustomFields = customFields;

            return clone;
        }

        #endregion

        #region Fields/Constants

        private string helpSummary;
        private Guid id;
        private Dictionary<string, string> customFields;
        private object tag;

        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// Serves as the base class for all IVI.NET entities.
    /// </summary>
    public abstract class Entity
    {
        private string m_helpSummary;
        private Dictionary<string, string> m_customFields;
        private object m_tag;

        /// <summary>
        /// The default constructor for the class.
        /// </summary>
        protected Entity()
        {
            // An empty string, never null, keeps HelpSummary non-null from construction on,
            // matching the setter's rule.
            m_helpSummary = string.Empty;
            CustomFields = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the type of IVI.NET entity.
        /// </summary>
        public abstract EntityType EntityType { get; }

        /// <summary>
        /// Specifies a user-specified summary of the entity.
        /// </summary>
        public string HelpSummary
        {
            get
            {
                return m_helpSummary;
            }
            set
            {
                // Null is rejected so that readers never have to check for it. Use an empty string
                // to clear the summary.
                if (value == null)
                    throw new ArgumentNullException("value");
                m_helpSummary = value;
            }
        }


        /// <summary>
        /// Returns a dictionary of custom fields. You can add to the collection as needed.
        /// </summary>
        public Dictionary<string, string> CustomFields
        {
            get
            {
                return m_customFields;
            }
            // The setter is private so callers can change the entries but not swap the dictionary.
            // Only construction and InternalClone replace it.
            private set
            {
                m_customFields = value;
            }
        }

        /// <summary>
        /// Specifies user-defined data to load onto the object, such as custom form, user control, and so forth.
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }


        /// <summary>
        /// Creates a memberwise copy of the current instance with its own copy of the custom fields.
        /// </summary>
        protected virtual object InternalClone()
        {
            // MemberwiseClone copies references, so at this point the clone still shares the
            // dictionary and Tag with the original.
            Entity clone = (Entity)MemberwiseClone();

            // A new dictionary is built so that edits to the clone's custom fields do not reach
            // the original. Tag stays shared.
            Dictionary<string, string> customFields = new Dictionary<string, string>();
            foreach (string key in CustomFields.Keys)
            {
                customFields.Add(key, this.CustomFields[key]);
            }
            clone.CustomFields = customFields;

            return clone;
        }
    }
}

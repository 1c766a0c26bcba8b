namespace ZennoVex.Nimbus.IviCom
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Defines a base class for <see cref="IviComInstrumentCommand"/> and 
    /// <see cref="IviComInstrumentResponse"/> specifier classes.
    /// </summary>
    public abstract class IviComInstrumentCommandOrResponseSpecifier
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="IviComInstrumentCommandOrResponseSpecifier"/> class.
        /// </summary>
        protected IviComInstrumentCommandOrResponseSpecifier()
        {
            // The collection is created once and the setter is private, so callers can change its
            // contents but never replace it.
            this.ParamTags = new Collection<IviComInstrumentCommandOrResponseParamTag>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="IviComInstrumentCommandOrResponseParamTag"/> objects
        /// contained in this <see cref="IviComInstrumentCommandOrResponseSpecifier"/>.
        /// </summary>
        /// <remarks>
        /// This is the parsing of all the uses of the %<i>ParmName</i>% and parameter
        /// formatting tags that exist.
        /// </remarks>
        public Collection<IviComInstrumentCommandOrResponseParamTag> ParamTags
        {
            get { return this.paramTags; }
            private set { this.paramTags = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IviComInstrumentCommandOrResponseSpecifier"/>
        /// contains a tag for the <b>Value</b> instrument command value.
        /// </summary>
        /// <remarks>
        /// This is mainly useful for determining whether a specific command tag
        /// applies to the method's parameters or the method's return value.
        /// </remarks>
        public bool HasValueTag
        {
            get
            {
                foreach (IviComInstrumentCommandOrResponseParamTag tag in this.ParamTags)
                {
                    // This test ignores case, while ValidateParamTag matches Value
                    // case-sensitively, so a tag named "value" counts here but was not bound to
                    // the return value.
                    if (string.Compare(tag.ParamName, TagNames.Value, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region Fields

        private Collection<IviComInstrumentCommandOrResponseParamTag> paramTags;

        #endregion
    }
}

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Specifies info about a specific response obtained from
    /// an instrument.
    /// </summary>
    public class IviNetInstrumentResponseSpecifier
    {
        /// <summary>
        /// Never null after construction; the setter is private, so callers change the items but
        /// not the collection.
        /// </summary>
        private Collection<IviNetInstrumentResponseParamTag> containedParamTags;

        /// <summary>
        /// Initializes a new instance of <c>IviNetInstrumentResponseSpecifier</c>.
        /// </summary>
        public IviNetInstrumentResponseSpecifier()
        {
            ParamTags = new Collection<IviNetInstrumentResponseParamTag>();
        }

        /// <summary>
        /// Gets the collection of parameter declarations tagged as being part
        /// of an instrument response.
        /// </summary>
        public Collection<IviNetInstrumentResponseParamTag> ParamTags
        {
            get
            {
                return containedParamTags;
            }

            private set
            {
                containedParamTags = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether one of the parameter declarations
        /// in <see cref="ParamTags"/> represents the value of the response.
        /// </summary>
        public bool HasValueTag
        {
            get
            {
                // Case is ignored, so a tag named "val" or "VAL" also counts; an empty collection
                // gives false.
                return ParamTags.Any(d => string.Compare(d.ParamName, "Val", StringComparison.OrdinalIgnoreCase) == 0);
            }
        }
    }
}

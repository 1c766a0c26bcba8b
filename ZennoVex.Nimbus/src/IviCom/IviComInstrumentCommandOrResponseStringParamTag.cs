namespace ZennoVex.Nimbus.IviCom
{
    using System;

    /// <summary>
    /// Used for both <see cref="IviComInstrumentCommandParamTag"/> and
    /// <see cref="IviComInstrumentResponseParamTag"/>, defines a parameter
    /// tag for which the parameter is to be treated as a string.
    /// </summary>
    public abstract class IviComInstrumentCommandOrResponseStringParamTag : IviComInstrumentCommandOrResponseParamTag
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="IviComInstrumentCommandOrResponseStringParamTag"/> class.
        /// </summary>
        protected IviComInstrumentCommandOrResponseStringParamTag()
        {
            // -1 means no explicit array size.
            this.ArraySize = -1;
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="IviComInstrumentCommandOrResponseStringParamTag"/> class.
        /// </summary>
        /// <param name="tag">
        /// The tag from which to copy default values.
        /// </param>
        /// <remarks>
        /// This constructor allows the copying of the default tag state for a
        /// <see cref="IviComInstrumentCommandOrResponseStringParamTag"/>.
        /// </remarks>
        protected IviComInstrumentCommandOrResponseStringParamTag(IviComInstrumentCommandOrResponseStringParamTag tag)
        {
            if (tag is null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            this.Width = tag.Width;
            this.ListSeparator = tag.ListSeparator;
            this.ArraySize = tag.ArraySize;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width
        /// for this <see cref="IviComInstrumentCommandOrResponseStringParamTag"/>.
        /// </summary>
        /// <value>
        /// An integer indicating the width
        /// for this <see cref="IviComInstrumentCommandOrResponseStringParamTag"/>.
        /// </value>
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the string is to be treated as an array.
        /// </summary>
        /// <value>
        /// <b>true</b> if the string is to be treated as an array; <b>false</b> otherwise.
        /// </value>
        /// <remarks>
        /// This is based on its <see cref="ListSeparator"/>
        /// being set to something other than the null character.
        /// </remarks>
        public bool IsArray
        {
            // The array flag is derived, not stored: setting ListSeparator to '\0' turns the tag
            // into a scalar.
            get { return this.ListSeparator != '\0'; }
        }

        /// <summary>
        /// Gets or sets the list separator
        /// for this <see cref="IviComInstrumentCommandOrResponseStringParamTag"/>.
        /// </summary>
        /// <value>
        /// A char indicating the list separator.
        /// </value>
        /// <remarks>
        /// If this is the null character, then it is not an array. If the string
        /// parameter is an array, then this indicates the array element separator.
        /// </remarks>
        public char ListSeparator
        {
            get { return this.listSeparator; }
            set { this.listSeparator = value; }
        }

        /// <summary>
        /// Gets or sets the size of an array.
        /// </summary>
        /// <value>
        /// An <b>int</b> indicating the size of the array.
        /// </value>
        /// <remarks>
        /// The array size is -1 by default, when not set to an explicit,
        /// non-negative value.
        /// </remarks>
        public int ArraySize
        {
            get { return this.size; }
            set { this.size = value; }
        }

        #endregion

        #region Fields

        private int width;
        private char listSeparator;
        private int size;
        #endregion
    }
}

namespace EvneVex.Utility
{
    /// <summary>
    /// Represents the location where an object is located in the source.
    /// </summary>
    public class SourceLocation
    {
        /// <summary>
        /// Gets or sets the full path to the source file where the object originated.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// Gets or sets the first line of source associated with this object.
        /// </summary>
        public int StartLine { get; set; }

        /// <summary>
        /// Gets or sets the last line of source associated with this object.
        /// </summary>
        public int EndLine { get; set; }

        /// <summary>
        /// Gets or sets the first column of source associated with this object.
        /// </summary>
        public int StartColumn { get; set; }

        /// <summary>
        /// Gets or sets the last column of source associated with this object.
        /// </summary>
        public int EndColumn { get; set; }
    }
}

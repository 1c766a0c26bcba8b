namespace ZennoVex.Utility
{
    // Provides a common definition for a source file reference associated with a message, warning, or error.

    public class SourceLocation
    {
        /// <summary>
        /// Gets or sets the source file.
        /// </summary>
        public string SourceFile
        {
            get
            {
                return _sourceFile;
            }

            set
            {
                // No value is validated. A null file is allowed, and FlushTo writes it out as an
                // empty sourceFile element.
                _sourceFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the start line number.
        /// </summary>
        public int StartLine
        {
            get
            {
                return _startLine;
            }

            set
            {
                // Lines and columns are plain integers with no range check. The start values are
                // not required to come before the end values, and unset values default to 0.
                _startLine = value;
            }
        }

        /// <summary>
        /// Gets or sets the end line number.
        /// </summary>
        public int EndLine
        {
            get
            {
                return _endLine;
            }

            set
            {
                _endLine = value;
            }
        }

        /// <summary>
        /// Gets or sets the start column.
        /// </summary>
        public int StartColumn
        {
            get
            {
                return _startColumn;
            }

            set
            {
                _startColumn = value;
            }
        }

        /// <summary>
        /// Gets or sets the end column.
        /// </summary>
        public int EndColumn
        {
            get
            {
                return _endColumn;
            }

            set
            {
                _endColumn = value;
            }
        }

        #region Fields and Properties

        private string _sourceFile;
        private int _startLine;
        private int _endLine;
        private int _startColumn;
        private int _endColumn;

        #endregion
    }
}

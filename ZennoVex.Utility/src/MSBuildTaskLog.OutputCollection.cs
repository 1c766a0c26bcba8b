using System;

namespace ZennoVex.Utility
{
    public partial class MSBuildTaskLog
    {
        /// <summary>
        /// The MSBuild output collection that a log entry is written to.
        /// </summary>
        public enum OutputCollection
        {
            Messages,
            Warnings,
            Errors,
        }

        private partial class TaskLogEntry
        {
            /// <summary>
            /// Initializes a new <see cref="TaskLogEntry" /> instance for an exception.
            /// </summary>
            /// <param name="outputCollection">The <see cref="OutputCollection" /> associated with a log entry.</param>
            /// <param name="ex">The exception to be logged.</param>
            internal TaskLogEntry(OutputCollection outputCollection, Exception ex)
                : this(outputCollection: outputCollection, ex: ex, subcategory: string.Empty, errorCode: string.Empty, helpKeyword: string.Empty, sourceLocation: null, message: ex.Message)
            {
            }
        }
    }
}

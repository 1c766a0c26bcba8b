using System;
using System.Runtime.Serialization;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// This exception is thrown to indicate a problem occurred during reading of an
    /// IVI-COM type library.
    /// </summary>
    [Serializable()]
    public class IviComTypeLibraryImportException : Exception
    {
        /// <summary>
        /// This constructor creates a new <see cref="IviComTypeLibraryImportException"/>
        /// instance
        /// </summary>
        public IviComTypeLibraryImportException()
            : base()
        {
        }
        /// <summary>
        /// This constructor creates a new <see cref="IviComTypeLibraryImportException"/>
        /// instance with the specified exception message
        /// </summary>
        /// <param name="message">
        /// Exeption message
        /// </param>
        public IviComTypeLibraryImportException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// This constructor creates a new <see cref="IviComTypeLibraryImportException"/>
        /// instance with the specified exception message and inner exception
        /// </summary>
        /// <param name="message">
        /// Exeption message
        /// </param>
        /// <param name="innerException">
        /// Inner exception
        /// </param>
        public IviComTypeLibraryImportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// This constructor creates a new <see cref="IviComTypeLibraryImportException"/>
        /// instance using the specifed serialization information and streaming context.
        /// </summary>
        /// <param name="info">
        /// Serialization information 
        /// </param>
        /// <param name="context">
        /// Streaming context
        /// </param>
        protected IviComTypeLibraryImportException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }
    }
}

/*
 * Defines exceptions for XML import failures, with a general import exception and an
 * unresolved-reference subtype, so callers can catch the specific case or every import error.
 */
namespace ZennoVex.Nimbus.Serialization {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Derives from XmlImportException, so a handler for that base type also catches this one.
    /// </summary>
    [Serializable]
    public class XmlImportUnresolvedReferenceException : XmlImportException {
        public XmlImportUnresolvedReferenceException() { }
        public XmlImportUnresolvedReferenceException(string message) : base(message) { }
        public XmlImportUnresolvedReferenceException(string message,
            Exception innerException)
            : base(message, innerException) { }
        protected XmlImportUnresolvedReferenceException(
            SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class XmlImportException : Exception
    { 
        public XmlImportException() { }
        public XmlImportException(string message) : base(message) { }
        public XmlImportException(string message, Exception innerException)
            : base(message, innerException) { }
        /// <summary>
        /// Deserialization constructor that restores state through the Exception base.
        /// </summary>
        protected XmlImportException(
            SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}

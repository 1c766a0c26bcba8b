/*
 * Exception for an XML import that meets a reference it cannot resolve; it adds nothing to its
 * base type beyond the four usual constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    [Serializable]
    public class XmlImportUnresolvedReferenceException : XmlImportException
    {
        public XmlImportUnresolvedReferenceException()
        {
        }

        public XmlImportUnresolvedReferenceException(string message)
            : base(message)
        {
        }

        public XmlImportUnresolvedReferenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor needed by a [Serializable] exception; it passes the stored
        /// data on to the base.
        /// </summary>
        protected XmlImportUnresolvedReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

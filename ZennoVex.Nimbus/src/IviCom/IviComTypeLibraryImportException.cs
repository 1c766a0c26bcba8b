/*
 * An exception type with no members of its own, offering only the standard Exception constructors
 * for a message and an inner cause.
 */
using System;
using System.Runtime.Serialization;

namespace ZennoVex.Nimbus.IviCom
{
	[Serializable]
	public class IviComTypeLibraryImportException : Exception
	{
		public IviComTypeLibraryImportException()
		{
		}

		public IviComTypeLibraryImportException(string message)
			: base(message)
		{
		}

		public IviComTypeLibraryImportException(
			string message, 
			Exception innerException) 
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Used when a serialized instance is rebuilt, so the exception keeps working with the
		/// [Serializable] attribute above.
		/// </summary>
		protected IviComTypeLibraryImportException(
			SerializationInfo info,
			StreamingContext context) 
			: base(info, context)
		{
		}
	}
}

using System;
using System.Runtime.Serialization;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// The exception thrown when attempting to import an illegal IVI.NET assembly.
	/// </summary>
	[Serializable]
	public class IviNetAssemblyImportException : Exception
	{
		public IviNetAssemblyImportException() { }

		public IviNetAssemblyImportException(String message) : base(message) { }

		/// <summary>
		/// Keeps the underlying failure as InnerException.
		/// </summary>
		public IviNetAssemblyImportException(String message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Deserialization rebuilds instances through this constructor; without it, deserializing
		/// throws SerializationException.
		/// </summary>
		protected IviNetAssemblyImportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}

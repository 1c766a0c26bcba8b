using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token that represents a arbitrary binary data.
	/// </summary>
	public abstract class PrintfBinaryToken: PrintfToken, IPrintfArrayToken
	{
		private ByteOrder _byteOrder;
		private long _length;


		protected PrintfBinaryToken( PrintfTokenType type, Match match )
			: base( type, match )
		{
			// The length starts unspecified and the byte order starts big-endian, so ToSpecifier
			// writes no length until one is set.
			this.Length = FormatStringToken.UnspecifiedFieldValue;
			this.ByteOrder = ZennoVex.Nimbus.VisaNet.ByteOrder.BigEndian;
		}

		/// <summary>
		/// Gets or sets the byte order.
		/// </summary>
		public ByteOrder ByteOrder
		{
			get
			{
				return _byteOrder;
			}

			set
			{
				_byteOrder = value;
			}
		}

		/// <summary>
		/// Gets or sets the length.
		/// </summary>
		/// <value>The length, or <c>VariableFieldValue</c> (-1) for variable length, or <c>UnspecifiedFieldValue</c> (-2) for unspecified length</value>
		public long Length
		{
			get
			{
				return _length;
			}

			set
			{
				_length = value;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the length was unspecified.
		/// </summary>
		public bool LengthIsUnspecified
		{
			get
			{
				// Any negative length other than -1 and -2 counts as neither unspecified nor
				// variable.
				return this.Length == FormatStringToken.UnspecifiedFieldValue;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the length was variable.
		/// </summary>
		public bool LengthIsVariable
		{
			get
			{
				return this.Length == FormatStringToken.VariableFieldValue;
			}
		}
	}
}

using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token that represents invalid syntax.
	/// </summary>
	public class PrintfInvalidToken: PrintfToken
	{
		private char _typeCode;
		private string _modifiers;


		public PrintfInvalidToken( Match match )
			: base( PrintfTokenType.Invalid, match )
		{
		}

		/// <summary>
		/// Gets or sets the type code.
		/// </summary>
		public char TypeCode
		{
			get
			{
				return _typeCode;
			}

			set
			{
				_typeCode = value;
			}
		}

		/// <summary>
		/// Gets or sets the modifiers.
		/// </summary>
		public string Modifiers
		{
			get
			{
				return _modifiers;
			}

			set
			{
				_modifiers = value;
			}
		}


		/// <summary>
		/// Gets the format string specifier that corresponds to this token (equivalent or approximately equivalent).
		/// </summary>
		/// <returns>The original text.</returns>
		public override string ToSpecifier( )
		{
			// An invalid token is written back exactly as it was read, so bad syntax is kept
			// rather than rewritten.
			return( this.Text );
		}
	}
}

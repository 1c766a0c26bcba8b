using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token that represents a literal text string.
	/// </summary>
	public class PrintfLiteralToken: PrintfToken
	{
		public PrintfLiteralToken( Match match )
			: base( PrintfTokenType.Literal, match )
		{
		}


		/// <summary>
		/// Gets the format string specifier that corresponds to this token (equivalent or approximately equivalent).
		/// </summary>
		/// <returns>The original text.</returns>
		public override string ToSpecifier( )
		{
			// Literal text goes back unchanged, including any escape sequences that were in the
			// source.
			return( this.Text );
		}
	}
}

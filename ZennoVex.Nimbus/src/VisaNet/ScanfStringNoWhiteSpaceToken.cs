namespace ZennoVex.Nimbus.VisaNet
{
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Represents a VISA scanf token that scans a sequence of characters from the input until the first white-space character
	/// is read or until the specified number of characters has been read. If the width is not specified,
	/// the caller must ensure that scanf writes up to 256 characters into the buffer.
	/// </summary>
	public class ScanfStringNoWhiteSpaceToken : ScanfStringToken
	{
		/// <summary>
		/// Defaults to None in the constructor. Only Quoted changes the output, where it adds 'q'
		/// just before the conversion letter.
		/// </summary>
		private ScanfQuoteHandling quoteHandling;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringNoWhiteSpaceToken"/> class.
		/// </summary>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		public ScanfStringNoWhiteSpaceToken(Match match)
			: this(ScanfTokenType.StringNoWhiteSpace, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringNoWhiteSpaceToken"/> class.
		/// </summary>
		/// <remarks>
		/// This protected constructor is used by derived classes to specify their token type.
		/// </remarks>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		/// <param name="type">Token type.</param>
		protected ScanfStringNoWhiteSpaceToken(ScanfTokenType type, Match match)
			: base(type, match)
		{
			// Set here after the base constructor has run, so derived list tokens also start out
			// unquoted.
			this.QuoteHandling = ScanfQuoteHandling.None;
		}

		/// <summary>
		/// Gets or sets quote handling.
		/// </summary>
		public ScanfQuoteHandling QuoteHandling
		{
			get { return this.quoteHandling; }
			set { this.quoteHandling = value; }
		}

		/// <summary>
		/// Returns a scanf token specifier that describes this token's constraints.
		/// </summary>
		public override string ToSpecifier()
		{
			// The parts are written in a fixed order: '%', then '*', then the width, then 'q',
			// then 's'. For example, assignment suppressed, width 8 and quoted gives "%*8qs".
			// Moving a part would produce a different specifier.
			StringBuilder sb = new StringBuilder();

			// Opening '%'. All tokens have it
			sb.Append('%');

			// SuppressAssignment
			if (this.SuppressAssignment)
				sb.Append('*');

			// Width
			if (!this.WidthIsUnspecified)
			{
				// A width of -1 is written as "#", so the width is supplied at scan time and no
				// literal number appears in the text.
				if (this.WidthIsVariable)
					sb.Append('#');
				else
					sb.Append(this.Width);
			}

			// QuoteHandling
			if (this.QuoteHandling == ScanfQuoteHandling.Quoted)
				sb.Append('q');

			// Closing token
			sb.Append('s');

			// If nothing is set, the result is just "%s".
			return sb.ToString();
		}
	}
}

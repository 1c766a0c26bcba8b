namespace ZennoVex.Nimbus.VisaNet
{
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Represents a VISA scanf token that scans a specified number of characters from the input, not including white-space
	/// characters. If the length is specified, the argument passed to scanf should be a pointer to an array of strings,
	/// where each string has the specified length + 1; otherwise, the argument passed to scanf should be a location where
	/// scanf can write a pointer to an array of strings.
	/// </summary>
	public class ScanfStringListToken : ScanfStringNoWhiteSpaceToken, IScanfArrayToken
	{
		/// <summary>
		/// Holds the element count of the list: -2 means unspecified, -1 means variable ('#'), and
		/// any other value is a fixed count written as a number.
		/// </summary>
		private long length;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringListToken"/> class.
		/// </summary>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		public ScanfStringListToken(Match match)
			: this(ScanfTokenType.StringList, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringListToken"/> class.
		/// </summary>
		/// <remarks>
		/// This protected constructor is used by derived classes to specify their token type.
		/// </remarks>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		/// <param name="type">Token type.</param>
		protected ScanfStringListToken(ScanfTokenType type, Match match)
			: base(type, match)
		{
			// Starts as unspecified, so ToSpecifier writes nothing between the ',' and the
			// conversion letter until a parser or caller sets a length.
			this.Length = -2L;
		}

		/// <summary>
		/// Returns a scanf token specifier that describes this token's constraints.
		/// </summary>
		public override string ToSpecifier()
		{
			// Builds the same prefix as the base class, with ",length" added after the width. For
			// example, width 10 and length 5 with quotes gives "%10,5qs".
			StringBuilder sb = new StringBuilder();

			// Opening '%'. All tokens have it
			sb.Append('%');

			// SuppressAssignment
			if (this.SuppressAssignment)
				sb.Append('*');

			// Width
			if (!this.WidthIsUnspecified)
			{
				if (this.WidthIsVariable)
					sb.Append('#');
				else
					sb.Append(this.Width);
			}

			// Length
			sb.Append(',');
			if (!this.LengthIsUnspecified)
			{
				// The sentinel -1 is tested before the value is written, so a variable length
				// comes out as "#" and never as "-1".
				if (this.LengthIsVariable)
					sb.Append('#');
				else
					sb.Append(this.Length);
			}

			// QuoteHandling
			if (this.QuoteHandling == ScanfQuoteHandling.Quoted)
				sb.Append('q');

			// Closing token
			sb.Append('s');

			return sb.ToString();
		}

		/// <summary>
		/// Gets or sets length.
		/// </summary>
		public long Length
		{
			get { return this.length; }
			set { this.length = value; }
		}

		/// <summary>
		/// Gets whether the length is unspecified.
		/// </summary>
		public bool LengthIsUnspecified
		{
			// -2 is the unspecified sentinel that the constructor assigns.
			get { return this.Length == -2L; }
		}

		/// <summary>
		/// Gets whether the length is variable.
		/// </summary>
		public bool LengthIsVariable
		{
			get { return this.Length == -1L; }
		}
	}
}

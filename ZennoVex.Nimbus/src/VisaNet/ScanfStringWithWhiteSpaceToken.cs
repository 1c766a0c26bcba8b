namespace ZennoVex.Nimbus.VisaNet
{
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Encapsulates a VISA scanf token that scans a sequence of characters from the input until the first white-space
	/// character is read or until the specified number of characters has been read. If the width is not specified,
	/// the caller must ensure that scanf writes up to 256 characters into the buffer.
	/// </summary>
	public class ScanfStringWithWhiteSpaceToken : ScanfStringToken
	{
		/// <summary>
		/// Holds the bracketed set text and is appended exactly as stored. No brackets are added,
		/// so the stored value must already hold the full bracket expression.
		/// </summary>
		private string characterSet;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringWithWhiteSpaceToken"/> class.
		/// </summary>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		public ScanfStringWithWhiteSpaceToken(Match match)
			: this(ScanfTokenType.StringWithWhiteSpace, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringWithWhiteSpaceToken"/> class.
		/// </summary>
		/// <remarks>
		/// This protected constructor is used by derived classes to specify their token type.
		/// </remarks>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		/// <param name="type">Token type.</param>
		protected ScanfStringWithWhiteSpaceToken(ScanfTokenType type, Match match)
			: base(type, match)
		{
		}

		/// <summary>
		/// Gets or sets character set.
		/// </summary>
		public string CharacterSet
		{
			get { return this.characterSet; }
			set { this.characterSet = value; }
		}

		/// <summary>
		/// Returns a scanf token specifier that describes this token's constraints.
		/// </summary>
		public override string ToSpecifier()
		{
			// There is no closing conversion letter here. The character set text itself ends the
			// specifier. For example, width 5 and set "[a-z]" gives "%5[a-z]".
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

			// CharacterSet
			sb.Append(this.CharacterSet);

			return sb.ToString();
		}
	}
}

namespace ZennoVex.Nimbus.VisaNet
{
	using System.Text.RegularExpressions;

	/// <summary>
	/// Base class for scanf string tokens. Adds support for width constraints on string tokens.
	/// </summary>
	public abstract class ScanfStringToken : ScanfToken
	{
		/// <summary>
		/// Uses the same sentinels as the list length: -2 means unspecified, -1 means variable, and
		/// anything else is a literal width.
		/// </summary>
		private long width;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringToken"/> class.
		/// </summary>
		/// <param name="tokenType">Token type.</param>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		protected ScanfStringToken(ScanfTokenType tokenType, Match match)
			: base(tokenType, match)
		{
			// Every string token starts with no width, so ToSpecifier skips the width part unless
			// it is set later.
			this.Width = -2L;
		}

		/// <summary>
		/// Gets or sets width.
		/// </summary>
		public long Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		/// <summary>
		/// Gets whether the width is unspecified.
		/// </summary>
		public bool WidthIsUnspecified
		{
			get { return this.Width == -2L; }
		}

		/// <summary>
		/// Gets whether the width is variable.
		/// </summary>
		public bool WidthIsVariable
		{
			get { return this.Width == -1L; }
		}
	}
}

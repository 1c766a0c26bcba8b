namespace ZennoVex.Nimbus.VisaNet
{
	using EvneVex.Utility;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Encapsulates a VISA scanf token.
	/// </summary>
	public abstract class ScanfToken : FormatStringToken, IScanfToken
	{
		/// <summary>
		/// When true, ToSpecifier in the derived tokens writes '*' right after '%'.
		/// </summary>
		private bool suppressAssignment;
		private ScanfTokenType tokenType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfToken"/> class.
		/// </summary>
		/// <param name="type">Token type.</param>
		/// <param name="match">
		/// A <see cref="Match"/> object that contains information about the token that was parsed.
		/// </param>
		protected ScanfToken(ScanfTokenType type, Match match)
			: base(match)
		{
			// Derived classes pass their own type up through the protected constructors, so the
			// most derived constructor decides the stored TokenType.
			this.TokenType = type;
		}

		/// <summary>
		/// Gets or sets suppressAssignment.
		/// </summary>
		public bool SuppressAssignment
		{
			get { return this.suppressAssignment; }
			set { this.suppressAssignment = value; }
		}

		/// <summary>
		/// Gets or sets token type.
		/// </summary>
		public ScanfTokenType TokenType
		{
			get { return this.tokenType; }
			set { this.tokenType = value; }
		}
	}
}

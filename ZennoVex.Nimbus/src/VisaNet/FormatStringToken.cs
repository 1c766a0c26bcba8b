using System;
using System.Diagnostics;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a generic format string token.
	/// </summary>
	[DebuggerDisplay("Text = {Text}")]
	public abstract class FormatStringToken: ICloneable
	{
		/// <summary>
		/// Constant that indicates an unspecified length, precision, or width.
		/// </summary>
		public const int UnspecifiedFieldValue = -2;
		/// <summary>
		/// Constant that indicates a variable length, precision, or width.
		/// </summary>
		public const int VariableFieldValue = -1;

		/// <summary>
		/// Clones share this match, so Text and Position remain readable on a clone.
		/// </summary>
		private Match _match;


		/// <summary>
		/// Text and Position are read from the match, so it must be non-null for them to work.
		/// </summary>
		protected FormatStringToken( Match match )
		{
			this.Match = match;
		}

		/// <summary>
		/// Gets or sets the match from the regular expression that created this token.
		/// </summary>
		public Match Match
		{
			get
			{
				return _match;
			}

			private set
			{
				_match = value;
			}
		}

		/// <summary>
		/// Gets the original text of the token.
		/// </summary>
		public string Text
		{
			get
			{
				return( this.Match.Value );
			}
		}

		/// <summary>
		/// Gets the index of the start of this token within its format string.
		/// </summary>
		public int Position
		{
			get
			{
				return( this.Match.Index );
			}
		}

		/// <summary>
		/// Gets the format string specifier that corresponds to this token (equivalent or approximately equivalent).
		/// </summary>
		/// <returns>The specifier.</returns>
		public abstract string ToSpecifier( );


		#region ICloneable Members

		/// <summary>
		/// Creates a clone of this <c>FormatStringToken</c> instance.
		/// </summary>
		/// <returns>The new clone.</returns>
		public object Clone( )
		{
			FormatStringToken clone = (FormatStringToken)this.MemberwiseClone( );

			// The regex match belongs to the source string the token was parsed from; it is
			// read-only, so a clone shares it along with the parsed fields.
			clone.Match = this.Match;

			return( clone );
		}

		#endregion
	}
}

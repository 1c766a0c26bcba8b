using System.Text;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token for single character output.
	/// </summary>
	public class PrintfCharacterToken: PrintfToken
	{
		private PrintfAlignment _alignment;
		private long _width;
		private long _precision;


		public PrintfCharacterToken( Match match )
			: this( PrintfTokenType.Char, match )
		{
		}

		protected PrintfCharacterToken( PrintfTokenType tokenType, Match match )
			: base( tokenType, match )
		{
			// Both width and precision start at -2, so ToSpecifier writes only the flags and 'c'
			// until they are set.
			this.Width = FormatStringToken.UnspecifiedFieldValue;
			this.Precision = FormatStringToken.UnspecifiedFieldValue;

			// Right-justified is the default, so only left justification writes a flag.
			this.Alignment = PrintfAlignment.RightJustified;
		}

		/// <summary>
		/// Gets or sets the alignment.
		/// </summary>
		public PrintfAlignment Alignment
		{
			get
			{
				return _alignment;
			}

			set
			{
				_alignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width, or <c>VariableFieldValue</c> (-1) for variable width, or <c>UnspecifiedFieldValue</c> (-2) for unspecified width</value>
		public long Width
		{
			get
			{
				return _width;
			}

			set
			{
				_width = value;
			}
		}

		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		/// <value>The precision, or <c>VariableFieldValue</c> (-1) for variable precision, or <c>UnspecifiedFieldValue</c> (-2) for unspecified precision</value>
		public long Precision
		{
			get
			{
				return _precision;
			}

			set
			{
				_precision = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the width was unspecified.
		/// </summary>
		public bool WidthIsUnspecified
		{
			get
			{
				return this.Width == FormatStringToken.UnspecifiedFieldValue;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the width was variable.
		/// </summary>
		public bool WidthIsVariable
		{
			get
			{
				return this.Width == FormatStringToken.VariableFieldValue;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the precision was unspecified.
		/// </summary>
		public bool PrecisionIsUnspecified
		{
			get
			{
				return this.Precision == FormatStringToken.UnspecifiedFieldValue;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the precision was variable.
		/// </summary>
		public bool PrecisionIsVariable
		{
			get
			{
				return this.Precision == FormatStringToken.VariableFieldValue;
			}
		}


		/// <summary>
		/// Gets the format string specifier that corresponds to this token (equivalent or approximately equivalent).
		/// </summary>
		/// <returns>The specifier.</returns>
		public override string ToSpecifier( )
		{
			StringBuilder specifier = new StringBuilder( );

			specifier.Append( '%' );

			// The flags, width and precision are written in printf order. Left alignment comes
			// first as '-'.
			if( this.Alignment == PrintfAlignment.LeftJustified )
			{
				specifier.Append( '-' );
			}

			// A variable width is written as '*'. A fixed width of 5 is written as "5".
			if( !this.WidthIsUnspecified )
			{
				if( this.WidthIsVariable )
				{
					specifier.Append( '*' );
				}
				else
				{
					specifier.Append( this.Width );
				}
			}

			// A precision of 3 is written as ".3", and a variable precision as ".*".
			// Left-justified, width 5 and precision 3 give "%-5.3c".
			if( !this.PrecisionIsUnspecified )
			{
				if( this.PrecisionIsVariable )
				{
					specifier.Append( ".*" );
				}
				else
				{
					specifier.Append( '.' );
					specifier.Append( this.Precision );
				}
			}

			specifier.Append( 'c' );

			return( specifier.ToString( ) );
		}
	}
}

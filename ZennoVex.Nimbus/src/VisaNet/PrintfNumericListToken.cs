using System.Text;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token for numeric lists.
	/// </summary>
	public class PrintfNumericListToken: PrintfNumericToken, IPrintfArrayToken
	{
		private long _length;


		public PrintfNumericListToken( Match match )
			: base( PrintfTokenType.NumericList, match )
		{
			// The list length starts unspecified, which writes nothing after the comma.
			this.Length = FormatStringToken.UnspecifiedFieldValue;
		}


		/// <summary>
		/// Gets the format string specifier that corresponds to this token (equivalent or approximately equivalent).
		/// </summary>
		/// <returns>The specifier.</returns>
		public override string ToSpecifier( )
		{
			StringBuilder specifier = new StringBuilder( );

			specifier.Append( '%' );

			if( this.Alignment == PrintfAlignment.LeftJustified )
			{
				specifier.Append( '-' );
			}

			if( this.ForceLeadingSign )
			{
				specifier.Append( '+' );
			}

			if( this.Padding == PrintfPadding.Zeroes )
			{
				specifier.Append( '0' );
			}

			// The IEEE-488.2 marker comes after the flags and before the width. None writes
			// nothing.
			switch( this.Ieee488Format )
			{
			case FormatString488NumericFormat.NR1:
				specifier.Append( "#" );
				break;

			case FormatString488NumericFormat.NR2:
				specifier.Append( "##" );
				break;

			case FormatString488NumericFormat.NR3:
				specifier.Append( "###" );
				break;

			case FormatString488NumericFormat.Hex:
				specifier.Append( "#H" );
				break;

			case FormatString488NumericFormat.Octal:
				specifier.Append( "#Q" );
				break;

			case FormatString488NumericFormat.Binary:
				specifier.Append( "#B" );
				break;
			}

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

			// The comma is always written, since it is what marks this as a list specifier. For
			// example, variable length and type d give "%,*d".
			specifier.Append( ',' );

			if( !this.LengthIsUnspecified )
			{
				if( this.LengthIsVariable )
				{
					specifier.Append( '*' );
				}
				else
				{
					specifier.Append( this.Length );
				}
			}

			// The size modifier comes after the length and right before the type code.
			if( !this.SizeModifierIsUnspecified )
			{
				specifier.Append( this.SizeModifier );
			}

			specifier.Append( this.TypeCode );

			return( specifier.ToString( ) );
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

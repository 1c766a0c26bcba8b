using System;
using System.Text;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token that represents a numeric value.
	/// </summary>
	public class PrintfNumericToken: PrintfToken
	{
		/// <summary>
		/// TypeCode is a char defaulting to '\0', which ToSpecifier appends as is if it was never
		/// set.
		/// </summary>
		private char _typeCode;
		private FormatString488NumericFormat _ieee488Format;
		private PrintfAlignment _alignment;
		private PrintfPadding _padding;
		private bool _forceLeadingSign;
		private long _width;
		private long _precision;
		private string _sizeModifier;


		public PrintfNumericToken( Match match )
			: this( PrintfTokenType.Numeric, match )
		{
		}

		protected PrintfNumericToken( PrintfTokenType type, Match match )
			: base( type, match )
		{
			// Width and precision start at -2, so nothing is written for them until a value is
			// set.
			this.Width = FormatStringToken.UnspecifiedFieldValue;
			this.Precision = FormatStringToken.UnspecifiedFieldValue;
			// None writes no '#' marker in ToSpecifier.
			this.Ieee488Format = FormatString488NumericFormat.None;

			this.Alignment = PrintfAlignment.RightJustified;
			this.Padding = PrintfPadding.Spaces;
			this.ForceLeadingSign = false;

			// An empty modifier means unspecified. Setting it to null makes
			// SizeModifierIsUnspecified throw.
			this.SizeModifier = string.Empty;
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
		/// Gets or sets the IEEE-488.2 format.
		/// </summary>
		public FormatString488NumericFormat Ieee488Format
		{
			get
			{
				return _ieee488Format;
			}

			set
			{
				_ieee488Format = value;
			}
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
		/// Gets or sets the padding.
		/// </summary>
		public PrintfPadding Padding
		{
			get
			{
				return _padding;
			}

			set
			{
				_padding = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a leading sign is forced even for positive values.
		/// </summary>
		public bool ForceLeadingSign
		{
			get
			{
				return _forceLeadingSign;
			}

			set
			{
				_forceLeadingSign = value;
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
		/// Gets or sets the size modifier.
		/// </summary>
		/// <value>The platform-specific C-style size modifier character(s), if any, or empty string otherwise.</value>
		public string SizeModifier
		{
			get
			{
				return _sizeModifier;
			}

			set
			{
				_sizeModifier = value;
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
		/// Gets a value indicating whether the size modifier was unspecified.
		/// </summary>
		public bool SizeModifierIsUnspecified
		{
			get
			{
				// This throws NullReferenceException if SizeModifier has been set to null.
				return this.SizeModifier.Length == 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this value represents an integer IEEE-488.2 data type.
		/// </summary>
		public bool IsIntegerDataType
		{
			get
			{
				// Any non-float type counts as an integer, even types outside both the signed and
				// unsigned lists.
				return( !this.IsFloatDataType );
			}
		}

		/// <summary>
		/// Gets a value indicating whether this value represents a signed integer IEEE-488.2 data type.
		/// </summary>
		public bool IsSignedIntegerDataType
		{
			get
			{
				// Only these four CLR types count as signed, so another integral type would be
				// neither signed nor unsigned.
				return( (this.DataType == typeof( sbyte )) || (this.DataType == typeof( short )) || (this.DataType == typeof( int )) || (this.DataType == typeof( long )) );
			}
		}

		/// <summary>
		/// Gets a value indicating whether this value represents a unsigned integer IEEE-488.2 data type.
		/// </summary>
		public bool IsUnsignedIntegerDataType
		{
			get
			{
				return( (this.DataType == typeof( byte )) || (this.DataType == typeof( ushort )) || (this.DataType == typeof( uint )) || (this.DataType == typeof( ulong )) );
			}
		}

		/// <summary>
		/// Gets a value indicating whether this value represents a floating point IEEE-488.2 data type.
		/// </summary>
		public bool IsFloatDataType
		{
			get
			{
				// Only float and double count as floating point. Decimal is treated as an integer
				// here.
				return( (this.DataType == typeof( float )) || (this.DataType == typeof( double )) );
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

			// The flags are written in a fixed order: '-', then '+', then '0'.
			if( this.Alignment == PrintfAlignment.LeftJustified )
			{
				specifier.Append( '-' );
			}

			if( this.ForceLeadingSign )
			{
				specifier.Append( '+' );
			}

			// Zero padding writes '0' after the sign flag. For example, left-justified, forced
			// sign and zeros give "%-+0".
			if( this.Padding == PrintfPadding.Zeroes )
			{
				specifier.Append( '0' );
			}

			// NR1, NR2 and NR3 write one, two and three '#' characters. Hex, Octal and Binary
			// write '#' followed by H, Q and B.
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

			// Width and precision follow the 488 marker. NR2 with width 8 and precision 3 gives
			// "%##8.3" before the modifier and type.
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

			// The size modifier goes directly before the type code, as in "%ld".
			if( !this.SizeModifierIsUnspecified )
			{
				specifier.Append( this.SizeModifier );
			}

			specifier.Append( this.TypeCode );

			return( specifier.ToString( ) );
		}
	}
}

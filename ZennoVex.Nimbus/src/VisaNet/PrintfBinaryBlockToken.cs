using System.Text;
using System.Text.RegularExpressions;


namespace ZennoVex.Nimbus.VisaNet
{
	/// <summary>
	/// Represents a printf-style format string token for binary blocks.
	/// </summary>
	public class PrintfBinaryBlockToken: PrintfBinaryToken
	{
		private PrintfBinaryBlockType _type;
		private string _sizeModifier;


		public PrintfBinaryBlockToken( Match match )
			: base( PrintfTokenType.BinaryBlock, match )
		{
			// A binary block defaults to byte elements and no size modifier.
			this.DataType = typeof( byte );
			this.SizeModifier = string.Empty;
		}

		/// <summary>
		/// Gets or sets the type of binary block.
		/// </summary>
		public PrintfBinaryBlockType BlockType
		{
			get
			{
				return _type;
			}

			set
			{
				_type = value;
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
		/// Gets a value indicating whether the size modifier was unspecified.
		/// </summary>
		public bool SizeModifierIsUnspecified
		{
			get
			{
				// An empty string means the modifier was not given. Null is not handled and throws
				// here.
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
				// Any type that is not float or double counts as an integer, including byte.
				return( !this.IsFloatDataType );
			}
		}

		/// <summary>
		/// Gets a value indicating whether this value represents a floating point IEEE-488.2 data type.
		/// </summary>
		public bool IsFloatDataType
		{
			get
			{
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

			// A variable length is written as '*'. An unspecified length, -2, fails the check
			// below and writes nothing.
			if( this.LengthIsVariable )
			{
				specifier.Append( '*' );
			}
			else if( this.Length >= 0 )
			{
				specifier.Append( this.Length );
			}

			if( !this.SizeModifierIsUnspecified )
			{
				specifier.Append( this.SizeModifier );
			}

			// 'b' is written only for Definite. Every other block type is written as 'B'.
			specifier.Append( (this.BlockType == PrintfBinaryBlockType.Definite) ? 'b' : 'B' );

			return( specifier.ToString( ) );
		}
	}
}

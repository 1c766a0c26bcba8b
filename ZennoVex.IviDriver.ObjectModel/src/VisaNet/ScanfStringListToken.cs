/*
 * Models a scanf string-list conversion and rebuilds its specifier text, adding a length field
 * after the inherited width.
 */
namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
  using System.Text;
  using System.Text.RegularExpressions;

  public class ScanfStringListToken : ScanfStringNoWhiteSpaceToken, IScanfArrayToken
  {
    /// <summary>
    /// -2 means unspecified and -1 means variable; any other value is written literally.
    /// </summary>
    public long Length { get; set; }

    public bool LengthIsUnspecified
    {
      get { return this.Length == -2; }
    }

    public bool LengthIsVariable
    {
      get { return this.Length == -1; }
    }

    public ScanfStringListToken( Match match )
      : this( ScanfTokenType.StringList, match )
    {
    }

    protected ScanfStringListToken( ScanfTokenType type, Match match )
      : base( type, match )
    {
      // Starts unspecified, so ToSpecifier writes no length digits until Length is set.
      this.Length = -2;
    }

    public override string ToSpecifier()
    {
      var buffer = new StringBuilder();
      buffer.Append( '%' );

      if( this.SuppressAssignment ) buffer.Append( '*' );

      if( !this.WidthIsUnspecified )
      {
        if( this.WidthIsVariable )
          buffer.Append( '#' );
        else
          buffer.Append( this.Width );
      }

      // Always written, even when both sides are empty: unspecified width and length give "%,s",
      // while width 10, variable length and quoted give "%10,#qs".
      buffer.Append( ',' );

      if( !this.LengthIsUnspecified )
      {
        if( this.LengthIsVariable )
          buffer.Append( '#' );
        else
          buffer.Append( this.Length );
      }

      if( this.QuoteHandling == ScanfQuoteHandling.Quoted )
        buffer.Append( 'q' );

      buffer.Append( 's' );

      return buffer.ToString();
    }
  }
}

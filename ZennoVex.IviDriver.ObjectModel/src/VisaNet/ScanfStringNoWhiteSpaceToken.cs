/*
 * Models a scanf string conversion that stops at white space, and rebuilds its specifier text with
 * optional quote handling.
 */
namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
  using System.Text;
  using System.Text.RegularExpressions;

  public class ScanfStringNoWhiteSpaceToken : ScanfStringToken
  {
    public ScanfQuoteHandling QuoteHandling { get; set; }

    public ScanfStringNoWhiteSpaceToken( Match match )
      : this( ScanfTokenType.StringNoWhiteSpace, match )
    {
    }

    protected ScanfStringNoWhiteSpaceToken( ScanfTokenType type, Match match )
      : base( type, match )
    {
      // Defaults to no quote handling, so no 'q' is written unless QuoteHandling is set to Quoted.
      this.QuoteHandling = ScanfQuoteHandling.None;
    }

    /// <summary>
    /// Writes '%', '*' when assignment is suppressed, then the width, 'q' and 's'; for example,
    /// suppressed with variable width and quoted gives "%*#qs".
    /// </summary>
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

      if( this.QuoteHandling == ScanfQuoteHandling.Quoted )
        buffer.Append( 'q' );

      buffer.Append( 's' );

      return buffer.ToString();
    }
  }
}

/*
 * Models a scanf conversion that accepts white space within a character set, and rebuilds its
 * specifier text.
 */
namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
  using System.Text;
  using System.Text.RegularExpressions;

  public class ScanfStringWithWhiteSpaceToken : ScanfStringToken
  {
    /// <summary>
    /// Copied verbatim after the width, brackets included; the constructor leaves it null.
    /// </summary>
    public string CharacterSet { get; set; }

    public ScanfStringWithWhiteSpaceToken( Match match )
      : this( ScanfTokenType.StringWithWhiteSpace, match )
    {
    }

    protected ScanfStringWithWhiteSpaceToken( ScanfTokenType type, Match match )
      : base( type, match )
    {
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

      // A null set appends nothing, so the result ends after the width; width 5 with "[a-z]" gives
      // "%5[a-z]".
      buffer.Append( this.CharacterSet );

      return buffer.ToString();
    }
  }
}

/*
 * Token for plain text between specifiers; ToSpecifier returns the matched text as is, so literal
 * runs come through a rebuild unchanged.
 */
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfLiteralToken : PrintfToken
    {
        public PrintfLiteralToken(Match match)
            : base(PrintfTokenType.Literal, match)
        {
        }


        public override string ToSpecifier()
        {
            return this.Text;
        }
    }
}

/*
 * Printf-side base class that adds a token type and a .NET data type to the matched text kept by
 * FormatStringToken.
 */
using System;
using System.Text.RegularExpressions;

namespace ZennoVex.Nimbus.VisaNet
{
    public abstract class PrintfToken : FormatStringToken, IPrintfToken
    {
        private PrintfTokenType tokenType;
        /// <summary>
        /// Null until assigned; the binary block token sets it to byte in its constructor.
        /// </summary>
        private Type dataType;


        protected PrintfToken(PrintfTokenType type, Match match)
            : base(match)
        {
            this.TokenType = type;
        }


        public PrintfTokenType TokenType
        {
            get { return this.tokenType; }
            set { this.tokenType = value; }
        }

        public Type DataType
        {
            get { return this.dataType; }
            set { this.dataType = value; }
        }
    }
}

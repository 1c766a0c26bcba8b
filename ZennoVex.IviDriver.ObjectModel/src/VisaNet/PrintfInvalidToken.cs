/*
 * Token for a specifier that could not be accepted. It carries a type code and a modifier string
 * that are set after construction, and it renders as its original text.
 */
using System;
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public class PrintfInvalidToken : PrintfToken
    {
        char typeCode;
        string modifiers;


        /// <summary>
        /// TypeCode and Modifiers stay '\0' and null until they are assigned.
        /// </summary>
        public PrintfInvalidToken(Match match)
            : base(PrintfTokenType.Invalid, match)
        {
        }


        public char TypeCode
        {
            get { return this.typeCode; }
            set { this.typeCode = value; }
        }

        public string Modifiers
        {
            get { return this.modifiers; }
            set { this.modifiers = value; }
        }


        /// <summary>
        /// Returns the matched text unchanged, so a rebuilt format string keeps the invalid piece
        /// exactly as it was written.
        /// </summary>
        public override string ToSpecifier()
        {
            return this.Text;
        }
    }
}

/*
 * Base class of the token classes: it keeps the regex Match a token came from, reads Text and
 * Position from it, and leaves rendering back to format syntax to ToSpecifier.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    [DebuggerDisplay("Text = {Text}")]
    public abstract class FormatStringToken
    {
        /// <summary>
        /// Sentinels for width, precision and length: -2 means the field was absent, and -1 means
        /// it was given as '*'.
        /// </summary>
        public const int UnspecifiedFieldValue = -2;
        public const int VariableFieldValue = -1;

        private Match match;


        /// <summary>
        /// Leaves Match null, so Text and Position throw; the private setter means it cannot be set
        /// afterwards.
        /// </summary>
        protected FormatStringToken()
        {
        }

        protected FormatStringToken(Match match)
        {
            this.Match = match;
        }


        public abstract string ToSpecifier();


        public Match Match
        {
            get { return this.match; }
            private set { this.match = value; }
        }

        public string Text
        {
            get { return this.Match.Value; }
        }

        public int Position
        {
            get { return this.Match.Index; }
        }
    }
}

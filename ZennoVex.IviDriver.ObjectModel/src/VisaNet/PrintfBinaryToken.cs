/*
 * Base class for binary tokens. It holds a byte order and a length that uses the sentinel values
 * from FormatStringToken.
 */
using System.Text.RegularExpressions;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    public abstract class PrintfBinaryToken : PrintfToken, IPrintfArrayToken
    {
        private ByteOrder byteOrder;
        private long length;


        protected PrintfBinaryToken(PrintfTokenType type, Match match)
            : base(type, match)
        {
            // Until set, a token has no length and uses big-endian byte order.
            this.Length = FormatStringToken.UnspecifiedFieldValue;
            this.ByteOrder = ByteOrder.BigEndian;
        }


        public ByteOrder ByteOrder
        {
            get { return this.byteOrder; }
            set { this.byteOrder = value; }
        }

        public long Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        /// <summary>
        /// These checks compare only against the two sentinels, so any other negative Length counts
        /// as neither.
        /// </summary>
        public bool LengthIsUnspecified
        {
            get { return this.Length == FormatStringToken.UnspecifiedFieldValue; }
        }

        public bool LengthIsVariable
        {
            get { return this.Length == FormatStringToken.VariableFieldValue; }
        }
    }
}

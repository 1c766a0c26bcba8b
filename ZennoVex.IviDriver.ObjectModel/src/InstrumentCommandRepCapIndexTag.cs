using System;
using System.Globalization;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is the parser for repeated capability index tags.
    /// </summary>
    public class InstrumentCommandRepCapIndexTag : InstrumentCommandRepCapTag
    {
        private int offset; // the repeated capability index offset

        /// <summary>
        /// Gets or sets the repeated capability index offset.
        /// </summary>
        /// <value>The repeated capability index offset.</value>
        public int Offset { get { return offset; } set { offset = value; } }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            string s = "{@I"; // begin the tag

            // A zero offset writes no number at all, so the tag comes out as the bare "{@I}"; an
            // offset of 3 gives "{@I+3}".
            if (Offset > 0) {
                s += "+" + Offset.ToString(CultureInfo.InvariantCulture); // append the plus and the offset value
            } else if (Offset < 0) {
                // A negative offset already carries its minus sign, so -2 gives "{@I-2}" without
                // any explicit sign being added.
                s += Offset.ToString(CultureInfo.InvariantCulture); // append the offset value (which includes a minus sign)
            }

            s += '}';

            return s;
        }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// This class is the parser for repeated capability name tags.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NameTag")]
    public class InstrumentCommandRepCapNameTag : InstrumentCommandRepCapTag
    {
        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // An empty repeated capability name drops the name and gives "{@N}"; a name such as
            // Channel gives "{Channel@N}".
            if (RepCapName.Length > 0) {
                return "{" + RepCapName + "@N}";
            } else {
                return "{@N}";
            }
        }
    }
}

/*
 * Holds the tags that IviNetInstrumentCommandParser collects while scanning a command string, in
 * three lists kept in match order: parameter tags, repetitive-capability name tags and
 * repetitive-capability index tags. The parser creates one instance per command, adds a tag for
 * each matching regex hit, and returns null instead of a partly filled instance when a parameter
 * tag fails validation.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZennoVex.IviDriver.ObjectModel.VisaNet;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    public class IviNetInstrumentCommandSpecifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetInstrumentCommandSpecifier"/> class.
        /// </summary>
        public IviNetInstrumentCommandSpecifier()
        {
            // The lists are created only here and the setters are private, so callers add to them
            // but never replace them, and each is non-null.
            ParamTags = new Collection<IviNetInstrumentCommandParamTag>();
            RepCapNameTags = new Collection<InstrumentCommandRepCapNameTag>();
            RepCapIndexTags = new Collection<InstrumentCommandRepCapIndexTag>();

        }

        public Collection<IviNetInstrumentCommandParamTag> ParamTags
        {
            get;
            private set;
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NameTags")]
        public Collection<InstrumentCommandRepCapNameTag> RepCapNameTags
        {
            get;
            private set;
        }

        public Collection<InstrumentCommandRepCapIndexTag> RepCapIndexTags
        {
            get;
            private set;
        }

        public bool HasValueTag
        {
            // Compares names ignoring case, so the tag's casing does not matter; an empty
            // ParamTags gives false.
            get { return ParamTags.Any(d => string.Equals(d.ParamName, "\u1775\u176E\u1776\u1774\u177E", System.StringComparison.OrdinalIgnoreCase)); }
        }

    }
}

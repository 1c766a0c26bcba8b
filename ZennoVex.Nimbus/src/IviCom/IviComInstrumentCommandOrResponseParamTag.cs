/*
 * Root of the parameter tags. It holds a parameter name, a format string and a regular-expression
 * Match object. Name and format start as empty strings, and Match stays null until it is assigned.
 */
using System.Text.RegularExpressions;

namespace ZennoVex.Nimbus.IviCom
{
    public class IviComInstrumentCommandOrResponseParamTag
    {
        #region Constructors

        public IviComInstrumentCommandOrResponseParamTag()
        {
            ParamName = string.Empty;
            Format = string.Empty;
        }


        #endregion

        #region Public Properties

        public Match Match
        {
            get { return _Match; }
            set { _Match = value; }
        }

        private Match _Match;

        public string ParamName
        {
            get { return _ParamName; }
            set { _ParamName = value; }
        }

        private string _ParamName;

        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        private string _Format;

        #endregion
    }
}

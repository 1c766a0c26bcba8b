/*
 * Adds a typed layer to the non-generic param tag: Format is read as TFormatToken by casting the
 * base value, ParseFormat and ValidateAndUpdate are left to subclasses, and TryParseFormat wraps
 * ParseFormat so callers get false plus a message instead of an exception or a null token.
 */
using System;
using System.Linq;


namespace ZennoVex.Nimbus
{
  public abstract class InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken> : InstrumentCommandOrResponseParamTag
    where TFormatToken : VisaNet.FormatStringToken
    where TParameter : Entity
    where TValueType : Entity
    where TNumericToken : VisaNet.FormatStringToken
  {
    public new TFormatToken Format
    {
      // The cast lets null through but throws InvalidCastException if the base holds some other
      // token type.
      get { return (TFormatToken)base.Format; }
      set { base.Format = value; }
    }

    public abstract TFormatToken ParseFormat(string format, out string message);

    public bool TryParseFormat(string format, out TFormatToken token, out string message)
    {
      if (format == null) throw new ArgumentNullException("format");

      token = default(TFormatToken);
      message = String.Empty;

      try
      {
        token = ParseFormat(format, out message);
      }
      catch (Exception ex)
      {
        message = ex.Message;

        return false;
      }

      if (token == null)
      {
        // A message supplied by ParseFormat is kept; only an empty one is replaced by the generic
        // text naming the format.
        if (!message.Any())
          message = String.Format("Format '{0}' is not valid.", format);

        return false;
      }

      return true;
    }

    public abstract bool ValidateAndUpdate(System.Collections.Generic.IList<TParameter> parameters, TValueType valueType, TNumericToken defaultIntegerFormat, TNumericToken defaultFloatFormat, out string message);
  }
}

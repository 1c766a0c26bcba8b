/*
 * Typed specifier base that owns the collection of parameter tags, which the constructor creates
 * empty and only this class can replace; GetParamTags exposes that same collection through the
 * non-generic base type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace ZennoVex.Nimbus
{
  public abstract class InstrumentCommandOrResponseSpecifier<TParamTag, TFormatToken, TParameter, TValueType, TNumericToken> : InstrumentCommandOrResponseSpecifier
    where TParamTag : InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken>, new()
    where TFormatToken : VisaNet.FormatStringToken
    where TParameter : Entity
    where TValueType : Entity 
    where TNumericToken : VisaNet.FormatStringToken
  {
    public InstrumentCommandOrResponseSpecifier()
    {
      ParamTags = new Collection<TParamTag>();
    }

    private Collection<TParamTag> paramTags;

    public Collection<TParamTag> ParamTags
    {
      get 
      {
        return paramTags;
      }
      private set
      {
        paramTags = value;
      }
    }

    /// <summary>
    /// Returns the live collection, so tags added later through ParamTags appear here as well.
    /// </summary>
    public override IEnumerable<InstrumentCommandOrResponseParamTag> GetParamTags()
    {
      return ParamTags;
    }
  }
}

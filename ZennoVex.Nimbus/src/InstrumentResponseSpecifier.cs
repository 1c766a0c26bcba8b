using System.Linq;
using ZennoVex.Nimbus.VisaNet;

namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This class inherits <see cref="InstrumentCommandOrResponseSpecifier{TParamTag,TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}"/> and
    /// specializes the type arguments and, where applicable, virtual members in the context of
    /// instrument responses.
    /// </remarks>
    public abstract class InstrumentResponseSpecifier<TParamTag, TParameter, TValueType>
        : InstrumentCommandOrResponseSpecifier<
            TParamTag,
            ScanfToken,
            TParameter,
            TValueType,
            ScanfNumericToken,
            ScanfStringToken>

        where TParamTag : InstrumentResponseParamTag<TParameter, TValueType>, new()
        where TParameter : Entity
        where TValueType : Entity {

    //==============================================================================================
    #region CONSTRUCTORS

    /// <summary/>
    protected InstrumentResponseSpecifier() {}
    #endregion

    //==============================================================================================
    #region OVERRIDES

    /// <summary/>
    protected override bool IsCompatibleWithIviC(out string message) {
        // An empty message means the response is compatible, and every false return below sets a
        // specific message first.
        message = string.Empty;

        // If any of the param tags specified a string list, can't use it with the C API
        TParamTag param_tag;
        // FirstOrDefault stops at the first matching tag, so only that tag is reported even when
        // several would fail; a specifier with no tags passes both checks.
        param_tag = this.ParamTags.FirstOrDefault(p => p.Format is ScanfStringListToken);
        if (param_tag != null) {
            // The tag's captured text is put into the message so the user can see which part of
            // the response caused the rejection.
            message = VisaNetRegionResources.StringListNotSupportedInIviC(param_tag.Capture.Value);
            return false;
        }

        // If any of the param tags specified a string with automatic quote handling, can't use it with the C API
        param_tag = this.ParamTags.FirstOrDefault(
            p => 
            p.Format as ScanfStringNoWhiteSpaceToken != null && 
            (p.Format as ScanfStringNoWhiteSpaceToken).QuoteHandling != ScanfQuoteHandling.None);
        // The string-list check runs before this one, so a specifier that fails both is reported
        // with the string-list message only.
        if (param_tag != null) {
            message = VisaNetRegionResources.QuotedStringNotSupportedInIviC(param_tag.Capture.Value);
            return false;
        }

        // True is returned only when neither an incompatible string-list tag nor a quote-handling
        // string tag is present.
        return true;
    }
    #endregion

    }
}

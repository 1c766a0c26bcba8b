using System.Collections.ObjectModel;

namespace ZennoVex.Nimbus {

    /// <remarks>
    /// This class inherits <see cref="InstrumentCommandOrResponseSpecifier"/> abstract class
    /// but adds additional type constraints on some of the virtual members, in order to allow use
    /// of related derived classes in certain ways. Where possible this class hierarchy exploits
    /// covariance/contravariance so that, for example, in a driver that supports some but not all
    /// of the IVI Spec Instrument Commands (for Instrument Simulator Drivers) or Instrument Responses
    /// (for IVI Plug&amp;Play Instrument Drivers), code can still be written if it does not depend on
    /// the command/response parts of the driver's instrument specifier objects. 
    /// </remarks>
    /// <seealso cref="InstrumentCommandOrResponseSpecifier"/>
    /// <typeparam name="TParamTag">The concrete type of the objects used to specify the format and
    /// data of the command/response parameters in <see cref="ParamTags"/>.</typeparam>
    /// <typeparam name="TFormatToken">The type of the token expected in the <see
    /// cref="InstrumentCommandOrResponseParamTag{TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}.Format"/>
    /// property on instances of the <typeparamref name="TParamTag"/> type.</typeparam> 
    /// <typeparam name="TParameter">The concrete type of the <see
    /// cref="InstrumentCommandOrResponseParamTag{TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}.Parameter"/>
    /// references expected on instances of the <typeparamref name="TParamTag"/> type.</typeparam> 
    /// <typeparam name="TValueType">The concrete type of the <see
    /// cref="InstrumentCommandOrResponseParamTag{TFormatToken,TParameter,TValueType,TNumericToken,TStringToken}.ValueType"/>
    /// references expected on instances of the <typeparamref name="TParamTag"/> type.</typeparam>
    /// <typeparam name="TNumericToken">The type of the default format token for Formattable
    /// Instrument Command specifiers.</typeparam>
    /// <typeparam name="TStringToken">The type of the default format token for string Formattable
    /// Instrument Command specifiers.</typeparam>
    public abstract class InstrumentCommandOrResponseSpecifier<TParamTag, TFormatToken, TParameter, TValueType, TNumericToken, TStringToken>
        : InstrumentCommandOrResponseSpecifier
        where TParamTag : InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken, TStringToken>, new() 
        where TFormatToken : VisaNet.FormatStringToken
        where TParameter : Entity
        where TValueType : Entity
        where TNumericToken : VisaNet.FormatStringToken
        where TStringToken : VisaNet.FormatStringToken {

    //==============================================================================================
    #region CONSTRUCTORS

    /// <summary/>
    public InstrumentCommandOrResponseSpecifier() {
        // The collection is created here and the setter is private, so ParamTags is never null and
        // callers add or remove tags in place rather than replace the list.
        this.ParamTags = new Collection<TParamTag>();
    }
    #endregion

    //==============================================================================================
    #region PUBLIC PROPERTIES

    /// <summary/>
    public Collection<TParamTag> ParamTags {
        // Collection<T> is mutable and accepts null or duplicate tags; nothing in this class
        // checks for either.
        get;
        // Only the constructor assigns this, so every reference handed out stays tied to this
        // specifier for its lifetime.
        private set;
    }
    #endregion

    //==============================================================================================
    #region OVERRIDES

    /// <summary/>
    public override System.Collections.Generic.IEnumerable<InstrumentCommandOrResponseParamTag> GetParamTags() {
        // The same live collection is returned under the non-generic base tag type, which works
        // because IEnumerable<T> is covariant; later changes to ParamTags show up in any
        // enumeration started afterwards.
        return this.ParamTags;
    }
    #endregion
    }

}

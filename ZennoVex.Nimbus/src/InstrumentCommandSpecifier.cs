using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZennoVex.Nimbus.VisaNet;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// <para>
    /// A class that implements the <see cref="BaseInstrumentCommandSpecifier"/> interface and derives from the base
    /// class <see cref="InstrumentCommandOrResponseSpecifier{TParamTag,TFormatToken,TParameter,TValueType,TPrintfNtk,TScanfStk}"/>. This class specializes the base class for the case of Nimbus
    /// instrument commands.
    /// </para>
    /// <para>
    /// A <see cref="InstrumentCommandSpecifier{TParamTag,TParameter,TValueType}"/> enables a client application to create an instance of some concrete type that
    /// implements the <see cref="BaseInstrumentCommandSpecifier"/> interface. A <see cref="InstrumentCommandSpecifier{TParamTag,TParameter,TValueType}"/>
    /// as well as the instance that it creates represents a particular command that may be sent to the instrument.
    /// For each parameter that the command has, the <see cref="InstrumentCommandSpecifier{TParamTag,TParameter,TValueType}"/> instance (or any of the 
    /// instances that it creates) has an associated <see cref="InstrumentCommandParamTag{TParameter,TValueType}"/>
    /// instance (or some instance that derives from it) with which the client can set or get the value of one of the command's
    /// parameters.
    /// </para>
    /// <para>
    /// <see cref="InstrumentCommandSpecifier{TParamTag,TParameter,TValueType}"/> instances are typically created by a controller object and passed by reference
    /// to a sequence object. The sequence object stores this reference for the eventual use of the controller object.
    /// </para>
    /// <para>
    /// Once a command specifier has been created, it is returned to the client application by the controller and
    /// the client then has the opportunity to set the value for any parameter that has an associated
    /// parameter descriptor (<see cref="BaseInstrumentCommandParamTag"/>) instance with which the parameter value can be
    /// changed. 
    /// </para>
    /// <para>
    /// After the client has configured the command it adds the command specifier to the sequence from which it
    /// was created.
    /// </para>
    /// </summary>
    /// <typeparam name="TParamTag">
    /// The type which allows for linking the parameter tag to the appropriate data type related to the specific command or response being
    /// referred to in the derived class. This type also abstracts away the type required by the nimbus serialization engine and maps it
    /// onto the type used by the client-facing API.
    /// </typeparam>
    /// <typeparam name="TParameter">
    /// The nimbus representation of the underlying value of a parameter.
    /// </typeparam>
    /// <typeparam name="TValueType">
    /// The client-centric representation of the underlying value of a parameter.
    /// </typeparam>
    public abstract class InstrumentCommandSpecifier<TParamTag, TParameter, TValueType>
        : InstrumentCommandOrResponseSpecifier<TParamTag, PrintfToken, TParameter, TValueType, PrintfNumericToken, ScanfStringToken>
        where TParamTag : InstrumentCommandParamTag<TParameter, TValueType>, new()
        where TParameter : Entity where TValueType : Entity
    {
        /// <summary>
        /// Determines if the command is compatible with IVI-C.
        /// </summary>
        /// <param name="message">A message that explains why the command is not compatible, or an empty string
        /// if it is compatible.</param>
        /// <returns>
        /// True if the command is compatible; false if it is not.
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "I like the syntax x == string.Empty better than x.Length == 0.")]
        protected override bool IsCompatibleWithIviC(out string message)
        {
            // The out parameter must be set on every path; it stays empty only when true is
            // returned, which callers can rely on.
            message = string.Empty;

            // Only the first string-list tag is reported, so a command with several such
            // parameters names just one of them in the message.
            var tagWithStringList = ParamTags.FirstOrDefault(d => d.Format is PrintfStringListToken);
            // The type test repeats the one in the search predicate, so the null check alone
            // decides this branch; any string-list tag makes the command incompatible, whichever
            // parameter it belongs to.
            if (tagWithStringList != null && tagWithStringList.Format is PrintfStringListToken)
            {
                // The message quotes the parameter's captured text from the format so the user can
                // see which specifier caused the rejection.
                message = string.Format("The command is not compatible with the Don't Care command format " +
                                        "because its format specifier ('{0}') specifies a list of strings which " +
                                        "is not a single piece of character data, as defined in section " +
                                        "8.3.1 of IEEE Standard 488.2.",
                                        tagWithStringList.Capture.Value);

                return false;
            }

            // The variable is reused for a second search: it now holds the first tag whose plain
            // string format has quote handling other than None, and the list check above has
            // already returned if one matched.
            tagWithStringList = ParamTags.FirstOrDefault(d =>
                                                         {
                                                             // A list-of-strings token is excluded here only
                                                             // because commands with one already returned above;
                                                             // this check on its own tests just the plain string
                                                             // token type and its quote handling.
                                                             var formatAsString = d.Format as PrintfStringToken;
                                                             return (formatAsString != null) && (formatAsString.QuoteHandling != PrintfQuoteHandling.None);
                                                         });

            if (tagWithStringList != null)
            {
                message = string.Format("The command is not compatible with the Don't Care command format " +
                                        "because its format specifier ('{0}') specifies a quoted string which " +
                                        "is not a single piece of character data, as defined in section " +
                                        "8.3.1 of IEEE Standard 488.2.",
                                        tagWithStringList.Capture.Value);

                return false;
            }

            // Reaching here means no parameter is a string list or a quoted string; string
            // parameters with QuoteHandling.None and every other token type are accepted.
            return true;
        }
    }
}

namespace ZennoVex.Nimbus
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviNet;

    /// <summary>
    /// Represents an instrument command or response expressed in the Instrument Command Language
    /// (ICL).
    /// </summary>
    public abstract class InstrumentCommandOrResponseSpecifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentCommandOrResponseSpecifier"/>
        /// class.
        /// </summary>
        public InstrumentCommandOrResponseSpecifier()
        {
            this.RepCapNameTags = new Collection<InstrumentCommandRepCapNameTag>();
            this.RepCapIndexTags = new Collection<InstrumentCommandRepCapIndexTag>();
            this.TextTokens = new Collection<InstrumentCommandTextToken>();
        }

        /// <summary>
        /// Obtains the collection of placeholders that represent the names of repeated-capability
        /// objects.
        /// </summary>
        /// <value>The collection of placeholders that represent the names of repeated-capability
        /// objects.</value>
        public Collection<InstrumentCommandRepCapNameTag> RepCapNameTags
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtains the collection of placeholders that represent indexes of repeated-capability
        /// objects.
        /// </summary>
        /// <value>The collection of placeholders that represent indexes of repeated-capability
        /// objects.</value>
        public Collection<InstrumentCommandRepCapIndexTag> RepCapIndexTags
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtains the collection of tokens that represent static text.
        /// </summary>
        /// <value>The collection of tokens that represent static text.</value>
        public Collection<InstrumentCommandTextToken> TextTokens
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtains a list of all tokens that represent this instrument command or response sorted
        /// by their capture indexes (that is, the index of the first character of the command or
        /// response tokenized by the instrument-command tokenizer).
        /// </summary>
        /// <returns>A list of all tokens that represent this instrument command or response sorted
        /// by their capture indexes.</returns>
        public IList<InstrumentCommandOrResponseToken> GetAllTokensSorted()
        {
            // Tokens are stored in separate collections by kind. Sorting by capture index restores
            // the order in which they appeared in the tokenized text, and every rendering and
            // comparison below depends on that order.
            return
                GetParamTags().Cast<InstrumentCommandOrResponseToken>()
                    .Concat(this.RepCapNameTags)
                    .Concat(this.RepCapIndexTags)
                    .Concat(this.TextTokens)
                    .OrderBy(f => f.Capture.Index).ToList();
        }

        /// <summary>
        /// Each derived kind supplies its own parameter tags. The sync check pairs them by
        /// position, so they need a stable order.
        /// </summary>
        public abstract IEnumerable<InstrumentCommandOrResponseParamTag> GetParamTags();

        /// <summary>
        /// Indicates whether the parts of this instrument command or response specifier that are
        /// specific to its kind are compatible with IviC.
        /// </summary>
        /// <param name="message">A description of why this instrument command or response
        /// specifier is not compatible with IviC if that is the case.</param>
        /// <returns><see langword="true"/> if it is compatible, <see langword="false"/> otherwise.
        /// </returns>
        protected abstract bool IsCompatibleWithIviC(out string message);

        /// <summary>
        /// Indicates whether this instrument command or response specifier has one or more value
        /// placeholders.
        /// </summary>
        public bool HasValueTag { get { return this.GetParamTags().Any(f => f.IsValueParamTag); } }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is compatible with the
        /// IviC function associated with the specified .NET or COM method.
        ///
        /// For the precise meaning of "compatible", see section 6.3 of the Instrument Command
        /// Language 1.0 Specification.
        /// </summary>
        /// <param name="meth">The .NET or COM method whose IviC function is to be checked.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// compatible with the IviC function associated with <paramref name="meth"/>,
        /// <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="meth"/> is
        /// <see langword="null"/>.</exception>
        public bool IsCompatibleWithIviC(IviNetMethod meth)
        {
            string message;
            return this.IsCompatibleWithIviC(meth, out message);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is compatible with the
        /// IviC function associated with the specified .NET or COM method.
        ///
        /// For the precise meaning of "compatible", see section 6.3 of the Instrument Command
        /// Language 1.0 Specification.
        /// </summary>
        /// <param name="meth">The .NET or COM method whose IviC function is to be checked.</param>
        /// <param name="message">A description of why this instrument command specifier is not
        /// compatible with the IviC function associated with <paramref name="meth"/> if that is the
        /// case, <see cref="string.Empty"/> if it is compatible with the IviC function.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// compatible with the IviC function associated with <paramref name="meth"/>,
        /// <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="meth"/> is
        /// <see langword="null"/>.</exception>
        public bool IsCompatibleWithIviC(IviNetMethod meth, out string message)
        {
            if (meth == null)
                throw new ArgumentNullException("meth");

            message = string.Empty;
            // The IviC function is attached to the interface member. An implementation method is
            // therefore resolved to the method it implements, unless its parent type is itself an
            // implementation interface.
            var intfMeth = meth.ParentType.IsImplementationInterface ? meth : meth.ImplementedMethod;
            var func = intfMeth.IviCFunction;
            // A method with no IviC function, or a command with no parameter tags, has nothing to
            // map. Both cases count as compatible, with an empty message.
            if (func == null)
                return true;

            if (!this.GetParamTags().Any())
                return true;

            // A value tag needs an explicit output parameter on the IviC side to receive it,
            // namely the return-value IviC parameter.
            if (this.GetParamTags().Any(f => f.IsValueParamTag) &&
                intfMeth.ReturnValueIviCParameter == null)
            {
                message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources
                        .IclCommandNotCompatibleBecauseCommandHasInstrumentOutputParameterHenceMethodMustHaveExplicitOutputParameter,
                    func.Name);
                return false;
            }

            // A named tag fails when its .NET parameter exists but has no IviC counterpart. A name
            // that is not found on the method is not reported here.
            var badParam =
                this.GetParamTags().Where(f => !f.IsValueParamTag)
                    .FirstOrDefault(
                        f =>
                        {
                            var param = intfMeth.Parameters[f.ParamName];
                            return param != null && param.IviCParameter == null;
                        });
            if (badParam != null)
            {
                message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources
                        .IclCommandNotCompatibleBecauseParameterNotAssociatedWithIviCParameterHasInvalidFormat,
                    badParam.ParamName,
                    func.Name);
                return false;
            }

            // The final checks are shared with the prospective form, which receives the original
            // meth rather than the interface method.
            return this.IsCompatibleWithIviCProspective(meth, func, out message);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is compatible with the
        /// specified IviC function.
        ///
        /// For the precise meaning of "compatible", see section 6.3 of the Instrument Command
        /// Language 1.0 Specification.
        ///
        /// This method is similar to <see cref="IsCompatibleWithIviC(IviNetMethod)"/> except that
        /// the value of <paramref name="meth"/>
        /// <see cref="IviNetMethod.ImplementedMethod"/> does not have an associated IviC function.
        /// In this case, <paramref name="func"/> specifies the prospective IviC function the
        /// user would like.
        /// </summary>
        /// <param name="meth">The .NET or COM method to check.</param>
        /// <param name="func">The prospective IviC function for which to check compatibility.
        /// </param>
        /// <param name="message">A description of why this instrument command specifier is not
        /// compatible with the IviC function specified by <paramref name="func"/> if that is the
        /// case, <see cref="string.Empty"/> if it is compatible with the IviC function.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// compatible with the IviC function associated with <paramref name="meth"/>,
        /// <see langword="false"/> otherwise.</returns>
        public bool IsCompatibleWithIviCProspective(IviNetMethod meth, IviCFunction func, out string message)
        {
            // This collects the response tags whose target type is an array of enums or of
            // Boolean. A value tag takes its type from the method's return type. A named tag takes
            // the element type of the parameter's type, and a missing parameter or type yields
            // null and is dropped.
            var respValueParam =
                this.GetParamTags().OfType<IviNetInstrumentResponseParamTag>()
                    .Select(f => new { Tag = f, Type = f.IsValueParamTag ? meth.ReturnValueType : meth.Parameters[f.ParamName]?.Type?.ElementType })
                    .Where(f => f.Type != null && f.Type.IsArray && (f.Type.ElementType is IviNetEnum || f.Type.ElementType == IviNetPrimitiveType.Boolean))
                    .ToList();

            // When func is null, funcName is empty and the messages above show no function name.
            // The multiple-token message reads func.Name directly, however, so it assumes func is
            // not null.
            var funcName = (func != null) ? string.Format(CultureInfo.CurrentCulture, "{0}()", func.Name) : string.Empty;

            // At most one response tag may feed such an array. With two or more, the IviC function
            // cannot tell which token receives the response value.
            if (respValueParam.Count > 1)
            {
                message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources
                        .IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseMoreThanOneTokenCanReceiveValueFromResponse,
                    funcName);
                return false;
            }

            var tagToCheckAccordingToCharacterSet = respValueParam.SingleOrDefault()?.Tag;
            if (tagToCheckAccordingToCharacterSet != null)
            {
                // The single such tag must have no explicit format, because its value is processed
                // according to the character set instead.
                if (tagToCheckAccordingToCharacterSet.Format != null)
                {
                    message = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources
                            .IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseValueFromResponseCannotBeProcessedAccordingToCharacterSet,
                        tagToCheckAccordingToCharacterSet.Format.ToSpecifier(),
                        funcName);
                    return false;
                }

                // A count greater than one means the command has more than the one tag. The
                // character-set form requires the whole command to be that single token.
                if (this.GetAllTokensSorted().Count > 1)
                {
                    message = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources
                            .IclCommandNotCompatibleBecauseCannotMapCommandToIviCFunctionBecauseCommandHasMultipleFormatsButCharacterSetRequiresCommandBeSingleToken,
                        func.Name);
                    return false;
                }
            }

            // The checks that depend on the concrete kind of specifier run last, only after the
            // shared response-array rules pass.
            return this.IsCompatibleWithIviC(out message);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is compatible with the
        /// associated property getter/setter method associated with the specified .NET or COM
        /// property.
        ///
        /// For the precise meaning of "compatible", see section 6.3 of the Instrument Command
        /// Language 1.0 Specification.
        /// </summary>
        /// <param name="prop">The .NET or COM property whose getter/setter method associated
        /// IviC attribute is to be checked.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// compatible with the getter/setter method associated with <paramref name="prop"/>,
        /// <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="prop"/> is
        /// <see langword="null"/>.</exception>
        public bool IsCompatibleWithIviC(IviNetProperty prop)
        {
            string message;
            return this.IsCompatibleWithIviC(prop, out message);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is compatible with the
        /// associated property getter/setter method associated with the specified .NET or COM
        /// property.
        ///
        /// For the precise meaning of "compatible", see section 6.3 of the Instrument Command
        /// Language 1.0 Specification.
        /// </summary>
        /// <param name="prop">The .NET or COM property whose getter/setter method associated
        /// IviC attribute is to be checked.</param>
        /// <param name="message">A description of why this instrument command specifier is not
        /// compatible with the getter/setter method associated with <paramref name="prop"/> if that
        /// is the case, <see cref="string.Empty"/> if it is compatible with the getter/setter
        /// method.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// compatible with the getter/setter method associated with <paramref name="prop"/>,
        /// <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="prop"/> is
        /// <see langword="null"/>.</exception>
        public bool IsCompatibleWithIviC(IviNetProperty prop, out string message)
        {
            if (prop == null)
                throw new ArgumentNullException("prop");

            message = string.Empty;
            // This applies the same interface resolution as for methods, here for properties.
            var attr = (prop.ParentType.IsImplementationInterface ? prop : prop.ImplementedProperty).IviCAttribute;
            if (attr == null)
                return true;

            if (!this.GetParamTags().Any())
                return true;

            // An IviC attribute carries only its value. Any tag that names a parameter therefore
            // makes the command incompatible with the property.
            var badParam = this.GetParamTags().FirstOrDefault(f => !f.IsValueParamTag);
            if (badParam != null)
            {
                message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources
                        .IclCommandNotCompatibleWithPropertyBecausePropertyHasNoValueParameterInIviCFunctionalGroup,
                    badParam.ParamName,
                    attr.Name);
                return false;
            }

            return this.IsCompatibleWithIviC(out message);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is synchronized with
        /// the ICL command or response specifier associated with the specified .NET or COM method.
        ///
        /// For the precise meaning of "synchronized", see section 7.4 of the Instrument Command
        /// Language 1.0 Specification.
        ///
        /// To test this instrument command or response specifier against a .NET or COM method or
        /// IVI interface method, use the <paramref name="meth"/> parameter to specify the .NET or
        /// COM method, property getter/setter method, or IVI interface method to test.
        /// </summary>
        /// <param name="meth">The .NET or COM method or an IVI interface method to check against
        /// this command or response specifier.</param>
        /// <param name="iviCSpec">An instrument command specifier that specifies the synchronized
        /// command or response associated with <paramref name="meth"/>.</param>
        /// <param name="func">The IviC function corresponding to <paramref name="meth"/>.</param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// synchronized with <paramref name="iviCSpec"/>, <see langword="false"/> otherwise.
        /// </returns>
        public bool IsSynchronizedWithIviC(IviNetMethod meth, InstrumentCommandOrResponseSpecifier iviCSpec, IviCFunction func)
        {
            if (meth == null)
                throw new ArgumentNullException("meth");
            if (iviCSpec == null)
                throw new ArgumentNullException("iviCSpec");
            if (func == null)
                throw new ArgumentNullException("func");

            var canonIfcMeth = meth.GetInterfaceMethod();
            return
                this.AreParamsSynchronized(
                    canonIfcMeth.Parameters,
                    iviCSpec,
                    func.Parameters,
                    canonIfcMeth.ReturnValueIviCParameter);
        }

        /// <summary>
        /// Indicates whether this instrument command or response specifier is synchronized with
        /// the ICL command or response specifier associated with the specified .NET or COM property.
        ///
        /// For the precise meaning of "synchronized", see section 7.4 of the Instrument Command
        /// Language 1.0 Specification.
        ///
        /// To test this instrument command or response specifier against an interface method,
        /// see <see cref="IsSynchronizedWithIviC(IviNetMethod, InstrumentCommandOrResponseSpecifier, IviCFunction)"/>.
        /// </summary>
        /// <param name="prop">The .NET or COM property to check against this command or response
        /// specifier, or an IVI interface property.</param>
        /// <param name="iviCSpec">An specifier that specifies the synchronized
        /// command associated with <paramref name="prop"/>.</param>
        /// <param name="attr">The IviC attribute corresponding to <paramref name="prop"/>.
        /// </param>
        /// <returns><see langword="true"/> if this instrument command or response specifier is
        /// synchronized with <paramref name="iviCSpec"/>, <see langword="false"/> otherwise.</returns>
        public bool IsSynchronizedWithIviC(IviNetProperty prop, InstrumentCommandOrResponseSpecifier iviCSpec, IviCAttribute attr)
        {
            if (prop == null)
                throw new ArgumentNullException("prop");
            if (iviCSpec == null)
                throw new ArgumentNullException("iviCSpec");
            if (attr == null)
                throw new ArgumentNullException("attr");

            var canonIfcProp = prop.GetInterfaceProperty();
            // A property has no IviC function parameters, so an empty list and a null return-value
            // parameter are passed. Any non-value tag in this specifier then fails the lookup in
            // AreParamsSynchronized and throws.
            return
                this.AreParamsSynchronized(
                    canonIfcProp.Parameters,
                    iviCSpec,
                    new IviCFunctionParameter[0],
                    null);
        }

        private bool AreParamsSynchronized(
            IList<IviNetParameter> iviNetParams,
            InstrumentCommandOrResponseSpecifier iviCSpec,
            IList<IviCFunctionParameter> iviCParams,
            IviCFunctionParameter iviCReturnValueParam)
        {
            // Literal text and repeated-capability tokens are compared first, in capture order,
            // and must match one for one. Parameter tags are set aside here because their names
            // may differ between the two specifiers, and they are compared separately below.
            if (
                !this.GetAllTokensSorted().Where(f => !(f is InstrumentCommandOrResponseParamTag))
                    .SequenceEqual(iviCSpec.GetAllTokensSorted().Where(f => !(f is InstrumentCommandOrResponseParamTag))))
            {
                return false;
            }

            if (this.GetParamTags().Count() != iviCSpec.GetParamTags().Count())
                return false;

            // Tags are paired by position, so the i-th parameter tag of this specifier is matched
            // with the i-th tag of iviCSpec. The count check above keeps ElementAt in range for
            // both sequences, and GetParamTags is enumerated again on each pass.
            for (var i = 0; i < this.GetParamTags().Count(); i++)
            {
                var iviNetTag = this.GetParamTags().ElementAt(i);
                var iviCTag = iviCSpec.GetParamTags().ElementAt(i);

                if (!iviNetTag.HasSameFormat(iviCTag))
                    return false;

                if (iviNetTag.IsValueParamTag)
                {
                    // A value tag here may line up with a named tag on the IviC side only when
                    // that tag names the function's return-value parameter. When it does, the loop
                    // goes on to check the later tag pairs.
                    if (!iviCTag.IsValueParamTag &&
                        (iviCReturnValueParam == null || iviCTag.ParamName != iviCReturnValueParam.Name))
                        return false;
                }
                else
                {
                    // A parameter tag that names something missing from either parameter list
                    // means the two models disagree. That is raised as an exception rather than
                    // reported as "not synchronized".
                    var iviNetParam = iviNetParams.FirstOrDefault(f => f.Name == iviNetTag.ParamName);
                    if (iviNetParam == null)
                        throw new InvalidOperationException("The .NET parameter list does not contain the parameter associated with the tag.");

                    var iviCParam = iviCParams.FirstOrDefault(f => f.Name == iviCTag.ParamName);
                    if (iviCParam == null)
                        throw new InvalidOperationException("The IviC function parameter list does not contain the parameter associated with the tag.");

                    // The pair is synchronized only when the .NET parameter maps to the very same
                    // IviC parameter object that the IviC tag names, so reference equality is what
                    // is compared.
                    if (iviNetParam.IviCParameter != iviCParam)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Transforms the specified token that satisfies the specified selector function in this
        /// instrument command or response specifier into a string by calling the specified
        /// transform function.  (This method calls the <see cref="ToString()"/> method on tokens
        /// for which the selector function is <see langword="null"/>.)
        /// </summary>
        /// <param name="transform">A function that transforms each token into a string.</param>
        /// <returns>A string consisting of each token in this instrument command or response
        /// specifier.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="transform"/> is
        /// <see langword="null"/>.</exception>
        /// <overloads>
        /// <summary>
        /// Transforms the specified token that satisfies the specified selector function in this
        /// instrument command or response specifier into a string by calling the specified
        /// transform function.
        /// </summary>
        /// </overloads>
        public string Transform(Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.Transform(null, transform);
        }

        /// <summary>
        /// Transforms the specified token that satisfies the specified selector function in this
        /// instrument command specifier into a string by calling the specified transform function.
        /// </summary>
        /// <param name="selector">A function that selects a token that is to be transformed.
        /// Selectors that can be used with this argument are the <see langword="is"/> operator and
        /// the <see langword="as"/> operator in C# and <c>TypeOf</c> operator in Visual Basic.
        /// </param>
        /// <param name="transform">A function that transforms a token.</param>
        /// <returns>A string consisting of each token in this instrument command or response
        /// specifier.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="transform"/> is
        /// <see langword="null"/>.</exception>
        public string Transform(
            Predicate<InstrumentCommandOrResponseToken> selector,
            Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.Transform<InstrumentCommandOrResponseToken>(selector, transform);
        }

        /// <summary>
        /// Transforms the specified token in this instrument command or response specifier into a
        /// string by calling the specified transform function and the <see cref="ToString()"/>
        /// method.
        /// </summary>
        /// <typeparam name="TToken">A class in the hierarchy of tokens that are in this instrument
        /// command or response specifier.</typeparam>
        /// <param name="transform">A function that transforms each token.</param>
        /// <returns>A string consisting of each token in this instrument command or response
        /// specifier.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="transform"/> is
        /// <see langword="null"/>.</exception>
        /// <overloads>
        /// <summary>
        /// Transforms the specified token in this instrument command or response specifier into a
        /// string by calling the specified transform function and the <see cref="ToString()"/>
        /// method.
        /// </summary>
        /// </overloads>
        public string Transform<TToken>(Func<TToken, string> transform)
            where TToken : InstrumentCommandOrResponseToken
        {
            return this.Transform<TToken>(null, transform);
        }

        /// <summary>
        /// Transforms the specified token that satisfies the specified selector function in this
        /// instrument command or response specifier into a string by calling the specified
        /// transform function.
        /// </summary>
        /// <param name="selector">A function that selects a token that is to be transformed.
        /// Selectors that can be used with this argument are the <see langword="is"/> operator and
        /// the <see langword="as"/> operator in C# and <c>TypeOf</c> operator in Visual Basic.
        /// </param>
        /// <param name="transform">A function that transforms a token.</param>
        /// <returns>A string consisting of each token in this instrument command or response
        /// specifier.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="transform"/> is
        /// <see langword="null"/>.</exception>
        public string Transform<TToken>(
            Predicate<TToken> selector,
            Func<TToken, string> transform)
                where TToken : InstrumentCommandOrResponseToken
        {
            if (transform == null)
                throw new ArgumentNullException("transform");

            return
                this.GetAllTokensSorted().Aggregate(
                    new StringBuilder(),
                    (s, token) =>
                    {
                        // A token that is not a TToken, or that the selector rejects, is emitted
                        // through ToString unchanged. This way the output always covers every
                        // token.
                        var typedToken = token as TToken;
                        if (typedToken != null && (selector == null || selector(typedToken)))
                            s.Append(transform(typedToken));
                        else
                            s.Append(token.ToString());

                        return s;
                    }).ToString();
        }

        /// <summary>
        /// Obtains the IviC command/response specification corresponding to this
        /// instrument command or response specifier for the specified .NET or COM method.
        /// </summary>
        /// <param name="meth">The .NET or COM method whose IviC command or response
        /// specification is to be returned.</param>
        /// <returns>The IviC command or response specification corresponding to the specified
        /// .NET or COM method.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="meth"/> is
        /// <see langword="null"/>.</exception>
        public string ToIviC(IviNetMethod meth)
        {
            if (meth == null)
                throw new ArgumentNullException("meth");

            // Parameter and function names are taken from the interface method, which holds the
            // IviC mapping.
            var intfMeth = meth.GetInterfaceMethod();

            var func = intfMeth.IviCFunction;
            return
                this.GetAllTokensSorted().Aggregate(
                    new StringBuilder(),
                    (s, token) =>
                    {
                        var paramTag = token as InstrumentCommandOrResponseParamTag;
                        if (paramTag != null)
                        {
                            if (paramTag.IsValueParamTag)
                            {
                                // Only response value tags are renamed after the IviC return
                                // parameter. A command value tag keeps its text as written.
                                if (paramTag is IviNetInstrumentResponseParamTag)
                                {
                                    // A response value with no return-value IviC parameter cannot
                                    // be mapped, since the function returns only status.
                                    if (intfMeth.ReturnValueIviCParameter == null)
                                    {
                                        throw new InvalidOperationException(
                                            string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resources.InstrumentCommandContainsValueTokenForResponseButIviCFunctionReturnsOnlyStatus,
                                                func.Name));
                                    }

                                    s.Append(
                                        paramTag.GetTextWithParameterName(
                                            intfMeth.ReturnValueIviCParameter.Name));
                                }
                                else
                                    s.Append(token.Text);
                            }
                            else
                            {
                                // A named tag must resolve to a .NET parameter and then to an IviC
                                // parameter. Either missing link throws, and the message names
                                // whether the tag is a command tag or a response tag.
                                var iviNetParam = intfMeth.Parameters[paramTag.ParamName];
                                if (iviNetParam == null)
                                {
                                    throw new InvalidOperationException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resources.InstrumentCommandParameterNameIsNotOnMethod,
                                            paramTag.ParamName,
                                            token is IviNetInstrumentCommandParamTag ? "command" : "response"));
                                }

                                var iviCParam = iviNetParam.IviCParameter;
                                if (iviCParam == null)
                                {
                                    throw new InvalidOperationException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resources.IclCommandHasParameterNameThatIsNotOnIviCFunction,
                                            paramTag.ParamName,
                                            token is IviNetInstrumentCommandParamTag ? "command" : "response",
                                            func.Name));
                                }

                                // Only the parameter name inside the tag is swapped for the IviC
                                // name, and the rest of the tag text is kept.
                                s.Append(paramTag.GetTextWithParameterName(iviCParam.Name));
                            }
                        }
                        else
                            s.Append(token.Text);

                        return s;
                    }).ToString();
        }

        /// <summary>
        /// Obtains the IviC command/response specification corresponding to this
        /// instrument command or response specifier for the specified .NET or COM property
        /// getter/setter method.
        /// </summary>
        /// <param name="prop">The .NET or COM property whose IviC command or response
        /// specification is to be returned.</param>
        /// <returns>The IviC command or response specification corresponding to the specified
        /// .NET or COM property getter/setter method.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="prop"/> is
        /// <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">This instrument command or response
        /// specifier has one or more parameter tags that are not value parameter tags.</exception>
        public string ToIviC(IviNetProperty prop)
        {
            if (prop == null)
                throw new ArgumentNullException("prop");

            // A property maps to an attribute, which has no parameters. So only value tags are
            // allowed, and the ICL text is returned unchanged.
            var paramTag = this.GetAllTokensSorted().OfType<InstrumentCommandOrResponseParamTag>().FirstOrDefault(f => !f.IsValueParamTag);
            if (paramTag != null)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.InstrumentCommandContainsValueTokenForResponseButIviCAttributeContainsOnlyParameters,
                        paramTag is IviNetInstrumentCommandParamTag ? "command" : "response"));
            }

            return this.ToString();
        }

        /// <summary>
        /// Obtains the ICL command or response specification corresponding to this instrument
        /// command or response specifier.
        /// </summary>
        /// <returns>The ICL command or response specification corresponding to this instrument
        /// command or response specifier.</returns>
        public override string ToString()
        {
            // The ICL text is rebuilt by concatenating every token in capture order.
            return this.GetAllTokensSorted().Aggregate(new StringBuilder(), (s, token) => s.Append(token.ToString())).ToString();
        }
    }
}

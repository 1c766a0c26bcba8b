using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// The base class for IviCAttribute and IviCFunction.
    /// </summary>
    public abstract class IviCFunctionAndAttributeBase : IviCNode
    {
        private string name;
        private RepeatedCapability repeatedCapability;
        private bool excluded;
        private bool published;
        private CapabilityGroup capabilityGroup;
        private ImplementationStyle implementationStyle;
        private bool useStandardPreamble;
        private ModelSpecificCollection<SupportedInfo> supportedMap;
        private StateCacheInfo cache;

        /// <summary>
        /// Gets the function's or attribute's name including the instrument driver prefix.
        /// </summary>
        public abstract string PrefixedName { get; }

        /// <summary>
        /// Determines if this function or attribute takes part in repeated capability management.
        /// </summary>
        public abstract bool IsRepeatedCapabilityManagementFunctionOrAttribute { get; }

        /// <summary>
        /// Determines if this function or attribute takes part in direct IO.
        /// </summary>
        public abstract bool IsDirectIOFunctionOrAttribute { get; }

        /// <summary>
        /// Determines if the specified type is used by this instance.
        /// </summary>
        /// <param name="type">The type to check</param>
        /// <returns>True if this instance uses the specified type; false, otherwise</returns>
        public abstract bool IsTypeInUse(IviCType type);

        /// <summary>
        /// Performs regular expression replacement on all of this instance's instrument commands that are a match for
        /// the supplied selector with the supplied transform.
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument command token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public abstract IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken;

        /// <summary>
        /// Performs regular expression replacement on all of this instance's instrument responses that are a match for
        /// the supplied selector with the supplied transform.
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument response token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public abstract IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken;

        /// <summary>
        /// Creates a new IviCFunctionOrAttribute.
        /// </summary>
        public IviCFunctionAndAttributeBase() :
            base()
        {
            // Name starts out empty rather than null, because its setter throws on null.
            name = String.Empty;
            implementationStyle = ZennoVex.Nimbus.ImplementationStyle.Manual;
            this.UseStandardPreamble = true;
            // The single entry with an empty key marks the function or attribute as supported for
            // every model by default.
            this.SupportedMap = new ModelSpecificCollection<SupportedInfo>() { { String.Empty, new SupportedInfo(true) } };
            this.Cache = new StateCacheInfo();
        }

        /// <summary>
        /// Returns the type of this entity.
        /// </summary>
        public override ZennoVex.Nimbus.EntityType EntityType
        {
            // Returns IviCFunction even for attributes, unless a subclass overrides it.
            get
            {
                return ZennoVex.Nimbus.EntityType.IviCFunction;
            }
        }

        /// <summary>
        /// <para>Gets or sets the unprefixed function or attribute name.</para>
        /// <para>The default value for this field is an empty string.</para>
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Name");
                name = value;
            }
        }


        /// <summary>
        /// Gets or sets the repeated capability to which this function or attribute is associated.
        /// The default value is null.
        /// A value of null means this function or attribute is not associated with any repeated capability.
        /// </summary>
        public RepeatedCapability AssociatedRepeatedCapability
        {
            get
            {
                return this.repeatedCapability;
            }
            set
            {
                this.repeatedCapability = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this function or attribute is excluded from the model.
        /// The default value is false.
        /// </summary>
        public bool Excluded
        {
            get
            {
                return this.excluded;
            }
            set
            {
                this.excluded = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this function or attribute is included in the release model.
        /// The default value is 'false'.
        /// </summary>
        public bool Published
        {
            get
            {
                return this.published;
            }
            set
            {
                this.published = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the capability group with which this function or attribute is associated.
        /// The default value is null.
        /// A value of null means the function or attribute is not associated with any capability group.
        /// </summary>
        public CapabilityGroup CapabilityGroup
        {
            get
            {
                return this.capabilityGroup;
            }
            set
            {
                this.capabilityGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this function or attribute uses instrument commands to
        /// communicate with the instrument.
        /// The default value for all functions and attributes is 'Manual'.
        /// </summary>
        public ImplementationStyle ImplementationStyle
        {
            get
            {
                return this.implementationStyle;
            }
            set
            {
                this.implementationStyle = value;
            }
        }

        /// <summary>
        /// Returns a value indicating whether this function or attribute uses instrument commands to
        /// communicate with the instrument.
        /// </summary>
        public bool ImplementationUsesInstrumentCommand
        {
            get
            {
                // ManualWithInstrumentCommand counts here and also in ImplementationIsManual, so
                // both properties can be true at once.
                return this.ImplementationStyle == ZennoVex.Nimbus.ImplementationStyle.InstrumentCommand ||
                    this.ImplementationStyle == ZennoVex.Nimbus.ImplementationStyle.ManualWithInstrumentCommand;
            }
        }

        /// <summary>
        /// Returns a value indicating whether this function or attribute has
        /// manual implementation code.
        /// </summary>
        public bool ImplementationIsManual
        {
            get
            {
                return this.ImplementationStyle == ZennoVex.Nimbus.ImplementationStyle.Manual ||
                    this.ImplementationStyle == ZennoVex.Nimbus.ImplementationStyle.ManualWithInstrumentCommand;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this function or attribute uses the standard
        /// error preamble.
        /// The default value for all functions and attributes is 'True'.
        /// </summary>
        public bool UseStandardPreamble
        {
            get
            {
                return this.useStandardPreamble;
            }
            set
            {
                this.useStandardPreamble = value;
            }
        }

        /// <summary>
        /// Gets or sets a collection of SupportedInfo objects that specifies the instrument
        /// models and families that support this function or attribute.
        /// The default value for this property is a collection with one SupportedInfo object
        /// whose Supported property is true.
        /// </summary>
        public ModelSpecificCollection<SupportedInfo> SupportedMap
        {
            get
            {
                return this.supportedMap;
            }
            private set
            {
                this.supportedMap = value;
            }
        }

        /// <summary>
        /// Gets the state caching information of this function or attribute.
        /// </summary>
        public StateCacheInfo Cache
        {
            get
            {
                return this.cache;
            }
            private set
            {
                this.cache = value;
            }
        }

        /// <summary>
        /// Determines if the implementation of this function or attribute references the provided model name or family name.
        /// </summary>
        /// <param name="modelOrFamily">The model name or family name to check for references in this function or attribute's implementation</param>
        /// <returns>True if the function or attribute's implementation references the provided model name or family name; false otherwise</returns>
        public virtual bool ImplementationReferencesModelOrFamily(string modelOrFamily) { return this.SupportedMap.Keys.Contains(modelOrFamily); }

        /// <summary>
        /// <para>Gets a value indicating whether this instance is an IVI function or attribute.</para>
        /// <para>An instance of IviCFunctionOrAttribute is an IVI function or attribute if and only if its IviSpecification property is not null.</para>
        /// </summary>
        /// <value>A value indicating whether this instance is an IVI function or attribute.</value>
        public bool IsIviFunctionOrAttribute
        {
            get
            {
                return this.IviSpecification != null;
            }
        }

        /// <summary>Checks whether the specified string is a valid XPath-compliant name for a location node.</summary>
        /// <param name="location">The location string</param>
        /// <returns>True if the string is a valid XPath-compliant name for a location node; false otherwise</returns>
        /// <remarks>Using a location node name that is not XPath-compliant will lead to undetermined program behavior in the IVI.NET Build Manager application.</remarks>
        public static bool IsValidLocation(string location)
        {
            // Throws on null and returns false on empty. A single leading backslash is ignored, so
            // "\A\B" and "A\B" give the same result.
            if (location == null)
                throw new ArgumentNullException("location");

            if (location.Length == 0)
                return false;

            if (location.StartsWith("\\", StringComparison.Ordinal))
                location = location.Substring(1);

            // Split never returns an empty array, so the check below cannot succeed. Empty
            // segments, as in "A\\B" or a trailing backslash, are still passed to
            // IsValidDisplayName one by one.
            string[] elements = location.Split(new char[] { '\\' });

            if (elements.Length == 0)
                return false;

            foreach (string element in elements)
            {
                if (!IsValidDisplayName(element))
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Performs regular expression replacement on all of this instance's instrument commands and responses 
        /// that are a match for the supplied selector with the supplied transform.
        /// </summary>
        /// <param name="apply">
        /// <para>
        /// True or "false" to perform the regular expression replacements; 
        /// "false" captures the number of replacements that would be made if the transformation was peformed.
        /// </para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public IList<InstrumentCommandChange> TransformCommandsAndResponses<TToken>(bool apply, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
        {
            // A null selector is passed through unchanged; what it means is left to the abstract
            // TransformCommands and TransformResponses overloads.
            return this.TransformCommandsAndResponses<TToken>(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument commands and responses 
        /// that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>
        /// True or "false" to perform the regular expression replacements; 
        /// "false" captures the number of replacements that would be made if the transformation was peformed.
        /// </para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument command or response token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public IList<InstrumentCommandChange> TransformCommandsAndResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
        {
            // Command changes come before response changes in the result. Both passes always run,
            // with the same apply flag.
            return this.TransformCommands<TToken>(apply, selector, transform).Concat(this.TransformResponses<TToken>(apply, selector, transform)).ToList();
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument commands and responses that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformCommandsAndResponses(bool apply, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.TransformCommandsAndResponses(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument commands and responses that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument command or response token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformCommandsAndResponses(bool apply, Predicate<InstrumentCommandOrResponseToken> selector, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            // These non-generic overloads fix TToken to the base token type, so every command and
            // response token is offered to the selector.
            return this.TransformCommandsAndResponses<InstrumentCommandOrResponseToken>(apply, selector, transform);
        }


        /// <summary>
        /// Performs regular expression replacement on all of this instance's instrument commands that are a match for
        /// the supplied selector with the supplied transform.
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
        {
            return this.TransformCommands<TToken>(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument commands that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformCommands(bool apply, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.TransformCommands(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument commands that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument command token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformCommands(bool apply, Predicate<InstrumentCommandOrResponseToken> selector, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.TransformCommands<InstrumentCommandOrResponseToken>(apply, selector, transform);
        }

        /// <summary>
        /// Performs regular expression replacement on all of this instance's instrument responses that are a match for
        /// the supplied selector with the supplied transform.
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        /// <typeparam name="TToken">
        /// <para>The generic parameter of the selector and the transform parameters.</para>
        /// <para>This can be used to hide all items of a particular type from the string match.</para>
        /// </typeparam>
        public IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
        {
            return this.TransformResponses<TToken>(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument responses that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformResponses(bool apply, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.TransformResponses(apply, null, transform);
        }

        /// <summary>
        /// <para>Performs regular expression replacement on all of this instance's instrument responses that are a match for the supplied selector with the supplied transform.</para>
        /// </summary>
        /// <param name="apply">
        /// <para>True or "false" to perform the regular expression replacements; "false" captures the number of replacements that would be made if the transformation was peformed.</para>
        /// </param>
        /// <param name="selector">
        /// <para>A delegate that determines if an instrument response token should be matched.</para>
        /// <para>If the delegate returns true, the token will be matched.</para>
        /// </param>
        /// <param name="transform">
        /// <para>The token selector.</para>
        /// <para>The function's return string is the replacement regular expression.</para>
        /// </param>
        public IList<InstrumentCommandChange> TransformResponses(bool apply, Predicate<InstrumentCommandOrResponseToken> selector, Func<InstrumentCommandOrResponseToken, string> transform)
        {
            return this.TransformResponses<InstrumentCommandOrResponseToken>(apply, selector, transform);
        }


        /// <summary>
        /// Returns the result of calling MemberwiseClone and then cloning members appropriately.
        /// </summary>
        /// <returns>The result of calling MemberwiseClone and then cloning members appropriately</returns>
        public override object Clone()
        {
            // base.Clone is a memberwise copy, so the collection and cache references are replaced
            // with clones here to keep the copy from sharing them with the original.
            IviCFunctionAndAttributeBase result = (IviCFunctionAndAttributeBase)base.Clone();

            result.SupportedMap = (ModelSpecificCollection<SupportedInfo>)this.SupportedMap.Clone();
            result.Cache = (StateCacheInfo)this.Cache.Clone();
            
            return result;
        }
    }
}

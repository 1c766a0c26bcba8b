namespace ZennoVex.Nimbus
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using EvneVex.Utility;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.VisaNet;

    /// <summary>
    /// Represents the base class for a driver's project data.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name}}")]
    public abstract class DriverBase
    {
        /// <summary>
        /// Every string field below is kept non-null: the constructor sets it to empty or to a
        /// project default, and each setter throws ArgumentNullException on null. Empty strings are
        /// accepted. Vendor is an auto-property and has no such check.
        /// </summary>
        private string name;
        private string instrumentManufacturer;
        private string copyright;
        private string defaultInstrumentModel;
        private string helpSupportEmail;
        private string publicKeyFilePath;
        private string privateKeyFilePath;
        private string commandDefaultIntegerSpecifier;
        private string commandDefaultFloatSpecifier;
        private string commandDefaultBooleanTrue;
        private string commandDefaultBooleanFalse;
        private string responseDefaultIntegerSpecifier;
        private string responseDefaultFloatSpecifier;
        private string responseDefaultStringSpecifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverBase"/> class.
        /// </summary>
        /// <remarks>
        /// The <see cref="DriverBase"/> is initialized with new type caches.
        /// </remarks>
        protected DriverBase() : this(new IviNetTypeCache(), new IviComTypeCache())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverBase"/> class using the specified type caches.
        /// </summary>
        /// <param name="iviNetTypeCache">
        /// The .NET type cache to use.
        /// </param>
        /// <param name="iviComTypeCache">
        /// The COM type cache to use.
        /// </param>
        protected DriverBase(IviNetTypeCache iviNetTypeCache, IviComTypeCache iviComTypeCache)
        {
            // The caches are stored without a null check. IviNet, IviCom and IviC stay null until
            // set, so a new instance reports no driver types.
            this.IviNetTypeCache = iviNetTypeCache;
            this.IviComTypeCache = iviComTypeCache;
            this.name = string.Empty;
            // Each new instance gets a fresh identifier; the public setter allows replacing it.
            this.Id = Guid.NewGuid();
            this.instrumentManufacturer = string.Empty;
            this.Vendor = string.Empty;
            this.copyright = string.Empty;
            this.ScpiCompliant = true;
            this.GenerateSimulationCode = true;
            this.InstrumentFamilies = new Collection<InstrumentFamily>();
            this.defaultInstrumentModel = string.Empty;
            // Both collections look items up by each item's Name through the selector.
            this.IviInstrumentClasses = new NamedItemCollection<InstrumentClassInfo>(p => p.Name);
            this.RepeatedCapabilities = new NamedItemCollection<RepeatedCapability>(p => p.Name);
            this.Lxi = new LxiInfo();
            this.Scc = new SourceCodeControl();
            this.helpSupportEmail = string.Empty;
            this.AssemblySigning = AssemblySigningMode.FullWithNimbusTempKey;
            this.publicKeyFilePath = string.Empty;
            this.privateKeyFilePath = string.Empty;
            this.DesignValidation = new DesignValidation();
            // Each specifier field is set before its Prepare call, which reads it back through the
            // getter. The same call fills the matching Format and Tag properties. Swapping the two
            // lines would make Prepare read the field before it is assigned.
            this.commandDefaultIntegerSpecifier = NimbusProjectDefaults.CommandDefaultIntegerSpecifier;
            this.PrepareCommandDefaultIntegerSpecifier();
            this.commandDefaultFloatSpecifier = NimbusProjectDefaults.CommandDefaultFloatSpecifier;
            this.PrepareCommandDefaultFloatSpecifier();
            // The Boolean texts are stored as given. Unlike the specifiers, they are neither
            // parsed nor validated.
            this.commandDefaultBooleanTrue = NimbusProjectDefaults.CommandDefaultBooleanTrue;
            this.commandDefaultBooleanFalse = NimbusProjectDefaults.CommandDefaultBooleanFalse;
            this.responseDefaultIntegerSpecifier = NimbusProjectDefaults.ResponseDefaultIntegerSpecifier;
            this.PrepareResponseDefaultIntegerSpecifier();
            this.responseDefaultFloatSpecifier = NimbusProjectDefaults.ResponseDefaultFloatSpecifier;
            this.PrepareResponseDefaultFloatSpecifier();
            this.responseDefaultStringSpecifier = NimbusProjectDefaults.ResponseDefaultStringSpecifier;
            this.PrepareResponseDefaultStringSpecifier();
        }

        /// <summary>
        /// Parses the integer command specifier into a printf token and an IVI-COM parameter tag.
        /// Any failure of the first parse reverts the field to the project default. That includes a
        /// cast failure when the text parses to some other token kind. After the setter runs, the
        /// getter may therefore return the default instead of the assigned text. An exception from
        /// the parse in the catch block is not caught.
        /// </summary>
        private void PrepareCommandDefaultIntegerSpecifier()
        {
            try
            {
                this.CommandDefaultIntegerFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier(this.CommandDefaultIntegerSpecifier);
            }
            catch (Exception)
            {
                // Writes the field, not the property. The setter would call this method again.
                this.commandDefaultIntegerSpecifier = NimbusProjectDefaults.CommandDefaultIntegerSpecifier;
                this.CommandDefaultIntegerFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier(this.CommandDefaultIntegerSpecifier);
            }

            // Runs after any fallback, so it always sees the specifier that was kept. Wrapping the
            // text as the IVI-COM value tag "%Value:" + specifier + "%" gives a command with exactly
            // one parameter, whose tag is read at index 0. This call is outside the try block, so an exception here reaches
            // the caller with the field already changed.
            var cmd = IviComInstrumentCommandParser.ParseAndValidateCommand("%Value:" + this.commandDefaultIntegerSpecifier.TrimStart('%') + "%", new IviComParameter[0], IviComPrimitiveType.Int32, false, new IviComInstrumentCommandNumericParamTag(), new IviComInstrumentCommandNumericParamTag());
            this.CommandDefaultIntegerTag = (IviComInstrumentCommandNumericParamTag)cmd.ParamTags[0];
        }

        /// <summary>
        /// Same parse, fallback and tag steps as the integer command specifier, for Double
        /// parameters. The result must be a printf numeric token, or the project default is used.
        /// </summary>
        private void PrepareCommandDefaultFloatSpecifier()
        {
            try
            {
                this.CommandDefaultFloatFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier(this.CommandDefaultFloatSpecifier);
            }
            catch (Exception)
            {
                this.commandDefaultFloatSpecifier = NimbusProjectDefaults.CommandDefaultFloatSpecifier;
                this.CommandDefaultFloatFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier(this.CommandDefaultFloatSpecifier);
            }

            // Runs on the kept specifier; the single parameter's tag is read at index 0 and is not
            // caught on failure.
            var cmd = IviComInstrumentCommandParser.ParseAndValidateCommand("%Value:" + this.commandDefaultFloatSpecifier.TrimStart('%') + "%", new IviComParameter[0], IviComPrimitiveType.Double, false, new IviComInstrumentCommandNumericParamTag(), new IviComInstrumentCommandNumericParamTag());
            this.CommandDefaultFloatTag = (IviComInstrumentCommandNumericParamTag)cmd.ParamTags[0];
        }

        /// <summary>
        /// Same pattern for responses. Here the specifier is parsed as a scanf token and must yield
        /// a numeric one, or the field reverts to the project default.
        /// </summary>
        private void PrepareResponseDefaultIntegerSpecifier()
        {
            try
            {
                this.ResponseDefaultIntegerFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier(this.ResponseDefaultIntegerSpecifier);
            }
            catch (Exception)
            {
                this.responseDefaultIntegerSpecifier = NimbusProjectDefaults.ResponseDefaultIntegerSpecifier;
                this.ResponseDefaultIntegerFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier(this.ResponseDefaultIntegerSpecifier);
            }

            // The parser receives fresh numeric and string tag objects. Only the first tag of the
            // result is kept, cast to the numeric kind that matches the Int32 parameter.
            var res = IviComInstrumentResponseParser.ParseAndValidateResponse("%Value:" + this.responseDefaultIntegerSpecifier.TrimStart('%') + "%", new IviComParameter[0], IviComPrimitiveType.Int32, false, new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseStringParamTag());
            this.ResponseDefaultIntegerTag = (IviComInstrumentResponseNumericParamTag)res.ParamTags[0];
        }

        /// <summary>
        /// Same as the integer response specifier, for Double values.
        /// </summary>
        private void PrepareResponseDefaultFloatSpecifier()
        {
            try
            {
                this.ResponseDefaultFloatFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier(this.ResponseDefaultFloatSpecifier);
            }
            catch (Exception)
            {
                this.responseDefaultFloatSpecifier = NimbusProjectDefaults.ResponseDefaultFloatSpecifier;
                this.ResponseDefaultFloatFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier(this.ResponseDefaultFloatSpecifier);
            }

            var res = IviComInstrumentResponseParser.ParseAndValidateResponse("%Value:" + this.responseDefaultFloatSpecifier.TrimStart('%') + "%", new IviComParameter[0], IviComPrimitiveType.Double, false, new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseStringParamTag());
            this.ResponseDefaultFloatTag = (IviComInstrumentResponseNumericParamTag)res.ParamTags[0];
        }

        /// <summary>
        /// The specifier must parse to a scanf string token. A numeric specifier fails the cast and
        /// reverts the field to the project default.
        /// </summary>
        private void PrepareResponseDefaultStringSpecifier()
        {
            try
            {
                this.ResponseDefaultStringFormat = (ScanfStringToken)ScanfParser.ParseSpecifier(this.ResponseDefaultStringSpecifier);
            }
            catch (Exception)
            {
                this.responseDefaultStringSpecifier = NimbusProjectDefaults.ResponseDefaultStringSpecifier;
                this.ResponseDefaultStringFormat = (ScanfStringToken)ScanfParser.ParseSpecifier(this.ResponseDefaultStringSpecifier);
            }

            var res = IviComInstrumentResponseParser.ParseAndValidateResponse("%Value:" + this.responseDefaultStringSpecifier.TrimStart('%') + "%", new IviComParameter[0], IviComPrimitiveType.String, false, new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseNumericParamTag(), new IviComInstrumentResponseStringParamTag());
            // The first tag is cast to the string tag kind, matching the String parameter passed
            // above.
            this.ResponseDefaultStringTag = (IviComInstrumentResponseStringParamTag)res.ParamTags[0];
        }

        /// <summary>
        /// Gets or sets the .NET driver project data.
        /// </summary>
        /// <value>
        /// The .NET driver project data.
        /// </value>
        /// <remarks>
        /// If a driver does not contain any .NET driver project data, this property is <c>null</c>.
        /// </remarks>
        public IviNetInfo IviNet { get; set; }

        /// <summary>
        /// Gets or sets the COM driver project data.
        /// </summary>
        /// <value>
        /// The COM driver project data.
        /// </value>
        /// <remarks>
        /// If a driver does not contain any COM driver project data, this property is <c>null</c>.
        /// </remarks>
        public IviComInfo IviCom { get; set; }

        /// <summary>
        /// Gets or sets the C driver project data.
        /// </summary>
        /// <value>
        /// The C driver project data.
        /// </value>
        /// <remarks>
        /// If a driver does not contain any C driver project data, this property is <c>null</c>.
        /// </remarks>
        public IviCInfo IviC { get; set; }

        /// <summary>
        /// Gets the types of software modules contained in the driver.
        /// </summary>
        /// <returns>
        /// A bitwise combination of flags indicating which software modules are available in the driver.
        /// </returns>
        public DriverTypes GetDriverTypes()
        {
            // Starts from None and ORs in one flag per non-null module. A driver with .NET and C
            // data gives IviNet | IviC; a new instance gives None.
            var driverType = DriverTypes.None;

            if (this.IviNet != null)
            {
                driverType |= DriverTypes.IviNet;
            }

            if (this.IviCom != null)
            {
                driverType |= DriverTypes.IviCom;
            }

            if (this.IviC != null)
            {
                driverType |= DriverTypes.IviC;
            }

            return driverType;
        }

        /// <summary>
        /// Gets an object used to access types defined in Microsoft .NET metadata.
        /// </summary>
        /// <value>
        /// An object used to access types defined in Microsoft .NET metadata.
        /// </value>
        /// <remarks>
        /// Types from referenced .NET assemblies (including C# class library projects
        /// contained in a driver) are also accessed through this type cache.
        /// </remarks>
        public IviNetTypeCache IviNetTypeCache { get; private set; }

        /// <summary>
        /// Gets an object used to access types defined in COM type libraries.
        /// </summary>
        /// <value>
        /// An object used to access types defined in COM type libraries.
        /// </value>
        /// <remarks>
        /// Types from imported COM type libraries are also accessed through this type cache.
        /// </remarks>
        public IviComTypeCache IviComTypeCache { get; private set; }

        /// <summary>
        /// Gets or sets the driver name.
        /// </summary>
        /// <value>
        /// The driver name.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Only null is rejected. An empty name passes here, and IsValidDriverName is the
                // check that rejects it.
                this.name = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets the name of the software module created by Nimbus.
        /// </summary>
        public virtual string SoftwareModuleName
        {
            get
            {
                // Overridable. The base returns the driver name, whereas ModuleName prefers the
                // IVI-C prefix.
                return this.Name;
            }
        }

        /// <summary>
        /// Gets the name of the driver software module.
        /// </summary>
        /// <value>
        /// The name of the driver software module.
        /// </value>
        public string ModuleName
        {
            // The null-conditional covers only IviC, so a non-null IviC needs a non-null Library.
            // A null Prefix also falls back to Name.
            get
            {
                // Driver name for IVI-C drivers is determined by the library prefix.
                return this.IviC?.Library.Prefix ?? this.Name;
            }
        }

        /// <summary>
        /// Gets the name of the 32-bit driver software module.
        /// </summary>
        public string ModuleName32
        {
            // Same rule as ModuleName; the 32-bit name carries no suffix.
            get
            {
                // Driver name for IVI-C drivers is determined by the library prefix.
                return this.IviC?.Library.Prefix ?? this.Name;
            }
        }

        /// <summary>
        /// Gets the name of the 64-bit driver software module.
        /// </summary>
        public string ModuleName64
        {
            get
            {
                // Driver name for IVI-C drivers is determined by the library prefix.
                if (this.IviC != null)
                {
                    // Example: prefix "xyz" gives "xyz64". String concatenation treats a null
                    // prefix as empty, so this gives "64" instead of falling back to Name as the
                    // other two properties do.
                    return this.IviC.Library.Prefix + "64";
                }

                return this.Name;
            }
        }

        /// <summary>
        /// Gets or sets a value identifying the driver.
        /// </summary>
        /// <value>
        /// A value identifying the driver.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the instrument manufacturer.
        /// </summary>
        /// <value>
        /// The instrument manufacturer.
        /// </value>
        public string InstrumentManufacturer
        {
            get
            {
                return this.instrumentManufacturer;
            }

            set
            {
                this.instrumentManufacturer = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the driver vendor.
        /// </summary>
        /// <value>
        /// The driver vendor.
        /// </value>
        public string Vendor { get; set; }

        /// <summary>
        /// Gets or sets the copyright string, which appears in generated programming language files.
        /// </summary>
        /// <value>
        /// The copyright string, which appears in generated programming language files.
        /// </value>
        public string Copyright
        {
            get
            {
                return this.copyright;
            }

            set
            {
                this.copyright = value ?? throw new ArgumentNullException("value");
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the instrument is SCPI compliant.
        /// </summary>
        /// <value>
        /// <c>true</c> if the instrument is SCPI compliant; <c>false</c> otherwise.
        /// </value>
        public bool ScpiCompliant { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether simulation code (which demonstrates various driver features)
        /// should be generated.
        /// </summary>
        /// <value>
        /// <c>true</c> if simulation code should be generated; <c>false</c> otherwise.
        /// </value>
        public bool GenerateSimulationCode { get; set; }

        /// <summary>
        /// Gets the IVI instrument classes.
        /// </summary>
        /// <value>
        /// A collection of <see cref="InstrumentClassInfo"/> objects.
        /// </value>
        public NamedItemCollection<InstrumentClassInfo> IviInstrumentClasses { get; private set; }

        /// <summary>
        /// Gets the repeated capabilities.
        /// </summary>
        /// <value>
        /// A collection of <see cref="RepeatedCapability"/> objects.
        /// </value>
        public NamedItemCollection<RepeatedCapability> RepeatedCapabilities { get; private set; }

        /// <summary>
        /// Gets the hardware series supported by the driver.
        /// </summary>
        /// <value>
        /// A collection of <see cref="InstrumentFamily"/> objects.
        /// </value>
        public Collection<InstrumentFamily> InstrumentFamilies { get; private set; }

        /// <summary>
        /// Indicates whether the specified item is supported by the driver.
        /// </summary>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// <c>true</c> if the driver supports the specified model or family; <c>false</c> otherwise.
        /// </returns>
        public bool IsModelOrFamilySupported(string modelOrFamily)
        {
            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // A family matches by exact, case-sensitive string equality on its name. A model
            // matches through the family's Models collection.
            return this.InstrumentFamilies.Any(p => (p.Name == modelOrFamily) || p.Models.Contains(modelOrFamily));
        }

        /// <summary>
        /// Gets or sets the instrument model defined to be the factory default of the instrument.
        /// </summary>
        /// <value>
        /// The instrument model defined to be the factory default of the instrument.
        /// </value>
        public string DefaultInstrumentModel
        {
            get
            {
                return this.defaultInstrumentModel;
            }

            set
            {
                // Not checked against the supported models; any non-null string is kept.
                this.defaultInstrumentModel = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets LXI information.
        /// </summary>
        /// <value>
        /// LXI information.
        /// </value>
        public LxiInfo Lxi { get; private set; }

        /// <summary>
        /// Gets or sets source code control information.
        /// </summary>
        /// <value>
        /// Source code control information.
        /// </value>
        public SourceCodeControl Scc { get; private set; }

        /// <summary>
        /// Gets or sets the help file support email address.
        /// </summary>
        /// <value>
        /// A valid support email address.
        /// </value>
        /// <remarks>
        /// The help file support email address can be <see cref="string.Empty"/> and is defined per project.
        /// </remarks>
        public string HelpSupportEmail
        {
            get
            {
                return this.helpSupportEmail;
            }

            set
            {
                this.helpSupportEmail = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets a comma-separated string of all supported models.
        /// </summary>
        /// <value>
        /// The supported models.
        /// </value>
        public string SupportedModels
        {
            get
            {
                // Example: families holding models A, B and C give "A,B,C". Each model is followed
                // by a comma and the trailing one is trimmed. Trim also strips commas that begin
                // the first model name or end the last one. With no models the result is an empty
                // string.
                var sb = new StringBuilder();
                foreach (var m in this.InstrumentFamilies.SelectMany(p => p.Models))
                {
                    sb.Append(m);
                    sb.Append(',');
                }

                return sb.ToString().Trim(',');
            }
        }

        /// <summary>
        /// Gets the count of supported models.
        /// </summary>
        /// <value>
        /// The count of supported models.
        /// </value>
        public int SupportedModelsCount
        {
            get
            {
                // Counts entries, so a model listed in two families counts twice, just as it
                // appears twice in SupportedModels.
                return this.InstrumentFamilies.Sum(p => p.Models.Count);
            }
        }

        /// <summary>
        /// Gets or sets the how to sign the driver assemblies.
        /// </summary>
        /// <value>
        /// The how to sign the driver assemblies.
        /// </value>
        public AssemblySigningMode AssemblySigning { get; set; }

        /// <summary>
        /// Gets or sets the public key file path.
        /// </summary>
        /// <value>
        /// The public key file path.
        /// </value>
        public string PublicKeyFilePath
        {
            get
            {
                return this.publicKeyFilePath;
            }

            set
            {
                this.publicKeyFilePath = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the private key file path.
        /// </summary>
        /// <value>
        /// The private key file path.
        /// </value>
        public string PrivateKeyFilePath
        {
            get
            {
                return this.privateKeyFilePath;
            }

            set
            {
                this.privateKeyFilePath = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets the design validation.
        /// </summary>
        /// <value>
        /// The design validation.
        /// </value>
        public DesignValidation DesignValidation { get; private set; }

        /// <summary>
        /// Gets or sets the command default integer specifier.
        /// </summary>
        /// <value>
        /// The command default integer specifier.
        /// </value>
        public string CommandDefaultIntegerSpecifier
        {
            get
            {
                return this.commandDefaultIntegerSpecifier;
            }

            set
            {
                // Assigning re-runs the parse. An unusable specifier is replaced by the project
                // default, so reading the property back may not return what was set.
                this.commandDefaultIntegerSpecifier = value ?? throw new ArgumentNullException("value");
                this.PrepareCommandDefaultIntegerSpecifier();
            }
        }

        /// <summary>
        /// Gets or sets the command default float specifier.
        /// </summary>
        /// <value>
        /// The command default float specifier.
        /// </value>
        public string CommandDefaultFloatSpecifier
        {
            get
            {
                return this.commandDefaultFloatSpecifier;
            }

            set
            {
                this.commandDefaultFloatSpecifier = value ?? throw new ArgumentNullException("value");
                // Same fallback as CommandDefaultIntegerSpecifier: the getter may afterwards
                // return the default.
                this.PrepareCommandDefaultFloatSpecifier();
            }
        }

        /// <summary>
        /// Gets or sets the command default Boolean True.
        /// </summary>
        /// <value>
        /// The command default Boolean True.
        /// </value>
        public string CommandDefaultBooleanTrue
        {
            get
            {
                return this.commandDefaultBooleanTrue;
            }

            set
            {
                // Stored without parsing; no Format or Tag depends on this value.
                this.commandDefaultBooleanTrue = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the command default Boolean False.
        /// </summary>
        /// <value>
        /// The command default Boolean False.
        /// </value>
        public string CommandDefaultBooleanFalse
        {
            get
            {
                return this.commandDefaultBooleanFalse;
            }

            set
            {
                this.commandDefaultBooleanFalse = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the response default integer specifier.
        /// </summary>
        /// <value>
        /// The response default integer specifier.
        /// </value>
        public string ResponseDefaultIntegerSpecifier
        {
            get
            {
                return this.responseDefaultIntegerSpecifier;
            }

            set
            {
                this.responseDefaultIntegerSpecifier = value ?? throw new ArgumentNullException("value");
                // Same fallback rule; the value must parse to a scanf numeric token.
                this.PrepareResponseDefaultIntegerSpecifier();
            }
        }

        /// <summary>
        /// Gets or sets the response default float specifier.
        /// </summary>
        /// <value>
        /// The response default float specifier.
        /// </value>
        public string ResponseDefaultFloatSpecifier
        {
            get
            {
                return this.responseDefaultFloatSpecifier;
            }

            set
            {
                this.responseDefaultFloatSpecifier = value ?? throw new ArgumentNullException("value");
                // Same fallback rule; the value must parse to a scanf numeric token.
                this.PrepareResponseDefaultFloatSpecifier();
            }
        }

        /// <summary>
        /// Gets or sets the response default string specifier.
        /// </summary>
        /// <value>
        /// The response default string specifier.
        /// </value>
        public string ResponseDefaultStringSpecifier
        {
            get
            {
                return this.responseDefaultStringSpecifier;
            }

            set
            {
                this.responseDefaultStringSpecifier = value ?? throw new ArgumentNullException("value");
                // Same fallback rule; the value must parse to a scanf string token.
                this.PrepareResponseDefaultStringSpecifier();
            }
        }

        /// <summary>
        /// Gets the command default integer IVI-COM tag.
        /// </summary>
        /// <value>
        /// The command default integer IVI-COM tag.
        /// </value>
        public IviComInstrumentCommandNumericParamTag CommandDefaultIntegerTag { get; private set; }

        /// <summary>
        /// Gets the command default float IVI-COM tag.
        /// </summary>
        /// <value>
        /// The command default float IVI-COM tag.
        /// </value>
        public IviComInstrumentCommandNumericParamTag CommandDefaultFloatTag { get; private set; }

        /// <summary>
        /// Gets the response default integer IVI-COM tag.
        /// </summary>
        /// <value>
        /// The response default integer IVI-COM tag.
        /// </value>
        public IviComInstrumentResponseNumericParamTag ResponseDefaultIntegerTag { get; private set; }

        /// <summary>
        /// Gets the response default float IVI-COM tag.
        /// </summary>
        /// <value>
        /// The response default float IVI-COM tag.
        /// </value>
        public IviComInstrumentResponseNumericParamTag ResponseDefaultFloatTag { get; private set; }

        /// <summary>
        /// Gets the response default string IVI-COM tag.
        /// </summary>
        /// <value>
        /// The response default string IVI-COM tag.
        /// </value>
        public IviComInstrumentResponseStringParamTag ResponseDefaultStringTag { get; private set; }

        /// <summary>
        /// Gets the command default integer VISA token.
        /// </summary>
        /// <value>
        /// The command default integer VISA token.
        /// </value>
        public PrintfNumericToken CommandDefaultIntegerFormat { get; private set; }

        /// <summary>
        /// Gets the command default float VISA token.
        /// </summary>
        /// <value>
        /// The command default float VISA token.
        /// </value>
        public PrintfNumericToken CommandDefaultFloatFormat { get; private set; }

        /// <summary>
        /// Gets the response default integer VISA token.
        /// </summary>
        /// <value>
        /// The response default integer VISA token.
        /// </value>
        public ScanfNumericToken ResponseDefaultIntegerFormat { get; private set; }

        /// <summary>
        /// Gets the response default float VISA token.
        /// </summary>
        /// <value>
        /// The response default float VISA token.
        /// </value>
        public ScanfNumericToken ResponseDefaultFloatFormat { get; private set; }

        /// <summary>
        /// Gets the response default string VISA token.
        /// </summary>
        /// <value>
        /// The response default string VISA token.
        /// </value>
        public ScanfStringToken ResponseDefaultStringFormat { get; private set; }

        /// <summary>
        /// Parses the specified raw instrument command and removes the lower-case letters outside of braces
        /// and the optional parts enclosed in square brackets.
        /// </summary>
        /// <param name="rawCommand">
        /// A raw (un-preprocessed) instrument command.
        /// </param>
        /// <returns>
        /// The instrument command without lower-case letters (unless escaped or inside braces) and without
        /// the parts enclosed in square brackets.
        /// </returns>
        public static string PreProcessScpiInstrumentCommand(string rawCommand)
        {
            // Reduces a SCPI command to its required short form. Example: "MEASure[:VOLTage]?"
            // gives "MEAS?". The upper-case letters and the "?" are kept, the lower-case letters
            // are dropped, and the bracketed part is skipped whole. Text inside braces is kept
            // unchanged, so "{abc}" stays "{abc}". The argument must not be null, because the loop
            // reads it without a check.
            var sb = new StringBuilder();
            var insideBrackets = false;
            var insideBraces = false;
            var escapedChar = false;
            // Holds the last non-blank character seen. A '[' that follows '%', even with spaces in
            // between, is then copied as an ordinary character of a format specifier instead of
            // opening an optional part. The starting value '\0' means a '[' at the very start does
            // open an optional part.
            var lastNonWhiteSpaceChar = '\0';
            foreach (var c in rawCommand)
            {
                // This test runs before the brace and escape handling. So a '[' opens an optional
                // part even inside braces or right after a backslash; only a preceding '%' stops
                // it.
                if ((c == '[') && (lastNonWhiteSpaceChar != '%'))
                {
                    insideBrackets = true;
                }
                else if ((c == ']') && insideBrackets)
                {
                    // Brackets do not nest: the first ']' ends the optional part. A ']' outside an
                    // optional part falls through to the last branch and is copied like any other
                    // non-letter.
                    insideBrackets = false;
                }
                else if (c == '{')
                {
                    // The braces themselves are copied unless they sit inside an optional part.
                    // While the flag is set, lower-case letters are kept instead of dropped.
                    insideBraces = true;
                    if (insideBrackets == false)
                    {
                        sb.Append(c);
                    }
                }
                else if (c == '}')
                {
                    insideBraces = false;
                    if (insideBrackets == false)
                    {
                        sb.Append(c);
                    }
                }
                else if (!insideBrackets)
                {
                    // A character is kept if it is inside braces, is not a letter, is upper case,
                    // or directly follows a backslash. The backslash is a non-letter, so it is
                    // always kept as well. "\a" therefore yields "\a", while a bare "a" is
                    // dropped.
                    if ((insideBraces || char.IsLetter(c) == false || char.IsUpper(c)) || escapedChar)
                    {
                        sb.Append(c);
                    }
                }

                // An escape covers only the next character. A backslash that is itself escaped
                // clears the flag, so in "\\a" the "a" is dropped.
                if (escapedChar)
                {
                    escapedChar = false;
                }
                else
                {
                    escapedChar = c == '\\';
                }

                if (!char.IsWhiteSpace(c))
                {
                    lastNonWhiteSpaceChar = c;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Finds the <see cref="InstrumentFamily"/> with the specified name.
        /// </summary>
        /// <param name="family">
        /// The family name.
        /// </param>
        /// <returns>
        /// The <see cref="InstrumentFamily"/> with the specified name or <c>null</c> if no such family exists.
        /// </returns>
        /// <remarks>
        /// Models are not allowed to be named the same as families.
        /// </remarks>
        public InstrumentFamily FindFamily(string family)
        {
            if (family == null)
            {
                throw new ArgumentNullException("family");
            }

            // SingleOrDefault throws InvalidOperationException if two families share the name, so
            // family names must be unique. The comparison is ordinal and case-sensitive.
            return this.InstrumentFamilies.SingleOrDefault(p => p.Name == family);
        }

        /// <summary>
        /// Finds the parent <see cref="InstrumentFamily"/> of the <see cref="InstrumentFamily"/> that
        /// supports the specified model.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The parent <see cref="InstrumentFamily"/> that supports the specified model or <c>null</c> if
        /// the model is not supported.
        /// </returns>
        public InstrumentFamily FindParentFamily(string model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Throws InvalidOperationException if the model is listed in more than one family, so
            // a model may belong to at most one family. Every lookup that falls back to a parent
            // family relies on this.
            return this.InstrumentFamilies.SingleOrDefault(p => p.Models.Contains(model));
        }

        /// <summary>
        /// Indicates whether the specified family is supported by the driver.
        /// </summary>
        /// <param name="family">
        /// The family.
        /// </param>
        /// <returns>
        /// <c>true</c> if the driver supports the specified family; <c>false</c> otherwise.
        /// </returns>
        public bool IsFamily(string family)
        {
            // A null name throws ArgumentNullException from FindFamily.
            return this.FindFamily(family) != null;
        }

        /// <summary>
        /// Indicates whether the specified model is supported by the driver.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// <c>true</c> if the driver supports the specified model; <c>false</c> otherwise.
        /// </returns>
        public bool IsModel(string model)
        {
            // Unlike FindParentFamily, this accepts a model listed in several families. It has no
            // null check of its own.
            return this.InstrumentFamilies.Any(p => p.Models.Contains(model));
        }

        /// <summary>
        /// Gets the name of the repeated capability from the specified base name that is guaranteed to be
        /// unique.
        /// </summary>
        /// <param name="baseName">
        /// The base name.
        /// </param>
        /// <returns>
        /// The name of the repeated capability from the specified base name that is guaranteed to
        /// be unique.
        /// </returns>
        public string GetUniqueRepCapName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            // Candidates are tested case-insensitively, so a name that differs from an existing
            // one only by case counts as taken.
            return StringUtility.GetUniqueName(baseName, p => this.FindRepCapByName(p, true) == null);
        }

        /// <summary>
        /// Finds the <see cref="RepeatedCapability"/> with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="ignoreCase">
        /// <c>true</c> to ignore case; <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// The <see cref="RepeatedCapability"/> with the specified name or <c>null</c> if no such
        /// repeated capability exists.
        /// </returns>
        public RepeatedCapability FindRepCapByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // SingleOrDefault throws InvalidOperationException when more than one entry matches.
            // With ignoreCase true, names such as "Ch" and "CH" both match.
            var cmpType = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return this.RepeatedCapabilities.SingleOrDefault(p => string.Equals(p.Name, name, cmpType));
        }

        /// <summary>
        /// Gets the default instrument class (i.e., the highest level instrument class from which all other instrument
        /// classes are derived).
        /// </summary>
        /// <returns>
        /// The default instrument class.
        /// </returns>
        public InstrumentClassInfo GetDefaultInstrumentClass()
        {
            // Returns the first class, in collection order, whose IsIviDriver is false. It returns
            // null when the collection is empty or every class is an IVI driver. Reordering the
            // collection changes the result and the symbol GetDefinedSymbols adds for it.
            InstrumentClassInfo highestClass = null;

            foreach (var cls in this.IviInstrumentClasses)
            {
                if (!cls.IsIviDriver)
                {
                    highestClass = cls;
                    break;
                }
            }

            return highestClass;
        }

        /// <summary>
        /// Gets the effective value of the specified enum instrument command map for the specified
        /// model or family.
        /// </summary>
        /// <param name="instrumentCommandMap">
        /// A model-specific collection of enum instrument command map values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified enum instrument command map.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own instrument command, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public EnumMemberInstrumentCommandInfo GetEffectiveEnumMemberCommand(ModelSpecificCollection<EnumMemberInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily)
        {
            if (instrumentCommandMap == null)
            {
                throw new ArgumentNullException("instrumentCommandMap");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Lookup order: the exact key; then, for a model, its parent family's key; then
            // string.Empty, the all-models entry. A family name with no entry of its own goes
            // straight to the all-models entry, because only models have a parent. Example: model
            // M in family F, with entries only for F and for all models, returns F's entry. Family
            // F itself returns its own entry. An unknown name returns the all-models entry.
            var info = instrumentCommandMap[modelOrFamily];
            if (info == null)
            {
                // FindFamily throws if two families share the name. FindParentFamily throws if the
                // model is in more than one family.
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        info = instrumentCommandMap[family.Name];
                    }
                }

                if (info == null)
                {
                    // No check follows. The result is whatever the map yields for string.Empty.
                    info = instrumentCommandMap[string.Empty];
                }
            }

            return info;
        }

        /// <summary>
        /// Gets the effective value of the specified method instrument command map for the specified
        /// model or family.
        /// </summary>
        /// <param name="instrumentCommandMap">
        /// A model-specific collection of method instrument command map values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified method instrument command map.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own instrument command, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public MethodInstrumentCommandInfo GetEffectiveMethodInstrumentCommand(ModelSpecificCollection<MethodInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily)
        {
            if (instrumentCommandMap == null)
            {
                throw new ArgumentNullException("instrumentCommandMap");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same lookup order as GetEffectiveEnumMemberCommand: exact key, then the parent
            // family for a model, then the all-models entry.
            var info = instrumentCommandMap[modelOrFamily];
            if (info == null)
            {
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        info = instrumentCommandMap[family.Name];
                    }
                }

                if (info == null)
                {
                    info = instrumentCommandMap[string.Empty];
                }
            }

            return info;
        }

        /// <summary>
        /// Gets the effective value of the specified property instrument command map for the specified
        /// model or family.
        /// </summary>
        /// <param name="instrumentCommandMap">
        /// A model-specific collection of property instrument command map values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified property instrument command map.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own instrument command, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public PropertyInstrumentCommandInfo GetEffectivePropertyInstrumentCommand(ModelSpecificCollection<PropertyInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily)
        {
            if (instrumentCommandMap == null)
            {
                throw new ArgumentNullException("instrumentCommandMap");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same lookup order as GetEffectiveEnumMemberCommand: exact key, then the parent
            // family for a model, then the all-models entry.
            var info = instrumentCommandMap[modelOrFamily];
            if (info == null)
            {
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        info = instrumentCommandMap[family.Name];
                    }
                }

                if (info == null)
                {
                    info = instrumentCommandMap[string.Empty];
                }
            }

            return info;
        }

        /// <summary>
        /// Gets the effective value of the specified item's supported value for the specified model or family.
        /// </summary>
        /// <param name="modelSpecificCollection">
        /// A model-specific collection of Supported values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified item's supported value.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own supported value, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public bool GetEffectiveItemSupported(ModelSpecificCollection<SupportedInfo> modelSpecificCollection, string modelOrFamily)
        {
            // Same lookup order, but with no argument checks here. Supported is read from the
            // result without a null check, so the all-models entry must exist whenever neither the
            // model nor its family has one.
            var info = modelSpecificCollection[modelOrFamily];
            if (info == null)
            {
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        info = modelSpecificCollection[family.Name];
                    }
                }

                if (info == null)
                {
                    info = modelSpecificCollection[string.Empty];
                }
            }

            return info.Supported;
        }

        /// <summary>
        /// Gets the models for which the specified item is supported.
        /// </summary>
        /// <param name="modelSpecificCollection">
        /// The model specific collection of enums.
        /// </param>
        /// <returns>
        /// An enumeration of item names for the models which support the specified item.
        /// </returns>
        /// <remarks>
        /// Unlike <see cref="GetEffectiveItemSupported"/>, each model's effective value is returned.
        /// </remarks>
        public IEnumerable<string> GetEffectiveSupportedModels(ModelSpecificCollection<SupportedInfo> modelSpecificCollection)
        {
            // This is an iterator method, so the check only runs when enumeration starts. Passing
            // null does not throw until the result is enumerated. Models come in family order, and
            // each is tested with its own effective value.
            if (modelSpecificCollection == null)
            {
                throw new ArgumentNullException("modelSpecificCollection");
            }

            foreach (var model in this.InstrumentFamilies.SelectMany(p => p.Models))
            {
                if (this.GetEffectiveItemSupported(modelSpecificCollection, model))
                {
                    yield return model;
                }
            }
        }

        /// <summary>
        /// Gets the effective value of the specified range checking information for the specified model or family.
        /// </summary>
        /// <param name="info">
        /// A model-specific collection of range checking values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified range checking information.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own range checking information, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public RangeCheckData GetEffectiveRangeCheckData(RangeCheckInfo info, string modelOrFamily)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same lookup order over the range check DataMap: exact key, then the parent family
            // for a model, then the all-models entry.
            var data = info.DataMap[modelOrFamily];
            if (data == null)
            {
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        data = info.DataMap[family.Name];
                    }
                }

                if (data == null)
                {
                    data = info.DataMap[string.Empty];
                }
            }

            return data;
        }

        /// <summary>
        /// Gets the effective value of the specified simulation data information for the specified model or family.
        /// </summary>
        /// <param name="info">
        /// A model-specific collection of simulation data values.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The effective value of the specified simulation data information.
        /// </returns>
        /// <remarks>
        /// If the specified model or family does not contain its own simulation data information, the value of the
        /// model's family is used. If that does not exist either, the value for all models ("(All Models)"
        /// in the UI) is returned.
        /// </remarks>
        public SimulationData GetEffectiveSimulationData(SimulationInfo info, string modelOrFamily)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same lookup order over the simulation DataMap: exact key, then the parent family for
            // a model, then the all-models entry.
            var data = info.DataMap[modelOrFamily];
            if (data == null)
            {
                var family = this.FindFamily(modelOrFamily);
                if (family == null)
                {
                    family = this.FindParentFamily(modelOrFamily);
                    if (family != null)
                    {
                        data = info.DataMap[family.Name];
                    }
                }

                if (data == null)
                {
                    data = info.DataMap[string.Empty];
                }
            }

            return data;
        }

        /// <summary>
        /// Indicates whether the specified .NET property or value is within the range specified by the
        /// property's range checking information.
        /// </summary>
        /// <param name="prop">
        /// The .NET property.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified value is within the range specified by the property's range
        /// checking information; <c>false</c> otherwise.
        /// </returns>
        public bool IsValueWithinRangeCheckingLimits(IviNetProperty prop, string value, string modelOrFamily)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Starts true, so a type or style that no branch below handles counts as within
            // limits. Strings, chars and enums are checked only under discrete range checking.
            // Numbers are checked under discrete and continuous range checking. Booleans and all
            // other .NET types always pass, as in the IVI-COM overload, whereas the IVI-C overload
            // returns false for other types.
            var withinLimits = true;

            if ((prop.Type == IviNetPrimitiveType.String) ||
                (prop.Type == IviNetPrimitiveType.Char) ||
                (prop.Type is IviNetEnum))
            {
                if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    // Text is matched exactly against the effective allowed values, with no
                    // rounding or case folding.
                    withinLimits = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues.Contains(value);
                }
            }
            else if (prop.Type.IsNumeric)
            {
                // Round to 14 decimal digits to get rid of the binary/decimal floating point conversion "shadow."
                var x = double.Parse(value, CultureInfo.InvariantCulture);
                // Example: "0.30000000000000004" rounds to 0.3 and so matches an allowed "0.3".
                // Only the candidate is rounded; the allowed values, Min and Max are compared as
                // parsed. Parsing with the invariant culture requires '.' as the decimal point. It
                // throws FormatException on non-numeric text, for integer types too.
                x = Math.Round(x, 14);

                if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);
                    // Starts false, so an empty allowed-value list rejects every value. Each
                    // allowed string is parsed the same way, and a non-numeric one throws.
                    withinLimits = false;
                    foreach (var item in data.AllowedValues)
                    {
                        var y = double.Parse(item, CultureInfo.InvariantCulture);

                        if (x == y)
                        {
                            withinLimits = true;
                            break;
                        }
                    }
                }
                else if (prop.RangeCheck.Style == RangeCheckStyleEx.Continuous)
                {
                    var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);

                    // Example: Min 0 exclusive with Max 10 inclusive accepts 10 and rejects 0. The
                    // max test runs only if the min test passed. A NaN value fails every
                    // comparison and is rejected.
                    if (data.MinInclusive)
                    {
                        withinLimits = x >= data.Min;
                    }
                    else
                    {
                        withinLimits = x > data.Min;
                    }

                    if (withinLimits)
                    {
                        if (data.MaxInclusive)
                        {
                            withinLimits = x <= data.Max;
                        }
                        else
                        {
                            withinLimits = x < data.Max;
                        }
                    }
                }
            }
            else if (prop.Type == IviNetPrimitiveType.Boolean)
            {
                withinLimits = true;
            }
            else
            {
                // Remaining types are never checked.
                withinLimits = true;
            }

            return withinLimits;
        }

        /// <summary>
        /// Indicates whether the specified IVI-COM property or value is within the range specified by the
        /// property's range checking information.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified value is within the range specified by the property's range
        /// checking information; <c>false</c> otherwise.
        /// </returns>
        public bool IsValueWithinRangeCheckingLimits(IviComProperty prop, string value, string modelOrFamily)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same rules and rounding as the .NET overload, with a fixed list of numeric types. A
            // type outside string, enum, those numerics and Boolean returns true, as there.
            var withinLimits = true;

            if ((prop.Type == IviComPrimitiveType.String) || (prop.Type is IviComEnum))
            {
                if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    withinLimits = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues.Contains(value);
                }
            }
            else if ((prop.Type == IviComPrimitiveType.Byte) ||
                     (prop.Type == IviComPrimitiveType.Int16) ||
                     (prop.Type == IviComPrimitiveType.Int32) ||
                     (prop.Type == IviComPrimitiveType.Int64) ||
                     (prop.Type == IviComPrimitiveType.Single) ||
                     (prop.Type == IviComPrimitiveType.Double))
            {
                // Round to 14 decimal digits to get rid of the binary/decimal floating point conversion "shadow."
                var x = double.Parse(value, CultureInfo.InvariantCulture);
                // Byte and integer values are parsed as double and rounded the same way as
                // floating-point ones.
                x = Math.Round(x, 14);

                if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);
                    withinLimits = false;
                    foreach (var item in data.AllowedValues)
                    {
                        var y = double.Parse(item, CultureInfo.InvariantCulture);

                        if (x == y)
                        {
                            withinLimits = true;
                            break;
                        }
                    }
                }
                else if (prop.RangeCheck.Style == RangeCheckStyleEx.Continuous)
                {
                    var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);

                    if (data.MinInclusive)
                    {
                        withinLimits = x >= data.Min;
                    }
                    else
                    {
                        withinLimits = x > data.Min;
                    }

                    if (withinLimits)
                    {
                        if (data.MaxInclusive)
                        {
                            withinLimits = x <= data.Max;
                        }
                        else
                        {
                            withinLimits = x < data.Max;
                        }
                    }
                }
            }
            else if (prop.Type == IviComPrimitiveType.Boolean)
            {
                withinLimits = true;
            }
            else
            {
                // Remaining types are never checked.
                withinLimits = true;
            }

            return withinLimits;
        }

        /// <summary>
        /// Indicates whether the specified IVI-C attribute or value is within the range specified by the
        /// property's range checking information.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified value is within the range specified by the attribute's range
        /// checking information; <c>false</c> otherwise.
        /// </returns>
        public bool IsValueWithinRangeCheckingLimits(IviCAttribute attr, string value, string modelOrFamily)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Same rules as the IVI-COM overload. The numeric list also includes Int8; any other
            // type outside the handled ones returns false.
            var withinLimits = true;

            if ((attr.Type == IviCPrimitiveType.String) || (attr.Type is IviCEnum))
            {
                if (attr.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    withinLimits = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily).AllowedValues.Contains(value);
                }
            }
            else if ((attr.Type == IviCPrimitiveType.Byte) ||
                     (attr.Type == IviCPrimitiveType.Int8) ||
                     (attr.Type == IviCPrimitiveType.Int16) ||
                     (attr.Type == IviCPrimitiveType.Int32) ||
                     (attr.Type == IviCPrimitiveType.Int64) ||
                     (attr.Type == IviCPrimitiveType.Real32) ||
                     (attr.Type == IviCPrimitiveType.Real64))
            {
                // Round to 14 decimal digits to get rid of the binary/decimal floating point conversion "shadow."
                var x = double.Parse(value, CultureInfo.InvariantCulture);
                // Same rounding to 14 decimal places; integer kinds are parsed as double too.
                x = Math.Round(x, 14);

                if (attr.RangeCheck.Style == RangeCheckStyleEx.Discrete)
                {
                    var data = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily);
                    withinLimits = false;
                    foreach (var item in data.AllowedValues)
                    {
                        var y = double.Parse(item, CultureInfo.InvariantCulture);

                        if (x == y)
                        {
                            withinLimits = true;
                            break;
                        }
                    }
                }
                else if (attr.RangeCheck.Style == RangeCheckStyleEx.Continuous)
                {
                    var data = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily);

                    if (data.MinInclusive)
                    {
                        withinLimits = x >= data.Min;
                    }
                    else
                    {
                        withinLimits = x > data.Min;
                    }

                    if (withinLimits)
                    {
                        if (data.MaxInclusive)
                        {
                            withinLimits = x <= data.Max;
                        }
                        else
                        {
                            withinLimits = x < data.Max;
                        }
                    }
                }
            }
            else if (attr.Type == IviCPrimitiveType.Boolean)
            {
                withinLimits = true;
            }
            else
            {
                // Remaining types are never within limits.
                withinLimits = false;
            }

            return withinLimits;
        }

        /// <summary>
        /// Gets a value which fits within the specified range constraints of the property. For types other than
        /// strings, characters, enums, numbers and Booleans, the value is determined by
        /// <see cref="GetFactoryDefaultValueForSimulatedProperty(IviNetProperty)"/>.
        /// </summary>
        /// <param name="prop">
        /// The .NET property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The value for simulation.
        /// </returns>
        public string GetValueWithinRangeCheckingLimits(IviNetProperty prop, string modelOrFamily)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // String and Char share the string rule. Numeric types are picked by IsNumeric instead
            // of a fixed list. Types that match nothing get their simulation factory default, not
            // an empty string.
            var newValue = string.Empty;

            if ((prop.Type == IviNetPrimitiveType.String) || (prop.Type == IviNetPrimitiveType.Char))
            {
                newValue = this.GetStringValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if (prop.Type is IviNetEnum)
            {
                newValue = this.GetEnumValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if (prop.Type.IsNumeric)
            {
                newValue = this.GetNumericValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if (prop.Type == IviNetPrimitiveType.Boolean)
            {
                // Booleans always get FalseInvariant, whatever the range checking says.
                newValue = GetBooleanValueWithinRangeCheckingLimits(newValue);
            }
            else
            {
                // Remaining types use factory default.
                newValue = GetFactoryDefaultValueForSimulatedProperty(prop);
            }

            return newValue;
        }

        /// <summary>
        /// Gets a value which fits within the specified range constraints of the IVI-COM property.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The value for simulation, or <see cref="string.Empty"/> for types that are not range checked.
        /// </returns>
        public string GetValueWithinRangeCheckingLimits(IviComProperty prop, string modelOrFamily)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Booleans get FalseInvariant as in the .NET overload. Every type not listed returns
            // empty.
            var newValue = string.Empty;

            if (prop.Type == IviComPrimitiveType.String)
            {
                newValue = this.GetStringValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if (prop.Type is IviComEnum)
            {
                newValue = this.GetEnumValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if ((prop.Type == IviComPrimitiveType.Byte) ||
                     (prop.Type == IviComPrimitiveType.Int16) ||
                     (prop.Type == IviComPrimitiveType.Int32) ||
                     (prop.Type == IviComPrimitiveType.Int64) ||
                     (prop.Type == IviComPrimitiveType.Single) ||
                     (prop.Type == IviComPrimitiveType.Double))
            {
                newValue = this.GetNumericValueWithinRangeCheckingLimits(prop, modelOrFamily, newValue);
            }
            else if (prop.Type == IviComPrimitiveType.Boolean)
            {
                newValue = GetBooleanValueWithinRangeCheckingLimits(newValue);
            }

            return newValue;
        }

        /// <summary>
        /// Gets a value which fits within the specified range constraints of the IVI-C attribute.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <param name="modelOrFamily">
        /// The model or family.
        /// </param>
        /// <returns>
        /// The value for simulation, or <see cref="string.Empty"/> for types that are not range checked.
        /// </returns>
        public string GetValueWithinRangeCheckingLimits(IviCAttribute attr, string modelOrFamily)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            if (modelOrFamily == null)
            {
                throw new ArgumentNullException("modelOrFamily");
            }

            // Unlike the other two overloads, a Boolean here gets an empty string through
            // GetIviCBooleanValueWithinRangeCheckingLimits. Types not listed also return empty.
            var newValue = string.Empty;

            if (attr.Type == IviCPrimitiveType.String)
            {
                newValue = this.GetStringValueWithinRangeCheckingLimits(attr, modelOrFamily, newValue);
            }
            else if (attr.Type is IviCEnum)
            {
                newValue = this.GetEnumValueWithinRangeCheckingLimits(attr, modelOrFamily, newValue);
            }
            else if ((attr.Type == IviCPrimitiveType.Byte) ||
                     (attr.Type == IviCPrimitiveType.Int8) ||
                     (attr.Type == IviCPrimitiveType.Int16) ||
                     (attr.Type == IviCPrimitiveType.Int32) ||
                     (attr.Type == IviCPrimitiveType.Int64) ||
                     (attr.Type == IviCPrimitiveType.Real32) ||
                     (attr.Type == IviCPrimitiveType.Real64))
            {
                newValue = this.GetNumericValueWithinRangeCheckingLimits(attr, modelOrFamily, newValue);
            }
            else if (attr.Type == IviCPrimitiveType.Boolean)
            {
                newValue = GetIviCBooleanValueWithinRangeCheckingLimits(newValue);
            }

            return newValue;
        }

        /// <summary>
        /// Returns <c>False</c>.
        /// </summary>
        /// <param name="newValue">
        /// The value to replace.
        /// </param>
        /// <returns>
        /// The Boolean value.
        /// </returns>
        private static string GetBooleanValueWithinRangeCheckingLimits(string newValue)
        {
            // The argument is ignored; the result is always FalseInvariant.
            return IviRangeCheckingConstants.FalseInvariant;
        }

        /// <summary>
        /// Returns <see cref="string.Empty"/>.
        /// </summary>
        /// <param name="newValue">
        /// The value to replace.
        /// </param>
        /// <returns>
        /// The Boolean value.
        /// </returns>
        private static string GetIviCBooleanValueWithinRangeCheckingLimits(string newValue)
        {
            // The argument is ignored; the result is always empty.
            return string.Empty;
        }

        /// <summary>
        /// Returns whether a continuous range holds zero, minding whether each end is inclusive.
        /// </summary>
        private static bool ContinuousRangeContainsZero(RangeCheckData data)
        {
            return (data.MinInclusive ? data.Min <= 0 : data.Min < 0) && (data.MaxInclusive ? data.Max >= 0 : data.Max > 0);
        }

        /// <summary>
        /// Gets a numeric value which fits within the specified range constraints of the property: the first
        /// allowed discrete value, or a value within the continuous range.
        /// </summary>
        /// <param name="prop">
        /// The .Net property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetNumericValueWithinRangeCheckingLimits(IviNetProperty prop, string modelOrFamily, string newValue)
        {
            // Starts at "0", which is returned for any style other than Discrete and Continuous.
            // Discrete takes the first allowed value's text as stored, without parsing it, so the
            // list must not be empty.
            newValue = "0";
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues[0];
            }
            else if (prop.RangeCheck.Style == RangeCheckStyleEx.Continuous)
            {
                var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);
                double newValueDouble = 0;
                // Priority: zero when the range contains it; then an inclusive Min; then an inclusive
                // Max; then the midpoint of a finite range; then one step inside an infinite end.
                // Examples: [5, 10] gives 5, (5, 10] gives 10, (5, 10) gives 7.5, (-inf, -3) gives
                // -4, and (3, +inf) gives 4.
                if (ContinuousRangeContainsZero(data))
                {
                    // Zero is in the range
                    newValueDouble = 0;
                }
                else if (data.MinInclusive)
                {
                    // Use the min, since it is inclusive
                    newValueDouble = data.Min;
                }
                else if (data.MaxInclusive)
                {
                    // Use the max, since it is inclusive
                    newValueDouble = data.Max;
                }
                else if ((data.Min != double.NegativeInfinity) && (data.Max != double.PositiveInfinity))
                {
                    // Find the center for the inclusive or exclusive range.
                    newValueDouble = data.Min + ((data.Max - data.Min) / 2);
                }
                else if (data.Min == double.NegativeInfinity)
                {
                    // Example: an exclusive Max of -3 gives -4.
                    newValueDouble = data.Max - 1;
                }
                else if (data.Max == double.PositiveInfinity)
                {
                    newValueDouble = data.Min + 1;
                }

                // "R" formatting makes the text parse back to the same double; 7.5 gives "7.5".
                // Other numeric types are cast to int, which truncates toward zero: 7.5 becomes 7
                // and -2.5 becomes -2.
                if ((prop.Type == IviNetPrimitiveType.Single) || (prop.Type == IviNetPrimitiveType.Double))
                {
                    newValue = newValueDouble.ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    newValue = ((int)newValueDouble).ToString(CultureInfo.InvariantCulture);
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets a numeric value which fits within the specified range constraints of the property: the first
        /// allowed discrete value, or a value within the continuous range.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetNumericValueWithinRangeCheckingLimits(IviComProperty prop, string modelOrFamily, string newValue)
        {
            // Same choices as the .NET overload. "0" is returned for styles that are neither
            // discrete nor continuous, and the discrete list must not be empty.
            newValue = "0";
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues[0];
            }
            else if (prop.RangeCheck.Style == RangeCheckStyleEx.Continuous)
            {
                var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);
                double newValueDouble = 0;
                if (ContinuousRangeContainsZero(data))
                {
                    // Zero is in the range
                    newValueDouble = 0;
                }
                else if (data.MinInclusive)
                {
                    // Use the min, since it is inclusive
                    newValueDouble = data.Min;
                }
                else if (data.MaxInclusive)
                {
                    // Use the max, since it is inclusive
                    newValueDouble = data.Max;
                }
                else if ((data.Min != double.NegativeInfinity) && (data.Max != double.PositiveInfinity))
                {
                    // Find the center for the inclusive or exclusive range.
                    newValueDouble = data.Min + ((data.Max - data.Min) / 2);
                }
                else if (data.Min == double.NegativeInfinity)
                {
                    newValueDouble = data.Max - 1;
                }
                else if (data.Max == double.PositiveInfinity)
                {
                    newValueDouble = data.Min + 1;
                }

                // Only Single and Double keep a fraction; the integer kinds are truncated toward
                // zero by the int cast.
                if ((prop.Type == IviComPrimitiveType.Single) || (prop.Type == IviComPrimitiveType.Double))
                {
                    newValue = newValueDouble.ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    newValue = ((int)newValueDouble).ToString(CultureInfo.InvariantCulture);
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets a numeric value which fits within the specified range constraints of the attribute: the first
        /// allowed discrete value, or a value within the continuous range.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetNumericValueWithinRangeCheckingLimits(IviCAttribute attr, string modelOrFamily, string newValue)
        {
            // Same choices as the .NET overload. "0" is returned for styles that are neither
            // discrete nor continuous, and the discrete list must not be empty.
            newValue = "0";
            if (attr.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily).AllowedValues[0];
            }
            else if (attr.RangeCheck.Style == RangeCheckStyleEx.Continuous)
            {
                var data = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily);
                double newValueDouble = 0;
                if (ContinuousRangeContainsZero(data))
                {
                    // Zero is in the range
                    newValueDouble = 0;
                }
                else if (data.MinInclusive)
                {
                    // Use the min, since it is inclusive
                    newValueDouble = data.Min;
                }
                else if (data.MaxInclusive)
                {
                    // Use the max, since it is inclusive
                    newValueDouble = data.Max;
                }
                else if ((data.Min != double.NegativeInfinity) && (data.Max != double.PositiveInfinity))
                {
                    // Find the center for the inclusive or exclusive range.
                    newValueDouble = data.Min + ((data.Max - data.Min) / 2);
                }
                else if (data.Min == double.NegativeInfinity)
                {
                    newValueDouble = data.Max - 1;
                }
                else if (data.Max == double.PositiveInfinity)
                {
                    newValueDouble = data.Min + 1;
                }

                // Only Real32 and Real64 keep a fraction; the other numeric kinds are truncated
                // toward zero by the int cast.
                if ((attr.Type == IviCPrimitiveType.Real32) || (attr.Type == IviCPrimitiveType.Real64))
                {
                    newValue = newValueDouble.ToString("R", CultureInfo.InvariantCulture);
                }
                else
                {
                    newValue = ((int)newValueDouble).ToString(CultureInfo.InvariantCulture);
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first enum member allowed by the range checking constraints, or the first enum member
        /// if range checking is not discrete.
        /// </summary>
        /// <param name="prop">
        /// The .Net property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetEnumValueWithinRangeCheckingLimits(IviNetProperty prop, string modelOrFamily, string newValue)
        {
            // Members[0] requires the enum to have at least one member. Under discrete checking,
            // the result is the first member in declaration order whose name is allowed. If no
            // member is allowed, it stays the first member.
            var propEnum = (IviNetEnum)prop.Type;

            // Initialize with the first value in case range checking doesn't restrict.
            newValue = propEnum.Members[0].Name;

            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);

                foreach (var allowedValue in propEnum.Members)
                {
                    if (data.AllowedValues.Contains(allowedValue.Name))
                    {
                        newValue = allowedValue.Name;
                        break;
                    }
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first enum member allowed by the range checking constraints, or the first enum member
        /// if range checking is not discrete.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetEnumValueWithinRangeCheckingLimits(IviComProperty prop, string modelOrFamily, string newValue)
        {
            // Same rule as the .NET overload: the enum needs a member, and the first allowed
            // member in declaration order wins.
            var propEnum = (IviComEnum)prop.Type;

            // Initialize with the first value in case range checking doesn't restrict.
            newValue = propEnum.Members[0].Name;

            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                var data = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily);

                foreach (var allowedValue in propEnum.Members)
                {
                    if (data.AllowedValues.Contains(allowedValue.Name))
                    {
                        newValue = allowedValue.Name;
                        break;
                    }
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first enum member allowed by the range checking constraints, or the first enum member
        /// if range checking is not discrete.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetEnumValueWithinRangeCheckingLimits(IviCAttribute attr, string modelOrFamily, string newValue)
        {
            // Same rule as the .NET overload: the enum needs a member, and the first allowed
            // member in declaration order wins.
            var propEnum = (IviCEnum)attr.Type;

            // Initialize with the first value in case range checking doesn't restrict.
            newValue = propEnum.Members[0].Name;

            if (attr.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                var data = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily);

                foreach (var allowedValue in propEnum.Members)
                {
                    if (data.AllowedValues.Contains(allowedValue.Name))
                    {
                        newValue = allowedValue.Name;
                        break;
                    }
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first allowed string value, or <see cref="string.Empty"/> if range checking is not discrete.
        /// </summary>
        /// <param name="prop">
        /// The .Net property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetStringValueWithinRangeCheckingLimits(IviNetProperty prop, string modelOrFamily, string newValue)
        {
            // Discrete checking returns the first allowed value and needs a non-empty list. Any
            // other style returns empty.
            newValue = string.Empty;
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues[0];
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first allowed string value, or <see cref="string.Empty"/> if range checking is not discrete.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetStringValueWithinRangeCheckingLimits(IviComProperty prop, string modelOrFamily, string newValue)
        {
            newValue = string.Empty;
            if (prop.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(prop.RangeCheck, modelOrFamily).AllowedValues[0];
            }

            return newValue;
        }

        /// <summary>
        /// Gets the first allowed string value, or <see cref="string.Empty"/> if range checking is not discrete.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <param name="modelOrFamily">
        /// The specific model of hardware.
        /// </param>
        /// <param name="newValue">
        /// Output value.
        /// </param>
        /// <returns>
        /// Output value.
        /// </returns>
        private string GetStringValueWithinRangeCheckingLimits(IviCAttribute attr, string modelOrFamily, string newValue)
        {
            newValue = string.Empty;
            if (attr.RangeCheck.Style == RangeCheckStyleEx.Discrete)
            {
                newValue = this.GetEffectiveRangeCheckData(attr.RangeCheck, modelOrFamily).AllowedValues[0];
            }

            return newValue;
        }

        /// <summary>
        /// Gets the factory default value for the specified .NET property when a driver is in simulation.
        /// </summary>
        /// <param name="prop">
        /// The .NET property.
        /// </param>
        /// <returns>
        /// The factory default value for the specified .NET property when a driver is in simulation.
        /// </returns>
        public static string GetFactoryDefaultValueForSimulatedProperty(IviNetProperty prop)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            // The table is rebuilt on every call, and keys are matched against the type's
            // NamespaceQualifiedName. ToShortDateString and decimal.ToString use the current
            // culture, so those default texts can differ between machines. The Char entry is a
            // verbatim string: the two characters backslash and zero, not a NUL character.
            var nameToDefault = new Dictionary<string, string>
            {
                { IviNetSimulatableTypeNames.Boolean, IviRangeCheckingConstants.FalseInvariant },
                { IviNetSimulatableTypeNames.SByte, "0" },
                { IviNetSimulatableTypeNames.Byte, "0" },
                { IviNetSimulatableTypeNames.Int16, "0" },
                { IviNetSimulatableTypeNames.UInt16, "0" },
                { IviNetSimulatableTypeNames.Int32, "0" },
                { IviNetSimulatableTypeNames.UInt32, "0" },
                { IviNetSimulatableTypeNames.Int64, "0" },
                { IviNetSimulatableTypeNames.UInt64, "0" },
                { IviNetSimulatableTypeNames.Single, "0" },
                { IviNetSimulatableTypeNames.Double, "0" },
                { IviNetSimulatableTypeNames.Char, @"\0" },
                { IviNetSimulatableTypeNames.DateTime, default(DateTime).ToShortDateString() },
                { IviNetSimulatableTypeNames.Decimal, decimal.Zero.ToString() },
                { IviNetSimulatableTypeNames.TimeSpan, default(TimeSpan).ToString() },
                { IviNetSimulatableTypeNames.Guid, default(Guid).ToString() },
                { IviNetSimulatableTypeNames.IntPtr, IntPtr.Zero.ToString() },
                { IviNetSimulatableTypeNames.UIntPtr, UIntPtr.Zero.ToString() },
                { IviNetSimulatableTypeNames.PrecisionDateTime, string.Empty },
                { IviNetSimulatableTypeNames.PrecisionTimeSpan, default(TimeSpan).ToString() },
                { IviNetSimulatableTypeNames.SelfTestResult, "10 \"EVENT OVERFLOW;0\"" },
                { IviNetSimulatableTypeNames.ErrorQueryResult, "10 \"EVENT OVERFLOW;0\"" },
                { IviNetSimulatableTypeNames.LockManager, "Nimbus.Net.Low.Framework.LockManager" },
                { IviNetSimulatableTypeNames.Waveform, "Generic.Doubles.0.0.1.0" },
                { IviNetSimulatableTypeNames.Spectrum, "Generic.Doubles.Int32.Int32.Double.0.Hz.false" },
                { IviNetSimulatableTypeNames.Band, "Generic.Doubles.Int32.Int32.Double.0.Hz.false" },
                { IviNetSimulatableTypeNames.MinMaxWaveform, "Generic.Doubles.MinMax.0.0.1.0" },
                { IviNetSimulatableTypeNames.MarkerInfo, "Generic.Double" },
                { IviNetSimulatableTypeNames.FrequencyGain, "Generic.Doubles.Int32.Int32.Double.0.dB.false" },
                { IviNetSimulatableTypeNames.FrequencyPower, "Generic.Doubles.Int32.Int32.Double.0.dBm.false" }
            };

            var defaultValue = string.Empty;
            // On a miss, TryGetValue sets defaultValue to null. Enums then take their first
            // member's name. Every other unmatched type reaches the final ?? as null and returns
            // empty, as does an enum with no members.
            if (!nameToDefault.TryGetValue(prop.Type.NamespaceQualifiedName, out defaultValue))
            {
                var propEnum = prop.Type as IviNetEnum;
                if (propEnum != null)
                {
                    var member = propEnum.Members.FirstOrDefault();
                    defaultValue = member != null ? member.Name : string.Empty;
                }
            }

            return defaultValue ?? string.Empty;
        }

        /// <summary>
        /// Gets the factory default value for the specified IVI-COM property when a driver is in simulation.
        /// </summary>
        /// <param name="prop">
        /// The IVI-COM property.
        /// </param>
        /// <returns>
        /// The factory default value for the specified IVI-COM property when a driver is in simulation.
        /// </returns>
        public static string GetFactoryDefaultValueForSimulatedProperty(IviComProperty prop)
        {
            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            // Properties that cannot be simulated get an empty string before the type is examined.
            if (prop.CanSimulate == false)
            {
                return string.Empty;
            }

            // Enums take their first member's name, or an empty string if they have no members.
            var propEnum = prop.Type as IviComEnum;
            if (propEnum != null)
            {
                var member = propEnum.Members.FirstOrDefault();
                if (member == null)
                {
                    return string.Empty;
                }

                return member.Name;
            }

            // Matched on the type's short Name, unlike the namespace-qualified lookup in the .NET
            // overload. The three string kinds share "0", and every unlisted type returns empty.
            var typeName = prop.Type.Name;
            switch (typeName)
            {
                case IviComNativeTypeDefNames.BSTR:
                case IviComNativeTypeDefNames.LPSTR:
                case IviComNativeTypeDefNames.LPWSTR:
                    return "0";
                case IviComNativeTypeDefNames.CST:
                    return string.Empty;
                case IviComNativeTypeDefNames.NimbusError:
                    return IviRangeCheckingConstants.FalseInvariant;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the factory default value for the specified IVI-C attribute when a driver is in simulation.
        /// </summary>
        /// <param name="attr">
        /// The IVI-C attribute.
        /// </param>
        /// <returns>
        /// The factory default value for the specified IVI-C attribute when a driver is in simulation.
        /// </returns>
        public static string GetFactoryDefaultValueForSimulatedAttribute(IviCAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException("attr");
            }

            // Same order of tests as the IVI-COM overload: simulatable first, then enum, then the
            // type name.
            if (attr.CanSimulate == false)
            {
                return string.Empty;
            }

            var attrEnum = attr.Type as IviCEnum;
            if (attrEnum != null)
            {
                var member = attrEnum.Members.FirstOrDefault();
                if (member == null)
                {
                    return string.Empty;
                }

                return member.Name;
            }

            // The two string kinds give "0"; ViBuf and every unlisted type give an empty string.
            var typeName = attr.Type.Name;
            switch (typeName)
            {
                case IviCNativeTypeDefNames.ViString:
                case IviCNativeTypeDefNames.ViRsrc:
                    return "0";
                case IviCNativeTypeDefNames.ViBuf:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Removes attributes from <see cref="IviC"/> class drivers to make them compatible with other drivers.
        /// </summary>
        public void RemoveIviCClassDriverAttributes()
        {
            // Each name is looked up once, and names not present are skipped. IviC must be
            // non-null, because it is dereferenced without a check.
            var removeAttrs = new[] { "RepCapIdentifier", "QueryInstrStatus", "RangeCheckingEnabled", "DriverRevision", "InstrumentManufacturer", "InstrumentModel", "InstrumentFirmwareRevision", "Identifier" };
            foreach (var name in removeAttrs)
            {
                var attr = this.IviC.Library.FindAttributeByName(name, false);
                if (attr != null)
                {
                    // The parent branch is kept in a local, so the emptiness test and the removal
                    // act on the branch the attribute came from. Only that branch is pruned; if
                    // its own parent becomes empty, that parent stays.
                    var branch = attr.ParentBranch;
                    attr.ParentBranch.Attributes.Remove(attr);
                    if (branch.IsEmpty)
                    {
                        branch.ParentBranch.Branches.Remove(branch);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of symbols that are applicable to the driver.
        /// </summary>
        /// <returns>
        /// The symbols.
        /// </returns>
        public string[] GetDefinedSymbols()
        {
            // Symbols come in a fixed order: IVI-C, IVI-COM, multi-channel, LXI with its feature
            // flags, then the instrument class. Each group adds either a positive or a negative
            // symbol, except IVI-COM, which adds nothing when there is no COM data.
            var list = new List<string>();
            if (this.IviC != null)
            {
                list.Add(NimbusProjectDefinedSymbols.IviCClass);
            }
            else
            {
                list.Add(NimbusProjectDefinedSymbols.NotIviCClass);
            }

            if (this.IviCom != null)
            {
                // With COM data present, the symbol depends on MatlabWrapperEnabled, not just on
                // the data existing.
                if (this.IviCom.MatlabWrapperEnabled)
                {
                    list.Add(NimbusProjectDefinedSymbols.IviComClass);
                }
                else
                {
                    list.Add(NimbusProjectDefinedSymbols.NotIviComClass);
                }
            }

            // Any repeated capability, even a single one, marks the driver as multi-channel.
            if (this.RepeatedCapabilities.Count > 0)
            {
                list.Add(NimbusProjectDefinedSymbols.MultiChannel);
            }
            else
            {
                list.Add(NimbusProjectDefinedSymbols.NotMultiChannel);
            }

            // Feature symbols are added only for a conformant driver, one per set capability flag.
            // A non-conformant driver gets NotLxi whatever its Capabilities hold.
            if (this.Lxi.IsConformant)
            {
                list.Add(NimbusProjectDefinedSymbols.Lxi);

                // Feature conformance symbols.
                if (this.Lxi.Capabilities.HasFlag(LxiCapabilities.ClockSynchronization))
                {
                    list.Add(NimbusProjectDefinedSymbols.Lxi_ClockSynchronization);
                }

                if (this.Lxi.Capabilities.HasFlag(LxiCapabilities.EventLogs))
                {
                    list.Add(NimbusProjectDefinedSymbols.Lxi_EventLogs);
                }

                if (this.Lxi.Capabilities.HasFlag(LxiCapabilities.EventMessaging))
                {
                    list.Add(NimbusProjectDefinedSymbols.Lxi_EventMessaging);
                }

                if (this.Lxi.Capabilities.HasFlag(LxiCapabilities.TimestampedData))
                {
                    list.Add(NimbusProjectDefinedSymbols.Lxi_TimestampedData);
                }

                if (this.Lxi.Capabilities.HasFlag(LxiCapabilities.WiredTriggerBus))
                {
                    list.Add(NimbusProjectDefinedSymbols.Lxi_WiredTriggerBus);
                }
            }
            else
            {
                list.Add(NimbusProjectDefinedSymbols.NotLxi);
            }

            var ivi = this.GetDefaultInstrumentClass();
            if (ivi != null)
            {
                // The class's own name becomes a symbol, followed by NotGenIviClass. With no
                // default class, only NotIviClass is added.
                list.Add(ivi.Name);
                list.Add(NimbusProjectDefinedSymbols.NotGenIviClass);
            }
            else
            {
                list.Add(NimbusProjectDefinedSymbols.NotIviClass);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Indicates whether the specified name is a valid driver name.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// <c>true</c> if the name is a valid driver name; <c>false</c> otherwise.
        /// </returns>
        /// <remarks>
        /// The specified name is invalid if it is empty, starts with a non-alphabetical character,
        /// or contains characters that are not alphabetical or digits.
        /// </remarks>
        public static bool IsValidDriverName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Examples: "Ab3" is valid; "", "3Ab" and "A_b" are not. char.IsLetter and
            // char.IsLetterOrDigit accept any Unicode letter or digit, so names such as "Äb" pass.
            if (name.Length == 0)
            {
                return false;
            }

            if (!char.IsLetter(name[0]))
            {
                return false;
            }

            for (var i = 1; i < name.Length; i++)
            {
                if (!char.IsLetterOrDigit(name[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates references to data contained in the <see cref="DriverBase"/> to allow documentation interlinking
        /// to work. This method should be run after a driver is created or loaded from an XML project file.
        /// </summary>
        /// <remarks>
        /// <b><see cref="DriverBase"/> inheritors must call this base implementation.</b>
        /// </remarks>
        [Conditional("DEBUG")]
        public virtual void Validate()
        {
            // The Conditional attribute drops calls to this method from callers compiled without
            // DEBUG. Each check only reads a property into an unused local. The only effect is
            // whatever those getters do; nothing is asserted.
            if (this.IviNet != null)
            {
                bool x = this.IviNet.Assembly != null;
            }

            if (this.IviCom != null)
            {
                bool x = this.IviCom.TypeLib != null;
            }

            if (this.IviC != null)
            {
                bool x = this.IviC.Library != null;
            }
        }

        /// <summary>
        /// Gets the project kind. This value is derived from the driver type.
        /// </summary>
        /// <value>
        /// The project kind.
        /// </value>
        public abstract string ProjectKind { get; }

        /// <summary>
        /// Loads the driver's data from the specified XML string.
        /// </summary>
        /// <param name="xml">
        /// A string containing XML data.
        /// </param>
        /// <returns>
        /// The loaded driver.
        /// </returns>
        public abstract DriverBase LoadFromXml(string xml);

        /// <summary>
        /// Save the driver's data to an XML string.
        /// </summary>
        /// <returns>
        /// The XML string.
        /// </returns>
        public abstract string SaveToXml();
    }
}

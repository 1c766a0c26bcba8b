using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Linq;
using System.Text;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.IviDriver.ObjectModel.IviC;
using ZennoVex.IviDriver.ObjectModel.VisaNet;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel
{
	/// <summary>
	/// Abstract model of a driver project that is shared by every project kind. Derived classes
	/// supply ProjectKind and the XML round trip, and everything else here works on the common
	/// state. The debugger display shows BaseName, which is the same value as ProjectName.
	/// </summary>
	[DebuggerDisplay( "\\{BaseName = {BaseName}}" )]
	public abstract class DriverBase
	{
		// information common to all project types
		private string						m_baseName;
		/// <summary>
		/// Each new instance starts with its own random id from Guid.NewGuid; the ProjectId setter
		/// can overwrite it, for example with a stored id.
		/// </summary>
		private Guid						m_projectId;
		private string						m_driverVendor;
		private string						m_instrManufacturer;
		private string						m_copyright;
		private bool						m_scpiCompliant;
		/// <summary>
		/// Both named collections get each item's key from its Name, through the delegates passed
		/// to them in the constructor.
		/// </summary>
		private NamedItemCollection<IviInstrumentClassInfo>	m_instrClasses;
		private NamedItemCollection<RepeatedCapability>		m_repeatedCapabilities;
		/// <summary>
		/// Each family holds a list of model names. Lookups by model search these lists, and
		/// FindParentFamily only finds a model that is listed by exactly one family.
		/// </summary>
		private Collection<InstrumentFamily>	m_instrFamilies;
		private string						m_defaultInstrModel;
		private LxiInfo						m_lxi;
		private SourceCodeControl			m_scc;
		private string						m_helpSupportEmail;
		private AssemblySigningMode			m_assemblySigning;
		private string						m_publicKeyFilePath;
		private string						m_privateKeyFilePath;
		private DesignValidation			m_documentationValidation;
		private ProjectView					m_masterView;
		/// <summary>
		/// The default command and response numeric formats are kept as triples: the specifier
		/// text, the parsed printf or scanf token, and the parameter tag taken from a sample
		/// command or response. Only the specifier has a public setter, and the token and tag are
		/// rebuilt from it by the matching Create helper.
		/// </summary>
		private string    					m_cmdDefIntSpec;
		private InstrumentCommandNumericParamTag	m_cmdDefIntTag;
		private PrintfNumericToken			m_cmdDefIntFmt;
		private string    					m_cmdDefFloatSpec;
		private InstrumentCommandNumericParamTag	m_cmdDefFloatTag;
		private PrintfNumericToken			m_cmdDefFloatFmt;
		private string    					m_cmdDefBoolTrue;
		private string    					m_cmdDefBoolFalse;
		private string    					m_respDefIntSpec;
		private InstrumentResponseNumericParamTag	m_respDefIntTag;
		private ScanfNumericToken			m_respDefIntFmt;
		private string    					m_respDefFloatSpec;
		private InstrumentResponseNumericParamTag	m_respDefFloatTag;
		private ScanfNumericToken			m_respDefFloatFmt;

		/// <summary>
		/// Implemented by each concrete project kind. LoadFromXml returns a DriverBase, so whether
		/// it fills this instance or makes a new one is up to the derived class.
		/// </summary>
		public abstract string				ProjectKind								{  get;  }

		public abstract DriverBase			LoadFromXml( string xml );
		public abstract string				SaveToXml();

		/// <summary>
		/// Convenience constructor that gives the project its own new .NET and COM type caches.
		/// </summary>
		protected DriverBase()
			: this( new IviNetTypeCache(), new IviComTypeCache() )
		{
		}
		/// <summary>
		/// Both caches are required and stay fixed for the life of the object, because their
		/// setters are private and are only called here. The body then gives every string property
		/// an empty string rather than null, marks the project SCPI compliant, makes the .NET view
		/// the master view and builds the four default numeric formats.
		/// </summary>
		protected DriverBase( IviNetTypeCache iviNetTypeCache, IviComTypeCache iviComTypeCache )
		{
			if ( iviNetTypeCache == null )
				throw new ArgumentNullException();
			if ( iviComTypeCache == null )
				throw new ArgumentNullException();
			IviNetTypeCache = iviNetTypeCache;
			IviComTypeCache = iviComTypeCache;

			// initialize public properties
			m_baseName = string.Empty;
			m_projectId = Guid.NewGuid();
			m_instrManufacturer = string.Empty;
			m_driverVendor = string.Empty;
			m_copyright = string.Empty;
			m_scpiCompliant = true;
			m_instrFamilies = new Collection<InstrumentFamily>();
			m_defaultInstrModel = string.Empty;
			// The key delegates are fixed here, and the private setters on the collection
			// properties keep them from being swapped out later.
			m_instrClasses = new NamedItemCollection<IviInstrumentClassInfo>( delegate( IviInstrumentClassInfo item ) { return item.Name; } );
			m_repeatedCapabilities = new NamedItemCollection<RepeatedCapability>( delegate( RepeatedCapability item ) { return item.Name; } );
			m_lxi = new LxiInfo();
			m_scc = new SourceCodeControl();
			m_helpSupportEmail = string.Empty;
			m_assemblySigning = AssemblySigningMode.FullWithNimbusTempKey;
			m_publicKeyFilePath = string.Empty;
			m_privateKeyFilePath = string.Empty;
			m_documentationValidation = new DesignValidation();

			// initialize private members
			m_masterView = ProjectView.IviNet;
			// Each specifier field must be assigned before its Create helper runs, because the
			// helper reads the specifier back through the public property; calling the helper
			// first would hand a null specifier to the parser.
			m_cmdDefIntSpec = "ld";
			CreateCommandIntegerFormat();
			m_cmdDefFloatSpec = "lf";
			CreateCommandFloatFormat();
			m_cmdDefBoolTrue = "\"\"";
			m_cmdDefBoolFalse = "0";
			m_respDefIntSpec = "ld";
			CreateResponseIntegerFormat();
			m_respDefFloatSpec = "lf";
			CreateResponseFloatFormat();
		}
		/// <summary>
		/// Builds the integer command default in two steps. First the specifier alone is parsed
		/// into a printf token. Then a one-parameter command string made from the specifier is
		/// parsed and validated for an Int32 parameter, and the tag at index 0 is kept. Any
		/// exception from either parser propagates to the constructor or to the
		/// CommandDefaultIntegerSpecifier setter.
		/// </summary>
		private void CreateCommandIntegerFormat()
		{
			CommandDefaultIntegerFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier( CommandDefaultIntegerSpecifier );
			
			InstrumentCommandSpecifier defIntCmd = InstrumentCommandParser.ParseAndValidateCommand( "%s" + CommandDefaultIntegerSpecifier + ";",
				new IviComParameter[] {  }, IviComPrimitiveType.Int32, false, new InstrumentCommandNumericParamTag(), new InstrumentCommandNumericParamTag() );
			CommandDefaultIntegerTag = (InstrumentCommandNumericParamTag)defIntCmd.ParamTags[ 0 ];
		}
		/// <summary>
		/// Same two steps as the integer command helper, with the sample command validated for a
		/// Double parameter.
		/// </summary>
		private void CreateCommandFloatFormat()
		{
			CommandDefaultFloatFormat = (PrintfNumericToken)PrintfParser.ParseSpecifier( CommandDefaultFloatSpecifier );

			InstrumentCommandSpecifier defFloatCmd = InstrumentCommandParser.ParseAndValidateCommand( "%s" + CommandDefaultFloatSpecifier + ";",
				new IviComParameter[] {  }, IviComPrimitiveType.Double, false, new InstrumentCommandNumericParamTag(), new InstrumentCommandNumericParamTag() );
			CommandDefaultFloatTag = (InstrumentCommandNumericParamTag)defFloatCmd.ParamTags[ 0 ];
		}
		/// <summary>
		/// Response counterpart of the integer command helper: the specifier is parsed as a scanf
		/// token and the sample response is validated for an Int32.
		/// </summary>
		private void CreateResponseIntegerFormat()
		{
			ResponseDefaultIntegerFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier( ResponseDefaultIntegerSpecifier );

			InstrumentResponseSpecifier defIntResp = InstrumentResponseParser.ParseAndValidateResponse(
				"%s" + ResponseDefaultIntegerSpecifier + ";", new IviComParameter[] {  }, IviComPrimitiveType.Int32,
				false, new InstrumentResponseNumericParamTag(), new InstrumentResponseNumericParamTag() );
			ResponseDefaultIntegerTag = (InstrumentResponseNumericParamTag)defIntResp.ParamTags[ 0 ];
		}
		/// <summary>
		/// Float response helper; it works like the integer one but validates the sample response
		/// for a Double.
		/// </summary>
		private void CreateResponseFloatFormat()
		{
			ResponseDefaultFloatFormat = (ScanfNumericToken)ScanfParser.ParseSpecifier( ResponseDefaultFloatSpecifier );

			InstrumentResponseSpecifier defFloatResp = InstrumentResponseParser.ParseAndValidateResponse(
				"%s" + ResponseDefaultFloatSpecifier + ";", new IviComParameter[] {  }, IviComPrimitiveType.Double,
				false, new InstrumentResponseNumericParamTag(), new InstrumentResponseNumericParamTag() );
			ResponseDefaultFloatTag = (InstrumentResponseNumericParamTag)defFloatResp.ParamTags[ 0 ];
		}

		public ProjectView							MasterView								{  get { return m_masterView; }  set { m_masterView = value; }  }

		/// <summary>
		/// Each of the three technology descriptions is optional. A null value means the project
		/// has no description of that driver type, and GetDriverTypes, ModuleName,
		/// AddStandardIviComErrors and GetDefinedSymbols all test for it.
		/// </summary>
		public IviNetInfo							IviNet									{  get;  set;  }
		public IviComInfo							IviCom									{  get;  set;  }
		public IviCInfo								IviC									{  get;  set;  }
		/// <summary>
		/// Combines one flag for each non-null technology description. Example: with IviNet and
		/// IviC set and IviCom null, the result is IviNet | IviC; with none set it stays
		/// DriverTypes.None.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate" )]
		public DriverTypes							GetDriverTypes()
		{
			DriverTypes types = DriverTypes.None;
			if ( IviNet != null )
				types |= DriverTypes.IviNet;
			if ( IviCom != null )
				types |= DriverTypes.IviCom;
			if ( IviC != null )
				types |= DriverTypes.IviC;
			return types;
		}

		/// <summary>
		/// Set only by the constructor. AddStandardIviNetConstructors reads InherentTypes.LockType
		/// from the .NET cache of the driver it is given.
		/// </summary>
		public IviNetTypeCache						IviNetTypeCache							{  get;  private set;  }
		public IviComTypeCache						IviComTypeCache							{  get;  private set;  }

		// accessor methods for Properties
		public string								ProjectName								{  get { return m_baseName; }  set { if ( value == null ) throw new ArgumentNullException();  m_baseName = value; }  }
		/// <summary>
		/// Read-only alias of ProjectName, whose setter rejects null; the constructor's default is
		/// an empty string.
		/// </summary>
		public string								BaseName								{  get { return ProjectName; }  }
		/// <summary>
		/// Virtual so that a derived project can name its software module differently; by default
		/// it is the base name.
		/// </summary>
		public virtual string						SoftwareModuleName						{  get { return BaseName; }  }
		/// <summary>
		/// When a C description exists, the module name is the C library prefix instead of the
		/// project name.
		/// </summary>
		public string								ModuleName								{  get {
			if ( IviC != null )
				return IviC.Library.Prefix;
			else
				return BaseName;
		}  }
		/// <summary>
		/// Gives the same result as ModuleName in both cases.
		/// </summary>
		public string								ModuleName32							{  get {
			if ( IviC != null )
				return IviC.Library.Prefix;
			else
				return BaseName;
		}  }
		/// <summary>
		/// Appends "_64" to the C library prefix, so a prefix "xyz" gives "xyz_64". With no C
		/// description it falls back to the base name, with no suffix.
		/// </summary>
		public string								ModuleName64							{  get {
			if ( IviC != null )
				return IviC.Library.Prefix + "_64";
			else
				return BaseName;
		}  }
		public Guid									ProjectId								{  get { return m_projectId; }  set { m_projectId = value; }  }
		/// <summary>
		/// Like most string properties here, the setter throws ArgumentNullException for null, so
		/// the empty-string defaults from the constructor are not replaced by null.
		/// </summary>
		public string								InstrumentManufacturer					{  get { return m_instrManufacturer; }  set { if ( value == null ) throw new ArgumentNullException();  m_instrManufacturer = value; }  }
		public string    							DriverVendor							{  get { return m_driverVendor; }  set { m_driverVendor = value; }  }
		public string								Copyright								{  get { return m_copyright; }  set { if ( value == null ) throw new ArgumentNullException();  m_copyright = value; }  }
		public bool									ScpiCompliant							{  get { return m_scpiCompliant; }  set { m_scpiCompliant = value; }  }
		/// <summary>
		/// The collection properties have private setters: callers can change the contents but
		/// cannot replace the collection itself.
		/// </summary>
		public NamedItemCollection<IviInstrumentClassInfo>	IviInstrumentClasses					{  get { return m_instrClasses; }  private set { m_instrClasses = value; }  }
		public NamedItemCollection<RepeatedCapability>		RepeatedCapabilities					{  get { return m_repeatedCapabilities; }  private set { m_repeatedCapabilities = value; }  }
		public Collection<InstrumentFamily>			InstrumentFamilies						{  get { return m_instrFamilies; }  private set { m_instrFamilies = value; }  }
		/// <summary>
		/// True when the name is a family name or appears in the model list of any family. Example:
		/// families F1{M1,M2} and F2{M3} give true for "F2" and "M2", and false for "M4".
		/// </summary>
		public bool									IsModelOrFamilySupported( string modelOrFamily )
		{
			if ( modelOrFamily == null )
				throw new ArgumentNullException();
			return InstrumentFamilies.Any<InstrumentFamily>( delegate ( InstrumentFamily f )
			{
				return f.Name == modelOrFamily || f.Models.Contains( modelOrFamily );
			} );
		}
		public string								DefaultInstrumentModel					{  get { return m_defaultInstrModel; }  set { if ( value == null ) throw new ArgumentNullException();  m_defaultInstrModel = value; }  }
		public LxiInfo								Lxi										{  get { return m_lxi; }  private set { m_lxi = value; }  }
		public SourceCodeControl					Scc										{  get { return m_scc; }  private set { m_scc = value; }  }
		public string								HelpSupportEmail						{  get { return m_helpSupportEmail; }  set { if ( value == null ) throw new ArgumentNullException();  m_helpSupportEmail = value; }  }
		/// <summary>
		/// Flattens the model lists in family order and appends ", " after every model, then trims
		/// comma characters from both ends of the text. A model listed by two families appears
		/// twice, and no families gives an empty string.
		/// </summary>
		public string								SupportedModels							{  get {
			StringBuilder models = new StringBuilder();
			foreach ( string model in InstrumentFamilies.SelectMany<InstrumentFamily, string>( delegate ( InstrumentFamily f )
			{
				return f.Models;
			} ) )
			{
				models.Append( model );
				models.Append( ", " );
			}
			return models.ToString().Trim( new char[] { ',' } );
		}  }
		/// <summary>
		/// Sum of the model list lengths over all families; a model listed in two families counts
		/// twice, and no families gives 0.
		/// </summary>
		public int									SupportedModelsCount					{  get {
			return InstrumentFamilies.Sum<InstrumentFamily>( delegate ( InstrumentFamily f )
			{
				return f.Models.Count;
			} );
		}  }
		public AssemblySigningMode					AssemblySigning							{  get { return m_assemblySigning; }  set { m_assemblySigning = value; }  }
		public string								PublicKeyFilePath						{  get { return m_publicKeyFilePath; }  set { if ( value == null ) throw new ArgumentNullException();  m_publicKeyFilePath = value; }  }
		public string								PrivateKeyFilePath						{  get { return m_privateKeyFilePath; }  set { if ( value == null ) throw new ArgumentNullException();  m_privateKeyFilePath = value; }  }
		public DesignValidation						DesignValidation						{  get { return m_documentationValidation; }  private set { m_documentationValidation = value; }  }
		/// <summary>
		/// Setting a command specifier stores the text and then rebuilds its token and tag at once,
		/// so reads of the format and tag properties after the set see values derived from the new
		/// specifier.
		/// </summary>
		public string    							CommandDefaultIntegerSpecifier			{  get { return m_cmdDefIntSpec; }  set { if ( value == null ) throw new ArgumentNullException();  m_cmdDefIntSpec = value; CreateCommandIntegerFormat(); }  }
		public string    							CommandDefaultFloatSpecifier			{  get { return m_cmdDefFloatSpec; }  set { if ( value == null ) throw new ArgumentNullException();  m_cmdDefFloatSpec = value; CreateCommandFloatFormat(); }  }
		public string    							CommandDefaultBooleanTrue				{  get { return m_cmdDefBoolTrue; }  set { if ( value == null ) throw new ArgumentNullException();  m_cmdDefBoolTrue = value; }  }
		public string    							CommandDefaultBooleanFalse				{  get { return m_cmdDefBoolFalse; }  set { if ( value == null ) throw new ArgumentNullException();  m_cmdDefBoolFalse = value; }  }
		/// <summary>
		/// The response specifiers behave the same way, through the scanf-based helpers.
		/// </summary>
		public string    							ResponseDefaultIntegerSpecifier			{  get { return m_respDefIntSpec; }  set { if ( value == null ) throw new ArgumentNullException();  m_respDefIntSpec = value; CreateResponseIntegerFormat(); }  }
		public string    							ResponseDefaultFloatSpecifier			{  get { return m_respDefFloatSpec; }  set { if ( value == null ) throw new ArgumentNullException();  m_respDefFloatSpec = value; CreateResponseFloatFormat(); }  }
		/// <summary>
		/// Read-only from outside; their values come only from the Create helpers.
		/// </summary>
		public InstrumentCommandNumericParamTag		CommandDefaultIntegerTag				{  get { return m_cmdDefIntTag; }  private set { m_cmdDefIntTag = value; }  }
		public InstrumentCommandNumericParamTag		CommandDefaultFloatTag					{  get { return m_cmdDefFloatTag; }  private set { m_cmdDefFloatTag = value; }  }
		public InstrumentResponseNumericParamTag	ResponseDefaultIntegerTag				{  get { return m_respDefIntTag; }  private set { m_respDefIntTag = value; }  }
		public InstrumentResponseNumericParamTag	ResponseDefaultFloatTag					{  get { return m_respDefFloatTag; }  private set { m_respDefFloatTag = value; }  }
		public PrintfNumericToken					CommandDefaultIntegerFormat				{  get { return m_cmdDefIntFmt; }  private set { m_cmdDefIntFmt = value; }  }
		public PrintfNumericToken					CommandDefaultFloatFormat				{  get { return m_cmdDefFloatFmt; }  private set { m_cmdDefFloatFmt = value; }  }
		public ScanfNumericToken					ResponseDefaultIntegerFormat			{  get { return m_respDefIntFmt; }  private set { m_respDefIntFmt = value; }  }
		public ScanfNumericToken					ResponseDefaultFloatFormat				{  get { return m_respDefFloatFmt; }  private set { m_respDefFloatFmt = value; }  }

		/// <summary>
		/// Exact, case-sensitive name match. SingleOrDefault returns null when no family matches
		/// and throws InvalidOperationException when more than one family has the name.
		/// </summary>
		public InstrumentFamily						FindFamily( string family )
		{
			if ( family == null )
				throw new ArgumentNullException();
			return InstrumentFamilies.SingleOrDefault<InstrumentFamily>( delegate ( InstrumentFamily f )
			{
				return f.Name == family;
			} );
		}
		/// <summary>
		/// Returns the family whose model list contains the name, or null. If two families list the
		/// same model, SingleOrDefault throws InvalidOperationException.
		/// </summary>
		public InstrumentFamily						FindParentFamily( string model )
		{
			if ( model == null )
				throw new ArgumentNullException();
			return InstrumentFamilies.SingleOrDefault<InstrumentFamily>( delegate ( InstrumentFamily f )
			{
				return f.Models.Contains( model );
			} );
		}

		/// <summary>
		/// The null check comes from FindFamily, so a null name throws ArgumentNullException.
		/// </summary>
		public bool									IsFamily( string family )
		{
			return FindFamily( family ) != null;
		}

		/// <summary>
		/// Unlike FindParentFamily, this only asks whether some family lists the model. A model
		/// listed by several families therefore still gives true instead of throwing.
		/// </summary>
		public bool									IsModel( string model )
		{
			return InstrumentFamilies.Any<InstrumentFamily>( delegate ( InstrumentFamily f )
			{
				return f.Models.Contains( model );
			} );
		}

		/// <summary>
		/// The predicate given to TextUtility.GetUniqueName accepts a candidate only when no
		/// repeated capability already has that name under a case-insensitive comparison, so
		/// "Channel" is refused if "channel" exists.
		/// </summary>
		public string GetUniqueRepCapName( string baseName )
		{
			if ( baseName == null )
				throw new ArgumentNullException();
			return TextUtility.GetUniqueName( baseName, delegate( string o )
			{
				return FindRepCapByName( o, true ) == null;
			} );
		}

		/// <summary>
		/// Compares names ordinally, with or without case. With ignoreCase true, two capabilities
		/// that differ only in case both match, and SingleOrDefault throws
		/// InvalidOperationException.
		/// </summary>
		public RepeatedCapability					FindRepCapByName( string name, bool ignoreCase )
		{
			if ( name == null )
				throw new ArgumentNullException();
			return RepeatedCapabilities.SingleOrDefault<RepeatedCapability>( delegate ( RepeatedCapability r )
			{
				return string.Equals( r.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal );
			} );
		}

		/// <summary>
		/// Returns null when the collection is empty or every class is an IVI driver.
		/// GetDefinedSymbols uses that null case to choose the _IVI_DRIVER_ symbol.
		/// </summary>
		[SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic" )]
		[SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate" )]
		public IviInstrumentClassInfo				GetDefaultInstrumentClass()
		{
			// return the first instrument class found in the collection that is not an IVI driver
			IviInstrumentClassInfo instrClass = null;
			foreach ( IviInstrumentClassInfo item in IviInstrumentClasses )
				if ( !item.IsIviDriver )
				{
					instrClass = item;
					break;
				}
			return instrClass;
		}

		/// <summary>
		/// Resolves the command in three tiers. First it looks for an entry keyed by the exact
		/// name. Next, when the name is not itself a family, it looks for one keyed by the family
		/// that lists it as a model. Last, it takes the general entry keyed by the empty string.
		/// Example: for model "M2" in family "F" with only a general entry, the lookups of "M2" and
		/// "F" give null and the "" entry is returned. A family name without its own entry goes
		/// straight to the general entry, and null means none of the three exists.
		/// </summary>
		public EnumMemberInstrumentCommandInfo		GetEffectiveEnumMemberCommand( ModelSpecificCollection<EnumMemberInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily )
		{
			// argument check
			if ( instrumentCommandMap == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			EnumMemberInstrumentCommandInfo instrumentCommand = instrumentCommandMap[ modelOrFamily ];
			if ( instrumentCommand == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					// The null check lets a name that is neither a family nor a listed model fall
					// through to the general entry.
					if ( family != null )
						instrumentCommand = instrumentCommandMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( instrumentCommand == null )
					instrumentCommand = instrumentCommandMap[ string.Empty ];
			}
			return instrumentCommand;
		}
		/// <summary>
		/// Same three-tier lookup as GetEffectiveEnumMemberCommand, for method commands. Here the
		/// parent family is read without a null check, so the name must be a family or a model
		/// listed by exactly one family.
		/// </summary>
		public MethodInstrumentCommandInfo			GetEffectiveMethodInstrumentCommand( ModelSpecificCollection<MethodInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily )
		{
			// argument check
			if ( instrumentCommandMap == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a method specific to the model or family
			MethodInstrumentCommandInfo instrumentCommand = instrumentCommandMap[ modelOrFamily ];
			if ( instrumentCommand == null )
			{
				// first, search for a method specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					instrumentCommand = instrumentCommandMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general method
				if ( instrumentCommand == null )
					instrumentCommand = instrumentCommandMap[ string.Empty ];
			}
			return instrumentCommand;
		}
		/// <summary>
		/// Property commands use the same tiers and have the same precondition as method commands.
		/// </summary>
		public PropertyInstrumentCommandInfo		GetEffectivePropertyInstrumentCommand( ModelSpecificCollection<PropertyInstrumentCommandInfo> instrumentCommandMap, string modelOrFamily )
		{
			// argument check
			if ( instrumentCommandMap == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			PropertyInstrumentCommandInfo instrumentCommand = instrumentCommandMap[ modelOrFamily ];
			if ( instrumentCommand == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					instrumentCommand = instrumentCommandMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( instrumentCommand == null )
					instrumentCommand = instrumentCommandMap[ string.Empty ];
			}
			return instrumentCommand;
		}

		/// <summary>
		/// The two method overloads pass the method's supported map to GetSupported, so .NET and
		/// COM methods resolve model support in the same way.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters" )]
		public bool									GetEffectiveMethodSupported( IviNetMethod meth, string modelOrFamily )
		{
			// argument check
			if ( meth == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for status specific to the model or family
			return GetSupported( meth.SupportedMap, modelOrFamily );
		}

		[SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters" )]
		public bool									GetEffectiveMethodSupported( IviComMethod meth, string modelOrFamily )
		{
			// argument check
			if ( meth == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for status specific to the model or family
			return GetSupported( meth.SupportedMap, modelOrFamily );
		}

		/// <summary>
		/// The property overloads share the same resolution through GetSupported, using the
		/// property's supported map.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters" )]
		public bool									GetEffectivePropertySupported( IviNetProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for status specific to the model or family
			return GetSupported( prop.SupportedMap, modelOrFamily );
		}

		[SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters" )]
		public bool									GetEffectivePropertySupported( IviComProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for status specific to the model or family
			return GetSupported( prop.SupportedMap, modelOrFamily );
		}

		/// <summary>
		/// Resolves a supported status with the same exact, parent-family and general tiers, and
		/// returns its Supported flag. Because the result is dereferenced, a general entry must
		/// exist whenever no specific one is found, and the name must be a family or a listed
		/// model. Example: the map {"": true, "M2": false} gives false for "M2" and true for any
		/// other model of a listed family.
		/// </summary>
		private bool								GetSupported( ModelSpecificCollection<SupportedInfo> modelSpecificCollection, string modelOrFamily )
		{
			SupportedInfo supported = modelSpecificCollection[ modelOrFamily ];
			if ( supported == null )
			{
				// first, search for status specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					supported = modelSpecificCollection[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general supported status
				if ( supported == null )
					supported = modelSpecificCollection[ string.Empty ];
			}
			return supported.Supported;
		}
		/// <summary>
		/// Yields, in family order, each model for which GetSupported resolves to true. Because
		/// this is an iterator, the null check and every lookup run only when enumeration starts,
		/// and they run again on each enumeration. Example: family F{M1,M2} with the map {"": true,
		/// "M2": false} yields only "M1", because M1 misses its own key and F's key and reaches the
		/// general entry.
		/// </summary>
		public IEnumerable<string>					GetEffectiveSupportedModels( ModelSpecificCollection<SupportedInfo> modelSpecificCollection )
		{
			if ( modelSpecificCollection == null )
				throw new ArgumentNullException();
			foreach ( string model in InstrumentFamilies.SelectMany<InstrumentFamily, string>( delegate ( InstrumentFamily f )
			{
				return f.Models;
			} ) )
				if ( GetSupported( modelSpecificCollection, model ) )
					yield return model;
		}

		/// <summary>
		/// Resolves range-check data from prop.RangeCheck.DataMap with the same three tiers, and
		/// has the same precondition on the name. A null result means there is no general entry.
		/// </summary>
		public RangeCheckData						GetEffectiveRangeCheckData( IviComProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			RangeCheckData rangeCheckData = prop.RangeCheck.DataMap[ modelOrFamily ];
			if ( rangeCheckData == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					rangeCheckData = prop.RangeCheck.DataMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( rangeCheckData == null )
					rangeCheckData = prop.RangeCheck.DataMap[ string.Empty ];
			}
			return rangeCheckData;
		}
		/// <summary>
		/// The .NET overload reads the same DataMap shape through the .NET property's RangeCheck.
		/// </summary>
		public RangeCheckData						GetEffectiveRangeCheckData( IviNetProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			RangeCheckData rangeCheckData = prop.RangeCheck.DataMap[ modelOrFamily ];
			if ( rangeCheckData == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					rangeCheckData = prop.RangeCheck.DataMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( rangeCheckData == null )
					rangeCheckData = prop.RangeCheck.DataMap[ string.Empty ];
			}
			return rangeCheckData;
		}

		/// <summary>
		/// Simulation data is resolved from prop.Simulation.DataMap with the same tiers and the
		/// same precondition as range-check data.
		/// </summary>
		public SimulationData						GetEffectiveSimulationData( IviComProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			SimulationData simulationData = prop.Simulation.DataMap[ modelOrFamily ];
			if ( simulationData == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					simulationData = prop.Simulation.DataMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( simulationData == null )
					simulationData = prop.Simulation.DataMap[ string.Empty ];
			}
			return simulationData;
		}
		/// <summary>
		/// The .NET overload resolves simulation data in the same way.
		/// </summary>
		public SimulationData						GetEffectiveSimulationData( IviNetProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// search for a member specific to the model or family
			SimulationData simulationData = prop.Simulation.DataMap[ modelOrFamily ];
			if ( simulationData == null )
			{
				// first, search for a member specific to the parent family of the model
				InstrumentFamily family = FindFamily( modelOrFamily );
				if ( family == null )
				{
					family = FindParentFamily( modelOrFamily );
					simulationData = prop.Simulation.DataMap[ family.Name ];	// this step will almost certainly return null
				}

				// if that search fails, search again for a general member
				if ( simulationData == null )
					simulationData = prop.Simulation.DataMap[ string.Empty ];
			}
			return simulationData;
		}

		/// <summary>
		/// Decides by property type. Strings, chars and enums are checked only under the Discrete
		/// style, by membership of the text as given. Numeric types are checked under the Discrete
		/// or Continuous style. Booleans and all other types are always in bounds. For a string or
		/// numeric type with any other style, the initial true is returned.
		/// </summary>
		public bool									IsValueWithinRangeCheckingLimits( IviNetProperty prop, string value, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( value == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// validate the value according to type
			bool inBounds = true;
			if ( prop.Type == IviNetPrimitiveType.String || prop.Type == IviNetPrimitiveType.Char || prop.Type is IviNetEnum )
			{
				// if the range check style is Discrete, check the value for membership in the allowed values; the prohibited list property has no meaning for values of type string/char/enum
				if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					inBounds = ( data.AllowedValues.Contains( value ) );
				}
			}
			else if ( prop.Type.IsNumeric )
			{
				// convert the String value into a double; round to 14 digits to eliminate precision issues when checking properties with values that are only specified to 2-4 digits
				double doubleValue = double.Parse( value, CultureInfo.InvariantCulture );
				// double.Parse uses the invariant culture, so "1.5" needs the period, and text
				// such as "abc" throws FormatException. Example of the rounding: an input of
				// "0.30000000000000004" becomes 0.3 before any comparison.
				doubleValue = Math.Round( doubleValue, 14 );

				// if the range check style is Discrete, check the value for membership in the allowed values; for purposes of the comparison, convert the allowed values to doubles
				if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					// Starts false, so an empty allowed list rejects every value. Each allowed
					// string is parsed the same way and compared exactly, so "1" matches an
					// allowed "1.0". An allowed string that is not a number throws
					// FormatException.
					inBounds = false;
					foreach ( string str in data.AllowedValues )
					{
						double doubleT = double.Parse( str, CultureInfo.InvariantCulture );
						if ( doubleValue == doubleT )
						{
							inBounds = true;
							break;
						}
					}
				}

				// if the range check style is Continuous, check the value for membership in the continuous range
				else if ( prop.RangeCheck.Style == RangeCheckStyle.Continuous )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					// Example: with Min 0 inclusive and Max 10 exclusive, 0 passes, 9.99 passes
					// and 10 fails. The max test runs only after the min test passes.
					if ( data.MinInclusive )
						inBounds = ( doubleValue >= data.Min );
					else
						inBounds = ( doubleValue > data.Min );
					if ( inBounds )
					{
						if ( data.MaxInclusive )
							inBounds = ( doubleValue <= data.Max );
						else
							inBounds = ( doubleValue < data.Max );
					}
				}
			}
			else if ( prop.Type == IviNetPrimitiveType.Boolean )
			{
				inBounds = true;	// values of type boolean have no range checking
			}
			else
			{
				inBounds = true;	// unsimulated structure-type properties have no range checking
			}
			return inBounds;
		}
		/// <summary>
		/// COM counterpart of the .NET overload. Only strings and enums take the text-membership
		/// path, and the numeric path is limited to the six listed primitive types; every other
		/// type reports in bounds.
		/// </summary>
		public bool									IsValueWithinRangeCheckingLimits( IviComProperty prop, string value, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( value == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// validate the value according to type
			bool inBounds = true;
			if ( prop.Type == IviComPrimitiveType.String || prop.Type is IviComEnum )
			{
				// if the range check style is Discrete, check the value for membership in the allowed values; the prohibited list property has no meaning for values of type string/enum
				if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					inBounds = ( data.AllowedValues.Contains( value ) );
				}
			}
			else if ( prop.Type == IviComPrimitiveType.Byte || prop.Type == IviComPrimitiveType.Int16 || prop.Type == IviComPrimitiveType.Int32 || prop.Type == IviComPrimitiveType.Int64 || prop.Type == IviComPrimitiveType.Single || prop.Type == IviComPrimitiveType.Double )
			{
				// convert the String value into a double; round to 14 digits to eliminate precision issues when checking properties with values that are only specified to 2-4 digits
				double doubleValue = double.Parse( value, CultureInfo.InvariantCulture );
				// Same rounding and invariant-culture parsing as in the .NET overload.
				doubleValue = Math.Round( doubleValue, 14 );

				// if the range check style is Discrete, check the value for membership in the allowed values; for purposes of the comparison, convert the allowed values to doubles
				if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					// As in the .NET overload, an empty allowed list makes every numeric value out
					// of bounds.
					inBounds = false;
					foreach ( string str in data.AllowedValues )
					{
						double doubleT = double.Parse( str, CultureInfo.InvariantCulture );
						if ( doubleValue == doubleT )
						{
							inBounds = true;
							break;
						}
					}
				}

				// if the range check style is Continuous, check the value for membership in the continuous range
				else if ( prop.RangeCheck.Style == RangeCheckStyle.Continuous )
				{
					// find the effective range-checking data (specific to the chosen instrument model)
					RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
					// Bounds are tested min first, then max, with each side strict or inclusive
					// according to its own flag.
					if ( data.MinInclusive )
						inBounds = ( doubleValue >= data.Min );
					else
						inBounds = ( doubleValue > data.Min );
					if ( inBounds )
					{
						if ( data.MaxInclusive )
							inBounds = ( doubleValue <= data.Max );
						else
							inBounds = ( doubleValue < data.Max );
					}
				}
			}
			else if ( prop.Type == IviComPrimitiveType.Boolean )
			{
				inBounds = true;	// values of type boolean have no range checking
			}
			else
			{
				// In this overload, as in the .NET overload, types outside the listed ones report
				// in bounds.
				inBounds = true;	// unsimulated structure-type properties have no range checking
			}
			return inBounds;
		}

		/// <summary>
		/// Chooses a sample value for the property by type: the first allowed string, an enum
		/// member, a numeric choice, "false" for Booleans, and the factory default for every other
		/// type.
		/// </summary>
		public string								GetValueWithinRangeCheckingLimits( IviNetProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// build a valid value based on the type
			string value = string.Empty;
			if ( prop.Type == IviNetPrimitiveType.String || prop.Type == IviNetPrimitiveType.Char )
			{
				value = GetStringValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type is IviNetEnum )
			{
				value = GetIviEnumValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type.IsNumeric )
			{
				value = GetNumericValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type == IviNetPrimitiveType.Boolean )
			{
				value = GetBoolValueWithinRangeCheck( value );
			}
			else
			{
				value = GetFactoryDefaultValueForSimulatedProperty( prop );
			}
			return value;
		}

		/// <summary>
		/// Maps the namespace-qualified name of the property type to a literal default, and the
		/// dictionary is rebuilt on every call. Types not in the map get the name of their first
		/// member if they are enums, and an empty string otherwise. The DateTime entry uses
		/// ToShortDateString, which formats with the current culture, so that default depends on
		/// the machine's settings.
		/// </summary>
		public static string						GetFactoryDefaultValueForSimulatedProperty( IviNetProperty prop )
		{
			if ( prop == null )
				throw new ArgumentNullException();
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add( IviNetSimulatableTypeNames.Boolean, "false" );
			map.Add( IviNetSimulatableTypeNames.SByte, "0" );
			map.Add( IviNetSimulatableTypeNames.Byte, "0" );
			map.Add( IviNetSimulatableTypeNames.Int16, "0" );
			map.Add( IviNetSimulatableTypeNames.UInt16, "0" );
			map.Add( IviNetSimulatableTypeNames.Int32, "0" );
			map.Add( IviNetSimulatableTypeNames.UInt32, "0" );
			map.Add( IviNetSimulatableTypeNames.Int64, "0" );
			map.Add( IviNetSimulatableTypeNames.UInt64, "0" );
			map.Add( IviNetSimulatableTypeNames.Single, "0" );
			map.Add( IviNetSimulatableTypeNames.Double, "0" );
			map.Add( IviNetSimulatableTypeNames.Char, " " );
			map.Add( IviNetSimulatableTypeNames.DateTime, new DateTime( 0 ).ToShortDateString() );
			map.Add( IviNetSimulatableTypeNames.Decimal, new decimal( 0 ).ToString() );
			map.Add( IviNetSimulatableTypeNames.TimeSpan, new TimeSpan( 0 ).ToString() );
			map.Add( IviNetSimulatableTypeNames.Guid, new Guid().ToString() );
			map.Add( IviNetSimulatableTypeNames.IntPtr, IntPtr.Zero.ToString() );
			map.Add( IviNetSimulatableTypeNames.UIntPtr, UIntPtr.Zero.ToString() );
			map.Add( IviNetSimulatableTypeNames.PrecisionDateTime, "\"\"" );
			map.Add( IviNetSimulatableTypeNames.PrecisionTimeSpan, "\"\"[0]" );
			map.Add( IviNetSimulatableTypeNames.SelfTestResult, "{ 0, \"\" }" );
			map.Add( IviNetSimulatableTypeNames.ErrorQueryResult, "{ 0, \"\" }" );
			map.Add( IviNetSimulatableTypeNames.LockManager, "null" );
			map.Add( IviNetSimulatableTypeNames.Waveform, "\"\"[0]" );
			map.Add( IviNetSimulatableTypeNames.Spectrum, "new double[ 0 ]" );
			map.Add( IviNetSimulatableTypeNames.Band, "new double[ 0 ]" );
			map.Add( IviNetSimulatableTypeNames.MinMaxWaveform, "\"\"[0]" );
			map.Add( IviNetSimulatableTypeNames.MarkerInfo, "\"{ 0, 0 }" );
			map.Add( IviNetSimulatableTypeNames.FrequencyGain, "new double[ 0 ]" );
			map.Add( IviNetSimulatableTypeNames.FrequencyPower, "new double[ 0 ]" );

			string value = string.Empty;
			// On a miss, TryGetValue sets value to null, which is why the result passes through ??
			// at the end.
			if ( !map.TryGetValue( prop.Type.NamespaceQualifiedName, out value ) )
			{
				IviNetEnum effType = prop.Type as IviNetEnum;
				if ( effType != null )
				{
					// FirstOrDefault gives null for an enum with no members, and that becomes an
					// empty string.
					IviNetEnumMember member = ( from member2 in effType.Members
					                            select member2 ).FirstOrDefault();
					value = ( member != null ) ? member.Name : String.Empty;
				}
			}
			return value ?? String.Empty;
		}

		/// <summary>
		/// COM counterpart of the .NET overload. It has no final branch, so any type outside the
		/// listed ones returns the empty string it started with.
		/// </summary>
		public string								GetValueWithinRangeCheckingLimits( IviComProperty prop, string modelOrFamily )
		{
			// argument check
			if ( prop == null )
				throw new ArgumentNullException();
			if ( modelOrFamily == null )
				throw new ArgumentNullException();

			// build a valid value based on the type
			string value = string.Empty;
			if ( prop.Type == IviComPrimitiveType.String )
			{
				value = GetStringValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type is IviComEnum )
			{
				value = GetComEnumValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type == IviComPrimitiveType.Byte || prop.Type == IviComPrimitiveType.Int16 || prop.Type == IviComPrimitiveType.Int32 || prop.Type == IviComPrimitiveType.Int64 || prop.Type == IviComPrimitiveType.Single || prop.Type == IviComPrimitiveType.Double )
			{
				value = GetNumericValueWithinRangeCheck( prop, modelOrFamily, value );
			}
			else if ( prop.Type == IviComPrimitiveType.Boolean )
			{
				value = GetBoolValueWithinRangeCheck( value );
			}
			return value;
		}

		/// <summary>
		/// Always returns "false"; the argument is ignored.
		/// </summary>
		private static string	GetBoolValueWithinRangeCheck( string value )
		{
			value = "false";
			return value;
		}

		/// <summary>
		/// Picks a numeric sample. Under Discrete it takes the first allowed string, as written.
		/// Under Continuous it takes 0 if zero lies in the range, else an inclusive Min, else an
		/// inclusive Max, else the midpoint of a finite range, else one below Max or one above Min
		/// for a bound at infinity. Any other style gives "0". Example: the range (5, 10), with
		/// both ends exclusive, gives 7.5, written "7.5" for Single or Double and "7" for integer
		/// types after the cast to int.
		/// </summary>
		private string GetNumericValueWithinRangeCheck( IviNetProperty prop, string modelOrFamily, string value )
		{
			value = "0";
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				value = data.AllowedValues[ 0 ];
			}
			else if ( prop.RangeCheck.Style == RangeCheckStyle.Continuous )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				double numValue = 0;
				// Zero is chosen whenever the bounds allow it, taking inclusiveness into account:
				// [0, 5] and (-1, 1) both give 0, while (0, 5] falls through and gives 5.
				if ( ( data.MinInclusive ? data.Min <= 0 : data.Min < 0 ) && ( data.MaxInclusive ? data.Max >= 0 : data.Max > 0 ) )
					numValue = 0;
				else if ( data.MinInclusive )
					numValue = data.Min;
				else if ( data.MaxInclusive )
					numValue = data.Max;
				else if ( data.Min != Double.NegativeInfinity && data.Max != Double.PositiveInfinity )
					numValue = data.Min + ( data.Max - data.Min ) / 2;
				else if ( data.Min == Double.NegativeInfinity )
					numValue = data.Max - 1;
				else if ( data.Max == Double.PositiveInfinity )
					numValue = data.Min + 1;
				// The "R" round-trip format keeps the full double precision. For integer types the
				// cast to int truncates toward zero.
				if ( prop.Type == IviNetPrimitiveType.Single || prop.Type == IviNetPrimitiveType.Double )
					value = numValue.ToString( "R", CultureInfo.InvariantCulture );
				else
					value = ( (int)numValue ).ToString( CultureInfo.InvariantCulture );
			}
			return value;
		}

		/// <summary>
		/// COM twin of the .NET helper, with Single and Double as the floating types.
		/// </summary>
		private string GetNumericValueWithinRangeCheck( IviComProperty prop, string modelOrFamily, string value )
		{
			value = "0";
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				value = data.AllowedValues[ 0 ];
			}
			else if ( prop.RangeCheck.Style == RangeCheckStyle.Continuous )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				double numValue = 0;
				if ( ( data.MinInclusive ? data.Min <= 0 : data.Min < 0 ) && ( data.MaxInclusive ? data.Max >= 0 : data.Max > 0 ) )
					numValue = 0;
				else if ( data.MinInclusive )
					numValue = data.Min;
				else if ( data.MaxInclusive )
					numValue = data.Max;
				else if ( data.Min != Double.NegativeInfinity && data.Max != Double.PositiveInfinity )
					numValue = data.Min + ( data.Max - data.Min ) / 2;
				else if ( data.Min == Double.NegativeInfinity )
					numValue = data.Max - 1;
				else if ( data.Max == Double.PositiveInfinity )
					numValue = data.Min + 1;
				if ( prop.Type == IviComPrimitiveType.Single || prop.Type == IviComPrimitiveType.Double )
					value = numValue.ToString( "R", CultureInfo.InvariantCulture );
				else
					value = ( (int)numValue ).ToString( CultureInfo.InvariantCulture );
			}
			return value;
		}

		/// <summary>
		/// Starts from the first enum member, so Members must not be empty. Under the Discrete
		/// style it switches to the first member in declaration order whose name is among the
		/// allowed values, and keeps the first member if none is. Example: members A, B, C with
		/// allowed {C, B} gives "B".
		/// </summary>
		private string GetIviEnumValueWithinRangeCheck( IviNetProperty prop, string modelOrFamily, string value )
		{
			IviNetEnum type = (IviNetEnum)prop.Type;
			value = type.Members[ 0 ].Name;
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				foreach ( IviNetEnumMember member in type.Members )
				{
					if ( data.AllowedValues.Contains( member.Name ) )
					{
						value = member.Name;
						break;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// COM twin of the .NET enum helper, with the same order and fallback.
		/// </summary>
		private string GetComEnumValueWithinRangeCheck( IviComProperty prop, string modelOrFamily, string value )
		{
			IviComEnum type = (IviComEnum)prop.Type;
			value = type.Members[ 0 ].Name;
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				foreach ( IviComEnumMember member in type.Members )
				{
					if ( data.AllowedValues.Contains( member.Name ) )
					{
						value = member.Name;
						break;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Any style other than Discrete gives an empty string; Discrete gives the first allowed
		/// value.
		/// </summary>
		private string GetStringValueWithinRangeCheck( IviNetProperty prop, string modelOrFamily, string value )
		{
			value = string.Empty;
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				value = data.AllowedValues[ 0 ];
			}
			return value;
		}

		/// <summary>
		/// COM twin of the .NET string helper.
		/// </summary>
		private string GetStringValueWithinRangeCheck( IviComProperty prop, string modelOrFamily, string value )
		{
			value = string.Empty;
			if ( prop.RangeCheck.Style == RangeCheckStyle.Discrete )
			{
				RangeCheckData data = GetEffectiveRangeCheckData( prop, modelOrFamily );
				value = data.AllowedValues[ 0 ];
			}
			return value;
		}

		/// <summary>
		/// Returns an empty string for a property that cannot be simulated. For a simulatable enum
		/// it returns the first member's name. The Boolean and numeric COM types named in the
		/// switch get "0", and strings and anything else get an empty string. The switch tests the
		/// type's short Name, whereas the .NET overload uses the namespace-qualified name.
		/// </summary>
		public static	string						GetFactoryDefaultValueForSimulatedProperty( IviComProperty prop )
		{
			if ( prop == null )
				throw new ArgumentNullException();

			if ( !prop.CanSimulate )
				return string.Empty;

			IviComEnum enm = prop.Type as IviComEnum;
			if ( enm != null )
			{
				IviComEnumMember member = ( from member2 in enm.Members
				                            select member2 ).FirstOrDefault();
				return ( member != null ) ? member.Name : String.Empty;
			}

			switch ( prop.Type.Name )
			{
			case "Boolean":
			case "Int16":
			case "Int32":
			case "Int64":
			case "Single":
			case "Double":
				return "0";
			case "String":
				return string.Empty;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Adds three Initialize methods to the class. Each takes resourceName, idQuery and reset;
		/// the second also takes options, and the third adds lockType, accessKey and options. Each
		/// parameter's ParentMethodOrProperty points at the method it is added to, and lockType's
		/// type comes from this driver's .NET type cache. Calling it twice adds three more methods,
		/// because existing ones are not looked for.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters" )]
		public static	void						AddStandardIviNetConstructors( DriverBase driver, IviNetClass cls )
		{
			if ( driver == null )
				throw new ArgumentNullException();
			if ( cls == null )
				throw new ArgumentNullException();
			IviNetMethod meth = new IviNetMethod { Name = "Initialize", ParentType = cls, ReturnValueType = IviNetPrimitiveType.Void, HelpSummary = HelpSummaries.IviNetConstructor };
			IviNetParameter param = new IviNetParameter { Name = "resourceName", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter };
			meth.Parameters.Add( param );
			IviNetParameter param2 = new IviNetParameter { Name = "idQuery", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter };
			meth.Parameters.Add( param2 );
			IviNetParameter param3 = new IviNetParameter { Name = "reset", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorResetParameter };
			meth.Parameters.Add( param3 );
			cls.Methods.Add( meth );

			// New parameter objects are created for each method, so no parameter is shared between
			// two methods and each keeps its own ParentMethodOrProperty.
			meth = new IviNetMethod { Name = "Initialize", ReturnValueType = IviNetPrimitiveType.Void, ParentType = cls, HelpSummary = HelpSummaries.IviNetConstructor };
			param = new IviNetParameter { Name = "resourceName", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter };
			meth.Parameters.Add( param );
			param2 = new IviNetParameter { Name = "idQuery", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter };
			meth.Parameters.Add( param2 );
			param3 = new IviNetParameter { Name = "reset", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorResetParameter };
			meth.Parameters.Add( param3 );
			IviNetParameter param4 = new IviNetParameter { Name = "options", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorOptionsParameter };
			meth.Parameters.Add( param4 );
			cls.Methods.Add( meth );

			meth = new IviNetMethod { Name = "Initialize", ParentType = cls, ReturnValueType = IviNetPrimitiveType.Void, HelpSummary = HelpSummaries.IviNetConstructor };
			param = new IviNetParameter { Name = "resourceName", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorResourceNameParameter };
			meth.Parameters.Add( param );
			param2 = new IviNetParameter { Name = "idQuery", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorIdQueryParameter };
			meth.Parameters.Add( param2 );
			param3 = new IviNetParameter { Name = "reset", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.Boolean, HelpSummary = HelpSummaries.IviNetConstructorResetParameter };
			meth.Parameters.Add( param3 );
			// The lock parameters sit between reset and options in this overload.
			IviNetParameter param5 = new IviNetParameter { Name = "lockType", ParentMethodOrProperty = meth, Type = driver.IviNetTypeCache.InherentTypes.LockType, HelpSummary = HelpSummaries.IviNetConstructorLockTypeParameter };
			meth.Parameters.Add( param5 );
			IviNetParameter param6 = new IviNetParameter { Name = "accessKey", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorAccessKeyParameter };
			meth.Parameters.Add( param6 );
			param4 = new IviNetParameter { Name = "options", ParentMethodOrProperty = meth, Type = IviNetPrimitiveType.String, HelpSummary = HelpSummaries.IviNetConstructorOptionsParameter };
			meth.Parameters.Add( param4 );
			cls.Methods.Add( meth );
		}

		/// <summary>
		/// Adds three standard error members to a COM error enum. Each is named by formatting a
		/// resource pattern with namePrefixUpper, and they get the offsets 0x214, 0x215 and 0x216
		/// from the same base code. The members are also collected in a local list so that, when
		/// the project has a C description, each one can be mirrored by an IviCError that links
		/// back to it and is added to the C library's errors.
		/// </summary>
		public static	void						AddStandardIviComErrors( DriverBase driver, IviComEnum errorEnum, string namePrefixUpper )
		{
			if ( driver == null )
				throw new ArgumentNullException();
			if ( errorEnum == null )
				throw new ArgumentNullException();
			if ( namePrefixUpper == null )
				throw new ArgumentNullException();

			List<IviComEnumMember> members = new List<IviComEnumMember>();

			// instrument driver out of memory
			var member = new IviComEnumMember();
			// The invariant culture keeps the formatting of the name independent of the machine's
			// settings.
			member.Name = string.Format( CultureInfo.InvariantCulture, Resources.InstrumentDriverOutOfMemoryMemberNameFormat, namePrefixUpper );
			member.ErrorMessage = Resources.InstrumentDriverOutOfMemoryErrorMessage;
			member.HelpSummary = Resources.InstrumentDriverOutOfMemoryHelpSummary;
			member.ParentEnum = errorEnum;
			member.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset( 0x80044000L, 0x214 );
			errorEnum.Members.Add( member );
			members.Add( member );

			// driver does not support a required feature
			member = new IviComEnumMember();
			member.Name = string.Format( CultureInfo.InvariantCulture, Resources.DriverDoesNotSupportRequiredFeatureMemberNameFormat, namePrefixUpper );
			member.ErrorMessage = Resources.DriverDoesNotSupportRequiredFeatureErrorMessage;
			member.HelpSummary = Resources.DriverDoesNotSupportRequiredFeatureHelpSummary;
			member.ParentEnum = errorEnum;
			member.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset( 0x80044000L, 0x215 );
			errorEnum.Members.Add( member );
			members.Add( member );

			// instrument handle is invalid
			member = new IviComEnumMember();
			member.Name = string.Format( CultureInfo.InvariantCulture, Resources.InstrumentHandleIsInvalidMemberNameFormat, namePrefixUpper );
			member.ErrorMessage = Resources.InstrumentHandleIsInvalidErrorMessage;
			member.HelpSummary = Resources.InstrumentHandleIsInvalidHelpSummary;
			member.ParentEnum = errorEnum;
			member.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset( 0x80044000L, 0x216 );
			errorEnum.Members.Add( member );
			members.Add( member );
			
			// Runs only for projects with a C description; without one, the COM members keep no
			// IviCError.
			if ( driver.IviC != null )
			{
				foreach ( IviComEnumMember nextMember in members )
				{
					// create an additional IviCError for the enum member
					nextMember.IviCError = new IviCError();
					nextMember.IviCError.ParentLibrary = driver.IviC.Library;
					nextMember.IviCError.Name = IviCError.GetSynchronizedName( nextMember );
					// The offset is derived back from the Value assigned above, so Value must be
					// set before this loop runs.
					nextMember.IviCError.ErrorCodeOffset = IviComEnumMember.ErrorCodeOffsetFromErrorCode( nextMember.Value );
					nextMember.IviCError.ErrorMessage = nextMember.ErrorMessage;
					nextMember.IviCError.HelpSummary = nextMember.HelpSummary;
					nextMember.IviCError.IviComEnumMember = nextMember;

					// add the error to the corresponding error collection of the DriverBase
					driver.IviC.Library.Errors.Add( nextMember.IviCError );
				}
			}
		}

		/// <summary>
		/// Requires a C description, because IviC.Library is read without a check. For each listed
		/// tag that the library finds, it removes the attribute from its branch, and if that leaves
		/// the branch empty it removes the branch from its own parent. Only one level is pruned, so
		/// an emptied grandparent stays, and tags that are not found are skipped.
		/// </summary>
		public void RemoveIviCClassDriverAttributes()
		{
			string[] tags = new string[] {
				"IviDriverAttributeTag_Identification_Revision",
				"IviDriverAttributeTag_Identification_Class_Revision",
				"IviDriverAttributeTag_Identification_Class_Driver_Major_Version",
				"IviDriverAttributeTag_Identification_Class_Driver_Minor_Version",
				"IviDriverAttributeTag_Identification_Class_Driver_Vendor",
				"IviDriverAttributeTag_Identification_Class_Driver_Description",
				"IviDriverAttributeTag_Identification_Specific_Driver_Prefix",
			};

			// delete elements from the attribute tree
			foreach ( string next in tags )
			{
				IviCAttribute attr = IviC.Library.FindAttributeByName( next, false );
				if ( attr != null )
				{
					// Kept in a local before the removal, so the emptiness test and the pruning
					// use the branch that held the attribute.
					IviCBranchNode parent = attr.ParentNode;
					attr.ParentNode.Attributes.Remove( attr );
					if ( parent.IsEmpty )
						parent.ParentNode.Branches.Remove( parent );
				}
			}
		}

		/// <summary>
		/// Builds a list of symbols from the project's state. Example: with IviC set, IviCom null,
		/// no repeated capabilities, LXI ClassB and no default class, the result is _IVIC_,
		/// _NO_REPEATED_CAPABILITIES_, _LXI_INSTRUMENT_, _LXI_INSTRUMENT_CLASS_B_, _IVI_DRIVER_.
		/// </summary>
		public string[]								GetDefinedSymbols()
		{
			List<string> symbols = new List<string>();
			if ( IviC != null )
				symbols.Add( "_IVIC_" );
			else
				symbols.Add( "_NO_IVIC_" );
			// With no COM description neither MATLAB symbol is added, because the else belongs to
			// the inner if.
			if ( IviCom != null )
				if ( IviCom.MatlabWrapperEnabled )
					symbols.Add( "_MATLAB_WRAPPER_ENABLED_" );
				else
					symbols.Add( "_NO_MATLAB_WRAPPER_" );
			bool hasRepCaps = RepeatedCapabilities.Count > 0;
			if ( hasRepCaps )
				symbols.Add( "_HAS_REPEATED_CAPABILITIES_" );
			else
				symbols.Add( "_NO_REPEATED_CAPABILITIES_" );
			// None adds one symbol, each LXI class adds the general symbol and its class symbol,
			// and any other level adds nothing.
			switch ( Lxi.ComplianceLevel )
			{
			case LxiComplianceLevel.None: 
				symbols.Add( "_NOT_LXI_INSTRUMENT_" );
				break;
			case LxiComplianceLevel.ClassA: 
				symbols.Add( "_LXI_INSTRUMENT_" );
				symbols.Add( "_LXI_INSTRUMENT_CLASS_A_" );
				break;
			case LxiComplianceLevel.ClassB: 
				symbols.Add( "_LXI_INSTRUMENT_" );
				symbols.Add( "_LXI_INSTRUMENT_CLASS_B_" );
				break;
			case LxiComplianceLevel.ClassC: 
				symbols.Add( "_LXI_INSTRUMENT_" );
				symbols.Add( "_LXI_INSTRUMENT_CLASS_C_" );
				break;
			}
			// When a non-IVI class exists, its own name is added as a symbol too, ahead of
			// _NOT_IVI_DRIVER_.
			IviInstrumentClassInfo defaultClass = GetDefaultInstrumentClass();
			if ( defaultClass != null )
			{
				symbols.Add( defaultClass.Name );
				symbols.Add( "_NOT_IVI_DRIVER_" );
			}
			else
				symbols.Add( "_IVI_DRIVER_" );
			return symbols.ToArray();
		}

		/// <summary>
		/// Accepts a letter followed only by letters or digits: "Scope2" is valid, while "2Scope",
		/// "My_Scope" and "" are not. char.IsLetter and char.IsLetterOrDigit accept Unicode letters
		/// and digits, not only ASCII.
		/// </summary>
		public static	bool						IsValidDriverName( string name )
		{
			if ( name == null )
				throw new ArgumentNullException();
			if ( name.Length == 0 )
				return false;
			if ( !char.IsLetter( name[ 0 ] ) )
				return false;
			for ( int i = 1; i < name.Length; i++ )
				if ( !char.IsLetterOrDigit( name[ i ] ) )
					return false;
			return true;
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are dropped from callers
		/// compiled without DEBUG. It reads the core member of each present technology description
		/// and discards the result, so any exception from those getters surfaces here.
		/// </summary>
		[Conditional( "DEBUG" )]
		public virtual void							Validate()
		{
			if ( IviNet != null )
				_ = IviNet.Assembly;
			if ( IviCom != null )
				_ = IviCom.TypeLib;
			if ( IviC != null )
				_ = IviC.Library;
		}
	}
}

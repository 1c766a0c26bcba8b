/*
 * Owns one generator per page kind for IVI-COM driver help: five IviComDriverIviC generators for
 * library, errors and warnings, branch, attribute and function pages, seven IviCom generators for
 * classes, enums, interfaces, methods, namespaces, properties and errors and warnings, plus
 * boilerplate and table-of-contents root generators. All fourteen are created in the constructor
 * from the one template also given to the base class and are held in readonly fields. The base
 * overrides use only Boilerplate, for binary and HTML files, and TocRoot, for the
 * table-of-contents root and its node id. The rest are exposed through read-only properties for
 * callers that render individual pages.
 */
using EvneVex.Utility;

using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;


namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Has the same overrides as IviCDriverHelpTopicGenerator but takes an IviComDriverHtmlTemplate
    /// and holds the larger set of generators.
    /// </summary>
    public class IviComDriverHelpTopicGenerator : HelpTopicGenerator
    {

        //---------------------------------------------------------------
        // Overrides of base class methods.
        //---------------------------------------------------------------
        #region Driver Help Topic Generator Members
        
        override public string TocRootNodeId { get { return this.TocRoot.TocRootNodeId; } }

        /// <summary>
        /// Binary content is looked up by name alone, so no driver has to be supplied.
        /// </summary>
        override public byte[] GetBinaryFileContent(string name)
        {
            return this.Boilerplate.GetBinaryFileContent(name);
        }

        /// <summary>
        /// HTML requests for named files all route to Boilerplate; the page-specific generators
        /// below aren't consulted here.
        /// </summary>
        override public string GetHtmlFileContent(string name, DriverBase driver)
        {
            return this.Boilerplate.GetHtmlFileContent(name, driver);
        }

        /// <summary>
        /// Uses the same TocRoot instance that supplies TocRootNodeId, so the root file and its id
        /// come from one generator.
        /// </summary>
        override public string GetTocRootFileContent(string name, DriverBase driver)
        {
            return this.TocRoot.GetTocRootFileContent(name, driver);
        }
        
        #endregion


		//---------------------------------------------------------------
		// Public properties.
		//---------------------------------------------------------------
        #region Generators
        
        public IviComDriverIviCLibraryHtmlFileGenerator IviCLibrary { get { return this.iviCLibrary; } }
		/// <summary>
		/// The IviC-prefixed properties return IviComDriver-specific generator types rather than
		/// the IviC ones held by IviCDriverHelpTopicGenerator.
		/// </summary>
		public IviComDriverIviCErrorsWarningsHtmlFileGenerator IviCErrorsWarnings { get { return this.iviCErrorsWarnings; } }
		public IviComDriverIviCBranchHtmlFileGenerator IviCBranch { get { return this.iviCBranch; } }
		public IviComDriverIviCAttributeHtmlFileGenerator IviCAttribute { get { return this.iviCAttribute; } }
		public IviComDriverIviCFunctionHtmlFileGenerator IviCFunction { get { return this.iviCFunction; } }
		public IviComClassHtmlFileGenerator IviComClass { get { return this.iviComClass; } }
		public IviComEnumHtmlFileGenerator IviComEnum { get { return this.iviComEnum; } }
		public IviComInterfaceHtmlFileGenerator IviComInterface { get { return this.iviComInterface; } }
		public IviComMethodHtmlFileGenerator IviComMethod { get { return this.iviComMethod; } }
		public IviComNamespaceHtmlFileGenerator IviComNamespace { get { return this.iviComNamespace; } }
		public IviComPropertyHtmlFileGenerator IviComProperty { get { return this.iviComProperty; } }
		public IviComErrorsWarningsHtmlFileGenerator IviComErrorsWarnings { get { return this.iviComErrorsWarnings; } }
		public IviComDriverBoilerplateGenerator Boilerplate { get { return this.boilerplate; } }
		public IviComDriverTocRootGenerator TocRoot { get { return this.tocRoot; } }
        
        #endregion
        

		private readonly IviComDriverIviCLibraryHtmlFileGenerator iviCLibrary;
		private readonly IviComDriverIviCErrorsWarningsHtmlFileGenerator iviCErrorsWarnings;
		private readonly IviComDriverIviCBranchHtmlFileGenerator iviCBranch;
		private readonly IviComDriverIviCAttributeHtmlFileGenerator iviCAttribute;
		private readonly IviComDriverIviCFunctionHtmlFileGenerator iviCFunction;
		private readonly IviComClassHtmlFileGenerator iviComClass;
		private readonly IviComEnumHtmlFileGenerator iviComEnum;
		private readonly IviComInterfaceHtmlFileGenerator iviComInterface;
		private readonly IviComMethodHtmlFileGenerator iviComMethod;
		private readonly IviComNamespaceHtmlFileGenerator iviComNamespace;
		private readonly IviComPropertyHtmlFileGenerator iviComProperty;
		private readonly IviComErrorsWarningsHtmlFileGenerator iviComErrorsWarnings;
		private readonly IviComDriverBoilerplateGenerator boilerplate;
		private readonly IviComDriverTocRootGenerator tocRoot;
        
        //---------------------------------------------------------------
		// Public constructors.
		//---------------------------------------------------------------
        #region Constructors

        public IviComDriverHelpTopicGenerator(IviComDriverHtmlTemplate template) : base(template)
        {
			// Each generator receives only the shared template and no reference to another, so
			// adding a generator means adding a field, a property and a line here.
			this.iviCLibrary = new IviComDriverIviCLibraryHtmlFileGenerator(template);
			this.iviCErrorsWarnings = new IviComDriverIviCErrorsWarningsHtmlFileGenerator(template);
			this.iviCBranch = new IviComDriverIviCBranchHtmlFileGenerator(template);
			this.iviCAttribute = new IviComDriverIviCAttributeHtmlFileGenerator(template);
			this.iviCFunction = new IviComDriverIviCFunctionHtmlFileGenerator(template);
			this.iviComClass = new IviComClassHtmlFileGenerator(template);
			this.iviComEnum = new IviComEnumHtmlFileGenerator(template);
			this.iviComInterface = new IviComInterfaceHtmlFileGenerator(template);
			this.iviComMethod = new IviComMethodHtmlFileGenerator(template);
			this.iviComNamespace = new IviComNamespaceHtmlFileGenerator(template);
			this.iviComProperty = new IviComPropertyHtmlFileGenerator(template);
			this.iviComErrorsWarnings = new IviComErrorsWarningsHtmlFileGenerator(template);
			// Boilerplate and TocRoot back all four base overrides, so replacing either changes
			// every file this class returns directly.
			this.boilerplate = new IviComDriverBoilerplateGenerator(template);
			this.tocRoot = new IviComDriverTocRootGenerator(template);
        }
        
        #endregion
    }
}

/*
 * Builds help content for IVI-C drivers by owning one generator per kind of page, each constructed
 * from the same template that is also passed to the base class. The three base overrides and the
 * root node id delegate: binary and HTML file requests go to Boilerplate, and table-of-contents
 * root requests go to TocRoot. The library, errors-and-warnings, branch, attribute and function
 * generators are not used by the overrides here and are reached only through their read-only
 * properties. Every field is assigned once in the constructor, so all properties return non-null
 * generators as soon as construction finishes.
 */
using System;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviC;


namespace ZennoVex.Nimbus.Help
{
    public class IviCDriverHelpTopicGenerator : HelpTopicGenerator
    {

        //---------------------------------------------------------------
        // Overrides of base class methods.
        //---------------------------------------------------------------
        #region Driver Help Topic Generator Members
        
        override public string TocRootNodeId { get { return this.TocRoot.TocRootNodeId; } }

        /// <summary>
        /// Only the name is forwarded; unlike the HTML and TOC methods, binary content needs no
        /// driver.
        /// </summary>
        override public byte[] GetBinaryFileContent(string name)
        {
            return this.Boilerplate.GetBinaryFileContent(name);
        }

        override public string GetHtmlFileContent(string name, DriverBase driver)
        {
            return this.Boilerplate.GetHtmlFileContent(name, driver);
        }

        /// <summary>
        /// TocRootNodeId reads from this same TocRoot instance, so switching the generator used
        /// here means switching it there too.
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
        
        public IviCLibraryHtmlFileGenerator Library { get { return this.library; } }
		public IviCErrorsWarningsHtmlFileGenerator ErrorsWarnings { get { return this.errorsWarnings; } }
		public IviCBranchHtmlFileGenerator Branch { get { return this.branch; } }
		public IviCAttributeHtmlFileGenerator Attribute { get { return this.attribute; } }
		public IviCFunctionHtmlFileGenerator Function { get { return this.function; } }
		public IviCDriverBoilerplateGenerator Boilerplate { get { return this.boilerplate; } }
		public IviCDriverTocRootGenerator TocRoot { get { return this.tocRoot; } }
        
        #endregion


		private readonly IviCLibraryHtmlFileGenerator library;
        private readonly IviCErrorsWarningsHtmlFileGenerator errorsWarnings;
		private readonly IviCBranchHtmlFileGenerator branch;
		private readonly IviCAttributeHtmlFileGenerator attribute;
		private readonly IviCFunctionHtmlFileGenerator function;
		private readonly IviCDriverBoilerplateGenerator boilerplate;
		private readonly IviCDriverTocRootGenerator tocRoot;

        //---------------------------------------------------------------
		// Public constructors.
		//---------------------------------------------------------------
        #region Constructors

        public IviCDriverHelpTopicGenerator(IviCDriverHtmlTemplate template) : base(template)
        {
			// Each generator gets only the shared template, not references to the other
			// generators.
			this.library = new IviCLibraryHtmlFileGenerator(template);
			this.errorsWarnings = new IviCErrorsWarningsHtmlFileGenerator(template);
			this.branch = new IviCBranchHtmlFileGenerator(template);
			this.attribute = new IviCAttributeHtmlFileGenerator(template);
			this.function = new IviCFunctionHtmlFileGenerator(template);
			this.boilerplate = new IviCDriverBoilerplateGenerator(template);
			this.tocRoot = new IviCDriverTocRootGenerator(template);
        }

        #endregion
	}
}

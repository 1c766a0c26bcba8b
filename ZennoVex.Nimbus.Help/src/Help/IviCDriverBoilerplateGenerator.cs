/*
 * Fills HTML help page templates for an IVI-C driver by replacing ###TOKEN### placeholders with
 * values taken from a DriverBase. GetHtmlFileContent loads a named page from the Template, runs
 * the inherited header and footer replacement, then ReplaceColorSpecificationParameters. That
 * method substitutes scalar tokens directly and splices in larger fragments: compliance lists,
 * repeated-capability tables and a command reference index. Each fragment builder copies a small
 * template snippet into a StringBuilder, replaces that snippet's own tokens, and returns the text
 * for its caller to insert. Binary files pass straight through from the template with no
 * substitution.
 */
namespace ZennoVex.Nimbus.Help
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using ZennoVex.Nimbus;
	using ZennoVex.Nimbus.IviC;

	/// <summary>
	/// Keeps no state of its own; every snippet string and page body comes from the Template
	/// supplied to the base constructor.
	/// </summary>
	public class IviCDriverBoilerplateGenerator : IviCDriverHtmlFileGenerator
	{
		public IviCDriverBoilerplateGenerator(IviCDriverHtmlTemplate template)
			: base(template)
        {
        }

        /// <summary>
        /// Rejects an empty name as well as null, both with ArgumentNullException, before asking
        /// the template for the bytes.
        /// </summary>
        public byte[] GetBinaryFileContent(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            return this.Template.GetBinaryFileContent(name);
		}

        /// <summary>
        /// Header and footer run before the specification pass, so any driver tokens they insert
        /// are also replaced by that later pass. A null or empty name, or a null driver, throws
        /// ArgumentNullException before the template is read.
        /// </summary>
        public string GetHtmlFileContent(string name, DriverBase driver)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The whole page is held in one StringBuilder, and every later Replace edits it in
            // place.
            StringBuilder sb = new StringBuilder(this.Template.GetHtmlFileContent(name));

            this.ReplaceHeader(driver, sb);
            this.ReplaceFooter(driver, sb);

            this.ReplaceColorSpecificationParameters(driver, sb);

            return sb.ToString();
        }

        /// <summary>
        /// StringBuilder.Replace changes every occurrence of a token and does nothing when the
        /// token is absent. The Contains guards below only skip the work of building a fragment for
        /// pages that lack its token; each guard copies the whole buffer through ToString.
        /// </summary>
        private void ReplaceColorSpecificationParameters(DriverBase driver, StringBuilder sb)
        {
            /////////////////////
            //// IviInstallation
            /////////////////////
            sb.Replace("###INSTALLATION_IVIC_FILES###", this.Template.InstallationIviCFiles);

            /////////////////////////
            //// Driver Prefix Values
            /////////////////////////
            sb.Replace("###DRIVER_IVI_FUNCTIONS_PREFIX###", driver.IviC.Library.Prefix);
            // Case variants of the library prefix; a prefix "Ab" gives "AB" and "ab". The closing
            // ### keeps ###DRIVER_IVI_FUNCTIONS_PREFIX### from matching inside the _UPPER and
            // _LOWER tokens, so the order of these replacements does not matter.
            sb.Replace("###DRIVER_IVI_FUNCTIONS_PREFIX_UPPER###", driver.IviC.Library.Prefix.ToUpper());
            sb.Replace("###DRIVER_IVI_FUNCTIONS_PREFIX_LOWER###", driver.IviC.Library.Prefix.ToLower());

            //////////////////////////
            //// Driver Basic Elements
            //////////////////////////
            sb.Replace("###DRIVER_COPYRIGHT###", driver.Copyright);
            // Both the description token and the name token below receive driver.Name; only the
            // long description comes from the IVI-C section.
            sb.Replace("###DRIVER_DESCRIPTION###", driver.Name);
            sb.Replace("###DRIVER_VENDOR###", driver.Vendor);
            sb.Replace("###DRIVER_LONG_DESCRIPTION###", driver.IviC.Description);
            sb.Replace("###DRIVER_NAME###", driver.Name);

            sb.Replace("###DRIVER_INSTRUMENT_MODEL_ID_DEFAULT_VALUE###", driver.DefaultInstrumentModel);
            sb.Replace("###DRIVER_VERSION_MAJORMINOR###", String.Format("{0}.{1}", driver.IviC.Version.Major, driver.IviC.Version.Minor));
            sb.Replace("###DRIVER_VERSION_MAJORMINORBUILD###", String.Format("{0}.{1}.{2}", driver.IviC.Version.Major, driver.IviC.Version.Minor, driver.IviC.Version.Build));
            sb.Replace("###DRIVER_VERSION_MAJORMINORBUILDREVISION###", String.Format("{0}.{1}.{2}.{3}", driver.IviC.Version.Major, driver.IviC.Version.Minor, driver.IviC.Version.Build, driver.IviC.Version.Revision));
            sb.Replace("###DRIVER_VERSION_MAJOR###", driver.IviC.Version.Major.ToString());
            sb.Replace("###DRIVER_VERSION_MINOR###", driver.IviC.Version.Minor.ToString());

            // The supported models are stored comma-separated; a space is added after each comma,
            // so "A,B" becomes "A, B".
            sb.Replace("###DRIVER_MODEL_LIST###", driver.SupportedModels.Replace(",", ", "));

            /////////////////////////////////
            //// BoilerplateUseDriverLanguages
            /////////////////////////////////
            if (sb.ToString().Contains("###BOILERPLATE_USE_DRIVER_LANGUAGES###"))
            {
                // The command reference fragment walks every function and attribute in the driver
                // library, which is why it is built only when the page asks for it.
                sb.Replace("###BOILERPLATE_USE_DRIVER_LANGUAGES###", this.BuildBoilerplateUseDriverLanguages(driver));
            }

            /////////////////////////
            //// BoilerplateCompliance
            /////////////////////////
            if (sb.ToString().Contains("###BOILERPLATE_COMPLIANCE###"))
            {
                // Compliance pages get one list item per repeated capability.
                sb.Replace("###BOILERPLATE_COMPLIANCE###", this.BuildBoilerplateCompliance(driver));
            }

            /////////////////////////
            //// BoilerplateOverview
            /////////////////////////
            if (sb.ToString().Contains("###BOILERPLATE_USE_COMMAND_LANGUAGES###"))
            {
                // This token gets the same fragment as ###BOILERPLATE_USE_DRIVER_LANGUAGES###,
                // built a second time, so a page holding both tokens walks the library twice.
                sb.Replace("###BOILERPLATE_USE_COMMAND_LANGUAGES###", this.BuildBoilerplateUseDriverLanguages(driver));
            }

            if (sb.ToString().Contains("###BOILERPLATE_OVERVIEW###"))
            {
                // Overview pages get one details table row per repeated capability.
                sb.Replace("###BOILERPLATE_OVERVIEW###", this.BuildBoilerplateOverview(driver));
            }

            // Whether the driver has a default instrument class decides between the class-specific
            // compliance wording and the custom-specific wording.
            InstrumentClassInfo defaultInstrumentClass = driver.GetDefaultInstrumentClass();

            if (defaultInstrumentClass != null)
            {
                ////////////////////////////////////////
                //// BoilerplateComplianceSpecificDriver
                ////////////////////////////////////////

                sb.Replace("###COMPLIANCE_NAME_INSTRUMENT_SPECIFIC###", Template.ComplianceNameIviCSpecificDriver);
                // The class name in three cases, plus its version as major.minor.
                sb.Replace("###SPECIFIC_IVI_CLASS_NAME###", defaultInstrumentClass.Name);
                sb.Replace("###SPECIFIC_IVI_CLASS_NAME_UPPER###", defaultInstrumentClass.Name.ToUpper());
                sb.Replace("###SPECIFIC_IVI_CLASS_NAME_LOWER###", defaultInstrumentClass.Name.ToLower());
                sb.Replace("###SPECIFIC_IVI_CLASS_VERSION_MAJORMINOR###", String.Format("{0}.{1}", defaultInstrumentClass.Version.Major, defaultInstrumentClass.Version.Minor));

                StringBuilder intClassList = new StringBuilder();

                // Lists every class whose IsIviDriver is false, sorted by name, one item each; a
                // class named Foo gives "<li>Foo class specification</li>". With no such classes
                // the list is empty and its token becomes an empty string.
                foreach (InstrumentClassInfo instrumentClassInfo in driver.IviInstrumentClasses.Where(g => g.IsIviDriver == false).OrderBy(g => g.Name))
                {
                    intClassList.AppendLine(string.Format("<li>{0}" + " " + "class specification</li>", instrumentClassInfo.Name));
                }

                // The LXI sync specification is appended after the sorted list, so it always comes
                // last whatever its name, and only when it is both required and present.
                if (driver.Lxi.RequiresLxiSync && (driver.Lxi.IviLxiSync != null))
                {
                    intClassList.AppendLine(string.Format("<li>{0}" + " " + "class specification</li>", driver.Lxi.IviLxiSync.Name));
                }

                sb.Replace("###COMPLIANCE_NAME_LIST_INSTRUMENT_CLASSES###", intClassList.ToString());

                ////////////////////////////////////////
                //// BoilerplateComplianceListGroups
                ////////////////////////////////////////
                if (sb.ToString().Contains("###COMPLIANCE_NAME_LIST_INSTRUMENT_CLASSES_CAPABILITY_GROUPS###"))
                {
                    // Uses the same filter, ordering and LXI sync rule as the class list above, so
                    // the capability group sections follow the order of that list.
                    StringBuilder intClassCapabilityGroupList = new StringBuilder();

                    foreach (InstrumentClassInfo instrumentClassInfo in driver.IviInstrumentClasses.Where(g => g.IsIviDriver == false).OrderBy(g => g.Name))
                    {
                        intClassCapabilityGroupList.AppendLine(this.BuildComplianceInstClassCapabilityGroups(driver, instrumentClassInfo));
                    }

                    if (driver.Lxi.RequiresLxiSync && (driver.Lxi.IviLxiSync != null))
                    {
                        intClassCapabilityGroupList.AppendLine(this.BuildComplianceInstClassCapabilityGroups(driver, driver.Lxi.IviLxiSync));
                    }

                    sb.Replace("###COMPLIANCE_NAME_LIST_INSTRUMENT_CLASSES_CAPABILITY_GROUPS###", intClassCapabilityGroupList.ToString());
                }
            }
            else
            {
                /////////////////////////////////////////////
                //// BoilerplateComplianceCustomSpecificDriver
                /////////////////////////////////////////////
                sb.Replace("###SPECIFIC_IVI_CLASS_NAME###", "N/A");
                sb.Replace("###COMPLIANCE_NAME_INSTRUMENT_SPECIFIC###", Template.ComplianceNameIviCCustomSpecificDriver);
            }
        }

        /// <summary>
        /// Concatenates one entry per capability group of the specification, sorted by group name;
        /// a specification with no groups gives an empty string.
        /// </summary>
        private string BuildComplianceInstClassCapabilityGroups(DriverBase driver, SpecificationInfo specification)
        {
            StringBuilder sb = new StringBuilder();

            foreach (CapabilityGroup group in specification.CapabilityGroups.OrderBy(g => g.Name))
            {
                sb.Append(this.BuildComplianceCapabilityGroup(driver, group));
            }

            return sb.ToString();
        }

        private string BuildComplianceCapabilityGroup(DriverBase driver, CapabilityGroup group)
        {
            // Each entry fills name and description, and its supported flag chooses between the
            // supported and not-supported template text.
            StringBuilder sb = new StringBuilder(Template.SupportedGroupCapabilityListEntry);

            sb.Replace("###COMPLIANCE_NAME###", group.Name);
            sb.Replace("###COMPLIANCE_LONG_DESCRIPTION###", group.Description);
            sb.Replace("###COMPLIANCE_SUPPORTED###", group.IsSupported ? Template.SupportedGroupCapabilityListEntrySupported : Template.SupportedGroupCapabilityListEntryNotSupported);

            return sb.ToString();
        }

        /// <summary>
        /// Emits one list item per repeated capability in the order the driver holds them,
        /// unsorted; with none the result is empty.
        /// </summary>
        private string BuildBoilerplateCompliance(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder();

            foreach (RepeatedCapability repCap in driver.RepeatedCapabilities)
            {
                sb.Append(this.BuildBoilerplateAccessingRepCaps(driver, repCap));
            }

            return sb.ToString();
        }

        /// <summary>
        /// The qualified name comes from the inherited GetRepCapQualifiedNameFromDriver helper.
        /// </summary>
        private string BuildBoilerplateAccessingRepCaps(DriverBase driver, RepeatedCapability repCap)
        {
            StringBuilder sb = new StringBuilder(Template.AccessingRepCapsRepCapListItem);

            sb.Replace("###REPCAP_NAME###", this.GetRepCapQualifiedNameFromDriver(driver, repCap));
            return sb.ToString();
        }

        /// <summary>
        /// Like the compliance list, rows follow the driver's own order of repeated capabilities.
        /// </summary>
        private string BuildBoilerplateOverview(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder();

            foreach (RepeatedCapability repCap in driver.RepeatedCapabilities)
            {
                sb.Append(this.BuildBoilerplateOverviewAccessingRepCaps(driver, repCap));
            }

            return sb.ToString();
        }

        private string BuildBoilerplateOverviewAccessingRepCaps(DriverBase driver, RepeatedCapability repCap)
        {
            // A row carries the qualified name, an anchor from the inherited helper, the dynamic
            // flag, the IVI-C style and the physical name list.
            StringBuilder sb = new StringBuilder(Template.IviCAccessingRepCapsRepCapDetailsTableRow);

            sb.Replace("###REPCAP_NAME###", this.GetRepCapQualifiedNameFromDriver(driver, repCap));
            sb.Replace("###REPCAP_NAME_ANCHOR###", this.GetRepCapAnchorFromDriver(driver, repCap));

            sb.Replace("###REPCAP_DYNAMIC###", this.BuildBoilerplateOverviewAccessingRepCapsDynamicValue(repCap));
            sb.Replace("###REPCAP_IVI_COM_STYLE###", this.BuildBoilerplateOverviewAccessingRepCapsIviCOMStyleValue(repCap));
            sb.Replace("###REPCAP_PHYSICAL_NAMES###", this.BuildBoilerplateOverviewAccessingRepCapsPhysicalNamesValue(repCap));

            return sb.ToString();
        }

        /// <summary>
        /// The boolean flag selects one of two fixed template strings.
        /// </summary>
        private string BuildBoilerplateOverviewAccessingRepCapsDynamicValue(RepeatedCapability repCap)
        {
            if (repCap.IsDynamic == true)
            {
                return Template.AccessingRepCapsRepCapDetailsDynamicYes;
            }
            else
            {
                return Template.AccessingRepCapsRepCapDetailsDynamicNo;
            }
        }

        /// <summary>
        /// Parameter and Collection styles share the parameter-style text, and Selector has its
        /// own. Any other style throws NotSupportedException, which ends generation of the whole
        /// page.
        /// </summary>
        private string BuildBoilerplateOverviewAccessingRepCapsIviCOMStyleValue(RepeatedCapability repCap)
        {
            switch (repCap.Style)
            {
                case RepCapStyle.Parameter:
                case RepCapStyle.Collection:
                    return Template.AccessingRepCapsRepCapDetailsIviCStyleParameter;

                case RepCapStyle.Selector:
                    return Template.AccessingRepCapsRepCapDetailsIviCStyleSelector;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// One fragment per physical name list entry, joined with no separator; no entries give an
        /// empty string.
        /// </summary>
        private string BuildBoilerplateOverviewAccessingRepCapsPhysicalNamesValue(RepeatedCapability repCap)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string list in repCap.PhysicalNameLists)
            {
                sb.Append(this.BuildBoilerplateOverviewAccessingRepCapsPhysicalName(list));
            }

            return sb.ToString();
        }

        private string BuildBoilerplateOverviewAccessingRepCapsPhysicalName(string name)
        {
            StringBuilder sb = new StringBuilder(Template.AccessingRepCapsRepCapDetailsPhysicalName);

            sb.Replace("###REP_CAP_PHYS_NAME###", name);

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the sorted per-command entries in the outer reference snippet.
        /// </summary>
        private string BuildBoilerplateUseDriverLanguages(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder(Template.IviCCommandReferenceValues);

            sb.Replace("###BOILERPLATE_REFERENCE_VALUES###", this.BuildBoilerplateUseDriverReferenceLists(driver));

            return sb.ToString();
        }

        /// <summary>
        /// Builds a map from each instrument command string to the functions and attributes that
        /// use it, then emits one entry per command. Keys are sorted with the default culture-aware
        /// string comparer, while the dictionary matches keys case-sensitively, so "A" and "a" stay
        /// separate entries.
        /// </summary>
        private string BuildBoilerplateUseDriverReferenceLists(DriverBase driver)
        {
            StringBuilder sb = new StringBuilder();

            Dictionary<string, List<IviCFunctionAndAttributeBase>> refMap = new Dictionary<string, List<IviCFunctionAndAttributeBase>>();

            this.BuildLibraryReferenceList(driver.IviC.Library, refMap);

            List<string> keyList = new List<string>();

            keyList.AddRange(refMap.Keys);

            keyList.Sort();

            foreach (string key in keyList)
            {
                sb.Append(this.BuildBoilerplateUseDriverReferences(key, refMap[key]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Functions are added before attributes, so under any one command the functions are listed
        /// first, each group in the order the library returns it.
        /// </summary>
        private void BuildLibraryReferenceList(IviCLibrary library, Dictionary<string, List<IviCFunctionAndAttributeBase>> refMap)
        {
            foreach (IviCFunction function in library.GetAllFunctions())
            {
                foreach (string command in this.GetDriverFunctionReferenceList(function))
                {
                    this.AddToReferenceMap(refMap, command, function);
                }
            }

            foreach (IviCAttribute attribute in library.GetAllAttributes())
            {
                foreach (string command in this.GetDriverAttributeReferenceList(attribute))
                {
                    this.AddToReferenceMap(refMap, command, attribute);
                }
            }
        }

        /// <summary>
        /// Collects one command per map entry; duplicate commands are kept, so a function mapped
        /// twice to one command is listed twice under that key.
        /// </summary>
        private string[] GetDriverFunctionReferenceList(IviCFunction function)
        {
            List<string> l = new List<string>();

            foreach (MethodInstrumentCommandInfo cmd in function.InstrumentCommandMap.Values)
            {
                l.Add(cmd.Command);
            }

            return l.ToArray();
        }

        /// <summary>
        /// A writable attribute contributes its setter command and a readable one its getter; a
        /// read-write attribute contributes both, and if the two strings match it is listed twice
        /// under that command. A null command makes the dictionary lookup throw
        /// ArgumentNullException.
        /// </summary>
        private string[] GetDriverAttributeReferenceList(IviCAttribute attribute)
        {
            List<string> l = new List<string>();

            foreach (PropertyInstrumentCommandInfo cmd in attribute.InstrumentCommandMap.Values)
            {
                if (attribute.IsWritable == true)
                {
                    l.Add(cmd.SetterCommand);
                }

                if (attribute.IsReadable == true)
                {
                    l.Add(cmd.GetterCommand);
                }
            }

            return l.ToArray();
        }

        /// <summary>
        /// Creates the list the first time a command is seen and appends afterwards, so the order
        /// in which items were added is preserved.
        /// </summary>
        private void AddToReferenceMap(Dictionary<string, List<IviCFunctionAndAttributeBase>> refMap, string command, IviCFunctionAndAttributeBase func)
        {
            List<IviCFunctionAndAttributeBase> list;

            if (refMap.TryGetValue(command, out list) == false)
            {
                list = new List<IviCFunctionAndAttributeBase>();

                refMap.Add(command, list);
            }

            list.Add(func);
        }

        /// <summary>
        /// One snippet per command, holding the command text and its linked references.
        /// </summary>
        private string BuildBoilerplateUseDriverReferences(string driverCmd, List<IviCFunctionAndAttributeBase> refList)
        {
            StringBuilder sb = new StringBuilder(Template.IviCCommandReferenceValue);

            sb.Replace("###BOILERPLATE_COMMAND###", driverCmd);
            sb.Replace("###BOILERPLATE_USE_REFERENCES###", this.BuildBoilerplateDeveloperReferences(refList));

            return sb.ToString();
        }

        /// <summary>
        /// The first item uses the first-reference snippet and later items the next-reference
        /// snippet. The choice depends on the builder still being empty, so if the first fragment
        /// came out empty, the next item would also use the first-reference snippet.
        /// </summary>
        private string BuildBoilerplateDeveloperReferences(List<IviCFunctionAndAttributeBase> funcList)
        {
            StringBuilder sb = new StringBuilder();

            foreach (IviCFunctionAndAttributeBase cfunc in funcList)
            {
                if (sb.Length == 0)
                {
                    sb.Append(this.BuildBoilerplateDeveloperReference(cfunc));
                }
                else
                {
                    sb.Append(this.BuildBoilerplateDeveloperNextReference(cfunc));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The link target is the anchor that IviCObjectModelUtilities computes for the function or
        /// attribute, and the link text is its name.
        /// </summary>
        private string BuildBoilerplateDeveloperReference(IviCFunctionAndAttributeBase cfunc)
        {
            StringBuilder sb = new StringBuilder(Template.IviCCommandReferenceValueFirstReference);

            sb.Replace("###LINK_HREF###", IviC.IviCObjectModelUtilities.GetIviCFunctionAndAttributeBaseAnchor(cfunc));
            sb.Replace("###BOILERPLATE_CAPABILITY###", cfunc.Name);

            return sb.ToString();
        }

        /// <summary>
        /// Same substitutions as the first-reference builder, applied to the snippet used for every
        /// later reference.
        /// </summary>
        private string BuildBoilerplateDeveloperNextReference(IviCFunctionAndAttributeBase cfunc)
        {
            StringBuilder sb = new StringBuilder(Template.IviCCommandReferenceValueNextReference);

            sb.Replace("###LINK_HREF###", IviC.IviCObjectModelUtilities.GetIviCFunctionAndAttributeBaseAnchor(cfunc));
            sb.Replace("###BOILERPLATE_CAPABILITY###", cfunc.Name);

            return sb.ToString();
        }
	}
}

/*
 * Builds the HTML help pages for an instrument driver by loading a page template and swapping its
 * @@NAME@@ placeholder tokens for values read from a DriverBase. Each public page method runs the
 * same fixed pipeline on one StringBuilder: header replacement, footer replacement, then
 * ReplaceCommonNames, and finally any page-specific list token. Lists are made by copying a small
 * template fragment once per item (interface, assembly, capability group, repeated capability,
 * command), filling its tokens and concatenating the results. The command reference groups driver
 * members under the instrument command strings they map to, then emits the groups in sorted
 * command order.
 */
namespace ZennoVex.Nimbus.Help
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using ZennoVex.Nimbus.IviNet;

    /// <summary>
    /// Page generator whose template fragments all come from the Template passed to the base
    /// constructor; every fill method reads fragments from it, so one instance produces all pages
    /// for one template set.
    /// </summary>
    public class IviNetDriverBoilerplateGenerator : IviNetDriverHtmlFileGenerator
    {
        public IviNetDriverBoilerplateGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
        }

        /// <summary>
        /// Rejects both null and empty names with ArgumentNullException, then returns the
        /// template's bytes for that name unchanged, with no token replacement.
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
        /// Null or empty name and null driver are rejected before any template is loaded.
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

            // ReplaceCommonNames runs after the header and footer passes, so any @@ tokens those
            // passes put into the text are still covered by the common-name pass.
            StringBuilder content = new StringBuilder(this.Template.GetHtmlFileContent(name));
            this.ReplaceHeader(driver, content);
            this.ReplaceFooter(driver, content);
            this.ReplaceCommonNames(driver, content);
            return content.ToString();
        }

        /// <summary>
        /// Unlike GetHtmlFileContent, a null driver here raises ArgumentException rather than
        /// ArgumentNullException.
        /// </summary>
        public string GetIviNetHierarchy(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentException("driver");
            }

            StringBuilder content = new StringBuilder(this.Template.IviNetHierarchyFileContent);
            this.ReplaceHeader(driver, content);
            this.ReplaceFooter(driver, content);
            this.ReplaceCommonNames(driver, content);
            // The hierarchy list is inserted after the common-name pass, so any common tokens
            // inside the list fragments stay unreplaced.
            content.Replace("@@IVINET_HIERARCHY_LIST@@", this.GetIviNetHierarchyList(driver));
            return content.ToString();
        }

        /// <summary>
        /// Emits root interfaces in a fixed order: the driver's own assembly first, then the IVI
        /// driver assembly it references, then each non-IviDriver instrument class in collection
        /// order, and last the LXI sync interface when the driver requires it.
        /// </summary>
        private string GetIviNetHierarchyList(DriverBase driver)
        {
            StringBuilder list = new StringBuilder();
            list.Append(this.GetIviNetHierarchyRootInterface(driver.IviNet.Assembly.RootInterface));
            // Single throws unless exactly one referenced assembly is flagged as the IVI driver
            // assembly, so zero or several such references abort the whole page.
            list.Append(this.GetIviNetHierarchyRootInterface(driver.IviNet.Assembly.ReferencedAssemblies.Single(a => a.IsIviDriverAssembly).RootInterface));

            foreach (var ic in driver.IviInstrumentClasses.Where(ic => !ic.IsIviDriver))
            {
                list.Append(this.GetIviNetHierarchyRootInterface(ic.IviNet.RootInterface));
            }

            if (driver.Lxi != null && driver.Lxi.RequiresLxiSync)
            {
                // Only RequiresLxiSync is checked here; IviLxiSync itself is dereferenced without
                // a null test.
                list.Append(this.GetIviNetHierarchyRootInterface(driver.Lxi.IviLxiSync.IviNet.RootInterface));
            }

            return list.ToString();
        }

        /// <summary>
        /// Fills one copy of the root-interface fragment with the interface name and the link
        /// produced by the inherited GetLink.
        /// </summary>
        private string GetIviNetHierarchyRootInterface(IviNetInterface ri)
        {
            StringBuilder rootInterface = new StringBuilder(this.Template.IviNetHierarchyRootInterface);
            rootInterface.Replace("@@IVINET_ROOT_INTERFACE_NAME@@", ri.Name);
            rootInterface.Replace("@@IVINET_ROOT_INTERFACE_LINK@@", GetLink(ri));
            return rootInterface.ToString();
        }

        /// <summary>
        /// Same pipeline as GetIviNetHierarchy, but the page-specific token is the flat namespace
        /// list; a null driver raises ArgumentException.
        /// </summary>
        public string GetIviNetFlat(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentException("driver");
            }

            StringBuilder content = new StringBuilder(this.Template.IviNetFlatFileContent);
            this.ReplaceHeader(driver, content);
            this.ReplaceFooter(driver, content);
            this.ReplaceCommonNames(driver, content);
            content.Replace("@@FLAT_NAMESPACE_LIST@@", this.GetFlatNamespaceList(driver));
            return content.ToString();
        }

        /// <summary>
        /// Walks the same sources in the same order as GetIviNetHierarchyList, but emits one entry
        /// per assembly; for instrument classes and LXI sync the assembly is reached through the
        /// root interface.
        /// </summary>
        private string GetFlatNamespaceList(DriverBase driver)
        {
            StringBuilder list = new StringBuilder();
            list.Append(this.GetFlatNamespace(driver.IviNet.Assembly));
            list.Append(this.GetFlatNamespace(driver.IviNet.Assembly.ReferencedAssemblies.Single(a => a.IsIviDriverAssembly)));

            foreach (var ic in driver.IviInstrumentClasses.Where(ic => !ic.IsIviDriver))
            {
                list.Append(this.GetFlatNamespace(ic.IviNet.RootInterface.Assembly));
            }

            if (driver.Lxi != null && driver.Lxi.RequiresLxiSync)
            {
                list.Append(this.GetFlatNamespace(driver.Lxi.IviLxiSync.IviNet.RootInterface.Assembly));
            }

            return list.ToString();
        }

        private string GetFlatNamespace(IviNetAssembly assembly)
        {
            StringBuilder ns = new StringBuilder(this.Template.IviNetFlatNamespace);
            ns.Replace("@@NAMESPACE_NAME@@", assembly.RootInterface.Namespace);
            ns.Replace("@@NAMESPACE_LINK@@", GetLink(assembly));
            return ns.ToString();
        }

        private void ReplaceCommonNames(DriverBase driver, StringBuilder content)
        {
            content.Replace("@@COPYRIGHT@@", driver.Copyright);
            content.Replace("@@DRIVER_NAME@@", driver.Name);
            // This token is always cleared to an empty string rather than filled from the driver.
            content.Replace("@@IVINET_DLL_NAME_MINUS_EXTENSION@@", string.Empty);
            content.Replace("@@IVINET_DLL_NAME_MINUS_PATH_OR_EXTENSION@@", Path.GetFileNameWithoutExtension(driver.IviNet.Assembly.FileName));
            content.Replace("@@IVINET_NAMESPACE@@", driver.IviNet.Assembly.DefaultNamespace);
            content.Replace("@@VENDOR@@", driver.Vendor);
            content.Replace("@@DRIVER_DESCRIPTION@@", driver.IviNet.Description);
            content.Replace("@@DRIVER_DOCUMENTATION_FILE_NAME_NO_EXTEN@@", driver.Name);
            content.Replace("@@DEFAULT_MODEL@@", driver.DefaultInstrumentModel);
            content.Replace("@@DRIVER_VERSION_MAJOR_DOT_MINOR@@", string.Format("{0}.{1}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor));
            content.Replace("@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD@@", string.Format("{0}.{1}.{2}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor, driver.IviNet.Version.Build));
            content.Replace("@@DRIVER_VERSION_MAJOR_DOT_MINOR_DOT_BUILD_DOT_REVISION@@", string.Format("{0}.{1}.{2}.{3}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor, driver.IviNet.Version.Build, driver.IviNet.Version.Revision));
            content.Replace("@@DRIVER_VERSION_MAJOR@@", driver.IviNet.Version.Major.ToString());
            content.Replace("@@DRIVER_VERSION_MINOR@@", driver.IviNet.Version.Minor.ToString());
            // Only the exact ", " separator gains a line break: "A, B,C" becomes "A, <br />B,C".
            content.Replace("@@SUPPORTED_MODELS_NEWLINE_SEPARATED@@", driver.SupportedModels.Replace(", ", ", <br />"));

            // Each Contains check copies the whole content to a string, and the list behind it is
            // only built when its token is present, so pages without the token skip the command
            // scan.
            if (content.ToString().Contains("@@INTERNAL_BROWSABLE_SUPPORTED_CAPABILITIES_LIST@@"))
            {
                content.Replace("@@INTERNAL_BROWSABLE_SUPPORTED_CAPABILITIES_LIST@@", this.GetIviNetCommandReferenceValues(driver));
            }

            if (content.ToString().Contains("@@ACCESSING_REPCAPS_REPCAP_LIST@@"))
            {
                content.Replace("@@ACCESSING_REPCAPS_REPCAP_LIST@@", this.GetAccessingRepCapsRepCapList(driver));
            }

            if (content.ToString().Contains("@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_REPCAP_DETAILS_TABLE@@"))
            {
                content.Replace(
                    "@@INTERNAL_BROWSABLE_ACCESSING_REPCAPS_REPCAP_DETAILS_TABLE@@",
                    this.GetAccessingRepCapsRepCapDetailsTable(driver));
            }

            // With no default instrument class only the class name and compliance tokens are
            // filled; the case variants, spec version, supported-class list and commands-by-class
            // tokens are left as they are.
            var instrumentClass = driver.GetDefaultInstrumentClass();
            if (instrumentClass != null)
            {
                // The instrument-specific compliance wording is used when a default class exists;
                // the custom wording in the else branch otherwise.
                content.Replace("@@COMPLIANCE_NAME_INSTRUMENT_SPECIFIC@@", this.Template.ComplianceNameIviNetSpecificDriver);
                content.Replace("@@INSTRUMENT_CLASS_NAME@@", instrumentClass.Name);
                // ToUpper and ToLower use the current culture, so the output can vary with the
                // machine's locale.
                content.Replace("@@INSTRUMENT_CLASS_NAME_IN_ALL_CAPS@@", instrumentClass.Name.ToUpper());
                content.Replace("@@INSTRUMENT_CLASS_NAME_IN_ALL_LOWERCASE@@", instrumentClass.Name.ToLower());
                // Spec version comes from the default instrument class, not the driver version,
                // e.g. class version 3.0 gives "3.0".
                content.Replace("@@SPEC_VERSION_MAJOR_DOT_MINOR@@", string.Format("{0}.{1}", instrumentClass.Version.Major, instrumentClass.Version.Minor));

                StringBuilder supportedInstrumentClasses = new StringBuilder();
                // Classes are listed by name in sorted order, and the LXI sync entry, if any, is
                // always appended after them unsorted.
                foreach (var ic in driver.IviInstrumentClasses.Where(ic => !ic.IsIviDriver).OrderBy(ic => ic.Name))
                {
                    supportedInstrumentClasses.AppendLine(string.Format("<li>{0}</li>", ic.Name));
                }

                // This path, unlike the hierarchy and flat lists, also requires IviLxiSync to be
                // non-null before using it.
                if (driver.Lxi != null && driver.Lxi.RequiresLxiSync && driver.Lxi.IviLxiSync != null)
                {
                    supportedInstrumentClasses.AppendLine(string.Format("<li>{0}</li>", driver.Lxi.IviLxiSync.Name));
                }

                content.Replace("@@SUPPORTED_INSTRUMENT_CLASSES_LIST@@", supportedInstrumentClasses.ToString());

                // Built only when the token is present, using the same class order as the
                // supported-classes list so the two sections line up.
                if (content.ToString().Contains("@@INTERNAL_BROWSABLE_IVINET_COMMANDS_SUPPORTED_BY_CLASS_LIST@@"))
                {
                    StringBuilder commandsSupportedByClasses = new StringBuilder();
                    foreach (var ic in driver.IviInstrumentClasses.Where(ic => !ic.IsIviDriver).OrderBy(ic => ic.Name))
                    {
                        commandsSupportedByClasses.AppendLine(this.GetIviNetCommandsSupportedByClassList(driver, ic));
                    }

                    if (driver.Lxi != null && driver.Lxi.RequiresLxiSync && driver.Lxi.IviLxiSync != null)
                    {
                        commandsSupportedByClasses.AppendLine(this.GetIviNetCommandsSupportedByClassList(driver, driver.Lxi.IviLxiSync));
                    }

                    content.Replace(
                        "@@INTERNAL_BROWSABLE_IVINET_COMMANDS_SUPPORTED_BY_CLASS_LIST@@",
                        commandsSupportedByClasses.ToString());
                }
            }
            else
            {
                content.Replace("@@INSTRUMENT_CLASS_NAME@@", "Unspecified");
                content.Replace("@@COMPLIANCE_NAME_INSTRUMENT_SPECIFIC@@", this.Template.ComplianceNameIviNetCustomSpecificDriver);
            }
        }

        /// <summary>
        /// Produces one capability-group entry per group, in the specification's own order; a
        /// specification with no groups yields an empty string.
        /// </summary>
        private string GetIviNetCommandsSupportedByClassList(DriverBase driver, SpecificationInfo specification)
        {
            var content = new StringBuilder();
            foreach (var capabilityGroup in specification.CapabilityGroups)
            {
                content.Append(this.GetCapabilityGroupList(driver, capabilityGroup));
            }

            return content.ToString();
        }

        /// <summary>
        /// Picks the supported or not-supported fragment from IsSupported and inserts it into the
        /// group entry along with the group name and description.
        /// </summary>
        private string GetCapabilityGroupList(DriverBase driver, CapabilityGroup capabilityGroup)
        {
            StringBuilder capabilityGroupList = new StringBuilder(this.Template.SupportedGroupCapabilityListEntry);
            capabilityGroupList.Replace("@@IVINET_CAPABILITY_GROUP_NAME_WITHOUT_SPACES@@", capabilityGroup.Name);
            capabilityGroupList.Replace("@@IVINET_CAPABILITY_GROUP_DESCRIPTION_INTERFACE@@", capabilityGroup.Description);
            capabilityGroupList.Replace("@@IVINET_CAPABILITY_GROUP_SUPPORTED@@", capabilityGroup.IsSupported ? this.Template.SupportedGroupCapabilityListEntrySupported : this.Template.SupportedGroupCapabilityListEntryNotSupported);
            return capabilityGroupList.ToString();
        }

        /// <summary>
        /// One list item per repeated capability in the driver's order; this overload and the next
        /// share a name and differ only by the repCap parameter.
        /// </summary>
        private string GetAccessingRepCapsRepCapList(DriverBase driver)
        {
            StringBuilder repCapList = new StringBuilder();
            foreach (var repCap in driver.RepeatedCapabilities)
            {
                repCapList.Append(this.GetAccessingRepCapsRepCapList(driver, repCap));
            }

            return repCapList.ToString();
        }

        /// <summary>
        /// Fills the list-item fragment with the qualified name from the inherited
        /// GetRepCapQualifiedNameFromDriver.
        /// </summary>
        private string GetAccessingRepCapsRepCapList(DriverBase driver, RepeatedCapability repCap)
        {
            StringBuilder repCapListItem = new StringBuilder(this.Template.AccessingRepCapsRepCapListItem);
            repCapListItem.Replace("@@ACCESSING_REPCAPS_REPCAP_NAME_QUALIFIED@@", GetRepCapQualifiedNameFromDriver(driver, repCap));
            return repCapListItem.ToString();
        }

        /// <summary>
        /// One details row per repeated capability, in the same order as the list above, so list
        /// and table entries correspond.
        /// </summary>
        private string GetAccessingRepCapsRepCapDetailsTable(DriverBase driver)
        {
            StringBuilder repCapTable = new StringBuilder();
            foreach (var repCap in driver.RepeatedCapabilities)
            {
                repCapTable.Append(this.GetAccessingRepCapsRepCapDetailsTableRow(driver, repCap));
            }

            return repCapTable.ToString();
        }

        /// <summary>
        /// Each row fills five tokens: qualified name, anchor, dynamic flag, access style and the
        /// physical-name list.
        /// </summary>
        private string GetAccessingRepCapsRepCapDetailsTableRow(DriverBase driver, RepeatedCapability repCap)
        {
            StringBuilder repCapTableRow = new StringBuilder(this.Template.IviNetAccessingRepCapsRepCapDetailsTableRow);
            repCapTableRow.Replace("@@ACCESSING_REPCAPS_REPCAP_NAME_QUALIFIED@@", GetRepCapQualifiedNameFromDriver(driver, repCap));
            repCapTableRow.Replace("@@ACCESSING_REPCAPS_REPCAP_ANCHOR@@", GetRepCapAnchorFromDriver(driver, repCap));
            repCapTableRow.Replace("@@ACCESSING_REPCAPS_REPCAP_IS_DYNAMIC@@", this.GetIsDynamic(repCap));
            repCapTableRow.Replace("@@ACCESSING_REPCAPS_REPCAP_IVINET_STYLE@@", this.GetStyle(repCap));
            repCapTableRow.Replace("@@ACCESSING_REPCAPS_REPCAP_PHYSICAL_NAME_LIST@@", this.GetPhysicalNameList(repCap));
            return repCapTableRow.ToString();
        }

        private string GetIsDynamic(RepeatedCapability repCap)
        {
            return repCap.IsDynamic ? this.Template.AccessingRepCapsRepCapDetailsDynamicYes : this.Template.AccessingRepCapsRepCapDetailsDynamicNo;
        }

        /// <summary>
        /// Maps each of the three known styles to its template text; any other Style value, such as
        /// an undefined enum cast, throws NotSupportedException.
        /// </summary>
        private string GetStyle(RepeatedCapability repCap)
        {
            switch (repCap.Style)
            {
                case RepCapStyle.Collection:
                    return this.Template.AccessingRepCapsRepCapDetailsIviNetStyleCollection;
                case RepCapStyle.Selector:
                    return this.Template.AccessingRepCapsRepCapDetailsIviNetStyleSelector;
                case RepCapStyle.Parameter:
                    return this.Template.AccessingRepCapsRepCapDetailsIviNetStyleParameter;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Each name yields one filled fragment; an empty PhysicalNameLists collection gives an
        /// empty string in the row.
        /// </summary>
        private string GetPhysicalNameList(RepeatedCapability repCap)
        {
            var physicalNameList = new StringBuilder();
            foreach (var physicalNameInList in repCap.PhysicalNameLists)
            {
                physicalNameList.Append(this.GetPhysicalName(physicalNameInList));
            }

            return physicalNameList.ToString();
        }

        private string GetPhysicalName(string name)
        {
            var physicalName = new StringBuilder(this.Template.AccessingRepCapsRepCapDetailsPhysicalName);
            physicalName.Replace("@@ACCESSING_REPCAPS_REPCAP_IVINET_PHYSICAL_NAME@@", name);
            return physicalName.ToString();
        }

        /// <summary>
        /// Wraps the sorted command list in the outer command-reference fragment.
        /// </summary>
        private string GetIviNetCommandReferenceValues(DriverBase driver)
        {
            StringBuilder content = new StringBuilder(this.Template.IviNetCommandReferenceValues);
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_LIST@@", this.GetIviNetCommandReferenceValueList(driver));
            return content.ToString();
        }

        /// <summary>
        /// Only classes in the driver's own assembly are scanned; referenced assemblies contribute
        /// no commands.
        /// </summary>
        private string GetIviNetCommandReferenceValueList(DriverBase driver)
        {
            StringBuilder content = new StringBuilder();
            Dictionary<string, List<IviNetMethodAndPropertyBase>> commandLists = new Dictionary<string, List<IviNetMethodAndPropertyBase>>();
            this.AddCommandLists(driver, driver.IviNet.Assembly, commandLists);
            var sortedKeys = new List<string>();
            sortedKeys.AddRange(commandLists.Keys);
            // Keys are sorted with the default string comparer, which is culture-sensitive, so
            // command order can depend on the current culture.
            sortedKeys.Sort();
            foreach (var key in sortedKeys)
            {
                content.Append(this.GetIviNetCommandReferenceValue(key, commandLists[key]));
            }

            return content.ToString();
        }

        /// <summary>
        /// Scans every class that derives from the driver's IDriverNode, methods before properties,
        /// and records a member once for each command it maps, so one member can appear under
        /// several commands.
        /// </summary>
        private void AddCommandLists(DriverBase driver, IviNetAssembly assembly, Dictionary<string, List<IviNetMethodAndPropertyBase>> commandLists)
        {
            foreach (var c in assembly.Classes.Where(c => c.DerivesFromIDriverNode(driver)))
            {
                foreach (var method in c.Methods)
                {
                    foreach (var command in this.GetCommands(method))
                    {
                        this.AddCommand(commandLists, command, method);
                    }
                }

                foreach (var property in c.Properties)
                {
                    foreach (var command in this.GetCommands(property))
                    {
                        this.AddCommand(commandLists, command, property);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one command per InstrumentCommandMap entry in the map's value order; repeated
        /// commands are kept, so the member is added to that key more than once.
        /// </summary>
        private string[] GetCommands(IviNetMethod method)
        {
            List<string> commands = new List<string>();
            foreach (var icmi in method.InstrumentCommandMap.Values)
            {
                commands.Add(icmi.Command);
            }

            return commands.ToArray();
        }

        /// <summary>
        /// Per map entry a writable property adds its setter command before a readable one's
        /// getter; a read-write property with equal setter and getter strings is listed twice under
        /// that command.
        /// </summary>
        private string[] GetCommands(IviNetProperty property)
        {
            List<string> commands = new List<string>();
            foreach (PropertyInstrumentCommandInfo pici in property.InstrumentCommandMap.Values)
            {
                if (property.IsWritable)
                {
                    commands.Add(pici.SetterCommand);
                }

                if (property.IsReadable)
                {
                    commands.Add(pici.GetterCommand);
                }
            }

            return commands.ToArray();
        }

        /// <summary>
        /// Get-or-create on the per-command list keeps members in the order they were found; a null
        /// command would make TryGetValue throw ArgumentNullException, so every command must be
        /// non-null.
        /// </summary>
        private void AddCommand(Dictionary<string, List<IviNetMethodAndPropertyBase>> commandLists, string command, IviNetMethodAndPropertyBase member)
        {
            List<IviNetMethodAndPropertyBase> list;
            if (!commandLists.TryGetValue(command, out list))
            {
                list = new List<IviNetMethodAndPropertyBase>();
                commandLists.Add(command, list);
            }

            list.Add(member);
        }

        /// <summary>
        /// Fills one command block with the command text and its rendered list of referring
        /// members.
        /// </summary>
        private string GetIviNetCommandReferenceValue(string command, List<IviNetMethodAndPropertyBase> memberList)
        {
            StringBuilder content = new StringBuilder(this.Template.IviNetCommandReferenceValue);
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_COMMAND@@", command);
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_MEMBER_LIST@@", this.GetIviNetCommandReferenceValueMemberList(memberList));
            return content.ToString();
        }

        /// <summary>
        /// The first member uses the first-reference fragment and the rest the next-reference
        /// fragment, so the template can style them differently.
        /// </summary>
        private string GetIviNetCommandReferenceValueMemberList(List<IviNetMethodAndPropertyBase> memberList)
        {
            StringBuilder content = new StringBuilder();
            foreach (var member in memberList)
            {
                // The first entry is chosen by content length, so if the first fragment renders
                // empty, the following member is also treated as first.
                if (content.Length == 0)
                {
                    content.Append(this.GetIviNetCommandReferenceValueFirstReference(member));
                }
                else
                {
                    content.Append(this.GetIviNetCommandReferenceValueNextReference(member));
                }
            }

            return content.ToString();
        }

        private string GetIviNetCommandReferenceValueFirstReference(IviNetMethodAndPropertyBase member)
        {
            StringBuilder content = new StringBuilder(this.Template.IviNetCommandReferenceValueFirstReference);
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_MEMBER_NAME@@", Identifiers.GetIviNetHtmlFileName(member));
            // The displayed reference joins parent type and member name, e.g. type Measurement and
            // member Fetch give "Measurement.Fetch"; the link target comes from
            // Identifiers.GetIviNetHtmlFileName.
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_REFERENCE_NAME@@", member.ParentType.Name + "." + member.Name);
            return content.ToString();
        }

        /// <summary>
        /// Identical to the first-reference fill except that it starts from the next-reference
        /// fragment.
        /// </summary>
        private string GetIviNetCommandReferenceValueNextReference(IviNetMethodAndPropertyBase member)
        {
            StringBuilder content = new StringBuilder(this.Template.IviNetCommandReferenceValueNextReference);
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_MEMBER_NAME@@", Identifiers.GetIviNetHtmlFileName(member));
            content.Replace("@@IVINET_COMMAND_REFERENCE_VALUE_REFERENCE_NAME@@", member.ParentType.Name + "." + member.Name);
            return content.ToString();
        }
    }
}

/*
 * Builds the HTML help pages for an IVI-COM driver by copying template text into a StringBuilder
 * and replacing placeholder tokens with values read from a DriverBase model. Each public HTML
 * entry point runs ReplaceHeader, ReplaceFooter and then the driver-wide Replace pass over the
 * same builder. The hierarchy and flat pages then fill one extra list token. Smaller helpers each
 * copy a template fragment, fill its tokens and return a string that the caller appends or
 * substitutes. Each StringBuilder.Replace scans the whole builder, so text inserted by an earlier
 * replacement is also searched by later ones, and the order of replacements matters.
 */
using System;
using System.Text;
using System.Linq;


using ZennoVex.Nimbus.IviCom;

using Path = System.IO.Path;

namespace ZennoVex.Nimbus.Help
{
    public partial class IviComDriverBoilerplateGenerator : IviComDriverHtmlFileGenerator
    {
        #region Constructors

        /// <summary>
        /// The template goes to the base constructor. Every method below reads page and fragment
        /// text through the Template property.
        /// </summary>
        public IviComDriverBoilerplateGenerator(IviComDriverHtmlTemplate template)
            : base(template)
        { }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Binary template files are returned as stored, with no token substitution. A null or
        /// empty name is rejected before the template is asked for the file.
        /// </summary>
        public byte[] GetBinaryFileContent(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(NameArgument);
            return Template.GetBinaryFileContent(name);
        }

        /// <summary>
        /// Header and footer are replaced before Replace runs. Any tokens left in text they insert
        /// are therefore still seen by the driver-wide substitution.
        /// </summary>
        public string GetHtmlFileContent(string name, DriverBase driver)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(NameArgument);
            if (driver == null) throw new ArgumentNullException(DriverArgument);

            StringBuilder content = new StringBuilder(Template.GetHtmlFileContent(name));
            ReplaceHeader(driver, content);
            ReplaceFooter(driver, content);
            Replace(driver, content);

            return content.ToString();
        }

        /// <summary>
        /// Replace runs before the hierarchy list is inserted. The interface entries are therefore
        /// not passed through the driver-wide token pass.
        /// </summary>
        public string GetIviComHierarchy(DriverBase driver)
        {
            if (driver == null) throw new ArgumentException(DriverArgument);

            StringBuilder content = new StringBuilder(Template.IviComHierarchyFileContent);
            ReplaceHeader(driver, content);
            ReplaceFooter(driver, content);
            Replace(driver, content);

            // If building the list throws, the exception is discarded and the page is returned
            // with the list token still in place.
            try { content.Replace(IviComHierarchyListToken, GetIviComHierarchyInformation(driver)); }
            catch { }

            return content.ToString();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Entries are appended in a fixed order. The driver's own root interface comes first, then
        /// the root interface of the referenced library named IviDriverLibName, then each
        /// instrument class root interface, and last the LXI sync interface when it is required.
        /// </summary>
        private string GetIviComHierarchyInformation(DriverBase driver)
        {
            var builder = new StringBuilder();

            builder.Append(GetIviComHierarchyInterfaceInformation(driver.IviCom.TypeLib.RootInterface));
            builder.Append(GetIviComHierarchyInterfaceInformation(driver.IviCom.TypeLib.ReferencedTypeLibraries[IviDriverLibName].RootInterface));

            foreach (InstrumentClassInfo ic in driver.IviInstrumentClasses)
            {
                // Classes whose type library is the IviDriverLibName one are skipped. Its root
                // interface was already appended above, so skipping keeps it from appearing twice.
                if (ic.IviCom.TypeLibName == IviDriverLibName) continue;
                builder.Append(GetIviComHierarchyInterfaceInformation(ic.IviCom.RootInterface));
            }

            // The LXI entry needs both a non-null Lxi object and RequiresLxiSync to be true.
            if (driver.Lxi != null && driver.Lxi.RequiresLxiSync)
                builder.Append(GetIviComHierarchyInterfaceInformation(driver.Lxi.IviLxiSync.IviCom.RootInterface));

            return builder.ToString();
        }

        /// <summary>
        /// Produces one hierarchy fragment per interface, filled with the interface name and the
        /// link returned by GetLink.
        /// </summary>
        private string GetIviComHierarchyInterfaceInformation(IviComInterface iface)
        {
            var section = new StringBuilder(Template.IviComHierarchyRootInterface);
            section.Replace(IviComRootInterfaceNameToken, iface.Name);
            section.Replace(IviComRootInterfaceLinkToken, GetLink(iface));
            return section.ToString();
        }

        /// <summary>
        /// Works like GetIviComHierarchy, but lists type library namespaces instead of root
        /// interfaces. Again, a throw while building the list leaves the list token unreplaced.
        /// </summary>
        public string GetIviComFlat(DriverBase driver)
        {
            if (driver == null) throw new ArgumentException(DriverArgument);

            StringBuilder content = new StringBuilder(Template.IviComFlatFileContent);
            ReplaceHeader(driver, content);
            ReplaceFooter(driver, content);
            Replace(driver, content);

            try { content.Replace(FlatNamespaceListToken, GetIviComFlatInformation(driver)); }
            catch { }

            return content.ToString();
        }

        /// <summary>
        /// Follows the same order and the same IviDriverLibName skip as
        /// GetIviComHierarchyInformation. Each instrument class and LXI sync entry is reached by
        /// going from its root interface to that interface's TypeLibrary.
        /// </summary>
        private string GetIviComFlatInformation(DriverBase driver)
        {
            var builder = new StringBuilder();

            builder.Append(GetIviComFlatNamespaceInformation(driver.IviCom.TypeLib));
            builder.Append(GetIviComFlatNamespaceInformation(driver.IviCom.TypeLib.ReferencedTypeLibraries[IviDriverLibName]));

            foreach (InstrumentClassInfo ic in driver.IviInstrumentClasses)
            {
                if (ic.IviCom.TypeLibName == IviDriverLibName) continue;
                builder.Append(GetIviComFlatNamespaceInformation(ic.IviCom.RootInterface.TypeLibrary));
            }

            if (driver.Lxi != null && driver.Lxi.RequiresLxiSync)
                builder.Append(GetIviComFlatNamespaceInformation(driver.Lxi.IviLxiSync.IviCom.RootInterface.TypeLibrary));

            return builder.ToString();
        }

        /// <summary>
        /// Fills one flat-page fragment with the library's Namespace and the link that GetLink
        /// returns for the library.
        /// </summary>
        private string GetIviComFlatNamespaceInformation(IviComTypeLibrary iface)
        {
            var section = new StringBuilder(Template.IviComFlatNamespace);
            section.Replace(NamespaceNameToken, iface.Namespace);
            section.Replace(NamespaceLinkToken, GetLink(iface));
            return section.ToString();
        }

        /// <summary>
        /// Performs the driver-wide token pass shared by every HTML page. Simple driver fields are
        /// substituted first. Each generated section is built only when its token is present. The
        /// class-specific or custom compliance text is chosen last, from the default instrument
        /// class.
        /// </summary>
        private void Replace(DriverBase driver, StringBuilder content)
        {
            // Without an IVI-C part, the install-files token is removed by replacing it with an
            // empty string. The IVI-C prefix tokens are left untouched in that case.
            if (driver.IviC != null)
            {
                // The installation fragment is inserted before the prefix tokens are replaced, so
                // prefix tokens inside that fragment are resolved as well.
                content.Replace(InstallIviCFilesToken, Template.InstallationIviCFiles);
                content.Replace(IviCPrefixToken, driver.IviC.Library.Prefix);
                // For a prefix of "Ab", the upper token receives "AB" and the lower token receives
                // "ab". ToUpper and ToLower use the current culture.
                content.Replace(IviCPrefixUpperToken, driver.IviC.Library.Prefix.ToUpper());
                content.Replace(IviCPrefixLowerToken, driver.IviC.Library.Prefix.ToLower());
            }
            else content.Replace(InstallIviCFilesToken, string.Empty);

            content.Replace(CopyrightToken, driver.Copyright);
            content.Replace(DriverNameToken, driver.Name);
            // GetFileNameWithoutExtension drops the folder and the last extension. For example, a
            // path ending in "Foo.Interop.dll" yields "Foo.Interop".
            content.Replace(IviComAssemblyNameToken, System.IO.Path.GetFileNameWithoutExtension(driver.IviCom.TypeLib.AssemblyFileName));
            content.Replace(IviComDllNameToken, System.IO.Path.GetFileNameWithoutExtension(driver.IviCom.TypeLib.FileName));
            content.Replace(IviComNamespaceToken, driver.IviCom.TypeLib.Namespace);
            content.Replace(VendorToken, driver.Vendor);
            content.Replace(DriverDescriptionToken, driver.IviCom.Description);
            // The documentation file name token receives the driver name, the same value as
            // DriverNameToken.
            content.Replace(DriverDocumentationFileNameToken, driver.Name);
            content.Replace(DefaultModelToken, driver.DefaultInstrumentModel);
            content.Replace(DriverVersionMajorDotMinorToken, string.Format(TwoPartVersionFormat, driver.IviCom.Version.Major, driver.IviCom.Version.Minor));
            content.Replace(DriverVersionMajorDotMinorDotBuildToken, string.Format(ThreePartVersionFormat, driver.IviCom.Version.Major, driver.IviCom.Version.Minor, driver.IviCom.Version.Build));
            content.Replace(DriverVersionMajorDotMinorDotBuildDotRevisionToken, string.Format(FourPartVersionFormat, driver.IviCom.Version.Major, driver.IviCom.Version.Minor, driver.IviCom.Version.Build, driver.IviCom.Version.Revision));
            content.Replace(DriverVersionMajorToken, driver.IviCom.Version.Major.ToString());
            content.Replace(DriverVersionMinorToken, driver.IviCom.Version.Minor.ToString());
            // Every ModelSeparator in the supported-models string is swapped for
            // HtmlModelSeparator before the result is inserted.
            content.Replace(SupportedModelsToken, driver.SupportedModels.Replace(ModelSeparator, HtmlModelSeparator));

            // Each check turns the whole builder into a string. The costlier sections are only
            // generated when their token actually occurs in the page.
            if (content.ToString().Contains(SupportedCapabilitiesListToken))
                content.Replace(SupportedCapabilitiesListToken, GetIviComCommandReferenceValues(driver));

            if (content.ToString().Contains(RepCapListToken))
                content.Replace(RepCapListToken, GetRepeatedCapabilityListInformation(driver));

            if (content.ToString().Contains(RepCapDetailsTableToken))
                content.Replace(RepCapDetailsTableToken, GetIviComAccessingRepCapsInformation(driver));

            if (content.ToString().Contains(IviCRepCapDetailsTableToken))
                content.Replace(IviCRepCapDetailsTableToken, GetIviCAccessingRepCapsInformation(driver));

            // A null default class selects the custom-driver branch below.
            InstrumentClassInfo ic = driver.GetDefaultInstrumentClass();

            if (ic != null)
            {
                // One of four compliance texts is chosen. The choice depends on whether the driver
                // has an IVI-C part and whether it has a default instrument class.
                if (driver.IviC != null)
                    content.Replace(ComplianceNameToken, Template.ComplianceNameIviComAndIviCSpecificDriver);
                else content.Replace(ComplianceNameToken, Template.ComplianceNameIviComSpecificDriver);

                content.Replace(InstrumentClassNameToken, ic.Name);
                content.Replace(InstrumentClassNameUpperToken, ic.Name.ToUpper());
                content.Replace(InstrumentClassNameLowerToken, ic.Name.ToLower());
                // The spec version comes from the instrument class version, not the driver
                // version. For example, class version 4.1 yields format arguments (4, 1).
                content.Replace(SpecVersionToken, string.Format(TwoPartVersionFormat, ic.Version.Major, ic.Version.Minor));

                var builder = new StringBuilder();

                // Lists the classes whose IsIviDriver is false, sorted by name, one formatted line
                // each. The LXI sync entry is appended after them when required.
                foreach (InstrumentClassInfo supportedClass in driver.IviInstrumentClasses.Where(instrumentClass => !instrumentClass.IsIviDriver).OrderBy(instrumentClass => instrumentClass.Name))
                    builder.AppendLine(string.Format(ListItemFormat, supportedClass.Name));

                if (driver.Lxi.RequiresLxiSync && driver.Lxi.IviLxiSync != null)
                    builder.AppendLine(string.Format(ListItemFormat, driver.Lxi.IviLxiSync.Name));

                content.Replace(SupportedInstrumentClassesListToken, builder.ToString());

                // The per-class capability reference uses the same sorted class order as the list
                // above, with LXI sync last.
                if (content.ToString().Contains(CommandsSupportedByClassListToken))
                {
                    var referenceBuilder = new StringBuilder();

                    foreach (InstrumentClassInfo supportedClass in driver.IviInstrumentClasses.Where(instrumentClass => !instrumentClass.IsIviDriver).OrderBy(instrumentClass => instrumentClass.Name))
                        referenceBuilder.AppendLine(GetCapabilityGroupsInformation(driver, supportedClass));

                    if (driver.Lxi.RequiresLxiSync && driver.Lxi.IviLxiSync != null)
                        referenceBuilder.AppendLine(GetCapabilityGroupsInformation(driver, driver.Lxi.IviLxiSync));

                    content.Replace(CommandsSupportedByClassListToken, referenceBuilder.ToString());
                }
            }
            else
            {
                // In the custom branch only the class name and compliance tokens are replaced. The
                // other class tokens are left as they are.
                content.Replace(InstrumentClassNameToken, CustomClassName);
                if (driver.IviC != null)
                    content.Replace(ComplianceNameToken, Template.ComplianceNameIviComAndIviCCustomSpecificDriver);
                else content.Replace(ComplianceNameToken, Template.ComplianceNameIviComCustomSpecificDriver);
            }
        }

        /// <summary>
        /// Receives either an instrument class or the LXI sync specification. It concatenates one
        /// entry per capability group, sorted by group name.
        /// </summary>
        private string GetCapabilityGroupsInformation(DriverBase driver, SpecificationInfo specification)
        {
            var builder = new StringBuilder();

            foreach (CapabilityGroup capabilityGroup in specification.CapabilityGroups.OrderBy(group => group.Name))
                builder.Append(GetCapabilityGroupsInformation(driver, capabilityGroup));

            return builder.ToString();
        }

        /// <summary>
        /// Fills one group entry with its name and description. IsSupported chooses which of two
        /// template fragments goes into the supported slot.
        /// </summary>
        private string GetCapabilityGroupsInformation(DriverBase driver, CapabilityGroup capabilityGroup)
        {
            var capabilityGroupListEntry = new StringBuilder(Template.SupportedGroupCapabilityListEntry);
            capabilityGroupListEntry.Replace(GroupNameToken, capabilityGroup.Name);
            capabilityGroupListEntry.Replace(GroupDescriptionToken, capabilityGroup.Description);

            capabilityGroupListEntry.Replace(GroupSupportedToken,
                capabilityGroup.IsSupported ? Template.SupportedGroupCapabilityListEntrySupported :
                    Template.SupportedGroupCapabilityListEntryNotSupported);

            return capabilityGroupListEntry.ToString();
        }

        /// <summary>
        /// Produces one list item per repeated capability, in the order the driver holds them. No
        /// sorting is done.
        /// </summary>
        private string GetRepeatedCapabilityListInformation(DriverBase driver)
        {
            var builder = new StringBuilder();

            foreach (RepeatedCapability rc in driver.RepeatedCapabilities)
                builder.Append(GetRepeatedCapabilityListInformation(driver, rc));

            return builder.ToString();
        }

        /// <summary>
        /// The item shows the qualified name obtained from GetRepCapQualifiedNameFromDriver.
        /// </summary>
        private string GetRepeatedCapabilityListInformation(DriverBase driver, RepeatedCapability repeatedCapability)
        {
            var repeatedCapabilityListItem = new StringBuilder(Template.AccessingRepCapsRepCapListItem);
            repeatedCapabilityListItem.Replace(RepCapNameToken, GetRepCapQualifiedNameFromDriver(driver, repeatedCapability));
            return repeatedCapabilityListItem.ToString();
        }

        /// <summary>
        /// Concatenates one IVI-COM details row per repeated capability, in driver order.
        /// </summary>
        private string GetIviComAccessingRepCapsInformation(DriverBase driver)
        {
            var builder = new StringBuilder();

            foreach (RepeatedCapability rc in driver.RepeatedCapabilities)
                builder.Append(GetIviComAccessingRepCapsInformation(driver, rc));

            return builder.ToString();
        }

        /// <summary>
        /// A row carries the qualified name, the anchor, the dynamic yes/no text, the IVI-COM
        /// access style and the list of physical names.
        /// </summary>
        private string GetIviComAccessingRepCapsInformation(DriverBase driver, RepeatedCapability repeatedCapability)
        {
            var repeatedCapabilityDetailTableRow = new StringBuilder(Template.IviComAccessingRepCapsRepCapDetailsTableRow);
            repeatedCapabilityDetailTableRow.Replace(RepCapNameToken, GetRepCapQualifiedNameFromDriver(driver, repeatedCapability));
            repeatedCapabilityDetailTableRow.Replace(RepCapNameAnchorToken, GetRepCapAnchorFromDriver(driver, repeatedCapability));
            repeatedCapabilityDetailTableRow.Replace(RepCapDynamicToken, GetRepeatedCapabilityDynamicInformation(repeatedCapability));

            repeatedCapabilityDetailTableRow.Replace(RepCapIviComStyleToken,
                GetRepeatedCapabilityAccessingStyleInformation(repeatedCapability));

            repeatedCapabilityDetailTableRow.Replace(RepCapPhysicalNamesToken,
                GetRepCapDetailsPhysicalNameListContentIviCom(repeatedCapability));

            return repeatedCapabilityDetailTableRow.ToString();
        }

        /// <summary>
        /// Concatenates one IVI-C details row per repeated capability, in driver order.
        /// </summary>
        private string GetIviCAccessingRepCapsInformation(DriverBase driver)
        {
            var builder = new StringBuilder();

            foreach (RepeatedCapability rc in driver.RepeatedCapabilities)
                builder.Append(GetIviCAccessingRepCapsInformation(driver, rc));

            return builder.ToString();
        }

        /// <summary>
        /// Matches the IVI-COM row except for the style token and the IVI-C style fragments.
        /// Physical names use the same helper as the IVI-COM row.
        /// </summary>
        private string GetIviCAccessingRepCapsInformation(DriverBase driver, RepeatedCapability repeatedCapability)
        {
            var repeatedCapabilityDetailTableRow = new StringBuilder(Template.IviCAccessingRepCapsRepCapDetailsTableRow);
            repeatedCapabilityDetailTableRow.Replace(RepCapNameToken, GetRepCapQualifiedNameFromDriver(driver, repeatedCapability));
            repeatedCapabilityDetailTableRow.Replace(RepCapNameAnchorToken, GetRepCapAnchorFromDriver(driver, repeatedCapability));
            repeatedCapabilityDetailTableRow.Replace(RepCapDynamicToken, GetRepeatedCapabilityDynamicInformation(repeatedCapability));

            repeatedCapabilityDetailTableRow.Replace(RepCapIviCStyleToken,
                GetRepeatedCapabilityAccessingStyleIviCInformation(repeatedCapability));

            repeatedCapabilityDetailTableRow.Replace(RepCapPhysicalNamesToken,
                GetRepCapDetailsPhysicalNameListContentIviCom(repeatedCapability));

            return repeatedCapabilityDetailTableRow.ToString();
        }

        /// <summary>
        /// Chooses between two template fragments, based on IsDynamic.
        /// </summary>
        private string GetRepeatedCapabilityDynamicInformation(RepeatedCapability repeatedCapability)
        {
            return repeatedCapability.IsDynamic
                ? Template.AccessingRepCapsRepCapDetailsDynamicYes : Template.AccessingRepCapsRepCapDetailsDynamicNo;
        }

        /// <summary>
        /// Maps each style to its IVI-COM fragment. Any other style value throws
        /// NotSupportedException. No code here catches it, so it leaves Replace and the public
        /// method that called it.
        /// </summary>
        private string GetRepeatedCapabilityAccessingStyleInformation(RepeatedCapability repeatedCapability)
        {
            switch (repeatedCapability.Style)
            {
                case RepCapStyle.Collection: return Template.AccessingRepCapsRepCapDetailsIviComStyleCollection;
                case RepCapStyle.Selector: return Template.AccessingRepCapsRepCapDetailsIviComStyleSelector;
                case RepCapStyle.Parameter: return Template.AccessingRepCapsRepCapDetailsIviComStyleParameter;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// IVI-C counterpart of the style mapping, with the same NotSupportedException for unknown
        /// styles.
        /// </summary>
        private string GetRepeatedCapabilityAccessingStyleIviCInformation(RepeatedCapability repeatedCapability)
        {
            switch (repeatedCapability.Style)
            {
                case RepCapStyle.Collection: return Template.AccessingRepCapsRepCapDetailsIviCStyleCollection;
                case RepCapStyle.Selector: return Template.AccessingRepCapsRepCapDetailsIviCStyleSelector;
                case RepCapStyle.Parameter: return Template.AccessingRepCapsRepCapDetailsIviCStyleParameter;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Concatenates one fragment per entry in PhysicalNameLists. An empty list yields an empty
        /// string.
        /// </summary>
        private string GetRepCapDetailsPhysicalNameListContentIviCom(RepeatedCapability repeatedCapability)
        {
            var builder = new StringBuilder();

            foreach (string physicalName in repeatedCapability.PhysicalNameLists)
                builder.Append(GetRepCapDetailsPhysicalNameListContentIviCom(physicalName));

            return builder.ToString();
        }

        /// <summary>
        /// Fills the physical-name fragment with a single name.
        /// </summary>
        private string GetRepCapDetailsPhysicalNameListContentIviCom(string physicalName)
        {
            var builder = new StringBuilder(Template.AccessingRepCapsRepCapDetailsPhysicalName);
            builder.Replace(RepCapPhysicalNameToken, physicalName);
            return builder.ToString();
        }

        /// <summary>
        /// Wraps all per-command entries in the outer reference-values fragment.
        /// </summary>
        private string GetIviComCommandReferenceValues(DriverBase driver)
        {
            var content = new StringBuilder(Template.IviComCommandReferenceValues);
            content.Replace(BoilerplateReferenceValuesToken, GetIviComCommandReferenceValuesContentIviCom(driver));
            return content.ToString();
        }

        /// <summary>
        /// Only the driver's own type library is scanned. Commands are then emitted in key order,
        /// using List.Sort with the default culture-aware string comparer.
        /// </summary>
        private string GetIviComCommandReferenceValuesContentIviCom(DriverBase driver)
        {
            StringBuilder builder = new StringBuilder();
            var commands = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IviComMethodAndPropertyBase>>();
            AddCommands(driver.IviCom.TypeLib, commands);
            var commandNames = new System.Collections.Generic.List<string>();
            commandNames.AddRange(commands.Keys);
            commandNames.Sort();

            foreach (var commandName in commandNames)
                builder.Append(GetIviComCommandReferenceValueIviCom(commandName, commands[commandName]));

            return builder.ToString();
        }

        /// <summary>
        /// Visits every interface in the library. Method commands are recorded before property
        /// commands for each interface.
        /// </summary>
        private void AddCommands(IviComTypeLibrary tlib, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IviComMethodAndPropertyBase>> commands)
        {
            foreach (var iface in tlib.Interfaces)
            {
                foreach (var method in iface.Methods)
                {
                    foreach (var command in GetCommandNames(method))
                        AddCommands(commands, command, method);
                }

                foreach (var property in iface.Properties)
                {
                    foreach (var command in GetCommandNames(property))
                        AddCommands(commands, command, property);
                }
            }
        }

        /// <summary>
        /// Adds one command per entry in the method's InstrumentCommandMap. Repeated command
        /// strings are kept.
        /// </summary>
        private string[] GetCommandNames(IviComMethod method)
        {
            var commands = new System.Collections.Generic.List<string>();

            foreach (var cmd in method.InstrumentCommandMap.Values)
                commands.Add(cmd.Command);

            return commands.ToArray();
        }

        /// <summary>
        /// For each map entry, the setter command is added first if the property is writable, and
        /// then the getter command if it is readable. A read-write property therefore contributes
        /// two names per entry.
        /// </summary>
        private string[] GetCommandNames(IviComProperty property)
        {
            var commands = new System.Collections.Generic.List<string>();

            foreach (var cmd in property.InstrumentCommandMap.Values)
            {
                if (property.IsWritable)
                    commands.Add(cmd.SetterCommand);
                if (property.IsReadable)
                    commands.Add(cmd.GetterCommand);
            }

            return commands.ToArray();
        }

        /// <summary>
        /// Gets or creates the owner list for a command, then appends the owner. An owner that
        /// yields the same command twice is listed twice. A null command would make the dictionary
        /// lookup throw ArgumentNullException.
        /// </summary>
        private void AddCommands(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IviComMethodAndPropertyBase>> commands, string command, IviComMethodAndPropertyBase methodOrProperty)
        {
            System.Collections.Generic.List<IviComMethodAndPropertyBase> list;

            if (!commands.TryGetValue(command, out list))
            {
                list = new System.Collections.Generic.List<IviComMethodAndPropertyBase>();
                commands.Add(command, list);
            }

            list.Add(methodOrProperty);
        }

        /// <summary>
        /// Builds one entry per command, holding the command text and the references to every
        /// method or property that uses it.
        /// </summary>
        private string GetIviComCommandReferenceValueIviCom(string commandName, System.Collections.Generic.List<IviComMethodAndPropertyBase> commandOwners)
        {
            StringBuilder builder = new StringBuilder(Template.IviComCommandReferenceValue);
            builder.Replace(BoilerplateCommandToken, commandName);
            builder.Replace(BoilerplateUseReferencesToken, GetIviComCommandReferenceValueOwnersContentIviCom(commandOwners));
            return builder.ToString();
        }

        /// <summary>
        /// The first reference uses the first-reference fragment and every later one uses the
        /// next-reference fragment. Whether a reference counts as first is judged by the builder
        /// still being empty, not by its index.
        /// </summary>
        private string GetIviComCommandReferenceValueOwnersContentIviCom(System.Collections.Generic.List<IviComMethodAndPropertyBase> commandOwners)
        {
            StringBuilder builder = new StringBuilder();

            foreach (var commandOwner in commandOwners)
            {
                if (builder.Length == 0)
                    builder.Append(GetIviComCommandReferenceValueFirstReferenceContentIviCom(commandOwner));
                else builder.Append(GetIviComCommandReferenceValueNextReferenceContentIviCom(commandOwner));
            }

            return builder.ToString();
        }

        /// <summary>
        /// The link comes from GetLink. The label joins the interface name, MemberSeparator and the
        /// member name, for example IFoo, the separator, then Reset.
        /// </summary>
        private string GetIviComCommandReferenceValueFirstReferenceContentIviCom(IviComMethodAndPropertyBase commandOwner)
        {
            StringBuilder builder = new StringBuilder(Template.IviComCommandReferenceValueFirstReference);
            builder.Replace(LinkHrefToken, GetLink(commandOwner));
            builder.Replace(BoilerplateCapabilityToken, commandOwner.Interface.Name + MemberSeparator + commandOwner.Name);
            return builder.ToString();
        }

        /// <summary>
        /// Same filling as the first-reference helper, but it starts from the next-reference
        /// fragment.
        /// </summary>
        private string GetIviComCommandReferenceValueNextReferenceContentIviCom(IviComMethodAndPropertyBase commandOwner)
        {
            StringBuilder builder = new StringBuilder(Template.IviComCommandReferenceValueNextReference);
            builder.Replace(LinkHrefToken, GetLink(commandOwner));
            builder.Replace(BoilerplateCapabilityToken, commandOwner.Interface.Name + MemberSeparator + commandOwner.Name);
            return builder.ToString();
        }

        #endregion Private Methods
    }
}

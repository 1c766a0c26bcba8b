using System;
using System.Collections.Generic;
using System.Linq;
using ZennoVex.IviDriver.ObjectModel;
using ZennoVex.IviDriver.ObjectModel.IviAnalog;
using ZennoVex.IviDriver.ObjectModel.IviC;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver
{
    /// <summary>
    /// Contains utility functions for working with <see cref="InstrumentClass"/>es.
    /// </summary>
    public static partial class InstrumentClassUtility
    {
        /// <summary>Adds an instrument class's .NET, COM, and IVI-C capabilities that are inherent for the selected driver types to a driver.</summary>
        /// <param name="instrClass">The instrument class to add the .NET, COM, and IVI-C capabilities to. The instrument class version and the versions of other instrument classes that the instrument class extends must match the version of the driver.</param>
        /// <param name="driverTypes">The new driver's programmatic interface types that the capabilities are being added for.</param>
        /// <param name="removeNonSelected">Pass true to remove the capabilities for the programmatic interface types that are not selected; pass false to not remove them.</param>
        /// <exception cref="ArgumentNullException"><paramref name="instrClass"/> is null.</exception>
        /// <exception cref="InvalidOperationException">.NET, COM, or IVI-C capabilities are selected but not present in the class, or the version of the selected class does not match the driver.</exception>
        public static void AddInherentCapabilities(InstrumentClass instrClass, DriverTypes driverTypes, bool removeNonSelected)
        {
            #region ParameterValidation
            if (instrClass == null)
                throw new ArgumentNullException("instrClass");
            #endregion

            // Load our own class so that we can look up the repeated capability info.
            InstrumentClass thisClass = InstrumentClass.Load(CommonInfo.CommonInstrumentClassName, instrClass, driverTypes);

            DriverModificationInfo modificationInfo = new DriverModificationInfo();
            IviInstrumentClassInfo specificationInfo = CreateIviSpecificationInfo<IviInstrumentClassInfo>(instrClass, thisClass, driverTypes, modificationInfo, null);

            // Groups are cleared after CreateIviSpecificationInfo has already copied them into the
            // specification info. CopyClassContent then runs without the repeated-capability and
            // clone steps.
            thisClass.CapabilityGroups.Clear();
            CopyClassContent(instrClass, thisClass, specificationInfo, driverTypes, removeNonSelected);
        }

        /// <summary>Adds an instrument class's .NET, COM, and IVI-C capabilities that are inherent for the selected driver types to a driver.</summary>
        /// <param name="driver">The driver to add the .NET, COM, and IVI-C capabilities to.
        /// The versions of all of the instrument classes that the driver will support have to match the version of the driver. Add instrument-specific functions first,
        /// then call this function to ensure that the errors, enums, and other inherent capabilities are present and added in the correct order.</param>
        /// <param name="driverTypes">The new driver's programmatic interface types that the capabilities are being added for.</param>
        /// <param name="removeNonSelected">Pass true to remove the capabilities for the programmatic interface types that are not selected; pass false to not remove them.</param>
        /// <returns>The added or updated <see cref="IviInstrumentClassInfo"/> for the instrument class that was added.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="driver"/> is null.</exception>
        /// <exception cref="InvalidOperationException">.NET, COM, or IVI-C capabilities are selected but not present in the class, or the version of the selected class does not match the driver.</exception>
        public static IviInstrumentClassInfo AddInherentCapabilities(DriverBase driver, DriverTypes driverTypes, bool removeNonSelected)
        {
            #region ParameterValidation
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            // The Analog class is added without cloning, so the members changed below belong to
            // the referenced Analog type library itself.
            IviInstrumentClassInfo specificationInfo = AddInstrumentClass(driver, CommonInfo.CommonInstrumentClassName, driverTypes, removeNonSelected, false);

            // This applies only when COM is selected, because the Analog type library is only
            // referenced by the driver in that case.
            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                // Some properties and methods that were added to chained class Analog are not required to
                // be implemented by the driver. However, if an instrument specific class that the driver
                // supports extends that ExtensionCapGrp, these methods and properties become base
                // interface methods, which means that they must be implemented.
                //
                // To solve this problem, fix them up so that they're not required for the chained class.
                // They will only be required in the instrument-specific classes that implement the
                // corresponding capability group.
                //
                IviComTypeLibrary analogDriverTypeLib = driver.IviCom.TypeLib.ReferencedTypeLibraries[CommonInfo.CommonInstrumentClassName + CommonInfo.TypeLibraryNameSuffix];

                IviComInterface iviAnalogComponentType = analogDriverTypeLib.Interfaces[CommonInfo.CommonInstrumentClassName + CommonInfo.ComponentTypeNameSuffix];
                // These Analog members become base-interface members when an instrument-specific
                // class extends their capability group. Clearing InitRequired here keeps the
                // chained class from requiring them. The indexers look up by name, so a renamed
                // constant gives a missing member instead of a match.
                iviAnalogComponentType.Methods[IviAnalogConstants.TerminalDisconnectSingleFunctionName].InitRequired = false;
                iviAnalogComponentType.Properties[IviAnalogConstants.TerminalsAttributeName].GetterInitRequired = false;

                IviComInterface iviAnalogSourceTargetTerminalsBase = analogDriverTypeLib.Interfaces[CommonInfo.CommonInstrumentClassName + CommonInfo.SourceTargetTerminalsBaseInterfaceNameSuffix];
                iviAnalogSourceTargetTerminalsBase.Properties[IviAnalogConstants.SourceTargetTerminalsBaseCollectionName + CommonInfo.DotNetRepCapCountSuffix].GetterInitRequired = false;
                iviAnalogSourceTargetTerminalsBase.Properties[IviAnalogConstants.SourceTargetTerminalsBaseCollectionName + CommonInfo.DotNetItemIndexerSuffix].GetterInitRequired = false;
                iviAnalogSourceTargetTerminalsBase.Properties[IviAnalogConstants.SourceTargetTerminalsBaseCollectionName + CommonInfo.ComGetItemMethodSuffix].GetterInitRequired = false;
                iviAnalogSourceTargetTerminalsBase.Properties[IviAnalogConstants.SingleTerminalSelectedRepeatedCapabilityAttributeName].GetterInitRequired = false;

                IviComInterface iviAnalogSourceTargetMultiTerminalBase = analogDriverTypeLib.Interfaces[CommonInfo.CommonInstrumentClassName + CommonInfo.MultipleRepeatedCapabilityBaseInterfaceNameSuffix];
                iviAnalogSourceTargetMultiTerminalBase.Properties[IviAnalogConstants.MultiTerminalSelectedRepeatedCapabilityAttributeName].GetterInitRequired = false;
                iviAnalogSourceTargetMultiTerminalBase.Properties[IviAnalogConstants.MultiTerminalSelectedRepeatedCapabilityName + CommonInfo.ComGetNameMethodSuffix].GetterInitRequired = false;
                iviAnalogSourceTargetMultiTerminalBase.Properties[IviAnalogConstants.MultiTerminalSelectedRepeatedCapabilityName + CommonInfo.ComGetNameForIndexMethodSuffix].GetterInitRequired = false;
            }

            return specificationInfo;
        }

        /// <summary>Adds the LXI Sync capability to a driver.</summary>
        /// <param name="driver">The driver to add the LXI Sync capability to.</param>
        /// <param name="driverTypes">The new driver's programmatic interface types that the capabilities are being added for.</param>
        /// <param name="removeNonSelected">Pass true to remove the capabilities for the programmatic interface types that are not selected; pass false to not remove them.</param>
        /// <param name="complianceLevel">The LXI compliance level that the instrument driver meets. A value of <see cref="LxiComplianceLevel.ClassA"/> will also add the Ethernet repeated capability.</param>
        /// <param name="clone">Pass true to clone the IviAnalog code before adding it; pass false to not clone it.</param>
        /// <returns>A <see cref="DriverModificationInfo"/> containing the added components in the driver.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="driver"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The specified instrument class does not have data for the driver type or types requested, or the version of the class does not match the driver.</exception>
        public static DriverModificationInfo AddLxiSync(DriverBase driver, DriverTypes driverTypes, bool removeNonSelected, LxiComplianceLevel complianceLevel, bool clone)
        {
            #region ParameterValidation
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            // Load our own class so that we can look up the repeated capability info.
            InstrumentClass thisClass = InstrumentClass.Load(CommonInfo.LxiSyncInstrumentClassName, driver, driverTypes);

            // Ethernet repeated capabilities get one physical name. Every other repeated
            // capability gets the LXI physical name, plus a second Ethernet name when compliance
            // is class A.
            Action<RepeatedCapability> NewRepCapInitializer = delegate(RepeatedCapability repCap) // Add Ethernet support for LXI Sync class.
            {
                if (repCap.Name.Contains(LxiConstants.EthernetRepeatedCapabilityBaseName))
                {
                    repCap.PhysicalNameLists.Add(LxiConstants.EthernetRepeatedCapabilityPhysicalName1);
                }
                else
                {
                    repCap.PhysicalNameLists.Add(LxiConstants.LxiRepeatedCapabilityPhysicalName);

                    if (complianceLevel == LxiComplianceLevel.ClassA)
                        repCap.PhysicalNameLists.Add(LxiConstants.EthernetRepeatedCapabilityPhysicalName2);
                }
            };

            DriverModificationInfo modificationInfo = new DriverModificationInfo();
            driver.Lxi.IviLxiSync = CreateIviSpecificationInfo<IviLxiSyncInfo>(driver, thisClass, driverTypes, modificationInfo, NewRepCapInitializer);
            driver.Lxi.ComplianceLevel = complianceLevel;

            CopyClassContent(driver, thisClass, driver.Lxi.IviLxiSync, driverTypes, removeNonSelected, clone, modificationInfo);

            return modificationInfo;
        }
        
        /// <summary>Adds an instrument class's .NET, COM, and IVI-C capabilities that are not inherent for the selected driver types to a driver.</summary>
        /// <param name="driver">The driver to add the instrument class to. The versions of all of the instrument classes that the driver will support have to match the version of the driver.</param>
        /// <param name="instrClassName">The name of the instrument class that will be added to the driver.</param>
        /// <param name="driverTypes">The programmatic interface types that will be added for the instrument class.</param>
        /// <param name="removeNonSelected">Pass true to remove the capabilities for the programmatic interface types that are not selected; pass false to not remove them.</param>
        /// <param name="clone">Pass true to clone the IviAnalog code before adding it; pass false to not clone it.</param>
        /// <returns>The <see cref="IviInstrumentClassInfo"/> added to the driver.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="driver"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The specified instrument class does not have data for the driver type or types requested, or the version of the class does not match the driver.</exception>
        public static IviInstrumentClassInfo AddInstrumentClass(DriverBase driver, string instrClassName, DriverTypes driverTypes, bool removeNonSelected, bool clone)
        {
            DriverModificationInfo modificationInfo;
            return AddInstrumentClass(driver, instrClassName, driverTypes, removeNonSelected, clone, out modificationInfo);
        }

        /// <summary>Adds an instrument class's .NET, COM, and IVI-C capabilities that are not inherent for the selected driver types to a driver.</summary>
        /// <param name="driver">The driver to add the instrument class to. The versions of all of the instrument classes that the driver will support have to match the version of the driver.</param>
        /// <param name="instrClassName">The name of the instrument class that will be added to the driver.</param>
        /// <param name="driverTypes">The programmatic interface types that will be added for the instrument class.</param>
        /// <param name="removeNonSelected">Pass true to remove the capabilities for the programmatic interface types that are not selected; pass false to not remove them.</param>
        /// <param name="clone">Pass true to clone the IviAnalog code before adding it; pass false to not clone it.</param>
        /// <param name="modificationInfo">A <see cref="DriverModificationInfo"/> containing the added components in the driver.</param>
        /// <returns>The <see cref="IviInstrumentClassInfo"/> added to the driver.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="driver"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The specified instrument class does not have data for the driver type or types requested, or the version of the class does not match the driver.</exception>
        public static IviInstrumentClassInfo AddInstrumentClass(DriverBase driver, string instrClassName, DriverTypes driverTypes, bool removeNonSelected, bool clone, out DriverModificationInfo modificationInfo)
        {
            #region ParameterValidation
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion
            
            DriverTypes requestedDriverTypes = driverTypes;
            // Requesting IVI-C also loads the COM data, because the C definitions are linked to
            // COM methods, properties and enums. Only the load is widened; content is still copied
            // for the caller's original driverTypes.
            if ((requestedDriverTypes & DriverTypes.IviC) == DriverTypes.IviC)
                requestedDriverTypes |= DriverTypes.IviCom;

            InstrumentClass instrClass = InstrumentClass.Load(instrClassName, driver, requestedDriverTypes);

            Action<RepeatedCapability> addRepCapSupport = delegate(RepeatedCapability repCap)
            {
                // Every repeated capability gets four physical names, numbered 1 through 4. Each
                // is formatted from the capability's name and its number.
                for (int index = 0; index < 4; ++index)
                    repCap.PhysicalNameLists.Add(String.Format(RepeatedCapabilityPhysicalNameIdentifierFormat, repCap.Name, index + 1));
            };

            modificationInfo = new DriverModificationInfo();
            IviInstrumentClassInfo specificationInfo = CreateIviSpecificationInfo<IviInstrumentClassInfo>(driver, instrClass, driverTypes, modificationInfo, addRepCapSupport);
            // CreateIviSpecificationInfo may return the entry already held by the driver, so
            // adding it again would duplicate it in the list.
            if (!driver.IviInstrumentClasses.Any(i => i.Name == specificationInfo.Name)) // We may be doing an update, so only add it if it wasn't already there.
                driver.IviInstrumentClasses.Add(specificationInfo);
            CopyClassContent(driver, instrClass, specificationInfo, driverTypes, removeNonSelected, clone, modificationInfo);

            return specificationInfo;
        }
        
        static void CopyClassContent(DriverBase driver, InstrumentClass instrClass, IviSpecificationInfo specificationInfo, DriverTypes driverTypes, bool removeNonSelected, bool clone, DriverModificationInfo modificationInfo)
        {
            // The order matters. Content is copied first, then repeated capabilities, whose
            // interface map cloning uses to redirect types.
            CopyClassContent(driver, instrClass, specificationInfo, driverTypes, removeNonSelected);
            CopyRepeatedCapabilities(driver, instrClass, driverTypes, specificationInfo, modificationInfo);

            // Cloning is COM-only and needs the interface map built by CopyRepeatedCapabilities.
            if (clone && ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom))
                CloneIviAnalogCode(driver, instrClass.IviCom.TypeLib, modificationInfo);
        }
        
        static void CopyClassContent(DriverBase driver, InstrumentClass instrClass, IviSpecificationInfo specificationInfo, DriverTypes driverTypes, bool removeNonSelected)
        {
            if ((driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet)
            {
                // Each selected interface type must be present in the loaded class; otherwise
                // InvalidOperationException is thrown before anything for that type is copied.
                if (instrClass.IviNet == null)
                    throw new InvalidOperationException();
                CopyIviNetClassContent(driver, instrClass, driverTypes, removeNonSelected);
            }
            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                if (instrClass.IviCom == null)
                    throw new InvalidOperationException();
                CopyIviComClassContent(driver, instrClass, driverTypes, removeNonSelected);
            }
            if ((driverTypes & DriverTypes.IviC) == DriverTypes.IviC)
            {
                if (instrClass.IviC == null)
                    throw new InvalidOperationException();
                CopyIviCClassContent(driver, instrClass, specificationInfo, driverTypes, removeNonSelected);
            }
        }
        
        static void CopyIviNetClassContent(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, bool removeNonSelected)
        {
            IviNetAssembly sourceAssembly = instrClass.IviNet.Assembly;
            // The .NET assembly is referenced, not copied, so the driver shares its types.
            driver.IviNet.Assembly.ReferencedAssemblies.Add(sourceAssembly);
        }
        
        static void CopyIviComClassContent(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, bool removeNonSelected)
        {
            IviComTypeLibrary sourceAssembly = instrClass.IviCom.TypeLib;
            driver.IviCom.TypeLib.ReferencedTypeLibraries.Add(sourceAssembly);

            // When C is not selected, the C data is removed from the class's type library before
            // the driver uses it, so COM members carry no links to C functions that were never
            // copied.
            if (instrClass.IviC != null && ((driverTypes & DriverTypes.IviC) != DriverTypes.IviC))
            {
                instrClass.IviCom.TypeLib.RemoveIviC();
            }
        }

        /// <summary>Sets the LXI compliance level of a driver, adding the LXI Sync capability for class A and class B compliance.</summary>
        /// <param name="driver">The driver to set the LXI compliance level for.</param>
        /// <param name="driverTypes">The new driver's programmatic interface types that the capabilities are being added for.</param>
        /// <param name="complianceLevel">The LXI compliance level that the instrument driver meets.</param>
        /// <param name="clone">Pass true to clone the IviAnalog code before adding it; pass false to not clone it.</param>
        /// <exception cref="ArgumentNullException"><paramref name="driver"/> is null.</exception>
        public static void SetLxiComplianceLevel(DriverBase driver, DriverTypes driverTypes, LxiComplianceLevel complianceLevel, bool clone)
        {
            #region ParameterValidation
            if (driver == null)
                throw new ArgumentNullException("driver");
            #endregion

            // Class A and B add LXI Sync, and AddLxiSync also stores the compliance level, so the
            // method returns without repeating that assignment. Other levels only record the
            // level, and they never remove LXI Sync data added before.
            if (complianceLevel == LxiComplianceLevel.ClassA || complianceLevel == LxiComplianceLevel.ClassB)
            {
                // Non-selected interface content is always removed here.
                AddLxiSync(driver, driverTypes, true, complianceLevel, clone);
                return;
            }

            driver.Lxi.ComplianceLevel = complianceLevel;
        }

        static TSpecInfo CreateIviSpecificationInfo<TSpecInfo>(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, DriverModificationInfo modificationInfo, Action<RepeatedCapability> newRepCapInitializer)
            where TSpecInfo : IviSpecificationInfo, new()
        {
            // An existing entry with the same base name means this is an update. Capability groups
            // and repeated capabilities are then not added again, and only the per-interface info
            // that is still missing is filled in. SingleOrDefault throws if two entries share the
            // name.
            TSpecInfo specificationInfo = (TSpecInfo)(object)driver.IviInstrumentClasses.SingleOrDefault(i => i.Name == instrClass.BaseName);
            if (specificationInfo == null)
            {
                specificationInfo = new TSpecInfo();
                specificationInfo.Name = instrClass.BaseName;
                // The version is rebuilt from its string form, so the specification info holds its
                // own Version object.
                specificationInfo.Version = new Version(instrClass.Version.ToString());

                foreach (CapabilityGroup group in instrClass.CapabilityGroups)
                {
                    // Every capability group of the class is marked supported on first add.
                    group.IsSupported = true;
                    specificationInfo.CapabilityGroups.Add(group);
                }

                foreach (RepeatedCapability repCap in instrClass.RepeatedCapabilities)
                {
                    string originalName = repCap.Name;
                    // A repeated capability whose name is already taken in the driver is renamed
                    // with the class's project name as a prefix. The mapping is still keyed by the
                    // original name, so class definitions that use the unprefixed name can find
                    // the renamed capability.
                    if (driver.RepeatedCapabilities[repCap.Name] != null)
                        repCap.Name = instrClass.ProjectName + repCap.Name;
                    specificationInfo.RepeatedCapabilityMappings.Add(originalName, repCap);

                    if (newRepCapInitializer != null)
                        newRepCapInitializer(repCap);

                    // The repeated capability object itself is shared between the mapping, the
                    // driver and the modification info.
                    driver.RepeatedCapabilities.Add(repCap);
                    modificationInfo.AddedRepeatedCapabilities.Add(repCap);
                }
            }

            InitializeSpecificationInfo(instrClass, driverTypes, specificationInfo);

            return specificationInfo;
        }

        static void InitializeSpecificationInfo(InstrumentClass instrClass, DriverTypes driverTypes, IviSpecificationInfo specificationInfo)
        {
            // Each interface info is created only when missing and selected. On an update, values
            // that are already set are kept.
            if (specificationInfo.IviNet == null && ((driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet))
            {
                specificationInfo.IviNet = new IviNetInstrumentClassInfo();
                specificationInfo.IviNet.AssemblyName = instrClass.IviNet.Assembly.FullName;
                specificationInfo.IviNet.RootInterface = instrClass.IviNet.Assembly.RootInterface;
            }
            if (specificationInfo.IviCom == null && ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom))
            {
                specificationInfo.IviCom = new IviComInstrumentClassInfo();
                specificationInfo.IviCom.CategoryId = instrClass.IviCom.CategoryId;
                specificationInfo.IviCom.RootInterface = instrClass.IviCom.TypeLib.RootInterface;
                specificationInfo.IviCom.TypeLibName = instrClass.IviCom.TypeLib.Name;
            }
            if (specificationInfo.IviC == null && ((driverTypes & DriverTypes.IviC) == DriverTypes.IviC))
            {
                specificationInfo.IviC = new IviCInstrumentClassInfo();
                specificationInfo.IviC.Prefix = instrClass.IviC.Library.Prefix;
                specificationInfo.IviC.AttributeIdBase = instrClass.IviC.Library.AttributeIdBase;
                specificationInfo.IviC.ErrorCodeBase = instrClass.IviC.Library.ErrorCodeBase;
                specificationInfo.IviC.WarningCodeBase = instrClass.IviC.Library.WarningCodeBase;
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        static void CopyIviCClassContent(DriverBase driver, InstrumentClass instrClass, IviSpecificationInfo specificationInfo, DriverTypes driverTypes, bool removeNonSelected)
        {
            // Copy root node attributes.
            foreach (IviCAttribute attribute in instrClass.IviC.Library.RootNode.Attributes)
            {
                attribute.ParentNode = driver.IviC.Library.RootNode;
                driver.IviC.Library.RootNode.Attributes.Add(attribute);
            }

            // Copy root node functions.
            foreach (IviCFunction function in instrClass.IviC.Library.RootNode.Functions)
            {
                function.ParentNode = driver.IviC.Library.RootNode;
                driver.IviC.Library.RootNode.Functions.Add(function);
            }

            // Fix up the library pointers.
            foreach (IviCFunction function in instrClass.IviC.Library.GetAllFunctions())
            {
                // Functions directly under either root node are skipped, since the loops above
                // already moved those functions to the driver's root. The others are placed under
                // a driver branch with the same display-name path. The argument 1 is passed
                // through to GetOrCreateBranch unchanged.
                if (function.ParentNode != instrClass.IviC.Library.RootNode && function.ParentNode != driver.IviC.Library.RootNode)
                {
                    function.ParentNode = driver.IviC.Library.RootNode.GetOrCreateBranch(function.ParentNode.GetBranchParts().Select(node => node.DisplayName).ToArray(), 1);
                    // GetOrCreateBranch can return a branch that already holds this function, for
                    // example when a class is added again as an update, so the function is only
                    // added if it is missing.
                    if (!function.ParentNode.Functions.Contains(function))
                        function.ParentNode.Functions.Add(function);
                }
                function.ParentLibrary = driver.IviC.Library;
                function.IviSpecification = specificationInfo;

                // Inherent capabilities don't have implementations and need to be initialized based on their COM methods/properties.
                if (function.IsInherent)
                    function.ImplementationStyle = ImplementationStyle.Automatic;
                else
                    function.ImplementationStyle = (function.IviComMethodOrProperty != null) ? ImplementationStyle.Automatic : ImplementationStyle.NotSupported;
            }
            foreach (IviCAttribute attribute in instrClass.IviC.Library.GetAllAttributes())
            {
                // Uses the same placement rule as the functions loop above, applied to attributes.
                if (attribute.ParentNode != instrClass.IviC.Library.RootNode && attribute.ParentNode != driver.IviC.Library.RootNode)
                {
                    attribute.ParentNode = driver.IviC.Library.RootNode.GetOrCreateBranch(attribute.ParentNode.GetBranchParts().Select(node => node.DisplayName).ToArray(), 1);
                    if (!attribute.ParentNode.Attributes.Contains(attribute))
                        attribute.ParentNode.Attributes.Add(attribute);
                }
                attribute.ParentLibrary = driver.IviC.Library;
                attribute.IviSpecification = specificationInfo;

                // Inherent capabilities don't have implementations and need to be initialized based on their COM methods/properties.
                if (attribute.IsInherent)
                    attribute.ImplementationStyle = ImplementationStyle.Automatic;
                else
                    attribute.ImplementationStyle = (attribute.IviComProperty != null) ? ImplementationStyle.Automatic : ImplementationStyle.NotSupported;
            }
            foreach (IviCBranchNode branch in instrClass.IviC.Library.GetAllBranches())
            {
                branch.ParentLibrary = driver.IviC.Library;
                branch.IviSpecification = specificationInfo;
            }

            foreach (IviCEnum enumeration in instrClass.IviC.Library.Enums)
            {
                enumeration.ParentLibrary = driver.IviC.Library;
                enumeration.IviSpecification = specificationInfo;
                driver.IviC.Library.Enums.Add(enumeration);
            }
            foreach (IviCError error in instrClass.IviC.Library.Errors)
            {
                error.ParentLibrary = driver.IviC.Library;
                error.IviSpecification = specificationInfo;
                driver.IviC.Library.Errors.Add(error);
            }
            foreach (IviCWarning warning in instrClass.IviC.Library.Warnings)
            {
                warning.ParentLibrary = driver.IviC.Library;
                warning.IviSpecification = specificationInfo;
                driver.IviC.Library.Warnings.Add(warning);
            }
            
            if (removeNonSelected)
            {
                // Remove non-selected if requested.
                if (instrClass.IviCom != null && ((driverTypes & DriverTypes.IviCom) != DriverTypes.IviCom))
                {
                    SeverIviCFromCom(driver.IviC.Library);
                }
            }
            else
            {
                // Keeping non-selected content while COM is not selected still requires valid
                // links from C to COM. The links are moved from the class's own type library to
                // the copy referenced by the driver.
                if (driver.IviCom != null && ((driverTypes & DriverTypes.IviCom) != DriverTypes.IviCom))
                {
                    // Piggy back to get COM info.
                    InstrumentClass comUniqueData = InstrumentClass.Load(instrClass.BaseName, null, DriverTypes.IviCom | DriverTypes.IviC); // Load, which will have IVI-C converted to COM.
                    IviComTypeLibrary sourceTypeLib = driver.IviCom.TypeLib.ReferencedTypeLibraries[instrClass.IviCom.TypeLib.Name];

                    // Fix up attribute info so that it doesn't point into the COM info that will be removed.
                    RestoreIviCom(sourceTypeLib, comUniqueData.IviCom.TypeLib, instrClass.IviC.Library);
                }
            }
        }

        static void SeverIviCFromCom(IviCLibrary library)
        {
            foreach (IviCFunction function in library.GetAllFunctions())
            {
                function.IviComMethodOrProperty = null;
                foreach (IviCFunctionParameter parameter in function.Parameters)
                {
                    parameter.IviComParameter = null;
                }
            }

            foreach (IviCAttribute attribute in library.GetAllAttributes())
            {
                attribute.IviComProperty = null;
            }

            foreach (IviCEnum enumeration in library.Enums)
            {
                enumeration.IviComEnum = null;
                foreach (IviCEnumMember member in enumeration.Members)
                {
                    member.IviComEnumMember = null;
                }
            }

            foreach (IviCError error in library.Errors)
            {
                error.IviComEnumMember = null;
            }

            foreach (IviCWarning warning in library.Warnings)
            {
                warning.IviComEnumMember = null;
            }
        }

        static void RestoreIviCom(IviComTypeLibrary driverTypeLib, IviComTypeLibrary comUniqueDataTypeLib, IviCLibrary library)
        {
            // IviCFunction
            RestoreFunctionComMethodsAndProperties(driverTypeLib, comUniqueDataTypeLib, library);

            // IviCAttribute
            RestoreAttributeComMethodsAndProperties(driverTypeLib, library);

            // IviCEnum
            RestoreEnumComMethodsAndProperties(driverTypeLib, library);

            // IviCError
            RestoreErrorComEnumMembers(driverTypeLib, library);

            // IviCWarning
            RestoreWarningComEnumMembers(driverTypeLib, library);
        }

        static void RestoreFunctionComMethodsAndProperties(IviComTypeLibrary driverTypeLib, IviComTypeLibrary comUniqueDataTypeLib, IviCLibrary library)
        {
            IEnumerable<IviCFunction> functions = library.GetAllFunctions();
            // Only functions that still have a COM link are rebuilt. If the interface or member is
            // missing in the driver's library, the link becomes null rather than keeping a pointer
            // into the library being removed.
            foreach (IviCFunction function in functions.Where(f => f.IviComMethodOrProperty != null))
            {
                IviComInterface driverInterface = driverTypeLib.Interfaces[function.IviComMethodOrProperty.ParentType.Name];
                if (driverInterface != null)
                {
                    IviComMethod driverMethod = null;
                    IviComProperty driverProperty = null;
                    IviComMethod comMethod = null;
                    IviComProperty comProperty = null;

                    if (function.IviComMethodOrProperty is IviComMethod)
                    {
                        driverMethod = driverInterface.Methods[function.IviComMethodOrProperty.Name];
                        function.IviComMethodOrProperty = driverMethod;
                        if (driverMethod != null)
                        {
                            driverMethod.IviCFunction = function;
                            // The return-value parameter is found by name in the C function, using
                            // the name taken from the fully loaded COM library.
                            comMethod = comUniqueDataTypeLib.Interfaces[driverInterface.Name].Methods[driverMethod.Name];
                            if (comMethod != null && comMethod.ReturnValueIviCParameter != null)
                            {
                                driverMethod.ReturnValueIviCParameter = function.Parameters[comMethod.ReturnValueIviCParameter.Name];
                            }
                        }
                    }
                    else
                    {
                        driverProperty = driverInterface.Properties[function.IviComMethodOrProperty.Name];
                        function.IviComMethodOrProperty = driverProperty;
                        if (driverProperty != null)
                        {
                            comProperty = comUniqueDataTypeLib.Interfaces[driverInterface.Name].Properties[driverProperty.Name];
                            // A property can back both a getter and a setter C function. The
                            // function's name decides which side this one is linked to.
                            if (comProperty.IviCGetterFunction != null && comProperty.IviCGetterFunction.Name == function.Name)
                            {
                                driverProperty.IviCGetterFunction = function;
                                if (comProperty.IviCGetterParameter != null)
                                {
                                    driverProperty.IviCGetterParameter = function.Parameters[comProperty.IviCGetterParameter.Name];
                                }
                            }
                            else if (comProperty.IviCSetterFunction != null && comProperty.IviCSetterFunction.Name == function.Name)
                            {
                                driverProperty.IviCSetterFunction = function;
                                if (comProperty.IviCSetterParameter != null)
                                {
                                    driverProperty.IviCSetterParameter = function.Parameters[comProperty.IviCSetterParameter.Name];
                                }
                            }
                        }
                    }

                    // Fix up the parameter pointers as well.
                    foreach (IviCFunctionParameter parameter in function.Parameters.Where(p => p.IviComParameter != null))
                    {
                        parameter.IviComParameter = (function.IviComMethodOrProperty != null) ? function.IviComMethodOrProperty.Parameters[parameter.IviComParameter.Name] : null;

                        if (parameter.IviComParameter != null)
                        {
                            if (driverMethod != null)
                            {
                                parameter.IviComParameter.IviCParameter = parameter;
                            }
                            else
                            {
                                // A property parameter is linked as a getter or a setter parameter
                                // according to which side the function was linked to above.
                                if (function == driverProperty.IviCGetterFunction)
                                {
                                    parameter.IviComParameter.IviCGetterParameter = parameter;
                                }
                                else if (function == driverProperty.IviCSetterFunction)
                                {
                                    parameter.IviComParameter.IviCSetterParameter = parameter;
                                }
                            }
                        }
                    }
                }
            }
        }

        static void RestoreAttributeComMethodsAndProperties(IviComTypeLibrary driverTypeLib, IviCLibrary library)
        {
            foreach (IviCAttribute attribute in library.GetAllAttributes())
            {
                // COM links of attributes, enums, errors and warnings are redirected by name to
                // the driver's referenced type library. Names that are not found become null.
                if (attribute.IviComProperty != null)
                {
                    IviComInterface driverIface = driverTypeLib.Interfaces[attribute.IviComProperty.ParentType.Name];
                    if (driverIface != null)
                    {
                        attribute.IviComProperty = driverIface.Properties[attribute.IviComProperty.Name];
                        if (attribute.IviComProperty != null)
                        {
                            attribute.IviComProperty.IviCAttribute = attribute;
                        }
                    }
                }
            }
        }

        static void RestoreEnumComMethodsAndProperties(IviComTypeLibrary driverTypeLib, IviCLibrary library)
        {
            foreach (IviCEnum enumeration in library.Enums)
            {
                if (enumeration.IviComEnum != null)
                {
                    enumeration.IviComEnum = driverTypeLib.Enums[enumeration.IviComEnum.Name];
                    if (enumeration.IviComEnum != null)
                    {
                        enumeration.IviComEnum.IviCEnum = enumeration;
                        foreach (IviCEnumMember member in enumeration.Members)
                        {
                            if (member.IviComEnumMember != null)
                            {
                                member.IviComEnumMember = enumeration.IviComEnum.Members[member.IviComEnumMember.Name];
                                if (member.IviComEnumMember != null)
                                {
                                    member.IviComEnumMember.IviCEnumMember = member;
                                }
                            }
                        }
                    }
                }
            }
        }

        static void RestoreErrorComEnumMembers(IviComTypeLibrary driverTypeLib, IviCLibrary library)
        {
            foreach (IviCError error in library.Errors)
            {
                if (error.IviComEnumMember != null)
                {
                    error.IviComEnumMember = driverTypeLib.ErrorAndWarningCodesEnum.Members[error.IviComEnumMember.Name];
                    if (error.IviComEnumMember != null)
                    {
                        error.IviComEnumMember.IviCError = error;
                    }
                }
            }
        }

        static void RestoreWarningComEnumMembers(IviComTypeLibrary driverTypeLib, IviCLibrary library)
        {
            foreach (IviCWarning warning in library.Warnings)
            {
                if (warning.IviComEnumMember != null)
                {
                    warning.IviComEnumMember = driverTypeLib.ErrorAndWarningCodesEnum.Members[warning.IviComEnumMember.Name];
                    if (warning.IviComEnumMember != null)
                    {
                        warning.IviComEnumMember.IviCWarning = warning;
                    }
                }
            }
        }

        static void CopyRepeatedCapabilities(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            if ((driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet)
            {
                if (instrClass.IviNet == null)
                    throw new InvalidOperationException();
                CopyIviNetRepeatedCapabilities(driver, instrClass.IviNet.Assembly, instrClass.RepeatedCapabilities, specificationInfo, modificationInfo);
            }
            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                if (instrClass.IviCom == null)
                    throw new InvalidOperationException();
                CopyIviComRepeatedCapabilities(driver, instrClass.IviCom.TypeLib, instrClass.RepeatedCapabilities, specificationInfo, modificationInfo);
            }
        }
        
        static void CopyIviNetRepeatedCapabilities(DriverBase driver, IviNetAssembly sourceAssembly, IEnumerable<RepeatedCapability> repCapsToCopy, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            List<RepeatedCapability> addedRepCaps = new List<RepeatedCapability>();
            foreach (RepeatedCapability repCap in repCapsToCopy)
            {
                // A parent may already have been copied through a child's recursion, so each
                // repeated capability is processed only once.
                if (addedRepCaps.Contains(repCap))
                    continue;
                CopyIviNetRepeatedCapability(driver, sourceAssembly, repCap, addedRepCaps, specificationInfo, modificationInfo);
            }

            // Interfaces that are not freestanding and that no driver type implements yet are
            // added to the driver's root class.
            foreach (IviNetInterface baseInterface in sourceAssembly.Interfaces)
            {
                if (!baseInterface.IsFreestanding)
                {
                    if (driver.IviNet.Assembly.FindTypeImplementingInterface(baseInterface) == null)
                    {
                        driver.IviNet.Assembly.RootClass.AddImplementedInterface(baseInterface, driver.IviNetTypeCache);
                        modificationInfo.IviNet.AddedInterfaces.Add(baseInterface);
                    }
                }
            }
        }

        // We'll implement repeated capabilities by making it as close to an "instance" of the rep cap class(es) that we copied as we can.
        // Basically we'll take on the same shape as the "instance" class, right down to the class/interface usage.
        // We'll add classes and interfaces to our driver to hook them in.
        static void CopyIviNetRepeatedCapability(DriverBase driver, IviNetAssembly sourceAssembly, RepeatedCapability repCap, List<RepeatedCapability> addedRepCaps, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            // Parents are copied first so that FindRepCapClass can find the parent's driver class
            // below.
            if (repCap.Parent != null && !addedRepCaps.Contains(repCap.Parent))
                CopyIviNetRepeatedCapability(driver, sourceAssembly, repCap.Parent, addedRepCaps, specificationInfo, modificationInfo);
            IviNetInterface repCapInterface = sourceAssembly.FindRepCapInterface(repCap, false);

            // Figure out which class we are going to add stuff to.
            IviNetClass targetClass = null;
            RepeatedCapability parentRepCap = repCap.FindParentCollectionRepCap();
            if (parentRepCap == null)
                targetClass = driver.IviNet.Assembly.RootClass;
            else
            {
                targetClass = driver.IviNet.Assembly.FindRepCapClass(parentRepCap);
            }
            IviNetClass addClass = targetClass;
            // A collection-style capability gets its own class, and its members are attached
            // there. Other styles add their members to the target class.
            if (repCap.Style == RepeatedCapabilityStyle.CollectionStyle)
                addClass = CreateDriverRepCapCollectionHierarchy(driver, sourceAssembly, repCapInterface, repCap, targetClass, specificationInfo, modificationInfo);
            else
                AddRepCapElementToDriverRepCap(driver, repCapInterface, repCap, targetClass, specificationInfo, modificationInfo);

            // Make sure we hooked in all of the methods and properties that use this repeated capability (and not something deeper in the hierarchy).
            foreach (IviNetMethodAndPropertyBase methodOrProp in sourceAssembly.GetMethodsAndPropertiesAssociatedWithRepCap(repCap, false))
            {
                IviNetInterface sourceIntf = (IviNetInterface) methodOrProp.ParentType;
                if (!addClass.BaseInterfaces.Contains(sourceIntf))
                {
                    addClass.AddImplementedInterface(sourceIntf, driver.IviNetTypeCache);
                    modificationInfo.IviNet.AddedInterfaces.Add(sourceIntf);
                }
            }

            addedRepCaps.Add(repCap);
        }

        static IviNetClass CreateDriverRepCapCollectionHierarchy(DriverBase driver, IviNetAssembly sourceAssembly, IviNetInterface sourceRepCapInterface, RepeatedCapability sourceRepCap, IviNetClass addedToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            #region CreateDriverRepCapTypes

            // We have a case that we need to duplicate.
            // Create new types for the rep cap and rep cap collection classes and interfaces.
            IviNetAssembly.CreateTypesForCollectionStyleRepCap(driver, sourceRepCap, out IviNetInterface driverRepCapInterface, out IviNetClass driverRepCapClass, out IviNetInterface driverRepCapCollectionInterface, out IviNetClass driverRepCapCollectionClass);
            // The source collection interface maps to the new driver collection interface, so
            // later lookups and cloning redirect to it.
            IviNetInterface sourceRepCapCollInterface = sourceAssembly.FindRepCapCollectionInterface(sourceRepCap, false);

            modificationInfo.IviNet.AddedInterfaces.Add(driverRepCapInterface);
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceRepCapInterface, driverRepCapInterface);
            modificationInfo.IviNet.AddedClasses.Add(driverRepCapClass);
            modificationInfo.IviNet.AddedClasses.Add(driverRepCapCollectionClass);
            modificationInfo.IviNet.AddedInterfaces.Add(driverRepCapCollectionInterface);
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceRepCapCollInterface, driverRepCapCollectionInterface);

            driverRepCapCollectionClass.AddImplementedInterface(sourceRepCapCollInterface, driver.IviNetTypeCache);

            // By default, the rep cap collection class will have HelpSummaries.IEnumerable_* on the implementation of GetEnumerator and HelpSummaries.IEnumerable_GetEnumerator_retVal on GetEnumerator's return value.
            // Now that we have a chance to set the HelpSummaries, we can make them specific to the parentname.
            foreach (IviNetMethod method in driverRepCapCollectionClass.Methods.Where(m => m.Name == "GetEnumerator"))
            {
                method.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
                method.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
            }
            // Now do the same thing for the indexer property.
            foreach (IviNetProperty prop in driverRepCapCollectionClass.Properties.Where(p => p.IsImplementingInterface(sourceRepCapCollInterface.BaseInterfaces[0])))
            {
                prop.AssociatedRepeatedCapability = sourceRepCap;
            }

            foreach (IviNetInterface childInterface in sourceRepCapCollInterface.GetChildInterfaces(false))
            {
                driverRepCapCollectionClass.AddImplementedInterface(childInterface, driver.IviNetTypeCache);
            }

            // Builds or reuses the chain of driver interfaces from the root down to the one that
            // will own the new reference property.
            IviNetInterface driverRoot = CopyRepCapCollectionHierarchyToTerminator(driver, sourceRepCapCollInterface, addedToClass, specificationInfo, modificationInfo);
            IviNetProperty hackyTerminator = sourceRepCapCollInterface.FindFirstReferencingProperty();

            #endregion
            #region HookInDriverRepCapTypes

            // The name is made unique within the owning interface, so repeated adds do not
            // collide.
            string newPropName = driverRoot.GetUniqueMemberName(hackyTerminator.Name);
            IviNetProperty addedInterfaceProperty = driverRoot.AddInterfaceReferenceProperty(newPropName, driverRepCapCollectionInterface);
            IviNetProperty implementedInterfaceProperty = addedToClass.AddImplementedProperty(addedInterfaceProperty, driver.IviNetTypeCache);

            // Only references placed on the root interface are recorded as top-level, so they can
            // be removed later.
            if (hackyTerminator.ParentType == hackyTerminator.ParentType.ParentAssembly.RootInterface)
            {
                // We are adding this at the top level, make sure to add the hooks to the modification
                // info so that it can be removed when requested.
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(implementedInterfaceProperty);
            }

            #endregion

            return driverRepCapCollectionClass;
        }

        static void AddRepCapElementToDriverRepCap(DriverBase driver, IviNetInterface sourceRepCapInterface, RepeatedCapability repCap, IviNetClass addedToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            #region CreateNewDriverRepCapTypes

            IviNetInterface driverRepCapInterface = new IviNetInterface();
            driverRepCapInterface.Namespace = driver.IviNet.Assembly.DefaultNamespace;
            // Type names get the driver prefix and are made unique within the assembly.
            driverRepCapInterface.BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName("I" + driver.IviNet.Assembly.TypeNamePrefix + repCap.Name);
            driverRepCapInterface.ParentAssembly = driver.IviNet.Assembly;
            driverRepCapInterface.HelpSummary = String.Format(CultureInfo.CurrentCulture, HelpSummaries.IviNetRepCapInterface, repCap.Name);

            driverRepCapInterface.AddRepCapCountProperty(repCap);
            driverRepCapInterface.AddRepCapGetNameMethod(repCap);
            if (repCap.Style == RepeatedCapabilityStyle.Selector)
                driverRepCapInterface.AddRepCapSelectorProperty(repCap);
            addedToClass.AddImplementedInterface(driverRepCapInterface, driver.IviNetTypeCache);

            driver.IviNet.Assembly.Interfaces.Add(driverRepCapInterface);

            modificationInfo.IviNet.AddedInterfaces.Add(driverRepCapInterface);
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceRepCapInterface, driverRepCapInterface);

            #endregion
            #region HookNewDriverRepCapTypes

            IviNetInterface driverRoot = CopyRepCapCollectionHierarchyToTerminator(driver, sourceRepCapInterface, addedToClass, specificationInfo, modificationInfo);
            IviNetProperty hackyTerminator = sourceRepCapInterface.FindFirstReferencingProperty();

            string newPropName = driverRoot.GetUniqueMemberName(hackyTerminator.Name);
            IviNetProperty addedInterfaceProperty = driverRoot.AddInterfaceReferenceProperty(newPropName, driverRepCapInterface);
            IviNetProperty implementedInterfaceProperty = addedToClass.AddImplementedProperty(addedInterfaceProperty, driver.IviNetTypeCache);

            if (hackyTerminator.ParentType == hackyTerminator.ParentType.ParentAssembly.RootInterface)
            {
                // We are adding this at the top level, make sure to add the hooks to the modification
                // info so that it can be removed when requested.
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(implementedInterfaceProperty);
            }

            #endregion
        }

        static IviNetInterface CopyRepCapCollectionHierarchyToTerminator(DriverBase driver, IviNetInterface sourceIntf, IviNetClass addingToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            IviNetInterface parentDriverIntf;

            IviNetInterface sourceParentIntf = sourceIntf.GetFirstParentInterface();
            if (sourceParentIntf == sourceIntf.ParentAssembly.RootInterface)
            {
                parentDriverIntf = driver.IviNet.Assembly.RootInterface;
            }
            else
            {
                // The map makes a parent interface be created once per modification, even when it
                // is reached through several children.
                if (!modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.TryGetValue(sourceParentIntf, out parentDriverIntf))
                {
                    parentDriverIntf = new IviNetInterface();
                    parentDriverIntf.Namespace = driver.IviNet.Assembly.DefaultNamespace;
                    parentDriverIntf.ParentAssembly = driver.IviNet.Assembly;
                    parentDriverIntf.BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName("I" + driver.IviNet.Assembly.TypeNamePrefix + sourceParentIntf.NameWithoutPrefix);
                    parentDriverIntf.HelpSummary = String.Format(CultureInfo.InvariantCulture, HelpSummaries.IviNetInterface, parentDriverIntf.BaseName);

                    addingToClass.AddImplementedInterface(parentDriverIntf, driver.IviNetTypeCache);

                    driver.IviNet.Assembly.Interfaces.Add(parentDriverIntf);
                    modificationInfo.IviNet.AddedInterfaces.Add(parentDriverIntf);
                    modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceParentIntf, parentDriverIntf);

                    IviNetProperty sourceProp = sourceParentIntf.FindFirstReferencingProperty();
                    IviNetInterface sourcePropParentIntf = (IviNetInterface)sourceProp.ParentType;

                    // Walks up the referencing properties until it reaches the root, creating the
                    // missing intermediate interfaces from the top down.
                    IviNetInterface destinationIntf
                        = (sourcePropParentIntf == sourcePropParentIntf.ParentAssembly.RootInterface)
                        ? driver.IviNet.Assembly.RootInterface
                        : CopyRepCapCollectionHierarchyToTerminator(driver, sourcePropParentIntf, addingToClass, specificationInfo, modificationInfo);

                    // Add an interface property pointing to the interface we created.
                    string newPropName = destinationIntf.GetUniqueMemberName(sourceProp.Name);
                    IviNetProperty addedInterfaceProperty = destinationIntf.AddInterfaceReferenceProperty(newPropName, parentDriverIntf);
                    IviNetProperty implementedInterfaceProperty = addingToClass.AddImplementedProperty(addedInterfaceProperty, driver.IviNetTypeCache);

                    if (addedInterfaceProperty.ParentType == addedInterfaceProperty.ParentType.ParentAssembly.RootInterface)
                    {
                        // We are adding this at the top level, make sure to add the hooks to the modification
                        // info so that it can be removed when requested.
                        modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
                        modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(implementedInterfaceProperty);
                    }
                }
            }

            return parentDriverIntf;
        }

        static void CopyIviComRepeatedCapabilities(DriverBase driver, IviComTypeLibrary sourceTypeLib, IEnumerable<RepeatedCapability> repCapsToCopy, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            List<RepeatedCapability> addedRepCaps = new List<RepeatedCapability>();
            foreach (RepeatedCapability repCap in repCapsToCopy)
            {
                if (addedRepCaps.Contains(repCap))
                    continue;
                CopyIviComRepeatedCapability(driver, sourceTypeLib, repCap, addedRepCaps, specificationInfo, modificationInfo);
            }

            foreach (IviComInterface baseInterface in sourceTypeLib.Interfaces)
            {
                const string IVIDISPDRIVER_CONTAINER = "IIviDispDriver";
                // The IIviDispDriver container interface is never added to the root class.
                if (driver.IviCom.TypeLib.FindClassImplementingInterface(baseInterface.Name) == null && baseInterface.Name != IVIDISPDRIVER_CONTAINER)
                {
                    driver.IviCom.TypeLib.RootClass.BaseInterfaces.Add(baseInterface);
                    modificationInfo.IviCom.AddedInterfaces.Add(baseInterface);
                }
            }
        }

        // We'll implement repeated capabilities by making it as close to an "instance" of the rep cap class(es) that we copied as we can.
        // Basically we'll take on the same shape as the "instance" class, right down to the class/interface usage.
        // We'll add classes and interfaces to our driver to hook them in.
        static void CopyIviComRepeatedCapability(DriverBase driver, IviComTypeLibrary sourceTypeLib, RepeatedCapability repCap, List<RepeatedCapability> addedRepCaps, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            #region GetTargetClass
            if (repCap.Parent != null && !addedRepCaps.Contains(repCap.Parent))
                CopyIviComRepeatedCapability(driver, sourceTypeLib, repCap.Parent, addedRepCaps, specificationInfo, modificationInfo);
            // Figure out which class we are going to add stuff to.
            IviComClass targetClass = null;
            RepeatedCapability parentRepCap = repCap.FindParentCollectionRepCap();
            if (parentRepCap == null)
                targetClass = driver.IviCom.TypeLib.RootClass;
            else
            {
                targetClass = driver.IviCom.TypeLib.FindRepCapClass(parentRepCap);
            }
            #endregion

            IviComClass addClass = targetClass;
            if (repCap.Style == RepeatedCapabilityStyle.CollectionStyle)
                addClass = CreateDriverRepCapCollectionHierarchy(driver, sourceTypeLib, repCap, targetClass, specificationInfo, modificationInfo);
            else
                AddRepCapElementToDriverRepCap(driver, sourceTypeLib, repCap, targetClass, specificationInfo, modificationInfo);
            
            // Make sure we hooked in all of the methods and properties that use this repeated capability (and not something deeper in the hierarchy).
            foreach (IviComMethodAndPropertyBase methodOrProp in sourceTypeLib.GetAllMethodsAndPropertiesAssociatedWithRepCap(repCap, false))
            {
                var sourceIntf = (IviComInterface)methodOrProp.ParentType;
                if (!addClass.BaseInterfaces.Contains(sourceIntf))
                {
                    addClass.BaseInterfaces.Add(sourceIntf);
                    modificationInfo.IviCom.AddedInterfaces.Add(sourceIntf);
                }
            }

            addedRepCaps.Add(repCap);
        }

        static IviComClass CreateDriverRepCapCollectionHierarchy(DriverBase driver, IviComTypeLibrary sourceTypeLib, RepeatedCapability sourceRepCap, IviComClass addedToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            #region CreateDriverRepCapTypes

            IviComInterface sourceRepCapInterface = null;
            IviComInterface sourceRepCapCollInterface = null;
            // LXI Sync does not follow the usual naming, so its element and collection interfaces
            // are looked up by fixed names.
            if (sourceTypeLib.Name == LxiConstants.LxiSyncTypeLibraryName)
            {
                sourceRepCapInterface = sourceTypeLib.Interfaces[LxiConstants.InterfaceNameBase + LxiConstants.RepeatedCapabilityInterfaceName];
                sourceRepCapCollInterface = sourceTypeLib.Interfaces[LxiConstants.InterfaceNameBase + LxiConstants.EthernetRepeatedCapabilityInterfaceName];
            }
            else
            {
                sourceRepCapInterface = sourceTypeLib.FindRepCapInterface(sourceRepCap, false);
                sourceRepCapCollInterface = sourceTypeLib.FindRepCapCollectionInterface(sourceRepCap, false);
            }

            var driverRepCapClass = new IviComClass();
            driverRepCapClass.Name = driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCap.Name;
            driverRepCapClass.ParentTypeLibrary = driver.IviCom.TypeLib;
            // The ProgID is the type prefix and the capability name, joined by a dot.
            driverRepCapClass.ProgId = String.Format("{0}.{1}", driver.IviCom.TypeLib.TypeNamePrefix, sourceRepCap.Name);
            driverRepCapClass.HelpSummary = sourceRepCap.Description;

            driver.IviCom.TypeLib.Classes.Add(driverRepCapClass);
            modificationInfo.IviCom.AddedClasses.Add(driverRepCapClass);

            var driverRepCapInterface = new IviComInterface();
            driverRepCapInterface.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("_" + driverRepCapClass.Name);
            driverRepCapInterface.ParentTypeLibrary = driver.IviCom.TypeLib;
            driverRepCapInterface.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            driverRepCapClass.DefaultInterface = driverRepCapInterface;
            driverRepCapClass.BaseInterfaces.Add(driverRepCapInterface);

            driver.IviCom.TypeLib.Interfaces.Add(driverRepCapInterface);

            modificationInfo.IviCom.AddedInterfaces.Add(driverRepCapInterface);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapInterface, driverRepCapInterface);

            var driverRepCapCollectionInterface = new IviComInterface();
            driverRepCapCollectionInterface.ParentTypeLibrary = driver.IviCom.TypeLib;
            driverRepCapCollectionInterface.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            string repCapName = sourceRepCap.Name;
            string typeNamePrefix = sourceTypeLib.TypeNamePrefix;
            // If the capability name already starts with the source prefix, that prefix is kept
            // after the driver prefix to keep names apart.
            string collectionName = repCapName.StartsWith(typeNamePrefix, StringComparison.OrdinalIgnoreCase)
                ? "_" + driver.IviCom.TypeLib.TypeNamePrefix + typeNamePrefix + sourceRepCapCollInterface.NameWithoutPrefix
                : "_" + driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCapCollInterface.NameWithoutPrefix;
            driverRepCapCollectionInterface.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName(collectionName);
            AddRepCapCountProperty(sourceRepCap, driverRepCapCollectionInterface);
            AddRepCapItemProperty(sourceRepCap, driverRepCapInterface, driverRepCapCollectionInterface);
            AddRepCapItemNameProperty(sourceRepCap, driverRepCapCollectionInterface);

            addedToClass.BaseInterfaces.Add(driverRepCapCollectionInterface);

            driver.IviCom.TypeLib.Interfaces.Add(driverRepCapCollectionInterface);

            modificationInfo.IviCom.AddedInterfaces.Add(driverRepCapCollectionInterface);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapCollInterface, driverRepCapCollectionInterface);

            IviComInterface driverRoot = CopyRepCapCollectionHierarchyToTerminator(driver, sourceRepCapCollInterface, addedToClass, specificationInfo, modificationInfo);
            IviComProperty hackyTerminator = sourceRepCapCollInterface.FindFirstReferencingProperty();

            #endregion
            #region HookInDriverRepCapTypes

            string newPropName = driverRoot.GetUniquePropertyName(hackyTerminator.Name);
            IviComProperty addedInterfaceProperty = AddInterfaceReferenceProperty(driver, newPropName, driverRepCapCollectionInterface, driverRoot);

            if (hackyTerminator.ParentType == hackyTerminator.ParentType.ParentTypeLibrary.RootInterface)
            {
                // We are adding this at the top level, make sure to add the hooks to the modification
                // info so that it can be removed when requested.
                modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
            }

            #endregion

            return driverRepCapClass;
        }

        static IviComInterface CopyRepCapCollectionHierarchyToTerminator(DriverBase driver, IviComInterface sourceIntf, IviComClass addingToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            IviComInterface parentDriverIntf;

            IviComInterface sourceParentIntf = sourceIntf.GetFirstParentInterface();
            if (sourceParentIntf == sourceIntf.ParentTypeLibrary.RootInterface)
            {
                parentDriverIntf = driver.IviCom.TypeLib.RootInterface;
            }
            else
            {
                if (!modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.TryGetValue(sourceParentIntf, out parentDriverIntf))
                {
                    parentDriverIntf = new IviComInterface();
                    parentDriverIntf.ParentTypeLibrary = driver.IviCom.TypeLib;
                    parentDriverIntf.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("_" + driver.IviCom.TypeLib.TypeNamePrefix + sourceParentIntf.NameWithoutPrefix);
                    parentDriverIntf.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
                    
                    addingToClass.BaseInterfaces.Add(parentDriverIntf);

                    driver.IviCom.TypeLib.Interfaces.Add(parentDriverIntf);
                    modificationInfo.IviCom.AddedInterfaces.Add(parentDriverIntf);
                    modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceParentIntf, parentDriverIntf);

                    IviComProperty sourceProp = sourceParentIntf.FindFirstReferencingProperty();
                    IviComInterface sourcePropParentIntf = (IviComInterface)sourceProp.ParentType;

                    IviComInterface destinationIntf
                        = (sourcePropParentIntf == sourcePropParentIntf.ParentTypeLibrary.RootInterface)
                        ? driver.IviCom.TypeLib.RootInterface
                        : CopyRepCapCollectionHierarchyToTerminator(driver, sourcePropParentIntf, addingToClass, specificationInfo, modificationInfo);

                    // Add an interface property pointing to the interface we created.
                    string newPropName = destinationIntf.GetUniquePropertyName(sourceProp.Name);
                    IviComProperty addedInterfaceProperty = AddInterfaceReferenceProperty(driver, newPropName, parentDriverIntf, destinationIntf);

                    if (addedInterfaceProperty.ParentType == addedInterfaceProperty.ParentType.ParentTypeLibrary.RootInterface)
                    {
                        // We are adding this at the top level, make sure to add the hooks to the modification
                        // info so that it can be removed when requested.
                        modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
                    }
                }
            }

            return parentDriverIntf;
        }

        static void AddRepCapElementToDriverRepCap(DriverBase driver, IviComTypeLibrary sourceTypeLib, RepeatedCapability sourceRepCap, IviComClass addedToClass, IviSpecificationInfo specificationInfo, DriverModificationInfo modificationInfo)
        {
            IviComInterface sourceRepCapInterface = sourceTypeLib.FindRepCapInterface(sourceRepCap, false);

            #region CreateNewDriverRepCapTypes

            var driverRepCapInterface = new IviComInterface();
            driverRepCapInterface.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("_" + driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCap.Name);
            driverRepCapInterface.ParentTypeLibrary = driver.IviCom.TypeLib;
            driverRepCapInterface.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            addedToClass.BaseInterfaces.Add(driverRepCapInterface);
            driver.IviCom.TypeLib.Interfaces.Add(driverRepCapInterface);

            modificationInfo.IviCom.AddedInterfaces.Add(driverRepCapInterface);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapInterface, driverRepCapInterface);

            AddRepCapCountProperty(sourceRepCap, driverRepCapInterface);
            AddRepCapItemNameProperty(sourceRepCap, driverRepCapInterface);
            if (sourceRepCap.Style == RepeatedCapabilityStyle.Selector)
                AddRepCapSelectorProperty(sourceRepCap, driverRepCapInterface);

            #endregion
            #region HookNewDriverRepCapTypes

            IviComInterface driverRoot = CopyRepCapCollectionHierarchyToTerminator(driver, sourceRepCapInterface, addedToClass, specificationInfo, modificationInfo);
            IviComProperty hackyTerminator = sourceRepCapInterface.FindFirstReferencingProperty();

            string newPropName = driverRoot.GetUniquePropertyName(hackyTerminator.Name);
            IviComProperty addedInterfaceProperty = AddInterfaceReferenceProperty(driver, newPropName, driverRepCapInterface, driverRoot);

            if (hackyTerminator.ParentType == hackyTerminator.ParentType.ParentTypeLibrary.RootInterface)
            {
                // We are adding this at the top level, make sure to add the hooks to the modification
                // info so that it can be removed when requested.
                modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(addedInterfaceProperty);
            }

            #endregion
        }

        static IviComProperty AddRepCapCountProperty(RepeatedCapability driverRepCap, IviComInterface driverRepCapInterface)
        {
            var repCapCountProp = new IviComProperty();
            // The property name is made unique using the library's interface-name check.
            repCapCountProp.Name = driverRepCapInterface.ParentTypeLibrary.GetUniqueInterfaceName("RepCapCount");
            repCapCountProp.Access = PropertyAccess.ReadOnly;
            repCapCountProp.Type = IviComPrimitiveType.Int32;
            repCapCountProp.ParentType = driverRepCapInterface;
            repCapCountProp.Kind = AttributeKind.RepCapCount;
            repCapCountProp.AssociatedRepeatedCapability = driverRepCap;
            repCapCountProp.HelpContextId = driverRepCapInterface.ParentTypeLibrary.GetUniqueHelpContextId();
            repCapCountProp.HelpSummary = String.Format(HelpSummaries.IviComRepCapCountProperty, driverRepCap.Name);

            driverRepCapInterface.Properties.Add(repCapCountProp);

            return repCapCountProp;
        }

        static IviComProperty AddRepCapItemProperty(RepeatedCapability driverRepCap, IviComInterface driverRepCapInterface, IviComInterface driverRepCapCollectionInterface)
        {
            var repCapItemProp = new IviComProperty();
            repCapItemProp.Name = driverRepCapCollectionInterface.ParentTypeLibrary.GetUniqueInterfaceName("Item");
            repCapItemProp.Access = PropertyAccess.ReadOnly;
            repCapItemProp.Type = driverRepCapInterface;
            repCapItemProp.ParentType = driverRepCapCollectionInterface;
            repCapItemProp.Kind = AttributeKind.RepCapIndexer;
            repCapItemProp.AssociatedRepeatedCapability = driverRepCap;
            repCapItemProp.HelpContextId = driverRepCapInterface.ParentTypeLibrary.GetUniqueHelpContextId();
            repCapItemProp.HelpSummary = String.Format(HelpSummaries.IviComRepCapItemProperty, driverRepCapInterface.Name);

            var repCapItemNameParam = new IviComParameter();
            // The indexer takes the repeated capability identifier as a string.
            repCapItemNameParam.Name = "RepeatedCapabilityID";
            repCapItemNameParam.Type = IviComPrimitiveType.String;
            repCapItemNameParam.ParentMethodOrProperty = repCapItemProp;
            repCapItemNameParam.Kind = ParameterKind.RepCapIdentifier;
            repCapItemNameParam.HelpSummary = String.Format(HelpSummaries.IviComRepCapItemNameParameter, driverRepCap.Name);
            
            repCapItemProp.Parameters.Add(repCapItemNameParam);

            driverRepCapCollectionInterface.Properties.Add(repCapItemProp);

            return repCapItemProp;
        }

        static IviComProperty AddRepCapItemNameProperty(RepeatedCapability driverRepCap, IviComInterface driverRepCapCollectionInterface)
        {
            var repCapItemNameProp = new IviComProperty();
            repCapItemNameProp.Name = driverRepCapCollectionInterface.ParentTypeLibrary.GetUniqueInterfaceName("RepeatedCapabilityID");
            repCapItemNameProp.Access = PropertyAccess.ReadOnly;
            repCapItemNameProp.Type = IviComPrimitiveType.String;
            repCapItemNameProp.ParentType = driverRepCapCollectionInterface;
            repCapItemNameProp.Kind = AttributeKind.RepCapName;
            repCapItemNameProp.AssociatedRepeatedCapability = driverRepCap;
            repCapItemNameProp.HelpContextId = driverRepCapCollectionInterface.ParentTypeLibrary.GetUniqueHelpContextId();
            repCapItemNameProp.HelpSummary = String.Format(HelpSummaries.IviComRepCapNameProperty, driverRepCap.Name);

            var repCapItemNameIndexParam = new IviComParameter();
            // The name lookup takes a 32-bit integer index.
            repCapItemNameIndexParam.Name = "Index";
            repCapItemNameIndexParam.Type = IviComPrimitiveType.Int32;
            repCapItemNameIndexParam.ParentMethodOrProperty = repCapItemNameProp;
            repCapItemNameIndexParam.HelpSummary = String.Format(HelpSummaries.IviComRepCapNameIndexParameter, driverRepCap.Name);
            
            repCapItemNameProp.Parameters.Add(repCapItemNameIndexParam);

            driverRepCapCollectionInterface.Properties.Add(repCapItemNameProp);

            return repCapItemNameProp;
        }

        static IviComProperty AddRepCapSelectorProperty(RepeatedCapability driverRepCap, IviComInterface driverRepCapInterface)
        {
            var repCapSelectorProp = new IviComProperty();
            repCapSelectorProp.Name = driverRepCapInterface.ParentTypeLibrary.GetUniqueInterfaceName("RepCapSelector" + driverRepCap.Name);
            repCapSelectorProp.Access = PropertyAccess.ReadWrite;
            repCapSelectorProp.Type = IviComPrimitiveType.String;
            repCapSelectorProp.ParentType = driverRepCapInterface;
            repCapSelectorProp.Kind = AttributeKind.RepCapSelector;
            repCapSelectorProp.AssociatedRepeatedCapability = driverRepCap;
            repCapSelectorProp.HelpContextId = driverRepCapInterface.ParentTypeLibrary.GetUniqueHelpContextId();
            repCapSelectorProp.HelpSummary = String.Format(HelpSummaries.IviComRepCapSelectorProperty, driverRepCap.Name);

            driverRepCapInterface.Properties.Add(repCapSelectorProp);

            return repCapSelectorProp;
        }

        static IviComProperty AddInterfaceReferenceProperty(DriverBase driver, string propName, IviComInterface propInterface, IviComInterface ownerInterface)
        {
            var addProp = new IviComProperty();
            addProp.ParentType = ownerInterface;
            addProp.Access = PropertyAccess.ReadOnly;
            addProp.Name = propName;
            addProp.Type = propInterface;
            addProp.HelpSummary = String.Format(HelpSummaries.IviComInterfaceReferenceProperty, propInterface.Name);
            addProp.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            ownerInterface.Properties.Add(addProp);

            return addProp;
        }

        // At this point, any repeated capabilities or structures that were copied need to have their parent
        // interfaces copied to the driver so that any modifications that might take place don't affect the
        // original instruement class.
        static void CloneIviAnalogCode(DriverBase driver, IviComTypeLibrary typeLib, DriverModificationInfo modificationInfo)
        {
            // First, the root interface.
            var typesToFixUp = new Dictionary<IviComType, IviComType>();
            // Maps each source type to its driver counterpart. Clones made later are added too, so
            // each type is cloned only once.
            typesToFixUp.Add(typeLib.RootInterface, driver.IviCom.TypeLib.RootInterface);
            foreach (var iface in modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Keys)
            {
                typesToFixUp.Add(iface, modificationInfo.IviCom.AddedInstrSpecificInterfaceMap[iface]);
            }
            
            // This snapshot of the root members lets the code tell the members added by the copy
            // apart from the ones already there, and only those are recorded as top-level
            // additions.
            var topLevelMethsAndPropsCopy = new List<IviComMethodAndPropertyBase>(driver.IviCom.TypeLib.RootInterface.GetAllMembers(false));
            CopyFrom(driver, typeLib.RootInterface, typesToFixUp);
            
            foreach (var method in driver.IviCom.TypeLib.RootInterface.Methods)
            {
                if (!topLevelMethsAndPropsCopy.Contains(method) && !modificationInfo.IviCom.AddedTopLevelMethsAndProps.Contains(method))
                    modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(method);
            }
            foreach (var prop in driver.IviCom.TypeLib.RootInterface.Properties)
            {
                if (!topLevelMethsAndPropsCopy.Contains(prop) && !modificationInfo.IviCom.AddedTopLevelMethsAndProps.Contains(prop))
                    modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(prop);
            }

            // Now everything else.
            foreach (var t in typesToFixUp.Values)
            {
                var iface = t as IviComInterface;

                if (iface != null && iface != driver.IviCom.TypeLib.RootInterface)
                {
                    // Every mapped or cloned interface except the driver root is recorded so it
                    // can be removed with the class.
                    if (!modificationInfo.IviCom.AddedInterfaces.Contains(iface))
                        modificationInfo.IviCom.AddedInterfaces.Add(iface);
                }
            }
        }

        static void CopyFrom(DriverBase driver, IviComInterface iface, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            foreach (IviComMethod method in iface.Methods)
            {
                CopyFrom(driver, method, typesToFixUp);
            }
            foreach (IviComProperty prop in iface.Properties)
            {
                CopyFrom(driver, prop, typesToFixUp);
            }
        }

        static void CopyFrom(DriverBase driver, IviComMethod method, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            IviComInterface iface = (IviComInterface) GetCloneOrReference(driver, method.ParentType, typesToFixUp);

            var methCopy = (IviComMethod)method.Clone();
            methCopy.ParentType = iface;
            methCopy.Name = iface.GetUniqueMethodName(methCopy.Name);
            CloneMethod(driver, methCopy, typesToFixUp);

            iface.Methods.Add(methCopy);
        }

        static void CopyFrom(DriverBase driver, IviComProperty prop, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            // The LXI Sync Ethernet ID property does not fit the repeated-capability pattern, so
            // it is never copied.
            if (prop.Type.Name == LxiConstants.LxiSyncTypeLibraryName + LxiConstants.EthernetRepeatedCapabilityRepeatedCapabilityIDTypeName)
            {
                // Systematically exclude for LXI Sync, which adds a special repeated capability that doesn't conform.
                return;
            }

            // First check if this is one of our "management" properties.
            bool copyProp = !prop.IsRepeatedCapabilityManagementProperty;

            // Check for things like "next interface" properties.
            var propType = prop.Type as IviComInterface;
            if (propType != null)
            {
                // A reference to a mapped interface is followed into that interface instead of
                // being copied, because the driver already holds its reference property.
                if (typesToFixUp.ContainsKey(propType))
                {
                    copyProp = false;
                    // We are referencing an interface that we are copying, so copy it too.
                    CopyFrom(driver, propType, typesToFixUp);
                }
                else
                {
                    // The return value is not used. The call only makes sure the referenced
                    // interface exists in the driver and is recorded in the map.
                    CloneInterface(driver, propType, typesToFixUp);
                }
            }
            
            // OK, so copy it.
            if (copyProp)
            {
                var iface = (IviComInterface)GetCloneOrReference(driver, prop.ParentType, typesToFixUp);

                var propCopy = (IviComProperty) prop.Clone();
                propCopy.ParentType = iface;
                propCopy.Name = iface.GetUniquePropertyName(propCopy.Name);
                CloneProperty(driver, propCopy, typesToFixUp);

                iface.Properties.Add(propCopy);
            }
        }
        
        static IviComType GetCloneOrReference(DriverBase driver, IviComType type, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            IviComType replacement;
            // Mapped types are reused. Enums and interfaces not seen before are cloned, and all
            // other types are shared as they are.
            if (typesToFixUp.TryGetValue(type, out replacement))
            {
                return replacement;
            }

            var iEnum = type as IviComEnum;
            if (iEnum != null)
            {
                return CloneEnum(driver, iEnum, typesToFixUp);
            }
            var iFace = type as IviComInterface;
            if (iFace != null)
            {
                return CloneInterface(driver, iFace, typesToFixUp);
            }

            return type;
        }

        static IviComEnum CloneEnum(DriverBase driver, IviComEnum source, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            var target = (IviComEnum)source.Clone();

            target.ParentTypeLibrary = driver.IviCom.TypeLib;

            string oldStringName = IviComEnum.GetNameWithNewPrefix(source, driver.IviCom.TypeLib.TypeNamePrefix);
            target.Name = driver.IviCom.TypeLib.GetUniqueEnumName(TextUtility.EnsureFirstCharacterUppercase(oldStringName));

            CloneEnumMembers(driver, source, target);

            // Replace original with clone.
            typesToFixUp.Add(source, target);
            driver.IviCom.TypeLib.Enums.Add(target);

            return target;
        }

        static void CloneEnumMembers(DriverBase driver, IviComEnum source, IviComEnum target)
        {
            target.Name = TextUtility.EnsureFirstCharacterUppercase(target.Name);
            target.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            // Get the member names to new prefixes.
            foreach (IviComEnumMember member in target.Members)
            {
                string oldStringName = IviComEnumMember.GetNameWithNewPrefix(member.Name, source, target);
                member.Name = target.ParentTypeLibrary.GetUniqueEnumMemberName(TextUtility.EnsureFirstCharacterUppercase(oldStringName));
            }

            // Cloned enum members lose their links to C enum members, errors and warnings.
            if (target.IviCEnum != null)
            {
                // Cut off any tracks back to IVI-C.
                target.IviCEnum = null;
                foreach (IviComEnumMember member in target.Members)
                {
                    member.IviCEnumMember = null;
                    member.IviCError = null;
                    member.IviCWarning = null;
                }
            }
        }

        static IviComInterface CloneInterface(DriverBase driver, IviComInterface source, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            var target = (IviComInterface)source.Clone();

            target.ParentTypeLibrary = driver.IviCom.TypeLib;
            string newName = IviComInterface.GetNameWithNewPrefix(source, driver.IviCom.TypeLib.TypeNamePrefix);
            target.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName(TextUtility.EnsureFirstCharacterUppercase(newName));

            // A class in the driver that implements the source interface also gets the clone, so
            // the clone is reachable.
            IviComClass parentClass = driver.IviCom.TypeLib.FindClassImplementingInterface(source.Name);
            if (parentClass != null)
            {
                parentClass.BaseInterfaces.Add(target);
            }

            CloneInterfaceMembers(driver, target, typesToFixUp);

            // Replace original with clone.
            typesToFixUp.Add(source, target);
            driver.IviCom.TypeLib.Interfaces.Add(target);

            return target;
        }

        static void CloneInterfaceMembers(DriverBase driver, IviComInterface iface, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            iface.Name = TextUtility.EnsureFirstCharacterUppercase(iface.Name);
            iface.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();

            // If there's a base interface, flatten it into this class.
            if (iface.BaseInterface != null)
            {
                // The base interface's members are copied into the clone and the base link is
                // dropped, so the clone has no dependency on the source hierarchy.
                foreach (IviComMethod method in iface.BaseInterface.GetAllMethods(true))
                {
                    var methodCopy = (IviComMethod)method.Clone();
                    methodCopy.ParentType = iface;
                    iface.Methods.Add(methodCopy);
                }
                foreach (IviComProperty prop in iface.BaseInterface.GetAllProperties(true))
                {
                    var propCopy = (IviComProperty)prop.Clone();
                    propCopy.ParentType = iface;
                    iface.Properties.Add(propCopy);
                }
                iface.BaseInterface = null;
            }

            // Clone dependent structures.
            foreach (IviComProperty prop in iface.Properties)
            {
                CloneProperty(driver, prop, typesToFixUp);
            }
            foreach (IviComMethod method in iface.Methods)
            {
                CloneMethod(driver, method, typesToFixUp);
            }
        }
        
        static void CloneMethod(DriverBase driver, IviComMethod method, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            method.Name = TextUtility.EnsureFirstCharacterUppercase(method.Name);
            method.HelpContextId = method.ParentType.ParentTypeLibrary.GetUniqueHelpContextId();

            // Type may need to be cloned.
            method.ReturnValueType = GetCloneOrReference(driver, method.ReturnValueType, typesToFixUp);

            // Parameter types may need to be cloned.
            foreach (IviComParameter param in method.Parameters)
            {
                param.Name = TextUtility.EnsureFirstCharacterUppercase(param.Name);
                param.Type = GetCloneOrReference(driver, param.Type, typesToFixUp);
            }

            if (method.IviCFunction != null)
            {
                // Cut off any tracks back to IVI-C.
                method.IviCFunction = null;
                method.ReturnValueIviCParameter = null;
                foreach (IviComParameter param in method.Parameters)
                {
                    param.IviCGetterParameter = null;
                    param.IviCSetterParameter = null;
                    param.IviCParameter = null;
                }
            }
        }
        
        static void CloneProperty(DriverBase driver, IviComProperty prop, Dictionary<IviComType, IviComType> typesToFixUp)
        {
            prop.Name = TextUtility.EnsureFirstCharacterUppercase(prop.Name);
            prop.HelpContextId = prop.ParentType.ParentTypeLibrary.GetUniqueHelpContextId();

            // Type may need to be cloned.
            prop.Type = GetCloneOrReference(driver, prop.Type, typesToFixUp);

            // Parameter types may need to be cloned.
            foreach (IviComParameter param in prop.Parameters)
            {
                param.Name = TextUtility.EnsureFirstCharacterUppercase(param.Name);
                param.Type = GetCloneOrReference(driver, param.Type, typesToFixUp);
            }

            // Cut off any tracks back to IVI-C.
            prop.IviCAttribute = null;
            prop.IviCGetterFunction = null;
            prop.IviCSetterFunction = null;
            prop.IviCGetterParameter = null;
            prop.IviCSetterParameter = null;
            foreach (IviComParameter param in prop.Parameters)
            {
                param.IviCGetterParameter = null;
                param.IviCSetterParameter = null;
                param.IviCParameter = null;
            }
        }
    }
}

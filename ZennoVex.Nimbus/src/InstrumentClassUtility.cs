/*
 * Folds IVI instrument-class metadata into a driver model for up to three flavors (an IVI.NET
 * assembly, an IVI-COM type library and an IVI-C library), chosen by DriverTypes flags. Each
 * public entry point loads the class with InstrumentClass.Load, then the generic
 * AddInstrumentClass<TSpecInfo> finds or creates the driver's specification record and, on first
 * use, attaches the class's capability groups and repeated capabilities. The four-argument
 * overload then adds assembly and type-library references and merges the IVI-C library, relinking
 * the other flavors to the merged C objects. The five-argument overload builds interfaces, classes
 * and reference properties for each repeated capability, parents first. One shared
 * DriverModificationInfo collects every added type and top-level member, and its
 * instrument-specific interface maps let later steps reuse types made by earlier ones.
 */
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Provides methods for modifying drivers to support
    /// specific IVI instrument classes.
    /// </summary>
    public static class InstrumentClassUtility
    {
        /// <summary>The IVI-COM type library that holds the inherent IviDriver interfaces.</summary>
        public const string IviDriverOperationClassName = InstrumentClass.InherentIviTypeLibraryName;

        /// <summary>The inherent interface that every IVI-COM driver's primary interface derives from.</summary>
        public const string IviDriverOperationInterfaceName = "IIviDriverOperation";

        /// <summary>The base interface of the inherent IVI-COM capabilities.</summary>
        public const string IviInstrumentBaseInterfaceName = "IIviDriver";

        #region Public Static Methods

        /// <summary>
        /// Folds the inherent capabilities of the specified instrument
        /// class into the specified instrument-class driver.
        /// </summary>
        /// <param name="instrClass">The instrument-class
        /// driver to operate on.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        public static void AddInherentCapabilities(InstrumentClass instrClass, DriverTypes driverTypes)
        {
            // This overload targets an instrument-class model rather than a driver: the
            // InstrumentClass is passed wherever the helpers expect a DriverBase, so its own
            // spec-info and repeated-capability lists receive the inherent class's data.
            if (instrClass == null)
            {
                throw new ArgumentNullException("instrClass");
            }

            // The inherent class is loaded with the target class as context and a null Version
            // argument.
            var inherentInstrClass = InstrumentClass.Load(InstrumentClass.IviDriverInstrumentClassName, instrClass, driverTypes, default(Version));
            var modificationInfo = new DriverModificationInfo();
            // No repeated-capability callback is passed, so inherent repeated capabilities get no
            // physical names on this path. The result is either the target's existing inherent
            // entry or a new one built from the inherent class.
            var specInfo = AddInstrumentClass<InstrumentClassInfo>(instrClass, inherentInstrClass, driverTypes, modificationInfo, null);

            // The inherent class's capability groups, already listed in specInfo, are cleared
            // before the per-form references are added; the instrument class keeps its own.
            inherentInstrClass.CapabilityGroups.Clear();
            // Only the four-argument overload runs here. It adds references and merges the IVI-C
            // library, but builds no per-capability interfaces and records nothing into the
            // modification record created above.
            AddInstrumentClass(instrClass, inherentInstrClass, specInfo, driverTypes);
        }

        /// <summary>
        /// Folds the IviDriver inherent capabilities into the specified driver.
        /// </summary>
        /// <param name="driver">The driver to operate on.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        /// <returns>A <see cref="InstrumentClassInfo" /> object whose
        /// properties provide information about the inherent capabilities.</returns>
        public static InstrumentClassInfo AddInherentCapabilities(DriverBase driver, DriverTypes driverTypes)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // Delegates to the public name-based overload. That overload registers the inherent
            // spec info in driver.IviInstrumentClasses when no entry of that name exists, and it
            // performs the full structural fold.
            var specInfo = AddInstrumentClass(driver, InstrumentClass.IviDriverInstrumentClassName, driverTypes);
            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                // Runs only when IVI-COM was requested, because the inherent type library is
                // looked up among the driver's referenced type libraries. The fold above is where
                // the class's type library is added to that collection.
                var inherentTypeLib = driver.IviCom.TypeLib.ReferencedTypeLibraries[InstrumentClass.InherentIviTypeLibraryName];
                var ieverything = inherentTypeLib.Interfaces[InstrumentClass.IEverythingInterfaceName];
                // Clears the initialization-required flags on Initialize and on the DriverSetup
                // getter of the inherent IEverything interface. The statements below do the same
                // for the listed ICapabilities and identity getters, and every other inherent
                // member keeps the flags it was loaded with.
                ieverything.Methods[InstrumentClass.InitializeMethodName].InitRequired = false;
                ieverything.Properties[InstrumentClass.DriverSetupAttributeName].GetterInitRequired = false;

                var icapabilities = inherentTypeLib.Interfaces[InstrumentClass.ICapabilitiesInterfaceName];
                icapabilities.Properties[InstrumentClass.SpecificationVersionAttributeName].GetterInitRequired = false;
                icapabilities.Properties[InstrumentClass.SupportsMultipleInstrumentsInWriteDataAttributeName].GetterInitRequired = false;
                icapabilities.Properties[InstrumentClass.InterchangeWarningIoAttributeName].GetterInitRequired = false;
                icapabilities.Properties[InstrumentClass.InterchangeWarningIviAttributeName].GetterInitRequired = false;

                var iinstrumentIdentity = inherentTypeLib.Interfaces[InstrumentClass.IDriverIdentityInterfaceName];
                iinstrumentIdentity.Properties[InstrumentClass.DriverVendorAttributeName].GetterInitRequired = false;
                iinstrumentIdentity.Properties[InstrumentClass.DriverDescriptionAttributeName].GetterInitRequired = false;
                iinstrumentIdentity.Properties[InstrumentClass.RevisionAttributeName].GetterInitRequired = false;
            }

            return specInfo;
        }

        /// <summary>
        /// Folds the IVI-3.15 specification into the specified driver.
        /// </summary>
        /// <param name="driver">The driver to operate on.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        /// <param name="capabilities">The device's LXI capabilities.</param>
        /// <returns>A <see cref="DriverModificationInfo" /> object whose
        /// properties provide information about the edits the method made
        /// to <paramref name="driver" />.</returns>
        public static DriverModificationInfo AddLxiSync(DriverBase driver, DriverTypes driverTypes, LxiCapabilities capabilities)
        {
            // Specify the physical names of the LXI repeated capabilities
            Action<RepeatedCapability> callback = p =>
                {
                    // The test is a case-sensitive substring match. "Channel" or "OutputChannel"
                    // gets only "Channel1". Any other name, such as "EventLog", gets "EventLog1",
                    // plus "TriggerInput1" when capabilities includes WiredTriggerBus.
                    if (p.Name.Contains("Channel"))
                    {
                        p.PhysicalNameLists.Add("Channel1");
                    }
                    else
                    {
                        p.PhysicalNameLists.Add("EventLog1");
                        if (capabilities.HasFlag(LxiCapabilities.WiredTriggerBus))
                        {
                            p.PhysicalNameLists.Add("TriggerInput1");
                        }
                    }
                };

            // The callback above runs later, from AddInstrumentClass<TSpecInfo>, and only while
            // that helper is creating a new spec entry. An existing entry means no callback call,
            // so changed capabilities add no new physical names.
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The LXI sync class is loaded for the requested flavors with the driver as context
            // and a null Version argument.
            var instrClass = InstrumentClass.Load(InstrumentClass.IviLxiSyncInstrumentClassName, driver, driverTypes, default(Version));
            var modificationInfo = new DriverModificationInfo();
            // The spec info goes onto driver.Lxi.IviLxiSync, not into driver.IviInstrumentClasses,
            // and is then handed to the structural fold. The rename, callback and qualification
            // steps of the generic helper all run before it returns.
            driver.Lxi.IviLxiSync = AddInstrumentClass<LxiSyncSpecificationInfo>(driver, instrClass, driverTypes, modificationInfo, callback);
            // The capabilities value is stored after the spec info exists and before interfaces
            // and classes are generated for the LXI repeated capabilities.
            driver.Lxi.Capabilities = capabilities;
            AddInstrumentClass(driver, instrClass, driver.Lxi.IviLxiSync, driverTypes, modificationInfo);
            // Returns the record that the generic helper filled with added repeated capabilities
            // and that the structural fold filled with the added IVI.NET and IVI-COM types.
            return modificationInfo;
        }

        /// <summary>
        /// Folds the specified instrument class into the specified IviDriver driver.
        /// </summary>
        /// <param name="driver">The driver to operate on.</param>
        /// <param name="instrClassName">The name of the instrument class to load.
        /// The caller should specify a built-in instrument class, such as
        /// <c>IviOscilloscope</c>, a name returned by the driver's <c>ReadInstrumentClasses</c>
        /// method, or the fully-qualified path to an IVI-defined XML file.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        /// <returns>A <see cref="InstrumentClassInfo" /> object whose
        /// properties provide information about the edits the method made
        /// to <paramref name="driver" />.</returns>
        public static InstrumentClassInfo AddInstrumentClass(DriverBase driver, string instrClassName, DriverTypes driverTypes)
        {
            DriverModificationInfo modificationInfo;

            // Convenience overload. The modification record from the full overload is discarded,
            // so callers get only the spec info.
            return AddInstrumentClass(driver, instrClassName, driverTypes, out modificationInfo);
        }

        /// <summary>
        /// Folds the specified instrument class into the specified IviDriver driver.
        /// </summary>
        /// <param name="driver">The driver to operate on.</param>
        /// <param name="instrClassName">The name of the instrument class to load.
        /// The caller should specify a built-in instrument class, such as
        /// <c>IviOscilloscope</c>, a name returned by the driver's <c>ReadInstrumentClasses</c>
        /// method, or the fully-qualified path to an IVI-defined XML file.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        /// <param name="modificationInfo">A <see cref="DriverModificationInfo" /> object whose
        /// properties provide information about the edits the method made
        /// to <paramref name="driver" />.</param>
        /// <returns>A <see cref="InstrumentClassInfo" /> object whose
        /// properties provide information about the edits the method made
        /// to <paramref name="driver" />.</returns>
        public static InstrumentClassInfo AddInstrumentClass(DriverBase driver, string instrClassName, DriverTypes driverTypes, out DriverModificationInfo modificationInfo)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The named class is loaded for the requested flavors. Everything below depends on the
            // loaded object's flavor sections matching driverTypes.
            var instrClass = InstrumentClass.Load(instrClassName, driver, driverTypes, default(Version));
            // Each newly added capability gets four physical names: its current name followed by 1
            // to 4. The callback runs after any rename, so a "Trace" capability renamed to
            // "IviOscilloscopeTrace" gets "IviOscilloscopeTrace1" through "IviOscilloscopeTrace4".
            Action<RepeatedCapability> callback = p =>
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        p.PhysicalNameLists.Add(string.Format("{0}{1}", p.Name, i + 1));
                    }
                };
            // A fresh record is created per call and returned through the out parameter. It is
            // shared by the generic helper and both structural steps.
            modificationInfo = new DriverModificationInfo();
            // If the driver already holds an entry with this class name, that entry comes back
            // unchanged. Capability groups and repeated capabilities are then not added again, and
            // the callback is never invoked.
            var specInfo = AddInstrumentClass<InstrumentClassInfo>(driver, instrClass, driverTypes, modificationInfo, callback);
            // Registration is keyed by name, so folding the same class twice leaves a single entry
            // in driver.IviInstrumentClasses.
            if (!driver.IviInstrumentClasses.Any(s => s.Name == specInfo.Name))
            {
                driver.IviInstrumentClasses.Add(specInfo);
            }

            // Runs the reference and IVI-C merge, then the structural fold, both with the same
            // spec info and modification record.
            AddInstrumentClass(driver, instrClass, specInfo, driverTypes, modificationInfo);
            return specInfo;
        }

        #endregion // Public Static Methods

        #region Private Static Methods

        /// <summary>
        /// The order matters: references and the IVI-C merge run before the per-repeated-capability
        /// structural fold for IVI.NET and IVI-COM. IVI-C has no structural step of its own.
        /// </summary>
        private static void AddInstrumentClass(DriverBase driver, InstrumentClass instrClass, SpecificationInfo specInfo, DriverTypes driverTypes, DriverModificationInfo modificationInfo)
        {
            AddInstrumentClass(driver, instrClass, specInfo, driverTypes);
            AddInstrumentClass(driver, instrClass, driverTypes, specInfo, modificationInfo);
        }

        /// <summary>
        /// Flavors are handled independently, in the order IVI.NET, IVI-COM, IVI-C. A requested
        /// flavor that the loaded class lacks throws InvalidOperationException, and any flavor
        /// handled before the throw stays applied.
        /// </summary>
        private static void AddInstrumentClass(DriverBase driver, InstrumentClass instrClass, SpecificationInfo specInfo, DriverTypes driverTypes)
        {
            if ((driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet)
            {
                if (instrClass.IviNet == null)
                {
                    throw new InvalidOperationException();
                }

                AddInstrumentClass(driver, instrClass, driverTypes);
            }

            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                if (instrClass.IviCom == null)
                {
                    throw new InvalidOperationException();
                }

                AddIviComInstrumentClass(driver, instrClass, driverTypes);
            }

            if ((driverTypes & DriverTypes.IviC) == DriverTypes.IviC)
            {
                if (instrClass.IviC == null)
                {
                    throw new InvalidOperationException();
                }

                AddIviCInstrumentClass(driver, instrClass, specInfo, driverTypes);
            }
        }

        private static void AddInstrumentClass(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes)
        {
            // Referencing the class's assembly lets the driver assembly implement its interfaces,
            // which the structural IVI.NET fold does next.
            var sourceAsm = instrClass.IviNet.Assembly;
            driver.IviNet.Assembly.ReferencedAssemblies.Add(sourceAsm);
        }

        private static void AddIviComInstrumentClass(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes)
        {
            var sourceTypeLib = instrClass.IviCom.TypeLib;
            // Referencing the class's type library lets the driver's coclasses list its interfaces
            // as base interfaces during the structural IVI-COM fold.
            driver.IviCom.TypeLib.ReferencedTypeLibraries.Add(sourceTypeLib);
        }

        private static void AddIviCInstrumentClass(DriverBase driver, InstrumentClass instrClass, SpecificationInfo specInfo, DriverTypes driverTypes)
        {
            // If the driver already holds any of the class's functions or attributes, then skip this class
            if (driver.IviC.Library.GetAllFunctionsAndAttributes().Select(f => f.Name).Intersect(instrClass.IviC.Library.GetAllFunctionsAndAttributes().Select(f => f.Name)).Any())
            {
                return;
            }

            // Add the root node stuff
            foreach (var attr in instrClass.IviC.Library.RootNode.Attributes)
            {
                attr.ParentBranch = driver.IviC.Library.RootNode;
                driver.IviC.Library.RootNode.Attributes.Add(attr);
            }
            
            foreach (var func in instrClass.IviC.Library.RootNode.Functions)
            {
                func.ParentBranch = driver.IviC.Library.RootNode;
                driver.IviC.Library.RootNode.Functions.Add(func);
            }

            // Add the parent branches, if they don't already exist. Also, fix up the specification info.
            foreach (var func in instrClass.IviC.Library.GetAllFunctions())
            {
                // The second test skips the root functions moved in the previous loop, whose
                // ParentBranch is already the driver's root. Every other function goes into the
                // driver branch with the same display-name path, and that branch is created when
                // it doesn't exist.
                if (func.ParentBranch != instrClass.IviC.Library.RootNode && func.ParentBranch != driver.IviC.Library.RootNode)
                {
                    func.ParentBranch = driver.IviC.Library.RootNode.GetOrCreateBranch(func.ParentBranch.GetBranchParts().Select(p => p.DisplayName).ToArray(), 1);
                    // Prevents a second entry when the branch that was found already holds this
                    // function object.
                    if (!func.ParentBranch.Functions.Contains(func))
                    {
                        func.ParentBranch.Functions.Add(func);
                    }

                    // A branch that already existed in the driver keeps its specification, so only
                    // a newly created or untagged branch is tagged with this class.
                    if (func.ParentBranch.IviSpecification == null)
                    {
                        func.ParentBranch.IviSpecification = specInfo;
                    }
                }

                // Runs for every function, root ones included, so each merged function points at
                // the driver's library and this spec info.
                func.Library = driver.IviC.Library;
                func.IviSpecification = specInfo;
            }

            // Add the parent branches, if they don't already exist. Also, fix up the specification info.
            foreach (var attr in instrClass.IviC.Library.GetAllAttributes())
            {
                // Attributes follow the same placement, branch-tagging and retagging rules as
                // functions.
                if (attr.ParentBranch != instrClass.IviC.Library.RootNode && attr.ParentBranch != driver.IviC.Library.RootNode)
                {
                    attr.ParentBranch = driver.IviC.Library.RootNode.GetOrCreateBranch(attr.ParentBranch.GetBranchParts().Select(p => p.DisplayName).ToArray(), 1);
                    if (!attr.ParentBranch.Attributes.Contains(attr))
                    {
                        attr.ParentBranch.Attributes.Add(attr);
                    }

                    if (attr.ParentBranch.IviSpecification == null)
                    {
                        attr.ParentBranch.IviSpecification = specInfo;
                    }
                }

                attr.Library = driver.IviC.Library;
                attr.IviSpecification = specInfo;
            }

            // Add enums
            foreach (var e in instrClass.IviC.Library.Enums)
            {
                // Enums, errors and warnings are re-parented and tagged like functions, but they
                // are appended to flat lists on the library instead of to branches. Every enum
                // member is also marked as an IVI enum member.
                e.ParentLibrary = driver.IviC.Library;
                e.IviSpecification = specInfo;
                driver.IviC.Library.Enums.Add(e);
                foreach (var m in e.Members)
                {
                    m.IsIviEnumMember = true;
                }
            }

            // Add errors
            foreach (var ic in instrClass.IviC.Library.Errors)
            {
                // Errors move to the driver library's error list with this class's spec info.
                ic.ParentLibrary = driver.IviC.Library;
                ic.IviSpecification = specInfo;
                driver.IviC.Library.Errors.Add(ic);
            }

            // Add warnings
            foreach (var ic in instrClass.IviC.Library.Warnings)
            {
                // Warnings move to the driver library's warning list with this class's spec info.
                ic.ParentLibrary = driver.IviC.Library;
                ic.IviSpecification = specInfo;
                driver.IviC.Library.Warnings.Add(ic);
            }

            // Fix up IviNet assembly info
            if (driver.IviNet != null &&
                (driverTypes & DriverTypes.IviNet) == 0)
            {
                // This block runs when the driver has an IVI.NET model that this call did not
                // fold. The class is reloaded with IVI.NET and IVI-C metadata and no driver
                // context. The driver's referenced assembly is then found by the reloaded
                // assembly's name and relinked to the merged C objects.
                var sourceInstrClass = InstrumentClass.Load(instrClass.Name, null, DriverTypes.IviNet | DriverTypes.IviC, default(Version));
                AddInstrumentClass(driver.IviNet.Assembly.ReferencedAssemblies[sourceInstrClass.IviNet.Assembly.Name], driver.IviC.Library, sourceInstrClass.IviNet.Assembly);
                // Relinks the repeated-capability associations of every node in the driver's
                // library, earlier merges included, to the driver's capabilities of the same name.
                // A name the driver lacks throws.
                AddInstrumentClass(driver, driver.IviC.Library);
            }

            // Fix up IviCom assembly info
            if (driver.IviCom != null &&
                (driverTypes & DriverTypes.IviCom) == 0)
            {
                // Same relinking for an IVI-COM model not folded in this call. The referenced type
                // library is found by the reloaded type library's name.
                var sourceInstrClass = InstrumentClass.Load(instrClass.Name, null, DriverTypes.IviCom | DriverTypes.IviC, default(Version));
                AddInstrumentClass(driver.IviCom.TypeLib.ReferencedTypeLibraries[sourceInstrClass.IviCom.TypeLib.Name], driver.IviC.Library, sourceInstrClass.IviCom.TypeLib);
                AddInstrumentClass(driver, driver.IviC.Library);
            }

            // Fix up implementation styles
            foreach (var node in driver.IviC.Library.GetAllFunctionsAndAttributes())
            {
                if (driver.IviCom != null)
                {
                    if (node.IsInherent)
                    {
                        node.ImplementationStyle = ImplementationStyle.Automatic;
                    }
                    else if (node is IviCFunction)
                    {
                        var func = (IviCFunction)node;
                        func.ImplementationStyle = (func.IviComMethodOrProperty != null) ? ImplementationStyle.Automatic : ImplementationStyle.Manual;
                    }
                    else
                    {
                        // Any node that isn't an IviCFunction is cast to IviCAttribute, so a node
                        // of a third type would raise InvalidCastException here.
                        var attr = (IviCAttribute)node;
                        attr.ImplementationStyle = (attr.IviComProperty != null) ? ImplementationStyle.Automatic : ImplementationStyle.Manual;
                    }
                }
                else
                {
                    node.ImplementationStyle = ImplementationStyle.Manual;
                }
            }
        }

        private static void AddInstrumentClass(DriverBase driver, IviCLibrary sourceLib)
        {
            // Only nodes with an associated repeated capability are touched. A node whose
            // association is null stays unchanged.
            foreach (var node in sourceLib.GetAllFunctionsAndAttributes().Where(n => n.AssociatedRepeatedCapability != null))
            {
                // The lookup by name returns null when the driver has no such capability, and that
                // case becomes the descriptive exception below. Otherwise the node is re-pointed
                // at the driver's object.
                var destRepCap = driver.RepeatedCapabilities[node.AssociatedRepeatedCapability.Name];
                if (destRepCap == null)
                {
                    throw new InvalidOperationException(
                        string.Format("The \"{0}\" repeated capability is supported by the instrument class, but not by the driver. " +
                            "Please add \"{0}\" to the driver.",
                            node.AssociatedRepeatedCapability.Name));
                }
                else
                {
                    node.AssociatedRepeatedCapability = destRepCap;
                }
            }
        }

        private static void AddInstrumentClass(IviNetAssembly destAsm, IviCLibrary sourceLib, IviNetAssembly sourceAsm)
        {
            // Three independent passes. Each walks the source assembly's IVI-C links and copies
            // them onto the same-named members of the driver's referenced assembly, resolving the
            // C objects by name in the merged library.
            AddInstrumentClassMethodMapping(destAsm, sourceLib, sourceAsm);
            AddInstrumentClassAttrMapping(destAsm, sourceLib, sourceAsm);
            AddInstrumentClassEnumMapping(destAsm, sourceLib, sourceAsm);
        }

        private static void AddInstrumentClassMethodMapping(IviNetAssembly destAsm, IviCLibrary sourceLib, IviNetAssembly sourceAsm)
        {
            // Built once and reused, so candidate methods are compared parameter by parameter with
            // this comparer rather than by reference.
            var parameterComparer = new IviNetParameterComparer(new IviNetTypeNameComparer());
            foreach (var sourceMeth in from i in sourceAsm.Interfaces
                                       from m in i.GetAllMethods(false)
                                       where m.IviCFunction != null
                                       select m)
            {
                // The driver-side interface is looked up by namespace-qualified name, and a null
                // result skips the method.
                var destIntf = destAsm.Interfaces[sourceMeth.ParentType.NamespaceQualifiedName];
                if (destIntf != null)
                {
                    // A match requires the same generic-argument count, parameter count and name,
                    // plus element-wise equal parameters under the comparer. The count checks
                    // exclude unequal lengths before SequenceEqual runs, and the first match wins.
                    var destMeth = destIntf.Methods.Where(f =>
                            f.GenericArguments.Count == sourceMeth.GenericArguments.Count &&
                            f.Parameters.Count == sourceMeth.Parameters.Count &&
                            f.Name == sourceMeth.Name &&
                            f.Parameters.SequenceEqual(sourceMeth.Parameters, parameterComparer)
                        ).FirstOrDefault();
                    if (destMeth != null)
                    {
                        // The assignment happens even when the lookup fails, so a matched method
                        // whose function is absent from the merged library ends up with no C link.
                        // The back link from the function is set only when the function is found.
                        destMeth.IviCFunction = sourceLib.FindFunctionByName(sourceMeth.IviCFunction.Name, false);
                        if (destMeth.IviCFunction != null)
                        {
                            destMeth.IviCFunction.IviNetMethod = destMeth;
                        }

                        // Fix ups for function return parameter, if necessary.
                        if (sourceMeth.ReturnValueIviCParameter != null && destMeth.IviCFunction != null)
                        {
                            // Only mapped when the driver's library holds the function.
                            destMeth.ReturnValueIviCParameter = destMeth.IviCFunction.Parameters[sourceMeth.ReturnValueIviCParameter.Name];
                        }

                        // Fix ups for function parameters
                        foreach (var sourceParameter in sourceMeth.Parameters.Where(p => p.IviCParameter != null && destMeth.IviCFunction != null))
                        {
                            // Parameters are matched by name on the driver side. The C parameter
                            // comes from the merged function's parameter list and gets a back link
                            // only when found.
                            var destParameter = destMeth.Parameters[sourceParameter.Name];
                            if (destParameter != null)
                            {
                                destParameter.IviCParameter = destMeth.IviCFunction.Parameters[sourceParameter.IviCParameter.Name];
                                if (destParameter.IviCParameter != null)
                                {
                                    destParameter.IviCParameter.IviNetParameter = destParameter;
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void AddInstrumentClassAttrMapping(IviNetAssembly destAsm, IviCLibrary sourceLib, IviNetAssembly sourceAsm)
        {
            // Properties are matched by name inside the same-named interface, with no signature
            // check. The C attribute is resolved by name using the same assign-then-backlink
            // pattern as methods.
            foreach (var sourceProp in from i in sourceAsm.Interfaces
                                       from p in i.Properties
                                       where p.IviCAttribute != null
                                       select p)
            {
                var destIntf = destAsm.Interfaces[sourceProp.ParentType.NamespaceQualifiedName];
                if (destIntf != null)
                {
                    var destProp = destIntf.Properties[sourceProp.Name];
                    if (destProp != null)
                    {
                        destProp.IviCAttribute = sourceLib.FindAttributeByName(sourceProp.IviCAttribute.Name, false);
                        if (destProp.IviCAttribute != null)
                        {
                            destProp.IviCAttribute.IviNetProperty = destProp;
                        }
                    }
                }
            }
        }

        private static void AddInstrumentClassEnumMapping(IviNetAssembly destAsm, IviCLibrary sourceLib, IviNetAssembly sourceAsm)
        {
            // Enums match by namespace-qualified name and their members by name. Member links are
            // rebuilt only when the C enum exists in the merged library's enum list.
            foreach (var sourceEnum in sourceAsm.Enums.Where(e => e.IviCEnum != null))
            {
                var destEnum = destAsm.Enums[sourceEnum.NamespaceQualifiedName];
                if (destEnum != null)
                {
                    destEnum.IviCEnum = sourceLib.Enums[sourceEnum.IviCEnum.Name];
                    if (destEnum.IviCEnum != null)
                    {
                        destEnum.IviCEnum.IviNetEnum = destEnum;
                        foreach (var sourceMember in sourceEnum.Members.Where(m => m.IviCEnumMember != null))
                        {
                            var destMember = destEnum.Members[sourceMember.Name];
                            if (destMember != null)
                            {
                                destMember.IviCEnumMember = destEnum.IviCEnum.Members[sourceMember.IviCEnumMember.Name];
                                if (destMember.IviCEnumMember != null)
                                {
                                    destMember.IviCEnumMember.IviNetEnumMember = destMember;
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void AddInstrumentClass(IviComTypeLibrary destTypeLib, IviCLibrary sourceLib, IviComTypeLibrary sourceTypeLib)
        {
            // The COM passes also cover the error-and-warning codes enum, which the IVI.NET
            // relinking has no counterpart for.
            AddInstrumentClassMethodMapping(destTypeLib, sourceLib, sourceTypeLib);
            AddInstrumentClassEnumMapping(destTypeLib, sourceLib, sourceTypeLib);
            AddInstrumentClassErrorMapping(destTypeLib, sourceLib, sourceTypeLib);
            AddInstrumentClassWarningMapping(destTypeLib, sourceLib, sourceTypeLib);
        }

        private static void AddInstrumentClassMethodMapping(IviComTypeLibrary destTypeLib, IviCLibrary sourceLib, IviComTypeLibrary sourceTypeLib)
        {
            // Interfaces and methods are matched by simple name here, and there is no signature
            // comparison.
            foreach (var sourceMeth in from i in sourceTypeLib.Interfaces
                                       from m in i.Methods
                                       where m.IviCFunction != null
                                       select m)
            {
                var destIntf = destTypeLib.Interfaces[sourceMeth.Interface.Name];
                if (destIntf != null)
                {
                    var destMeth = destIntf.Methods[sourceMeth.Name];
                    if (destMeth != null)
                    {
                        destMeth.IviCFunction = sourceLib.FindFunctionByName(sourceMeth.IviCFunction.Name, false);
                        if (destMeth.IviCFunction != null)
                        {
                            // The return-value and parameter links are rebuilt only inside this
                            // branch, because they index the found function's parameter list.
                            destMeth.IviCFunction.IviComMethodOrProperty = destMeth;
                            // Fix ups for function return parameter, if necessary.
                            if (sourceMeth.ReturnValueIviCParameter != null)
                            {
                                destMeth.ReturnValueIviCParameter = destMeth.IviCFunction.Parameters[sourceMeth.ReturnValueIviCParameter.Name];
                            }

                            // Fix ups for function parameters
                            foreach (var sourceParameter in sourceMeth.Parameters.Where(p => p.IviCParameter != null))
                            {
                                var destParameter = destMeth.Parameters[sourceParameter.Name];
                                if (destParameter != null)
                                {
                                    destParameter.IviCParameter = destMeth.IviCFunction.Parameters[sourceParameter.IviCParameter.Name];
                                    if (destParameter.IviCParameter != null)
                                    {
                                        destParameter.IviCParameter.IviComParameter = destParameter;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every property is visited, not only those with an attribute link, because a property
            // may be backed by an attribute, by getter and setter functions, or both. The three
            // links are resolved independently.
            foreach (var sourceProp in from i in sourceTypeLib.Interfaces
                                       from p in i.Properties
                                       select p)
            {
                var destIntf = destTypeLib.Interfaces[sourceProp.Interface.Name];
                if (destIntf != null)
                {
                    var destProp = destIntf.Properties[sourceProp.Name];
                    if (destProp != null)
                    {
                        if (sourceProp.IviCAttribute != null)
                        {
                            destProp.IviCAttribute = sourceLib.FindAttributeByName(sourceProp.IviCAttribute.Name, false);
                            if (destProp.IviCAttribute != null)
                            {
                                destProp.IviCAttribute.IviComProperty = destProp;
                            }
                        }

                        if (sourceProp.IviCGetterFunction != null)
                        {
                            // The getter function's back link uses IviComMethodOrProperty, the
                            // same field that methods set. A function therefore counts as
                            // Automatic in the implementation-style pass whether it backs a method
                            // or a property getter.
                            destProp.IviCGetterFunction = sourceLib.FindFunctionByName(sourceProp.IviCGetterFunction.Name, false);
                            if (destProp.IviCGetterFunction != null)
                            {
                                destProp.IviCGetterFunction.IviComMethodOrProperty = destProp;
                                if (sourceProp.IviCGetterParameter != null)
                                {
                                    destProp.IviCGetterParameter = destProp.IviCGetterFunction.Parameters[sourceProp.IviCGetterParameter.Name];
                                }

                                foreach (var sourceParameter in sourceProp.Parameters.Where(p => p.IviCGetterParameter != null))
                                {
                                    var destParameter = destProp.Parameters[sourceParameter.Name];
                                    if (destParameter != null)
                                    {
                                        destParameter.IviCGetterParameter = destProp.IviCGetterFunction.Parameters[sourceParameter.IviCGetterParameter.Name];
                                        if (destParameter.IviCGetterParameter != null)
                                        {
                                            destParameter.IviCGetterParameter.IviComParameter = destParameter;
                                        }
                                    }
                                }
                            }
                        }

                        if (sourceProp.IviCSetterFunction != null)
                        {
                            // Setter relinking mirrors the getter relinking, including the
                            // property-level parameter and the per-parameter back links.
                            destProp.IviCSetterFunction = sourceLib.FindFunctionByName(sourceProp.IviCSetterFunction.Name, false);
                            if (destProp.IviCSetterFunction != null)
                            {
                                destProp.IviCSetterFunction.IviComMethodOrProperty = destProp;
                                if (sourceProp.IviCSetterParameter != null)
                                {
                                    destProp.IviCSetterParameter = destProp.IviCSetterFunction.Parameters[sourceProp.IviCSetterParameter.Name];
                                }

                                foreach (var sourceParameter in sourceProp.Parameters.Where(p => p.IviCSetterParameter != null))
                                {
                                    var destParameter = destProp.Parameters[sourceParameter.Name];
                                    if (destParameter != null)
                                    {
                                        destParameter.IviCSetterParameter = destProp.IviCSetterFunction.Parameters[sourceParameter.IviCSetterParameter.Name];
                                        if (destParameter.IviCSetterParameter != null)
                                        {
                                            destParameter.IviCSetterParameter.IviComParameter = destParameter;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void AddInstrumentClassEnumMapping(IviComTypeLibrary destTypeLib, IviCLibrary sourceLib, IviComTypeLibrary sourceTypeLib)
        {
            foreach (var sourceEnum in sourceTypeLib.Enums.Where(e => e.IviCEnum != null))
            {
                // COM enums match by simple name. The C enum is resolved with FindEnumByName here,
                // while the IVI.NET pass uses the library's enum indexer.
                var destEnum = destTypeLib.Enums[sourceEnum.Name];
                if (destEnum != null)
                {
                    destEnum.IviCEnum = sourceLib.FindEnumByName(sourceEnum.IviCEnum.Name, false);
                    if (destEnum.IviCEnum != null)
                    {
                        destEnum.IviCEnum.IviComEnum = destEnum;
                        foreach (var sourceMember in sourceEnum.Members.Where(m => m.IviCEnumMember != null))
                        {
                            var destMember = destEnum.Members[sourceMember.Name];
                            if (destMember != null)
                            {
                                destMember.IviCEnumMember = destEnum.IviCEnum.Members[sourceMember.IviCEnumMember.Name];
                                if (destMember.IviCEnumMember != null)
                                {
                                    destMember.IviCEnumMember.IviComEnumMember = destMember;
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void AddInstrumentClassErrorMapping(IviComTypeLibrary destTypeLib, IviCLibrary sourceLib, IviComTypeLibrary sourceTypeLib)
        {
            // Each type library has one codes enum for both errors and warnings. Its members are
            // matched by name, and this pass handles only members with an error link; the next
            // pass handles warning links.
            foreach (var sourceMember in sourceTypeLib.ErrorAndWarningCodesEnum.Members.Where(e => e.IviCError != null))
            {
                var destMember = destTypeLib.ErrorAndWarningCodesEnum.Members[sourceMember.Name];
                if (destMember != null)
                {
                    destMember.IviCError = sourceLib.FindErrorByName(sourceMember.IviCError.Name, false);
                    if (destMember.IviCError != null)
                    {
                        destMember.IviCError.IviComEnumMember = destMember;
                    }
                }
            }
        }

        private static void AddInstrumentClassWarningMapping(IviComTypeLibrary destTypeLib, IviCLibrary sourceLib, IviComTypeLibrary sourceTypeLib)
        {
            foreach (var sourceMember in sourceTypeLib.ErrorAndWarningCodesEnum.Members.Where(e => e.IviCWarning != null))
            {
                var destMember = destTypeLib.ErrorAndWarningCodesEnum.Members[sourceMember.Name];
                if (destMember != null)
                {
                    // The warning is resolved by name in the merged library, and the back link is
                    // set only when it is found.
                    destMember.IviCWarning = sourceLib.FindWarningByName(sourceMember.IviCWarning.Name, false);
                    if (destMember.IviCWarning != null)
                    {
                        destMember.IviCWarning.IviComEnumMember = destMember;
                    }
                }
            }
        }

        private static void AddInstrumentClass(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // Builds per-repeated-capability types for each requested flavor from the class's
            // repeated-capability list, whose entries may have been renamed by the generic helper.
            // A requested flavor the class lacks throws, and IVI-C has no step here.
            if ((driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet)
            {
                if (instrClass.IviNet == null)
                {
                    throw new InvalidOperationException();
                }

                AddInstrumentClass(driver, instrClass.IviNet.Assembly, instrClass.RepeatedCapabilities, specInfo, modificationInfo);
            }

            if ((driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                if (instrClass.IviCom == null)
                {
                    throw new InvalidOperationException();
                }

                AddInstrumentClass(driver, instrClass.IviCom.TypeLib, instrClass.RepeatedCapabilities, specInfo, modificationInfo);
            }
        }

        /// <summary>
        /// Sets the driver's LXI capabilities.
        /// </summary>
        /// <param name="driver">The driver to operate on.</param>
        /// <param name="driverTypes">Controls whether to load
        /// class metadata from the IVI-NET assembly, the IVI-COM
        /// components, the IVI-C library. Or, a combination of two
        /// or more of these types.</param>
        /// <param name="capabilities">The device's LXI capabilities.</param>
        public static void SetLxiComplianceLevel(DriverBase driver, DriverTypes driverTypes, LxiCapabilities capabilities)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // Any one of these five flags routes through AddLxiSync, which also stores
            // capabilities and discards nothing but its returned record. With none of them set,
            // only the value is stored and no LXI sync class is loaded.
            if (capabilities.HasFlag(LxiCapabilities.WiredTriggerBus) ||
                capabilities.HasFlag(LxiCapabilities.ClockSynchronization) ||
                capabilities.HasFlag(LxiCapabilities.EventLogs) ||
                capabilities.HasFlag(LxiCapabilities.EventMessaging) ||
                capabilities.HasFlag(LxiCapabilities.TimestampedData))
            {
                AddLxiSync(driver, driverTypes, capabilities);
            }
            else
            {
                driver.Lxi.Capabilities = capabilities;
            }
        }

        private static TSpecInfo AddInstrumentClass<TSpecInfo>(DriverBase driver, InstrumentClass instrClass, DriverTypes driverTypes, DriverModificationInfo modificationInfo, Action<RepeatedCapability> repCapCallback) where TSpecInfo : SpecificationInfo, new()
        {
            // SingleOrDefault throws if two entries share the name. The cast through object lets
            // the base-typed entry be returned as TSpecInfo, and it throws InvalidCastException
            // when the stored entry is of another type.
            var specInfo = (TSpecInfo)(object)driver.IviInstrumentClasses.SingleOrDefault(s => s.Name == instrClass.Name);
            if (specInfo == null)
            {
                specInfo = new TSpecInfo();
                specInfo.Name = instrClass.Name;
                // The version is rebuilt from its string form, giving a separate Version with the
                // same components; for example, 1.2 becomes "1.2" and then 1.2 again.
                specInfo.Version = new Version(instrClass.Version.ToString());
                foreach (var capGroup in instrClass.CapabilityGroups)
                {
                    // The class's own group objects are marked supported and shared with the spec
                    // info rather than copied.
                    capGroup.IsSupported = true;
                    specInfo.CapabilityGroups.Add(capGroup);
                }

                foreach (var sourceRepCap in instrClass.RepeatedCapabilities)
                {
                    // The mapping is keyed by the original name. If the driver already has
                    // "Channel" and the class is "IviOscilloscope", the object is renamed to
                    // "IviOscilloscopeChannel" and mapped under "Channel". The rename changes the
                    // class's own capability object, which the structural fold uses later.
                    var tempName = sourceRepCap.Name;
                    // Only rename if there is already a repeated capability that has that name.
                    if (driver.RepeatedCapabilities[sourceRepCap.Name] != null)
                    {
                        // Rename these types so that they don't conflict with its namesake in
                        // the driver.
                        sourceRepCap.Name = instrClass.Name + sourceRepCap.Name;
                    }
                    specInfo.RepeatedCapabilityMappings.Add(tempName, sourceRepCap);
                    // The callback sees the possibly renamed capability and runs before the
                    // capability joins the driver, so its physical names exist before the
                    // qualification pass below.
                    if (repCapCallback != null)
                    {
                        repCapCallback(sourceRepCap);
                    }

                    // The class's capability object itself joins the driver and is recorded as
                    // added.
                    driver.RepeatedCapabilities.Add(sourceRepCap);
                    modificationInfo.AddedRepeatedCapabilities.Add(sourceRepCap);
                }

                // Compute use-specific-physical-names
                foreach (var sourceRepCap in instrClass.RepeatedCapabilities)
                {
                    // Qualified names are needed when any expanded physical name of this
                    // capability also expands from another driver capability. For example, two
                    // capabilities that both list "EventLog1" overlap, while "Channel1" and
                    // "IviOscilloscopeChannel1" don't. The pass runs after all additions, so
                    // capabilities of the same class see each other.
                    sourceRepCap.UseQualifiedPhysicalNames = sourceRepCap.ExpandPhysicalNameLists().Any(s => driver.RepeatedCapabilities.Except(new[] { sourceRepCap }).SelectMany(r => r.ExpandPhysicalNameLists()).Contains(s));
                }
            }

            // Runs for existing entries too, filling only the flavor sections still missing. An
            // entry created by an IVI.NET fold gains IVI-COM data on a later IVI-COM fold, and its
            // IVI.NET data stays unchanged.
            AddNonImplementationSpecInfo(instrClass, driverTypes, specInfo);
            return specInfo;
        }

        private static void AddNonImplementationSpecInfo(InstrumentClass instrClass, DriverTypes driverTypes, SpecificationInfo specInfo)
        {
            // Each section is filled once and never overwritten. It records the assembly full name
            // and root interface for IVI.NET, the category id, root interface and type library
            // name for IVI-COM, and the prefix and three numbering bases for IVI-C.
            if (specInfo.IviNet == null &&
                (driverTypes & DriverTypes.IviNet) == DriverTypes.IviNet)
            {
                specInfo.IviNet = new IviNetInstrumentClassInfo();
                specInfo.IviNet.AssemblyName = instrClass.IviNet.Assembly.FullName;
                specInfo.IviNet.RootInterface = instrClass.IviNet.Assembly.RootInterface;
            }

            if (specInfo.IviCom == null &&
                (driverTypes & DriverTypes.IviCom) == DriverTypes.IviCom)
            {
                specInfo.IviCom = new IviComInstrumentClassInfo();
                specInfo.IviCom.CategoryId = instrClass.IviCom.CategoryId;
                specInfo.IviCom.RootInterface = instrClass.IviCom.TypeLib.RootInterface;
                specInfo.IviCom.TypeLibName = instrClass.IviCom.TypeLib.Name;
            }

            if (specInfo.IviC == null &&
                (driverTypes & DriverTypes.IviC) == DriverTypes.IviC)
            {
                specInfo.IviC = new IviCInstrumentClassInfo();
                specInfo.IviC.Prefix = instrClass.IviC.Library.Prefix;
                specInfo.IviC.AttributeIdBase = instrClass.IviC.Library.AttributeIdBase;
                specInfo.IviC.ErrorCodeBase = instrClass.IviC.Library.ErrorCodeBase;
                specInfo.IviC.WarningCodeBase = instrClass.IviC.Library.WarningCodeBase;
            }
        }

        private static void AddInstrumentClass(DriverBase driver, IviNetAssembly sourceAsm, IEnumerable<RepeatedCapability> sourceRepCaps, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // Tracks processed capabilities, so a capability reached first as a parent and later
            // in the list is built once.
            var parsedSmoRepCaps = new List<RepeatedCapability>();
            foreach (var sourceRepCap in sourceRepCaps)
            {
                if (!parsedSmoRepCaps.Contains(sourceRepCap))
                {
                    AddInstrumentClass(driver, sourceAsm, sourceRepCap, parsedSmoRepCaps, specInfo, modificationInfo);
                }
            }

            // Add any remaining instrument-specific interfaces not associated with a repeated capability
            foreach (var sourceIntf in sourceAsm.Interfaces)
            {
                // Freestanding interfaces are left out. Any other interface that no driver type
                // implements yet is added to the root class through the type cache and recorded.
                if (!sourceIntf.IsFreestanding && driver.IviNet.Assembly.FindTypeImplementingInterface(sourceIntf) == null)
                {
                    // Add it to the root class.
                    driver.IviNet.Assembly.RootClass.AddImplementedInterface(sourceIntf, driver.IviNetTypeCache);
                    modificationInfo.IviNet.AddedInterfaces.Add(sourceIntf);
                }
            }
        }

        private static void AddInstrumentClass(DriverBase driver, IviNetAssembly sourceAsm, RepeatedCapability sourceRepCap, List<RepeatedCapability> parsedSmoRepCaps, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // Get the parent repeated capabilities first
            if (sourceRepCap.Parent != null && !parsedSmoRepCaps.Contains(sourceRepCap.Parent))
            {
                // Parents are folded first so the parent's class exists when FindRepCapClass looks
                // it up below. A parent already in the parsed list is not processed again.
                AddInstrumentClass(driver, sourceAsm, sourceRepCap.Parent, parsedSmoRepCaps, specInfo, modificationInfo);
            }

            // Find the source interface of this repeated capability
            var sourceClsAndIntf = sourceAsm.FindRepCapInterface(sourceRepCap, false);

            // Next, find the destination class and interface.
            // Find the parent repeated capability.
            IviNetClass destClassToAdd = null;
            // The host class is the root class when FindParentCollectionRepCap returns null.
            // Otherwise it is the driver class already generated for that collection capability.
            var parentRepCap = sourceRepCap.FindParentCollectionRepCap();
            if (parentRepCap == null)
            {
                // Use the default class for root-level repeated capability methods/properties.
                destClassToAdd = driver.IviNet.Assembly.RootClass;
            }
            else
            {
                // Find the existing class for the method/property.
                destClassToAdd = driver.IviNet.Assembly.FindRepCapClass(parentRepCap);
            }

            // For individual capabilities destParent stays the host class. For a collection it
            // becomes the new collection class, which then receives the interfaces of the
            // capability's associated methods and properties.
            var destParent = destClassToAdd;
            // Next, check to see if this it is a collection repeated capability. If so,
            // we need to go through extra machinations to add collection repeated capabilities to the
            // assembly.
            if (sourceRepCap.Style == RepCapStyle.Collection)
            {
                destParent = AddInstrumentSpecificCollectionRepCap(driver, sourceAsm, sourceClsAndIntf, sourceRepCap, destClassToAdd, specInfo, modificationInfo);
            }
            else
            {
                AddInstrumentSpecificIndividualRepCap(driver, sourceClsAndIntf, sourceRepCap, destClassToAdd, specInfo, modificationInfo);
            }

            // Each interface that declares a method or property tied to the capability is
            // implemented on destParent, unless it is already among its base interfaces, and is
            // recorded as added.
            foreach (var destMethod in from m in sourceAsm.GetMethodsAndPropertiesAssociatedWithRepCap(sourceRepCap, false)
                                       let destInterface = (IviNetInterface)m.ParentType
                                       where !destParent.BaseInterfaces.Contains(destInterface)
                                       select new
                                           {
                                               DestInterface = destInterface,
                                           })
            {
                destParent.AddImplementedInterface(destMethod.DestInterface, driver.IviNetTypeCache);
                modificationInfo.IviNet.AddedInterfaces.Add(destMethod.DestInterface);
            }

            // Next, very rarely do we have a a collection that doesn't have any methods in it.
            // So, we need to double check this class for any interfaces dangling without methods.
            if (sourceRepCap.Style == RepCapStyle.Collection)
            {
                // Only recording happens here: base interfaces already attached to the collection
                // class join the added-interface list, and the Contains filter keeps each one from
                // being listed twice.
                var destRepCapCollClass = driver.IviNet.Assembly.FindRepCapCollectionClass(sourceRepCap);
                if (destRepCapCollClass != null)
                {
                    foreach (var destIntf in from ifc in destRepCapCollClass.BaseInterfaces
                                             where !modificationInfo.IviNet.AddedInterfaces.Contains(ifc)
                                             select ifc)
                    {
                        modificationInfo.IviNet.AddedInterfaces.Add(destIntf);
                    }
                }
            }

            // A capability is marked only after its full build, so the caller's Contains check
            // skips it when it shows up again later in the list.
            parsedSmoRepCaps.Add(sourceRepCap);
        }

        private static IviNetClass AddInstrumentSpecificCollectionRepCap(DriverBase driver, IviNetAssembly sourceAsm, IviNetInterface sourceIntf, RepeatedCapability sourceRepCap, IviNetClass destParent, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            IviNetInterface destRepCapCollIntf;
            IviNetClass destRepCapCollClass;
            IviNetInterface destRepCapIntf;
            IviNetClass destRepCapClass;
            // Creates the collection interface, collection class, item interface and item class in
            // one call. All four are recorded, and the collection class is returned as the
            // caller's new parent.
            IviNetAssembly.CreateTypesForCollectionStyleRepCap(driver, sourceRepCap, out destRepCapCollIntf, out destRepCapCollClass, out destRepCapIntf, out destRepCapClass);
            var sourceRepCapCollIntf = sourceAsm.FindRepCapCollectionInterface(sourceRepCap, false);
            modificationInfo.IviNet.AddedInterfaces.Add(destRepCapCollIntf);
            // These map entries link the capability's source interface to the new collection
            // interface, and the source collection interface to the new item interface. The
            // interface resolver consults this map before creating anything.
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceIntf, destRepCapCollIntf);
            modificationInfo.IviNet.AddedClasses.Add(destRepCapCollClass);
            modificationInfo.IviNet.AddedClasses.Add(destRepCapClass);
            modificationInfo.IviNet.AddedInterfaces.Add(destRepCapIntf);
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceRepCapCollIntf, destRepCapIntf);

            // The item class implements the source collection interface itself.
            destRepCapClass.AddImplementedInterface(sourceRepCapCollIntf, driver.IviNetTypeCache);
            // Generated GetEnumerator methods get the standard enumerable help texts for the
            // summary and the return value.
            foreach (var m in destRepCapClass.Methods.Where(m => m.Name == "GetEnumerator"))
            {
                m.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
                m.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
            }

            // Properties that implement the source collection interface's first base interface are
            // tied to this capability.
            foreach (var m in destRepCapClass.Properties.Where(m => m.IsImplementingInterface(sourceRepCapCollIntf.BaseInterfaces[0])))
            {
                m.AssociatedRepeatedCapability = sourceRepCap;
            }
            // The source collection interface's child interfaces are implemented on the item class
            // as well.
            foreach (var sourceRepCapCollIntfParentIntf in sourceRepCapCollIntf.GetChildInterfaces(false))
            {
                destRepCapClass.AddImplementedInterface(sourceRepCapCollIntfParentIntf, driver.IviNetTypeCache);
            }

            // The referencing interface is resolved or created first. A property with a unique
            // member name, typed as the new item interface, is then added to it and implemented on
            // destParent.
            var associatedIntf = AddInstrumentClass(driver, sourceRepCapCollIntf, destParent, specInfo, modificationInfo);
            var sourceReferencingProp = sourceRepCapCollIntf.FindFirstReferencingProperty();
            var destPropName = associatedIntf.GetUniqueMemberName(sourceReferencingProp.Name);
            var destRepCapRefingProp = associatedIntf.AddInterfaceReferenceProperty(destPropName, destRepCapIntf);
            var destTopLevelRepCapRefingProp = destParent.AddImplementedProperty(destRepCapRefingProp, driver.IviNetTypeCache);
            // Only references declared on the source assembly's root interface are reported as
            // top-level, both the interface property and its class implementation.
            if (sourceReferencingProp.ParentType == sourceReferencingProp.ParentType.Assembly.RootInterface)
            {
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(destRepCapRefingProp);
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(destTopLevelRepCapRefingProp);
            }

            return destRepCapCollClass;
        }

        private static void AddInstrumentSpecificIndividualRepCap(DriverBase driver, IviNetInterface sourceIntf, RepeatedCapability sourceRepCap, IviNetClass destParent, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // The item interface is named "I" plus the type prefix plus the capability name, made
            // unique: prefix "Xyz" and capability "Trace" give "IXyzTrace" unless that base name
            // is taken.
            var destRepCapIntf = new IviNetInterface();
            destRepCapIntf.Namespace = driver.IviNet.Assembly.DefaultNamespace;
            destRepCapIntf.BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName("I" + driver.IviNet.Assembly.TypeNamePrefix + sourceRepCap.Name);
            destRepCapIntf.Assembly = driver.IviNet.Assembly;
            destRepCapIntf.HelpSummary = string.Format(CultureInfo.CurrentCulture, HelpSummaries.IviNetRepCapInterface, sourceRepCap.Name);
            // Every individual capability gets count and name members, and only Selector style
            // also gets a selector property.
            destRepCapIntf.AddRepCapCountProperty(sourceRepCap);
            destRepCapIntf.AddRepCapGetNameMethod(sourceRepCap);
            if (sourceRepCap.Style == RepCapStyle.Selector)
            {
                destRepCapIntf.AddRepCapSelectorProperty(sourceRepCap);
            }

            // Implemented on the host class and listed in both the assembly and the record. The
            // map entry from the source interface lets the resolver reuse this interface.
            destParent.AddImplementedInterface(destRepCapIntf, driver.IviNetTypeCache);
            driver.IviNet.Assembly.Interfaces.Add(destRepCapIntf);
            modificationInfo.IviNet.AddedInterfaces.Add(destRepCapIntf);
            modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceIntf, destRepCapIntf);

            // Same reference-property wiring as for collections, with the item interface as the
            // property's type and the same root-only top-level reporting.
            var associatedIntf = AddInstrumentClass(driver, sourceIntf, destParent, specInfo, modificationInfo);
            var sourceReferencingProp = sourceIntf.FindFirstReferencingProperty();
            var destPropName = associatedIntf.GetUniqueMemberName(sourceReferencingProp.Name);
            var destRepCapRefingProp = associatedIntf.AddInterfaceReferenceProperty(destPropName, destRepCapIntf);
            var destTopLevelRepCapRefingProp = destParent.AddImplementedProperty(destRepCapRefingProp, driver.IviNetTypeCache);
            if (sourceReferencingProp.ParentType == sourceReferencingProp.ParentType.Assembly.RootInterface)
            {
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(destRepCapRefingProp);
                modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(destTopLevelRepCapRefingProp);
            }
        }

        private static IviNetInterface AddInstrumentClass(DriverBase driver, IviNetInterface sourceIntf, IviNetClass destClass, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            IviNetInterface destInterface;
            // Resolves which driver interface should hold a reference to a generated capability
            // interface, starting from the source interface's first parent. The source root maps
            // to the driver root, an already-mapped parent reuses its driver counterpart, and any
            // other parent gets a new counterpart.
            var sourceReferencedIntf = sourceIntf.GetFirstParentInterface();
            if (sourceReferencedIntf == sourceIntf.Assembly.RootInterface)
            {
                destInterface = driver.IviNet.Assembly.RootInterface;
            }
            else
            {
                if (!modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.TryGetValue(sourceReferencedIntf, out destInterface))
                {
                    destInterface = new IviNetInterface();
                    destInterface.Namespace = driver.IviNet.Assembly.DefaultNamespace;
                    destInterface.Assembly = driver.IviNet.Assembly;
                    // The counterpart is named "I" plus the driver prefix plus the parent's name
                    // without prefix, made unique. It is attached to destClass and mapped before
                    // the recursion below, so reaching the same source interface again reuses it
                    // instead of creating another.
                    destInterface.BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName("I" + driver.IviNet.Assembly.TypeNamePrefix + sourceReferencedIntf.NameWithoutPrefix);
                    destInterface.HelpSummary = string.Format(CultureInfo.InvariantCulture, HelpSummaries.IviNetInterface, destInterface.BaseName);
                    destClass.AddImplementedInterface(destInterface, driver.IviNetTypeCache);
                    driver.IviNet.Assembly.Interfaces.Add(destInterface);
                    modificationInfo.IviNet.AddedInterfaces.Add(destInterface);
                    modificationInfo.IviNet.AddedInstrSpecificInterfaceMap.Add(sourceReferencedIntf, destInterface);

                    // The new interface must itself be referenced. The interface holding the
                    // source's first referencing property becomes the driver root when it is the
                    // source root, and otherwise it is resolved by a recursive call.
                    var origReferencingProp = sourceReferencedIntf.FindFirstReferencingProperty();
                    var origReferencingIntf = (IviNetInterface)origReferencingProp.ParentType;
                    IviNetInterface referencingIntf = null;
                    if (origReferencingIntf == sourceIntf.Assembly.RootInterface)
                    {
                        referencingIntf = driver.IviNet.Assembly.RootInterface;
                    }
                    else
                    {
                        referencingIntf = AddInstrumentClass(driver, origReferencingIntf, destClass, specInfo, modificationInfo);
                    }

                    // The property keeps the source property's name unless that name is taken on
                    // the referencing interface. The property is implemented on destClass and
                    // reported top-level only when it sits on the driver's root interface.
                    var name = referencingIntf.GetUniqueMemberName(origReferencingProp.Name);
                    var intfRefingProp = referencingIntf.AddInterfaceReferenceProperty(name, destInterface);
                    var propImpl = destClass.AddImplementedProperty(intfRefingProp, driver.IviNetTypeCache);

                    if (intfRefingProp.ParentType == intfRefingProp.ParentType.Assembly.RootInterface)
                    {
                        modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(intfRefingProp);
                        modificationInfo.IviNet.AddedTopLevelMethsAndProps.Add(propImpl);
                    }
                }
            }

            return destInterface;
        }

        private static void AddInstrumentClass(DriverBase driver, IviComTypeLibrary sourceLib, IEnumerable<RepeatedCapability> sourceRepCaps, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // Same processed-list bookkeeping as the IVI.NET fold, so parents reached through
            // recursion are built once.
            var parsedSmoRepCaps = new List<RepeatedCapability>();
            foreach (var sourceRepCap in sourceRepCaps)
            {
                if (!parsedSmoRepCaps.Contains(sourceRepCap))
                {
                    AddInstrumentClass(driver, sourceLib, sourceRepCap, parsedSmoRepCaps, specInfo, modificationInfo);
                }
            }

            // Add any remaining instrument-specific interfaces not associated with a repeated capability
            foreach (var sourceIntf in sourceLib.Interfaces)
            {
                // Interfaces that no driver class implements are added to the root coclass's base
                // interfaces, except the one named after the driver class with the IEverything
                // suffix.
                if (driver.IviCom.TypeLib.FindClassImplementingInterface(sourceIntf.Name) == null &&
                    sourceIntf.Name != driver.IviCom.TypeLib.ClassName + IviComTypeLibrary.IEverythingInterfaceSuffix)
                {
                    // Add it to the root class.
                    driver.IviCom.TypeLib.RootClass.BaseInterfaces.Add(sourceIntf);
                    modificationInfo.IviCom.AddedInterfaces.Add(sourceIntf);
                }
            }
        }

        private static void AddInstrumentClass(DriverBase driver, IviComTypeLibrary sourceLib, RepeatedCapability sourceRepCap, List<RepeatedCapability> parsedSmoRepCaps, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            // Get the parent repeated capabilities first
            if (sourceRepCap.Parent != null && !parsedSmoRepCaps.Contains(sourceRepCap.Parent))
            {
                AddInstrumentClass(driver, sourceLib, sourceRepCap.Parent, parsedSmoRepCaps, specInfo, modificationInfo);
            }

            // Find the destination class and interface.
            // Find the parent repeated capability.
            IviComClass destClassToAdd = null;
            // The host coclass is the root class when there is no parent collection capability.
            // Otherwise it is the class already generated for that parent.
            var parentRepCap = sourceRepCap.FindParentCollectionRepCap();
            if (parentRepCap == null)
            {
                // Use the default class for root-level repeated capability methods/properties.
                destClassToAdd = driver.IviCom.TypeLib.RootClass;
            }
            else
            {
                // Find the existing class for the method/property.
                destClassToAdd = driver.IviCom.TypeLib.FindRepCapClass(parentRepCap);
            }

            // For a collection, destParent becomes the new coclass, so the member interfaces below
            // attach to it.
            var destParent = destClassToAdd;
            // Next, check to see if this it is a collection repeated capability. If so,
            // we need to go through extra machinations to add collection repeated capabilities to the
            // assembly.
            if (sourceRepCap.Style == RepCapStyle.Collection)
            {
                destParent = AddInstrumentSpecificCollectionRepCap(driver, sourceLib, sourceRepCap, destClassToAdd, specInfo, modificationInfo);
            }
            else
            {
                AddInstrumentSpecificIndividualRepCap(driver, sourceLib, sourceRepCap, destClassToAdd, specInfo, modificationInfo);
            }

            // Add the interfaces of the methods/properties associated with the repeated capability.
            foreach (var destIntf in from m in sourceLib.GetAllMethodsAndPropertiesAssociatedWithRepCap(sourceRepCap, false)
                                     let destInterface = m.Interface
                                     where !destParent.BaseInterfaces.Contains(destInterface)
                                     select destInterface)
            {
                // The query is lazy, so its filter reads destParent.BaseInterfaces after each
                // earlier addition. An interface shared by several associated members is therefore
                // added and recorded once.
                destParent.BaseInterfaces.Add(destIntf);
                modificationInfo.IviCom.AddedInterfaces.Add(destIntf);
            }

            // Marked after the build, so the caller's Contains check skips this capability later.
            parsedSmoRepCaps.Add(sourceRepCap);
        }

        private static IviComClass AddInstrumentSpecificCollectionRepCap(DriverBase driver, IviComTypeLibrary sourceLib, RepeatedCapability sourceRepCap, IviComClass destParent, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            IviComInterface sourceRepCapCollIntf = null;
            IviComInterface sourceRepCapIntf = null;
            // For the override type library, the item and collection interfaces are taken by fixed
            // names instead of being searched by capability.
            if (sourceLib.Name == IviCCoreSupport.OverrideTypeLibraryName)
            {
                sourceRepCapIntf = sourceLib.Interfaces["IIviCCommonSupportChannelLevel"];
                sourceRepCapCollIntf = sourceLib.Interfaces["IIviCCommonSupportChannelLevelCollection"];
            }
            else
            {
                sourceRepCapIntf = sourceLib.FindRepCapInterface(sourceRepCap, false);
                sourceRepCapCollIntf = sourceLib.FindRepCapCollectionInterface(sourceRepCap, false);
            }
            var destRepCapCollClass = new IviComClass();
            // Coclass naming: driver prefix "Xyz" and capability "Channel" give the class name
            // "XyzChannel" and the ProgId "Xyz.Channel".
            destRepCapCollClass.Name = driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCap.Name;
            destRepCapCollClass.TypeLibrary = driver.IviCom.TypeLib;
            destRepCapCollClass.ProgId = string.Format("{0}.{1}", driver.IviCom.TypeLib.TypeNamePrefix, sourceRepCap.Name);
            destRepCapCollClass.HelpSummary = sourceRepCap.Description;
            driver.IviCom.TypeLib.Classes.Add(destRepCapCollClass);
            modificationInfo.IviCom.AddedClasses.Add(destRepCapCollClass);

            var destDefaultIntf = new IviComInterface();
            // The coclass's default interface is the per-item interface, "I" plus the class name
            // made unique (for example "IXyzChannel"). It is mapped from the source item
            // interface.
            destDefaultIntf.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("I" + destRepCapCollClass.Name);
            destDefaultIntf.TypeLibrary = driver.IviCom.TypeLib;
            destDefaultIntf.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
            destRepCapCollClass.DefaultInterface = destDefaultIntf;
            destRepCapCollClass.BaseInterfaces.Add(destDefaultIntf);
            driver.IviCom.TypeLib.Interfaces.Add(destDefaultIntf);
            modificationInfo.IviCom.AddedInterfaces.Add(destDefaultIntf);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapIntf, destDefaultIntf);

            var destRepCapCollIntf = new IviComInterface();
            destRepCapCollIntf.TypeLibrary = driver.IviCom.TypeLib;
            destRepCapCollIntf.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
            var srcTypeLibPrefix = sourceLib.TypeNamePrefix;
            // The source prefix is kept when the capability name starts with it, ignoring case.
            // With source prefix "IviFoo", driver prefix "Xyz" and a source collection name
            // without prefix of "Channels", "IviFooChannel" gives "IXyzIviFooChannels" and
            // "Channel" gives "IXyzChannels", before uniquing.
            var repCapCollNameBase = sourceRepCap.Name.StartsWith(srcTypeLibPrefix, StringComparison.OrdinalIgnoreCase) ?
                "I" + driver.IviCom.TypeLib.TypeNamePrefix + srcTypeLibPrefix + sourceRepCapCollIntf.NameWithoutPrefix :
                "I" + driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCapCollIntf.NameWithoutPrefix;
            destRepCapCollIntf.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName(repCapCollNameBase);

            // The collection interface gets a count, an indexer by identifier that returns the
            // default interface, and a name-by-index property, but no selector. It joins the host
            // class, not the new coclass.
            AddRepCapCountProperty(sourceRepCap, destRepCapCollIntf);
            AddRepCapIndexerProperty(sourceRepCap, destDefaultIntf, destRepCapCollIntf);
            AddRepCapNameProperty(sourceRepCap, destRepCapCollIntf);
            destParent.BaseInterfaces.Add(destRepCapCollIntf);
            driver.IviCom.TypeLib.Interfaces.Add(destRepCapCollIntf);
            modificationInfo.IviCom.AddedInterfaces.Add(destRepCapCollIntf);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapCollIntf, destRepCapCollIntf);

            // The reference property, typed as the collection interface, goes on the resolved
            // interface. No class-side property is added, so only the interface property can be
            // reported top-level.
            var associatedIntf = AddInstrumentClass(driver, sourceRepCapCollIntf, destParent, specInfo, modificationInfo);
            var sourceReferencingProp = sourceRepCapCollIntf.FindFirstReferencingProperty();
            var destPropName = associatedIntf.GetUniquePropertyName(sourceReferencingProp.Name);
            var destRepCapRefingProp = AddInterfaceReferenceProperty(driver, destPropName, destRepCapCollIntf, associatedIntf);

            if (sourceReferencingProp.Interface == sourceReferencingProp.Interface.TypeLibrary.RootInterface)
            {
                modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(destRepCapRefingProp);
            }

            // The new coclass is returned so the caller attaches the capability's member
            // interfaces to it.
            return destRepCapCollClass;
        }

        private static void AddInstrumentSpecificIndividualRepCap(DriverBase driver, IviComTypeLibrary sourceLib, RepeatedCapability sourceRepCap, IviComClass destParent, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            var sourceRepCapIntf = sourceLib.FindRepCapInterface(sourceRepCap, false);
            var destRepCapIntf = new IviComInterface();
            // Named "I" plus prefix plus capability name, made unique, and mapped from the source
            // interface, which the resolver below consults. Count and name properties are always
            // added, and a selector only for Selector style.
            destRepCapIntf.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("I" + driver.IviCom.TypeLib.TypeNamePrefix + sourceRepCap.Name);
            destRepCapIntf.TypeLibrary = driver.IviCom.TypeLib;
            destRepCapIntf.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
            destParent.BaseInterfaces.Add(destRepCapIntf);
            driver.IviCom.TypeLib.Interfaces.Add(destRepCapIntf);
            modificationInfo.IviCom.AddedInterfaces.Add(destRepCapIntf);
            modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceRepCapIntf, destRepCapIntf);

            AddRepCapCountProperty(sourceRepCap, destRepCapIntf);
            AddRepCapNameProperty(sourceRepCap, destRepCapIntf);

            if (sourceRepCap.Style == RepCapStyle.Selector)
            {
                AddRepCapSelectorProperty(sourceRepCap, destRepCapIntf);
            }

            // Adds a uniquely named reference property typed as the item interface to the resolved
            // interface. It counts as top-level only when the source reference was on the source
            // root interface.
            var associatedIntf = AddInstrumentClass(driver, sourceRepCapIntf, destParent, specInfo, modificationInfo);
            var sourceReferencingProp = sourceRepCapIntf.FindFirstReferencingProperty();
            var destPropName = associatedIntf.GetUniquePropertyName(sourceReferencingProp.Name);
            var destRepCapRefingProp = AddInterfaceReferenceProperty(driver, destPropName, destRepCapIntf, associatedIntf);

            if (sourceReferencingProp.Interface == sourceReferencingProp.Interface.TypeLibrary.RootInterface)
            {
                modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(destRepCapRefingProp);
            }
        }

        private static IviComInterface AddInstrumentClass(DriverBase driver, IviComInterface sourceIntf, IviComClass destClass, SpecificationInfo specInfo, DriverModificationInfo modificationInfo)
        {
            IviComInterface destInterface;
            // COM counterpart of the IVI.NET resolver, using the first entry of
            // GetParentInterfaces as the parent.
            var sourceReferencedIntf = sourceIntf.GetParentInterfaces().FirstOrDefault();
            if (sourceReferencedIntf == sourceIntf.TypeLibrary.RootInterface)
            {
                destInterface = driver.IviCom.TypeLib.RootInterface;
            }
            else
            {
                if (!modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.TryGetValue(sourceReferencedIntf, out destInterface))
                {
                    destInterface = new IviComInterface();
                    destInterface.TypeLibrary = driver.IviCom.TypeLib;
                    // Follows the same naming, early mapping and recursive climb as the IVI.NET
                    // resolver. New interfaces go into the coclass's BaseInterfaces and each draws
                    // its own help context id.
                    destInterface.Name = driver.IviCom.TypeLib.GetUniqueInterfaceName("I" + driver.IviCom.TypeLib.TypeNamePrefix + sourceReferencedIntf.NameWithoutPrefix);
                    destInterface.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
                    destClass.BaseInterfaces.Add(destInterface);
                    driver.IviCom.TypeLib.Interfaces.Add(destInterface);
                    modificationInfo.IviCom.AddedInterfaces.Add(destInterface);
                    modificationInfo.IviCom.AddedInstrSpecificInterfaceMap.Add(sourceReferencedIntf, destInterface);

                    var origReferencingProp = sourceReferencedIntf.FindFirstReferencingProperty();
                    var origReferencingIntf = origReferencingProp.Interface;
                    IviComInterface referencingIntf = null;
                    if (origReferencingIntf == sourceIntf.TypeLibrary.RootInterface)
                    {
                        referencingIntf = driver.IviCom.TypeLib.RootInterface;
                    }
                    else
                    {
                        referencingIntf = AddInstrumentClass(driver, origReferencingIntf, destClass, specInfo, modificationInfo);
                    }

                    var name = referencingIntf.GetUniquePropertyName(origReferencingProp.Name);
                    // The reference property is added to the resolved interface and reported
                    // top-level only when that interface is the driver's root interface.
                    var destRepCapRefingProp = AddInterfaceReferenceProperty(driver, name, destInterface, referencingIntf);

                    if (destRepCapRefingProp.Interface == destRepCapRefingProp.Interface.TypeLibrary.RootInterface)
                    {
                        modificationInfo.IviCom.AddedTopLevelMethsAndProps.Add(destRepCapRefingProp);
                    }
                }
            }

            return destInterface;
        }

        private static IviComProperty AddRepCapCountProperty(RepeatedCapability sourceRepCap, IviComInterface destRepCapIntf)
        {
            var countProp = new IviComProperty();
            // The candidate name goes through the type library's GetUniqueInterfaceName. The
            // property is a read-only Int32 tagged RepCapCount and tied to the capability, with
            // help text formatted from the capability's name.
            countProp.Name = destRepCapIntf.TypeLibrary.GetUniqueInterfaceName("RepCapCount");
            countProp.Access = PropertyAccess.ReadOnly;
            countProp.Type = IviComPrimitiveType.Int32;
            countProp.Interface = destRepCapIntf;
            countProp.Kind = AttributeKind.RepCapCount;
            countProp.AssociatedRepeatedCapability = sourceRepCap;
            countProp.HelpContextId = destRepCapIntf.TypeLibrary.GetUniqueHelpContextId();
            countProp.HelpSummary = string.Format(HelpSummaries.IviComRepCapCountProperty, sourceRepCap.Name);

            destRepCapIntf.Properties.Add(countProp);
            return countProp;
        }

        private static IviComProperty AddRepCapIndexerProperty(RepeatedCapability sourceRepCap, IviComInterface type, IviComInterface destRepCapIntf)
        {
            // The indexer is read-only and returns the item interface passed as type, taking one
            // String parameter named index that is tagged RepCapIdentifier. Its help context id
            // comes from the item interface's type library.
            var indexer = new IviComProperty();
            indexer.Name = destRepCapIntf.TypeLibrary.GetUniqueInterfaceName("FromIndex");
            indexer.Access = PropertyAccess.ReadOnly;
            indexer.Type = type;
            indexer.Interface = destRepCapIntf;
            indexer.Kind = AttributeKind.RepCapIndexer;
            indexer.AssociatedRepeatedCapability = sourceRepCap;
            indexer.HelpContextId = type.TypeLibrary.GetUniqueHelpContextId();
            indexer.HelpSummary = string.Format(HelpSummaries.IviComRepCapItemProperty, type.Name);
            var p1 = new IviComParameter();
            p1.Name = "index";
            p1.Type = IviComPrimitiveType.String;
            p1.ParentMethodOrProperty = indexer;
            p1.Kind = ParameterKind.RepCapIdentifier;
            p1.HelpSummary = string.Format(HelpSummaries.IviComRepCapItemNameParameter, sourceRepCap.Name);
            indexer.Parameters.Add(p1);
            destRepCapIntf.Properties.Add(indexer);

            return indexer;
        }

        private static IviComProperty AddRepCapNameProperty(RepeatedCapability sourceRepCap, IviComInterface destRepCapIntf)
        {
            // The name property is read-only and returns a String, taking an Int32 index where the
            // indexer takes a String identifier. Its help text is formatted from the capability's
            // name.
            var nameProp = new IviComProperty();
            nameProp.Name = destRepCapIntf.TypeLibrary.GetUniqueInterfaceName("GetName");
            nameProp.Access = PropertyAccess.ReadOnly;
            nameProp.Type = IviComPrimitiveType.String;
            nameProp.Interface = destRepCapIntf;
            nameProp.Kind = AttributeKind.RepCapName;
            nameProp.AssociatedRepeatedCapability = sourceRepCap;
            nameProp.HelpContextId = destRepCapIntf.TypeLibrary.GetUniqueHelpContextId();
            nameProp.HelpSummary = string.Format(HelpSummaries.IviComRepCapNameProperty, sourceRepCap.Name);
            var p2 = new IviComParameter();
            p2.Name = "index";
            p2.Type = IviComPrimitiveType.Int32;
            p2.ParentMethodOrProperty = nameProp;
            p2.HelpSummary = string.Format(HelpSummaries.IviComRepCapNameIndexParameter, sourceRepCap.Name);
            nameProp.Parameters.Add(p2);
            destRepCapIntf.Properties.Add(nameProp);

            return nameProp;
        }

        private static IviComProperty AddRepCapSelectorProperty(RepeatedCapability sourceRepCap, IviComInterface destRepCapIntf)
        {
            var selector = new IviComProperty();
            // The selector is a read-write String named "Selector" plus the capability name, for
            // example "SelectorTrace" before uniquing. It is tagged RepCapSelector and tied to the
            // capability.
            selector.Name = destRepCapIntf.TypeLibrary.GetUniqueInterfaceName("Selector" + sourceRepCap.Name);
            selector.Access = PropertyAccess.ReadWrite;
            selector.Type = IviComPrimitiveType.String;
            selector.Interface = destRepCapIntf;
            selector.Kind = AttributeKind.RepCapSelector;
            selector.AssociatedRepeatedCapability = sourceRepCap;
            selector.HelpContextId = destRepCapIntf.TypeLibrary.GetUniqueHelpContextId();
            selector.HelpSummary = string.Format(HelpSummaries.IviComRepCapSelectorProperty, sourceRepCap.Name);

            destRepCapIntf.Properties.Add(selector);
            return selector;
        }

        private static IviComProperty AddInterfaceReferenceProperty(DriverBase driver, string propertyName, IviComInterface type, IviComInterface parentIntf)
        {
            // A read-only property typed as the target interface is added to parentIntf, with a
            // help context id from the driver's type library. It is returned so callers can report
            // it as top-level.
            var prop = new IviComProperty();
            prop.Interface = parentIntf;
            prop.Access = PropertyAccess.ReadOnly;
            prop.Name = propertyName;
            prop.Type = type;
            prop.HelpSummary = string.Format(HelpSummaries.IviComInterfaceReferenceProperty, type.Name);
            prop.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
            parentIntf.Properties.Add(prop);
            return prop;
        }

        #endregion // Private Static Methods
    }
}

namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Utility;
    using Properties = ZennoVex.Nimbus.IviC.Properties;

    /// <summary>
    /// Provides static factory methods that generate
    /// <see cref="IviNetDriver"/> and other
    /// associated objects for driver objects.
    /// </summary>
    /// <preliminary/>
    [ SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" ) ]
    public static class IviNetDriverFactory
    {
        /// <summary>
        /// This value can be used as the argument of the
        /// <b>rootBranchDisplayName</b> parameter of the
        /// <see cref="CreateDriver"/> method to specify 
        /// the IVI-C root branch display name used by the
        /// New Driver Wizard.
        /// </summary>
        public const string IviCInstrumentSpecificRootNodeDefaultName = "Instrument Specific";

        /// <summary>
        /// Creates a new driver object.
        /// </summary>
        /// <param name="newProjectName">
        /// The name and prefix of new driver project.
        /// </param>
        /// <param name="instrumentModel">
        /// The default instrument model for the new driver.
        /// </param>
        /// <param name="driverVendor">
        /// The driver vendor.
        /// </param>
        /// <param name="instrumentManufacturer">
        /// The instrument manufacturer.
        /// </param>
        /// <param name="assemblyNamePrefix">
        /// The assembly name prefix.
        /// </param>
        /// <param name="createIviCDriver">
        /// True if an IVI-C driver should be
        /// created in the resulting <see cref="IviNetDriver"/> object.
        /// </param>
        /// <param name="iviCPrefix">
        /// The IVI-C API prefix.
        /// </param>
        /// <param name="iviCInstrClassName">
        /// This parameter is required if <paramref name="createIviCDriver"/> is true.
        /// It specifies the name of the IVI-C driver's instrument-specific class (for
        /// example, <b>IviScopeBase</b>).
        /// </param>
        /// <param name="iviNetIOProvider">
        /// The I/O provider to use when synthesizing the IVI.NET driver 
        /// class hierarchy.
        /// </param>
        /// <param name="iviCIOProvider">
        /// The I/O provider to use when synthesizing the IVI-C driver.
        /// This parameter is required if <paramref name="createIviCDriver"/>
        /// is <b>true</b>.
        /// </param>
        /// <param name="generateDirectIO">
        /// True if Direct I/O members should be added.
        /// </param>
        /// <param name="generateSimulationCode">
        /// True if simulation code should be generated.
        /// </param>
        /// <param name="lxiCapabilities">
        /// The LXI capabilities to add to the driver.
        /// </param>
        /// <param name="instrClassNames">
        /// The initial set of instrument classes (for example, 'Digitizers', 'Oscilloscope')
        /// to add to the driver.
        /// </param>
        /// <returns>
        /// The new driver object.
        /// </returns>
        public static IviNetDriver CreateDriver(
         string newProjectName,
         string instrumentModel,
         string driverVendor,
         string instrumentManufacturer,
         string assemblyNamePrefix,
         bool createIviCDriver,
         string iviCPrefix,
         string iviCInstrClassName,
         IOProvider iviNetIOProvider,
         IOProvider iviCIOProvider,
         bool generateDirectIO,
         bool generateSimulationCode,
         LxiCapabilities lxiCapabilities,
         string[] instrClassNames )
        {
            //
            // Validate parameters.
            //
            if ( newProjectName == null )
                throw new ArgumentNullException( "newProjectName" );
            // Only these six arguments are checked. The prefix, I/O providers and IVI-C class name
            // may be null, and a null instrClassNames throws here before any object is built.
            if ( instrumentModel == null )
                throw new ArgumentNullException( "instrumentModel" );
            if ( driverVendor == null )
                throw new ArgumentNullException( "driverVendor" );
            if ( instrumentManufacturer == null )
                throw new ArgumentNullException( "instrumentManufacturer" );
            if ( assemblyNamePrefix == null )
                throw new ArgumentNullException( "assemblyNamePrefix" );
            if ( instrClassNames == null )
                throw new ArgumentNullException( "instrClassNames" );

            //
            // Create the driver object.
            //
            var driver = new IviNetDriver();
            // The project name feeds several derived names. For example, prefix "Prefix" and name
            // "Dmm" give namespace "Prefix.Dmm", assembly "Prefix.Dmm.dll", root interface "IDmm"
            // and root class "Dmm".
            driver.Name = newProjectName;
            // The new driver starts with a single family named "Default" that holds only the given
            // model, which is also set as the default model below.
            driver.InstrumentFamilies.Add( new InstrumentFamily(
                "Default",
                new[ ] { instrumentModel } ) );
            // This must name a model that belongs to one of the instrument families added above.
            driver.DefaultInstrumentModel = instrumentModel;
            driver.Vendor = driverVendor;
            driver.InstrumentManufacturer = instrumentManufacturer;
            driver.GenerateSimulationCode = generateSimulationCode;
            // IviNet must be assigned before any line below reads driver.IviNet, or those lines
            // throw a NullReferenceException.
            driver.IviNet = new IviNetInfo( driver );
            // The I/O provider is stored before the assembly references are chosen, because the
            // VISA.NET reference further down depends on it.
            driver.IviNet.IOProvider = iviNetIOProvider;
            driver.IviNet.Description = "IVI.NET Driver for " +
             newProjectName;
            //
            // The following initial value for the Copyright property
            // reflects the current year and driver vendor.  However,
            // these are not recalculated.  The user should update
            // the text as needed.
            //
            driver.Copyright = "Copyright " + DateTime.Now.Year +
             " " + driver.Vendor;
            //
            // Create an assembly for the driver.
            //
            driver.IviNet.Version = new Version( 0, 1, 0, 0 );
            // The assembly name and every synthesized type namespace derive from this value, so it
            // must be set before them.
            driver.IviNet.Assembly.DefaultNamespace =
             assemblyNamePrefix + "." + newProjectName;
            // The ".dll" suffix is appended to the namespace text. For example, "Prefix.Dmm"
            // becomes "Prefix.Dmm.dll".
            driver.IviNet.Assembly.Name =
             driver.IviNet.Assembly.DefaultNamespace + ".dll";
            // The assembly shares the same Version instance as IviNet.Version, not a separate
            // copy.
            driver.IviNet.Assembly.Version =
             driver.IviNet.Version;
            //
            // Synthesize an IVI-NET interface to serve as the root of 
            // the IVI-NET driver class hierarchy.
            //
            driver.IviNet.Assembly.RootInterface = new IviNetInterface(
             );
            // The interface needs its owning assembly set before the type cache or the class can
            // resolve it.
            driver.IviNet.Assembly.RootInterface.Assembly =
             driver.IviNet.Assembly;
            // The "I" prefix follows the .NET convention for interface names, so project "Dmm"
            // gives "IDmm".
            driver.IviNet.Assembly.RootInterface.BaseName =
             "I" + newProjectName;
            driver.IviNet.Assembly.RootInterface.Namespace =
             driver.IviNet.Assembly.DefaultNamespace;
            driver.IviNet.Assembly.RootInterface.HelpSummary =
             HelpSummaries.IviNetRootInterface;
            // The root interface must be listed in Interfaces, not just stored in RootInterface,
            // so that it is emitted with the other types.
            driver.IviNet.Assembly.Interfaces.Add(
             driver.IviNet.Assembly.RootInterface );
            //
            // Synthesize an IVI-NET class to serve as the root of the
            // driver class hierarchy, i.e. the class which implements
            // the Driver interface.
            //
            driver.IviNet.Assembly.RootClass = new IviNetClass( );
            driver.IviNet.Assembly.RootClass.Assembly =
             driver.IviNet.Assembly;
            driver.IviNet.Assembly.RootClass.BaseName =
             newProjectName;
            driver.IviNet.Assembly.RootClass.Namespace =
             driver.IviNet.Assembly.DefaultNamespace;
            driver.IviNet.Assembly.RootClass.HelpSummary =
             HelpSummaries.IviNetMainDriverClass;
            // The root class is declared to implement the root interface. Members added to the
            // root interface later are then implemented on this class through
            // AddImplementedProperty and AddImplementedMethod.
            driver.IviNet.Assembly.RootClass.AddImplementedInterface(
             driver.IviNet.Assembly.RootInterface,
             driver.IviNetTypeCache );
            // As with the root interface, the class must also appear in Classes to be emitted.
            driver.IviNet.Assembly.Classes.Add( driver.IviNet.Assembly.
             RootClass );
            //
            // Reference the mscorlib assembly.
            //
            var systemAssembly = IviNetAssemblyImporter.ImportAssembly(
             typeof( Int32 ).Assembly, false );
            // mscorlib is imported from the assembly that defines Int32. The false argument is
            // passed through to ImportAssembly unchanged.
            driver.IviNet.Assembly.ReferencedAssemblies.
             Add( systemAssembly );

            //
            // Reference the System.dll.  This is needed to reference
            // types like System.Uri.
            // 
            var systemDllAssembly = IviNetAssemblyImporter.
             ImportAssembly( typeof( Uri ).Assembly, false );
            // System.dll is imported separately because Uri lives there and not in mscorlib.
            driver.IviNet.Assembly.ReferencedAssemblies.
             Add( systemDllAssembly );

            //
            // If the I/O provider is VISA.NET, reference the VISA.NET
            // assembly.
            //
            if ( driver.IviNet.IOProvider == IOProvider.VisaNet )
            {
                // The VISA assembly is loaded only when VISA.NET is the IVI.NET provider, so
                // drivers that use other providers never need it to be present.
                var visaAssembly = IviNetAssemblyImporter.ImportAssembly(
                 VisaUtility.LoadVisaAssembly( ), false );
                driver.IviNet.Assembly.ReferencedAssemblies.
                 Add( visaAssembly );
            }

            //
            // Add the placeholder core types.
            //
            SetDefaultInherentIviValues( driver );
            // The base class is assigned after the placeholder core types have been added to the
            // assembly by the call above.
            driver.IviNet.Assembly.RootClass.BaseClass =
             driver.IviNetTypeCache.NimbusClassLibraryTypes.Driver;

            // This value starts as IVI.NET only. IVI-C is OR-ed in below when requested, so the
            // inherent capabilities and the LXI level apply to both parts.
            var driverTypes = DriverTypes.IviNet;

            //
            // If IVI-C should be included.
            //
            if ( createIviCDriver )
            {
                // From this point the IviC part is non-null, and later steps use a non-null
                // driver.IviC as the test for "has IVI-C".
                driverTypes |= DriverTypes.IviC;
                driver.IviC = new IviCInfo( driver );
                driver.IviC.IOProvider = iviCIOProvider;
                driver.IviC.Description = "IVI-C Driver for " +
                 newProjectName;
                // Both the IVI.NET part and the IVI-C part start at version 0.1.0.0.
                driver.IviC.Version = new Version( 0, 1, 0, 0 );
                driver.IviC.Library.Prefix = iviCPrefix;
                // The IVI-C root node takes the project name as its display name, while the
                // instrument-specific branch below uses the fixed default name.
                driver.IviC.Library.RootNode.DisplayName = newProjectName;
                // These three bases are fixed starting values and do not depend on any argument.
                driver.IviC.Library.AttributeIdBase = IviCLibrary.SpecificDriverAttributeIdBase;
                driver.IviC.Library.ErrorCodeBase = IviCLibrary.SpecificDriverErrorCodeBase;
                driver.IviC.Library.WarningCodeBase = IviCLibrary.SpecificDriverWarningCodeBase;

                var instrumentSpecificBranch = new IviCBranchNode();
                instrumentSpecificBranch.DisplayName =
                 IviCInstrumentSpecificRootNodeDefaultName;
                // At this point the instrument-specific branch is the first child of the root
                // node. The System branch created for Direct I/O is added after it.
                driver.IviC.Library.RootNode.Branches.Add( instrumentSpecificBranch );
                // Standard errors are added only when the IVI-C part exists, and only after its
                // library fields have been set.
                IviCDriver.AddStandardErrors( driver );
            }

            // This runs after the IVI-C part exists, so the inherent capabilities are added to
            // both parts when IVI-C was requested.
            InstrumentClassUtility.AddInherentCapabilities( driver, driverTypes );
            if ( driver.IviC != null )
            {
                // Class-driver attributes are removed right after the inherent capabilities are
                // added, and before any instrument classes are added. The attributes added by
                // those classes are therefore not affected.
                driver.RemoveIviCClassDriverAttributes();
            }
            // Standard constructors are added after the inherent capabilities, so they are built
            // against the complete root class.
            IviNetDriver.AddStandardConstructors( driver,
             driver.IviNet.Assembly.RootClass );

            //
            // Set the LXI compliance level, if requested.
            //
            if ( lxiCapabilities != 0 )
            {
                // A value of zero means no LXI capabilities and skips this call. Any nonzero flag
                // combination is passed through as given.
                InstrumentClassUtility.SetLxiComplianceLevel( driver,
                 driverTypes, lxiCapabilities );
            }

            //
            // Add the requested instrument classes.
            //
            foreach ( var instrClassName in instrClassNames )
            {
                // The flags are reset on every pass. Each class gets IVI.NET, and IVI-C is added
                // only for the class whose name equals iviCInstrClassName. An empty
                // instrClassNames array adds no classes.
                driverTypes = DriverTypes.IviNet;
                // This is an exact, case-sensitive string match. If no name matches, no instrument
                // class gets an IVI-C part.
                if ( driver.IviC != null && instrClassName == iviCInstrClassName )
                {
                    driverTypes |= DriverTypes.IviC;
                }
                InstrumentClassUtility.AddInstrumentClass( driver,
                 instrClassName, driverTypes );
            }

            //
            // Add the Direct I/O members, if requested.
            //
            if ( generateDirectIO )
            {
                IviNetInterface systemIntf;
                IviCBranchNode systemBranch;
                // The branch comes back null when there is no IVI-C part, and the method below
                // then skips all of its IVI-C work.
                CreateSystemInterface( driver, out systemIntf, out systemBranch );
                CreateDirectIOMethodsAndProperties( driver, systemIntf, systemBranch );
            }

            // This check runs after every attribute-adding step, including Direct I/O, so it sees
            // the final attribute set. The Int64 accessors are removed only when no Int64
            // attribute exists.
            if ( driver.IviC != null &&
             !driver.IviC.Library.ContainsAnyInt64Attributes() )
            {
                driver.IviC.Library.RemoveInt64AttributeAccessors();
            }

            //
            // Initialize the simulation settings of properties and attributes.
            //
            if ( driver.GenerateSimulationCode )
            {
                // Simulation defaults are set only for properties of driver-node classes that can
                // be simulated. Members that implement inherent interfaces are skipped.
                var simulatedProps = driver.IviNet.Assembly.Classes
                 .Where( cls => cls.IsDriverNode )
                 .SelectMany( cls => cls.Properties.Where( prop =>
                  prop.CanSimulate( driver.IviNetTypeCache ) &&
                  !prop.IsImplementingInherentInterface(
                   driver.IviNetTypeCache.InherentTypes ) ) );
                foreach ( var simulatedProp in simulatedProps )
                {
                    // The simulation style follows writability: a writable property gets
                    // ReadWrite, and any other gets ReadOnly.
                    simulatedProp.Simulation.Style = simulatedProp.IsWritable ?
                     SimulationStyle.LastValueSet : SimulationStyle.FixedValue;
                    // Clearing the map before the add leaves exactly one entry, whatever the map
                    // held before.
                    simulatedProp.Simulation.DataMap.Clear();
                    simulatedProp.Simulation.DataMap.Add( String.Empty,
                     new SimulationData
                     {
                         Value = DriverBase.GetFactoryDefaultValueForSimulatedProperty(
                          simulatedProp )
                     } );
                }

                if ( driver.IviC != null )
                {
                    // The IVI-C attributes get the same treatment as the IVI.NET properties,
                    // including those just added for Direct I/O.
                    var simulatedAtts = driver.IviC.Library.GetAllAttributes()
                     .Where( attr => attr.CanSimulate );
                    foreach ( var simulatedAtt in simulatedAtts )
                    {
                        simulatedAtt.Simulation.Style = simulatedAtt.IsWritable ?
                         SimulationStyle.LastValueSet : SimulationStyle.FixedValue;
                        simulatedAtt.Simulation.DataMap.Clear();
                        simulatedAtt.Simulation.DataMap.Add( String.Empty,
                         new SimulationData
                         {
                             Value = DriverBase.GetFactoryDefaultValueForSimulatedAttribute(
                              simulatedAtt )
                         } );
                    }
                }
            }

            //
            // Set the help text of the standard Dispose and GetService methods.
            //
            var disposeMethod = driver.IviNet.Assembly.RootClass.Methods.SingleOrDefault(
             method => method.Name == "Dispose" &&
              method.GetImplementedInterfaces().Count() == 1 &&
              method.GetImplementedInterfaces().First().Name == "IDisposable" );
            // If the standard constructors step added no matching Dispose method, the help text is
            // simply left unset.
            if ( disposeMethod != null )
            {
                disposeMethod.HelpSummary = HelpSummaries.IDisposable_Dispose;
            }

            // As with Dispose, the method must implement exactly one interface, and that interface
            // must be named IServiceProvider.
            var getServiceMethod = driver.IviNet.Assembly.RootClass.Methods.SingleOrDefault(
             method => method.Name == "GetService" &&
              method.GetImplementedInterfaces().Count() == 1 &&
              method.GetImplementedInterfaces().First().Name == "IServiceProvider" );
            if ( getServiceMethod != null )
            {
                getServiceMethod.HelpSummary =
                 HelpSummaries.IServiceProvder_GetService;
                getServiceMethod.ReturnValueHelpSummary =
                 HelpSummaries.IServiceProvder_GetService_retVal;
                // Only the first parameter is taken as the service type. A method with no
                // parameters gets no parameter help.
                var serviceTypeParam = getServiceMethod.Parameters.FirstOrDefault();
                if ( serviceTypeParam != null )
                {
                    serviceTypeParam.HelpSummary =
                     HelpSummaries.IServiceProvder_GetService_serviceType;
                }
            }

            return driver;
        }

        /// <summary>
        /// Creates a system interface, property accessor and
        /// branch, if needed.
        /// </summary>
        /// <param name="driver">
        /// The driver object.
        /// </param>
        /// <param name="systemIntf">
        /// Receives the new system interface.
        /// </param>
        /// <param name="systemBranch">
        /// Receives the new system branch node, which is added as the
        /// last child of the IVI-C root node.  Receives null if the
        /// driver has no IVI-C part.
        /// </param>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static void CreateSystemInterface(
         IviNetDriver driver,
         out IviNetInterface systemIntf,
         out IviCBranchNode systemBranch )
        {
            //
            // Validate parameters.
            //
            if ( driver == null )
                throw new ArgumentNullException( "driver" );

            //
            // Create the system interface.
            //
            systemBranch = null;
            // The branch is set to null first so the out parameter is assigned even when there is
            // no IVI-C part.
            systemIntf = new IviNetInterface();
            systemIntf.Assembly = driver.IviNet.Assembly;
            // A unique name is requested in case the assembly already holds a type with that name.
            // For example, TypeNamePrefix "Dmm" gives "IDmmSystem" if that name is free.
            systemIntf.BaseName =
             driver.IviNet.Assembly.GetUniqueTypeBaseName(
             String.Format( "I{0}System",
             driver.IviNet.Assembly.TypeNamePrefix ) );
            systemIntf.Namespace =
             driver.IviNet.Assembly.DefaultNamespace;
            systemIntf.HelpSummary = String.Format(
             HelpSummaries.IviNetSystemInterface,
             systemIntf.Name );
            // The interface is registered in the assembly before the root class declares it,
            // matching the order used for the root interface.
            driver.IviNet.Assembly.Interfaces.Add( systemIntf );
            driver.IviNet.Assembly.RootClass.AddImplementedInterface(
             systemIntf,
             driver.IviNetTypeCache );

            //
            // Create a read-only property in the root interface
            // which returns the system interface.
            //
            var rootIntf = driver.IviNet.Assembly.RootInterface;
            var systemProp = new IviNetProperty();
            // "System" is made unique within the root interface, so an existing member with that
            // name is not overwritten.
            systemProp.Name = rootIntf.GetUniqueMemberName( "System" );
            systemProp.ParentType = rootIntf;
            // The property's type is the new interface itself, so callers reach the Direct I/O
            // members through this property.
            systemProp.Type = systemIntf;
            systemProp.Access = PropertyAccess.ReadOnly;
            systemProp.AssociatedRepeatedCapability = null;
            systemProp.HelpSummary = String.Format(
             HelpSummaries.IviNetInterfaceReferenceProperty, rootIntf.Name );
            rootIntf.Properties.Add( systemProp );
            // The property is added to the interface first, then implemented on the root class.
            // The root class already implements the root interface at this point.
            driver.IviNet.Assembly.RootClass.AddImplementedProperty(
             systemProp,
             driver.IviNetTypeCache );

            //
            // Synthesize an IVI-C branch to hold the IVI-C functions that
            // correspond to the Direct I/O methods in the IVI-NET system interface.
            //
            if ( driver.IviC != null )
            {
                systemBranch = new IviCBranchNode();
                // The display name is made unique among the root node's children, and the branch
                // is added after any existing branches.
                systemBranch.DisplayName = driver.IviC.Library.RootNode.GetUniqueDisplayName(
                 "System" );
                systemBranch.ParentBranch = driver.IviC.Library.RootNode;
                // Both the parent and the library are set before the branch is inserted. The
                // attribute and function factories read parentBranch.Library.
                systemBranch.Library = driver.IviC.Library;

                //
                // Insert the branch into the IVI-C hierarchy.
                //
                driver.IviC.Library.RootNode.Branches.Add( systemBranch );
            }
        }

        /// <summary>
        /// Adds Direct I/O methods and properties to a driver's system interface.
        /// </summary>
        /// <param name="driver">
        /// The driver object.
        /// </param>
        /// <param name="systemIntf">
        /// The target interface.
        /// </param>
        /// <param name="systemBranch">
        /// The corresponding IVI-C branch node, if any.
        /// </param>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static void CreateDirectIOMethodsAndProperties(
         IviNetDriver driver,
         IviNetInterface systemIntf,
         IviCBranchNode systemBranch )
        {
            //
            // Validate parameters.
            //
            if ( driver == null )
                throw new ArgumentNullException( "driver" );
            // systemBranch is not checked, because null is a valid value here and means "no IVI-C
            // part".
            if ( systemIntf == null )
                throw new ArgumentNullException( "systemIntf" );

            //
            // Add the I/O timeout property.
            //
            var timeoutProp = new IviNetProperty();
            timeoutProp.Name = systemIntf.GetUniqueMemberName(
             "IOTimeout" );
            timeoutProp.ParentType = systemIntf;
            // The IVI.NET timeout uses the PrecisionTimeSpan inherent type, while the matching
            // IVI-C attribute created below is Int32.
            timeoutProp.Type =
             driver.IviNetTypeCache.InherentTypes.PrecisionTimeSpan;
            timeoutProp.Access = PropertyAccess.ReadWrite;
            timeoutProp.HelpSummary =
             HelpSummaries.IviNetIOTimeoutProperty;
            systemIntf.Properties.Add( timeoutProp );
            driver.IviNet.Assembly.RootClass.AddImplementedProperty(
             timeoutProp,
             driver.IviNetTypeCache );

            //
            // Add a property returning the VISA.NET I/O object if using VISA.NET.
            //
            IviNetProperty sessionProp = null;
            // Under VISA.NET the session property has the VISA session type. If that type cannot
            // be found in the type cache, no session property is added at all.
            if ( driver.IviNet.IOProvider == IOProvider.VisaNet )
            {
                // The type name comes from application settings, so the lookup depends on that
                // setting matching a type already in the type cache.
                var sessionType = driver.IviNetTypeCache.LookupType(
                 Properties.Settings.Default.VisaNetIOSession );
                if ( sessionType != null )
                {
                    var sessionHandleProp = new IviNetProperty();
                    sessionHandleProp.Name = systemIntf.GetUniqueMemberName( "IOSession" );
                    sessionHandleProp.ParentType = systemIntf;
                    sessionHandleProp.Type = sessionType;
                    sessionHandleProp.Access = PropertyAccess.ReadOnly;
                    sessionHandleProp.HelpSummary = String.Format(
                     HelpSummaries.IviNetInterfaceReferenceProperty,
                     sessionType.Name );
                    systemIntf.Properties.Add( sessionHandleProp );
                    driver.IviNet.Assembly.RootClass.AddImplementedProperty(
                     sessionHandleProp,
                     driver.IviNetTypeCache );
                }
            }
            else
            {
                //
                // Otherwise, add an integer session property.
                //
                sessionProp = new IviNetProperty();
                sessionProp.Name = systemIntf.GetUniqueMemberName(
                 "IOSession" );
                sessionProp.ParentType = systemIntf;
                // For any provider other than VISA.NET, the session is exposed as a read-only
                // UInt32.
                sessionProp.Type = IviNetPrimitiveType.UInt32;
                sessionProp.Access = PropertyAccess.ReadOnly;
                sessionProp.HelpSummary =
                 HelpSummaries.IviNetIOSessionProperty;
                systemIntf.Properties.Add( sessionProp );
                driver.IviNet.Assembly.RootClass.AddImplementedProperty(
                 sessionProp,
                 driver.IviNetTypeCache );
            }
            //
            // Add "ReadBytes" method.
            //
            var readBytesMethod = new IviNetMethod();
            readBytesMethod.Name =
             systemIntf.GetUniqueMemberName( "ReadBytes" );
            readBytesMethod.ParentType = systemIntf;
            // The ReadBytes method returns a one-dimensional byte array.
            readBytesMethod.ReturnValueType =
             IviNetPrimitiveType.Byte.MakeArrayType(
             driver.IviNetTypeCache, 1 );
            readBytesMethod.ReturnValueHelpSummary =
             HelpSummaries.IviNetReadBytesMethodReturnValue;
            readBytesMethod.HelpSummary =
             HelpSummaries.IviNetReadBytesMethod;
            systemIntf.Methods.Add( readBytesMethod );
            driver.IviNet.Assembly.RootClass.AddImplementedMethod(
             readBytesMethod,
             driver.IviNetTypeCache );            

            //
            // Add "ReadString" method.
            //
            var readStringMethod = new IviNetMethod();
            readStringMethod.Name =
             systemIntf.GetUniqueMemberName( "ReadString" );
            readStringMethod.ParentType = systemIntf;
            readStringMethod.ReturnValueType = IviNetPrimitiveType.String;
            readStringMethod.ReturnValueHelpSummary =
             HelpSummaries.IviNetReadStringMethodReturnValue;
            readStringMethod.HelpSummary =
             HelpSummaries.IviNetReadStringMethod;
            systemIntf.Methods.Add( readStringMethod );
            driver.IviNet.Assembly.RootClass.AddImplementedMethod(
             readStringMethod,
             driver.IviNetTypeCache );

            //
            // Add "WriteBytes" method.
            //
            var writeBytesMethod = new IviNetMethod();
            writeBytesMethod.Name =
             systemIntf.GetUniqueMemberName( "WriteBytes" );
            writeBytesMethod.ParentType = systemIntf;
            writeBytesMethod.ReturnValueType = IviNetPrimitiveType.Void;
            //
            // Don't add return value help summary because method has no return value.
            //
            writeBytesMethod.HelpSummary =
             HelpSummaries.IviNetWriteBytesMethod;
            var writeBytesMethodParam = new IviNetParameter();
            writeBytesMethodParam.Name = "bytes";
            writeBytesMethodParam.ParentMethodOrProperty =
             writeBytesMethod;
            // The bytes parameter uses the same one-dimensional byte array type as the ReadBytes
            // return value.
            writeBytesMethodParam.Type =
             IviNetPrimitiveType.Byte.MakeArrayType(
             driver.IviNetTypeCache, 1 );
            writeBytesMethodParam.HelpSummary =
             HelpSummaries.IviNetWriteBytesMethodParam;
            writeBytesMethod.Parameters.Add( writeBytesMethodParam );
            systemIntf.Methods.Add( writeBytesMethod );
            driver.IviNet.Assembly.RootClass.
             AddImplementedMethod( writeBytesMethod,
             driver.IviNetTypeCache );

            //
            // Add "WriteString" method.
            //
            var writeStringMethod = new IviNetMethod();
            writeStringMethod.Name =
             systemIntf.GetUniqueMemberName( "WriteString" );
            writeStringMethod.ParentType = systemIntf;
            writeStringMethod.
             ReturnValueType = IviNetPrimitiveType.Void;
            //
            // Don't add return value help summary because method has no return value.
            //
            writeStringMethod.HelpSummary =
             HelpSummaries.IviNetWriteStringMethod;
            var writeStringMethodParam = new IviNetParameter();
            // The parameter names "bytes" and "val" are fixed and are not passed through
            // GetUniqueMemberName.
            writeStringMethodParam.Name = "val";
            writeStringMethodParam.ParentMethodOrProperty =
             writeStringMethod;
            writeStringMethodParam.Type = IviNetPrimitiveType.String;
            writeStringMethodParam.HelpSummary =
             HelpSummaries.IviNetWriteStringMethodParam;
            writeStringMethod.Parameters.
             Add( writeStringMethodParam );
            driver.IviNet.Assembly.RootClass.AddImplementedMethod(
             writeStringMethod,
             driver.IviNetTypeCache );
            systemIntf.Methods.Add( writeStringMethod );

            //
            // If the driver has an IVI-C part, synthesize IVI-C functions
            // and attributes to correspond to the Direct I/O methods.
            //
            if ( driver.IviC != null && systemBranch != null )
            {
                var sessionAttribute = CreateIOSessionAttribute( systemBranch );
                // These IVI-C members are marked Manual, so they are meant to be implemented by
                // hand rather than generated.
                sessionAttribute.ImplementationStyle =
                 ImplementationStyle.Manual;
                systemBranch.Attributes.Add( sessionAttribute );

                var timeoutAttribute = CreateIOTimeoutAttribute(
                 systemBranch );
                // The property and the attribute are linked in both directions, so each side can
                // reach its counterpart.
                timeoutProp.IviCAttribute = timeoutAttribute;
                timeoutAttribute.IviNetProperty = timeoutProp;
                timeoutAttribute.ImplementationStyle =
                 ImplementationStyle.Manual;
                systemBranch.Attributes.Add( timeoutAttribute );

                var readBytesFunc = CreateReadBytesFunction( systemBranch );
                readBytesMethod.IviCFunction = readBytesFunc;
                // Single throws unless the function has exactly one array parameter.
                // CreateReadBytesFunction builds exactly one, the value buffer.
                readBytesMethod.ReturnValueIviCParameter =
                 readBytesFunc.Parameters.Single( param => param.IsArray );
                readBytesFunc.IviNetMethod = readBytesMethod;
                readBytesFunc.ImplementationStyle =
                 ImplementationStyle.Manual;
                systemBranch.Functions.Add( readBytesFunc );

                var writeBytesFunc = CreateWriteBytesFunction( systemBranch );
                writeBytesMethod.IviCFunction = writeBytesFunc;
                writeBytesFunc.IviNetMethod = writeBytesMethod;
                writeBytesFunc.ImplementationStyle =
                 ImplementationStyle.Manual;
                // The IVI.NET bytes parameter is paired with the single array parameter of the
                // IVI-C function, and the link is set in both directions.
                writeBytesMethodParam.IviCParameter =
                 writeBytesFunc.Parameters.Single( param => param.IsArray );
                writeBytesMethodParam.IviCParameter.IviNetParameter =
                 writeBytesMethodParam;
                systemBranch.Functions.Add( writeBytesFunc );
            }
        }

        /// <summary>
        /// Creates an attribute that supports the I/O session property.
        /// </summary>
        /// <param name="parentBranch">
        /// The parent branch for the attribute.
        /// </param>
        /// <returns>
        /// The synthesized attribute object.  This object can then be
        /// modified as needed.
        /// </returns>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static IviCAttribute CreateIOSessionAttribute(
         IviCBranchNode parentBranch )
        {
            if ( parentBranch == null )
                throw new ArgumentNullException( "parentBranch" );

            var att = new IviCAttribute();
            // The name, display name and ID offset are each made unique, so repeated calls on the
            // same library do not collide.
            att.Name = parentBranch.Library.GetUniqueAttributeName(
             "IVIAttrInstrIOSession" );
            att.DisplayName = parentBranch.GetUniqueDisplayName(
             "IOSession" );
            att.Library = parentBranch.Library;
            att.ParentBranch = parentBranch;
            att.Access = PropertyAccess.ReadOnly;
            // This attribute is read-only and uses the IVI-C Session type.
            att.Type = IviCPrimitiveType.Session;
            // Each call reserves a new ID offset from the library.
            att.AttributeIdOffset =
             parentBranch.Library.GetUniqueSpecificAttributeIdOffset( );
            att.HelpSummary =
             HelpSummaries.IviCIOSessionAttribute;
            return att;
        }

        /// <summary>
        /// Creates an attribute that supports the IOTimeout property.
        /// </summary>
        /// <param name="parentBranch">
        /// The parent branch for the attribute.
        /// </param>
        /// <returns>
        /// The synthesized attribute object.  This object can then be
        /// modified as needed.
        /// </returns>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static IviCAttribute CreateIOTimeoutAttribute(
         IviCBranchNode parentBranch )
        {
            if ( parentBranch == null )
                throw new ArgumentNullException( "parentBranch" );

            var att = new IviCAttribute();
            att.Name = parentBranch.Library.GetUniqueAttributeName(
             "IVIAttrInstrIOTimeout" );
            att.DisplayName = parentBranch.GetUniqueDisplayName(
             "IOTimeout" );
            att.Library = parentBranch.Library;
            att.ParentBranch = parentBranch;
            att.Access = PropertyAccess.ReadWrite;
            // The timeout attribute is a read-write Int32 attribute.
            att.Type = IviCPrimitiveType.Int32;
            att.AttributeIdOffset =
             parentBranch.Library.GetUniqueSpecificAttributeIdOffset( );
            att.HelpSummary =
             HelpSummaries.IviCIOTimeoutAttribute;
            return att;
        }

        /// <summary>
        /// Creates an IVI-C function which can be used to implement the ReadBytes
        /// method.
        /// </summary>
        /// <param name="parentBranch">
        /// The parent branch for the function.
        /// </param>
        /// <returns>
        /// The synthesized function object.  This object can then be
        /// modified as needed.
        /// </returns>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static IviCFunction CreateReadBytesFunction(
         IviCBranchNode parentBranch )
        {
            if ( parentBranch == null )
                throw new ArgumentNullException( "parentBranch" );

            var func = new IviCFunction();
            func.Name = parentBranch.Library.GetUniqueFunctionName(
             "IVIInstrRead" );
            func.DisplayName = parentBranch.GetUniqueDisplayName(
             "ReadBytes" );
            func.Library = parentBranch.Library;
            func.ParentBranch = parentBranch;
            func.ImplementationStyle = ImplementationStyle.Manual;
            func.HelpSummary = HelpSummaries.IviCReadBytesMethod;
            var ivicSessionParam =
             IviCFunctionParameter.CreateSessionParameter(
             func );
            // The session parameter is added first, so it is the first parameter of the function.
            func.Parameters.Add( ivicSessionParam );
            // The parameter order is session, maxSize, value, actualSize. The value buffer is
            // bound to maxSize for its capacity and to actualSize for the count actually read.
            var maxSizeParam = new IviCFunctionParameter();
            maxSizeParam.Name = "maxSize";
            maxSizeParam.Type = IviCPrimitiveType.Int64;
            maxSizeParam.ParentFunction = func;
            maxSizeParam.HelpSummary =
             HelpSummaries.IviCReadBytesMethodParam_maxSize;
            var actualSizeParam = new IviCFunctionParameter();
            actualSizeParam.Name = "actualSize";
            actualSizeParam.Type = IviCPrimitiveType.Int64;
            actualSizeParam.Direction = ParameterDirection.Out;
            actualSizeParam.ParentFunction = func;
            actualSizeParam.HelpSummary =
             HelpSummaries.IviCReadBytesMethodParam_actualSize;
            var valueParam = new IviCFunctionParameter();
            valueParam.Name = "value";
            valueParam.Type = IviCPrimitiveType.Byte;
            valueParam.Direction = ParameterDirection.Out;
            // The value parameter is the only array parameter. Callers locate it with Single on
            // IsArray.
            valueParam.IsArray = true;
            valueParam.ParentFunction = func;
            valueParam.BufferSizeParameter = maxSizeParam;
            valueParam.ActualSizeParameter = actualSizeParam;
            valueParam.HelpSummary =
             HelpSummaries.IviCReadBytesMethodParam_value;
            func.Parameters.Add( maxSizeParam );
            func.Parameters.Add( valueParam );
            func.Parameters.Add( actualSizeParam );
            return func;
        }

        /// <summary>
        /// Creates an IVI-C function which can be used to implement the WriteBytes
        /// method.
        /// </summary>
        /// <param name="parentBranch">
        /// The parent branch for the function.
        /// </param>
        /// <returns>
        /// The synthesized function object.  This object can then be
        /// modified as needed.
        /// </returns>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        public static IviCFunction CreateWriteBytesFunction(
         IviCBranchNode parentBranch )
        {
            if ( parentBranch == null )
                throw new ArgumentNullException( "parentBranch" );

            var func = new IviCFunction();
            func.Name = parentBranch.Library.GetUniqueFunctionName(
             "IVIInstrWrite" );
            func.DisplayName = parentBranch.GetUniqueDisplayName(
             "WriteBytes" );
            func.Library = parentBranch.Library;
            func.ParentBranch = parentBranch;
            func.ImplementationStyle = ImplementationStyle.Manual;
            func.HelpSummary = HelpSummaries.IviCWriteBytesMethod;
            var ivicSessionParam =
             IviCFunctionParameter.CreateSessionParameter(
             func );
            func.Parameters.Add( ivicSessionParam );
            // This mirrors ReadBytes. The order is session, size, value, written, and value is the
            // input buffer whose count written is returned through written.
            var sizeParam = new IviCFunctionParameter();
            sizeParam.Name = "size";
            sizeParam.Type = IviCPrimitiveType.Int64;
            sizeParam.ParentFunction = func;
            sizeParam.HelpSummary =
             HelpSummaries.IviCWriteBytesMethodParam_size;
            var writtenParam = new IviCFunctionParameter();
            writtenParam.Name = "written";
            writtenParam.Type = IviCPrimitiveType.Int64;
            writtenParam.Direction = ParameterDirection.Out;
            writtenParam.ParentFunction = func;
            writtenParam.HelpSummary =
             HelpSummaries.IviCWriteBytesMethodParam_written;
            var valueParam = new IviCFunctionParameter();
            valueParam.Name = "value";
            // Unlike ReadBytes, the value parameter keeps its default direction because it
            // supplies data.
            valueParam.Type = IviCPrimitiveType.Byte;
            valueParam.IsArray = true;
            valueParam.ParentFunction = func;
            valueParam.BufferSizeParameter = sizeParam;
            valueParam.ActualSizeParameter = writtenParam;
            valueParam.HelpSummary =
             HelpSummaries.IviCWriteBytesMethodParam_value;
            func.Parameters.Add( sizeParam );
            func.Parameters.Add( valueParam );
            func.Parameters.Add( writtenParam );
            return func;
        }

        /// <summary>
        /// Adds synthesized placeholder core interfaces and classes to
        /// the driver assembly.
        /// </summary>
        [ SuppressMessage( "Microsoft.Design",
         "CA1062:Validate arguments of public methods" ) ]
        private static void SetDefaultInherentIviValues(
         IviNetDriver d )
        {
            //
            // Add IVI-NET core interfaces and classes that the New Driver Wizard uses
            // for intermediate calculations.
            //
            var coreInterface = new IviNetInterface();
            coreInterface.Assembly = d.IviNet.Assembly;
            // The interface and several classes share the base name "IIviDriverCore" in the same
            // namespace. They are told apart by object reference, not by name, so a type that
            // repeats a name is held only as a base class: the assembly's lists (which the type
            // cache and the saved design key by name) hold the first type of each name. A saved
            // design thus gives IIviDriverCoreProperties a base class that it names like the
            // interface, and XmlImporter cannot read that design back.
            coreInterface.BaseName = "IIviDriverCore";
            coreInterface.Namespace = "IviDriverCore";
            d.IviNet.Assembly.Interfaces.Add( coreInterface );

            var coreClassBase = new IviNetClass();
            coreClassBase.Assembly = d.IviNet.Assembly;
            coreClassBase.BaseName = "IIviDriverCore";
            coreClassBase.BaseClass = IviNetPrimitiveType.Object;
            coreClassBase.Namespace = "IviDriverCore";
            coreClassBase.BaseInterfaces.Add( coreInterface );

            var coreClass = new IviNetClass();
            coreClass.Assembly = d.IviNet.Assembly;
            coreClass.BaseName = "IIviDriverCore";
            coreClass.BaseClass = coreClassBase;
            coreClass.Namespace = "IviDriverCore";

            var coreClassProperties = new IviNetClass();
            coreClassProperties.Assembly = d.IviNet.Assembly;
            coreClassProperties.BaseName = "IIviDriverCoreProperties";
            coreClassProperties.BaseClass = coreClassBase;
            coreClassProperties.Namespace = "IviDriverCore";
            d.IviNet.Assembly.Classes.Add( coreClassProperties );

            var coreClassPropertiesImplementation = new IviNetClass();
            coreClassPropertiesImplementation.Assembly = d.IviNet.Assembly;
            coreClassPropertiesImplementation.BaseName = "IIviDriverCoreProperties";
            coreClassPropertiesImplementation.BaseClass = coreClassBase;
            coreClassPropertiesImplementation.Namespace = "IviDriverCore";

            // Only this class uses the constructor that takes a name. It sets BaseName to the same
            // value again below.
            var coreClassMethods = new IviNetClass(
             "IIviDriverCoreMethods" );
            coreClassMethods.Assembly = d.IviNet.Assembly;
            coreClassMethods.BaseName = "IIviDriverCoreMethods";
            coreClassMethods.BaseClass = coreClassPropertiesImplementation;
            coreClassMethods.Namespace = "IviDriverCore";
            d.IviNet.Assembly.Classes.Add( coreClassMethods );

            var coreInterfaceMembers = new IviNetInterface();
            coreInterfaceMembers.Assembly = d.IviNet.Assembly;
            coreInterfaceMembers.BaseName = "IIviDriverCoreMembers";
            // The members interface lives in its own namespace, "IviDriverCore.Members".
            coreInterfaceMembers.Namespace = "IviDriverCore.Members";
            d.IviNet.Assembly.Interfaces.Add( coreInterfaceMembers );
        }
    }
}

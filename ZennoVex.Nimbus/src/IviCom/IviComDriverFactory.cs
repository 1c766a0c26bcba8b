/*
 * Builds a new in-memory driver model for an instrument from setup choices: an IVI-COM type
 * library with a root class, a primary interface and an error-code enum, plus an optional IVI-C
 * library and optional direct-I/O members. CreateDriver drives the whole build. It fills in
 * identity and type-library settings, adds inherent and user-selected instrument classes, and
 * then, when asked, calls CreateSystemInterface followed by CreateDirectIOMethodsAndProperties.
 * Last, it sets simulation defaults and picks the primary class for the Matlab wrapper. The
 * Create*Attribute and Create*Function helpers return IVI-C objects that are not attached to
 * anything, and the caller links them and adds them to a branch. Several steps look up items by
 * name, so they must run after the steps that add those items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.Properties;
using ZennoVex.Utility;


namespace ZennoVex.Nimbus.IviCom
   {
   /// <summary>
   /// Stateless helpers. All state lives in the IviComDriver object that is passed in or returned,
   /// so each call works only on that object.
   /// </summary>
   public static class IviComDriverFactory
      {
      /// <summary>
      /// Returns a fully assembled driver; nothing is added to any outside list. The main ordering
      /// rule: lookups in ReferencedTypeLibraries and LXI setup only work after
      /// AddInherentCapabilities has run. Direct I/O must follow instrument-class addition.
      /// Simulation defaults and Int64 trimming must come after every interface and attribute
      /// exists, or later additions would miss them.
      /// </summary>
      public static IviComDriver CreateDriver( string newProjectName,
                                               string instrumentModel,
                                               string driverVendor,
                                               string instrumentManufacturer,
                                               string assemblyNamePrefix,
                                               bool createIviCWrapper,
                                               string iviCPrefix,
                                               bool createMatlabWrapper,
                                               IOProvider ioProvider,
                                               bool generateDirectIO,
                                               LxiCapabilities lxiCapabilities,
                                               string[] instrClassNames,
                                               string iviCInstrClassName,
                                               string matlabPrimaryInstrClass )
         {
         // Every string argument and the class-name array are checked for null, but empty strings
         // are accepted. The enum and bool arguments are not checked.
         if( newProjectName == null )
            throw new ArgumentNullException( "newProjectName" );
         if( instrumentModel == null )
            throw new ArgumentNullException( "instrumentModel" );
         if( driverVendor == null )
            throw new ArgumentNullException( "driverVendor" );
         if( instrumentManufacturer == null )
            throw new ArgumentNullException( "instrumentManufacturer" );
         if( assemblyNamePrefix == null )
            throw new ArgumentNullException( "assemblyNamePrefix" );
         if( iviCPrefix == null )
            throw new ArgumentNullException( "iviCPrefix" );
         if( instrClassNames == null )
            throw new ArgumentNullException( "instrClassNames" );
         if( iviCInstrClassName == null )
            throw new ArgumentNullException( "iviCInstrClassName" );
         if( matlabPrimaryInstrClass == null )
            throw new ArgumentNullException( "matlabPrimaryInstrClass" );


         // Initialize driver object
         IviComDriver driver = new IviComDriver();
         // The project name feeds many derived names below. For "Foo" these are "IFoo",
         // "FooErrors" style names, "FooRoot", "Foo.dll" and the upper-cased error prefix "FOO".
         driver.Name = newProjectName;
         // The driver starts with a single family under the default family name. That family holds
         // only the given model, which is also made the default model on the next line.
         driver.InstrumentFamilies.Add( new InstrumentFamily( Resources.IterateInstruments_DefaultFamilyName, new[] { instrumentModel } ) );
         driver.DefaultInstrumentModel = instrumentModel;
         driver.Vendor = driverVendor;
         driver.InstrumentManufacturer = instrumentManufacturer;
         driver.Copyright = String.Format( Resources.GeneralUi_DefaultValue_Copyright, DateTime.Now.Year, driverVendor );

         // Now initialize IVI-COM-specific part
         driver.IviCom = new IviComInfo( driver );
         driver.IviCom.IOProvider = ioProvider;
         driver.IviCom.Description = Resources.IviComInfo_DefaultValue_DriverDescriptionPrefix + newProjectName;
         // Every new driver starts at version 0.1.0.0. The next two lines copy its major and minor
         // parts into the type library version, giving 0 and 1.
         driver.IviCom.Version = new Version( 0, 1, 0, 0 );
         // The type library version is taken from the driver version, so these lines must stay
         // after the version assignment.
         driver.IviCom.TypeLib.VersionMajor = driver.IviCom.Version.Major;
         driver.IviCom.TypeLib.VersionMinor = driver.IviCom.Version.Minor;
         // The type library file name defaults to the project name, for example "Foo" gives
         // "Foo.dll". It is replaced by the C prefix when a C wrapper is created. The library is
         // named "FooRoot", the name by which the class "Foo" below is the root class.
         driver.IviCom.TypeLib.Name = newProjectName + "Root";
         // This may be overwritten at the IVI-C step below. With a C wrapper and prefix "AbC", the
         // file name becomes "AbC.dll" instead of "Foo.dll".
         driver.IviCom.TypeLib.FileName = newProjectName + ".dll";
         // The help summary format gets the project name and the 0/1 version numbers. It must be
         // built after the version fields are set.
         driver.IviCom.TypeLib.HelpSummary = String.Format( Resources.IviComTypeLibrary_DefaultHelpSummary, newProjectName, driver.IviCom.TypeLib.VersionMajor, driver.IviCom.TypeLib.VersionMinor );
         // Help context ids come from the type library. Each item created below requests its own
         // id through GetUniqueHelpContextId instead of using a fixed number.
         driver.IviCom.TypeLib.HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId();
         // The namespace is formatted from the assembly prefix and the project name. The assembly
         // name reuses it as is, and the assembly file name is that same string plus ".dll".
         driver.IviCom.TypeLib.Namespace = String.Format( Resources.IviComDriverFactory_CreateDriver_ObjectModelNamespace, assemblyNamePrefix, newProjectName );
         driver.IviCom.TypeLib.AssemblyName = driver.IviCom.TypeLib.Namespace;
         driver.IviCom.TypeLib.AssemblyFileName = driver.IviCom.TypeLib.AssemblyName + ".dll";

         // The error and warning code bases come from constants on IviComTypeLibrary, so the enum
         // filled by AddStandardErrors below starts from these bases.
         driver.IviCom.TypeLib.ErrorCodeBase = IviComTypeLibrary.SpecificDriverErrorCodeBase;
         driver.IviCom.TypeLib.WarningCodeBase = IviComTypeLibrary.SpecificDriverWarningCodeBase;

         // Add instrument-class capabilities
         var driverType = DriverTypes.IviCom;
         // driverType is a flag set. It carries IviCom alone, or IviCom|IviC when a C wrapper is
         // wanted. It drives the inherent-capability and LXI steps below.
         if( createIviCWrapper )
            {
            // Only this branch creates driver.IviC. Every later "driver.IviC != null" test
            // therefore means the caller asked for a C wrapper.
            driverType |= DriverTypes.IviC;
            driver.IviC = new IviCInfo( driver );
            // The C prefix is stored here and then reused on the line that renames the COM DLL.
            driver.IviC.Library.Prefix = iviCPrefix;
            // The IVI-C root node is shown under the project name, matching the COM class name.
            driver.IviC.Library.RootNode.DisplayName = newProjectName;
            driver.IviC.Library.AttributeIdBase = IviCLibrary.SpecificDriverAttributeIdBase;
            driver.IviC.Library.ErrorCodeBase = IviCLibrary.SpecificDriverErrorCodeBase;
            driver.IviC.Library.WarningCodeBase = IviCLibrary.SpecificDriverWarningCodeBase;
            // This overrides the default "<project>.dll" set above, so the COM DLL is named after
            // the C prefix.
            driver.IviCom.TypeLib.FileName = driver.IviC.Library.Prefix + ".dll";
            }
         // This only records the flag. The primary class for the wrapper is chosen near the end,
         // after instrument classes exist.
         driver.IviCom.MatlabWrapperEnabled = createMatlabWrapper;

         // The primary interface is "I" plus the project name, for example "IFoo". It is the
         // default interface of the root class created below.
         var primaryInterface = new IviComInterface
         {
         Name = "I" + newProjectName,
         TypeLibrary = driver.IviCom.TypeLib,
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // The help summary is formatted after construction because it needs the interface Name
         // that was just set.
         primaryInterface.HelpSummary = String.Format( Resources.IviComDriverFactory_CreateDriver_PrimaryInterfaceHelpSummary, primaryInterface.Name );
         driver.IviCom.TypeLib.Interfaces.Add( primaryInterface );

         // Create enum for error and warning codes, and add standard error codes
         var errCodesEnum = new IviComEnum
         {
         TypeLibrary = driver.IviCom.TypeLib,
         Name = newProjectName + "ErrorCodes",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // The enum is assigned to the type library before AddStandardErrors. The standard codes
         // are then named with the upper-cased project name, for example "FOO".
         driver.IviCom.TypeLib.ErrorAndWarningCodesEnum = errCodesEnum;
         // ToUpperInvariant gives the same upper-casing whatever the current culture, so "Foo"
         // always gives "FOO".
         IviComDriver.AddStandardErrors( driver, errCodesEnum, newProjectName.ToUpperInvariant() );

         // A fresh random Guid is made on every call, so two drivers built with identical
         // arguments still get distinct class ids. The ProgId comes from a resource format applied
         // to the project name.
         var comClass = new IviComClass
         {
         Guid = Guid.NewGuid(),
         ProgId = String.Format( Resources.IviComDriverFactory_CreateDriver_ClassProgId, newProjectName ),
         Name = newProjectName,
         DefaultInterface = primaryInterface,
         TypeLibrary = driver.IviCom.TypeLib,
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // The root class lists the primary interface as a base interface. Later steps may add the
         // system interface, or remove the instrument-base interface, from this same list.
         comClass.BaseInterfaces.Add( primaryInterface );
         // Adding the class to the type library here lets the inherent-capability step on the
         // following lines find it.
         driver.IviCom.TypeLib.Classes.Add( comClass );

         // Add standard instrument class capabilities -- always add IviDriverOperation
         // and add extra ones as needed
         InstrumentClassUtility.AddInherentCapabilities( driver, driverType );

         // Get needed references
         var iviDriverOperationTypeLib = driver.IviCom.TypeLib.ReferencedTypeLibraries[InstrumentClassUtility.IviDriverOperationClassName];
         // This indexer lookup depends on AddInherentCapabilities having added the
         // driver-operation type library just above. Moving it earlier would break the lookup. The
         // primary interface then inherits from the driver-operation interface.
         primaryInterface.BaseInterface = iviDriverOperationTypeLib.Interfaces[InstrumentClassUtility.IviDriverOperationInterfaceName];
         // This is kept only to compare against the class's base interfaces on the next lines.
         var iviInstrumentBaseInterface = iviDriverOperationTypeLib.Interfaces[InstrumentClassUtility.IviInstrumentBaseInterfaceName];


         // Configure interface(s) -- Only the primary interface gets inherent IVI driver capabilities
         if( comClass.BaseInterfaces.Contains( iviInstrumentBaseInterface ) )
            comClass.BaseInterfaces.Remove( iviInstrumentBaseInterface );
         // Remove class-level capabilities that IVI-C classes don't support
         if( driver.IviC != null )
            driver.RemoveIviCClassDriverAttributes();
         // Set capabilities that need to be set AFTER IVI-COM instrument classes are created such
         // that the appropriate interfaces can be looked up by name
         if( lxiCapabilities != LxiCapabilities.None )
            InstrumentClassUtility.SetLxiComplianceLevel( driver, driverType, lxiCapabilities );

         // Add non-inherent instrument-class capabilities based on user selection.  Note that
         // IviDriverOperation doesn't need explicit inclusion because it is inherent.
         foreach( var instrClassName in instrClassNames )
            {
            // driverType is reset on each pass, so only the one class named by iviCInstrClassName
            // also gets IVI-C support. For example, with {"A","B"}, a C wrapper and
            // iviCInstrClassName "B", A gets IviCom and B gets IviCom|IviC.
            driverType = DriverTypes.IviCom;
            // The name match is an exact string comparison. When no C wrapper exists, every class
            // gets IviCom only, even if its name matches.
            if( ( driver.IviC != null ) && ( instrClassName == iviCInstrClassName ) )
               driverType |= DriverTypes.IviC;
            // Classes are added in array order. An empty array adds none, leaving only the
            // inherent capabilities.
            InstrumentClassUtility.AddInstrumentClass( driver, instrClassName, driverType );
            }


         // Set up IO interface, if requested.  Has to happen after
         // instrument-class capabilities are added such that references to overridder
         // properties exist and after IVI-COM and IVI-C references are added.
         if( generateDirectIO )
            {
            // These are filled by CreateSystemInterface. systemBranch stays null when there is no
            // IVI-C library, and CreateDirectIOMethodsAndProperties then skips its IVI-C part.
            IviComInterface systemIntf;
            IviCBranchNode systemBranch;
            // This must run before the direct-I/O call, because that call adds its members to the
            // interface and branch made here.
            CreateSystemInterface( driver, out systemIntf, out systemBranch );
            CreateDirectIOMethodsAndProperties( driver, systemIntf, systemBranch );
            // Add system interface to primary interface as a base interface
            comClass.BaseInterfaces.Add( systemIntf );
            }


         // Configure simulation...ALWAYS set everything to inherit regardless of
         // the generator setting.
         foreach( var prop in driver.IviCom.TypeLib.Classes
                                .Where( c => c.IsRootClass ||
                                             c.IsRepCapClass )
                                .SelectMany( c => c.BaseInterfaces
                                .Where( i => !i.Name.StartsWith( InstrumentClassUtility.IviDriverOperationInterfaceName ) &&
                                             i.Name != InstrumentClassUtility.IviInstrumentBaseInterfaceName ) )
                                .SelectMany( i => i.Properties )
                                .Where( p => p.CanSimulate ) )
            {
            // The query takes properties from root and rep-cap classes only. It skips base
            // interfaces whose names start with the driver-operation interface name or equal the
            // instrument-base name, and keeps only properties that can simulate. Writable
            // properties replay the last value set; read-only ones return a fixed value.
            prop.Simulation.Style = prop.IsWritable ? SimulationStyle.LastValueSet : SimulationStyle.FixedValue;
            // Clearing first leaves exactly one entry in the map, so any data set while the
            // classes were being added is discarded.
            prop.Simulation.DataMap.Clear();
            // The single value is the factory default for the property, computed from the property
            // itself by DriverBase.
            prop.Simulation.DataMap.Add( String.Empty, new SimulationData { Value = DriverBase.GetFactoryDefaultValueForSimulatedProperty( prop ) } );
            }


         // Remove extra Int64 attribute accessors if the IVI-C driver doesn't contain
         // any Int64 attributes
         if( ( driver.IviC != null ) &&
             !driver.IviC.Library.ContainsAnyInt64Attributes() )
            driver.IviC.Library.RemoveInt64AttributeAccessors();


         // Configure Matlab setting if requested.  IviDriverOperation will remain
         // the primary instr class if it is in the primary match set.  Matlab configurator
         // already enforces that the IviDriverOperation class cannot be removed from the
         // primary instrument class match set, which ensures that the IviDriverOperation
         // class will remain in the match set.  But force IviDriverOperation to be primary
         // if it was the user-chosen instrument class.
         if( driver.IviCom.MatlabWrapperEnabled &&
             matlabPrimaryInstrClass.Any() )
            {
            // This runs only when the wrapper is enabled and the class name has at least one
            // character, since Any on a string tests for characters. The search is an exact,
            // case-sensitive name match, and the first match wins. With no match,
            // MatlabPrimaryInstrumentClass is left as the earlier steps set it.
            foreach( var instrCls in driver.IviInstrumentClasses )
               {
               if( instrCls.Name == matlabPrimaryInstrClass )
                  {
                  driver.IviCom.MatlabPrimaryInstrumentClass = instrCls;
                  break;
                  }
               }
            }


         // The returned driver owns every object created above, including the IVI-C library when a
         // C wrapper was requested.
         return driver;
         }


      /// <summary>
      /// Adds an empty system interface to the type library and a read-only reference property to
      /// it on the root interface. When an IVI-C library exists, it also adds a matching "System"
      /// branch under the IVI-C root node. Both are returned through out parameters for the caller
      /// to fill.
      /// </summary>
      public static void CreateSystemInterface( IviComDriver driver, out IviComInterface systemIntf, out IviCBranchNode systemBranch )
         {
         if( driver == null )
            throw new ArgumentNullException( "driver" );

         // Out parameters must be assigned on every path. Null here tells later code that there is
         // no IVI-C branch.
         systemBranch = null;
         // The name is built from "I", the type-name prefix and "System", and is made unique
         // within the type library. If that name is already taken, GetUniqueInterfaceName decides
         // the final name.
         systemIntf = new IviComInterface
         {
         Name = driver.IviCom.TypeLib.GetUniqueInterfaceName( "I" + driver.IviCom.TypeLib.TypeNamePrefix + "System" ),
         TypeLibrary = driver.IviCom.TypeLib,
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         systemIntf.HelpSummary = String.Format( Resources.IviComDriverFactory_CreateDriver_PrimaryInterfaceHelpSummary, systemIntf.Name );
         // Adding the interface before the reference property lets the property's Type point at an
         // interface that is already registered.
         driver.IviCom.TypeLib.Interfaces.Add( systemIntf );

         // Create instrument-model-specific interface reference property
         var rootIntf = driver.IviCom.TypeLib.RootInterface;
         // The property name is made unique on the root interface, starting from "System", and its
         // type is the new system interface, so clients reach the system members through it.
         var systemIntfRefProp = new IviComProperty
         {
         Name = rootIntf.GetUniquePropertyName( "System" ),
         Interface = rootIntf,
         Type = systemIntf,
         Access = PropertyAccess.ReadOnly,
         HelpSummary = String.Format( HelpSummaries.IviComInterfaceReferenceProperty, systemIntf.Name ),
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         rootIntf.Properties.Add( systemIntfRefProp );

         // IVI-C specific part
         if( driver.IviC != null )
            {
            // The display name is made unique among the root node's children. The branch points
            // back at both its parent and the library.
            systemBranch = new IviCBranchNode
            {
            DisplayName = driver.IviC.Library.RootNode.GetUniqueDisplayName( "System" ),
            ParentBranch = driver.IviC.Library.RootNode,
            Library = driver.IviC.Library
            };
            driver.IviC.Library.RootNode.Branches.Add( systemBranch );
            }
         }


      /// <summary>
      /// Fills the system interface with the timeout, session, read and write members. When both an
      /// IVI-C library and a branch exist, it also builds matching IVI-C attributes and functions
      /// and links each pair both ways. systemBranch may be null, and the IVI-C part is then
      /// skipped.
      /// </summary>
      public static void CreateDirectIOMethodsAndProperties( IviComDriver driver, IviComInterface systemIntf, IviCBranchNode systemBranch )
         {
         if( driver == null )
            throw new ArgumentNullException( "driver" );
         if( systemIntf == null )
            throw new ArgumentNullException( "systemIntf" );


         // Read/write timeout property
         var timeoutProp = new IviComProperty
         {
         Name = systemIntf.GetUniquePropertyName( "IOTimeoutMilliseconds" ),
         Interface = systemIntf,
         Type = IviComPrimitiveType.Int32,
         Access = PropertyAccess.ReadWrite,
         HelpSummary = "This property sets the I/O timeout value in milliseconds. The I/O timeout value is the " +
                       "maximum length of time the driver will wait to transmit or receive data with the instrument " +
                       "before returning an error.",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // The timeout property is always added. Its IVI-C counterpart is linked further down.
         systemIntf.Properties.Add( timeoutProp );

         // IO session property and reference, if user chose VISA
         IviComProperty ioSessionProp = null;
         // The session member depends on the I/O provider. The VisaCom path imports that library
         // and exposes its formatted-I/O interface, while any other provider gets a numeric handle
         // property.
         if( driver.IviCom.IOProvider == IOProvider.VisaCom )
            {
            // The library is imported from a fixed path and added as a reference, so the system
            // interface can use one of its interfaces as a property type.
            var visaTypeLib = IviComTypeLibraryImporter.Import( VisaPaths.VisaComGlobalResourceManagerPath );
            driver.IviCom.TypeLib.ReferencedTypeLibraries.Add( visaTypeLib );
            // If no interface with that exact name is found, no IOSession property is added and
            // nothing signals it.
            var visaIntf = visaTypeLib.Interfaces.FirstOrDefault( i => i.Name == "IVisaFormattedIO" );
            if( visaIntf != null )
               {
               var visaIntfProp = new IviComProperty
               {
               Name = systemIntf.GetUniquePropertyName( "IOSession" ),
               Interface = systemIntf,
               Type = visaIntf,
               Access = PropertyAccess.ReadOnly,
               HelpSummary = String.Format( HelpSummaries.IviComInterfaceReferenceProperty, visaIntf.Name ),
               HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
               };
               // ioSessionProp stays null on this path. That is what the IVI-C part below checks.
               systemIntf.Properties.Add( visaIntfProp );
               }
            }
         // If user chose Auto, then provide IOSessionHandle and add it
         // to the IVI-C patterns
         else
            {
            // IO session handle
            ioSessionProp = new IviComProperty
            {
            Name = systemIntf.GetUniquePropertyName( "IOSessionHandle" ),
            Interface = systemIntf,
            Type = IviComPrimitiveType.UInt32,
            Access = PropertyAccess.ReadOnly,
            HelpSummary = "This property returns the IOSessionHandle for this instrument session. " +
                          "The value is equal to the IOSignature expected by the Auto architecture.",
            HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
            };
            // This is the property that the IVI-C session attribute is linked to later.
            systemIntf.Properties.Add( ioSessionProp );
            }

         // ReadBytes method
         var readBytesMethod = new IviComMethod
         {
         Name = systemIntf.GetUniqueMethodName( "ReadBytes" ),
         Interface = systemIntf,
         ReturnValueType = IviComPrimitiveType.Byte,
         ReturnValueIsArray = true,
         ReturnValueHelpSummary = "On success, this method returns an array of bytes " +
                                  "containing the read response. On failure, an exception is thrown.",
         HelpSummary = "This method reads synchronously the specified number of bytes " +
                       "or until the termination delimiter is encountered " +
                       "from the instrument.",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // Each method name is made unique on the system interface before it is added, so
         // rerunning this on the same interface gives suffixed names.
         systemIntf.Methods.Add( readBytesMethod );

         // ReadString method
         var readStringMethod = new IviComMethod
         {
         Name = systemIntf.GetUniqueMethodName( "ReadString" ),
         Interface = systemIntf,
         ReturnValueType = IviComPrimitiveType.String,
         ReturnValueHelpSummary = "On success, this method returns the string " +
                                  "containing the read response. On failure, an exception is thrown.",
         HelpSummary = "This method reads synchronously a response string from the instrument.",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         systemIntf.Methods.Add( readStringMethod );

         // WriteBytes method
         var writeBytesMethod = new IviComMethod
         {
         Name = systemIntf.GetUniqueMethodName( "WriteBytes" ),
         Interface = systemIntf,
         ReturnValueType = IviComPrimitiveType.Int64,
         ReturnValueHelpSummary = "On success, this method returns the number of bytes written to the instrument. " +
                                  "On failure, an exception is thrown.",
         HelpSummary = "This method writes synchronously the specified stream of bytes to the instrument.",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         // The COM parameter is a byte array. It is linked to the IVI-C ValArray parameter further
         // down.
         var bytesParam = new IviComParameter
         {
         Name = "bytes",
         ParentMethodOrProperty = writeBytesMethod,
         Direction = ParameterDirection.In,
         Type = IviComPrimitiveType.Byte,
         IsArray = true,
         HelpSummary = "The stream of bytes to be written to the instrument."
         };
         writeBytesMethod.Parameters.Add( bytesParam );
         systemIntf.Methods.Add( writeBytesMethod );

         // WriteString method
         var writeStringMethod = new IviComMethod
         {
         Name = systemIntf.GetUniqueMethodName( "WriteString" ),
         Interface = systemIntf,
         HelpSummary = "This method writes synchronously the specified ASCII string to the instrument.",
         HelpContextId = driver.IviCom.TypeLib.GetUniqueHelpContextId()
         };
         var strParam = new IviComParameter
         {
         Name = "str",
         ParentMethodOrProperty = writeStringMethod,
         Direction = ParameterDirection.In,
         Type = IviComPrimitiveType.String,
         HelpSummary = "The ASCII string to be written to the instrument."
         };
         writeStringMethod.Parameters.Add( strParam );
         systemIntf.Methods.Add( writeStringMethod );

         // IVI-C specific part
         if( ( driver.IviC != null ) &&
             ( systemBranch != null ) )
            {
            // VISA has it's own session attribute; only do the rest for "Auto"
            if( driver.IviCom.IOProvider != IOProvider.VisaCom )
               {
               // The session attribute exists only for non-VisaCom providers. It is created by the
               // helper below and added to the branch only after its implementation style is set.
               var sessionAttr = CreateIOSessionAttribute( systemBranch );
               // If there is an IO session handle property, then mark this attribute
               // automatic
               if( ioSessionProp != null )
                  {
                  // The link is set in both directions, so either side can find its partner.
                  ioSessionProp.IviCAttribute = sessionAttr;
                  sessionAttr.IviComProperty = ioSessionProp;
                  sessionAttr.ImplementationStyle = ImplementationStyle.Automatic;
                  }
               // Otherwise, mark it as manual, so user can write their own
               // getter
               else
                  {
                  // Implementation style Manual means a getter must be written by hand.
                  sessionAttr.ImplementationStyle = ImplementationStyle.Manual;
                  }
               systemBranch.Attributes.Add( sessionAttr );
               }
            // The timeout attribute is created whatever the provider is, and is paired with the
            // timeout property both ways.
            var timeoutAttr = CreateIOTimeoutAttribute( systemBranch );
            timeoutProp.IviCAttribute = timeoutAttr;
            timeoutAttr.IviComProperty = timeoutProp;
            timeoutAttr.ImplementationStyle = ImplementationStyle.Automatic;
            systemBranch.Attributes.Add( timeoutAttr );

            // ReadBytes
            var readBytesFunc = CreateReadBytesFunction( systemBranch );
            readBytesMethod.IviCFunction = readBytesFunc;
            readBytesMethod.ReturnValueIviCParameter = readBytesFunc.Parameters.Single( p => p.IsArray );
            readBytesFunc.IviComMethodOrProperty = readBytesMethod;
            // With VisaCom the function is Automatic; for any other provider it stays Manual and
            // needs hand-written code.
            readBytesFunc.ImplementationStyle = driver.IviCom.IOProvider == IOProvider.VisaCom ? ImplementationStyle.Automatic : ImplementationStyle.Manual;
            systemBranch.Functions.Add( readBytesFunc );

            // WriteBytes function
            var writeBytesFunc = CreateWriteBytesFunction( systemBranch );
            writeBytesMethod.IviCFunction = writeBytesFunc;
            // The COM return count is matched to ActualNumBytes, the only parameter the helper
            // marks Out.
            writeBytesMethod.ReturnValueIviCParameter = writeBytesFunc.Parameters.Single( p => p.Direction == ParameterDirection.Out );
            writeBytesFunc.IviComMethodOrProperty = writeBytesMethod;
            writeBytesFunc.ImplementationStyle = driver.IviCom.IOProvider == IOProvider.VisaCom ? ImplementationStyle.Automatic : ImplementationStyle.Manual;
            // This finds the IVI-C ValArray parameter and links it to the COM bytes parameter in
            // both directions.
            bytesParam.IviCParameter = writeBytesFunc.Parameters.Single( p => p.IsArray );
            bytesParam.IviCParameter.IviComParameter = bytesParam;
            systemBranch.Functions.Add( writeBytesFunc );
            }
         }


      /// <summary>
      /// Returns a new read-only session attribute without adding it to the branch; the caller must
      /// do that. The name is unique within the library, the display name is unique within the
      /// branch, and the id offset comes from the library.
      /// </summary>
      public static IviCAttribute CreateIOSessionAttribute( IviCBranchNode parentBranch )
         {
         if( parentBranch == null )
            throw new ArgumentNullException( "parentBranch" );

         return new IviCAttribute
         {
         Name = parentBranch.Library.GetUniqueAttributeName( "IOSessionHandle" ),
         DisplayName = parentBranch.GetUniqueDisplayName( "IOSessionHandle" ),
         Library = parentBranch.Library,
         ParentBranch = parentBranch,
         Access = PropertyAccess.ReadOnly,
         Type = IviCPrimitiveType.Session,
         AttributeIdOffset = parentBranch.Library.GetUniqueSpecificAttributeIdOffset(),
         HelpSummary = "This attribute represents the I/O session handle, and is values are equal " +
                       "to the IOSignature value expected by the Auto architecture."
         };
         }


      /// <summary>
      /// Like the session helper, this returns an unattached attribute. The attribute Name starts
      /// from "IOTimeout", while the display name starts from "IOTimeoutMilliseconds".
      /// </summary>
      public static IviCAttribute CreateIOTimeoutAttribute( IviCBranchNode parentBranch )
         {
         if( parentBranch == null )
            throw new ArgumentNullException( "parentBranch" );

         return new IviCAttribute
         {
         Name = parentBranch.Library.GetUniqueAttributeName( "IOTimeout" ),
         DisplayName = parentBranch.GetUniqueDisplayName( "IOTimeoutMilliseconds" ),
         Library = parentBranch.Library,
         ParentBranch = parentBranch,
         Access = PropertyAccess.ReadWrite,
         Type = IviCPrimitiveType.Int32,
         AttributeIdOffset = parentBranch.Library.GetUniqueSpecificAttributeIdOffset(),
         HelpSummary = "This attribute sets the I/O timeout value in milliseconds. The I/O timeout value is the " +
                       "maximum length of time the driver will wait to transmit or receive data with the instrument " +
                       "before returning an error."
         };
         }


      /// <summary>
      /// Builds the IVI-C read function with a fixed parameter order: session handle, MaxNumBytes,
      /// ValArray, ActualNumBytes. The function is returned without being added to the branch, and
      /// it starts as Manual so the caller can change the style.
      /// </summary>
      public static IviCFunction CreateReadBytesFunction( IviCBranchNode parentBranch )
         {
         if( parentBranch == null )
            throw new ArgumentNullException( "parentBranch" );

         var func = new IviCFunction
         {
         Name = parentBranch.Library.GetUniqueFunctionName( "ReadBytes" ),
         DisplayName = parentBranch.GetUniqueDisplayName( "ReadBytes" ),
         Library = parentBranch.Library,
         ParentBranch = parentBranch,
         ImplementationStyle = ImplementationStyle.Manual,
         HelpSummary = "This method reads synchronously the specified number of bytes " +
                       "or until the termination delimiter is encountered " +
                       "from the instrument."
         };

         // Create parameter objects for each parameter that IVI-C function will contain
         var handleParam = IviCFunctionParameter.CreateSessionParameter( func );
         // The session handle is added first, so it leads the parameter list.
         func.Parameters.Add( handleParam );
         // MaxNumBytes does not set Direction. It is the caller-supplied buffer size that ValArray
         // refers to.
         var bufSizeParam = new IviCFunctionParameter
         {
         Name = "MaxNumBytes",
         Type = IviCPrimitiveType.Int64,
         ParentFunction = func,
         HelpSummary = "The size of the pre-allocated array of bytes specified by the " +
                       "the ValArray parameter. This value must be at least one to read the termination delimiter."
         };
         var actSizeParam = new IviCFunctionParameter
         {
         Name = "ActualNumBytes",
         Type = IviCPrimitiveType.Int64,
         Direction = ParameterDirection.Out,
         ParentFunction = func,
         HelpSummary = "The actual number of bytes read and returned in the ValArray parameter."
         };
         // ValArray names its buffer-size and actual-size parameters, so both must be constructed
         // before it.
         var byteArrayParam = new IviCFunctionParameter
         {
         Name = "ValArray",
         Type = IviCPrimitiveType.Byte,
         Direction = ParameterDirection.Out,
         IsArray = true,
         ParentFunction = func,
         BufferSizeParameter = bufSizeParam,
         ActualSizeParameter = actSizeParam,
         HelpSummary = "A pre-allocated array of bytes, which will hold the read response from the instrument."
         };
         // The Add order, not the order of construction, sets the parameter order, and it places
         // ValArray between the two sizes.
         func.Parameters.Add( bufSizeParam );
         func.Parameters.Add( byteArrayParam );
         func.Parameters.Add( actSizeParam );

         return func;
         }


      /// <summary>
      /// Builds the IVI-C write function with the same parameter layout as the read function. Only
      /// NumBytes is an input, and only ActualNumBytes is marked Out. The function is returned
      /// without being added to the branch.
      /// </summary>
      public static IviCFunction CreateWriteBytesFunction( IviCBranchNode parentBranch )
         {
         if( parentBranch == null )
            throw new ArgumentNullException( "parentBranch" );

         // Create function object
         var func = new IviCFunction
         {
         Name = parentBranch.Library.GetUniqueFunctionName( "WriteBytes" ),
         DisplayName = parentBranch.GetUniqueDisplayName( "WriteBytes" ),
         Library = parentBranch.Library,
         ParentBranch = parentBranch,
         ImplementationStyle = ImplementationStyle.Manual,
         HelpSummary = "This method writes synchronously the specified stream of bytes to the instrument."
         };

         // Create parameter objects for each parameter that IVI-C function will contain
         var handleParam = IviCFunctionParameter.CreateSessionParameter( func );
         func.Parameters.Add( handleParam );
         // NumBytes gives the number of bytes in ValArray to write. ValArray refers to it as its
         // buffer size.
         var bufSizeParam = new IviCFunctionParameter
         {
         Name = "NumBytes",
         Type = IviCPrimitiveType.Int64,
         ParentFunction = func,
         HelpSummary = "The size of the array of bytes specified by the ValArray parameter."
         };
         var actSizeParam = new IviCFunctionParameter
         {
         Name = "ActualNumBytes",
         Type = IviCPrimitiveType.Int64,
         Direction = ParameterDirection.Out,
         ParentFunction = func,
         HelpSummary = "The actual number of bytes written to the instrument."
         };
         // Unlike the read version, ValArray sets no Direction, which leaves ActualNumBytes as the
         // only parameter marked Out.
         var byteArrayParam = new IviCFunctionParameter
         {
         Name = "ValArray",
         Type = IviCPrimitiveType.Byte,
         IsArray = true,
         ParentFunction = func,
         BufferSizeParameter = bufSizeParam,
         ActualSizeParameter = actSizeParam,
         HelpSummary = "The stream of bytes to be written to the instrument."
         };
         // The parameters are added in the same order as in the read function: handle, size,
         // array, actual count.
         func.Parameters.Add( bufSizeParam );
         func.Parameters.Add( byteArrayParam );
         func.Parameters.Add( actSizeParam );

         return func;
         }
      }
   }

/*
 * Builds a new IviC driver model from caller-supplied identity strings and fills it with default
 * metadata, capabilities and a starting source tree. CreateDriver checks its inputs, sets driver
 * and library properties, applies inherent capabilities, LXI level and an optional instrument
 * class, then adds an instrument-specific branch and, on request, a direct IO branch. Afterwards
 * it trims Int64 attribute accessors and seeds simulation data. CreateDirectIOBranch puts together
 * two attributes and two functions from the other public helpers, each of which draws its unique
 * names and ID offsets from the branch's Library, so that property must be set before they run.
 */
using System;
using System.Linq;

namespace ZennoVex.Nimbus.IviC
{
    public static class IviCDriverFactory
    {
        /// <summary>
        /// Display name of the branch that CreateDriver always adds under the library root node.
        /// </summary>
        public const string InstrumentSpecificRootNodeDefaultName = "Instrument Specific";

        /// <summary>
        /// Only the five identity strings are checked for null below, and empty strings pass. A
        /// null or empty instrClassName skips adding an instrument class, while ioProvider and
        /// lxiCapabilities are passed on as given.
        /// </summary>
        public static ZennoVex.Nimbus.IviC.IviCDriver CreateDriver(string projectName, string prefix,
            string instrumentModel, string driverVendor, string instrumentManufacturer,
            string instrClassName,
            IOProvider ioProvider, bool generateDirectIO, bool generateSimulationCode, LxiCapabilities lxiCapabilities)
        {
            if (projectName == null)
                throw new ArgumentNullException("projectName");
            if (prefix == null)
                throw new ArgumentNullException("prefix");
            if (instrumentModel == null)
                throw new ArgumentNullException("instrumentModel");
            if (driverVendor == null)
                throw new ArgumentNullException("driverVendor");
            if (instrumentManufacturer == null)
                throw new ArgumentNullException("instrumentManufacturer");
            
            ZennoVex.Nimbus.IviC.IviCDriver driver = new ZennoVex.Nimbus.IviC.IviCDriver();
            
            driver.Name = projectName;
            // The driver starts with one family, "Root Family", that lists only the given model,
            // and that model also becomes the default.
            driver.InstrumentFamilies.Add(new ZennoVex.Nimbus.InstrumentFamily("Root Family", new String[] { instrumentModel }));
            driver.DefaultInstrumentModel = instrumentModel;
            driver.Vendor = driverVendor;
            driver.InstrumentManufacturer = instrumentManufacturer;
            driver.Copyright = String.Format(
                "Copyright {0}, {1}\nAll Rights Reserved",
                DateTime.Now.Year, driverVendor);
            driver.GenerateSimulationCode = generateSimulationCode;
            // IviCInfo is built with a back-reference to the driver and assigned before anything
            // else is set through driver.IviC, since every later line goes through this property.
            driver.IviC = new ZennoVex.Nimbus.IviC.IviCInfo(driver);
            driver.IviC.IOProvider = ioProvider;

            driver.IviC.Description = "Class driver for " + projectName;
            // Every new driver starts at version 0.1.0.0.
            driver.IviC.Version = new Version(0, 1, 0, 0);
            driver.IviC.Library.Prefix = prefix;
            driver.IviC.Library.RootNode.DisplayName = projectName;
            // The specific-driver bases for attribute IDs, error codes and warning codes are set
            // before the standard errors are added and before this method creates any attribute.
            driver.IviC.Library.AttributeIdBase = IviCLibrary.SpecificDriverAttributeIdBase;
            driver.IviC.Library.ErrorCodeBase = IviCLibrary.SpecificDriverErrorCodeBase;
            driver.IviC.Library.WarningCodeBase = IviCLibrary.SpecificDriverWarningCodeBase;
            IviCDriver.AddStandardErrors(driver);

            // Inherent capabilities are added first, and then IviC class-driver attributes are
            // removed from the result. Only after that are the LXI compliance level and the
            // optional instrument class applied.
            InstrumentClassUtility.AddInherentCapabilities(driver, DriverTypes.IviC);
            driver.RemoveIviCClassDriverAttributes();
            InstrumentClassUtility.SetLxiComplianceLevel(driver, DriverTypes.IviC, lxiCapabilities);
            if (!String.IsNullOrEmpty(instrClassName))
                InstrumentClassUtility.AddInstrumentClass(driver, instrClassName, DriverTypes.IviC);           

            // Source tree
            var instSpecificNode = new ZennoVex.Nimbus.IviC.IviCBranchNode();
            instSpecificNode.DisplayName = ZennoVex.Nimbus.IviC.IviCDriverFactory.InstrumentSpecificRootNodeDefaultName;
            driver.IviC.Library.RootNode.Branches.Add(instSpecificNode);

            // Because it is added after the instrument-specific node, the direct IO branch becomes
            // the root's second branch.
            if (generateDirectIO)
                CreateDirectIOBranch(driver.IviC.Library);

            // This check runs after the direct IO attributes, if requested, have been added, so it
            // sees every attribute this method creates.
            if (!driver.IviC.Library.ContainsAnyInt64Attributes())
                driver.IviC.Library.RemoveInt64AttributeAccessors();

            // Only attributes with CanSimulate set are touched. Writable ones simulate the last
            // value set, read-only ones return a fixed value, and each attribute's data map is
            // cleared down to a single entry holding the factory default value.
            if (driver.GenerateSimulationCode)
                foreach (IviCAttribute attribute in driver.IviC.Library.GetAllAttributes().Where(attribute => attribute.CanSimulate))
                {
                    attribute.Simulation.Style = attribute.IsWritable ? ZennoVex.Nimbus.SimulationStyle.LastValueSet : ZennoVex.Nimbus.SimulationStyle.FixedValue;
                    attribute.Simulation.DataMap.Clear();
                    attribute.Simulation.DataMap.Add(String.Empty, new ZennoVex.Nimbus.SimulationData() { Value = ZennoVex.Nimbus.DriverBase.GetFactoryDefaultValueForSimulatedAttribute(attribute) });
                }           

            return driver;
        }

        /// <summary>
        /// The new branch is parented to the library root and appended to the root's branches.
        /// Library is set in the initializer because each Create helper reads parentBranch.Library
        /// for unique names and attribute ID offsets. Members are added one at a time, so each is
        /// already in the branch when the next is created.
        /// </summary>
        public static IviCBranchNode CreateDirectIOBranch(IviCLibrary library)
        {
            IviCBranchNode directIOBranch = new IviCBranchNode { DisplayName = "Direct IO", Library = library, ParentBranch = library.RootNode };
            directIOBranch.ParentBranch.Branches.Add(directIOBranch);
            directIOBranch.Attributes.Add(CreateIOSessionAttribute(directIOBranch));
            directIOBranch.Attributes.Add(CreateIOTimeoutAttribute(directIOBranch));
            directIOBranch.Functions.Add(CreateReadBytesFunction(directIOBranch));
            directIOBranch.Functions.Add(CreateWriteBytesFunction(directIOBranch));
            return directIOBranch;
        }

        /// <summary>
        /// Returns a read-only attribute of Session type with a library-unique name and ID offset.
        /// This method does not add it to the branch; the caller does that, as CreateDirectIOBranch
        /// shows.
        /// </summary>
        public static IviCAttribute CreateIOSessionAttribute(IviCBranchNode parentBranch)
        {
            var sessionAttribute = new ZennoVex.Nimbus.IviC.IviCAttribute();
            sessionAttribute.Name = parentBranch.Library.GetUniqueAttributeName("IO Session");
            sessionAttribute.DisplayName = parentBranch.GetUniqueDisplayName("IO Session Handle");
            sessionAttribute.Library = parentBranch.Library;
            sessionAttribute.ParentBranch = parentBranch;
            sessionAttribute.Access = ZennoVex.Nimbus.PropertyAccess.ReadOnly;
            sessionAttribute.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Session;
            sessionAttribute.AttributeIdOffset = parentBranch.Library.GetUniqueSpecificAttributeIdOffset();
            sessionAttribute.HelpSummary = "Handle used for direct IO; this IO session is distinct from the IO session used for instrument commands";
            return sessionAttribute;
        }

        /// <summary>
        /// Returns a read-write Int32 attribute whose help text gives milliseconds as its unit. As
        /// with the session attribute, the caller must add it to the branch.
        /// </summary>
        public static IviCAttribute CreateIOTimeoutAttribute(IviCBranchNode parentBranch)
        {
            var timeoutAttribute = new ZennoVex.Nimbus.IviC.IviCAttribute();
            timeoutAttribute.Name = parentBranch.Library.GetUniqueAttributeName("IO Timeout");
            timeoutAttribute.DisplayName = parentBranch.GetUniqueDisplayName("IO Timeout");
            timeoutAttribute.Library = parentBranch.Library;
            timeoutAttribute.ParentBranch = parentBranch;
            timeoutAttribute.Access = ZennoVex.Nimbus.PropertyAccess.ReadWrite;
            timeoutAttribute.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Int32;
            timeoutAttribute.AttributeIdOffset = parentBranch.Library.GetUniqueSpecificAttributeIdOffset();
            timeoutAttribute.HelpSummary = "IO timeout (in milliseconds) used for direct IO; this timeout is distinct from the timeout used for instrument commands";
            return timeoutAttribute;
        }

        /// <summary>
        /// Builds a manually implemented function whose packet is an output byte array. Its length
        /// is bounded by an input size parameter, and the count actually read comes back through an
        /// output parameter.
        /// </summary>
        public static IviCFunction CreateReadBytesFunction(IviCBranchNode parentBranch)
        {
            var readFunction = new ZennoVex.Nimbus.IviC.IviCFunction();
            readFunction.Name = parentBranch.Library.GetUniqueFunctionName("ReadBytes");
            readFunction.DisplayName = parentBranch.GetUniqueDisplayName("Read Bytes");
            readFunction.Library = parentBranch.Library;
            readFunction.ParentBranch = parentBranch;
            readFunction.ImplementationStyle = ZennoVex.Nimbus.ImplementationStyle.Manual;
            readFunction.HelpSummary = "Reads bytes from the instrument";
            var sessionParameter = ZennoVex.Nimbus.IviC.IviCFunctionParameter.CreateSessionParameter(readFunction);
            readFunction.Parameters.Add(sessionParameter);
            // Direction is left at its default here, unlike the two output parameters below.
            var bufferSizeParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            bufferSizeParameter.Name = "Max Packet Length";
            bufferSizeParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Int64;
            bufferSizeParameter.ParentFunction = readFunction;
            bufferSizeParameter.HelpSummary = "The maximum number of bytes to try retrieving";
            var actualSizeParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            actualSizeParameter.Name = "Actual Packet Length";
            actualSizeParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Int64;
            actualSizeParameter.Direction = ZennoVex.Nimbus.ParameterDirection.Out;
            actualSizeParameter.ParentFunction = readFunction;
            actualSizeParameter.HelpSummary = "The number of bytes actually retrieved";
            var messageParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            messageParameter.Name = "Packet";
            messageParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Byte;
            messageParameter.Direction = ZennoVex.Nimbus.ParameterDirection.Out;
            messageParameter.IsArray = true;
            messageParameter.ParentFunction = readFunction;
            // These links tie the array to its size parameters, which is why both sizes are
            // created before the packet.
            messageParameter.BufferSizeParameter = bufferSizeParameter;
            messageParameter.ActualSizeParameter = actualSizeParameter;
            messageParameter.HelpSummary = "The bytes received from the instrument";
            // Parameters are added in signature order: session, maximum length, packet, actual
            // length. This differs from the order in which they were built.
            readFunction.Parameters.Add(bufferSizeParameter);
            readFunction.Parameters.Add(messageParameter);
            readFunction.Parameters.Add(actualSizeParameter);
            return readFunction;
        }

        /// <summary>
        /// Mirrors CreateReadBytesFunction, except that the packet keeps the default direction
        /// because it carries the bytes to send. "Packet Length" gives the number of bytes to
        /// write, and the output parameter reports how many were actually written.
        /// </summary>
        public static IviCFunction CreateWriteBytesFunction(IviCBranchNode parentBranch)
        {
            var writeFunction = new ZennoVex.Nimbus.IviC.IviCFunction();
            writeFunction.Name = parentBranch.Library.GetUniqueFunctionName("WriteBytes");
            writeFunction.DisplayName = parentBranch.GetUniqueDisplayName("Write Bytes");
            writeFunction.Library = parentBranch.Library;
            writeFunction.ParentBranch = parentBranch;
            writeFunction.ImplementationStyle = ZennoVex.Nimbus.ImplementationStyle.Manual;
            writeFunction.HelpSummary = "Writes bytes to the instrument";
            var sessionParameter = ZennoVex.Nimbus.IviC.IviCFunctionParameter.CreateSessionParameter(writeFunction);
            writeFunction.Parameters.Add(sessionParameter);
            var bufferSizeParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            bufferSizeParameter.Name = "Packet Length";
            bufferSizeParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Int64;
            bufferSizeParameter.ParentFunction = writeFunction;
            bufferSizeParameter.HelpSummary = "The number of bytes to write to the instrument";
            var actualSizeParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            actualSizeParameter.Name = "Actual Packet Length";
            actualSizeParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Int64;
            actualSizeParameter.Direction = ZennoVex.Nimbus.ParameterDirection.Out;
            actualSizeParameter.ParentFunction = writeFunction;
            actualSizeParameter.HelpSummary = "The number of bytes actually written";
            var messageParameter = new ZennoVex.Nimbus.IviC.IviCFunctionParameter();
            messageParameter.Name = "Packet";
            messageParameter.Type = ZennoVex.Nimbus.IviC.IviCPrimitiveType.Byte;
            messageParameter.IsArray = true;
            messageParameter.ParentFunction = writeFunction;
            messageParameter.BufferSizeParameter = bufferSizeParameter;
            messageParameter.ActualSizeParameter = actualSizeParameter;
            messageParameter.HelpSummary = "The bytes to send to the instrument";
            // Uses the same signature order as ReadBytes: session, length, packet, actual length.
            writeFunction.Parameters.Add(bufferSizeParameter);
            writeFunction.Parameters.Add(messageParameter);
            writeFunction.Parameters.Add(actualSizeParameter);
            return writeFunction;
        }
    }
}

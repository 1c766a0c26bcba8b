/*
 * A public class of string constants, one per XML element name, where each constant's value is
 * spelled exactly like its field name. The constants fall into groups: project roots, project
 * settings, the three driver kinds with their settings, instrument classes, shared model parts,
 * .NET entities, COM entities, C entities, and per-member command, range-check, simulation and
 * state-cache data. Because the fields are public const, other assemblies copy the values in when
 * they compile, so a changed value takes effect there only after those assemblies are rebuilt.
 */
namespace ZennoVex.Nimbus.Serialization
{
    public class XmlElements
    {
        /// <summary>
        /// Project-level names, one for each of the four kinds of project.
        /// </summary>
        public const string IviNetDriverProject = "IviNetDriverProject";
        public const string IviComDriverProject = "IviComDriverProject";
        public const string IviCDriverProject = "IviCDriverProject";
        public const string IviInstrumentClassProject = "IviInstrumentClassProject";

        /// <summary>
        /// The one settings element at project level, kept apart from the per-driver settings names
        /// below.
        /// </summary>
        public const string ProjectSettings = "ProjectSettings";

        /// <summary>
        /// Each driver kind comes as a pair of names: the driver itself and a separate "Settings"
        /// element for that driver.
        /// </summary>
        public const string IviNetDriver = "IviNetDriver";
        public const string IviNetDriverSettings = "IviNetDriverSettings";
        public const string IviComDriver = "IviComDriver";
        public const string IviComDriverSettings = "IviComDriverSettings";        
        public const string IviCDriver = "IviCDriver";
        public const string IviCDriverSettings = "IviCDriverSettings";

        /// <summary>
        /// The general instrument-class name comes first, followed by one for each of the .NET, COM
        /// and C forms.
        /// </summary>
        public const string IviInstrumentClass = "IviInstrumentClass";
        public const string IviNetInstrumentClass = "IviNetInstrumentClass";
        public const string IviComInstrumentClass = "IviComInstrumentClass";
        public const string IviCInstrumentClass = "IviCInstrumentClass";

        /// <summary>
        /// Names shared across driver kinds, for model, family, LXI, capability groups, repeated
        /// capabilities and similar parts.
        /// </summary>
        public const string InstrumentModel = "InstrumentModel";
        public const string InstrumentFamily = "InstrumentFamily";
        public const string IviLxiSync = "IviLxiSync";
        public const string Lxi = "Lxi";
        public const string LxiCapability = "LxiCapability";
        public const string CapabilityGroup = "CapabilityGroup";
        public const string PhysicalName = "PhysicalName";
        public const string RepeatedCapability = "RepeatedCapability";
        public const string Scc = "Scc";
        public const string DesignValidation = "DesignValidation";
        public const string ExcludedRule = "ExcludedRule";
        public const string CustomField = "CustomField";

        /// <summary>
        /// .NET type-system names, listed alphabetically after the assembly entry.
        /// </summary>
        public const string IviNetAssembly = "IviNetAssembly";
        public const string IviNetBaseInterface = "IviNetBaseInterface";
        public const string IviNetImplementedInterfaceMember = "IviNetImplementedInterfaceMember";
        public const string IviNetClass = "IviNetClass";
        public const string IviNetDelegate = "IviNetDelegate";
        public const string IviNetEnum = "IviNetEnum";
        public const string IviNetEnumMember = "IviNetEnumMember";
        public const string IviNetEvent = "IviNetEvent";
        public const string IviNetException = "IviNetException";
        public const string IviNetGenericParameter = "IviNetGenericParameter";
        public const string IviNetInterface = "IviNetInterface";
        public const string IviNetMethod = "IviNetMethod";
        public const string IviNetNamespace = "IviNetNamespace";
        public const string IviNetParameter = "IviNetParameter";
        public const string IviNetProperty = "IviNetProperty";
        public const string IviNetReferencedAssembly = "IviNetReferencedAssembly";
        public const string IviNetStruct = "IviNetStruct";

        /// <summary>
        /// COM type-library names, where error and warning codes have their own enum element apart
        /// from the plain enum.
        /// </summary>
        public const string IviComBaseInterface = "IviComBaseInterface";
        public const string IviComEnum = "IviComEnum";
        public const string IviComEnumMember = "IviComEnumMember";
        public const string IviComErrorAndWarningCodesEnum = "IviComErrorAndWarningCodesEnum";
        public const string IviComClass = "IviComClass";
        public const string IviComInterface = "IviComInterface";
        public const string IviComMethod = "IviComMethod";
        public const string IviComParameter = "IviComParameter";
        public const string IviComProperty = "IviComProperty";
        public const string IviComReferencedTypeLibrary = "IviComReferencedTypeLibrary";
        public const string IviComTypeLibrary = "IviComTypeLibrary";

        /// <summary>
        /// Names for C library entities such as attributes, functions, parameters, errors and
        /// warnings.
        /// </summary>
        public const string IviCAttribute = "IviCAttribute";
        public const string IviCBranch = "IviCBranch";
        public const string IviCEnum = "IviCEnum";
        public const string IviCEnumMember = "IviCEnumMember";
        public const string IviCError = "IviCError";
        public const string IviCFunction = "IviCFunction";
        public const string IviCFunctionParameter = "IviCFunctionParameter";
        public const string IviCLibrary = "IviCLibrary";
        public const string IviCWarning = "IviCWarning";

        /// <summary>
        /// Names for data attached to methods, properties and enum members, such as instrument
        /// commands and range-check, simulation and state-cache data.
        /// </summary>
        public const string MethodInstrumentCommand = "MethodInstrumentCommand";
        public const string PropertyInstrumentCommand = "PropertyInstrumentCommand";
        public const string EnumMemberInstrumentCommand = "EnumMemberInstrumentCommand";
        public const string RangeCheck = "RangeCheck";
        public const string RangeCheckData = "RangeCheckData";
        public const string Simulation = "Simulation";
        public const string SimulationData = "SimulationData";
        public const string StateCache = "StateCache";
        public const string StateCacheInvalidatee = "StateCacheInvalidatee";
        public const string StateCacheInvalidator = "StateCacheInvalidator";
        public const string Supported = "Supported";
    }
}

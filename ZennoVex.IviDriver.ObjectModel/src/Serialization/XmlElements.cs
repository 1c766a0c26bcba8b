/*
 * Holds the XML element names as public string constants, grouped by the part of the model each
 * one names. Each value is spelled exactly like its identifier, so editing a value changes the
 * text in the XML, while renaming only the identifier does not. Being const, the values are copied
 * into every assembly compiled against them, so changing one means rebuilding those callers as
 * well.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    /// <summary>
    /// Silences code-analysis rule CA1053 for this type; the attribute has no effect on how the
    /// class compiles or runs.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want to make sure that nobody will ever accidentally create an instance of this class.")]
    public class XmlElements
    {
        /// <summary>
        /// Three root names, one per project kind: a .NET driver project, a COM driver project and
        /// an instrument class project.
        /// </summary>
        public const string IviNetDriverProject = "IviNetDriverProject";
        public const string IviComDriverProject = "IviComDriverProject";
        public const string IviInstrumentClassProject = "IviInstrumentClassProject";

        public const string ProjectSettings = "ProjectSettings";

        /// <summary>
        /// Driver names come in pairs, a driver element followed by its settings element, for each
        /// of the .NET, COM and C flavors.
        /// </summary>
        public const string IviNetDriver = "IviNetDriver";
        public const string IviNetDriverSettings = "IviNetDriverSettings";
        public const string IviComDriver = "IviComDriver";
        public const string IviComDriverSettings = "IviComDriverSettings";
        public const string IviCDriver = "IviCDriver";
        public const string IviCDriverSettings = "IviCDriverSettings";

        /// <summary>
        /// A flavor-neutral instrument class name plus one name for each of the three flavors used
        /// by the drivers above.
        /// </summary>
        public const string IviInstrumentClass = "IviInstrumentClass";
        public const string IviNetInstrumentClass = "IviNetInstrumentClass";
        public const string IviComInstrumentClass = "IviComInstrumentClass";
        public const string IviCInstrumentClass = "IviCInstrumentClass";

        public const string InstrumentModel = "InstrumentModel";
        public const string InstrumentFamily = "InstrumentFamily";

        public const string IviLxiSync = "IviLxiSync";
        public const string Lxi = "Lxi";

        /// <summary>
        /// General structural names that carry no flavor prefix.
        /// </summary>
        public const string CapabilityGroup = "CapabilityGroup";
        public const string PhysicalName = "PhysicalName";
        public const string RepeatedCapability = "RepeatedCapability";
        public const string Scc = "Scc";

        public const string DesignValidation = "DesignValidation";
        public const string ExcludedRule = "ExcludedRule";
        public const string CustomField = "CustomField";

        /// <summary>
        /// .NET type-model names, one for each kind of code item: assemblies, namespaces, types,
        /// members, parameters and generic parameters.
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
        /// COM names for type libraries and their contents, with an error-and-warning-codes enum
        /// kept separate from the ordinary enum name.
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
        /// C names for the library, its functions and their parameters, attributes and enums, with
        /// errors and warnings kept as two separate names.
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
        /// One instrument-command name for each target kind: methods, properties and enum members.
        /// </summary>
        public const string MethodInstrumentCommand = "MethodInstrumentCommand";
        public const string PropertyInstrumentCommand = "PropertyInstrumentCommand";
        public const string EnumMemberInstrumentCommand = "EnumMemberInstrumentCommand";

        /// <summary>
        /// Each behavior has a main name and, where it applies, companions: RangeCheckData,
        /// SimulationData, and for StateCache both an invalidatee and an invalidator; Supported
        /// stands alone.
        /// </summary>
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

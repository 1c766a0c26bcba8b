using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Class representing an IviCom interface property.
    /// </summary>
    [DebuggerDisplay("\\{Name = {Name} Type = {Type.Name} IsArray = {IsArray} Access = {Access} ParamCount = {Parameters.Count}}")]
    public sealed class IviComProperty : IviComMethodAndPropertyBase, IStateCacheInvalidator
    {
        private bool getterInitRequired;
        private bool setterInitRequired;
        private bool isArray;
        private PropertyAccess access;
        private IviComType type;
        private AttributeKind kind;
        private IviCAttribute iviCAttribute;
        private IviCFunction iviCGetterFunction, iviCSetterFunction;
        private IviCFunctionParameter iviCGetterParameter, iviCSetterParameter;
        private int getterIdlIndex, setterIdlIndex;
        private ModelSpecificCollection<PropertyInstrumentCommandInfo> instrumentCommandMap;
        private StateCacheInfo cache;
        private RangeCheckInfo rangeCheck;
        private SimulationInfo simulation;
        private CoercionStyleEx coercion;

        /// <summary>
        /// Constructor.
        /// </summary>
        public IviComProperty()
        {
            // New properties default to a read-write, non-repeated-capability Double with no
            // coercion and both initialize calls required.
            Type = IviComPrimitiveType.Double;
            Access = PropertyAccess.ReadWrite;
            Kind = AttributeKind.Normal;
            // An index of -1 marks a getter or setter that has not yet been placed in the IDL.
            GetterIdlIndex = -1;
            SetterIdlIndex = -1;
            Cache = new StateCacheInfo();
            RangeCheck = new RangeCheckInfo();
            Simulation = new SimulationInfo();
            Coercion = CoercionStyleEx.None;
            InstrumentCommandMap = new ModelSpecificCollection<PropertyInstrumentCommandInfo>();
            GetterInitRequired = true;
            SetterInitRequired = true;
        }

        /// <summary>
        /// Gets the entity type of this object.
        /// </summary>
        public override EntityType EntityType
        {
            get { return ZennoVex.Nimbus.EntityType.IviComProperty; }
        }

        /// <summary>
        /// Gets or sets whether this property represents an array.
        /// </summary>
        public bool IsArray
        {
            get { return isArray; }
            set { isArray = value; }
        }

        /// <summary>
        /// Gets or sets the access type of this property.
        /// </summary>
        public PropertyAccess Access
        {
            get { return access; }
            set { access = value; }
        }

        /// <summary>
        /// Gets or sets the type of this property.
        /// </summary>
        public IviComType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the (repeated capability) kind of this property.
        /// </summary>
        public AttributeKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// Gets or sets the IviCAttribute that this property wraps.
        /// </summary>
        public IviCAttribute IviCAttribute
        {
            get { return iviCAttribute; }
            set { iviCAttribute = value; }
        }

        /// <summary>
        /// Gets or sets the IviC function that this property wraps for getting it.
        /// </summary>
        public IviCFunction IviCGetterFunction
        {
            get { return iviCGetterFunction; }
            set { iviCGetterFunction = value; }
        }

        /// <summary>
        /// Gets or sets the IviC function that this property wraps for setting it.
        /// </summary>
        public IviCFunction IviCSetterFunction
        {
            get { return iviCSetterFunction; }
            set { iviCSetterFunction = value; }
        }

        /// <summary>
        /// Gets or sets the IviC function parameter that this property wraps for getting it.
        /// </summary>
        public IviCFunctionParameter IviCGetterParameter
        {
            get { return iviCGetterParameter; }
            set { iviCGetterParameter = value; }
        }

        /// <summary>
        /// Gets or sets the IviC function parameter that this property wraps for setting it.
        /// </summary>
        public IviCFunctionParameter IviCSetterParameter
        {
            get { return iviCSetterParameter; }
            set { iviCSetterParameter = value; }
        }

        /// <summary>
        /// Gets or sets the index in IDL of the getter for this property.
        /// </summary>
        public int GetterIdlIndex
        {
            get { return getterIdlIndex; }
            set { getterIdlIndex = value; }
        }

        /// <summary>
        /// Gets or sets the index in IDL of the setter for this property.
        /// </summary>
        public int SetterIdlIndex
        {
            get { return setterIdlIndex; }
            set { setterIdlIndex = value; }
        }

        /// <summary>
        /// Gets or sets the sequence of instrument commands to use to get and set the value of this property.
        /// </summary>
        public ModelSpecificCollection<PropertyInstrumentCommandInfo> InstrumentCommandMap
        {
            get { return instrumentCommandMap; }
            private set { instrumentCommandMap = value; }
        }

        /// <summary>
        /// Gets the information about caching of this property.
        /// </summary>
        public StateCacheInfo Cache
        {
            get { return cache; }
            private set { cache = value; }
        }

        /// <summary>
        /// Gets the information about range checking of this method.
        /// </summary>
        public RangeCheckInfo RangeCheck
        {
            get { return rangeCheck; }
            private set { rangeCheck = value; }
        }

        /// <summary>
        /// Gets the information about simulation of this method.
        /// </summary>
        public SimulationInfo Simulation
        {
            get { return simulation; }
            private set { simulation = value; }
        }

        /// <summary>
        /// Gets or sets the coercion style for this property.
        /// </summary>
        public CoercionStyleEx Coercion
        {
            get { return coercion; }
            set { coercion = value; }
        }

        /// <summary>
        /// Gets or sets whether the getter for this property should call
        /// an initialize function before accessing it.
        /// </summary>
        public bool GetterInitRequired
        {
            // An interface reference property never reports that its getter needs an initialize
            // call, whatever was stored; the stored flag is kept and applies again once the
            // property stops being an interface reference, for example after its access, type or
            // parameters change.
            get { return !IsInterfaceReferenceProperty && getterInitRequired; }
            set { getterInitRequired = value; }
        }

        /// <summary>
        /// Gets or sets whether the setter for this property should call
        /// an initialize function before accessing it.
        /// </summary>
        public bool SetterInitRequired
        {
            get { return setterInitRequired; }
            set { setterInitRequired = value; }
        }

        /// <summary>
        /// Gets whether the this property can be read from.
        /// </summary>
        public bool IsReadable
        {
            get { return Access == PropertyAccess.ReadOnly || Access == PropertyAccess.ReadWrite; }
        }

        /// <summary>
        /// Gets whether the this property can be written to.
        /// </summary>
        public bool IsWritable
        {
            get { return Access == PropertyAccess.WriteOnly || Access == PropertyAccess.ReadWrite; }
        }

        /// <summary>
        /// Gets or sets whether the this properties are used to specify which virtual channel
        /// of an instrument the IviCom interface represents.
        /// </summary>
        public bool IsRepeatedCapabilityManagementProperty
        {
            get
            {
                // True for any of the four repeated capability kinds, regardless of type, access
                // or parameters; the stricter checks below also require an associated repeated
                // capability and a fixed signature.
                return Kind == AttributeKind.RepCapCount || Kind == AttributeKind.RepCapIndexer || Kind == AttributeKind.RepCapName || Kind == AttributeKind.RepCapSelector;
            }
        }

        /// <summary>
        /// Gets whether this property is an interface reference.
        /// </summary>
        public bool IsInterfaceReferenceProperty
        {
            get
            {
                IviComInterface intf = Type as IviComInterface;
                // A property counts as an interface reference only when it is a read-only,
                // parameterless property whose type is an interface from this driver's own type
                // library; an interface from an imported library does not qualify, nor does one
                // that takes parameters or is writable.
                return intf != null && Access == PropertyAccess.ReadOnly && Parameters.Count == 0 && !intf.TypeLibrary.IsImported;
            }
        }

        /// <summary>
        /// Gets whether this property is a repeated capability item property).
        /// </summary>
        public bool IsRepeatedCapabilityItemProperty
        {
            // An item property is a read-only interface-typed indexer taking exactly one String
            // parameter, the name of the item.
            get { return AssociatedRepeatedCapability != null && Kind == AttributeKind.RepCapIndexer && Type is IviComInterface && Access == PropertyAccess.ReadOnly && Parameters.Count == 1 && Parameters[0].Type == IviComPrimitiveType.String; }
        }

        /// <summary>
        /// Gets whether this property is the repeated capability name property.
        /// </summary>
        public bool IsRepeatedCapabilityNameProperty
        {
            // The name property is a read-only String indexer taking exactly one Int32 parameter,
            // the index of the item.
            get { return AssociatedRepeatedCapability != null && Kind == AttributeKind.RepCapName && Type == IviComPrimitiveType.String && Access == PropertyAccess.ReadOnly && Parameters.Count == 1 && Parameters[0].Type == IviComPrimitiveType.Int32; }
        }

        /// <summary>
        /// Gets whether this property is the repeated capability count property.
        /// </summary>
        public bool IsRepeatedCapabilityCountProperty
        {
            get { return AssociatedRepeatedCapability != null && Kind == AttributeKind.RepCapCount && Type == IviComPrimitiveType.Int32 && Access == PropertyAccess.ReadOnly; }
        }

        /// <summary>
        /// Gets whether this property is the repeated capability selector property.
        /// </summary>
        public bool IsRepeatedCapabilitySelectorProperty
        {
            // The selector is the only repeated capability property here that has to be
            // read-write.
            get { return AssociatedRepeatedCapability != null && Kind == AttributeKind.RepCapSelector && Type == IviComPrimitiveType.String && Access == PropertyAccess.ReadWrite; }
        }

        /// <summary>
        /// Gets whether this property is one of the built-in DirectIO interface methods or properties.
        /// </summary>
        public override bool IsDirectIOMethodOrProperty
        {
            // Each of the three checks below requires the property to sit on the DirectIO master
            // interface with an exact name, type, access and no parameters; a property with the
            // same name but a different signature does not count.
            get { return IsDirectIODirectIOProperty || IsDirectIOSessionProperty || IsDirectIOTimeoutProperty; }
        }

        /// <summary>
        /// Gets whether this property is the Session property of the IviDirectIOMaster interface.
        /// </summary>
        public bool IsDirectIOSessionProperty
        {
            // Interface is dereferenced without a null check, so evaluating this for a property
            // not yet added to an interface throws.
            get { return Interface.NameWithoutPrefix == StringConstants.DirectIOMasterInterfaceName && Name == "Session" && Parameters.Count == 0 && Type == IviComPrimitiveType.UInt32 && Access == PropertyAccess.ReadOnly; }
        }

        /// <summary>
        /// Gets whether this property is the Timeout property of the IviDirectIOMaster interface.
        /// </summary>
        public bool IsDirectIOTimeoutProperty
        {
            get { return Interface.NameWithoutPrefix == StringConstants.DirectIOMasterInterfaceName && Name == "Timeout" && Parameters.Count == 0 && Type == IviComPrimitiveType.Int32 && Access == PropertyAccess.ReadWrite; }
        }

        /// <summary>
        /// Gets whether this property is the DirectIO property of the IviDirectIOMaster interface.
        /// </summary>
        public bool IsDirectIODirectIOProperty
        {
            get { return Interface.NameWithoutPrefix == StringConstants.DirectIOMasterInterfaceName && Name == "DirectIO" && Parameters.Count == 0 && Type is IviComInterface && Type.Name == "IviDirectIO" && Access == PropertyAccess.ReadOnly; }
        }

        /// <summary>
        /// Gets whether this property has a response that should be returned.
        /// </summary>
        public bool HasResponse
        {
            get
            {
                // Only properties implemented through instrument commands can have a response; all
                // other implementation styles return false even when readable.
                if (ImplementationStyle == ImplementationStyle.InstrumentCommand)
                {
                    if (IsReadable)
                        return true;

                    foreach (IviComParameter parameter in Parameters)
                    {
                        // A write-only property still has a response when any parameter passes
                        // data back, either Out or InOut.
                        if (parameter.Direction == ParameterDirection.InOut || parameter.Direction == ParameterDirection.Out)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets whether this property can be simulated.
        /// </summary>
        public bool CanSimulate
        {
            get
            {
                // Cannot simulate the repeated capility count, and cannot simulator interface reference properties.
                if (IsRepeatedCapabilityManagementProperty || IsInterfaceReferenceProperty || IsArray || IsDirectIOMethodOrProperty || Parameters.Any())
                    return false;

                IviComEnum enumType = Type as IviComEnum;
                // An enum is simulable only if it has at least one member to supply a value.
                if (enumType != null)
                    return enumType.Members.Count > 0;

                // Only these primitive types can be simulated; any other type, such as UInt32,
                // returns false.
                return Type == IviComPrimitiveType.Byte || Type == IviComPrimitiveType.Int16 || Type == IviComPrimitiveType.Int32
                    || Type == IviComPrimitiveType.Int64 || Type == IviComPrimitiveType.Single || Type == IviComPrimitiveType.String
                    || Type == IviComPrimitiveType.Double || Type == IviComPrimitiveType.Boolean;
            }
        }

        /// <summary>
        /// Checks whether the range check properties of this property can be used if the type is changed.
        /// </summary>
        /// <param name="type">The new type.</param>
        /// <returns>True if the properties can be kept, false if they need to be cleared.</returns>
        public bool CanChangeToTypeForRangeChecking(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // If the new type is identical to the old one - all values are kept!
            if (Type == type)
                return true;

            // A range check style other than Continuous or Discrete holds no numeric limits, so
            // the settings are kept for any new type.
            bool canKeepRangeCheckValues = true;
            if (RangeCheck.Style == RangeCheckStyleEx.Continuous)
                canKeepRangeCheckValues = this.CanChangeContinuousRangeCheckingForTypeChange(type);
            else if (RangeCheck.Style == RangeCheckStyleEx.Discrete)
                canKeepRangeCheckValues = this.CanChangeDiscreteRangeCheckingForTypeChange(type);

            return canKeepRangeCheckValues;
        }

        private bool CanChangeContinuousRangeCheckingForTypeChange(IviComType newType)
        {
            // Starts false so that any type pair not listed below, such as a move to or from
            // String, Boolean or an enum, clears the continuous range settings.
            bool canKeepRangeCheckValues = false;
            switch (Type.Name)
            {
                // Widening moves from Byte to any larger numeric type keep the limits as they are,
                // because every Byte value fits in them.
                case "Byte":
                    switch (newType.Name)
                    {
                        case "Byte":
                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;

                case "Int16":
                    switch (newType.Name)
                    {
                        case "Byte":
                            // Narrowing to a smaller integer keeps the limits only if both fall
                            // inside the target range; for example a minimum of 0 and maximum of
                            // 300 fail for Byte, whose range is 0 to 255.
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;

                case "Int32":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int16.MinValue, Int16.MaxValue);
                            break;

                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;

                case "Int64":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int16.MinValue, Int16.MaxValue);
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int32.MinValue, Int32.MaxValue);
                            break;

                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;

                // Moving from a floating point type to an integer type also needs whole-number
                // limits; for example a maximum of 2.5 is rejected for Int32 even though it lies
                // within range.
                case "Single":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(byte.MinValue, byte.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int16.MinValue, Int16.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int32.MinValue, Int32.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int64":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int64.MinValue, Int64.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;

                case "Double":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(byte.MinValue, byte.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int16.MinValue, Int16.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int32.MinValue, Int32.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Int64":
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Int64.MinValue, Int64.MaxValue) && RangeCheck.AreMinMaxIntegers();
                            break;

                        case "Single":
                            // Double to Single needs only a range check, because Single can hold
                            // fractional values; precision lost in the narrowing is not examined.
                            canKeepRangeCheckValues = RangeCheck.AreMinMaxInRange(Single.MinValue, Single.MaxValue);
                            break;

                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;
                    }
                    break;
            }
            return canKeepRangeCheckValues;
        }

        private bool CanChangeDiscreteRangeCheckingForTypeChange(IviComType newType)
        {
            // Unlike the continuous check, each branch here assigns a default of false, so any
            // type pair not listed, including a move to a non-numeric type, clears the discrete
            // allowed values.
            bool canKeepRangeCheckValues;
            switch (Type.Name)
            {
                case "Byte":
                    switch (newType.Name)
                    {
                        case "Byte":
                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                case "Int16":
                    switch (newType.Name)
                    {
                        case "Byte":
                            // For discrete checking every numeric allowed value must fit the
                            // target range, rather than just a minimum and maximum.
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                case "Int32":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int16.MinValue, Int16.MaxValue);
                            break;

                        case "Int32":
                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                case "Int64":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(byte.MinValue, byte.MaxValue);
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int16.MinValue, Int16.MaxValue);
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int32.MinValue, Int32.MaxValue);
                            break;

                        case "Int64":
                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                case "Single":
                    switch (newType.Name)
                    {
                        case "Byte":
                            // Moving from a floating point type to an integer type also requires
                            // every allowed value to be a whole number.
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(byte.MinValue, byte.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int16.MinValue, Int16.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int32.MinValue, Int32.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int64":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int64.MinValue, Int64.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Single":
                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                case "Double":
                    switch (newType.Name)
                    {
                        case "Byte":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(byte.MinValue, byte.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int16":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int16.MinValue, Int16.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int32":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int32.MinValue, Int32.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Int64":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Int64.MinValue, Int64.MaxValue) && RangeCheck.AreNumericAllowedValuesIntegers();
                            break;

                        case "Single":
                            canKeepRangeCheckValues = RangeCheck.AreNumericAllowedValuesInRange(Single.MinValue, Single.MaxValue);
                            break;

                        case "Double":
                            canKeepRangeCheckValues = true;
                            break;

                        default:
                            canKeepRangeCheckValues = false;
                            break;
                    }
                    break;

                default:
                    canKeepRangeCheckValues = false;
                    break;
            }
            return canKeepRangeCheckValues;
        }

        /// <summary>
        /// Checks whether the simulation properties of this property can be used if the type is changed.
        /// </summary>
        /// <param name="type">The new type.</param>
        /// <returns>True if the properties can be kept, false if they need to be cleared.</returns>
        public bool CanChangeToTypeForSimulation(IviComType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // If the new type is identical to the old one - all values are kept!
            if (Type == type)
                return true;

            // Simulation styles other than FixedValue and LastValueSet keep no typed value, so
            // their settings survive any type change.
            bool canKeepSimulationValues = true;
            if (Simulation.Style == SimulationStyle.FixedValue || Simulation.Style == SimulationStyle.LastValueSet)
            {
                // From here, any type pair not listed below clears the simulation values,
                // including moves to String, Boolean or an enum.
                canKeepSimulationValues = false;

                switch (Type.Name)
                {
                    case "Byte":
                        switch (type.Name)
                        {
                            case "Byte":
                            case "Int16":
                            case "Int32":
                            case "Int64":
                            case "Single":
                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;

                    case "Int16":
                        switch (type.Name)
                        {
                            case "Byte":
                                // Narrowing to Byte keeps the simulated values only when every
                                // numeric value lies between 0 and 255.
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(byte.MinValue, byte.MaxValue);
                                break;

                            case "Int16":
                            case "Int32":
                            case "Int64":
                            case "Single":
                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;

                    case "Int32":
                        switch (type.Name)
                        {
                            case "Byte":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(byte.MinValue, byte.MaxValue);
                                break;

                            case "Int16":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int16.MinValue, Int16.MaxValue);
                                break;

                            case "Int32":
                            case "Int64":
                            case "Single":
                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;

                    case "Int64":
                        switch (type.Name)
                        {
                            case "Byte":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(byte.MinValue, byte.MaxValue);
                                break;

                            case "Int16":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int16.MinValue, Int16.MaxValue);
                                break;

                            case "Int32":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int32.MinValue, Int32.MaxValue);
                                break;

                            case "Int64":
                            case "Single":
                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;

                    case "Single":
                        switch (type.Name)
                        {
                            case "Byte":
                                // From a floating point type to an integer type the simulated
                                // values must also be whole numbers; for example 3.0 is kept for
                                // Byte but 3.5 is not.
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(byte.MinValue, byte.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int16":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int16.MinValue, Int16.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int32":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int32.MinValue, Int32.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int64":
                                // For the Int64 target the values are checked against the Int32
                                // range, so a whole value of 3,000,000,000 clears the settings
                                // here.
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int32.MinValue, Int32.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Single":
                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;

                    case "Double":
                        switch (type.Name)
                        {
                            case "Byte":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(byte.MinValue, byte.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int16":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int16.MinValue, Int16.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int32":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int32.MinValue, Int32.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Int64":
                                // For the Int64 target the values are checked against the Int32
                                // range, as in the Single case above.
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Int32.MinValue, Int32.MaxValue) && Simulation.AreNumericValuesIntegers();
                                break;

                            case "Single":
                                canKeepSimulationValues = Simulation.AreAllNumericValuesWithinRange(Single.MinValue, Single.MaxValue);
                                break;

                            case "Double":
                                canKeepSimulationValues = true;
                                break;
                        }
                        break;
                }
            }
            return canKeepSimulationValues;
        }

        /// <summary>
        /// Gets all the properties that are being invalidated by passed in method or property.
        /// </summary>
        /// <param name="invalidator">The method/property which is being invalidated.</param>
        /// <returns>All properties being invalidated.</returns>
        public static IviComProperty[] GetStateCachingInvalidatees(IviComMethodAndPropertyBase invalidator)
        {
            if (invalidator == null)
                throw new ArgumentNullException("invalidator");

            List<IviComProperty> invalidatees = new List<IviComProperty>();
            // The search covers every interface in the invalidator's type library, not just the
            // invalidator's own interface, because a cached property in any interface may name it
            // as an invalidator.
            foreach (IviComInterface iface in invalidator.Interface.TypeLibrary.Interfaces)
            {
                foreach (IviComProperty property in iface.Properties)
                {
                    // Only properties with caching enabled are reported; a property that lists
                    // this invalidator while its cache is disabled is skipped. The cast throws
                    // InvalidCastException if the passed object does not implement
                    // IStateCacheInvalidator.
                    if (property.Cache.Enabled && property.Cache.Invalidators.Contains((IStateCacheInvalidator)invalidator))
                        invalidatees.Add(property);
                }
            }
            return invalidatees.ToArray();
        }

        /// <summary>
        /// Gets the name of the getter function for this property as it shows up in the source code.
        /// </summary>
        /// <returns>The property getter name.</returns>
        public string GetterFunctionName
        {
            get
            {
                // The names follow the COM accessor convention, get_ and set_ before the property
                // name, for example get_Frequency.
                return "get_" + Name;
            }
        }

        /// <summary>
        /// Gets the name of the setter function for this property as it shows up in the source code.
        /// </summary>
        /// <returns>The property setter name.</returns>
        public string SetterFunctionName
        {
            get
            {
                return "set_" + Name;
            }
        }

        /// <summary>
        /// Checks whether a specific type is in use by this property.
        /// </summary>
        /// <param name="type">The type to look for.</param>
        /// <returns>True if the property references the type somewhere.</returns>
        public bool IsTypeInUse(IviComType type)
        {
            // Reference comparison; the property type and each parameter type are checked, but not
            // the members of an interface type.
            if (Type == type)
                return true;

            foreach (IviComParameter param in Parameters)
            {
                if (param.Type == type)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets all available primitive types that can be referenced by a property.
        /// </summary>
        /// <returns>All available primitive types.</returns>
        public static IviComType[] GetAvailablePrimitiveTypes()
        {
            // Only these five primitive types are offered for properties, although simulation and
            // range checks also handle Byte, Int16 and Single.
            return new List<IviComType>
            {
                IviComPrimitiveType.Boolean,
                IviComPrimitiveType.String,
                IviComPrimitiveType.Int32,
                IviComPrimitiveType.Int64,
                IviComPrimitiveType.Double,
            }.ToArray();
        }

        /// <summary>
        /// Gets all methods and properties that may be invoked on this property (recursively),
        /// including the property itself.
        /// </summary>
        /// <param name="includeChildRepCaps">Whether to include child properties and methods for child repeated capabilities.</param>
        /// <returns>All properties inside the interface that is modified, recursively.</returns>
        public IviComMethodAndPropertyBase[] GetChildMethodsAndProperties(bool includeChildRepCaps)
        {
            List<IviComMethodAndPropertyBase> children = new List<IviComMethodAndPropertyBase>();
            // Recursion only goes through interface reference properties and, when requested,
            // repeated capability item properties; any other property is a leaf and yields an
            // empty array, so the property itself is never included in its own result.
            if (IsInterfaceReferenceProperty || (includeChildRepCaps && IsRepeatedCapabilityItemProperty))
            {
                // The cast cannot fail here, because both conditions above require Type to be an
                // IviComInterface.
                IviComInterface intf = (IviComInterface)Type;
                foreach (IviComMethod method in intf.Methods)
                {
                    children.Add(method);
                }

                foreach (IviComProperty property in intf.Properties)
                {
                    // Children of a nested reference are added before the reference property
                    // itself, so deeper members come first in the result.
                    if (property.IsInterfaceReferenceProperty || (includeChildRepCaps && property.IsRepeatedCapabilityItemProperty))
                        children.AddRange(property.GetChildMethodsAndProperties(includeChildRepCaps));
                    // Every property of the referenced interface is added, including ones that
                    // were also expanded just above.
                    children.Add(property);
                }
            }
            return children.ToArray();
        }

        /// <summary>
        /// Gets all the properties that are also interface reference properties of this property.
        /// </summary>
        /// <param name="includeChildRepCaps">Whether to include child properties and methods for child repeated capabilities.</param>
        /// <returns>All reference properties, recursively.</returns>
        public IviComMethodAndPropertyBase[] GetChildReferenceProperties(bool includeChildRepCaps)
        {
            List<IviComProperty> properties = new List<IviComProperty>();
            // Only interface reference properties are kept; repeated capability item properties
            // are expanded when requested but not returned themselves.
            foreach (IviComMethodAndPropertyBase mop in GetChildMethodsAndProperties(includeChildRepCaps))
            {
                IviComProperty property = mop as IviComProperty;
                if (property != null && property.IsInterfaceReferenceProperty)
                    properties.Add(property);
            }
            return properties.ToArray();
        }

        /// <summary>
        /// Sets the IviCFunction to null in the IviCFunction object and makes
        /// sure that this method currently is linked to it.
        /// </summary>
        /// <param name="func">The IviCFunction object to unlink.</param>
        public void UnlinkIviCFunction(IviCFunction func)
        {
            if (func == null)
                throw new ArgumentNullException("func");

            // Only the link matching the given function is removed; if the function is neither the
            // getter nor the setter, nothing changes and no exception is thrown.
            if (IviCGetterFunction == func)
            {
                // Both sides of the link are cleared, the back reference on the function before
                // this property's own reference, so neither object keeps pointing at the other.
                IviCGetterFunction.IviComMethodOrProperty = null;
                IviCGetterFunction = null;
                IviCGetterParameter = null;
                // Each parameter's getter link is cleared from both sides as well, leaving the
                // setter links on the parameters untouched.
                foreach (IviComParameter parameter in Parameters)
                {
                    if (parameter.IviCGetterParameter != null)
                    {
                        parameter.IviCGetterParameter.IviComParameter = null;
                        parameter.IviCGetterParameter = null;
                    }
                }
            }
            else if (IviCSetterFunction == func)
            {
                IviCSetterFunction.IviComMethodOrProperty = null;
                IviCSetterFunction = null;
                IviCSetterParameter = null;
                // Each parameter's setter link is cleared from both sides, leaving the getter
                // links untouched.
                foreach (IviComParameter parameter in Parameters)
                {
                    if (parameter.IviCSetterParameter != null)
                    {
                        parameter.IviCSetterParameter.IviComParameter = null;
                        parameter.IviCSetterParameter = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the IviCAttribute to null in the IviCAttribute object and makes
        /// sure that this property currently is linked to it.
        /// </summary>
        public void UnlinkIviCAttribute()
        {
            // Safe to call repeatedly; when no attribute is linked it does nothing.
            if (IviCAttribute != null)
            {
                // The attribute's back reference is cleared as well so neither object still refers
                // to the other.
                IviCAttribute.IviComProperty = null;
                IviCAttribute = null;
            }
        }

        /// <summary>
        /// Validates that the property contained all necessary information.
        /// </summary>
        /// <param name="driver">The parent driver.</param>
        /// <param name="parentIntf">The parent IviCom interface.</param>
        public override void Validate(DriverBase driver, IviComInterface parentIntf)
        {
            // Only the arguments are checked; no property content is validated here, so a valid
            // call never reports a problem.
            if (driver == null)
                throw new ArgumentNullException("driver");
            if (parentIntf == null)
                throw new ArgumentNullException("parentIntf");
        }

        #region IStateCacheInvalidator Members

        string IStateCacheInvalidator.DisplayName
        {
            get
            {
                // Invariant culture keeps the displayed text independent of the user's locale, for
                // example property "IFoo.Bar".
                return string.Format(CultureInfo.InvariantCulture, @"property ""{0}.{1}""", Interface.Name, Name);
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The base clone copies fields shallowly, so the mutable settings objects are cloned
            // separately below; otherwise the copy and the original would share and change the
            // same cache, range, simulation and command data.
            IviComProperty property = (IviComProperty)base.Clone();
            property.Cache = (StateCacheInfo)Cache.Clone();
            property.RangeCheck = (RangeCheckInfo)RangeCheck.Clone();
            property.Simulation = (SimulationInfo)Simulation.Clone();
            // The linked C function, parameters and attribute are not cloned, so the copy still
            // refers to the same objects as the original.
            property.InstrumentCommandMap = (ModelSpecificCollection<PropertyInstrumentCommandInfo>)InstrumentCommandMap.Clone();
            return property;
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.IviC
{
  /// <summary>
  /// Represents an attribute within an <see cref="IviCEntry" /> of a component driver.
  /// </summary>
  public sealed class IviCAttribute : IviCFunctionAndAttributeBase
  {
    #region Construction

    /// <summary>
    /// Initializes an instance of <see cref="IviCAttribute" />.
    /// </summary>
    public IviCAttribute() :
      base()
    {
      // New attributes start as read-write Real64 with no coercion, and with empty command,
      // range-check and simulation data.
      Access = PropertyAccess.ReadWrite;
      Type = IviCPrimitiveType.Real64;
      // These containers have private setters and are replaced only in Clone, so callers always
      // get an instance that is never null.
      InstrumentCommandMap = new ModelSpecificCollection<PropertyInstrumentCommandInfo>();
      RangeCheck = new RangeCheckInfo();
      Simulation = new SimulationInfo();
      Coercion = CoercionStyleEx.None;
    }

    #endregion Construction

    #region EntityType

    /// <summary>
    /// Gets the type of the element.
    /// </summary>
    public override EntityType EntityType
    {
      get
      {
        return EntityType.IviCAttribute;
      }
    }

    #endregion EntityType

    #region PrefixedName

    /// <summary>
    /// Gets the displayed and prefixed attribute name.  IVI-C drivers prefix the names of attribute macros.
    /// </summary>
    public override string PrefixedName
    {
      get
      {
        // The prefix comes from the library, so the same Name yields a different macro name under
        // another library prefix.
        return Library.AttributeMacroNamePrefix + Name;
      }
    }

    #endregion PrefixedName

    #region Access

    /// <summary>
    /// Gets or sets the supported methods of accessing the data associated with the attribute.
    /// </summary>
    public PropertyAccess Access { get; set; }

    #endregion Access

    #region InstrumentCommandMap

    /// <summary>
    /// Gets a collection of the attribute's model-specific function instrument commands and responses.
    /// </summary>
    public ModelSpecificCollection<PropertyInstrumentCommandInfo> InstrumentCommandMap { get; private set; }

    #endregion InstrumentCommandMap

    #region ImplementationReferencesModelOrFamily

    /// <summary>
    /// Indicates whether or not the implementation of the element references a model or family name.
    /// </summary>
    /// <param name="modelOrFamily">The model or family name to test for.</param>
    /// <returns>True if the model or family name path is referenced within the element implementation; otherwise false.</returns>
    public override bool ImplementationReferencesModelOrFamily(string modelOrFamily)
    {
      // Any one of the four sources is enough. A model key that appears only in range-check or
      // simulation data still counts as a reference.
      return
        base.ImplementationReferencesModelOrFamily(modelOrFamily) ||
        InstrumentCommandMap.Keys.Contains(modelOrFamily) ||
        Simulation.DataMap.Keys.Contains(modelOrFamily) ||
        RangeCheck.DataMap.Keys.Contains(modelOrFamily);
    }

    #endregion ImplementationReferencesModelOrFamily

    #region AttributeId

    /// <summary>
    /// Gets the base ID number for the attribute.
    /// </summary>
    public long AttributeIdBase
    {
      get
      {
        if (IsChannelCountAttribute)
        {
          // Only the attribute that counts its repeated capability's channels, named exactly
          // "CHANNEL_COUNT", uses this fixed base. Renaming it or changing its Kind moves its ID
          // onto the library or specification base.
          return IviCLibrary.InherentAttributeIdBase;
        }
        else if (IsIviFunctionOrAttribute)
        {
          return IviSpecification.IviC.AttributeIdBase;
        }
        else
        {
          return Library.AttributeIdBase;
        }
      }
    }

    /// <summary>
    /// Gets the ID number for the attribute.
    /// </summary>
    public long AttributeId
    {
      get
      {
        // The offset is added to whichever base applies, so changing Kind, Name or the IVI status
        // of the element changes the ID even when the offset stays the same.
        return AttributeIdBase + AttributeIdOffset;
      }
    }

    /// <summary>
    /// Gets or sets the attribute ID offset of the from the library-specified base attribute
    /// ID.
    /// </summary>
    public int AttributeIdOffset { get; set; }

    #endregion AttributeId

    #region Type

    /// <summary>
    /// Gets or sets the Custom Type associated with the attribute.
    /// </summary>
    public IviCType Type { get; set; }

    #endregion Type

    #region Kind

    /// <summary>
    /// Gets or sets the member of the <see cref="AttributeKind" /> set that
    /// most closely represents this attribute from a semantic standpoint.
    /// </summary>
    public AttributeKind Kind { get; set; }

    #endregion Kind

    #region IsRepeatedCapabilityManagementFunctionOrAttribute

    /// <summary>
    /// Indicates whether or not the attribute is used for repeated capability management.
    /// </summary>
    public override bool IsRepeatedCapabilityManagementFunctionOrAttribute
    {
      get
      {
        return IsRepeatedCapabilityManagementAttribute;
      }
    }

    #endregion IsRepeatedCapabilityManagementFunctionOrAttribute

    #region IsDirectIOFunctionOrAttribute

    /// <summary>
    /// Gets a value that indicates whether or not the element is one of the built-in function or attributes used for direct IO.
    /// </summary>
    public override bool IsDirectIOFunctionOrAttribute
    {
      get
      {
        // Either built-in direct IO attribute is enough, and both also disable simulation.
        return IsDirectIOSessionAttribute || IsDirectIOTimeoutAttribute;
      }
    }

    #endregion IsDirectIOFunctionOrAttribute

    #region IsRepeatedCapabilityManagementAttribute

    /// <summary>
    /// Indicates whether or not the attribute is used for repeated capability management.
    /// </summary>
    public bool IsRepeatedCapabilityManagementAttribute
    {
      get
      {
        // These three Kinds mark attributes that manage repeated capabilities. Such attributes
        // cannot be simulated.
        return Kind == AttributeKind.RepCapCount || Kind == AttributeKind.RepCapName || Kind == AttributeKind.RepCapSelector;
      }
    }

    #endregion IsRepeatedCapabilityManagementAttribute

    #region IviNetProperty

    /// <summary>
    /// Gets or sets the Ivi.Net property imported for this attribute.
    /// </summary>
    public ZennoVex.Nimbus.IviNet.IviNetProperty IviNetProperty { get; set; }

    #endregion IviNetProperty

    #region IviComProperty

    /// <summary>
    /// Gets or sets the IVI-COM property imported for this attribute.
    /// </summary>
    public ZennoVex.Nimbus.IviCom.IviComProperty IviComProperty { get; set; }

    #endregion IviComProperty

    #region IsReadable

    /// <summary>
    /// Indicates whether or not the element is readable.
    /// </summary>
    public bool IsReadable
    {
      get
      {
        // WriteOnly is the only access value checked here that makes the attribute unreadable.
        return Access == PropertyAccess.ReadOnly || Access == PropertyAccess.ReadWrite;
      }
    }

    #endregion IsReadable

    #region IsWritable

    /// <summary>
    /// Indicates whether or not the attribute is writable.
    /// </summary>
    public bool IsWritable
    {
      get
      {
        return Access == PropertyAccess.WriteOnly || Access == PropertyAccess.ReadWrite;
      }
    }

    #endregion IsWritable

    #region IsChannelCountAttribute

    /// <summary>
    /// Indicates whether or not this attribute represents the channel count for its
    /// repeated capability.
    /// </summary>
    public bool IsChannelCountAttribute
    {
      get
      {
        // The Kind alone is not enough. An associated repeated capability and the exact name are
        // also required.
        return Kind == AttributeKind.RepCapCount && AssociatedRepeatedCapability != null && Name == "CHANNEL_COUNT";
      }
    }

    #endregion IsChannelCountAttribute

    #region IsDirectIOSessionAttribute

    /// <summary>
    /// Gets a value that indicates whether or not this attribute is the built-in Session attribute of the direct IO element.
    /// </summary>
    public bool IsDirectIOSessionAttribute
    {
      get
      {
        // All four conditions must hold, so a user attribute with the same name but another type,
        // Kind or parent branch is not treated as built-in. The type is compared by reference
        // against the shared primitive instance.
        return Name == IviSpecification.IviC.DirectIOSessionAttributeName &&
          ReferenceEquals(Type, IviCPrimitiveType.Session) &&
          Kind == AttributeKind.Normal &&
          ParentBranch != null && ParentBranch.DisplayName == IviSpecification.IviC.DirectIOElementDisplayName;
      }
    }

    #endregion IsDirectIOSessionAttribute

    #region IsDirectIOTimeoutAttribute

    /// <summary>
    /// Gets a value that indicates whether or not this attribute is the built-in Timeout attribute of the direct IO element.
    /// </summary>
    public bool IsDirectIOTimeoutAttribute
    {
      get
      {
        // This matches only when the type is the shared Int32 instance. The Timeout attribute is
        // checked in the same way as the Session attribute.
        return Name == IviSpecification.IviC.DirectIOTimeoutAttributeName &&
          ReferenceEquals(Type, IviCPrimitiveType.Int32) &&
          Kind == AttributeKind.Normal &&
          ParentBranch != null && ParentBranch.DisplayName == IviSpecification.IviC.DirectIOElementDisplayName;
      }
    }

    #endregion IsDirectIOTimeoutAttribute

    #region IsTypeInUse

    /// <summary>
    /// Indicates if the specified IviCType is associated with this element.
    /// </summary>
    /// <param name="type">The IviCType to check for.</param>
    /// <returns>True if it is in use; otherwise false.</returns>
    public override bool IsTypeInUse(IviCType type)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }

      // Types are compared by reference, so a separate but equivalent IviCType instance does not
      // count as being in use.
      return ReferenceEquals(Type, type);
    }

    #endregion IsTypeInUse

    #region RangeCheck

    /// <summary>
    /// Gets the range check information for this attribute.
    /// </summary>
    public RangeCheckInfo RangeCheck { get; private set; }

    #endregion RangeCheck

    #region Simulation

    /// <summary>
    /// Gets the simulation information for this attribute.
    /// </summary>
    public SimulationInfo Simulation { get; private set; }

    #endregion Simulation

    #region Coercion

    /// <summary>
    /// Gets or sets a value that indicates the style of coercion that should be used for this attribute.
    /// </summary>
    public CoercionStyleEx Coercion { get; set; }

    #endregion Coercion

    #region CanSimulate

    /// <summary>
    /// Gets a value that indicates whether the attribute can be simulated.
    /// </summary>
    public bool CanSimulate
    {
      get
      {
        // The management attributes for repeated capabilities and the direct IO attributes get no
        // simulation data at all.
        if (IsRepeatedCapabilityManagementAttribute || IsDirectIOFunctionOrAttribute)
        {
          return false;
        }

        IviCEnum enumType = this.Type as IviCEnum;
        // An enum with no members has no value to simulate. Other types, including enums that have
        // members, can be simulated.
        if (enumType != null && enumType.Members.Count == 0)
        {
          return false;
        }

        return true;
      }
    }

    #endregion CanSimulate

    #region GetSynchronizedName

    /// <summary>
    /// Gets the synchronized name of an IviCom Property element.
    /// </summary>
    /// <param name="prop">The IviCom Property element to get the synchronized name for.</param>
    /// <returns>The synchronized name.</returns>
    public static string GetSynchronizedName(ZennoVex.Nimbus.IviCom.IviComProperty prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException("prop");
      }

      // The property name is converted from PascalCase to the uppercase style these attribute
      // names use. IVI-COM and IVI.NET properties are converted by the same rule.
      return EvneVex.Utility.StringUtility.PascalCaseToUppercase(prop.Name);
    }

    /// <summary>
    /// Gets the synchronized name of an IviNet Property element.
    /// </summary>
    /// <param name="prop">The IviNet Property element to get the synchronized name for.</param>
    /// <returns>The synchronized name.</returns>
    public static string GetSynchronizedName(ZennoVex.Nimbus.IviNet.IviNetProperty prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException("prop");
      }

      return EvneVex.Utility.StringUtility.PascalCaseToUppercase(prop.Name);
    }

    #endregion GetSynchronizedName

    #region GetSynchronizedName

    /// <summary>
    /// Gets the synchronized name of the display name given.
    /// </summary>
    /// <param name="displayName">The display name to get the synchronized name for.</param>
    /// <returns>The synchronized name.</returns>
    public static string GetSynchronizedName(string displayName)
    {
      if (displayName == null)
      {
        throw new ArgumentNullException("displayName");
      }

      // Display names are treated as sentences rather than PascalCase, so they go through a
      // different conversion.
      return EvneVex.Utility.StringUtility.SentenceToUppercase(displayName);
    }

    #endregion GetSynchronizedName

    #region GetAvailablePrimitiveTypes

    /// <summary>
    /// Gets an array of all primitive IVI-C types.
    /// </summary>
    /// <returns>An array of all primitive IVI-C types.</returns>
    public static IviCType[] GetAvailablePrimitiveTypes()
    {
      // The list is turned into a new array on each call, so callers may change the result without
      // affecting later calls.
      return new List<IviCType>()
      {
        IviCPrimitiveType.Boolean,
        IviCPrimitiveType.String,
        IviCPrimitiveType.Int32,
        IviCPrimitiveType.Int64,
        IviCPrimitiveType.Real64,
        IviCPrimitiveType.Session
      }.ToArray();
    }

    #endregion GetAvailablePrimitiveTypes

    #region IsCompatibleType (ZennoVex.Nimbus.IviCom.IviComType)

    /// <summary>
    /// Determines what IVI-COM types are compatible.
    /// </summary>
    /// <param name="type">The IVI-COM type to find a compatible IVI-C type for.</param>
    /// <returns>True if the utility can convert between the types automatically.</returns>
    public static bool IsCompatibleType(ZennoVex.Nimbus.IviCom.IviComType type)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }

      // Every enum counts as compatible whatever its underlying type. Other types are matched by
      // their exact, case-sensitive names.
      if (type is ZennoVex.Nimbus.IviCom.IviComEnum)
      {
        return true;
      }

      switch (type.Name)
      {
        // The cases are grouped as integer or boolean, 32-bit, 64-bit, real and string names.
        // Every group returns true, and any name not listed falls through to false.
        case "short":
        case "VARIANT_BOOL":
        case "bool":
        case "BOOL":
        case "VARIANT_BOOL*":
          return true;

        case "int":
        case "LONG":
        case "long":
        case "__int32":
          return true;

        case "__int64":
          return true;

        case "double":
        case "DOUBLE":
          return true;

        case "BSTR":
        case "BSTR*":
        case "wchar_t*":
          return true;
      }

      return false;
    }

    #endregion IsCompatibleType (ZennoVex.Nimbus.IviCom.IviComType)

    #region IsCompatibleType (ZennoVex.Nimbus.IviNet.IviNetType)

    /// <summary>
    /// Determines whether or not it is possible to convert the specified IVI.NET type to an IviCType.
    /// </summary>
    /// <param name="type">The IVI.NET type to check.</param>
    /// <param name="typeCache">The cache of inherent IviNetTypes.</param>
    /// <returns>True if the utility can convert between the types automatically.</returns>
    public static bool IsCompatibleType(ZennoVex.Nimbus.IviNet.IviNetType type, ZennoVex.Nimbus.IviNet.IviNetTypeCache typeCache)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }

      // Arrays are rejected before the enum and name checks, so an array of enums or of
      // System.Int32 is incompatible.
      if (type.IsArray)
      {
        return false;
      }

      if (type is ZennoVex.Nimbus.IviNet.IviNetEnum)
      {
        return true;
      }

      // PrecisionTimeSpan is looked up through the cache supplied by the caller, while TimeSpan is
      // a shared instance. Both are compared by reference, not by name.
      if (ReferenceEquals(type, typeCache.InherentTypes.PrecisionTimeSpan) ||
        ReferenceEquals(type, ZennoVex.Nimbus.IviNet.IviNetCommonType.TimeSpan))
      {
        return true;
      }

      // Types are matched by their namespace-qualified name, so a type named "Int32" outside
      // System does not match.
      switch (type.NamespaceQualifiedName)
      {
        case "System.Boolean":
        case "System.Int16":
          return true;

        case "System.Int32":
          return true;

        case "System.Int64":
          return true;

        case "System.Double":
          return true;

        case "System.String":
          return true;
      }

      return false;
    }

    #endregion IsCompatibleType (ZennoVex.Nimbus.IviNet.IviNetType)

    #region IsValidName

    /// <summary>
    /// Indicates whether or not a valid name has been provided.
    /// </summary>
    /// <param name="name">The name to test for validity.</param>
    /// <returns>True if the name is valid; otherwise false.</returns>
    public static bool IsValidName(string name)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name");
      }

      // An empty name is invalid but raises no exception. Only null throws.
      if (name.Length == 0)
      {
        return false;
      }

      if (!Char.IsLetter(name[0]))
      {
        return false;
      }

      // The first character must be an uppercase letter, so a leading digit or underscore makes
      // the name invalid.
      if (!Char.IsUpper(name[0]))
      {
        return false;
      }

      // After the first character, only uppercase letters, digits and underscores are allowed. For
      // example "VOLTAGE_2" is valid, while "Voltage" and "VOLT-2" are not.
      for (Int32 i = 1; i < name.Length; i++)
      {
        Char curCharacter = name[i];

        if (!Char.IsLetterOrDigit(curCharacter) && curCharacter != '_')
        {
          return false;
        }

        // Char.IsUpper is false for letters that have no case, so such letters are rejected here
        // as well.
        if (Char.IsLetter(curCharacter) && !Char.IsUpper(curCharacter))
        {
          return false;
        }
      }

      return true;
    }

    #endregion IsValidName

    #region TransformCommands

    /// <summary>
    /// Transforms the out parameters of all the setter and getter commands that pass a selector test by a transform function.  This function is called on element
    /// cloning events, and it is here that commands can be updated to accommodate function parameter renaming.
    /// </summary>
    /// <typeparam name="TToken">The type of the instrument command and response tokens</typeparam>
    /// <param name="apply">A value indicating whether or not the transformations should be applied to the instrument commands and responses or simply be checked.</param>
    /// <param name="selector">The selector test.</param>
    /// <param name="transform">The transform function to apply to the selected tokens.</param>
    /// <returns>A list of the changes that were made, if any.</returns>
    public override IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
    {
      List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();

      // GetterCommand
      // Iterate through the models and replace the tokens with new ones
      foreach (KeyValuePair<string, PropertyInstrumentCommandInfo> defPair in InstrumentCommandMap)
      {
        string transformedGetterCommand = InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, ZennoVex.Nimbus.VisaNet.PrintfToken, IviCFunctionParameter, IviCType, ZennoVex.Nimbus.VisaNet.PrintfNumericToken, ZennoVex.Nimbus.VisaNet.ScanfStringToken>.Transform<TToken>(defPair.Value.GetterCommand, selector, transform);
        // A command is recorded only when its text actually changes. With apply false, the
        // returned list previews the rewrite and leaves the command map untouched.
        if (transformedGetterCommand != defPair.Value.GetterCommand)
        {
          // The old text is saved before assignment because the change record needs both the old
          // and the new strings.
          string oldGetterCommand = defPair.Value.GetterCommand;
          if (apply)
          {
            defPair.Value.GetterCommand = transformedGetterCommand;
          }

          changes.Add(new InstrumentCommandChange(defPair.Key, oldGetterCommand, transformedGetterCommand, InstrumentCommandChangeKind.GetterCommand));
        }
      }

      // SetterCommand
      foreach (KeyValuePair<string, PropertyInstrumentCommandInfo> defPair in InstrumentCommandMap)
      {
        // Setter commands run through the same printf-token parser as getter commands, but in a
        // separate pass. The result lists every getter change before any setter change.
        string transformedSetterCommand = InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, ZennoVex.Nimbus.VisaNet.PrintfToken, IviCFunctionParameter, IviCType, ZennoVex.Nimbus.VisaNet.PrintfNumericToken, ZennoVex.Nimbus.VisaNet.ScanfStringToken>.Transform<TToken>(defPair.Value.SetterCommand, selector, transform);
        if (transformedSetterCommand != defPair.Value.SetterCommand)
        {
          string oldSetterCommand = defPair.Value.SetterCommand;
          if (apply)
          {
            defPair.Value.SetterCommand = transformedSetterCommand;
          }

          changes.Add(new InstrumentCommandChange(defPair.Key, oldSetterCommand, transformedSetterCommand, InstrumentCommandChangeKind.SetterCommand));
        }
      }

      return changes;
    }

    #endregion TransformCommands

    #region TransformResponses

    /// <summary>
    /// Transforms the out parameters of all the getter responses that pass a selector test by a transform function.  This function is called on element
    /// cloning events, and it is here that responses can be updated to accommodate function parameter renaming.
    /// </summary>
    /// <typeparam name="TToken">The type of the instrument command and response tokens</typeparam>
    /// <param name="apply">A value indicating whether or not the transformations should be applied to the instrument commands and responses or simply be checked.</param>
    /// <param name="selector">The selector test.</param>
    /// <param name="transform">The transform function to apply to the selected tokens.</param>
    /// <returns>A list of the changes that were made, if any.</returns>
    public override IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
    {
      List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();

      // GetterResponse
      foreach (KeyValuePair<string, PropertyInstrumentCommandInfo> defPair in InstrumentCommandMap)
      {
        // Responses go through the scanf-token parser instead of the printf one. Only getter
        // responses exist, because a setter has no response to parse.
        string transformedGetterResponse = InstrumentCommandOrResponseParser<IviCInstrumentResponseSpecifier, IviCInstrumentResponseParamTag, ZennoVex.Nimbus.VisaNet.ScanfToken, IviCFunctionParameter, IviCType, ZennoVex.Nimbus.VisaNet.ScanfNumericToken, ZennoVex.Nimbus.VisaNet.ScanfStringToken>.Transform<TToken>(defPair.Value.GetterResponse, selector, transform);
        // As with commands, an unchanged response adds no entry. An empty result means no model's
        // response mentions the selected tokens.
        if (transformedGetterResponse != defPair.Value.GetterResponse)
        {
          string oldGetterResponse = defPair.Value.GetterResponse;
          if (apply)
          {
            defPair.Value.GetterResponse = transformedGetterResponse;
          }

          changes.Add(new InstrumentCommandChange(defPair.Key, oldGetterResponse, transformedGetterResponse, InstrumentCommandChangeKind.GetterResponse));
        }
      }

      return changes;
    }

    #endregion TransformResponses

    #region Validate

    /// <summary>
    /// Validates the element to find errors.  Debug-only.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void Validate(DriverBase driver, IviCBranchNode parentBranch)
    {
      // This method runs only in DEBUG builds, because of the Conditional attribute. In release
      // builds the call, including its arguments, is removed and these checks never run.
      if (driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      if (parentBranch == null)
      {
        throw new ArgumentNullException("parentBranch");
      }
    }

    #endregion Validate

    #region Clone

    /// <summary>
    /// Creates a copy of the attribute.
    /// </summary>
    /// <returns>Returns a copy of the attribute.</returns>
    public override object Clone()
    {
      // base.Clone is taken to return an IviCAttribute, so the cast assumes it builds an object of
      // the same runtime type. The three containers are then replaced so that editing the clone's
      // range checks, simulation data or commands leaves this attribute unchanged.
      IviCAttribute clone = (IviCAttribute)base.Clone();
      clone.RangeCheck = (RangeCheckInfo)RangeCheck.Clone();
      clone.Simulation = (SimulationInfo)Simulation.Clone();
      // TransformCommands and TransformResponses write into the entries of this map, so it has to
      // be copied before any rename rewrite runs on the clone.
      clone.InstrumentCommandMap = (ModelSpecificCollection<PropertyInstrumentCommandInfo>)InstrumentCommandMap.Clone();
      return clone;
    }

    #endregion Clone
  }
} // ZennoVex.Nimbus.IviC

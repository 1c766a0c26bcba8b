using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ZennoVex.Utility;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.IviC
{
  /// <summary>
  /// IVI-C function
  /// </summary>
  [DebuggerDisplay("\\{DisplayName = {DisplayName}}")]
  public sealed class IviCFunction : IviCFunctionAndAttributeBase
  {
    // private data members
    private NamedItemCollection<IviCFunctionParameter> _functionParameters;
    private FunctionKind _functionKind;
    private IviComMethodAndPropertyBase _iviComMethodOrProperty;
    private ModelSpecificCollection<MethodInstrumentCommandInfo> _instrumentCommandMap;

    /// <summary>
    /// Constructor
    /// </summary>
    public IviCFunction()
    {

      // Parameters are keyed by name through this selector, which Clone relies on when it relinks
      // size parameters by name.
      _functionParameters = new NamedItemCollection<IviCFunctionParameter>(FunctionParameterNameSelector);

      // IVI-COM methods and properties will get their return values converted to
      // ViStatus, so the style is implicitly the same as the others.
      ImplementationStyle = ImplementationStyle.Manual;
      InstrumentCommandMap = new ModelSpecificCollection<MethodInstrumentCommandInfo>();
    }

    private static string FunctionParameterNameSelector(IviCFunctionParameter fp)
    {
      return fp.Name;
    }

    /// <summary>
    /// The entity type
    /// </summary>
    public override EntityType EntityType
    {
      get { return EntityType.IviCFunction; }
    }


    /// <summary>
    /// The name of the function with the prefix
    /// </summary>
    public override string PrefixedName
    {
      get
      {
        // Unlike errors and enum members, the prefix is used as-is, without upper-casing, since C
        // function names keep their case.
        return Library.Prefix + "_" + Name;
      }
    }

    /// <summary>
    /// The collection of IVI-C function parameters
    /// </summary>
    public NamedItemCollection<IviCFunctionParameter> Parameters
    {
      get { return _functionParameters; }
      // The setter is private so that only Clone can replace the collection; callers mutate the
      // existing one instead.
      private set { _functionParameters = value; }
    }

    /// <summary>
    /// The kind of the function (e.g. regular, initialization, etc.)
    /// </summary>
    public FunctionKind Kind
    {
      get { return _functionKind; }
      set { _functionKind = value; }
    }

    /// <summary>
    /// The return value's type
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public IviCType ReturnValueType
    {
      // Every IVI-C function returns a status code, whatever the COM member returned, so this
      // never varies per instance.
      get { return IviCPrimitiveType.Status; }
    }

    /// <summary>
    /// Whether the return value is an array
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public bool ReturnValueIsArray
    {
      get { return false; }
    }




    /// <summary>
    /// Returns true if this function is part of the dual interface
    /// e.g. something like outputs[].SelectByName
    /// </summary>
    public bool IsRepeatedCapabilityManagementFunction
    {
      get
      {
        return Kind == FunctionKind.RepCapGetName ||
               Kind == FunctionKind.RepCapSetSelector;
      }
    }


    /// <summary>
    /// The corresponding IVI-COM method or property, or null if this
    /// IVI-C function does not have a corresponding IVI-COM method
    /// or property (such as if it is from IviDmm, or if the IVI-COM
    /// category is not defined).
    /// </summary>
    public IviComMethodAndPropertyBase IviComMethodOrProperty
    {
      get { return _iviComMethodOrProperty; }
      set { _iviComMethodOrProperty = value; }
    }



    /// <summary>
    /// Gets or sets the IVI.NET method this function was made for.
    /// </summary>
    public ZennoVex.Nimbus.IviNet.IviNetMethod IviNetMethod { get; set; }

    /// <summary>
    /// Gets the instrument commands of the function, one entry per model or family.
    /// </summary>
    public ModelSpecificCollection<MethodInstrumentCommandInfo> InstrumentCommandMap
    {
      get { return _instrumentCommandMap; }
      private set { _instrumentCommandMap = value; }
    }

    public override bool IsRepeatedCapabilityManagementFunctionOrAttribute
    {
      get { return IsRepeatedCapabilityManagementFunction; }
    }

    /// <summary>
    /// Gets whether the function is one of the direct IO functions (made for a direct IO method).
    /// </summary>
    public override bool IsDirectIOFunctionOrAttribute
    {
      get { return IviNetMethod != null && IviNetMethod.IsDirectIOMember; }
    }

    /// <summary>
    /// Transforms the tokens of the function's commands that pass the selector; with apply false
    /// only the list of changes is given.
    /// </summary>
    public override System.Collections.Generic.IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
    {
      var changes = new System.Collections.Generic.List<InstrumentCommandChange>();
      foreach (var pair in InstrumentCommandMap)
      {
        string transformed = InstrumentCommandOrResponseParser<IviCInstrumentCommandSpecifier, IviCInstrumentCommandParamTag, ZennoVex.Nimbus.VisaNet.PrintfToken, IviCFunctionParameter, IviCType, ZennoVex.Nimbus.VisaNet.PrintfNumericToken, ZennoVex.Nimbus.VisaNet.ScanfStringToken>.Transform<TToken>(pair.Value.Command, selector, transform);
        if (transformed != pair.Value.Command)
        {
          string old = pair.Value.Command;
          if (apply)
            pair.Value.Command = transformed;
          changes.Add(new InstrumentCommandChange(pair.Key, old, transformed, InstrumentCommandChangeKind.MethodCommand));
        }
      }
      return changes;
    }

    /// <summary>
    /// Transforms the tokens of the function's responses, as TransformCommands does.
    /// </summary>
    public override System.Collections.Generic.IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
    {
      var changes = new System.Collections.Generic.List<InstrumentCommandChange>();
      foreach (var pair in InstrumentCommandMap)
      {
        string transformed = InstrumentCommandOrResponseParser<IviCInstrumentResponseSpecifier, IviCInstrumentResponseParamTag, ZennoVex.Nimbus.VisaNet.ScanfToken, IviCFunctionParameter, IviCType, ZennoVex.Nimbus.VisaNet.ScanfNumericToken, ZennoVex.Nimbus.VisaNet.ScanfStringToken>.Transform<TToken>(pair.Value.Response, selector, transform);
        if (transformed != pair.Value.Response)
        {
          string old = pair.Value.Response;
          if (apply)
            pair.Value.Response = transformed;
          changes.Add(new InstrumentCommandChange(pair.Key, old, transformed, InstrumentCommandChangeKind.MethodResponse));
        }
      }
      return changes;
    }

    /// <summary>
    /// Returns true if this function belongs to a standard
    /// or class-compliant IVI specification
    /// </summary>
    public bool IsIviFunction
    {
      get { return (IviSpecification != null); }
    }

    /// <summary>
    /// Returns true if the specified IVI-C type is used by
    /// any of the function's parameters.
    /// </summary>
    public override bool IsTypeInUse(IviCType type)
    {
      if (type == null)
        throw new ArgumentNullException("type");

      foreach (IviCFunctionParameter param in Parameters)
      {
        // This compares by reference, so an equal-looking but different type instance does not
        // count as in use.
        if (param.Type == type)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the name for an IVI-C function based on an IVI-COM
    /// type library method
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public static string GetSynchronizedName(IviComMethod iviComMeth)
    {
      if (iviComMeth == null)
        throw new ArgumentNullException("iviComMeth");

      return iviComMeth.Name;
    }

    /// <summary>
    /// Returns the name for an IVI-C function based on an IVI-C
    /// display name
    /// </summary>
    /// <param name="iviCDisplayName">An IVI-C function display name</param>
    public static string GetSynchronizedName(string iviCDisplayName)
    {
      if (iviCDisplayName == null)
        throw new ArgumentNullException("iviCDisplayName");

      return TextUtil.SentenceToPascalCase(iviCDisplayName);
    }

    /// <summary>
    /// Returns the name for an IVI-C getter function based on an 
    /// IVI-COM type library property
    /// </summary>
    /// <param name="iviComProp">An IVI-COM type library property</param>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public static string GetSynchronizedGetterName(IviComProperty iviComProp)
    {
      if (iviComProp == null)
        throw new ArgumentNullException("iviComProp");

      return "Get" + iviComProp.Name;
    }

    /// <summary>
    /// Returns the name for an IVI-C setter function based on an 
    /// IVI-COM type library property
    /// </summary>
    /// <param name="iviComProp">An IVI-COM type library property</param>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public static string GetSynchronizedSetterName(IviComProperty iviComProp)
    {
      if (iviComProp == null)
        throw new ArgumentNullException("iviComProp");

      return "Set" + iviComProp.Name;
    }

    /// <summary>
    /// Returns the display name for an IVI-C function based on an IVI-C
    /// function name.
    /// </summary>
    /// <param name="iviCFuncName">An IVI-C function name</param>
    public static string GetSynchronizedDisplayName(string iviCFuncName)
    {
      if (iviCFuncName == null)
        throw new ArgumentNullException("iviCFuncName");

      return TextUtil.PascalCaseToSentence(iviCFuncName);
    }

    /// <summary>
    /// Returns the RepCapIdentifier parameter, or null if not found
    /// </summary>
    public IviCFunctionParameter FindRepCapIdentifierParameter()
    {
      foreach (IviCFunctionParameter p in Parameters)
      {
        if (p.Kind == ParameterKind.RepCapIdentifier)
          return p;
      }

      return null;
    }

    /// <summary>
    /// Returns the first parameter if it is the session parameter,
    /// or null if not found
    /// </summary>
    public IviCFunctionParameter FindSessionParameter()
    {
      if (Parameters.Count > 0)
      {
        // Only position 0 is checked. A session parameter anywhere else is not found, and it must
        // also be a normal, input-only parameter.
        IviCFunctionParameter firstParam = Parameters[0];

        if (firstParam.Kind == ParameterKind.Normal &&
            firstParam.Type == IviCPrimitiveType.Session &&
            firstParam.Direction == ParameterDirection.In)
        {
          return firstParam;
        }
      }

      return null;
    }

    /// <summary>
    /// Determines whether a name to be used for an IVI-C function is valid
    /// </summary>
    public static bool IsValidName(string name)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      if (name.Length == 0)
        return false;

      // names must begin with an uppercase letter
      if (!Char.IsLetter(name[0]))
        return false;
      // Letters such as those in other scripts pass if Unicode classes them as uppercase. Later
      // characters may be lowercase, unlike enum and error names.
      if (!Char.IsUpper(name[0]))
        return false;

      for (int i = 1; i < name.Length; ++i)
      {
        char c = name[i];

        // only letters, digits, and underscores allowed
        if (!Char.IsLetterOrDigit(c) && c != '_')
          return false;
      }

      // if all characters are valid and we have rejected invalid conditions,
      // the name must be valid
      return true;
    }

    /// <summary>
    /// Determines whether a location to be used for an IVI-C function is valid
    /// </summary>
    public static bool IsValidLocation(string location)
    {
      if (location == null)
        throw new ArgumentNullException("location");

      if (location.Length == 0)
        return false;
        
      // remove leading backslash, if it exists
      if (location.StartsWith("\\", StringComparison.Ordinal))
        location = location.Substring(1);

      // split path into individual diretories
      string[] directoryComponents = location.Split('\\');
      // String.Split always returns at least one element, so this test never rejects. Empty
      // components from doubled or trailing backslashes reach the per-directory check.
      if (directoryComponents.Length == 0)
        return false;

      // each directory must be a valid "display name"
      foreach (string s in directoryComponents)
      {
        if (!IviCNode.IsValidDisplayName(s))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Returns the parameter object for the specified parameter name, or
    /// null if the specified parameter name is not found.
    /// </summary>
    public IviCFunctionParameter FindParameterByName(string name, bool ignoreCase)
    {
      if (name == null)
        throw new ArgumentNullException("name");

      foreach (IviCFunctionParameter param in Parameters)
      {
        //lint -e{9130}
        if (string.Compare(param.Name, name, ignoreCase
            ? StringComparison.OrdinalIgnoreCase
            : StringComparison.Ordinal) == 0)
        {
          return param;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns a parameter name based on baseName that is guaranteed
    /// to be unique.
    /// </summary>
    /// <param name="baseName">The preferred parameter name base</param>
    public string GetUniqueParameterName(string baseName)
    {
      if (baseName == null)
        throw new ArgumentNullException("baseName");

      // A candidate is accepted only when no existing parameter has that name ignoring case.
      return TextUtil.GetUniqueName(
        baseName,
        delegate(string name) { return FindParameterByName(name, true) == null; });
    }
    
    /// <summary>
    /// Returns true if the specified parameter is being used as an actual
    /// size parameter for another parameter.
    /// </summary>
    /// <param name="param">A parameter</param>
    public bool IsUsedAsActualSizeParameter(IviCFunctionParameter param)
    {
      bool result = false;
      foreach (IviCFunctionParameter p in Parameters)
      {
        // This compares by reference, so a null argument matches any parameter that has no actual
        // size parameter.
        if (p.ActualSizeParameter == param)
        {
          result = true;
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Returns true if the specified parameter is being used as a buffer
    /// size parameter for another parameter.
    /// </summary>
    /// <param name="param">A parameter</param>
    public bool IsUsedAsBufferSizeParameter(IviCFunctionParameter param)
    {
      bool result = false;
      foreach (IviCFunctionParameter p in Parameters)
      {
        // This compares by reference, so a null argument matches any parameter that has no buffer
        // size parameter.
        if (p.BufferSizeParameter == param)
        {
          result = true;
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the array buffer associated and its buffer size or actual
    /// size parameter.
    /// </summary>
    /// <param name="bufferSizeOrActualSizeParam">
    /// The buffer size or actual size parameter to match
    /// </param>
    /// <returns>The matching parameter, or null if no parameter matches</returns>
    public IviCFunctionParameter GetBufferParameter(IviCFunctionParameter bufferSizeOrActualSizeParam)
    {
      IviCFunctionParameter bufferParam = null;

      foreach (IviCFunctionParameter param in Parameters)
      {
        // The first parameter in order wins, and on the same parameter the buffer-size link is
        // tested before the actual-size link. Passing null returns the first parameter that lacks
        // either link.
        if (param.BufferSizeParameter == bufferSizeOrActualSizeParam)
        {
          bufferParam = param;
          break;
        }

        if (param.ActualSizeParameter == bufferSizeOrActualSizeParam)
        {
          bufferParam = param;
          break;
        }
      }

      return bufferParam;
    }

    /// <summary>
    /// Used to validate the function
    /// </summary>
    /// <param name="driver">
    /// The driver the function belongs to, used to access global named values
    /// </param>
    /// <param name="parentBranch">
    /// The parent IVI-C branch
    /// </param>
    [Conditional("DEBUG")]
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
    public void Validate(DriverBase driver, IviCBranchNode parentBranch)
    {
      if (parentBranch == null)
        throw new ArgumentNullException("parentBranch");

      bool repcapMgmt = IsRepeatedCapabilityManagementFunction;

      foreach (IviCFunctionParameter param in Parameters)
      {
      }
    }

    /// <summary>
    /// Returns a deep copy of this object
    /// </summary>
    public override object Clone()
    {
      // The base clone copies the parameter collection reference, so it is replaced here;
      // otherwise the two functions would share and mutate one collection.
      IviCFunction clone = (IviCFunction)base.Clone();

      clone.Parameters = new NamedItemCollection<IviCFunctionParameter>(FunctionParameterNameSelector);
      clone.InstrumentCommandMap = (ModelSpecificCollection<MethodInstrumentCommandInfo>)InstrumentCommandMap.Clone();

      foreach (IviCFunctionParameter param in Parameters)
      {
        IviCFunctionParameter paramClone = (IviCFunctionParameter)param.Clone();
        // Each cloned parameter is pointed at the new function, so it does not still refer to the
        // original.
        paramClone.ParentFunction = clone;
        clone.Parameters.Add(paramClone);
      }

      // reconfigure in/out parameters in the clone to reference their
      // clone in/out parameters
      foreach (IviCFunctionParameter paramClone in clone.Parameters)
      {
        if (paramClone.BufferSizeParameter != null)
        {
          // The copied reference still points to the original function's parameter, and the name
          // lookup swaps it for its clone. This needs parameter names to be unique.
          paramClone.BufferSizeParameter = clone.Parameters[paramClone.BufferSizeParameter.Name];
        }

        if (paramClone.ActualSizeParameter != null)
        {
          paramClone.ActualSizeParameter = clone.Parameters[paramClone.ActualSizeParameter.Name];
        }
      }

      return clone;
    }
  }
}

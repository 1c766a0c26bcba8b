/*
 * Models one method of an IVI-COM interface on top of IviComMethodAndPropertyBase. It adds the
 * return value (type, array flag, help text and linked IVI-C return parameter), the method kind, a
 * link to an IVI-C function and a per-model Instrument Command map. Several read-only properties
 * work from the current state instead of stored flags: whether the method has output or a
 * response, whether it uses a given type, and whether it matches one of four fixed IviDriver
 * direct I/O signatures. UnlinkIviC cuts the two-way links between this method, its parameters and
 * the IVI-C side. Clone copies the Instrument Command map after the base clone has rebuilt the
 * parameters.
 */
using EvneVex.Utility;
using ZennoVex.Nimbus.IviC;
using System;
using System.Globalization;
using System.Linq;


namespace ZennoVex.Nimbus.IviCom
	{
    //=========================================================================
    /// <summary>
    /// Represents one method in an IVI-COM interface.
    /// </summary>
    /// <seealso cref="IviComInterface.Methods"/>
    /// <seealso cref="IviComParameter"/>

	public sealed class IviComMethod : IviComMethodAndPropertyBase, IStateCacheInvalidator
		{


		#region '' Construction and Finalization '''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public IviComMethod()
			{

			// It's hard working on a model when everything is null... so fill in some defaults.

			this.Kind = FunctionKind.Normal;
			// The help summary starts as an empty string, matching the setter's rule that it is
			// never null.
			this.returnValueHelpSummary = String.Empty;
			this.ReturnValueType = IviComPrimitiveType.Void;
			// InitRequired is set here, not in the base constructor, so methods default to true
			// while the base leaves it false. IdlIndex stays -1 until an IDL order is assigned.
			this.InitRequired = true;
			this.IdlIndex = -1;
			this.InstrumentCommandMap = new ModelSpecificCollection<MethodInstrumentCommandInfo>();
			}

		#endregion		
		#region '' Public Properties   '''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public override EntityType EntityType
			{
			get
				{
				return EntityType.IviComMethod;
				}
			}
  


		//---------------------------------------------------------------------
    // This approach is consistent with the IDL syntax --- which indicates
    // if a return type is an array by putting a column after the type.

    public bool ReturnValueIsArray
      {
      get
        {
        return this.returnValueIsArray;
        }
      set
        {
        this.returnValueIsArray = value;
        }
      }



		//---------------------------------------------------------------------
		public IviComType ReturnValueType
      {
      get
        {
        return this.returnValueType;
        }
      set
        {
        this.returnValueType = value;
        }
      }



		//---------------------------------------------------------------------
		public FunctionKind Kind
      {
      get
        {
        return this.functionKind;
        }
      set
        {
        this.functionKind = value;
        }
      }



		//---------------------------------------------------------------------
		public IviCFunction IviCFunction
      {
      get
        {
        return this.iviCFunction;
        }
      set
        {
        this.iviCFunction = value;
        }
      }



		//---------------------------------------------------------------------
		public IviCFunctionParameter ReturnValueIviCParameter
      {
      get
        {
        return this.returnValueIviCParameter;
        }
      set
        {
        this.returnValueIviCParameter = value;
        }
      }
            


		//---------------------------------------------------------------------
		public string ReturnValueHelpSummary
			{
			get
				{
				return this.returnValueHelpSummary;
				}
			set
				{
				// Null is rejected so readers never need a null check. To clear the summary,
				// assign String.Empty.
				if (value == null)
					{
					throw new ArgumentNullException("value");
					}

				this.returnValueHelpSummary = value;
				}
			}



		//---------------------------------------------------------------------
    // When lifting from IDL, this indicates what order the methods appear in.

    public int IdlIndex
      {
      get
        {
        return this.idlIndex;
        }
      set
        {
        this.idlIndex = value;
        }
      }

    //---------------------------------------------------------------------
    public bool IsRepeatedCapabilityManagementMethod
			{
			get
				{
				// Only the two repeated-capability kinds, RepCapGetName and RepCapSetSelector,
				// count. Every other FunctionKind gives false.
				return (this.Kind == FunctionKind.RepCapGetName) || (this.Kind == FunctionKind.RepCapSetSelector);
				}
			}


		//---------------------------------------------------------------------
		public bool HasOutput
			{
			get
				{
				// A non-void return value alone is enough. Otherwise the method has output only if
				// some parameter is Out or InOut, so a void method with only In parameters, or
				// with none, gives false.
				if (this.ReturnValueType != IviComPrimitiveType.Void)
					{
					return true;
					}

				foreach (IviComParameter param in this.Parameters)
					{
					// We treat non-IN-only parameters as outputs.

					if (param.Direction != ParameterDirection.In)
						{
						return true;
						}
					}

				return false;
				}
			}



		//---------------------------------------------------------------------
		public bool IsTypeInUse(IviComType type)
			{
			// Compares the return type and each parameter type with IviComType's == operator.
			// IsArray is ignored, so a Byte array parameter still makes Byte count as in use.
			if (this.ReturnValueType == type)
				{
				return true;
				}

			foreach (IviComParameter param in this.Parameters)
				{
				if (param.Type == type)
					{
					return true;
					}
				}

			return false;
			}

		
		
    //---------------------------------------------------------------------
    public override bool IsDirectIOMethodOrProperty
      {
      get 
        {
        // True when any one of the four exact-signature checks below matches.
        return this.IsDirectIOReadBytesMethod ||
               this.IsDirectIOReadStringMethod ||
               this.IsDirectIOWriteBytesMethod ||
               this.IsDirectIOWriteStringMethod;
        }
      }

    //---------------------------------------------------------------------
    public bool IsDirectIOReadBytesMethod
      {
      get
        {
        // Each direct I/O check requires the owning interface, by its name without prefix, to be
        // IviDriver, plus an exact method name and signature. Interface must therefore be set
        // before these are read. Here the signature is no parameters and a Byte array return, so
        // the same name with a scalar Byte return fails.
        return this.Interface.NameWithoutPrefix == "IviDriver" &&
               this.Name == "ReadHardwareIOBytes" &&
               this.Parameters.Count == 0 &&
               this.ReturnValueType == IviComPrimitiveType.Byte &&
               this.returnValueIsArray;
        }
      }

    //---------------------------------------------------------------------
    public bool IsDirectIOReadStringMethod
      {
      get
        {
        return this.Interface.NameWithoutPrefix == "IviDriver" &&
               this.Name == "ReadHardwareIOString" &&
               this.Parameters.Count == 0 &&
               this.ReturnValueType == IviComPrimitiveType.String &&
               !this.returnValueIsArray;
        }
      }

    //---------------------------------------------------------------------
    public bool IsDirectIOWriteBytesMethod
      {
      get
        {
        // Write-bytes needs exactly one parameter that is a Byte array and a scalar Int64 return
        // value.
        return this.Interface.NameWithoutPrefix == "IviDriver" &&
               this.Name == "WriteHardwareIOBytes" &&
               this.Parameters.Count == 1 &&
               this.Parameters[0].Type == IviComPrimitiveType.Byte &&
               this.Parameters[0].IsArray &&
               this.ReturnValueType == IviComPrimitiveType.Int64 &&
               !this.returnValueIsArray;
        }
      }

    //---------------------------------------------------------------------
    public bool IsDirectIOWriteStringMethod
      {
      get
        {
        // Write-string checks the name and a single scalar String parameter. The return type is
        // not part of this test.
        return this.Interface.NameWithoutPrefix == "IviDriver" &&
               this.Name == "WriteHardwareIOString" &&
               this.Parameters.Count == 1 &&
               this.Parameters[0].Type == IviComPrimitiveType.String &&
               !this.Parameters[0].IsArray;
        }
      }

    //---------------------------------------------------------------------
    public void UnlinkIviC()
      {
      // Each link is two-way. The IVI-C side's back-reference is cleared first, while the forward
      // reference can still reach it, and then the forward reference is cleared. Only each
      // parameter's IviCParameter link is handled here; its getter and setter links are not
      // touched.
      foreach (IviComParameter parameter in this.Parameters)
        {
        if (parameter.IviCParameter != null)
          {
          parameter.IviCParameter.IviComParameter = null;
          parameter.IviCParameter = null;
          }
        }

      if (this.ReturnValueIviCParameter != null)
        {
        this.ReturnValueIviCParameter.IviComParameter = null;
        this.ReturnValueIviCParameter = null;
        }

      if (this.IviCFunction != null)
        {
        this.IviCFunction.IviComMethodOrProperty = null;
        this.IviCFunction = null;
        }

      }

    //---------------------------------------------------------------------
    public static IviComType[] GetAvailablePrimitiveTypes()
      {
      // Builds a new array on each call, so a caller may change it freely. Unlike
      // IviComParameter's list, it includes Void because a method may return nothing.
      return new IviComType[] 
        { 
        IviComPrimitiveType.Void,
        IviComPrimitiveType.Boolean,
        IviComPrimitiveType.String,
        IviComPrimitiveType.Byte,
        IviComPrimitiveType.Int16,
        IviComPrimitiveType.Int32,
        IviComPrimitiveType.Int64,
        IviComPrimitiveType.Single,
        IviComPrimitiveType.Double
        };
      }


    //---------------------------------------------------------------------
    // If the implementation style of this method uses Instrument Command,
    // then the mappings for specific IC labels are stored in this collection.

    public ModelSpecificCollection<MethodInstrumentCommandInfo> InstrumentCommandMap
      {
      get 
        {
        return this.instrumentCommandMap;
        }

      private set
        {
        this.instrumentCommandMap = value;
        }
      }


    //-------------------------------------------------------------------------
    // Indicates whether the method takes arguments that are labeled 'OutX'.
    // Such methods, by definition, have a response.

    public bool HasResponse
      {
      get
        {
        // Only the InstrumentCommand style can report a response; Manual and
        // ManualWithInstrumentCommand both give false. For example, an InstrumentCommand method
        // returning Int32 gives true, and one returning Void gives true only if some parameter is
        // Out or InOut.
        if (this.ImplementationStyle == ImplementationStyle.InstrumentCommand)
          {
          if (this.ReturnValueType == IviComPrimitiveType.Void)
            {
            return this.Parameters.Any (d => d.Direction == ParameterDirection.InOut || 
                                             d.Direction == ParameterDirection.Out);
            }
          
          return true;
          }

        return false;
        }
      }


    //-------------------------------------------------------------------------
    /// <exception cref="ArgumentNullException"/>

    public override void Validate (DriverBase driver, IviComInterface parentIntf)
      {

      // Both arguments are checked for null first, each throwing ArgumentNullException with its
      // own name.
      if (driver == null)
        {
        throw new ArgumentNullException ("driver");
        }

      if (parentIntf == null)
        {
        throw new ArgumentNullException ("parentIntf");
        }

      var iCFunc = this.IviCFunction;
      var comParams = this.Parameters;

      }

    #endregion
    #region '' IStateCacheInvalidator Implementation ''''''''''''''''''''''''''

    //-------------------------------------------------------------------------
    string IStateCacheInvalidator.DisplayName
      {
      get
        {
        // Joins Interface.Name, a dot and Name using the invariant culture, so interface IScope
        // and method Fetch give IScope.Fetch. Interface must be set. As an explicit
        // implementation, it is visible only through an IStateCacheInvalidator reference.
        return String.Format (CultureInfo.InvariantCulture, "{0}.{1}", this.Interface.Name, this.Name);
        }
      }
    #endregion
    #region '' Overrides '''''''''''''''''''''''''''''''''''''''''''''''''''''''

    //---------------------------------------------------------------------
    public override object Clone()
      {
      // The base clone has already rebuilt parameters and SupportedMap. Here the Instrument
      // Command map is replaced by its own Clone result through the private setter, which only
      // this class can call.
      var returnMe = (IviComMethod) base.Clone();

      returnMe.InstrumentCommandMap = (ModelSpecificCollection<MethodInstrumentCommandInfo>)this.InstrumentCommandMap.Clone();
      return returnMe;
      }

		#endregion
		#region '' Private Variables '''''''''''''''''''''''''''''''''''''''''''

		private string returnValueHelpSummary;
		private bool returnValueIsArray;
		private IviComType returnValueType;
		private FunctionKind functionKind;
		private IviCFunction iviCFunction;
		private IviCFunctionParameter returnValueIviCParameter;
		private int idlIndex;
    private ModelSpecificCollection<MethodInstrumentCommandInfo> instrumentCommandMap;
    #endregion
    }
  }

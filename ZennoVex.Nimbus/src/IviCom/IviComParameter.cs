/*
 * Models one parameter of an IVI-COM method or property: name, type, array flag, direction, kind,
 * null allowance and a back-reference to the owning method or property. It also holds links to
 * matching IVI-C function parameters. A method's parameter uses IviCParameter, while a property's
 * parameter uses IviCGetterParameter for the readable side and IviCSetterParameter for the
 * writable side, and Validate picks between them by the parent's type. UnlinkIviC clears all three
 * links in both directions. The static helpers list the primitive types a parameter may have and
 * check a proposed name.
 */
using ZennoVex.Nimbus.IviC;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;


namespace ZennoVex.Nimbus.IviCom
	{
  //=========================================================================
  /// <summary>
  /// Represents one parameter to a method or property in an IVI-COM interface.
  /// </summary>
  /// <seealso cref="IviComInterface.Methods"/>
  /// <seealso cref="IviComInterface.Properties"/>
  /// <seealso cref="IviComMethod.Parameters"/>
  /// <seealso cref="IviComProperty.Parameters"/>

  [DebuggerDisplay ("\\{Name = {Name} Type = {Type.Name} IsArray = {IsArray} Direction = {Direction}}")]
	public sealed class IviComParameter : IviComEntity
    {
		#region '' Construction and Finalization '''''''''''''''''''''''''''''''

		/// <summary>
		/// A new parameter is an In parameter of kind Normal and type Double, with an empty name
		/// and IsArray and AllowNull false, so it is usable before anything else is set.
		/// </summary>
		public IviComParameter()
			{
			this.name = String.Empty;

			// It's hard working on a model when everything is null... so fill in some defaults.

			this.Direction = ParameterDirection.In;
			this.Kind = ParameterKind.Normal;
			this.Type = IviComPrimitiveType.Double;
			}

		#endregion
		#region '' Public Properties ''''''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public override EntityType EntityType
			{
			get
				{
				return EntityType.IviComParameter;
				}
			}
  


		//---------------------------------------------------------------------
		public ParameterDirection Direction
      {
      get
        {
        return this.direction;
        }
      set
        {
        this.direction = value;
        }
      }



		//---------------------------------------------------------------------
		public bool IsArray
      {
      get
        {
        return this.isArray;
        }
      set
        {
        this.isArray = value;
        }
      }
            


		//---------------------------------------------------------------------
		public string Name
			{
			get
				{
				return this.name;
				}
			set
				{
				// Null is rejected, so Name is never null.
				if (value == null)
					{
					throw new ArgumentNullException ("value");
					}
				this.name = value;
				}
			}



		//---------------------------------------------------------------------
		public IviComMethodAndPropertyBase ParentMethodOrProperty
			{
			get
				{
				return this.parentMethodOrProperty;
				}
			// Not set by the constructor. The base class's Clone assigns it for each copied
			// parameter.
			set
				{
				this.parentMethodOrProperty = value;
				}
			}



		//---------------------------------------------------------------------
		public IviComType Type
			{
			get
				{
				return this.type;
				}
			set
				{
				this.type = value;
				}
			}



		//---------------------------------------------------------------------
		public ParameterKind Kind
      {
      get
        {
        return this.parameterKind;
        }
      set
        {
        this.parameterKind = value;
        }
      }



		//---------------------------------------------------------------------
		public IviCFunctionParameter IviCParameter
      {
      get
        {
        return this.iviCParameter;
        }
      set
        {
        this.iviCParameter = value;
        }
      }

		//---------------------------------------------------------------------
		public IviCFunctionParameter IviCGetterParameter
			{
			get
				{
				return this.iviCGetterParameter;
				}
			set
				{
				this.iviCGetterParameter = value;
				}
			}

		//---------------------------------------------------------------------
		public IviCFunctionParameter IviCSetterParameter
			{
			get
				{
				return this.iviCSetterParameter;
				}
			set
				{
				this.iviCSetterParameter = value;
				}
			}



		//---------------------------------------------------------------------
		public bool AllowNull
			{
			get
				{
				return this.allowNull;
				}
			set
				{
				this.allowNull = value;
				}
			}



		//---------------------------------------------------------------------
		public bool IsRepeatedCapabilityIdentifier
			{
			get
				{
				// Derived from Kind, so it is true for exactly the parameters
				// FindRepCapIdentifierParameter looks for.
				return this.Kind == ParameterKind.RepCapIdentifier;
				}
			}


		#endregion
		#region '' Public Methods '''''''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public void UnlinkIviC()
      {
			// Each of the three links is cleared on both sides. The IVI-C parameter's
			// IviComParameter back-reference goes first, while it is still reachable, then this
			// side's reference. Links that are already null are skipped.
			if (this.IviCParameter != null)
				{
				this.IviCParameter.IviComParameter = null;
				this.IviCParameter = null;
				}

			if (this.IviCGetterParameter != null)
				{
				this.IviCGetterParameter.IviComParameter = null;
				this.IviCGetterParameter = null;
				}

			if (this.IviCSetterParameter != null)
				{
				this.IviCSetterParameter.IviComParameter = null;
				this.IviCSetterParameter = null;
				}
      }

		//---------------------------------------------------------------------
    public static IviComType[] GetAvailablePrimitiveTypes()
      {
      // The same types as the method list but without Void. A new array is built on every call.
      return new List<IviComType>
        {
        IviComPrimitiveType.Boolean,
        IviComPrimitiveType.String,
        IviComPrimitiveType.Byte,
        IviComPrimitiveType.Int16,
        IviComPrimitiveType.Int32,
        IviComPrimitiveType.Int64,
        IviComPrimitiveType.Single,
        IviComPrimitiveType.Double
        }.ToArray();
      }


		//---------------------------------------------------------------------
		public static bool IsValidName (string name)
			{
			// Same rules as IviComMethodAndPropertyBase.IsValidName: an upper-case first letter
			// followed by letters, digits or underscores. Range passes and range fails.
			if (name == null)
				{
				throw new ArgumentNullException ("name");
				}

			if (name.Length == 0)
				{
				return false;
				}

			if (!char.IsLetter (name[0]))
				{
				return false;
				}

			if (!char.IsUpper (name[0]))
				{
				return false;
				}

			for (int i = 1; i < name.Length; i++)
				{
				char c = name[i];

				if ((!char.IsLetterOrDigit (c)) && (c != '_'))
					{
					return false;
					}
				}

			return true;
			}


		//---------------------------------------------------------------------
		[Conditional("DEBUG")]
    public void Validate (DriverBase driver, IviComMethodAndPropertyBase parentMethOrProp)
			{

			// Because of the Conditional attribute, calls to this method are compiled only in
			// DEBUG builds. There, a null driver or parent throws ArgumentNullException.
			if (driver == null)
				{
				throw new ArgumentNullException ("driver");
				}

			if (parentMethOrProp == null)
				{
				throw new ArgumentNullException ("parentMethOrProp");
				}


			var parentMethod = parentMethOrProp as IviComMethod;

			if (parentMethod != null)
				{
				var parameter = this.IviCParameter;
				}
			else
				{
				// Any parent that is not an IviComMethod is cast to IviComProperty, so any other
				// kind of parent throws InvalidCastException. The getter link belongs to the
				// readable side and the setter link to the writable side.
				var prop = (IviComProperty) parentMethOrProp;

				if (prop.IsReadable)
					{
					var getterParam = this.IviCGetterParameter;
					}

				if (prop.IsWritable)
					{
					var setterParam = this.IviCSetterParameter;
					}
				}

			}
		#endregion
		#region '' Private Variables '''''''''''''''''''''''''''''''''''''''''''

		private string name;
		private ParameterDirection direction;
		private bool isArray;
		private IviComMethodAndPropertyBase parentMethodOrProperty;
		private IviComType type;
		private ParameterKind parameterKind;
		private IviCFunctionParameter iviCParameter;
		private IviCFunctionParameter iviCGetterParameter;
		private IviCFunctionParameter iviCSetterParameter;
		private bool allowNull;
		#endregion
    }
  }

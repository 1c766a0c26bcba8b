/*
 * Holds what IVI-COM methods and properties have in common: name, owning interface, capability
 * group, a parameter collection keyed by parameter name, implementation style, a per-model
 * supported map and two boolean flags. The qualified names and Published read through Interface,
 * so they need it to be set. The lookup helpers search Parameters in collection order, and
 * GetUniqueParameterName builds on the case-insensitive lookup. Clone gives the copy its own
 * cloned parameters, each re-parented to the copy, and its own SupportedMap result. Derived
 * classes supply IsDirectIOMethodOrProperty and may override the debug-only Validate.
 */
using EvneVex.Utility;
using System;
using System.Diagnostics;


namespace ZennoVex.Nimbus.IviCom
	{
	//=========================================================================
	/// <summary>
	/// The base for classes that represent IVI-COM methods and properties.
	/// </summary>

	[DebuggerDisplay ("\\{Name = {Name} ParamCount = {Parameters.Count}}")]
	public abstract class IviComMethodAndPropertyBase : IviComEntity
    {

		#region '' Construction and Finalization '''''''''''''''''''''''''''''''

		/// <summary>
		/// Runs before any derived constructor, so derived defaults such as the method's
		/// InitRequired override what is left here.
		/// </summary>
		protected IviComMethodAndPropertyBase()
			{
			this.name = String.Empty;

			// It's hard working on a model when everything is null... so fill in some defaults.


			this.Parameters = new NamedItemCollection<IviComParameter>(p => p.Name);
			// Parameters is keyed by each parameter's Name through the selector above.
			this.ImplementationStyle = ImplementationStyle.Manual;
			this.UseStandardPreamble = true;


			// The supported map starts with a single entry under String.Empty holding a
			// SupportedInfo built with true, so every new method or property begins with that one
			// entry.
			this.SupportedMap = new ModelSpecificCollection<SupportedInfo>();
			this.SupportedMap.Add (string.Empty, new SupportedInfo(true));
			}

		#endregion


		#region '' Public Properties ''''''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public abstract bool IsDirectIOMethodOrProperty
			{
			get;
			}

		//---------------------------------------------------------------------
		/// <exception cref="ArgumentNullException"/>

		public string Name
			{
			get
				{
				return this.name;
				}
			set
				{
				// Null is rejected, so Name is never null. An empty name is accepted here even
				// though IsValidName rejects it.
				if (value == null)
					{
					throw new ArgumentNullException ("value");
					}
				this.name = value;
				}
			}
            


		//---------------------------------------------------------------------
		public string TypeQualifiedName
      {
      get
        {
        // Joins Interface.Name and Name with a dot, so IScope and Fetch give IScope.Fetch. It
        // throws NullReferenceException if Interface is unset. NamespaceQualifiedName works the
        // same way using the interface's namespace-qualified name.
        return this.Interface.Name + "." + this.Name;
        }
      }



    //---------------------------------------------------------------------
    public string NamespaceQualifiedName
      {
      get
        {
        return this.Interface.NamespaceQualifiedName + "." + this.Name;
        }
      }


    //---------------------------------------------------------------------
    public IviComInterface Interface
			{
			get
				{
				return this.interf;
				}
			set
				{
				this.interf = value;
				}
			}



		//---------------------------------------------------------------------
		public CapabilityGroup CapabilityGroup
			{
			get
				{
				return this.capabilityGroup;
				}
			set
				{
				this.capabilityGroup = value;
				}
			}



		//---------------------------------------------------------------------
		public NamedItemCollection<IviComParameter> Parameters
			{
			get
				{
				return this.parameters;
				}
			// Only this class replaces the collection, through the constructor, SetParameters
			// (which rejects null) or Clone, so Parameters is never null.
			private set
				{
				this.parameters = value;
				}
			}

    //--------------------------------------------------------------------------
    /// <exception cref="ArgumentNullException"/>

    protected void SetParameters (NamedItemCollection<IviComParameter> parameters)
      {
      if (parameters == null)
        {
        throw new ArgumentNullException ("parameters");
        }

      this.Parameters = parameters;
      }

    //---------------------------------------------------------------------
    // Whether the implementation for this method is generated or manual,
    // and, if manual, uses neither, one, or both of generated methods
    // to perform its behavior.
    //
    // Note that although IviDriver has code generated for IO methods, they
    // are always manually implemented. This is different because they are
    // never delegating to hooks in the instrument driver class.

    public ImplementationStyle ImplementationStyle
      {
      get
        {
        return this.implementationStyle;
        }
      set
        {
        this.implementationStyle = value;
        }
      }

    //---------------------------------------------------------------------
    // Whether there is InstrumentCommand available for this method.

    public bool ImplementationUsesInstrumentCommand
      {
      get
        {
        // True for InstrumentCommand and ManualWithInstrumentCommand. The latter also counts as
        // manual in ImplementationIsManual, so one style can make both properties true.
        return (this.ImplementationStyle == ImplementationStyle.InstrumentCommand) ||
               (this.ImplementationStyle == ImplementationStyle.ManualWithInstrumentCommand);
        }
      }

    //---------------------------------------------------------------------
    // Whether the implementation for this method is manual.

    public bool ImplementationIsManual
      {
      get
        {
        return (this.ImplementationStyle == ImplementationStyle.Manual) ||
               (this.ImplementationStyle == ImplementationStyle.ManualWithInstrumentCommand);
        }
      }



    //---------------------------------------------------------------------
    public ModelSpecificCollection<SupportedInfo> SupportedMap
      {
      get 
        {
        return this.supportedMap;
        }

      // Assigned only by the constructor and Clone.
      private set
        {
        this.supportedMap = value;
        }
      }



		//---------------------------------------------------------------------
		public bool InitRequired
			{
			get
				{
				return this.initializationRequired;
				}
			set
				{
				this.initializationRequired = value;
				}
			}

		//---------------------------------------------------------------------
		public bool UseStandardPreamble
			{
			get
				{
				return this.useStandardPreamble;
				}
			set
				{
				this.useStandardPreamble = value;
				}
			}

		//-------------------------------------------------------------------------
		public RepeatedCapability AssociatedRepeatedCapability
			{
			get
				{
				return this.associatedRepeatedCapability;
				}
			set
				{
				this.associatedRepeatedCapability = value;
				}
			}



		//---------------------------------------------------------------------
    // This is the number that will appear next to the expected result,
    // which is presently set to be CType + HelpContextId.

		public int HelpContextId
			{
			get
				{
				return this.helpContextId;
				}
			set
				{
				this.helpContextId = value;
				}
			}


		//---------------------------------------------------------------------
		public bool Published
			{
			get
				{
				// Not stored here; it is always read from Interface, so it follows the interface's
				// value and needs Interface set.
				return this.Interface.Published;
				}
			}


		#endregion
		#region '' Public Methods ''''''''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		/// <exception cref="ArgumentNullException"/>

    public IviComParameter FindParameterByName (string name, bool ignoreCase)
      {
      if (name == null)
        {
        throw new ArgumentNullException ("name");
        }

      // Returns the first match in collection order, or null if none matches. ignoreCase picks
      // ordinal case-insensitive comparison, so culture rules never apply.
      foreach (IviComParameter param in this.Parameters)
        {
        if (String.Compare (param.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
          {
          return param;
          }
        }

      return null;
      }



		//---------------------------------------------------------------------
    public IviComParameter FindRepCapIdentifierParameter ()
			{
			// Returns the first parameter whose Kind is RepCapIdentifier, or null. Any later
			// parameter of that kind is not reported.
			foreach (IviComParameter param in this.Parameters)
				{
				if (param.Kind == ParameterKind.RepCapIdentifier)
					{
					return param;
					}
				}

			return null;
			}



		//---------------------------------------------------------------------
		/// <exception cref="ArgumentNullException"/>

		public string GetUniqueParameterName (string baseName)
			{
			if (baseName == null)
				{
				throw new ArgumentNullException ("baseName");
				}

			// The predicate accepts a candidate only if no parameter has that name ignoring case.
			// A parameter named volt therefore makes Volt count as taken.
			return StringUtility.GetUniqueName (baseName, delegate (string candidate)
				{
				return (this.FindParameterByName (candidate, true) == null);
				});
			}



		//---------------------------------------------------------------------
		public static bool IsValidName (string name)
			{
			if (name == null)
				{
				throw new ArgumentNullException ("name");
				}

			// A valid name is non-empty, starts with an upper-case letter and continues with only
			// letters, digits or underscores, judged by char's Unicode tests. Volt_2 passes, while
			// volt, 2Volt and Volt-A fail. A null name throws instead of returning false.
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
		public virtual void Validate (DriverBase driver, IviComInterface parentIntf)
			{
			}

		#endregion
		#region '' Overrides '''''''''''''''''''''''''''''''''''''''''''''''''''

		//---------------------------------------------------------------------
		public override object Clone()
			{
			// After base.Clone, the parameter collection is rebuilt from a clone of each
			// parameter, set to point to the copy as its parent. The copy therefore shares neither
			// the collection nor the parameter objects with the source. SupportedMap is then
			// replaced by its own Clone result.
			var returnMe = (IviComMethodAndPropertyBase) base.Clone();

			var errors = new NamedItemCollection<IviComParameter> (p => p.Name);
			foreach (IviComParameter oldParam in this.Parameters)
				{
				var newParam = (IviComParameter) oldParam.Clone();
				newParam.ParentMethodOrProperty = returnMe;

				errors.Add (newParam);
				}

			returnMe.Parameters = errors;
 
			returnMe.SupportedMap = (ModelSpecificCollection<SupportedInfo>) this.SupportedMap.Clone();
			return returnMe;
			}

		#endregion


		#region '' Private Variables '''''''''''''''''''''''''''''''''''''''''''

		private string name;
		private IviComInterface interf;
		private CapabilityGroup capabilityGroup;
		private NamedItemCollection<IviComParameter> parameters;
		private ImplementationStyle implementationStyle;
		private ModelSpecificCollection<SupportedInfo> supportedMap;
		private bool initializationRequired;
		private bool useStandardPreamble;
		private RepeatedCapability associatedRepeatedCapability;
		private int helpContextId;
		#endregion
		}
	}

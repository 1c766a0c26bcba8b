using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// Shared state of interface methods and properties: name, owning type, parameters, per-model
    /// support and code-generation options.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} ParamCount = {Parameters.Count}}")]
    public abstract class IviComMethodAndPropertyBase : IviComEntity
    {
        protected IviComMethodAndPropertyBase()
        {
            this.m_Name = String.Empty;
            this.Parameters = new NamedItemCollection<IviComParameter>(param => param.Name);
            this.ImplementationStyle = ImplementationStyle.Manual;
            this.UseStandardPreamble = true;
            this.SupportedMap = new ModelSpecificCollection<SupportedInfo>();
            // The empty-key entry is the default support record, so a new member is marked
            // supported until a model-specific entry says otherwise.
            this.SupportedMap.Add(String.Empty, new SupportedInfo(true));
        }

        #region Public Members

        #region Properties

        /// <summary>
        /// The name of the method or property.
        /// </summary>
        public string Name
        {
            get { return this.m_Name; }
            set
            {
                // Name is never null, which lets name comparisons and qualified names skip null
                // checks.
                if (value == null)
                    throw new ArgumentNullException();

                this.m_Name = value;
            }
        }

        public string TypeQualifiedName
        {
            // ParentType must be set before this is read, or it throws NullReferenceException.
            get { return this.ParentType.Name + "." + this.Name; }
        }

        public string NamespaceQualifiedName
        {
            get { return this.ParentType.NamespaceQualifiedName + "." + this.Name; }
        }

        /// <summary>
        /// The interface in which the method or property is defined.
        /// </summary>
        public IviComUserDefinedType ParentType
        {
            get { return this.m_ParentType; }
            set { this.m_ParentType = value; }
        }

        /// <summary>
        /// Defines the capability group of the method or property.
        /// </summary>
        public CapabilityGroup CapabilityGroup
        {
            get { return this.m_CapabilityGroup; }
            set { this.m_CapabilityGroup = value; }
        }

        /// <summary>
        /// A list of parameters of the method or property indexer.
        /// </summary>
        public NamedItemCollection<IviComParameter> Parameters
        {
            get { return this.m_Parameters; }
            private set { this.m_Parameters = value; }
        }

        protected void SetParameters(NamedItemCollection<IviComParameter> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            this.Parameters = parameters;
        }

        public ImplementationStyle ImplementationStyle
        {
            get { return this.m_ImplementationStyle; }
            set { this.m_ImplementationStyle = value; }
        }

        /// <summary>
        /// Defines the instruments and/or physical connections that supports this method or property.
        /// </summary>
        public ModelSpecificCollection<SupportedInfo> SupportedMap
        {
            get { return this.m_SupportedMap; }
            private set { this.m_SupportedMap = value; }
        }

        /// <summary>
        /// Indecates whether the class will perform the check-initialized logic when
        /// this method or property is accessed. E.g., the line/panel driver will
        /// not to perform this check.
        /// </summary>
        public bool InitRequired
        {
            get { return this.m_InitRequired; }
            set { this.m_InitRequired = value; }
        }

        /// <summary>
        /// Indecates whether the class will use the standard driver preamble when
        /// implementing this method or property. The driver preamble is a block of
        /// code that performs the following checks:
        /// 
        ///     1. Check to see if the object has been disposed.
        ///     2. Check to see if the driver has been successfully initialized.
        ///     3. Check to see if the driver is in the no-live I/O simulation mode.
        /// 
        /// Only methods and properties in manual mode can specify this option.
        /// </summary>
        public bool UseStandardPreamble
        {
            get { return this.m_UseStandardPreamble; }
            set { this.m_UseStandardPreamble = value; }
        }

        /// <summary>
        /// Defines the repeated capability associated with the method
        /// or property. If <b>null</b>, the method or property is NOT
        /// repeated capability-specific.
        /// </summary>
        public RepeatedCapability AssociatedRepeatedCapability
        {
            get { return this.m_AssociatedRepeatedCapability; }
            set { this.m_AssociatedRepeatedCapability = value; }
        }

        /// <summary>
        /// Defines the integer help context ID that should be used when generating the
        /// comment for this method or property.
        /// </summary>
        public int HelpContextId
        {
            get { return this.m_HelpContextId; }
            set { this.m_HelpContextId = value; }
        }

        public bool Published
        {
            // Assumes the owner is an IviComInterface; any other user-defined type as parent makes
            // this cast throw.
            get { return ((IviComInterface)this.ParentType).Published; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Linear search so that case-insensitive matching is possible over a name-keyed
        /// collection.
        /// </summary>
        public IviComParameter FindParameterByName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            StringComparison comparison =
                 ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            foreach (IviComParameter p in this.Parameters)
                if (String.Compare(p.Name, name, comparison) == 0)
                    return p;

            return null;
        }

        /// <summary>
        /// Returns the parameter that is designated as the repeated capability
        /// identifier parameter.
        /// </summary>
        public IviComParameter FindRepCapIdentifierParameter()
        {
            // Only the first RepCapIdentifier parameter is returned; null when the member is not
            // repcap-specific.
            foreach (IviComParameter p in this.Parameters)
                if (p.Kind == ParameterKind.RepCapIdentifier)
                    return p;

            return null;
        }

        /// <summary>
        /// Returns a unique parameter name based on
        /// <paramref name="baseName"/>. A unique name is a
        /// name that is not in use by any of the current
        /// parameters of this property.
        /// </summary>
        public string GetUniqueParameterName(string baseName)
        {
            if (baseName == null)
                throw new ArgumentNullException("baseName");

            return TextUtility.GetUniqueName(baseName, name =>
            {
                // Matching ignores case, so "Channel" is taken when "channel" exists.
                if (this.FindParameterByName(name, true) == null)
                    return true;
                else
                    return false;
            });
        }

        /// <summary>
        /// Determines if a given name complies with the naming conventions
        /// of this framework.
        /// </summary>
        public static bool IsValidName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // The name cannot be zero length.

            if (name.Length == 0)
                return false;

            // The first character of the name must be a capital (uppercase) letter.

            if (!Char.IsLetter(name[0]))
                return false;

            if (!Char.IsUpper(name[0]))
                return false;

            // The subsequent characters may be letters, digits, or underscores.

            for (int i = 1; i < name.Length; i++)
            {
                char c_i = name[i];
                if (!Char.IsLetterOrDigit(c_i) && c_i != '_')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method and its overrides are removed from
        /// builds without DEBUG defined, and their arguments are not evaluated.
        /// </summary>
        [Conditional("DEBUG")]
        public virtual void Validate(DriverBase driver, IviComInterface parentIntf)
        {
        }

        #endregion

        #region IviCloneable

        public override object Clone()
        {
            IviComMethodAndPropertyBase clone = (IviComMethodAndPropertyBase)base.Clone();

            NamedItemCollection<IviComParameter> clonedParams =
                new NamedItemCollection<IviComParameter>(param => param.Name);
            foreach (IviComParameter P in this.Parameters)
            {
                IviComParameter cloneParam = (IviComParameter)P.Clone();
                // Each cloned parameter points back at the clone rather than the original, and the
                // list replaces the one the base clone may share.
                cloneParam.ParentMethodOrProperty = clone;
                clonedParams.Add(cloneParam);
            }
            clone.Parameters = clonedParams;

            // The support map is copied as well, so changing model support on the clone leaves the
            // original untouched.
            clone.SupportedMap = (ModelSpecificCollection<SupportedInfo>)this.SupportedMap.Clone();

            return clone;
        }

        #endregion

        #endregion

        #region Data Members

        private string m_Name;
        private IviComUserDefinedType m_ParentType;
        private CapabilityGroup m_CapabilityGroup;
        private NamedItemCollection<IviComParameter> m_Parameters;
        private ImplementationStyle m_ImplementationStyle;
        private ModelSpecificCollection<SupportedInfo> m_SupportedMap;
        private bool m_InitRequired;
        private bool m_UseStandardPreamble;
        private RepeatedCapability m_AssociatedRepeatedCapability;
        private int m_HelpContextId;

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.Properties;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>Represents an IVI-COM class in an IVI-COM type library.</summary>
    /// <threadsafety static="false" instance="false"/>
    public sealed class IviComClass : IviComUserDefinedType
    {
        #region Fields

        private string progId;
        private IviComInterface defaultInterface;
        private NamedItemCollection<IviComInterface> baseInterfaces;

        #endregion


        #region Constructor

        /// <summary>Constructs an empty instance of the class.</summary>
        public IviComClass()
        {
            // Base interfaces are looked up by name.
            BaseInterfaces = new NamedItemCollection<IviComInterface>( tuple => tuple.Name );
            progId = string.Empty;
        }
        #endregion


        #region Instance properties

        /// <summary>Gets the entity type.</summary>
        ///<returns><see cref="EntityType.IviComClass" /></returns>
        public override EntityType EntityType
        {
            get { return EntityType.IviComClass; }
        }


        ///<summary>Gets or sets default interface.</summary>
        public IviComInterface DefaultInterface
        {
            get { return defaultInterface; }
            set { defaultInterface = value; }
        }


        ///<summary>Gets base interfaces collection.</summary>
        public NamedItemCollection<IviComInterface> BaseInterfaces
        {
            get { return baseInterfaces; }
            private set { baseInterfaces = value; }
        }


        /// <summary>Gets or sets the program ID.</summary>
        /// <exception cref="ArgumentNullException">ProgId assigned but null</exception>
        public string ProgId
        {
            get { return progId; }
            set {
                if (value == null) throw new ArgumentNullException("value"); 
                progId = value;
            }
        }


        /// <summary>Gets the version dependent prog id.</summary>
        public string VersionDependentProgId {
            get {
                // The version-dependent program ID always uses version 1. For example, "Lib.Cls"
                // becomes "Lib.Cls.1".
                return progId + ".1";
            }
        }


        /// <summary>Gets class name without type lib prefix.</summary>
        public string NameWithoutPrefix
        {
            get
            {
                // Ordinal comparison, so the prefix must match case exactly. An empty prefix
                // always matches and leaves the name unchanged.
                if (this.Name.StartsWith(this.TypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return this.Name.Substring(this.TypeLibrary.TypeNamePrefix.Length);
                return this.Name;
            }
        }


        /// <summary>True if this class describes the the IVI instrument root class,
        ///     otherwise false.</summary>
        public bool IsRootClass
        {
            get
            {
                // The root class has the same name as the type library, either exactly or with
                // "Root" appended to the class name.
                return Name == TypeLibrary.Name || Name + "Root" == TypeLibrary.Name;
            }
        }


        /// <summary>True if this class describes a repeated capability class, otherwise
        ///     false.</summary>
        public bool IsRepCapClass
        {
            // Every class that is not the root counts as a repeated capability class, whether or
            // not a parent is found for it.
            get { return !this.IsRootClass; }
        }

        #endregion


        #region Instance methods

        /// <summary>Finds the class for which the current class is a repeated capability
        ///     class.</summary>
        /// <returns>The class for which the current class is a repeated capability class,
        ///     or <see langword="null"/>.</returns>
        public IviComClass FindParentClass()
        {
            // Returns the first class in library order that has a repeated capability item
            // property whose type is one of this class's base interfaces. The cast throws if such
            // a property's type is not an interface.
            IviComClass parentClass = null;
            if (!this.IsRootClass)
            {
                foreach (IviComClass c in this.TypeLibrary.Classes)
                {
                    foreach (IviComInterface ifc in c.BaseInterfaces)
                    {
                        foreach (IviComProperty prop in ifc.Properties)
                        {
                            if (prop.IsRepeatedCapabilityItemProperty && this.BaseInterfaces.IndexOf((IviComInterface) prop.Type) >= 0)
                            {
                                return c;
                            }
                        }
                    }
                }
            }
            return parentClass;
        }


        /// <summary>Gets an array of classes describing repeated capabilities of this class.
        ///     </summary>
        /// <returns>Array of classes describing repeated capabilities of this class.</returns>
        public IviComClass[] GetChildRepCaps() {
            // Calls FindParentClass for every class in the library, so the cost grows with the
            // number of classes times the size of the interface scan.
            List<IviComClass> repcaps = new List<IviComClass>();
            foreach (IviComClass c in this.TypeLibrary.Classes) {
                if (c.FindParentClass() == this)
                    repcaps.Add(c);
            }
            return repcaps.ToArray();
        }

        #endregion


        #region Overrides

        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            // Only the arguments are checked; nothing else is validated.
            if (driver == null) throw new ArgumentNullException("driver");
            if (parentTypeLib == null) throw new ArgumentNullException("parentTypeLib");
        }


        public override object Clone() {
            IviComClass clone = (IviComClass) base.Clone();
            // Base interfaces are put into a new collection so the clone and the original do not
            // share a list, but the interface objects themselves are shared.
            clone.BaseInterfaces = new NamedItemCollection<IviComInterface>(tuple => tuple.Name);
            foreach (IviComInterface ifc in this.BaseInterfaces)
                clone.BaseInterfaces.Add(ifc);
            return clone;
        }
        #endregion
    }
}

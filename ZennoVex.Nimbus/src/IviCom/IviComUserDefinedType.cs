using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    ///   Represents a user-defined IVI-COM type in a complete object model.
    /// </summary>
    public abstract class IviComUserDefinedType : IviComType
    {
        private Guid guid;
        private int helpContextId;
        private IviComTypeLibrary typeLibrary;

        /// <summary>
        ///   Instantiates a new <see cref="IviComUserDefinedType">IviComUserDefinedType</see> class.
        /// </summary>
        protected IviComUserDefinedType()
        {
            // Each new instance gets a fresh random GUID, so two types never share an identity
            // unless one is assigned explicitly.
            Guid = Guid.NewGuid();
        }


        /// <summary>
        ///   Gets the namespace-qualified name of the type represented by the object.
        /// </summary>
        public override string NamespaceQualifiedName
        {
            get
            {
                // Requires TypeLibrary to be set; a null library throws NullReferenceException
                // here. A library namespace "Foo.Interop" with type "Bar" gives "Foo.Interop.Bar".
                return TypeLibrary.Namespace + "." + Name;
            }
        }

        /// <summary>
        ///   Gets or sets the GUID identifying the user-defined type.
        /// </summary>
        /// 
        /// <value>
        ///   The GUID identifying the user-defined type.
        /// </value>
        public Guid Guid
        {
            get
            {
                return guid;
            }

            set
            {
                guid = value;
            }
        }

        /// <summary>
        ///   Gets or sets a context identifier for .NET help resources.
        /// </summary>
        /// 
        /// <value>
        ///   A context identifier for .NET help resources.
        /// </value>
        public int HelpContextId
        {
            get
            {
                return helpContextId;
            }

            set
            {
                helpContextId = value;
            }
        }

        /// <summary>
        ///   Gets or sets either the type library in which the type is defined or the type library for native types.
        /// </summary>
        /// 
        /// <value>
        ///   Either the type library in which the type is defined or the type library for native types.
        /// </value>
        public IviComTypeLibrary TypeLibrary
        {
            get
            {
                return typeLibrary;
            }

            // The library is not validated or kept in sync with the library's own type list;
            // callers must keep both consistent.
            set
            {
                typeLibrary = value;
            }
        }


        /// <summary>
        ///   Checks whether the contents of the object are valid given the specified drivers and type libraries.
        /// </summary>
        /// 
        /// <param name="driver">
        ///   The IVI specific driver containing the type library.
        /// </param>
        /// <param name="parentTypeLib">
        ///   The parent type library.
        /// </param>
        [Conditional("DEBUG")]
        public virtual void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            if (driver == null) throw new ArgumentNullException("driver");
            if (parentTypeLib == null) throw new ArgumentNullException("parentTypeLib");
        }

        //
        // ICloneable
        //

        /// <summary>
        ///   Creates a shallow copy of the object.
        /// </summary>
        /// 
        /// <returns>
        ///   A shallow copy of the object.
        /// </returns>
        public override object Clone()
        {
            // The base copy is shallow, so the copy shares TypeLibrary and any reference members
            // with the original.
            IviComUserDefinedType copy = (IviComUserDefinedType) base.Clone();
            // The clone gets a new GUID so it does not collide with the original's COM identity;
            // other values are kept.
            copy.Guid = Guid.NewGuid();
            return copy;
        }
    }
}

using System;
using System.Diagnostics;


namespace ZennoVex.Nimbus.IviC
{
    /// <summary>Represents a type defined in an IVI-C driver.</summary>
    [DebuggerDisplay(@"\{Name = {Name}}")]
    public abstract class IviCType : IviCEntity
    {
        /// <summary>Backs the public Name property.</summary>
        private string name;


        /// <summary>Initializes a new instance of the IviCType class.</summary>
        protected IviCType()
        {
            // Starting empty keeps Name non-null, matching the setter, which rejects null.
            this.name = String.Empty;
        }


        /// <summary>Gets or sets the name of the type.</summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Rejecting null here also covers the primitive types, whose constructor assigns
                // through this setter.
                if (value == null)
                    throw new ArgumentNullException("value");
                this.name = value;
            }
        }
    }
}

using System;
using System.Diagnostics;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>Describes a type found in IviC function signatures</summary>
    [DebuggerDisplay("\\{Name = {Name}}")]
    public abstract class IviCType : IviCEntity
    {
        string name;

        /// <summary>Constructor</summary>
        protected IviCType()
        {
            // Starts empty rather than null; the Name setter rejects null, so Name never returns
            // null.
            name = string.Empty;
        }

        /// <summary>The name of the type</summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                name = value;
            }
        }
    }
}

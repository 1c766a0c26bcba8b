using System;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>
    /// Serves as the base class for IVI-C entities.
    /// </summary>
    public abstract class IviCEntity : Entity, ICloneable
    {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Returns the memberwise copy from Entity, where the clone gets its own custom fields
            // dictionary.
            return InternalClone();
        }
    }
}

using System;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// Serves as the base class for IVI.NET entities that are based on IVI-COM.
    /// </summary>
    public abstract class IviComEntity : Entity, ICloneable
    {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Same as the IVI-C clone: the copy shares Tag and other references but not the custom
            // fields dictionary.
            return InternalClone();
        }
    }
}

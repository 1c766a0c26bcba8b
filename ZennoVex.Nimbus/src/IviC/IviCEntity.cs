using System;
using System.Xml.Serialization;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// The base class for all IviC model entities.
    /// </summary>
    public abstract class IviCEntity : Nimbus.Entity, ICloneable
    {
        /// <summary>
        /// Returns the result of calling MemberwiseClone.
        /// </summary>
        /// <returns>The result of calling MemberwiseClone</returns>
        public virtual new object Clone()
        {
            return InternalClone();
        }
    }
}

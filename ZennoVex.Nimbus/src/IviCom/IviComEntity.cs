/*
 * Forwards ICloneable.Clone to InternalClone for every IVI-COM entity, and subclasses may override
 * Clone.
 */
using System;

namespace ZennoVex.Nimbus.IviCom
{
    public abstract class IviComEntity : Entity, ICloneable
    {
        #region ICloneable Members

        public virtual object Clone()
        {
            return InternalClone();
        }

        #endregion
    }
}

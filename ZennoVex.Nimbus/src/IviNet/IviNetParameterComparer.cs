namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Compares .NET parameters by direction and by type, the types through a given comparer (for
    /// example <see cref="IviNetTypeNameComparer"/>, so that parameters of two separate models match).
    /// </summary>
    public class IviNetParameterComparer : IEqualityComparer<IviNetParameter>
    {
        private readonly IEqualityComparer<IviNetType> typeComparer;

        public IviNetParameterComparer(IEqualityComparer<IviNetType> typeComparer)
        {
            if (typeComparer == null)
            {
                throw new ArgumentNullException("typeComparer");
            }

            this.typeComparer = typeComparer;
        }

        public bool Equals(IviNetParameter x, IviNetParameter y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }

            return x.Direction == y.Direction && this.typeComparer.Equals(x.Type, y.Type);
        }

        public int GetHashCode(IviNetParameter obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            return this.typeComparer.GetHashCode(obj.Type);
        }
    }
}

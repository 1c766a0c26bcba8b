using EvneVex.Utility;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Defines range checking data, i.e. minimum or maximum value allowed of a math
    /// expression or a list of allowed values.
    /// </summary>
    [DebuggerDisplay(@"Min = {Min}, Max = {Max}, MinInclusive = {MinInclusive}, MaxInclusive = {MaxInclusive}")]
    public class RangeCheckData : IEquatable<RangeCheckData>, ICloneable
    {
        #region Private Data

        private double min;
        private double max;
        private bool minInclusive;
        private bool maxInclusive;
        private Collection<string> allowedValues;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeCheckData"/> class.
        /// </summary>
        public RangeCheckData() : this(new string[0]) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeCheckData"/> class.
        /// </summary>
        /// <param name="allowedValues">A list of allowed values.</param>
        public RangeCheckData(string[] allowedValues) :
            this(double.NegativeInfinity, false, double.PositiveInfinity, false, allowedValues) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeCheckData"/> class.
        /// </summary>
        /// <param name="min">The minimum value of a math expression
        /// for a given min/max boundary condition.</param>
        /// <param name="minInclusive">A value indicating whether the minimum is
        /// inclusive of the given minimum/maximum boundary condition (e.g.
        /// "GreaterThanOrEqualTo" (inclusive) versus "GreaterThan" (not inclusive).</param>
        /// <param name="max">The maximum value of a math expression
        /// for a given min/max boundary condition.</param>
        /// <param name="maxInclusive">A value indicating whether the maximum is
        /// inclusive of the given minimum/maximum boundary condition (e.g.
        /// "LessThanOrEqualTo" (inclusive) versus "LessThan" (not inclusive).</param>
        public RangeCheckData(double min, bool minInclusive, double max, bool maxInclusive) :
            this(min, minInclusive, max, maxInclusive, new string[0]) { }

        private RangeCheckData(double min, bool minInclusive, double max, bool maxInclusive,
            string[] allowedValues)
        {
            Min = min;
            Max = max;
            MinInclusive = minInclusive;
            MaxInclusive = maxInclusive;

            // The allowed values are copied, so the caller's array is not kept; a null array
            // throws NullReferenceException.
            AllowedValues = new Collection<string>();
            foreach (string item in allowedValues)
            {
                AllowedValues.Add(item);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The minimum value of a math expression
        /// for a given min/max boundary condition.
        /// </summary>
        public double Min
        {
            get { return min; }
            set { min = value; }
        }

        /// <summary>
        /// The maximum value of a math expression
        /// for a given min/max boundary condition.
        /// </summary>
        public double Max
        {
            get { return max; }
            set { max = value; }
        }

        /// <summary>
        /// A value indicating whether the minimum is
        /// inclusive of the given minimum/maximum boundary condition (e.g.
        /// "GreaterThanOrEqualTo" (inclusive) versus "GreaterThan" (not inclusive).
        /// </summary>
        public bool MinInclusive
        {
            get { return minInclusive; }
            set { minInclusive = value; }
        }

        /// <summary>
        /// A value indicating whether the maximum is
        /// inclusive of the given minimum/maximum boundary condition (e.g.
        /// "LessThanOrEqualTo" (inclusive) versus "LessThan" (not inclusive).
        /// </summary>
        public bool MaxInclusive
        {
            get { return maxInclusive; }
            set { maxInclusive = value; }
        }

        /// <summary>
        /// List of allowed values.
        /// </summary>
        public Collection<string> AllowedValues
        {
            get { return allowedValues; }
            private set { allowedValues = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has no limits and no allowed values.
        /// </summary>
        public bool HasDefaultValue
        {
            get
            {
                // The inclusive flags are not checked, so infinite limits with inclusive set still
                // count as default.
                return (Min == double.NegativeInfinity &&
                        Max == double.PositiveInfinity &&
                        AllowedValues.Count == 0);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="RangeCheckData"/> is equal
        /// to this instance.
        /// </summary>
        /// <param name="other">The <see cref="RangeCheckData"/> to compare
        /// with this instance.</param>
        /// <returns><b>true</b> if the specified <see cref="RangeCheckData"/>
        /// is equal to this instance; otherwise, <b>false</b>.</returns>
        public bool Equals(RangeCheckData other)
        {
            // Limits are compared with AlmostEquals to 14 places, not exactly. A null other throws
            // NullReferenceException.
            if (MathUtility.AlmostEquals(Min, other.Min, 14) &&
                MathUtility.AlmostEquals(Max, other.Max, 14) &&
                MinInclusive == other.MinInclusive &&
                MaxInclusive == other.MaxInclusive)
            {
                // Order does not matter, but duplicates do: {"1","2"} equals {"2","1"} but not
                // {"1","2","2"}.
                return AllowedValues.OrderBy(v => v).SequenceEqual(other.AllowedValues.OrderBy(v => v));
            }

            return false;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public object Clone()
        {
            // The numbers and flags are copied by value; only the allowed-values list needs a new
            // instance.
            var clone = (RangeCheckData)MemberwiseClone();
            clone.AllowedValues = new Collection<string>();
            foreach (var allowedValue in AllowedValues)
            {
                clone.AllowedValues.Add(allowedValue);
            }
            return clone;
        }

        #endregion
    }
}

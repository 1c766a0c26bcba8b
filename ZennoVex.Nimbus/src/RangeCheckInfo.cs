using System;
using System.Globalization;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Associates a std range checking criteria with a method or enumeration member.
    /// This data is unique to an instrument driver.
    /// </summary>
    public class RangeCheckInfo : ICloneable
    {
        #region Private Data

        private string customRangeCheckFunction;
        private string customCoercionFunction;
        private RangeCheckStyleEx style;
        private CoercionStyleEx coercionStyle;
        private ModelSpecificCollection<RangeCheckData> dataMap;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeCheckInfo"/> class.
        /// </summary>
        public RangeCheckInfo()
        {
            // Every new instance starts with an empty model map and empty, not null, function
            // names.
            DataMap = new ModelSpecificCollection<RangeCheckData>();
            customRangeCheckFunction = string.Empty;
            customCoercionFunction = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The range checking style.
        /// </summary>
        public RangeCheckStyleEx Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// The coercion style.
        /// </summary>
        public CoercionStyleEx CoercionStyle
        {
            get { return coercionStyle; }
            set { coercionStyle = value; }
        }

        /// <summary>
        /// Model-specific range checking information.
        /// </summary>
        public ModelSpecificCollection<RangeCheckData> DataMap
        {
            get { return dataMap; }
            private set { dataMap = value; }
        }

        /// <summary>
        /// Custom range checking function.
        /// </summary>
        /// <remarks>
        /// If not empty, the style is overridden with RangeCheckStyleEx.CustomFunction,
        /// and this function is called to perform range checking instead.
        /// </remarks>
        public string CustomRangeCheckFunction
        {
            get { return customRangeCheckFunction; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                customRangeCheckFunction = value;
            }
        }

        /// <summary>
        /// Custom coercion function.
        /// </summary>
        /// <remarks>
        /// If not empty, the CoercionStyle is overridden with CoercionStyleEx.CustomFunction,
        /// and this function is called to perform coercion instead.
        /// </remarks>
        public string CustomCoercionFunction
        {
            get { return customCoercionFunction; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                customCoercionFunction = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether a given name is a valid custom range checking 
        /// function name.
        /// </summary>
        /// <param name="name">The name of a custom range checking function.</param>
        /// <returns>
        /// <b>true</b> if the specified name is a valid custom range check function
        /// name; otherwise, <b>false</b>.
        /// </returns>
        public static bool IsValidCustomFunctionName(string name)
        {
            // Null throws, while empty simply gives false.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            // The first character must be a letter, and every later one a letter, digit or
            // underscore; "a_1" passes, "_a" and "1a" do not. Char.IsLetter also accepts letters
            // outside ASCII.
            if (!Char.IsLetter(name[0]))
            {
                return false;
            }

            for (int i = 1; i < name.Length; ++i)
            {
                var c = name[i];
                if (!(Char.IsLetterOrDigit(c) || c == '_'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether all finite minimum and maximum values lie within the
        /// given range.
        /// </summary>
        /// <param name="min">The lower bound of the range.</param>
        /// <param name="max">The upper bound of the range.</param>
        /// <returns><b>true</b> if all values are in range; otherwise, <b>false</b>.</returns>
        public bool AreMinMaxInRange(double min, double max)
        {
            // An empty map passes every check here and in the methods below.
            foreach (var value in DataMap.Values)
            {
                // Infinite limits mean no limit and are skipped, so the default data always
                // passes.
                if (!double.IsNegativeInfinity(value.Min))
                {
                    // The check is inclusive, so a Min that exactly equals min or max is in range.
                    if (value.Min < min || value.Min > max)
                    {
                        return false;
                    }
                }

                if (!double.IsPositiveInfinity(value.Max))
                {
                    if (value.Max < min || value.Max > max)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether all allowed values, parsed as numbers, lie within the
        /// given range.
        /// </summary>
        /// <param name="min">The lower bound of the range.</param>
        /// <param name="max">The upper bound of the range.</param>
        /// <returns><b>true</b> if all values are in range; otherwise, <b>false</b>.</returns>
        public bool AreNumericAllowedValuesInRange(double min, double max)
        {
            foreach (RangeCheckData data in DataMap.Values)
            {
                foreach (var item in data.AllowedValues)
                {
                    // Parsed with the invariant culture, so "1.5" works in any locale. A value
                    // that is not a number throws FormatException rather than returning false.
                    double d = double.Parse(item, NumberFormatInfo.InvariantInfo);
                    if (d < min || d > max)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether all finite minimum and maximum values are integers.
        /// </summary>
        /// <returns><b>true</b> if all values are integers; otherwise, <b>false</b>.</returns>
        public bool AreMinMaxIntegers()
        {
            foreach (var value in DataMap.Values)
            {
                if (!double.IsNegativeInfinity(value.Min))
                {
                    // Truncate leaves whole numbers unchanged, so 3.0 passes and 2.5 fails; a NaN
                    // limit fails because NaN never equals itself.
                    if (Math.Truncate(value.Min) != value.Min)
                    {
                        return false;
                    }
                }

                if (!double.IsPositiveInfinity(value.Max))
                {
                    if (Math.Truncate(value.Max) != value.Max)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether all allowed values, parsed as numbers, are integers.
        /// </summary>
        /// <returns><b>true</b> if all values are integers; otherwise, <b>false</b>.</returns>
        public bool AreNumericAllowedValuesIntegers()
        {
            foreach (var value in DataMap.Values)
            {
                foreach (string item in value.AllowedValues)
                {
                    // Throws FormatException on a value that is not a number, for example "ON".
                    double d = double.Parse(item, NumberFormatInfo.InvariantInfo);
                    if (Math.Truncate(d) != d)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public object Clone()
        {
            var clone = (RangeCheckInfo)MemberwiseClone();
            // The data map is deep-copied; the strings and enum values are copied with
            // MemberwiseClone.
            clone.DataMap = (ModelSpecificCollection<RangeCheckData>)DataMap.Clone();
            return clone;
        }

        #endregion
    }
}

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// An object that represents an instrument family.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} ModelCount = {Models.Count}}")]
    public class InstrumentFamily
    {
        #region Private Data

        private string familyName;
        private Collection<string> models;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentFamily"/> class.
        /// </summary>
        public InstrumentFamily() : this(string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentFamily"/> class.
        /// </summary>
        /// <param name="familyName">The driver family name.</param>
        public InstrumentFamily(string familyName) : this(familyName, new string[0]) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentFamily"/> class.
        /// </summary>
        /// <param name="familyName">The driver family name.</param>
        /// <param name="modelNames">Model names.</param>
        public InstrumentFamily(string familyName, string[] modelNames)
        {
            // The family name itself is not checked here, so a null name can get in through this
            // constructor even though the Name setter refuses null.
            if (modelNames == null)
            {
                throw new ArgumentNullException("modelNames");
            }

            this.familyName = familyName;

            // The names are copied into a new collection, so later changes to the array passed in
            // have no effect on Models.
            Models = new Collection<string>();
            foreach (string modelName in modelNames)
            {
                Models.Add(modelName);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of this family. For example, a family name may be "MyScope MS9200" or "X100 Series of Oscilloscopes".
        /// </summary>
        public string Name
        {
            get { return familyName; }
            set
            {
                if (value == null)
                {
                    // Null is refused here, but empty is allowed.
                    throw new ArgumentNullException("value");
                }

                familyName = value;
            }
        }

        /// <summary>
        /// Model names.
        /// </summary>
        public Collection<string> Models
        {
            get { return models; }
            // The collection is fixed once built; callers change its contents, not the reference.
            private set { models = value; }
        }

        #endregion
    }
}

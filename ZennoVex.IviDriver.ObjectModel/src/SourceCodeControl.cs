/*
 * Stores four text settings that describe a driver's source control project: name, local path,
 * auxiliary path and provider. Each starts as an empty string and each setter rejects null, so the
 * getters never return null.
 */
using System;

namespace ZennoVex.IviDriver.ObjectModel
{
    /// <summary>
    /// Information about the project where the driver is developed.
    /// </summary>
    public class SourceCodeControl
    {
        private string mName;
        private string mLocalPath;
        private string mAuxPath;
        private string mProvider;

        /// <summary>
        /// Empty defaults keep the non-null invariant from the start, before any setter runs.
        /// </summary>
        public SourceCodeControl()
        {
            mName = string.Empty;
            mLocalPath = string.Empty;
            mAuxPath = string.Empty;
            mProvider = string.Empty;
        }

        /// <summary>
        /// The name of the project.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return mName;
            }

            set
            {
                // Rejecting null here keeps ProjectName non-null; an empty string is still
                // accepted.
                if (value == null)
                {
                    throw new ArgumentNullException(c.a("ᓟᓊᓕᓞᓎ"));
                }

                mName = value;
            }
        }

        /// <summary>
        /// Local path of the project; as with the other properties, setting null throws
        /// ArgumentNullException and leaves the old value unchanged.
        /// </summary>
        public string LocalPath
        {
            get
            {
                return mLocalPath;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(c.a("ᓟᓊᓕᓞᓎ"));
                }

                mLocalPath = value;
            }
        }

        /// <summary>
        /// Auxiliary path; the value is stored as given, with no trimming or path validation.
        /// </summary>
        public string AuxPath
        {
            get
            {
                return mAuxPath;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(c.a("ᓟᓊᓕᓞᓎ"));
                }

                mAuxPath = value;
            }
        }

        /// <summary>
        /// What source code control provider is being used.
        /// </summary>
        public string Provider
        {
            get
            {
                return mProvider;
            }

            set
            {
                // Same guard as the other setters, so Provider can be empty but never null.
                if (value == null)
                {
                    throw new ArgumentNullException(c.a("ᓟᓊᓕᓞᓎ"));
                }

                mProvider = value;
            }
        }
    }
}

/*
 * Stores source control settings for a project as four strings: ProjectName, LocalPath, AuxPath
 * and Provider. Each starts empty and each setter throws ArgumentNullException on null, so the
 * getters never return null. Empty strings are accepted, and nothing checks that the paths exist
 * or that the provider value means anything.
 */
namespace ZennoVex.Nimbus
{
    public class SourceCodeControl
    {
        private string projectName;
        
        private string localPath;

        private string auxPath;

        private string provider;

        /// <summary>
        /// Empty strings rather than null let callers read any property before it is set without a
        /// null check.
        /// </summary>
        public SourceCodeControl()
        {
            
            this.projectName = string.Empty;
            this.localPath = string.Empty;
            this.auxPath = string.Empty;
            this.provider = string.Empty;
        }

        
        
        public string ProjectName
        {
            get
            {
                return this.projectName;
            }

            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.projectName = value;
            }
        }

        
        
        /// <summary>
        /// The value is stored as given, with no trimming or path normalization.
        /// </summary>
        public string LocalPath
        {
            get
            {
                return this.localPath;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.localPath = value;
            }
        }

        public string AuxPath
        {
            get
            {
                return this.auxPath;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.auxPath = value;
            }
        }

        /// <summary>
        /// Any non-null text is accepted here; an empty string is the initial value.
        /// </summary>
        public string Provider
        {
            get
            {
                return this.provider;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.provider = value;
            }
        }
    }
}

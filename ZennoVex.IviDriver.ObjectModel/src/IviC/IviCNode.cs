using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>
    /// This class is the base class of attributes and functions in an IVI-C instrument driver library.
    /// </summary>
    [DebuggerDisplay("\\{DisplayName = {DisplayName}}")]
    public abstract class IviCNode : IviCEntity
    {
        #region Fields (4)

        private string displayName; // the name to show for this node
        private IviSpecificationInfo iviSpecification; // the IVI specification for this class
        private IviCBranchNode parentNode; // this node's parent node
        private IviCLibrary parentLibrary; // the library that contains the node
        
        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="IviCNode"/> class.
        /// </summary>
        protected IviCNode()
        {
            // The display name starts out empty and never null, because both the setter and Path
            // depend on it being a string.
            this.displayName = string.Empty;
        }

        #endregion Constructors 

        #region Properties (6)
        /// <summary>
        /// Gets or sets the IVI specification for this function.
        /// </summary>
        /// <value>The IVI specification for this function.</value>
        public IviSpecificationInfo IviSpecification { get { return iviSpecification; } set { iviSpecification = value; } }

        /// <summary>
        /// Gets a value indicating whether this function is from the class specification.
        /// </summary>
        /// <value><see langword="true"/> if this function is from the class specification; <see langword="false"/> otherwise.</value>
        public bool IsClassCompliant { get { return this.IviSpecification != null && this.IviSpecification.Name != InstrumentIviClassIdentification.InherentSpecificationName; } }

        /// <summary>
        /// Gets a value indicating whether the element is part of the inherent capabilities specification.
        /// </summary>
        /// <value><see langword="true"/> if this function is from the class specification; <see langword="false"/> otherwise.</value>
        public bool IsInherent { get { return this.IviSpecification != null && this.IviSpecification.Name == InstrumentIviClassIdentification.InherentSpecificationName; } }

        /// <summary>
        /// Gets or sets the parent node of the node.
        /// </summary>
        /// <value>The parent <see cref="IviCBranchNode"/> that contains the node.</value>
        public IviCBranchNode ParentNode { get { return this.parentNode; } set { this.parentNode = value; } }

        
        /// <summary>
        /// Gets or sets the parent library that contains node.
        /// </summary>
        /// <value>The parent <see cref="IviCLibrary"/> that contains the node.</value>
        public IviCLibrary ParentLibrary { get { return this.parentLibrary; } set { this.parentLibrary = value; } }

        /// <summary>
        /// Gets or sets the display name of this <see cref="IviCNode"/>.
        /// </summary>
        /// <value>The display name of this <see cref="IviCNode"/>.</value>
        /// <exception cref="ArgumentNullException">
        /// Thrown when:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// The value of this property is <see langword="null"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </exception>
        public string DisplayName { get { return this.displayName; } set { if (value == null) throw new ArgumentNullException("value"); this.displayName = value; } }

        /// <summary>
        /// Gets the path from the root to this <see cref="IviCNode"/>, using forward slash characters to separate node names.
        /// </summary>
        public string Path
        {
            get
            {
                string s;

                s = "/" + this.DisplayName;
                // The path is built recursively up through the parents, so a root node A with a
                // child B gives "/A/B". A cycle of parent nodes would recurse without end.
                if (this.ParentNode != null)
                    s = this.ParentNode.Path + s;
                return s;
            }
        }
        
        #endregion

        #region Methods (1)

        /// <summary>
        /// Determines whether a particular <see cref="IviCNode"/> name is valid.
        /// </summary>
        /// <param name="name">The <see cref="IviCNode"/> name to validate.</param>
        /// <returns><see langword="true"/> if the <paramref name="name"/> parameter contains a valid <see cref="IviCNode"/> name; <see langword="false"/> otherwise.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="name"/> parameter is <see langword="null"/>.</exception>
        /// <remarks>
        /// <para>
        /// A valid <see cref="IviCNode"/> name must start with an alphabetic character or decimal digit and can contain alphabetic characters, decimal digits, forward slashes, spaces and hyphens.
        /// </para>
        /// </remarks>
        public static bool IsValidDisplayName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            
            // An empty name is rejected; the first character must be a letter or digit, and after
            // that slashes, spaces and hyphens are also allowed.
            if (name.Length == 0)
                return false;
            if (!char.IsLetter(name[0]) && !char.IsDigit(name[0]))
                return false;
            for (int i = 1; i < name.Length; i++) {
                char c = name[i];

                // IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones.
                if (!char.IsLetterOrDigit(c) && c != '/' && c != ' ' && c != '-')
                    return false;
            }
            return true;
        }
        #endregion Methods 
    }
}

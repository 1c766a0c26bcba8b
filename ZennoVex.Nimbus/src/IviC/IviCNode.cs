using System;
using System.Diagnostics;


namespace ZennoVex.Nimbus.IviC
{
    /// <summary>Represents a node defined in an IVI-C driver.</summary>
    [DebuggerDisplay(@"\{DisplayName = {DisplayName}}")]
    public abstract class IviCNode : IviCEntity
    {
        /// <summary>Backs the public DisplayName property.</summary>
        private string displayName;


        /// <summary>Holds the value of the IviSpecification property.</summary>
        private SpecificationInfo iviSpecification;


        /// <summary>Holds the value of the ParentBranch property.</summary>
        private IviCBranchNode parentBranch;


        /// <summary>Holds the value of the Library property.</summary>
        private IviCLibrary library;


        /// <summary>Initializes a new instance of the IviCNode class.</summary>
        protected IviCNode()
        {
            // The display name starts empty rather than null so that Path and callers can read it
            // without a null check; the setter keeps it non-null.
            this.displayName = String.Empty;
        }


        /// <summary>Gets or sets the IVI specification that defines the node.</summary>
        /// <returns>One of the SpecificationInfo enumeration values or null if the node was not defined in an IVI 
        /// specification.</returns>
        public SpecificationInfo IviSpecification
        {
            get
            {
                return this.iviSpecification;
            }
            set
            {
                this.iviSpecification = value;
            }
        }


        /// <summary>Gets a value that indicates whether the node is defined in the IviCInherent specification.
        /// </summary>
        /// <returns><b>True</b> if the node is defined in the IviCInherent specification or <b>false</b> if it is
        /// not.</returns>
        public bool IsInherent
        {
            get
            {
                // A node with no IVI specification is neither inherent nor class-compliant, so
                // both flags can be false together but never true together.
                return (this.IviSpecification != null) && (this.IviSpecification.Name == "IviCInherent");
            }
        }


        /// <summary>Gets a value that indicates whether the node is defined in a class-compliant specification.
        /// </summary>
        /// <returns><b>True</b> if the node is defined in a class-compliant specification or <b>false</b> if it 
        /// is not.</returns>
        public bool IsClassCompliant
        {
            get
            {
                return (this.IviSpecification != null) && (this.IviSpecification.Name != "IviCInherent");
            }
        }


        /// <summary>Gets or sets a reference to the IviCBranchNode that contains this node.</summary>
        /// <returns>An IviCBranchNode that contains this node or null if this node is the root IviCBranchNode.</returns>
        public IviCBranchNode ParentBranch
        {
            get
            {
                return this.parentBranch;
            }
            set
            {
                this.parentBranch = value;
            }
        }


        /// <summary>Gets or sets the IviCLibrary that contains this node.</summary>
        /// <returns>An IviCLibrary that contains this node.</returns>
        public IviCLibrary Library
        {
            get
            {
                return this.library;
            }
            set
            {
                this.library = value;
            }
        }


        /// <summary>Gets or sets the name of the node in a user-friendly form.</summary>
        /// <returns>A string that contains the display name.</returns>
        public string DisplayName
        {
            get 
            {
                return this.displayName;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.displayName = value;
            }
        }


        /// <summary>Gets a string that specifies the unique path to the node.</summary>
        public string Path
        {
            get
            {
                // Path is rebuilt on every read by walking up ParentBranch, so renaming or moving
                // an ancestor changes the result at once. For a node "Trigger" under "Root", the
                // result is "/Root/Trigger".
                string path = "/" + this.DisplayName;
                // The recursion stops only at a node whose ParentBranch is null, so a cycle of
                // parent branches would recurse without end.
                if (this.ParentBranch != null)
                    path = this.ParentBranch.Path + path;
                return path;
            }
        }


        /// <summary>Checks whether a string is a valid node name.</summary>
        /// <param name="name">The string to evaluate.</param>
        /// <returns><b>True</b> is the string is a valid node name and <b>false</b> if it is not.</returns>
        public static bool IsValidDisplayName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (name.Length == 0)
                return false;

            // The first character must be a letter or a digit, so a name cannot begin with a
            // slash, space or hyphen even though those are allowed later.
            if (Char.IsLetter(name[0]) == false && Char.IsDigit(name[0]) == false)
                return false;

            for (int i = 1; i < name.Length; i++)
            {
                char ch = name[i];
                // A slash is accepted inside a name although Path also uses it as the separator,
                // so a name such as "A/B" yields a path that cannot be split back into nodes.
                if (Char.IsLetterOrDigit(ch) == false && ch != '/' && ch != ' ' && ch != '-')
                    return false;
            }

            return true;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// This class represents a branch of an IVI-C library tree.  It may either
    /// represent an actual IVI-C driver library, an IVI-C driver library
    /// sublibrary, or an arbitrary grouping of attributes, functions, or other
    /// collections of attributes and functions.
    /// </summary>
    public sealed class IviCBranchNode : IviCNode
    {
        /// <summary>
        /// Each of these three collections is keyed by the child's DisplayName, so the string
        /// indexers used by the path lookups below find children by display name.
        /// </summary>
        private NamedItemCollection<IviCBranchNode> branches;
        private NamedItemCollection<IviCFunction> functions;
        private NamedItemCollection<IviCAttribute> attributes;

        /// <summary>
        /// Instantiates a new branch node and its collections for
        /// branches, functions, and attributes.
        /// </summary>
        public IviCBranchNode()
        {
            // The key selectors read DisplayName at the moment of use. A child renamed after it is
            // added may then no longer match its stored key, depending on how NamedItemCollection
            // indexes.
            this.Branches = new NamedItemCollection<IviCBranchNode>(entry => entry.DisplayName);
            this.Functions = new NamedItemCollection<IviCFunction>(entry => entry.DisplayName);
            this.Attributes = new NamedItemCollection<IviCAttribute>(entry => entry.DisplayName);
        }

        /// <summary>
        /// <para>Gets the type of entity this instance of
        /// <see cref="IviCNode"/> represents.</para>
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.IviCBranch; }
        }

        /// <summary>
        /// Gets the collection of branches in this <see cref="IviCBranchNode"/>
        /// that are immediate children, arranged by display name.  To populate
        /// this collection, simply add the desired branches like you would
        /// any other <see cref="List{IviCBranchNode}"/> or related collection
        /// of items.
        /// </summary>
        public NamedItemCollection<IviCBranchNode> Branches
        {
            get { return branches; }
            private set { branches = value; }
        }

        /// <summary>
        /// Gets the collection of functions in this <see cref="IviCBranchNode"/>
        /// that are immediate children, arranged by display name.  To populate
        /// this collection, simply add the desired functions
        /// like you would any other <see cref="List{IviCFunction}"/> or related
        /// collection of items.
        /// </summary>
        public NamedItemCollection<IviCFunction> Functions
        {
            get { return functions; }
            private set { functions = value; }
        }

        /// <summary>
        /// Gets the collection of attributes in this <see cref="IviCBranchNode"/>
        /// that are immediate children, arranged by display name.  To populate
        /// this collection, simply add the desired attributes
        /// like you would any other <see cref="List{IviCAttribute}"/> or related
        /// collection of items.
        /// </summary>
        public NamedItemCollection<IviCAttribute> Attributes
        {
            get { return attributes; }
            private set { attributes = value; }
        }

        /// <summary>
        /// Returns true if this branch was created as an IVI-specific branch.
        /// </summary>
        public bool IsIviBranch
        {
            // A branch counts as IVI-specific only through a non-null IviSpecification. There is
            // no separate flag to keep in step.
            get { return IviSpecification != null; }
        }

        /// <summary>
        /// Returns true if this branch has no children.
        /// </summary>
        public bool IsEmpty
        {
            // All three collections must be empty. A branch holding only empty sub-branches is
            // still not empty.
            get { return Attributes.Count == 0 && Functions.Count == 0 && Branches.Count == 0; }
        }

        /// <summary>
        /// Gets the repeated capability associated with this branch node.  If
        /// this is one of the capability branches determined by the attribute
        /// that counts how many repeated capability members exist, returns
        /// the associated <see cref="RepeatedCapability"/> object that was
        /// discovered when the attribute and functions present were checked
        /// for correctness (which was done automatically when this library
        /// was deserialized from an XML file).  If this branch is not a
        /// capability branch determined by having an instance count
        /// method and matching indexed attribute and functions, then just
        /// ask the parent and continue until either we reach the root, in
        /// which case null is return, or we find a repeated capability
        /// object that applies to this branch.
        /// </summary>
        /// <returns>The repeated capability associated with this branch, or
        /// null if none exists.</returns>
        public RepeatedCapability GetAssociatedRepCap()
        {
            RepeatedCapability repCap;
            // A branch that is itself a repeated-capability branch wins over any ancestor, so the
            // nearest such branch up the tree decides the result.
            if (IsRepCapBranch(out repCap))
                return repCap;

            // When IsRepCapBranch fails it leaves repCap null. At the root, where ParentBranch is
            // null, this method therefore returns null.
            IviCBranchNode parent = ParentBranch;
            if (parent != null)
                repCap = parent.GetAssociatedRepCap();

            return repCap;
        }

        /// <summary>
        /// Returns true if this branch is one of the repeated capability
        /// branches whose name you can specify as an enum type for a direct
        /// argument, which will also have an instance count method and
        /// corresponding indexed attribute for the repeated capabilities.
        /// </summary>
        /// <param name="repCap">The repeated capability this branch is for,
        /// if the result is true; otherwise, null.</param>
        /// <returns>True if this is a repeated capability branch node.</returns>
        public bool IsRepCapBranch(out RepeatedCapability repCap)
        {
            // Only the first RepCapCount attribute is considered. If a branch holds several, the
            // later ones never make it a repeated-capability branch.
            IviCAttribute countAttr = Attributes.FirstOrDefault(attr => attr.Kind == AttributeKind.RepCapCount);

            repCap = null;
            // Both parts are required: a count attribute, and a RepCapGetName function tied to the
            // very same RepeatedCapability object. The check compares references through ==, not
            // names.
            if (countAttr != null && Functions.Any(func =>
                func.Kind == FunctionKind.RepCapGetName &&
                func.AssociatedRepeatedCapability == countAttr.AssociatedRepeatedCapability))
            {
                repCap = countAttr.AssociatedRepeatedCapability;
            }
            // The result and the out value always agree. True means repCap is non-null, and false
            // means it is null.
            return repCap != null;
        }

        /// <summary>
        /// This takes a list of branch names and walks the branch tree, creating
        /// branches as necessary to satisfy the path.
        /// </summary>
        /// <param name="branchNames">A list of branch names to walk.</param>
        /// <param name="branchNamesIndex">The current branch being walked.</param>
        /// <returns>The cleated <see cref="IviCBranchNode"/>.</returns>
        public IviCBranchNode GetOrCreateBranch(string[] branchNames, int branchNamesIndex)
        {
            // The index is not range-checked. An empty array, or an index at or beyond Length,
            // throws from the array access below.
            if (branchNames == null)
                throw new ArgumentNullException("branchNames");

            string branchName = branchNames[branchNamesIndex];

            IviCBranchNode branchNode;
            // The indexer is expected to return null for an unknown name, and that null is what
            // triggers creation below.
            branchNode = this.Branches[branchName];

            if (branchNode == null)
            {
                // A new branch takes its parent link and Library from this node before it is
                // added, so it is fully wired by the time other code sees it in Branches.
                branchNode = new IviCBranchNode();
                branchNode.ParentBranch = this;
                branchNode.Library = this.Library;
                // The display name must be set before Add, because the collection keys on
                // DisplayName.
                branchNode.DisplayName = branchName;

                this.Branches.Add(branchNode);
            }

            // Recursion continues until the last name is consumed. For example, ["A","B","C"] with
            // index 0 returns branch C, creating A, B and C where they are missing.
            if (branchNamesIndex < (branchNames.Length - 1))
                branchNode = branchNode.GetOrCreateBranch(branchNames, branchNamesIndex + 1);

            return branchNode;
        }


        /// <summary>
        /// Returns true if this branch contains any functions in its
        /// immediate child function list.  Optionally ignores those
        /// that are marked excluded.
        /// </summary>
        /// <param name="ignoreExcluded">If true, ignores functions that
        /// are marked with <see cref="IviCNode.Excluded"/>.</param>
        /// <returns></returns>
        public bool ContainsAnyFunctions(bool ignoreExcluded)
        {
            // With ignoreExcluded, a branch whose functions are all Excluded counts as having
            // none.
            if (ignoreExcluded)
            {
                foreach (IviCFunction function in this.Functions)
                    if (!function.Excluded)
                        return true;
            }
            else if (this.Functions.Count > 0)
            {   // Stop if we find any functions.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if this branch contains any functions in its
        /// entire subtree.  Optionally ignores those that are marked excluded.
        /// </summary>
        /// <param name="ignoreExcluded">If true, ignores functions that
        /// are marked with <see cref="IviCNode.Excluded"/>.</param>
        /// <returns></returns>
        public bool SubtreeContainsAnyFunctions(bool ignoreExcluded)
        {
            // The search is depth-first and stops at the first hit, so it may return before
            // visiting every branch.
            if (ContainsAnyFunctions(ignoreExcluded))
                return true;

            foreach (IviCBranchNode childBranch in this.Branches)
            {
                if (childBranch.SubtreeContainsAnyFunctions(ignoreExcluded))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if this branch contains any attributes in its
        /// immediate child attribute list.  Optionally ignores those
        /// that are marked excluded.
        /// </summary>
        /// <param name="ignoreExcluded">If true, ignores attributes that
        /// are marked with <see cref="IviCNode.Excluded"/>.</param>
        /// <returns></returns>
        public bool ContainsAnyAttributes(bool ignoreExcluded)
        {
            if (ignoreExcluded)
            {
                foreach (IviCAttribute attribute in this.Attributes)
                    if (!attribute.Excluded)
                        return true;
            }
            else if (this.Attributes.Count > 0)
            {   // Stop if we find any attributes.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if this branch contains any attributes in its
        /// entire subtree.  Optionally ignores those that are marked excluded.
        /// </summary>
        /// <param name="ignoreExcluded">If true, ignores attributes that
        /// are marked with <see cref="IviCNode.Excluded"/>.</param>
        /// <returns></returns>
        public bool SubtreeContainsAnyAttributes(bool ignoreExcluded)
        {
            // This mirrors SubtreeContainsAnyFunctions, and the same early return applies.
            if (ContainsAnyAttributes(ignoreExcluded))
                return true;

            foreach (IviCBranchNode childBranch in this.Branches)
            {
                if (childBranch.SubtreeContainsAnyAttributes(ignoreExcluded))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// This finds the function indicated by the ID or relative
        /// path.  A relative path may be a single display name
        /// or it may be multiple branch display names concatenated
        /// together with a backslash character as the separator.
        /// </summary>
        /// <param name="relativePath">The search path.</param>
        /// <returns>The found function, or null if none found.</returns>
        public IviCFunction FindFunctionByRelativePath(string relativePath)
        {
            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            IviCFunction function = null;

            // Only the first backslash splits the path. The rest is passed down, so "A\B\F" looks
            // up branch A, then branch B, then function F.
            int separatorIndex = relativePath.IndexOf('\\');
            if (separatorIndex >= 0)
            {
                string branchName = relativePath.Substring(0, separatorIndex);
                // The remainder may be empty, as when the path is "A\". The final lookup is then
                // made with an empty name.
                relativePath = relativePath.Substring(separatorIndex + 1);

                IviCBranchNode branch = Branches[branchName];

                // A missing intermediate branch yields null rather than an exception.
                if (branch != null)
                    function = branch.FindFunctionByRelativePath(relativePath);
            }
            else
            {
                function = Functions[relativePath];
            }

            return function;
        }

        /// <summary>
        /// This finds the attribute indicated by the ID or relative
        /// path.  A relative path may be a single display name
        /// or it may be multiple branch display names concatenated
        /// together with a backslash character as the separator.
        /// </summary>
        /// <param name="relativePath">The search path.</param>
        /// <returns>The found attribute, or null if none found.</returns>
        public IviCAttribute FindAttributeByRelativePath(string relativePath)
        {
            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            IviCAttribute attribute = null;

            // This works the same way as FindFunctionByRelativePath, but the last segment is
            // looked up among attributes.
            int separatorIndex = relativePath.IndexOf('\\');
            if (separatorIndex >= 0)
            {
                string branchName = relativePath.Substring(0, separatorIndex);
                relativePath = relativePath.Substring(separatorIndex + 1);

                IviCBranchNode branch = Branches[branchName];

                if (branch != null)
                    attribute = branch.FindAttributeByRelativePath(relativePath);
            }
            else
            {
                attribute = Attributes[relativePath];
            }

            return attribute;
        }

        /// <summary>
        /// This finds the branch indicated by the ID or relative
        /// path.  A relative path may be a single display name
        /// or it may be multiple branch display names concatenated
        /// together with a backslash character as the separator.
        /// </summary>
        /// <param name="relativePath">The search path.</param>
        /// <returns>The found branch, or null if none found.</returns>
        public IviCBranchNode FindBranchByRelativePath(string relativePath)
        {
            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            IviCBranchNode branch = null;

            // This works the same way, but the last segment is looked up among branches. A path
            // with no separator names an immediate child branch.
            int separatorIndex = relativePath.IndexOf('\\');
            if (separatorIndex >= 0)
            {
                string branchName = relativePath.Substring(0, separatorIndex);
                relativePath = relativePath.Substring(separatorIndex + 1);

                IviCBranchNode subBranch = Branches[branchName];

                if (subBranch != null)
                    branch = subBranch.FindBranchByRelativePath(relativePath);
            }
            else
            {
                branch = Branches[relativePath];
            }

            return branch;
        }

        /// <summary>
        /// This returns an enumerable collection of the immediate children:
        /// branches, then attributes, then functions.
        /// </summary>
        /// <returns>The enumerable collection.</returns>
        public IEnumerable<IviCNode> GetImmediateChildren()
        {
            // The order is fixed: branches, then attributes, then functions. FindNodeByDisplayName
            // relies on it, so a branch wins over an attribute or function with the same name.
            return Branches.Cast<IviCNode>().Concat(Attributes).Concat(Functions);
        }

        /// <summary>
        /// This walks the entire tree depth-first, returning the functions
        /// and then the attributes of this branch, followed by those of
        /// each child branch in turn.
        /// </summary>
        /// <returns>The enumerable collection.</returns>
        public IEnumerable<IviCFunctionAndAttributeBase> GetAllDescendantFunctionsAndAttributes()
        {
            // Unlike GetImmediateChildren, functions come before attributes here, and this
            // branch's items come before any child branch's items.
            foreach (IviCFunction item in Functions)
                yield return item;
            foreach (IviCAttribute item in Attributes)
                yield return item;

            // This iterator is lazy and nested. Changing the tree while enumerating it may make
            // the underlying collections throw.
            foreach (IviCBranchNode branch in Branches)
            {
                foreach (IviCFunctionAndAttributeBase item in branch.GetAllDescendantFunctionsAndAttributes())
                    yield return item;
            }
        }

        /// <summary>
        /// This walks the entire tree depth-first and returns an enumerable
        /// collection of functions located in subtree, including this branch.
        /// </summary>
        /// <returns>The enumerable collection.</returns>
        public IEnumerable<IviCFunction> GetAllDescendantFunctions()
        {
            // The result is materialized, so callers get a snapshot that is safe to hold while the
            // tree changes.
            List<IviCFunction> functions = new List<IviCFunction>();
            GetAllDescendantFunctions(functions);
            return functions;
        }

        /// <summary>
        /// This walks the entire tree depth-first and returns an enumerable
        /// collection of attributes located in subtree, including this branch.
        /// </summary>
        /// <returns>The enumerable collection.</returns>
        public IEnumerable<IviCAttribute> GetAllDescendantAttributes()
        {
            List<IviCAttribute> attributes = new List<IviCAttribute>();
            GetAllDescendantAttributes(attributes);
            return attributes;
        }

        /// <summary>
        /// This walks the entire tree depth-first adding functions to the collection.
        /// </summary>
        /// <param name="functions">The collection.</param>
        internal void GetAllDescendantFunctions(List<IviCFunction> functions)
        {
            // The order is pre-order: this branch's functions first, then each child subtree in
            // Branches order.
            foreach (IviCFunction function in this.Functions)
                functions.Add(function);

            foreach (IviCBranchNode branch in this.Branches)
                branch.GetAllDescendantFunctions(functions);
        }

        /// <summary>
        /// This walks the entire tree depth-first adding attributes to the collection.
        /// </summary>
        /// <param name="attributes">The collection.</param>
        internal void GetAllDescendantAttributes(List<IviCAttribute> attributes)
        {
            foreach (IviCAttribute attribute in this.Attributes)
                attributes.Add(attribute);

            foreach (IviCBranchNode branch in this.Branches)
                branch.GetAllDescendantAttributes(attributes);
        }

        /// <summary>
        /// This walks the entire tree depth-first adding branches to the collection.
        /// </summary>
        /// <param name="branches">The collection.</param>
        internal void GetAllDescendantBranches(List<IviCBranchNode> branches)
        {
            // The receiving branch itself is not added, only its descendants, each parent before
            // its own children.
            foreach (IviCBranchNode branch in this.Branches)
            {
                branches.Add(branch);
                branch.GetAllDescendantBranches(branches);
            }
        }




        /// <summary>
        /// This walks the immediate tree and finds the named item
        /// indicated by the name.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <param name="ignoreCase">True to ignore case.</param>
        /// <returns>The found item.</returns>
        public IviCNode FindNodeByDisplayName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // Only immediate children are searched, not the whole subtree. The first match in
            // GetImmediateChildren order is returned.
            foreach (IviCNode node in this.GetImmediateChildren())
            {
                // Ordinal comparison means no culture rules apply. ignoreCase uses ordinal case
                // folding.
                if (string.Compare(node.DisplayName, name, ignoreCase ?
                    StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// This generates a unique name by appending numbers or underscore + numbers
        /// to the input.
        /// </summary>
        /// <param name="baseName">The base name.</param>
        /// <returns>The string.</returns>
        public string GetUniqueDisplayName(string baseName)
        {
            if (baseName == null)
                throw new ArgumentNullException("baseName");

            // The predicate is called with candidate names. It returns true when no immediate
            // child of any kind, branches included, has that name under a case-insensitive
            // comparison.
            return StringUtility.GetUniqueName(baseName, ContainsFunctionOrAttributeNamed);			
        }

        /// <summary>
        /// Gets the current display name of each branch, from root to the most
        /// specific child branch.  Used primarily when generating documentation.
        /// </summary>
        /// <returns>The collection of branch names.</returns>
        public IList<IviCBranchNode> GetBranchParts()
        {
            List<IviCBranchNode> branchParts = new List<IviCBranchNode>();
            IviCBranchNode item = this;

            // This walks up to the root, inserting at the front each time, so the list runs root
            // first and this branch last. Every branch adds one O(n) insert, which is cheap for
            // shallow trees.
            while (item != null)
            {
                branchParts.Insert(0, item);
                item = item.ParentBranch;
            }

            return branchParts;
        }


        /// <summary>
        /// For Debug builds only, this walks the branches, attributes, and
        /// functions of this <see cref="IviCBranchNode"/>.  No checks are
        /// currently performed on them.
        /// </summary>
        /// <remarks>
        /// <para>This method is not executed in Release builds.  It is defined with
        /// the ConditionalAttribute to be excluded from Release builds by the C#
        /// compiler itself.  This cannot be used, for example, in logging messages
        /// or performing other actions that must be debuggable in the field.</para>
        /// </remarks>
        /// <param name="driver"></param>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Validate(DriverBase driver)
        {
            // These loops have no body. Any checks added here run only when DEBUG is defined, so
            // release behavior cannot depend on them.
            foreach (IviCBranchNode branch in this.Branches)
            {
            }

            foreach (IviCAttribute attribute in this.Attributes)
            {
            }

            foreach (IviCFunction function in this.Functions)
            {
            }
        }

        /// <summary>
        /// Returns a field-for-field (shallow) copy of this object, with the
        /// branches, functions, and attributes copied and given the cloned
        /// branch as their parent.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // base.Clone copies the field references first. All three collections are then
            // replaced, so the clone never shares a collection with the source.
            IviCBranchNode clonedBranch = (IviCBranchNode)base.Clone();

            // Each child collection is rebuilt from recursively cloned children. The whole subtree
            // is copied, not just this level.
            clonedBranch.Branches = new NamedItemCollection<IviCBranchNode>(branch => branch.DisplayName);
            foreach (IviCBranchNode branch in this.Branches)
            {
                IviCBranchNode clonedSubbranch = (IviCBranchNode)branch.Clone();
                // Each cloned child is re-parented to the clone. Without this step the clones
                // would still point back into the source tree.
                clonedSubbranch.ParentBranch = clonedBranch;
                clonedBranch.Branches.Add(clonedSubbranch);
            }

            // Functions and attributes are cloned one level deep here. Anything they reference
            // beyond ParentBranch is copied however their own Clone does it.
            clonedBranch.Functions = new NamedItemCollection<IviCFunction>(function => function.DisplayName);
            foreach (IviCFunction function in this.Functions)
            {
                IviCFunction clonedFunction = (IviCFunction)function.Clone();
                clonedFunction.ParentBranch = clonedBranch;
                clonedBranch.Functions.Add(clonedFunction);
            }

            clonedBranch.Attributes = new NamedItemCollection<IviCAttribute>(attribute => attribute.DisplayName);
            foreach (IviCAttribute attribute in this.Attributes)
            {
                IviCAttribute clonedAttribute = (IviCAttribute)attribute.Clone();
                clonedAttribute.ParentBranch = clonedBranch;
                clonedBranch.Attributes.Add(clonedAttribute);
            }

            return clonedBranch;
        }

        private bool ContainsFunctionOrAttributeNamed(string name)
        {
            // The result is true when the name is free. That is the sense the GetUniqueName
            // predicate is given here.
            return (FindNodeByDisplayName(name, true) == null);
        }
    }
}

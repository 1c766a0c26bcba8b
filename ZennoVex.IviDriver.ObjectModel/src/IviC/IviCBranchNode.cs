/*
 * Models one branch of an IviC tree, holding child branches, functions and attributes in
 * collections keyed by each item's DisplayName. Paths are arrays of names or strings split on
 * backslashes, and they are resolved by recursing one branch level per call. Branches are created
 * on demand through GetOrCreateBranch, which links each new node to this parent and to the same
 * library. Query methods walk the subtree to test for content or to gather descendants, and Clone
 * rebuilds the whole subtree with every copied child pointing back at the copy.
 */
using System;
using System.Collections.Generic;

using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviC
{
    /// <summary>A junction point in an IviC tree, which can contain attributes, functions, and other branches</summary>
    public sealed class IviCBranchNode : IviCNode
    {
        /// <summary>
        /// Child collections; the private property setters exist so that the constructor and Clone
        /// can swap in fresh instances.
        /// </summary>
        NamedItemCollection<IviCBranchNode> branches;
        NamedItemCollection<IviCFunction> functions;
        NamedItemCollection<IviCAttribute> attributes;

        /// <summary>Constructor</summary>
        public IviCBranchNode()
        {
            // Each collection is keyed by DisplayName, so the name lookups in GetOrCreateBranch
            // and the FindXByRelativePath methods match on display names.
            Branches = new NamedItemCollection<IviCBranchNode>(delegate(IviCBranchNode b) { return b.DisplayName; });
            Functions = new NamedItemCollection<IviCFunction>(delegate(IviCFunction f) { return f.DisplayName; });
            Attributes = new NamedItemCollection<IviCAttribute>(delegate(IviCAttribute a) { return a.DisplayName; });
        }

        /// <summary>What kind of entry we are in the object model</summary>
        public override EntityType EntityType
        {
            get { return EntityType.IviCBranch; }
        }

        /// <summary>Nodes that branch off from this node</summary>
        public NamedItemCollection<IviCBranchNode> Branches
        {
            get { return branches; }
            private set { branches = value; }
        }

        /// <summary>Functions contained in this node</summary>
        public NamedItemCollection<IviCFunction> Functions
        {
            get { return functions; }
            private set { functions = value; }
        }

        /// <summary>Attributes contained in this node</summary>
        public NamedItemCollection<IviCAttribute> Attributes
        {
            get { return attributes; }
            private set { attributes = value; }
        }

        /// <summary>Whether this branch contains or is part of a branch defined in one of the IVI specifications</summary>
        public bool IsIviBranch
        {
            // True once a specification has been assigned to this node.
            get { return IviSpecification != null; }
        }

        /// <summary>Whether this branch contains nothing at the moment</summary>
        public bool IsEmpty
        {
            // Only direct children are counted, so excluded items still make the branch non-empty.
            get { return Attributes.Count == 0 && Functions.Count == 0 && Branches.Count == 0; }
        }

        /// <summary>Recursively retrieves the specified branch, creating it if it doesn't yet exist</summary>
        public IviCBranchNode GetOrCreateBranch(string[] branchNames, int branchNamesIndex)
        {
            if (branchNames == null)
            {
                throw new ArgumentNullException("branchNames");
            }

            // The array must have an element at branchNamesIndex; an empty array or an index past
            // the end throws IndexOutOfRangeException before any branch is created.
            string branchName = branchNames[branchNamesIndex];

            IviCBranchNode branch = Branches[branchName];
            // When the lookup yields null, a new branch is created. It is linked to this node as
            // its parent and shares this node's library, so nodes created deep in a path still
            // know which library they belong to.
            if (branch == null)
            {
                branch = new IviCBranchNode();
                branch.ParentNode = this;
                branch.ParentLibrary = ParentLibrary; //makes life SO much easier
                branch.DisplayName = branchName;
                Branches.Add(branch);
            }

            // Recursion continues until the last name. For ["Trigger", "Edge"] at index 0,
            // "Trigger" is found or created here, and then Trigger.GetOrCreateBranch(names, 1)
            // returns the "Edge" branch, which is the result.
            if (branchNamesIndex < branchNames.Length - 1)
            {
                branch = branch.GetOrCreateBranch(branchNames, branchNamesIndex + 1);
            }

            return branch;
        }

        /// <summary>Whether this branch contains any functions (non-recursive)</summary>
        public bool ContainsAnyFunctions(bool ignoreExcluded)
        {
            // With ignoreExcluded set, only functions whose Excluded flag is false count. Without
            // it, any function counts. An empty collection gives false either way.
            if (ignoreExcluded)
            {
                foreach (IviCFunction f in Functions)
                {
                    if (!f.Excluded)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (Functions.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Whether this branch contains any functions (recursive)</summary>
        public bool SubtreeContainsAnyFunctions(bool ignoreExcluded)
        {
            // The check is depth-first and stops at the first branch with a qualifying function,
            // so the whole tree is walked only when the answer is false.
            if (ContainsAnyFunctions(ignoreExcluded))
            {
                return true;
            }

            foreach (IviCBranchNode branch in Branches)
            {
                if (branch.SubtreeContainsAnyFunctions(ignoreExcluded))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Whether this branch contains any attributes (non-recursive)</summary>
        public bool ContainsAnyAttributes(bool ignoreExcluded)
        {
            // Same rule as ContainsAnyFunctions, applied to attributes.
            if (ignoreExcluded)
            {
                foreach (IviCAttribute a in Attributes)
                {
                    if (!a.Excluded)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (Attributes.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Whether this branch contains any attributes (recursive)</summary>
        public bool SubtreeContainsAnyAttributes(bool ignoreExcluded)
        {
            if (ContainsAnyAttributes(ignoreExcluded))
            {
                return true;
            }

            foreach (IviCBranchNode branch in Branches)
            {
                if (branch.SubtreeContainsAnyAttributes(ignoreExcluded))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Locates the function with the specified relative path (recursive)</summary>
        public IviCFunction FindFunctionByRelativePath(string relativePath)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            IviCFunction function = null;

            // Only the first backslash is split off. For "Trigger\Edge\Level" the branch "Trigger"
            // is looked up and "Edge\Level" is passed down, until a segment with no backslash is
            // looked up among that branch's functions.
            int s = relativePath.IndexOf('\\');
            if (s >= 0)
            {
                string branchName = relativePath.Substring(0, s);
                relativePath = relativePath.Substring(s + 1);

                IviCBranchNode branch = Branches[branchName];
                // A missing intermediate branch ends the search with null rather than an
                // exception.
                if (branch != null)
                {
                    function = branch.FindFunctionByRelativePath(relativePath);
                }
            }
            else
            {
                function = Functions[relativePath];
            }

            return function;
        }

        /// <summary>Locates the attribute with the specified relative path (recursive)</summary>
        public IviCAttribute FindAttributeByRelativePath(string relativePath)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            IviCAttribute attribute = null;

            // Same path splitting as FindFunctionByRelativePath, but the final segment is looked
            // up in Attributes.
            int s = relativePath.IndexOf('\\');
            if (s >= 0)
            {
                string branchName = relativePath.Substring(0, s);
                relativePath = relativePath.Substring(s + 1);

                IviCBranchNode branch = Branches[branchName];
                if (branch != null)
                {
                    attribute = branch.FindAttributeByRelativePath(relativePath);
                }
            }
            else
            {
                attribute = Attributes[relativePath];
            }

            return attribute;
        }

        /// <summary>Locates the branch with the specified relative path (recursive)</summary>
        public IviCBranchNode FindBranchByRelativePath(string relativePath)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException("relativePath");
            }

            IviCBranchNode branch = null;

            // Same path splitting, but the final segment is looked up in Branches, so "A\B"
            // returns branch B under A.
            int s = relativePath.IndexOf('\\');
            if (s >= 0)
            {
                string branchName = relativePath.Substring(0, s);
                relativePath = relativePath.Substring(s + 1);

                IviCBranchNode subBranch = Branches[branchName];
                if (subBranch != null)
                {
                    branch = subBranch.FindBranchByRelativePath(relativePath);
                }
            }
            else
            {
                branch = Branches[relativePath];
            }

            return branch;
        }

        /// <summary>Retrieves the branches, attributes and functions attached to this branch</summary>
        public IviCNode[] GetImmediateChildren()
        {
            // Order is branches, then attributes, then functions; FindNodeByDisplayName depends on
            // this order.
            var nodes = new List<IviCNode>();

            foreach (IviCBranchNode branch in Branches)
            {
                nodes.Add(branch);
            }
            foreach (IviCAttribute attribute in Attributes)
            {
                nodes.Add(attribute);
            }
            foreach (IviCFunction function in Functions)
            {
                nodes.Add(function);
            }

            return nodes.ToArray();
        }

        /// <summary>Retrieves the functions attached to this branch</summary>
        public IviCFunction[] GetAllDescendantFunctions()
        {
            var functions = new List<IviCFunction>();

            // Fills the list through the internal recursive overload, which collects from the
            // entire subtree and not only from this node.
            GetAllDescendantFunctions(functions);

            return functions.ToArray();
        }

        /// <summary>Retrieves the attributes attached to this branch</summary>
        public IviCAttribute[] GetAllDescendantAttributes()
        {
            var attributes = new List<IviCAttribute>();

            GetAllDescendantAttributes(attributes);

            return attributes.ToArray();
        }

        /// <summary>
        /// Pre-order collection: this node's own functions are added first, then each child
        /// branch's subtree in collection order.
        /// </summary>
        internal void GetAllDescendantFunctions(List<IviCFunction> functions)
        {
            foreach (IviCFunction function in Functions)
            {
                functions.Add(function);
            }

            foreach (IviCBranchNode branch in Branches)
            {
                branch.GetAllDescendantFunctions(functions);
            }
        }

        /// <summary>
        /// Same pre-order traversal as the function overload, collecting attributes.
        /// </summary>
        internal void GetAllDescendantAttributes(List<IviCAttribute> attributes)
        {
            foreach (IviCAttribute attribute in Attributes)
            {
                attributes.Add(attribute);
            }

            foreach (IviCBranchNode branch in Branches)
            {
                branch.GetAllDescendantAttributes(attributes);
            }
        }

        /// <summary>
        /// This node itself is not added, only its descendants. Each branch is added before its own
        /// children, giving a pre-order list.
        /// </summary>
        internal void GetAllDescendantBranches(List<IviCBranchNode> branches)
        {
            foreach (IviCBranchNode branch in Branches)
            {
                branches.Add(branch);
                branch.GetAllDescendantBranches(branches);
            }
        }

        /// <summary>Retrieves the immediate child entity with the specified name</summary>
        public IviCNode FindNodeByDisplayName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Returns the first match in GetImmediateChildren order, so a branch hides an
            // attribute or function with the same name.
            foreach (IviCNode child in GetImmediateChildren())
            {
                // Ordinal comparison, optionally case-insensitive. "Range" matches "RANGE" only
                // when ignoreCase is true.
                if (String.Compare(child.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>Helps transform a base name into a unique name</summary>
        public string GetUniqueDisplayName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            // A candidate is accepted only when no child of any kind has that name, ignoring case.
            // Names that differ only by case count as taken.
            return TextUtility.GetUniqueName(
                baseName,
                delegate(string candidate)
                {
                    return (FindNodeByDisplayName(candidate, true) == null);
                });
        }

        /// <summary>Retrieves the parent branches of this node (including itself)</summary>
        public IviCBranchNode[] GetBranchParts()
        {
            List<IviCBranchNode> branches = new List<IviCBranchNode>();
            // Walks ParentNode up until it is null. Inserting at index 0 keeps the root first, so
            // from B in Root→A→B the result is [Root, A, B].
            for (IviCBranchNode i = this; i != null; i = i.ParentNode)
            {
                branches.Insert(0, i);
            }
            return branches.ToArray();
        }

        /// <summary>Validates that this item is using legal values</summary>
        /// <param name="driver">The driver containing this node</param>
        /// <param name="parentBranch">The parent node that contains this item</param>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Validate(
            DriverBase driver,
            IviCBranchNode parentBranch)
        {
            // Because of the Conditional attribute, calls to this method are compiled only when
            // DEBUG is defined at the call site. The only check made is that parentBranch is not
            // null.
            if (parentBranch == null)
            {
                throw new ArgumentNullException("parentBranch");
            }
        }

        /// <summary>Creates a deep copy of this object</summary>
        public override object Clone()
        {
            // New collections are created for the copy, and every child is cloned recursively and
            // re-parented to the copy, so the copy's children do not point at the original node.
            IviCBranchNode that = (IviCBranchNode)base.Clone();

            that.Branches = new NamedItemCollection<IviCBranchNode>(delegate(IviCBranchNode b) { return b.DisplayName; });
            foreach (IviCBranchNode thisBranch in Branches)
            {
                // Branch clones recurse through this same method, so the whole subtree below is
                // copied.
                IviCBranchNode thatBranch = (IviCBranchNode)thisBranch.Clone();
                thatBranch.ParentNode = that;
                that.Branches.Add(thatBranch);
            }

            that.Functions = new NamedItemCollection<IviCFunction>(delegate (IviCFunction f) { return f.DisplayName; });
            foreach (IviCFunction thisFunction in Functions)
            {
                IviCFunction thatFunction = (IviCFunction)thisFunction.Clone();
                // Setting ParentNode to the copy is what keeps GetBranchParts and other upward
                // walks inside the cloned tree.
                thatFunction.ParentNode = that;
                that.Functions.Add(thatFunction);
            }

            that.Attributes = new NamedItemCollection<IviCAttribute>(delegate(IviCAttribute a) { return a.DisplayName; });
            foreach (IviCAttribute thisAttribute in Attributes)
            {
                IviCAttribute thatAttribute = (IviCAttribute)thisAttribute.Clone();
                // Attributes are re-parented in the same way as branches and functions.
                thatAttribute.ParentNode = that;
                that.Attributes.Add(thatAttribute);
            }

            return that;
        }
    }
}

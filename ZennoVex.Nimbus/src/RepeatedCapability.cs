using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using EvneVex.Utility;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// An instance of a repeated capability.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("\\{Name = {Name} Style = {Style}}")]
    public class RepeatedCapability : ICloneable
    {
        private string name;
        private string description;
        private RepeatedCapability parent;
        private RepCapStyle style;
        private Collection<string> physicalNameLists;
        private bool dynamic;
        private bool useQualifiedPhysicalNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RepeatedCapability"/> class.
        /// </summary>
        public RepeatedCapability()
        {
            this.name = String.Empty;
            this.description = String.Empty;
            this.Style = RepCapStyle.Collection;
            this.PhysicalNameLists = new Collection<string>();
        }

        /// <summary>
        /// Gets or sets the name of the repeated capability. 
        /// </summary>
        /// <value>The name of the repeated capability.</value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets a description of the repeated capability.
        /// </summary>
        /// <value>The repeated capability description.</value>
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent repeated capability. 
        /// </summary>
        /// <value>
        /// The parent repeated capability. 
        /// </value>
        public RepeatedCapability Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// Gets or sets the repeated capability style.
        /// </summary>
        /// <value>The repeated capability style.</value>
        public RepCapStyle Style
        {
            get
            {
                return style;
            }

            set
            {
                style = value;
            }
        }

        /// <summary>
        /// Gets the physical name lists.
        /// </summary>
        /// <value>The physical name lists.</value>
        public Collection<string> PhysicalNameLists
        {
            get
            {
                return this.physicalNameLists;
            }

            private set
            {
                this.physicalNameLists = value;
            }
        }

        /// <summary>
        /// Gets all the physical names.
        /// </summary>
        /// <returns>All the physical names.</returns>
        public IEnumerable<string> GetAllPhysicalNames()
        {
            // Each expanded name of this repeated capability is prefixed with every full name of
            // the parent chain. For example, a parent with names A1 and A2 and a child list
            // "Ch(1-2)" give A1Ch1, A2Ch1, A1Ch2 and A2Ch2. The outer loop runs over this
            // capability's own names, so results are grouped by child name.
            foreach (var physicalNameList in this.ExpandPhysicalNameLists())
            {
                string physicalName = physicalNameList;

                if (this.Parent == null)
                {
                    yield return physicalName;
                }
                else
                {
                    // The parent's names are expanded again for every one of this capability's
                    // names, and the chain is walked recursively. The number of results is the
                    // product of the name counts at every level.
                    foreach (var each in this.Parent.GetAllPhysicalNames().Select(x => String.Format(CultureInfo.InvariantCulture, "{0}{1}", x, physicalName)))
                    {
                        yield return each;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the physical names.
        /// </summary>
        /// <returns>The physical names.</returns>
        public string[] ExpandPhysicalNameLists()
        {
            var physicalNames = new List<string>();

            foreach (var each in this.PhysicalNameLists)
            {
                physicalNames.AddRange(ExpandPhysicalNameList(each));
            }

            return physicalNames.ToArray();
        }

        /// <summary>
        /// Expands a physical name list (one string) into a list of physical name strings.
        /// </summary>
        /// <param name="list">A physical name list. If the specified name list is a simple name (such as <c>Channel1</c>), this method returns the string unchanged. If the name is a template such as <c>Measurement(1-4)</c>, each name expanded from this template is added to the list.</param>
        /// <returns>
        /// The list of physical name strings.
        /// </returns>
        public static string[] ExpandPhysicalNameList(string list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (!IsValidPhysicalNameList(list))
            {
                throw new ArgumentException("List is not a valid physical name list.", "list");
            }

            var result = new List<string>();

            var openParen = list.IndexOf('(');

            // The test is greater than zero, not greater than or equal to zero. Validation has
            // already accepted only a valid physical name before "(", and an empty name is never
            // valid, so a list that passed validation never has "(" at index zero.
            if (openParen > 0)
            {
                // This relies on IsValidPhysicalNameList having confirmed that ")" exists and is
                // the last character. Without that check, closeParen could be -1 and the Substring
                // call below would throw.
                var closeParen = list.IndexOf(')', openParen);

                var baseString = list.Substring(0, openParen).Trim();
                var rangeText = list.Substring(openParen + 1, closeParen - openParen - 1).Trim();

                // RemoveEmptyEntries with a single hyphen in a digits-only range gives exactly two
                // parts, because validation required that. Whitespace inside a part is left to
                // int.Parse, which allows leading and trailing spaces.
                var hyphen = rangeText.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                var startOfRange = int.Parse(hyphen[0], CultureInfo.InvariantCulture);
                var endOfRange = int.Parse(hyphen[1], CultureInfo.InvariantCulture);

                // Both ends are inclusive. For example, "Measurement(1-4)" gives Measurement1
                // through Measurement4. Validation requires start to be less than end, so there
                // are always at least two names.
                for (var i = startOfRange; i <= endOfRange; i++)
                {
                    // The index is appended without leading zeros. "Ch(01-03)" therefore gives
                    // Ch1, Ch2 and Ch3, not Ch01.
                    result.Add(baseString + i.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                result.Add(list.Trim());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Converts the specified physical name list to a regular Physical Name List. (Qualified Physical Names are 
        /// replaced with regular Physical Name Lists.)
        /// </summary>
        /// <param name="physicalNameList">The physical name list.</param>
        /// <returns>The new physical name list.</returns>
        /// <remarks>See IVI-3.14, Section 7.4.6 for more information.</remarks>
        public static string ConvertPhysicalNameList(string physicalNameList)
        {
            // Whitespace is removed only for matching. If the list does not match, the original
            // string is returned unchanged, including its whitespace.
            var physNameList = StringUtility.RemoveWhiteSpace(physicalNameList);

            Match match = NameListConversionRegex.Match(physNameList);

            // The pattern allows more than one "start-end" pair after the base name. RangeStart
            // and RangeFinish are reused group names, so every capture is read. So
            // "Ch(1-2),5-8" becomes "Ch(1-2),Ch(5-8)".
            if (match.Success)
            {
                var starts = match.Groups["RangeStart"].Captures;
                var finishes = match.Groups["RangeFinish"].Captures;
                var ranges = new List<string>();
                for (var i = 0; i < starts.Count; i++)
                {
                    ranges.Add(String.Format(CultureInfo.InvariantCulture, "{0}({1}-{2})",
                        match.Groups["BaseName"].Value,
                        starts[i].Value,
                        finishes[i].Value));
                }

                return String.Join(",", ranges);
            }

            return physicalNameList;
        }

        /// <summary>
        /// Gets or sets whether the repeated capability is a dynamic repeated capability.
        /// </summary>
        /// <value>Is the repeated capability a dynamic repeated capability?</value>
        public bool IsDynamic
        {
            get
            {
                return this.dynamic;
            }

            set
            {
                this.dynamic = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the repeated capability uses qualified physical names.
        /// </summary>
        /// <value>Does the repeated capability use QPNs?</value>
        public bool UseQualifiedPhysicalNames
        {
            get
            {
                return useQualifiedPhysicalNames;
            }

            set
            {
                useQualifiedPhysicalNames = value;
            }
        }

        // 4.3, IVI 3.2: Section 4.3.12.2
        /// <summary>
        /// Determines whether the specified string is a valid repeated capability physical name.
        /// </summary>
        /// <remarks>
        /// Repeated capabilities physical names must be any combination of letters, numbers, underscores (_) 
        /// or the exclamation character (!).
        /// </remarks>
        /// <param name="physicalName">The name to test.</param>
        /// <returns><c>true</c> if the name is a valid repeated capability physical name; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the method parameter is <c>null</c>.</exception>
        public static bool IsValidPhysicalName(string physicalName)
        {
            if (physicalName == null)
            {
                throw new ArgumentNullException("physicalName");
            }

            if (physicalName.Length == 0)
            {
                return false;
            }

            foreach (var c in physicalName)
            {
                // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII
                // characters.
                if (!Char.IsLetterOrDigit(c) &&
                    (c != '_') &&
                    (c != '!'))
                {
                    return false;
                }
            }

            return true;
        }

        // 4.3, IVI 3.2: Section 4.3.12.3
        /// <summary>
        /// Determines whether the specified string is a valid physical name list.
        /// </summary>
        /// <remarks>
        /// Physical name lists are a list of repeated capability physical names separated 
        /// by commas (,) or a range of physical names in the form <c>&lt;base name&gt;(&lt;starting index&gt;-&lt;ending index&gt;)</c>. 
        /// When using the range format, the starting must be less than the ending index. The actual string values are not checked
        /// against driver repeated capabilities. 
        /// </remarks>
        /// <param name="physicalNameList">The name to test.</param>
        /// <returns><c>true</c> if the name is a valid component; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the method parameter is <c>null</c>.</exception>
        public static bool IsValidPhysicalNameList(string physicalNameList)
        {
            if (physicalNameList == null)
            {
                throw new ArgumentNullException("physicalNameList");
            }

            if (physicalNameList.Length == 0)
            {
                return false;
            }

            var openParen = physicalNameList.IndexOf('(');
            if (openParen >= 0)
            {
                // The base name before "(" must itself be a valid physical name. This rejects an
                // empty base, as in "(1-4)", and bases with spaces or commas.
                if (IsValidPhysicalName(physicalNameList.Substring(0, openParen)))
                {
                    var closeParen = physicalNameList.IndexOf(')', openParen + 1);
                    // The closing parenthesis must be the last character, so trailing text such as
                    // "Ch(1-4)x" is rejected. Only the first ")" after "(" is checked, which means
                    // "Ch(1-4))" fails because that first ")" is not last.
                    if (closeParen == (physicalNameList.Length - 1))
                    {
                        var rangeText = physicalNameList.Substring(openParen + 1, closeParen - openParen - 1).Trim();

                        var rangeParts = rangeText.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        // Exactly two non-empty parts are required. "1-2-3" gives three parts and
                        // is rejected. "-4" or "4-" gives one part and is rejected.
                        if (rangeParts.Length == 2)
                        {
                            foreach (var part in rangeParts)
                            {
                                var trimmedPart = part.Trim();
                                for (var i = 0; i < trimmedPart.Length; i++)
                                {
                                    // Char.IsDigit accepts Unicode decimal digits from any script.
                                    // int.Parse with the invariant culture only understands ASCII
                                    // digits, so such input can pass this loop and then throw
                                    // below.
                                    if (!Char.IsDigit(trimmedPart[i]))
                                    {
                                        return false;
                                    }
                                }
                            }

                            // A very long run of digits passes the digit check but overflows
                            // Int32, so Parse throws OverflowException instead of returning false.
                            var start = Int32.Parse(rangeParts[0], CultureInfo.InvariantCulture);
                            var end = Int32.Parse(rangeParts[1], CultureInfo.InvariantCulture);

                            // A strict comparison, so a one-element range such as "Ch(3-3)" is
                            // invalid, and so is a reversed range.
                            if (start < end)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without "(", the whole string must be a single physical name. A comma-separated
                // list is therefore not accepted here.
                return IsValidPhysicalName(physicalNameList);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified physical name lists are unique across the repeated capabilities of a driver.
        /// </summary>
        /// <param name="physicalNameLists">The physical name lists to check.</param>
        /// <returns><c>true</c> if all the names are unique across the repeated capabilities of a driver; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the method parameter is <c>null</c>.</exception>
        public static bool ArePhysicalNamesUnique(IList<string> physicalNameLists)
        {
            if (physicalNameLists == null)
            {
                throw new ArgumentNullException("physicalNameLists");
            }

            // Every list is expanded before comparing. So "Ch(1-2)" and "Ch2" count as a duplicate
            // even though the two strings differ. Each list must be valid, because
            // ExpandPhysicalNameList throws ArgumentException otherwise.
            var expandedPhysicalNameLists =
                physicalNameLists.SelectMany(physicalNameList => ExpandPhysicalNameList(physicalNameList)).ToList();

            // Comparison is ordinal and case-sensitive, through default string equality. An empty
            // input counts as unique.
            return expandedPhysicalNameLists.Distinct().Count() ==
                   expandedPhysicalNameLists.Count();
        }

        /// <summary>
        /// Determines whether the specified physical name lists are unique across the repeated capabilities of the driver taking the 
        /// specified physical name lists, when checking for current repeated capabilities, into account. An example of one such case 
        /// is when modifying a repeated capability, they should not conflict with their original values. This method should not be used 
        /// with the <paramref name="repCap"/>'s current repeated capability. 
        /// </summary>
        /// <param name="driver">The driver to check against.</param>
        /// <param name="repCap">The repeated capability in question.</param>
        /// <returns><c>true</c> if all the physical names are unique across all repeated capabilities except the current one; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the method parameter is <c>null</c>.
        /// </exception>
        public static bool ArePhysicalNamesUniqueAcrossDriver(DriverBase driver, RepeatedCapability repCap)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            else if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }
            else
            {
                // The repeated capability's own lists are compared against every other repeated
                // capability. Excluding it by reference stops its names from conflicting with
                // themselves.
                return ArePhysicalNamesUniqueAcrossDriver(driver, repCap.PhysicalNameLists, r => r != repCap);
            }
        }

        /// <summary>
        /// Determines whether the specified physical name lists are unique across the repeated capabilities of the driver.
        /// </summary>
        /// <param name="driver">The driver to check against.</param>
        /// <param name="physicalNameLists">The physical name lists to check.</param>
        /// <param name="condition">The optional condition used to select the driver's repeated capabilities to compare against.</param>
        /// <returns><c>true</c> if all the physical names are unique across the repeated capabilities of the driver; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the method parameter is <c>null</c>.</exception>
        private static bool ArePhysicalNamesUniqueAcrossDriver(DriverBase driver, IList<string> physicalNameLists, Predicate<RepeatedCapability> condition = null)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            if (physicalNameLists == null)
            {
                throw new ArgumentNullException("physicalNameLists");
            }

            // This is deferred: the driver's repeated capabilities are enumerated only when
            // Intersect runs below. Lists already stored on the driver are expanded with the same
            // validity rules as the new ones.
            IEnumerable<string> expandedExistingNames = driver.RepeatedCapabilities
                .Where(x => condition == null || condition(x))
                .SelectMany(x => x.ExpandPhysicalNameLists());

            // Only names shared between the new lists and the existing ones count. Duplicates
            // inside the new lists themselves are not detected here; ArePhysicalNamesUnique covers
            // that case.
            bool anyIntersections = physicalNameLists.SelectMany(physicalNameList => ExpandPhysicalNameList(physicalNameList))
                .Intersect(expandedExistingNames)
                .Any();

            return !anyIntersections;
        }

        /// <summary>
        /// Determines if the new physical name lists contain a conflict.
        /// </summary>
        /// <param name="driver">The driver with the repeated capabilities.</param>
        /// <param name="repCap">The repeated capability in question.</param>
        /// <param name="physicalNameLists">The physical name lists.</param>
        /// <returns>A value indicating if the repeated capability name changes indicate the use of QPNs.</returns>
        public static bool NewPhysicalNamesRequireChangeToQualifiedPhysicalNames(DriverBase driver, RepeatedCapability repCap, IList<string> physicalNameLists)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            else if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }
            else
            {
                // Qualified names are needed only when they are not already in use and the
                // proposed lists collide with some other repeated capability's names. The repeated
                // capability itself is excluded by reference.
                return !repCap.UseQualifiedPhysicalNames && !ArePhysicalNamesUniqueAcrossDriver(driver, physicalNameLists, r => r != repCap);
            }
        }

        /// <summary>
        /// Determines if a string is a valid, C variable-name style name for the repeated capability. 
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns><c>true</c> if the specified name is a valid repeated capability name; otherwise <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the name parameter is <c>null</c>.</exception>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            else if (name.Length == 0)
            {
                return false;
            }
            else if (!Char.IsLetter(name[0]))
            {
                return false;
            }
            else
            {
                for (var i = 1; i < name.Length; i++)
                {
                    if (!Char.IsLetterOrDigit(name[i]))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Finds the parent repeated capability that is a collection that starts at or above this repeated capability.
        /// </summary>
        /// <returns>The parent repeated capability that is a collection that starts at or above this repeated capability.</returns>
        public RepeatedCapability FindParentCollectionRepCap()
        {
            // The search starts at the parent, so this instance is never returned even when it is
            // itself a collection. Returns null when no ancestor is a collection.
            if (Parent != null)
            {
                if (Parent.Style == RepCapStyle.Collection)
                {
                    return Parent;
                }
                else
                {
                    return Parent.FindParentCollectionRepCap();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Determines whether [this instance] is an ancestor of the given repeated capability.
        /// This method will return <c>false</c> if <paramref name="repCap"/> <c>Equals</c> this repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability to check if [this instance] is its ancestor.</param>
        /// <returns>
        /// 	<c>true</c> if [this instance] is an ancestor of the given repeated capability; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="repCap"/> parameter is <c>null</c>.</exception>
        public bool IsAncestorOf(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // The walk starts at the parent, so passing this instance returns false. A cycle in
            // the Parent links that does not include this instance would loop forever.
            for (var current = repCap.Parent; current != null; current = current.Parent)
            {
                if (current == this)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the distance in generations that <paramref name="repCap"/> is away from this repeated capability if it is its ancestor.
        /// If <paramref name="repCap"/> is not an ancestor of this repeated capability, <c>0</c> is returned.
        /// </summary>
        /// <param name="repCap">The repeated capability.</param>
        /// <returns>
        /// The distance in generations that <paramref name="repCap"/> is away from this repeated capability if it is its ancestor.
        /// If <paramref name="repCap"/> is not an ancestor of this repeated capability, <c>0</c> is returned.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="repCap"/> parameter is <c>null</c>.</exception>
        public int GetGenerationsFromDescendant(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // The count starts at 1 because the walk begins at the parent. A direct child gives 1
            // and a grandchild gives 2.
            var result = 1;

            var current = repCap.Parent;
            for (; current != this && current != null; current = current.Parent)
            {
                result++;
            }

            // Zero means "not a descendant". The caller cannot tell that apart from passing this
            // instance, which also has current != this after the walk starts at the parent and so
            // also returns 0.
            return current != this ? 0 : result;
        }

        /// <summary>
        /// Gets the ancestor of this repeated capability at the specified generation or <c>null</c> if none is found.
        /// </summary>
        /// <param name="generation">The generation.</param>
        /// <returns>
        /// The ancestor of this repeated capability at the specified generation or <c>null</c> if none is found.
        /// </returns>
        public RepeatedCapability GetAncestorAtGeneration(int generation)
        {
            // Generation 1 is the parent and 2 is the grandparent. Zero or a negative value
            // returns null. The loop stops early with null when the chain is shorter than
            // requested.
            if (generation > 0)
            {
                var result = Parent;

                for (var current = generation; current > 1 && result != null; result = result.Parent, current--)
                {
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Gets all of the ancestors of this repeated capability or an empty enumerable collection if there are none. The ancestors are
        /// ordered from the parent of this repeated capability to the root ancestor.
        /// </summary>
        /// <returns>
        /// All of the ancestors of this repeated capability of an empty enumerable collection if there are none. The ancestors are 
        /// ordered from the parent of this repeated capability to the root ancestor.
        /// </returns>
        public IList<RepeatedCapability> GetAncestors()
        {
            return this.GetAncestors(new List<RepeatedCapability>());
        }

        /// <summary>
        /// Gets all of the ancestors of this repeated capability or an empty enumerable collection if there are none. The ancestors are
        /// ordered from the parent of this repeated capability to the root ancestor.
        /// </summary>
        /// <param name="ancestors">The ancestors.</param>
        /// <returns>
        /// All of the ancestors of this repeated capability of an empty enumerable collection if there are none. The ancestors are 
        /// ordered from the parent of this repeated capability to the root ancestor.
        /// </returns>
        private IList<RepeatedCapability> GetAncestors(List<RepeatedCapability> ancestors)
        {
            if (this.Parent != null)
            {
                ancestors.Add(this.Parent);
                // The ancestors are appended as the recursion goes up the chain, which gives the
                // order parent first and root last.
                this.Parent.GetAncestors(ancestors);
            }

            return ancestors;
        }

        /// <summary>
        /// Gets the child repeated capabilities of this repeated capability for the driver specified.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>The child repeated capabilities of this repeated capability for the driver specified.</returns>
        public IList<RepeatedCapability> GetChildren(DriverBase driver)
        {
            // Children are found by scanning every repeated capability on the driver and comparing
            // Parent by reference. Each call costs one pass over the driver's list.
            return driver.RepeatedCapabilities.Where(this.IsChild).ToList();
        }

        /// <summary>
        /// Gets all of the descendant repeated capabilities of this repeated capability for the driver specified.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>All of the descendent repeated capabilities of this repeated capability for the driver specified.</returns>
        public IList<RepeatedCapability> GetDescendants(DriverBase driver)
        {
            return GetDescendants(driver, new List<RepeatedCapability>());
        }

        /// <summary>
        /// Gets all of the descendant repeated capabilities of this repeated capability for the driver specified.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="list">The list to build upon.</param>
        /// <returns>All of the descendent repeated capabilities of this repeated capability for the driver specified.</returns>
        private IList<RepeatedCapability> GetDescendants(DriverBase driver, List<RepeatedCapability> list)
        {
            var children = this.GetChildren(driver);

            // All children are added before recursing, so each generation's siblings sit together
            // ahead of their own descendants. A cycle in the Parent links would recurse without
            // end.
            list.AddRange(children);

            foreach (var child in children)
            {
                child.GetDescendants(driver, list);
            }

            return list;
        }

        /// <summary>
        /// Determines whether the two repeated capability relationship style is valid.
        /// </summary>
        /// <param name="parentRepCap">The parent repeated capability.</param>
        /// <param name="childRepCap">The child repeated capability.</param>
        /// <returns>
        /// 	<c>true</c> if the two repeated capability style relationships are valid; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the parentRepCap or childRepCap parameters are <c>null</c>.</exception>
        public static bool IsValidRepCapRelationship(RepeatedCapability parentRepCap, RepeatedCapability childRepCap)
        {
            if (parentRepCap == null)
            {
                throw new ArgumentNullException("parentRepCap");
            }

            if (childRepCap == null)
            {
                throw new ArgumentNullException("childRepCap");
            }

            // The discard drops the message. The null checks above duplicate those in the
            // overload, so the exception's parameter name stays the same.
            return IsValidRepCapRelationship(parentRepCap, childRepCap, out _);
        }

        /// <summary>
        /// Determines whether the two repeated capability relationship style is valid.
        /// </summary>
        /// <param name="parentRepCap">The parent repeated capability.</param>
        /// <param name="childRepCap">The child repeated capability.</param>
        /// <param name="message">A message describing the validity status of the repeated capability relationship.
        /// This message will be an empty string if no message regarding the validity is required. </param>
        /// <returns>
        /// 	<c>true</c> if the two repeated capability style relationships are valid; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the parentRepCap or childRepCap parameters are <c>null</c>.</exception>
        public static bool IsValidRepCapRelationship(RepeatedCapability parentRepCap, RepeatedCapability childRepCap, out string message)
        {
            if (parentRepCap == null)
            {
                throw new ArgumentNullException("parentRepCap");
            }

            if (childRepCap == null)
            {
                throw new ArgumentNullException("childRepCap");
            }

            var validRepCap = true;
            message = String.Empty;
            var parentStyleText = String.Empty;

            switch (parentRepCap.Style)
            {
                // Table 4-2, IVI 3.2: Section 4.2.3
                case RepCapStyle.Collection:
                    parentStyleText = Resources.RepCapCollection;
                    validRepCap = childRepCap.Style == RepCapStyle.Parameter || childRepCap.Style == RepCapStyle.Collection;
                    break;

                case RepCapStyle.Parameter:
                    parentStyleText = Resources.RepCapParameter;
                    validRepCap = childRepCap.Style == RepCapStyle.Parameter;
                    break;

                case RepCapStyle.Selector:
                    parentStyleText = Resources.RepCapSelector;
                    validRepCap = false;
                    break;

                // An unknown parent style returns false while message is still empty, so callers
                // can get false with no explanation.
                default:
                    return false;
            }

            if (!validRepCap)
            {
                var childStyleText = String.Empty;

                switch (childRepCap.Style)
                {
                    case RepCapStyle.Collection:
                        childStyleText = Resources.RepCapProperCollection;
                        break;

                    case RepCapStyle.Parameter:
                        childStyleText = Resources.RepCapProperParameter;
                        break;

                    case RepCapStyle.Selector:
                        childStyleText = Resources.RepCapProperSelector;
                        break;

                    default:
                        childStyleText = Resources.RepCapProperUnknown;
                        break;
                }

                // The message is only built for a failing relationship. A valid one leaves message
                // as String.Empty. The text uses the current UI culture because it is shown to
                // users.
                message = String.Format(CultureInfo.CurrentCulture,
                    Resources.RepCapsInvalidStyleRelationship,
                    childStyleText,
                    childRepCap.Name,
                    parentStyleText,
                    parentRepCap.Name);
            }

            return validRepCap;
        }

        /// <summary>
        /// Determines whether a value associated with the old repeatable capability can be associated with the new repeatable capability.
        /// </summary>
        /// <param name="oldRepCap">The old repeatable capability.</param>
        /// <param name="newRepCap">The new repeatable capability.</param>
        /// <returns><c>true</c> if the association can be changed; otherwise, <c>false</c>.</returns>
        /// <remarks>See IVI-3.2, Table 4-5 for more details.</remarks>
        public static bool CanChangeAssociatedRepCap(RepeatedCapability oldRepCap, RepeatedCapability newRepCap)
        {
            // The reference check runs first, so two nulls, or the same instance, are always
            // compatible.
            if (oldRepCap == newRepCap)
            {
                return true;
            }
            else
            {
                // Both sides climb to their nearest collection at or above themselves. Unlike
                // FindParentCollectionRepCap, the starting node counts. The association can change
                // only when both resolve to the same collection, or both resolve to no collection
                // (null).
                while (oldRepCap != null && oldRepCap.Style != RepCapStyle.Collection)
                {
                    oldRepCap = oldRepCap.Parent;
                }

                while (newRepCap != null && newRepCap.Style != RepCapStyle.Collection)
                {
                    newRepCap = newRepCap.Parent;
                }

                if (oldRepCap != newRepCap)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether this repeated capability is defined in a referenced IVI-COM type library.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns><c>true</c> if this repeated capability is defined in a referenced IVI-COM type library; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="driver"/> parameter is <c>null</c>.</exception>
        public bool IsDefinedInReferencedTypeLib(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // The owner list can contain the driver's own type library, returned as a fallback.
            // That one is only counted here if it is also among the referenced libraries.
            return GetOwnerTypeLibraries(driver)
                .Any(driver.IviCom.TypeLib.ReferencedTypeLibraries.Contains);
        }

        /// <summary>
        /// Determines whether this repeated capability is defined in a referenced IVI-.NET assembly.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns><c>true</c> if this repeated capability is defined in a referenced IVI-.NET assembly; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="driver"/> parameter is <c>null</c>.</exception>
        public bool IsDefinedInReferencedAssembly(DriverBase driver)
        {
            // There is no null check here, so a null driver throws NullReferenceException rather
            // than the ArgumentNullException the docs promise; GetOwnerAssemblies does not run
            // first because driver is dereferenced in the argument.
            return GetOwnerAssemblies(driver)
                .Any(driver.IviNet.Assembly.ReferencedAssemblies.Contains);
        }

        /// <summary>
        /// Gets the IVI-.NET assemblies that owns the repeated capability. If the repeated capability is owned by the driver's assembly, the driver
        /// assembly is returned.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>The IVI-.NET assemblies that owns the repeated capability or an empty enumerable collection of no owner is found.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="driver"/> parameter is <c>null</c>.</exception>
        public IEnumerable<IviNetAssembly> GetOwnerAssemblies(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // This is deferred and runs FindRepCapCountProperty over the referenced assemblies
            // each time it is enumerated, including by the Count call below and again by the
            // caller.
            IEnumerable<IviNetAssembly> assemblies = driver.IviNet.Assembly.ReferencedAssemblies
                .Where(this.IsDefinedInAssembly);

            // Check to see if it has RepCap count property on driver's assembly
            if (assemblies.Count() == 0 && driver.IviNet.Assembly.FindRepCapCountProperty(this, false) != null)
            {
                return new[] { driver.IviNet.Assembly };
            }
            else
            {
                return assemblies;
            }
        }

        /// <summary>
        /// Gets the IVI-COM type library(s) that owns this repeated capability. If the repeated capability is owned by the driver's type library, the
        /// driver's type library is returned.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>The type library that owns the repeated capability or an emtpy enumerable collection of no owner is found.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="driver"/> parameter is <c>null</c>.</exception>
        public IEnumerable<IviComTypeLibrary> GetOwnerTypeLibraries(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            IEnumerable<IviComTypeLibrary> libraries = driver.IviCom.TypeLib.ReferencedTypeLibraries
                .Where(this.IsDefinedInTypeLib);

            // Check to see if it has RepCap count property on driver's type library
            if (libraries.Count() == 0 && driver.IviCom.TypeLib.FindRepCapCountProperty(this, false) != null)
            {
                return new[] { driver.IviCom.TypeLib };
            }
            else
            {
                return libraries;
            }
        }

        /// <summary>
        /// Gets the IVI specification that owns the repeated capability, if any.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>The IVI specification that owns this repeated capability, if any. Otherwise, <c>null</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="driver"/> parameter is <c>null</c>.</exception>
        public SpecificationInfo GetOwnerIviSpecification(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            // Only the IVI-C library is searched. A null attribute means no specification owns the
            // repeated capability.
            var attribute = driver.IviC.Library.FindRepCapCountAttribute(this);

            return attribute == null ? null : attribute.IviSpecification;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            var result = (RepeatedCapability)this.MemberwiseClone();
            result.PhysicalNameLists = new Collection<string>();

            foreach (var each in this.PhysicalNameLists)
            {
                result.PhysicalNameLists.Add(each);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// ExplicitCapture keeps only the named groups, so the unnamed parentheses capture nothing.
        /// IgnorePatternWhitespace has no effect on this pattern because it contains no literal
        /// spaces; whitespace is matched only through \s.
        /// </summary>
        private static readonly Regex NameListConversionRegex =
            new Regex(
                @"^\s*(?<BaseName>[^\s,]+)\s*(\(\s*(?<RangeStart>(\d+))\s*\-\s*(?<RangeFinish>(\d+))\s*\))\s*((,\s*(?<RangeStart>(\d+))\s*\-\s*(?<RangeFinish>(\d+)))\s*)*$",
                RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);

        #region Child Repeated Capability Functionality

        /// <summary>
        /// Determines whether the specified repeated capability is a child of this repeated capability.
        /// </summary>
        /// <param name="repCap">The repeated capability to check.</param>
        /// <returns>A value indicating if the specified repeated capability is a child of this repeated capability.</returns>
        private bool IsChild(RepeatedCapability repCap)
        {
            return repCap.Parent == this;
        }

        #endregion

        #region IviNetAssembly Functionality

        /// <summary>
        /// Determines whether this repeated capability is defined in the specified IVI-.NET assembly.
        /// </summary>
        /// <param name="assembly">The assembly to evaluate.</param>
        /// <returns><c>true</c> if this repeated capability is defined in the specified IVI-.NET asssembly; otherwise, <c>false</c>.</returns>
        private bool IsDefinedInAssembly(IviNetAssembly assembly)
        {
            return assembly.FindRepCapCountProperty(this, false) != null;
        }

        #endregion

        #region IviComTypeLibrary Functionality

        /// <summary>
        /// Determines whether this repeated capability is defined in the specified IVI-COM library.
        /// </summary>
        /// <param name="lib">The library to evaluate.</param>
        /// <returns><c>true</c> if this repeated capability is defined in the specified IVI-COM library; otherwise, <c>false</c>.</returns>
        private bool IsDefinedInTypeLib(IviComTypeLibrary lib)
        {
            return lib.FindRepCapCountProperty(this, false) != null;
        }

        #endregion
    }
}

#define CODE_ANALYSIS

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    /// <summary>
    /// Describes one COM interface of the type library: its own methods and properties, the
    /// interface it derives from and the one it replaces; parent and child interfaces are found
    /// through the properties that return this interface.
    /// </summary>
    [DebuggerDisplay(@"\{Name = {Name} MethodCount = {Methods.Count} PropertyCount = {Properties.Count}}")]
    public sealed class IviComInterface : IviComUserDefinedType
    {
        #region Private Data Members

        private IviComInterface m_BaseInterface;
        private IviComInterface m_ReplacedInterface;
        private NamedItemCollection<IviComMethod> m_Methods;
        private NamedItemCollection<IviComProperty> m_Properties;
        private bool m_Published;
        
        #endregion

        #region Constructors
        public IviComInterface()
        {
            // Both collections are keyed by member name, so a method and a property may share a
            // name here; uniqueness across both is only enforced by GetUniqueName.
            this.m_Methods = new NamedItemCollection<IviComMethod>(method => method.Name);
            this.m_Properties = new NamedItemCollection<IviComProperty>(prop => prop.Name);
        }
        #endregion

        #region Public Members

        #region Properties

        public override EntityType EntityType
        {
            get { return EntityType.IviComInterface; }
        }

        /// <summary>
        /// Returns the name of this entity with the prefix removed. If the name does not
        /// begin with "I" followed by the prefix, e.g. the prefix is "IviDmm" and the interface
        /// name is "Ivi Dmm Base" which applies to multiple instruments, this property will return
        /// the name of the interface without its leading "I".
        /// </summary>
        public string NameWithoutPrefix
        {
            get
            {
                // The comparison ignores case, so a name such as "IIVIDMMBase" with prefix
                // "IviDmm" also loses 1 + 6 characters and yields "Base". A name shorter than one
                // character would make Substring throw.
                if (this.Name.StartsWith("I" + this.ParentTypeLibrary.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
                    return this.Name.Substring(1 + this.ParentTypeLibrary.TypeNamePrefix.Length);
                else
                    return this.Name.Substring(1);
            }
        }

        /// <summary>
        /// Return a name with a new prefix substituted for the prefix of <paramref name="intf"/>.
        /// The first character of <paramref name="newPrefix"/> is not capitalized and the resulting
        /// name is not guaranteed to be a legal interface name.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// <paramref name="intf"/> or <paramref name="newPrefix"/> is a null reference.
        /// </exception>
        public static string GetNameWithNewPrefix(IviComInterface intf, string newPrefix)
        {
            if (intf == null)
                throw new ArgumentNullException("intf");
            if (newPrefix == null)
                throw new ArgumentNullException("newPrefix");

            // A name without the "I" + old prefix start is returned unchanged, so only prefixed
            // names are renamed; with prefix "IviDmm", "IIviDmmTrigger" and new prefix "Ag" give
            // "IAgTrigger".
            if (intf.Name.StartsWith("I" + intf.ParentTypeLibrary.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
                return "I" + newPrefix + intf.NameWithoutPrefix;
            else
                return intf.Name;
        }

        /// <summary>
        /// The interface from which this interface is derived.
        /// </summary>
        public IviComInterface BaseInterface
        {
            get { return this.m_BaseInterface; }
            set { this.m_BaseInterface = value; }
        }

        /// <summary>
        /// The interface replaced by this interface.
        /// </summary>
        public IviComInterface ReplacedInterface
        {
            get { return this.m_ReplacedInterface; }
            set { this.m_ReplacedInterface = value; }
        }

        public NamedItemCollection<IviComMethod> Methods
        {
            get { return this.m_Methods; }
            private set { this.m_Methods = value; }
        }

        public NamedItemCollection<IviComProperty> Properties
        {
            get { return this.m_Properties; }
            private set { this.m_Properties = value; }
        }

        public bool Published
        {
            get { return this.m_Published; }
            set { this.m_Published = value; }
        }

        public bool IsEmpty
        {
            // Inherited members are not counted, so a derived interface with no members of its own
            // is empty even when its base interface has members.
            get { return this.Methods.Count == 0 && this.Properties.Count == 0; }
        }

        #endregion

        #region Methods

        public static bool IsValidName(string name)
        {
            return IviComType.IsValidTypeName(name);
        }

        /// <summary>
        /// Returns a boolean value indicating whether this
        /// interface corresponds to a repeated capability.
        /// If it does, the repCap argument is set to the
        /// repeated capability item that corresponds to the
        /// interface.
        /// </summary>
        /// <param name="repCap">
        /// The repeated capability item that corresponds to
        /// the capability group represented by this interface.
        /// </param>
        public bool IsRepCapInterface(out RepeatedCapability repCap)
        {
            // repCap must be reset on each branch that returns false, because the out value is
            // read by callers such as GetAssociatedRepCap.
            repCap = null;

            IviComProperty prop = this.FindFirstReferencingProperty();
            // A single item property pointing at this interface is enough to identify it as the
            // interface of that repeated capability.
            if (prop != null && prop.IsRepeatedCapabilityItemProperty)
            {
                repCap = prop.AssociatedRepeatedCapability;
                return true;
            }

            // Otherwise check for a repeated capability collection interface

            if (IsRepCapCollectionInterface(out repCap))
            {
                // A collection interface holds the item property but is not itself the per-item
                // interface, so the repCap found by that check is discarded and false returned.
                repCap = null;
                return false;
            }

            // Otherwise check for the properties attached to each repcap interface

            int count = 0;
            foreach (IviComProperty p in this.Properties)
            {
                if (p.IsRepeatedCapabilityCountProperty || p.IsRepeatedCapabilityNameProperty)
                {
                    count++;
                    // Two count or name properties are required; with only one, the method
                    // returns false and repCap is reset to null.
                    // On the second match repCap keeps the value from the first, so both are
                    // assumed to share one capability.
                    if (count == 2)
                        return true;

                    repCap = p.AssociatedRepeatedCapability;
                }
            }

            repCap = null;
            return false;
        }

        /// <summary>
        /// Returns a boolean indicating whether this interface
        /// corresponds to a repeated capability collection
        /// (VI_RepCap_Terminal).
        /// </summary>
        public bool IsRepCapCollectionInterface()
        {
            RepeatedCapability repCap;

            return this.IsRepCapCollectionInterface(out repCap);
        }

        /// <summary>
        /// Returns a boolean indicating whether this interface
        /// corresponds to a repeated capability collection
        /// (VI_RepCap_Terminal). The repeated capability is returned
        /// via the <paramref name="repCap"/> parameter.
        /// </summary>
        /// <param name="repCap">
        /// The repeated capability item that corresponds to
        /// the capability group.
        /// </param>
        public bool IsRepCapCollectionInterface(out RepeatedCapability repCap)
        {
            repCap = null;

            foreach (IviComProperty p in this.Properties)
            {
                if (p.IsRepeatedCapabilityItemProperty)
                {
                    repCap = p.AssociatedRepeatedCapability;
                    return true;
                }
            }

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public RepeatedCapability GetAssociatedRepCap()
        {
            // Check whether this is a repcap interface

            RepeatedCapability repCap;

            if (this.IsRepCapInterface(out repCap))
                return repCap;

            // This isn't a repcap interface, check the first parent interface

            IviComInterface parentIntf = this.GetFirstParentInterface();
            // Walks up through the first referencing property only, recursing to the root; if no
            // ancestor is a repcap interface the result stays null, since IsRepCapInterface set it
            // so.
            if (parentIntf != null)
                repCap = parentIntf.GetAssociatedRepCap();

            return repCap;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public RepeatedCapability GetAssociatedCollectionStyleRepCap()
        {
            // Check whether this is a repcap interface

            RepeatedCapability repCap;

            // A non-collection repcap interface is not returned but still passes its repCap to the
            // parent search, which overwrites it; with no parent the non-collection repCap
            // returned by IsRepCapInterface is passed back.
            if (this.IsRepCapInterface(out repCap) && repCap.Style == RepeatedCapabilityStyle.Collection)
                return repCap;

            // This isn't a repcap interface, check the first parent interface

            IviComInterface parentIntf = this.GetFirstParentInterface();
            if (parentIntf != null)
                repCap = parentIntf.GetAssociatedCollectionStyleRepCap();

            return repCap;
        }

        /// <summary>
        /// Returns an array of parent interfaces.
        /// </summary>
        public IviComInterface[] GetParentInterfaces()
        {
            List<IviComInterface> list = new List<IviComInterface>();
            // A parent is any interface owning a property that references this one; the cast
            // assumes every such owner is an interface.
            foreach (IviComProperty p in this.ParentTypeLibrary.FindInterfaceReferenceProperties(this, false))
                list.Add((IviComInterface)p.ParentType);

            return list.ToArray();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IviComInterface GetFirstParentInterface()
        {
            IviComInterface result = null;

            IviComProperty[] refProps = this.ParentTypeLibrary.FindInterfaceReferenceProperties(this, false);
            if (refProps.Length > 0)
            {
                // Which parent counts as first depends entirely on the order
                // FindInterfaceReferenceProperties returns.
                IviComProperty refProp = refProps[0];
                result = (IviComInterface)refProp.ParentType;
            }

            return result;
        }

        public IviComMethodAndPropertyBase[] GetAllMembers(bool includeInheritedMembers)
        {
            List<IviComMethodAndPropertyBase> list = new List<IviComMethodAndPropertyBase>();

            foreach (IviComMethod m in this.Methods)
                list.Add(m);

            foreach (IviComProperty p in this.Properties)
                list.Add(p);

            // Members of this interface come before those of its bases, so name lookups over this
            // array see the most derived member first. Recursion follows BaseInterface with no
            // cycle check.
            if (includeInheritedMembers && this.BaseInterface != null)
                list.AddRange(this.BaseInterface.GetAllMembers(includeInheritedMembers));

            return list.ToArray();
        }

        public IviComMethod[] GetAllMethods(bool includeInheritedMethods)
        {
            List<IviComMethod> list = new List<IviComMethod>();

            foreach (IviComMethod m in this.Methods)
                list.Add(m);

            if (includeInheritedMethods && this.BaseInterface != null)
                list.AddRange(this.BaseInterface.GetAllMethods(includeInheritedMethods));

            return list.ToArray();
        }

        public IviComProperty[] GetAllProperties(bool includeInheritedProperties)
        {
            List<IviComProperty> list = new List<IviComProperty>();

            foreach (IviComProperty p in this.Properties)
                list.Add(p);

            if (includeInheritedProperties && this.BaseInterface != null)
                list.AddRange(this.BaseInterface.GetAllProperties(includeInheritedProperties));

            return list.ToArray();
        }

        public IviComMethod FindMethodByName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            StringComparison comparison =
                 ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            foreach (IviComMethod m in this.Methods)
                if (String.Compare(m.Name, name, comparison) == 0)
                    return m;

            return null;
        }

        public IviComProperty FindPropertyByName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            StringComparison comparison =
                 ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            foreach (IviComProperty p in this.Properties)
                if (String.Compare(p.Name, name, comparison) == 0)
                    return p;

            return null;
        }

        public IviComMethodAndPropertyBase FindMemberByName(string name, bool ignoreCase)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // First check if the member is a method

            IviComMethod method = this.FindMethodByName(name, ignoreCase);
            // Methods are searched first, so when a method and a property share a name the method
            // is returned.
            if (method != null)
                return method;

            // If not, check if it's a property

            IviComProperty property = this.FindPropertyByName(name, ignoreCase);
            if (property != null)
                return property;
            
            return null;
        }

        public bool ContainsRepeatedCapabilityInterfaceReferenceProperties()
        {
            bool present = false;

            foreach (IviComProperty property in this.Properties)
            {
                if (property.IsRepeatedCapabilityItemProperty)
                {
                    present = true;
                    break;
                }
            }

            return present;
        }

        public bool ContainsInterfaceReferenceProperties()
        {
            bool present = false;

            foreach (IviComProperty property in this.Properties)
            {
                if (property.IsInterfaceReferenceProperty)
                {
                    present = true;
                    break;
                }
            }

            return present;
        }

        /// <summary>
        /// Returns the first property in the type library that reads or writes this interface.
        /// If this interface is not referenced by any property, the returns <b>null</b>.
        /// </summary>
        public IviComProperty FindFirstReferencingProperty()
        {
            IviComProperty result = null;

            foreach (IviComInterface intf in this.ParentTypeLibrary.Interfaces)
            {
                foreach (IviComProperty prop in intf.Properties)
                {
                    if (prop.IsInterfaceReferenceProperty || prop.IsRepeatedCapabilityItemProperty)
                    {
                        // Reference equality: a clone of this interface does not match properties
                        // that point at the original.
                        if (prop.Type == this)
                        {
                            result = prop;
                            break;
                        }
                    }
                }

                if (result != null)
                    break;
            }

            return result;
        }

        private string GetUniqueName(string baseName)
        {
            return TextUtility.GetUniqueName(baseName, name =>
            {
                // The candidate is rejected if any own or inherited method or property has it,
                // ignoring case, so method and property names never collide with each other.
                foreach (IviComMethodAndPropertyBase member in this.GetAllMembers(true))
                    if (String.Compare(member.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                        return false;

                return true;
            });
        }

        public string GetUniqueMethodName(string baseName)
        {
            if (baseName == null)
                throw new ArgumentNullException("baseName");

            return this.GetUniqueName(baseName);
        }

        public string GetUniquePropertyName(string baseName)
        {
            if (baseName == null)
                throw new ArgumentNullException("baseName");

            return this.GetUniqueName(baseName);
        }

        public IviComInterface[] GetChildInterfaces(bool includeChildRepCaps)
        {
            List<IviComInterface> intfs = new List<IviComInterface>();

            foreach (IviComProperty p in this.Properties)
            {
                if (p.IsInterfaceReferenceProperty ||
                    (includeChildRepCaps && p.IsRepeatedCapabilityItemProperty))
                {
                    IviComInterface subIntf = (IviComInterface)p.Type;
                    // Only the direct child is checked for duplicates; descendants from the
                    // recursive call are appended unfiltered, so an interface reachable by two
                    // paths can appear more than once. A reference cycle between interfaces would
                    // recurse without end.
                    if (!intfs.Contains(subIntf))
                        intfs.Add(subIntf);

                    IviComInterface[] childIntfs = subIntf.GetChildInterfaces(includeChildRepCaps);
                    intfs.AddRange(childIntfs);
                }
            }

            return intfs.ToArray();
        }

        /// <summary>
        /// Returns an array of properties defined in this interface
        /// and in the interfaces from which it inherits.
        /// </summary>
        /// <param name="filter">
        /// Must not be <b>null</b>. If a reference is not <b>null</b>, the method
        /// returns an array of the properties in the collection whose attribute kind
        /// satisfies the predicate.
        /// </param>
        public IviComProperty[] GetAllProperties(bool includeInheritedProperties, Predicate<IviComProperty> filter)
        {
            // Unlike the overload without a filter, this one throws for a null predicate; the same
            // filter is applied at every base level.
            if (filter == null)
                throw new ArgumentNullException("filter");

            List<IviComProperty> list = new List<IviComProperty>();

            foreach (IviComProperty p in this.Properties)
                if (filter(p))
                    list.Add(p);

            if (includeInheritedProperties && this.BaseInterface != null)
                list.AddRange(this.BaseInterface.GetAllProperties(includeInheritedProperties, filter));

            return list.ToArray();
        }

        /// <summary>
        /// A boolean value indicating whether this interface refers to an IviCom collection hierarchy.
        /// </summary>
        public bool IsIviComCollectionInterface
        {
            get
            {
                bool hasIndexer = false, hasCount = false, hasName = false;

                foreach (IviComProperty property in this.Properties)
                {
                    // Only properties of a collection-style repeated capability count, and all
                    // three kinds must be present; they may belong to different capabilities.
                    if (property.AssociatedRepeatedCapability != null &&
                        property.AssociatedRepeatedCapability.Style == RepeatedCapabilityStyle.Collection)
                    {
                        if (property.Kind == AttributeKind.RepCapCount)
                            hasCount = true;
                        
                        if (property.Kind == AttributeKind.RepCapIndexer)
                            hasIndexer = true;
                        
                        if (property.Kind == AttributeKind.RepCapName)
                            hasName = true;
                    }
                }

                if (hasIndexer && hasCount && hasName)
                    return true;
                else
                    return false;
            }
        }

        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            base.Validate(driver, parentTypeLib);
        }

        public override object Clone()
        {
            IviComInterface clone = (IviComInterface)base.Clone();

            // The base clone may share the original collections, so new ones are built and each
            // member re-parented to the clone; otherwise edits to the copy would change the
            // original.
            clone.Methods = new NamedItemCollection<IviComMethod>(method => method.Name);
            foreach (IviComMethod mth in this.Methods)
            {
                IviComMethod cloneMethod = (IviComMethod)mth.Clone();
                cloneMethod.ParentType = clone;
                clone.Methods.Add(cloneMethod);
            }

            clone.Properties = new NamedItemCollection<IviComProperty>(prop => prop.Name);
            foreach (IviComProperty prop in this.Properties)
            {
                IviComProperty cloneProperty = (IviComProperty)prop.Clone();
                cloneProperty.ParentType = clone;
                clone.Properties.Add(cloneProperty);
            }

            return clone;
        }
        #endregion

        #endregion
    }
}

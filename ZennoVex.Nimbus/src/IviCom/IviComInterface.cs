/*
 * Models a type-library interface: its methods and properties keyed by name, the base interface it
 * extends and an interface it replaces. Many queries scan TypeLibrary.Interfaces to find which
 * properties reference this interface. Those links classify it as a repeated-capability item or
 * collection interface and let the code walk up to parents or down to children. Base chains are
 * followed recursively for inherited members, and Clone deep-copies the members and re-points each
 * one at the copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZennoVex.Nimbus.IviCom
{
    
    [DebuggerDisplay(@"\{Name = {Name} MethodCount = {Methods.Count} PropertyCount = {Properties.Count}}")]
    public sealed class IviComInterface : IviComUserDefinedType
    {
        private IviComInterface baseInterface;

        private IviComInterface replacedInterface;
        
        private NamedItemCollection<IviComMethod> methodCollection;
        private NamedItemCollection<IviComProperty> propertyCollection;

        private bool published;

        /// <summary>
        /// Both collections are keyed by member Name, which CheckName also relies on for
        /// uniqueness.
        /// </summary>
        public IviComInterface()
        {
            Methods = new NamedItemCollection<IviComMethod>(m => m.Name);
            Properties = new NamedItemCollection<IviComProperty>(p => p.Name);
        }
        
        public override EntityType EntityType
        {
            get { return EntityType.IviComInterface; }
        }

        public string NameWithoutPrefix
        {
            get
            {
                // The prefix match ignores case. With prefix "Xyz", "IXYZOutput" gives "Output",
                // while "IFoo" only loses its leading "I" and gives "Foo".
                if (Name.StartsWith("I" + TypeLibrary.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
                    return Name.Substring("I".Length + TypeLibrary.TypeNamePrefix.Length);
                return Name.Substring("I".Length);
            }
        }
        
        public static string GetNameWithNewPrefix(IviComInterface intf, string newPrefix)
        {
            #region Argument Validation

            if (intf == null)
                throw new ArgumentNullException("intf");
            if (newPrefix == null)
                throw new ArgumentNullException("newPrefix");

            #endregion

            // Only names carrying the current "I"+prefix are renamed: "IXyzOutput" with new prefix
            // "Abc" gives "IAbcOutput", and any other name is returned unchanged.
            if (intf.Name.StartsWith("I" + intf.TypeLibrary.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
                return "I" + newPrefix + intf.NameWithoutPrefix;
            return intf.Name;
        }

        public IviComInterface BaseInterface
        {
            get { return baseInterface; }
            set { baseInterface = value; }
        }

        public IviComInterface ReplacedInterface
        {
            get { return replacedInterface; }
            set { replacedInterface = value; }
        }

        
        
        public NamedItemCollection<IviComMethod> Methods
        {
            get { return methodCollection; }
            private set { methodCollection = value; }
        }
        
        public NamedItemCollection<IviComProperty> Properties
        {
            get { return propertyCollection; }
            private set { propertyCollection = value; }
        }
        
        
        public bool Published
        {
            get { return published; }
            set { published = value; }
        }

        
        
        /// <summary>
        /// Counts only members declared here, so an interface that inherits members through
        /// BaseInterface can still be empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return Methods.Count == 0 && Properties.Count == 0; }
        }

        public static bool IsValidName(string name)
        {
            return IviComType.IsValidTypeName(name);
        }

        /// <summary>
        /// Three tests run in order. A repeated-capability item property elsewhere in the library
        /// that points at this interface makes it a rep-cap interface. An item property on this
        /// interface itself marks it as a collection instead. Failing both, two or more count or
        /// name properties on it make it a rep-cap interface.
        /// </summary>
        public bool IsRepCapInterface(out RepeatedCapability repCap)
        {
            repCap = null;
            
            // Is this a reference property?

            IviComProperty referencingProperty = FindFirstReferencingProperty();
            
            // Only the first referencing property found is checked. If that one is a plain
            // reference property, the item test fails here even when a later property would pass.
            if (referencingProperty != null && referencingProperty.IsRepeatedCapabilityItemProperty)
            {
                repCap = referencingProperty.AssociatedRepeatedCapability;
                return true;
            }
            
            // Is there a collection of these interfaces?

            if (IsRepCapCollectionInterface(out repCap))
            {
                // The collection check has written into repCap, so it is cleared before reporting
                // false.
                repCap = null;
                return false;
            }

            // Does it have at least two required capability properties?

            int count = 0;

            foreach (IviComProperty property in Properties)
            {
                if (property.IsRepeatedCapabilityCountProperty || property.IsRepeatedCapabilityNameProperty)
                {
                    count++;
                    if (count == 2)
                        return true;

                    // The rep cap is recorded only on the first hit, because the second hit
                    // returns before reaching this line. The reported rep cap therefore comes from
                    // the first count or name property.
                    repCap = property.AssociatedRepeatedCapability;
                }
            }

            // With only one count or name property, repCap is reset to null before returning false.
            repCap = null;
            return false;
        }

        public bool IsRepCapCollectionInterface()
        {
            RepeatedCapability repCap;
            return IsRepCapCollectionInterface(out repCap);
        }

        public bool IsRepCapCollectionInterface(out RepeatedCapability repCap)
        {
            repCap = null;

            foreach (IviComProperty property in Properties)
            {
                if (property.IsRepeatedCapabilityItemProperty)
                {
                    repCap = property.AssociatedRepeatedCapability;
                    return true;
                }
            }

            return false;
        }

        public bool IsMostDerivedOrRevisedInterface
        {
            get { return GetMostDerivedOrRevisedInterface() == this; }
        }

        /// <summary>
        /// Returns the first library interface whose BaseInterface or ReplacedInterface is this
        /// one, followed recursively. If B extends A and C replaces B, calling it on A yields C. An
        /// interface with no successor returns itself.
        /// </summary>
        public IviComInterface GetMostDerivedOrRevisedInterface()
        {
            foreach (IviComInterface intf in TypeLibrary.Interfaces)
            {
                if (intf.ReplacedInterface == this || intf.BaseInterface == this)
                    return intf.GetMostDerivedOrRevisedInterface() ?? intf;
            }

            return this;
        }

        /// <summary>
        /// If this interface is not a rep-cap interface, the search climbs through the first parent
        /// only. It ends with null at an interface that has no parent.
        /// </summary>
        public RepeatedCapability GetAssociatedRepCap()
        {
            RepeatedCapability repCap;

            if (IsRepCapInterface(out repCap))
                return repCap;

            IviComInterface parentInterface = GetParentInterfaces().FirstOrDefault();

            if (parentInterface != null)
                repCap = parentInterface.GetAssociatedRepCap();

            return repCap;
        }

        /// <summary>
        /// Same upward walk as GetAssociatedRepCap, but a match here also needs the Collection
        /// style. The short-circuit means Style is read only after IsRepCapInterface succeeds.
        /// </summary>
        public RepeatedCapability GetAssociatedCollectionStyleRepCap()
        {
            RepeatedCapability repCap;

            if (IsRepCapInterface(out repCap) && repCap.Style == RepCapStyle.Collection)
                return repCap;

            IviComInterface parentInterface = GetParentInterfaces().FirstOrDefault();

            if (parentInterface != null)
                repCap = parentInterface.GetAssociatedCollectionStyleRepCap();

            return repCap;
        }

        public IEnumerable<IviComInterface> GetParentInterfaces()
        {
            // Maps each property returned by the library lookup to the interface that declares it.
            return TypeLibrary.FindInterfaceReferenceProperties(this, false).Select(p => p.Interface);
        }

        /// <summary>
        /// Order is own methods, then own properties, then the base interface's members, gathered
        /// recursively down the base chain. Same-named members are not merged.
        /// </summary>
        public IviComMethodAndPropertyBase[] GetAllMembers(bool includeInheritedMembers)
        {
            List<IviComMethodAndPropertyBase> temp = new List<IviComMethodAndPropertyBase>();
            
            foreach (IviComMethod method in Methods)
                temp.Add(method);

            foreach (IviComProperty property in Properties)
                temp.Add(property);
            
            if (includeInheritedMembers && BaseInterface != null)
                temp.AddRange(BaseInterface.GetAllMembers(includeInheritedMembers));

            return temp.ToArray();
        }
        
        public IviComMethod[] GetAllMethods(bool includeInheritedMethods)
        {
            List<IviComMethod> temp = new List<IviComMethod>();
            
            foreach (IviComMethod method in Methods)
                temp.Add(method);

            if (includeInheritedMethods && BaseInterface != null)
                temp.AddRange(BaseInterface.GetAllMethods(includeInheritedMethods));

            return temp.ToArray();
        }

        public IviComProperty[] GetAllProperties(bool includeInheritedProperties)
        {
            List<IviComProperty> temp = new List<IviComProperty>();
            
            foreach (IviComProperty property in Properties)
                temp.Add(property);

            if (includeInheritedProperties && BaseInterface != null)
                temp.AddRange(BaseInterface.GetAllProperties(includeInheritedProperties));

            return temp.ToArray();
        }

        /// <summary>
        /// Linear scan in collection order; ignoreCase switches between ordinal and ordinal
        /// case-insensitive comparison.
        /// </summary>
        public IviComMethod FindMethodByName(string name, bool ignoreCase)
        {
            #region Argument Validation

            if (name == null)
                throw new ArgumentNullException("name");

            #endregion

            foreach (IviComMethod method in Methods)
            {
                if (string.Compare(method.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                    return method;
            }

            return null;
        }
        
        public IviComProperty FindPropertyByName(string name, bool ignoreCase)
        {
            #region Argument Validation

            if (name == null)
                throw new ArgumentNullException("name");

            #endregion

            foreach (IviComProperty property in Properties)
            {
                if (string.Compare(property.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Methods are searched before properties, so if a method and a property share a name, the
        /// method is returned.
        /// </summary>
        public IviComMethodAndPropertyBase FindMemberByName(string name, bool ignoreCase)
        {
            #region Argument Validation

            if (name == null)
                throw new ArgumentNullException("name");

            #endregion

            IviComMethod method = FindMethodByName(name, ignoreCase);
            if (method != null)
                return method;

            IviComProperty property = FindPropertyByName(name, ignoreCase);
            if (property != null)
                return property;

            return null;

        }

        /// <summary>
        /// Stops at the first item property; only properties declared on this interface are
        /// examined.
        /// </summary>
        public bool ContainsRepeatedCapabilityInterfaceReferenceProperties()
        {
            bool found = false;

            foreach (IviComProperty property in Properties)
            {
                if (property.IsRepeatedCapabilityItemProperty)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        public bool ContainsInterfaceReferenceProperties()
        {
            bool found = false;

            foreach (IviComProperty property in Properties)
            {
                if (property.IsInterfaceReferenceProperty)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Scans library interfaces in order and stops at the first reference or item property
        /// whose Type is this interface. The flag check after the inner loop ends the outer loop
        /// too. Null means nothing points here.
        /// </summary>
        public IviComProperty FindFirstReferencingProperty()
        {
            IviComProperty referencingProperty = null;

            foreach (IviComInterface intf in TypeLibrary.Interfaces)
            {
                foreach (IviComProperty property in intf.Properties)
                {
                    if (property.IsInterfaceReferenceProperty || property.IsRepeatedCapabilityItemProperty)
                    {
                        if (property.Type == this)
                        {
                            referencingProperty = property;
                            break;
                        }
                    }
                }

                if (referencingProperty != null)
                    break;
            }

            return referencingProperty;
        }

        /// <summary>
        /// Methods and properties draw on one shared pool of names, because CheckName tests against
        /// both kinds, including inherited ones.
        /// </summary>
        public string GetUniqueMethodName(string baseName)
        {
            #region Argument Validation

            if (baseName == null)
                throw new ArgumentNullException("baseName");

            #endregion

            return GetUniqueName(baseName);
        }

        public string GetUniquePropertyName(string baseName)
        {
            #region Argument Validation

            if (baseName == null)
                throw new ArgumentNullException("baseName");

            #endregion

            return GetUniqueName(baseName);
        }

        private string GetUniqueName(string baseName)
        {
            // StringUtility.GetUniqueName receives CheckName as the test of whether a candidate
            // name is free.
            return EvneVex.Utility.StringUtility.GetUniqueName(baseName, name => CheckName(name));
        }

        /// <summary>
        /// A name is free only when no own or inherited member matches it ignoring case, so "Reset"
        /// clashes with an existing "RESET".
        /// </summary>
        private bool CheckName(string name)
        {
            foreach (IviComMethodAndPropertyBase member in GetAllMembers(true))
            {
                if (string.Compare(member.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first descent through reference properties, and through item properties when
        /// includeChildRepCaps is set. Each referenced interface is listed before its own children.
        /// </summary>
        public IviComInterface[] GetChildInterfaces(bool includeChildRepCaps)
        {
            List<IviComInterface> temp = new List<IviComInterface>();

            foreach (IviComProperty property in Properties)
            {
                if (!property.IsInterfaceReferenceProperty && !(includeChildRepCaps && property.IsRepeatedCapabilityItemProperty))
                    continue;

                // Assumes every qualifying property's Type is an IviComInterface; any other type
                // makes the cast throw InvalidCastException.
                IviComInterface referencedIntf = (IviComInterface) property.Type;
                
                if (!temp.Contains(referencedIntf))
                    temp.Add(referencedIntf);

                // The Contains check guards only the directly referenced interface. Results from
                // the recursive call are appended unchecked, so an interface reached by two paths
                // can appear more than once.
                temp.AddRange(referencedIntf.GetChildInterfaces(includeChildRepCaps));
            }

            return temp.ToArray();
        }
        
        /// <summary>
        /// The filter is applied at every level of the base chain, so inherited properties must
        /// pass it too.
        /// </summary>
        public IviComProperty[] GetAllProperties(bool includeInheritedProperties, Predicate<IviComProperty> filter)
        {
            #region Argument Validation

            if (filter == null)
                throw new ArgumentNullException("filter");

            #endregion

            List<IviComProperty> temp = new List<IviComProperty>();
            
            foreach (IviComProperty property in Properties)
            {
                if (filter(property))
                    temp.Add(property);
            }

            if (includeInheritedProperties && BaseInterface != null)
                temp.AddRange(BaseInterface.GetAllProperties(includeInheritedProperties, filter));

            return temp.ToArray();
        }

        /// <summary>
        /// All three kinds (count, indexer and name) must appear among this interface's own
        /// properties tied to Collection-style rep caps. They need not belong to the same rep cap,
        /// and inherited properties are not considered.
        /// </summary>
        public bool IsIviComCollectionInterface
        {
            get
            {
                bool foundIndexer = false;
                bool foundCount = false;
                bool foundName = false;

                foreach (IviComProperty property in Properties)
                {
                    if (property.AssociatedRepeatedCapability != null)
                    {
                        if (property.AssociatedRepeatedCapability.Style == RepCapStyle.Collection)
                        {
                            if (property.Kind == AttributeKind.RepCapCount)
                                foundCount = true;
                            if (property.Kind == AttributeKind.RepCapIndexer)
                                foundIndexer = true;
                            if (property.Kind == AttributeKind.RepCapName)
                                foundName = true;
                        }
                    }
                }

                return foundIndexer && foundCount && foundName;
            }
        }

        /// <summary>
        /// Collects the IDL indices that are not -1 from methods, from the getters of readable
        /// properties and from the setters of writable ones, then sorts them.
        /// </summary>
        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            List<int> nonZeroIdlIndices = new List<int>();

            foreach (IviComMethod method in Methods)
            {
                if (method.IdlIndex != -1)
                    nonZeroIdlIndices.Add(method.IdlIndex);
            }

            foreach (IviComProperty property in Properties)
            {
                if (property.IsReadable)
                {
                    if (property.GetterIdlIndex != -1)
                        nonZeroIdlIndices.Add(property.GetterIdlIndex);
                }

                if (property.IsWritable)
                {
                    if (property.SetterIdlIndex != -1)
                        nonZeroIdlIndices.Add(property.SetterIdlIndex);
                }
            }

            nonZeroIdlIndices.Sort();
        }

        /// <summary>
        /// Gives the clone fresh collections so that adding or removing members on one object does
        /// not change the other. Each member is cloned and its Interface is re-pointed at the
        /// clone, so its back-links do not refer to the original.
        /// </summary>
        public override object Clone()
        {
            IviComInterface clone = (IviComInterface) base.Clone();

            clone.Methods = new NamedItemCollection<IviComMethod>(m => m.Name);
            foreach (IviComMethod method in Methods)
            {
                IviComMethod methodClone = (IviComMethod) method.Clone();
                methodClone.Interface = clone;
                clone.Methods.Add(methodClone);
            }
            
            clone.Properties = new NamedItemCollection<IviComProperty>(p => p.Name);
            foreach (IviComProperty property in Properties)
            {
                IviComProperty propertyClone = (IviComProperty) property.Clone();
                propertyClone.Interface = clone;
                clone.Properties.Add(propertyClone);
            }
            
            return clone;
        }
    }
}

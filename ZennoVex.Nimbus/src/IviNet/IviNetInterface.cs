/*
 * Represents one interface type in a generated driver assembly and builds the interfaces and
 * members used for repeated capabilities ("rep caps"). Two factories create a rep cap interface
 * based on IIviRepeatedCapabilityIdentification and a collection interface based on a constructed
 * IIviRepeatedCapabilityCollection over that rep cap interface. The collection factory reads the
 * rep cap from the interface it is given, so the rep cap interface must be built first. The Add
 * methods append count, name-lookup, selector and interface-reference members to this interface.
 * The classification methods recognise rep cap interfaces in two ways: by an associated rep cap
 * plus a matching base interface, or by a count property. The navigation methods walk up to
 * parents through interface-reference properties found by the assembly, and walk down to children
 * through this interface's own properties, recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetInterface : IviNetTypeMemberContainer
    {
        /// <summary>
        /// The factory methods in this class call this constructor with no arguments.
        /// </summary>
        public IviNetInterface(params string[] genericParamName) : base(genericParamName)
        {
        }
        public IviNetInterface(Type importedType)
            : base(importedType)
        {
        }

        public override EntityType EntityType
        {
            get { return EntityType.IviNetInterface; }
        }
        public override bool IsFreestanding
        {
            // A constructed generic interface defers to its generic definition, so setting the
            // definition freestanding also affects every type constructed from it.
            // InternalIsImplementationType is the negation of this value.
            get { return isFreestanding || IsImported || (IsGenericConstructedType && GenericTypeDefinition.IsFreestanding); }
        }
        
        public void SetFreestanding(bool isFreestanding)
        {
            this.isFreestanding = isFreestanding;
        }
        
        /// <summary>
        /// Defaults to false and is changed only by SetFreestanding.
        /// </summary>
        private bool isFreestanding;

        public RepeatedCapability AssociatedRepeatedCapability
        {
            get { return associatedRepeatedCapability; }
            set { associatedRepeatedCapability = value; }
        }
        /// <summary>
        /// Set by both factories. A non-null value is what IsRepCapInterface and
        /// IsRepCapCollectionInterface use to pick old-style detection.
        /// </summary>
        private RepeatedCapability associatedRepeatedCapability;

        public string NameWithoutPrefix
        {
            get
            {
                if (IsImported)
                {
                    // Imported types throw here instead of having a prefix stripped from their
                    // name.
                    throw new InvalidOperationException(
                        String.Format(CultureInfo.CurrentCulture, Resources.CannotCallThisMethodOnImportedType, "NameWithoutPrefix", Name));
                }

                // Example with TypeNamePrefix "Abc": "IAbcOutput" gives "Output", and so does
                // "iabcOutput" because the test ignores case. "IOutput" has no prefix after the I,
                // so only the first character is dropped, which also gives "Output".
                if (Name.StartsWith("I" + Assembly.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    return Name.Substring(1 + Assembly.TypeNamePrefix.Length);
                }
                else
                {
                    return Name.Substring(1);
                }
            }
        }

        public new IviNetInterface GenericTypeDefinition
        {
            get
            {
                // Hides the base property only to return the narrower type. The cast throws if the
                // base definition is not an IviNetInterface.
                return (IviNetInterface)base.GenericTypeDefinition;
            }
        }

        public int MemberCount
        {
            // Counts only the members declared directly on this interface. Inherited members are
            // not included.
            get { return Methods.Count + Properties.Count + Events.Count; }
        }
        public override string CSharpDeclarationKeyword
        {
            get { return "interface"; }
        }

        /// <summary>
        /// Gets an enumeration of all methods, properties, and events of the interface.
        /// </summary>
        /// <param name="includeInheritedInterfaceMembers">Identifies whether or not to include members inherited from base interfaces.</param>
        /// <returns>An enumeration of all the interface members.</returns>
        public override IEnumerable<IviNetTypeMember> GetAllMembers(bool includeInheritedInterfaceMembers)
        {
            // Own members come first, then each base interface's complete list, recursing through
            // its bases. A member reachable through two base interfaces is yielded once for each
            // path.
            foreach (var member in GetMembers())
            {
                yield return member;
            }

            if (includeInheritedInterfaceMembers)
            {
                foreach (var baseInterface in BaseInterfaces)
                {
                    foreach (var member in baseInterface.GetAllMembers(true))
                    {
                        yield return member;
                    }
                }
            }
        }

        public static IviNetInterface CreateCollectionStyleRepCapInterface(DriverBase driver, RepeatedCapability repCap)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            var assembly = driver.IviNet.Assembly;
            var intf = new IviNetInterface();
            intf.Assembly = assembly;
            intf.Namespace = assembly.DefaultNamespace;
            // The base name is built from "I", the assembly prefix and the rep cap name. For
            // prefix "Abc" and rep cap "Channel" the candidate is "IAbcChannel", which
            // GetUniqueTypeBaseName then resolves.
            intf.BaseName = assembly.GetUniqueTypeBaseName("I" + assembly.TypeNamePrefix + repCap.Name);
            intf.AssociatedRepeatedCapability = repCap;
            intf.HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapInterface,
                    repCap.Name);
            // IsRepCapInterface's old-style check looks for a base interface named
            // IIviRepeatedCapabilityIdentification alongside the associated rep cap set above.
            intf.BaseInterfaces.Add(driver.IviNetTypeCache.InherentTypes.IIviRepeatedCapabilityIdentification);
            return intf;
        }

        public static IviNetInterface CreateCollectionStyleRepCapCollectionInterface(DriverBase driver, IviNetInterface repCapIntf)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (repCapIntf == null)
            {
                throw new ArgumentNullException("repCapIntf");
            }

            // The rep cap comes from repCapIntf. If that interface has no associated rep cap,
            // repCap.Name below throws a NullReferenceException.
            var repCap = repCapIntf.AssociatedRepeatedCapability;
            var assembly = driver.IviNet.Assembly;
            var intf = new IviNetInterface();
            intf.Assembly = assembly;
            intf.Namespace = assembly.DefaultNamespace;
            // For prefix "Abc" and rep cap "Channel" the candidate name is
            // "IAbcChannelCollection".
            intf.BaseName = assembly.GetUniqueTypeBaseName("I" + assembly.TypeNamePrefix + repCap.Name + "Collection");
            intf.AssociatedRepeatedCapability = repCap;
            intf.HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapCollectionInterface,
                    repCap.Name);
            // Constructs the generic collection interface with repCapIntf as its single type
            // argument. EnsureTypeMembersExist is called before the loops below read its Methods
            // and Properties, and each of those members is tagged with the rep cap.
            var collectionBaseIntf = (IviNetInterface)driver.IviNetTypeCache.InherentTypes.IIviRepeatedCapabilityCollection.MakeGenericType(
                driver.IviNetTypeCache, new IviNetInterface[] { repCapIntf });
            collectionBaseIntf.EnsureTypeMembersExist(driver.IviNetTypeCache);
            foreach (var method in collectionBaseIntf.Methods)
            {
                method.AssociatedRepeatedCapability = repCap;
            }
            foreach (var property in collectionBaseIntf.Properties)
            {
                property.AssociatedRepeatedCapability = repCap;
            }
            // IsRepCapCollectionInterface looks for a base whose Name starts with
            // IIviRepeatedCapabilityCollection`1, together with the associated rep cap set
            // earlier.
            intf.BaseInterfaces.Add(collectionBaseIntf);

            // Only methods in intf's own Methods list are matched. Methods of the base interface
            // added above are not searched.
            foreach (var method in intf.Methods.Where(x => x.Name == "GetEnumerator"))
            {
                method.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
                method.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
            }

            return intf;
        }

        public IviNetProperty AddRepCapCountProperty(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // Creates a read-only Int32 property of kind RepCapCount. The property name goes
            // through the assembly's GetUniqueTypeBaseName, so it starts from "RepCapCount" and
            // may be resolved to a different name.
            var prop = new IviNetProperty
            {
                Name = this.Assembly.GetUniqueTypeBaseName("RepCapCount"),
                Access = PropertyAccess.ReadOnly,
                Type = IviNetPrimitiveType.Int32,
                ParentType = this,
                Kind = AttributeKind.RepCapCount,
                AssociatedRepeatedCapability = repCap,
                HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapCountProperty,
                    repCap.Name)
            };
            this.Properties.Add(prop);

            return prop;
        }

        public IviNetMethod AddRepCapGetNameMethod(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // The returned name is a string. The lookup takes one Int32 index parameter, and that
            // parameter's ParentMethodOrProperty points back to this method before the method is
            // added to the interface.
            var method = new IviNetMethod
            {
                Name = this.Assembly.GetUniqueTypeBaseName("RepCapGetName"),
                ReturnValueType = IviNetPrimitiveType.String,
                ParentType = this,
                Kind = FunctionKind.RepCapGetName,
                AssociatedRepeatedCapability = repCap,
                HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapGetNameMethod,
                    repCap.Name),
                ReturnValueHelpSummary = HelpSummaries.IviNetRepCapGetNameMethod_retVal
            };

            var indexParam = new IviNetParameter
            {
                Name = "RepCapIndex",
                Type = IviNetPrimitiveType.Int32,
                ParentMethodOrProperty = method,
                HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapIndexParameter,
                    repCap.Name)
            };
            method.Parameters.Add(indexParam);

            this.Methods.Add(method);

            return method;
        }

        public IviNetProperty AddRepCapSelectorProperty(RepeatedCapability repCap)
        {
            if (repCap == null)
            {
                throw new ArgumentNullException("repCap");
            }

            // Creates a read-write string selector property. For rep cap "Channel" the candidate
            // name is "RepeatedChannel", which is then passed through GetUniqueTypeBaseName.
            var prop = new IviNetProperty
            {
                Name = this.Assembly.GetUniqueTypeBaseName("Repeated" + repCap.Name),
                Access = PropertyAccess.ReadWrite,
                Type = IviNetPrimitiveType.String,
                ParentType = this,
                Kind = AttributeKind.RepCapSelector,
                AssociatedRepeatedCapability = repCap,
                HelpSummary = String.Format(
                    CultureInfo.InvariantCulture,
                    HelpSummaries.IviNetRepCapSelectorProperty,
                    repCap.Name)
            };
            this.Properties.Add(prop);

            return prop;
        }

        public IviNetProperty AddInterfaceReferenceProperty(string propName, IviNetInterface propType)
        {
            if (propName == null)
            {
                throw new ArgumentNullException("propName");
            }
            if (propType == null)
            {
                throw new ArgumentNullException("propType");
            }

            // A read-only property whose type is another interface, so a caller can reach a child
            // interface from this one. The name is used exactly as given, unlike the rep cap
            // members above.
            var prop = new IviNetProperty();
            prop.ParentType = this;
            prop.Access = PropertyAccess.ReadOnly;
            prop.Name = propName;
            prop.Type = propType;
            prop.HelpSummary = String.Format(
                CultureInfo.InvariantCulture,
                HelpSummaries.IviNetInterfaceReferenceProperty,
                propType.Name);
            this.Properties.Add(prop);

            return prop;
        }

        protected override bool InternalIsImplementationType
        {
            // An interface that is not freestanding is treated as an implementation type.
            get { return !IsFreestanding; }
        }

        public bool IsIIviRepeatedCapabilityIdentification
        {
            // Compares BaseName with exact, case-sensitive equality. Generic arguments and the
            // namespace are not part of the comparison.
            get { return this.BaseName == "IIviRepeatedCapabilityIdentification"; }
        }

        public bool IsIIviRepeatedCapabilityCollection
        {
            get { return this.BaseName == "IIviRepeatedCapabilityCollection"; }
        }


        public bool IsRepCapInterface()
        {
            RepeatedCapability repCap;
            return IsRepCapInterface(out repCap);
        }
        public bool IsRepCapInterface(RepeatedCapability repCap)
        {
            RepeatedCapability repCap2;
            // True only when this is a rep cap interface and the rep cap it reports equals repCap
            // under ==.
            return IsRepCapInterface(out repCap2) && (repCap2 == repCap);
        }
        [CLSCompliant(false)]
        public bool IsRepCapInterface(out RepeatedCapability repCap)
        {
            repCap = null;
            // Old-style detection applies whenever an associated rep cap is set. If no matching
            // base interface is found in that case, the method returns false without looking at
            // any count property.
            if (this.AssociatedRepeatedCapability != null)
            {
                // Old-style rep cap identifier interface
                if (this.BaseInterfaces.Any(x => x.NamespaceQualifiedNameWithGenericArguments == "IIviRepeatedCapabilityIdentification"))
                {
                    repCap = this.AssociatedRepeatedCapability;
                    return true;
                }
            }
            else
            {
                // New-style rep cap identifier interface
                foreach (var prop in this.Properties)
                {
                    if (prop.IsRepeatedCapabilityCountProperty)
                    {
                        repCap = prop.AssociatedRepeatedCapability;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsRepCapCollectionInterface()
        {
            RepeatedCapability repCap;
            return IsRepCapCollectionInterface(out repCap);
        }
        public bool IsRepCapCollectionInterface(RepeatedCapability repCap)
        {
            RepeatedCapability repCap2;
            return IsRepCapCollectionInterface(out repCap2) && (repCap2 == repCap);
        }
        [CLSCompliant(false)]
        public bool IsRepCapCollectionInterface(out RepeatedCapability repCap)
        {
            IviNetInterface repCapCollBaseIntf = null;
            return IsRepCapCollectionInterface(out repCap, out repCapCollBaseIntf);
        }

        [CLSCompliant(false)]
        public bool IsRepCapCollectionInterface(out RepeatedCapability repCap, out IviNetInterface repCapCollBaseIntf)
        {
            repCap = null;
            repCapCollBaseIntf = null;
            // Only old-style detection exists here, so an interface with no associated rep cap is
            // never reported as a collection. SingleOrDefault throws if more than one base
            // interface matches.
            if (this.AssociatedRepeatedCapability != null)
            {
                // Old-style rep cap collection interface
                repCapCollBaseIntf = this.BaseInterfaces.SingleOrDefault(
                    x => x.Name.StartsWith("IIviRepeatedCapabilityCollection`1", StringComparison.Ordinal));
                if (repCapCollBaseIntf != null)
                {
                    repCap = AssociatedRepeatedCapability;
                    return true;
                }
            }
            return false;
        }

        public RepeatedCapability GetAssociatedRepCap()
        {
            RepeatedCapability repCap;
            // The interface's own rep cap wins. Otherwise the search moves to the first parent
            // found through a referencing property, recursing upward until a rep cap interface or
            // an interface with no parent is reached; in the second case the result is null.
            if (this.IsRepCapInterface(out repCap))
            {
                return repCap;
            }
            
            var parentIntf = this.GetFirstParentInterface();
            if (parentIntf != null)
            {
                repCap = parentIntf.GetAssociatedRepCap();
            }
            return repCap;
        }

        public RepeatedCapability GetAssociatedCollectionStyleRepCap()
        {
            RepeatedCapability repCap;
            // A rep cap interface whose rep cap is not collection-style does not stop the search
            // here; the method goes on to the first parent.
            if (this.IsRepCapInterface(out repCap) && repCap.Style == RepCapStyle.Collection)
            {
                return repCap;
            }

            var parentIntf = this.GetFirstParentInterface();
            if (parentIntf != null)
            {
                repCap = parentIntf.GetAssociatedCollectionStyleRepCap();
            }
            return repCap;
        }

        public IEnumerable<IviNetInterface> GetParentInterfaces()
        {
            // Each property returned for this interface has its ParentType cast to
            // IviNetInterface, so those properties are expected to be declared on interfaces.
            foreach (var prop in this.Assembly.FindInterfaceReferenceProperties(this, false))
            {
                yield return (IviNetInterface)prop.ParentType;
            }
        }

        public IviNetInterface GetFirstParentInterface()
        {
            IviNetInterface parentIntf = null;
            var refProps = this.Assembly.FindInterfaceReferenceProperties(this, false);
            // The property sequence is enumerated once by Any and again by First. When nothing
            // references this interface, the method returns null.
            if (refProps.Any())
            {
                parentIntf = (IviNetInterface)refProps.First().ParentType;
            }
            return parentIntf;
        }

        public IEnumerable<IviNetTypeMember> GetAllMembersAndChildMembers(bool includeChildRepCaps)
        {
            foreach (var member in GetMembers())
            {
                yield return member;
            }
            // Own members come first, then whatever each property contributes through
            // GetChildTypeMembers, which receives the includeChildRepCaps flag.
            foreach (var member in Properties.SelectMany(x => x.GetChildTypeMembers(includeChildRepCaps)))
            {
                yield return member;
            }
        }

        public IEnumerable<IviNetInterface> GetChildInterfaces(bool includeChildRepCaps)
        {
            // The HashSet stops an interface reachable through several reference properties from
            // being listed more than once.
            var set = new HashSet<IviNetInterface>();
            var refProps = this.Properties.Where(x => x.IsInterfaceReferenceProperty).ToList();
            // For a collection interface, the Item property of its first base interface is added
            // when present. The first base is the constructed collection base that
            // CreateCollectionStyleRepCapCollectionInterface adds, and Item's type is then treated
            // as a child interface and searched as well.
            if (includeChildRepCaps && this.IsRepCapCollectionInterface())
            {
                var repCapProp = this.BaseInterfaces[0].Properties["Item"];
                if (repCapProp != null)
                {
                    refProps.Add(repCapProp);
                }
            }
            foreach (var prop in refProps)
            {
                // Each referenced interface is added, then its own children are gathered
                // recursively, so the result holds all descendants and not only direct children.
                var propIntf = (IviNetInterface)prop.Type;
                if (!set.Contains(propIntf))
                {
                    set.Add(propIntf);
                }
                foreach (var intf in propIntf.GetChildInterfaces(includeChildRepCaps))
                {
                    set.Add(intf);
                }
            }
            return set;
        }

        /// <summary>
        /// For rep cap interfaces, returns the indexer that uses the rep cap.
        /// For child interfaces, returns the property of a parent interface that references the child interface.
        /// </summary>
        public IviNetProperty FindFirstReferencingProperty()
        {
            IviNetProperty prop = null;

            RepeatedCapability repCap;
            // A collection-style rep cap interface resolves to the assembly's indexer for that rep
            // cap.
            if (this.IsRepCapInterface(out repCap) && repCap.Style == RepCapStyle.Collection)
            {
                return this.Assembly.FindRepCapIndexer(repCap, false);
            }
            else
            {
                // Otherwise, every interface in the assembly is scanned in order, and the first
                // interface-reference property typed as this interface is returned. If none is
                // found, the result is null.
                foreach (var intf in Assembly.Interfaces)
                {
                    foreach (var propFromAnotherIntf in intf.Properties)
                    {
                        if (propFromAnotherIntf.IsInterfaceReferenceProperty && propFromAnotherIntf.Type == this)
                        {
                            return propFromAnotherIntf;
                        }
                    }
                }
            }
            return prop;
        }
    }
}

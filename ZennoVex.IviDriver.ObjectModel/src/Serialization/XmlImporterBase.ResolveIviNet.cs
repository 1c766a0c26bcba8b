using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZennoVex.IviDriver.ObjectModel.IviCom;
using ZennoVex.IviDriver.ObjectModel.IviNet;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    /// <summary>
    /// Abstract base class for importing IVI XML driver descriptions.
    /// Subclasses of this class must at least implement the PerformImport
    /// methods to derive a concrete class that can import IVI XML driver descriptions.
    /// </summary>
    public abstract partial class XmlImporterBase
    {
        #region IviNet Import (IviNetResolution, 2nd Import Stage)

        // Important: If you change anything in this region then you also must review the following files for necessary changes:
        // 1. The ImportFromXml methods in the inherited classes. These methods may need adjustments (e.g. due to changed base class ctor signatures).
        // 2. The ResolveIviNet* methods in inherited classes (see also 3rd point here).
        // 3. The ResolveXXXXReferences method.
        // 4. The InitTargetObject* methods.
        // 5. The Driver.Combine() method. 

        /// <summary>
        /// This method resolves cross-references to other IVI.NET parameters. 
        /// By default this method resolves the parameter type and the references to the
        /// IVI-C function parameters.
        /// </summary>
        /// <param name="methOrProp">A reference to the parent method or property.</param>
        /// <param name="param">The parameter object that shall be resolved.</param>
        protected virtual void ResolveIviNetParameter(IviNetMethodAndPropertyBase methOrProp, IviNetParameter param)
        {
            if (methOrProp == null)
                throw new ArgumentNullException("methOrProp");
            if (param == null)
                throw new ArgumentNullException("param");

            IviNetMethod meth = methOrProp as IviNetMethod;
            // ParentType must be an IviNetType; otherwise the cast throws. The method is passed
            // only when there is one, so that its generic arguments can be searched.
            param.Type = ResolveIviNetTypeReference(param.Type, (IviNetType)methOrProp.ParentType, meth);
            if (meth != null)
            {
                // A method has a single IVI-C function, so its parameter maps to one IVI-C
                // parameter. A property has separate getter and setter mappings, resolved against
                // their own functions.
                param.IviCParameter = ResolveIviCFunctionParameterReference(param.IviCParameter, meth.IviCFunction);
            }
            else
            {
                // Anything that is not an IviNetMethod is taken to be a property. Another subclass
                // of IviNetMethodAndPropertyBase fails this cast with InvalidCastException.
                IviNetProperty prop = (IviNetProperty)methOrProp;
                param.IviCGetterParameter = ResolveIviCFunctionParameterReference(param.IviCGetterParameter, prop.IviCGetterFunction);
                param.IviCSetterParameter = ResolveIviCFunctionParameterReference(param.IviCSetterParameter, prop.IviCSetterFunction);
            }
        }

        /// <summary>
        /// This method resolves references in IVI.NET methods and properties. It is invoked from ResolveIviNetProperty 
        /// and ResolveIviNetMethod.By default this method resolves all references to parameters. If you override 
        /// this method in an inherited class then make sure to also call base.ResolveIviNetMethodAndPropertyBase.
        /// </summary>
        /// <param name="methOrProp">The method or property that shall be resolved.</param>
        protected virtual void ResolveIviNetMethodAndPropertyBase(IviNetMethodAndPropertyBase methOrProp)
        {
            if (methOrProp == null)
                throw new ArgumentNullException("methOrProp");

            // The repeated capability and capability group references are replaced by the objects
            // they resolve to.
            methOrProp.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability);
            methOrProp.CapabilityGroup = ResolveCapabilityGroupReference(methOrProp.CapabilityGroup);

            // Every parameter is resolved against this member. A property's parameters are matched
            // through its getter and setter functions.
            foreach (IviNetParameter param in methOrProp.Parameters)
            {
                ResolveIviNetParameter(methOrProp, param);
            }
        }

        /// <summary>
        /// This method resolves references in IVI.NET type members. It does not resolve the references of 
        /// specific members for example parameters of methods though. By default this method resolves the capability 
        /// group reference. If you override this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetTypeMember.
        /// </summary>
        /// <param name="member">The member that shall be resolved.</param>
        protected virtual void ResolveIviNetTypeMember(IviNetTypeMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // Only the capability group is resolved here. Type-specific references are left to the
            // callers, e.g. ResolveIviNetEvent.
            member.CapabilityGroup = ResolveCapabilityGroupReference(member.CapabilityGroup);
        }

        /// <summary>
        /// This method resolves references in IVI.NET properties. By default this method resolves
        /// each property of the list.
        /// </summary>
        /// <param name="properties">The list of properties that shall be resolved.</param>
        protected virtual void ResolveIviNetProperties(NamedItemCollection<IviNetProperty> properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");

            foreach (IviNetProperty prop in properties)
            {
                ResolveIviNetProperty(prop);
            }
        }

        /// <summary>
        /// This method resolves references in IVI.NET property. By default this method resolves
        /// the property type and all references to other parameters. All methods and properties 
        /// that implement this property are also updated accordingly. If you 
        /// override this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetProperty.
        /// </summary>
        /// <param name="prop">The property that shall be resolved.</param>
        protected virtual void ResolveIviNetProperty(IviNetProperty prop)
        {
            if (prop == null)
                throw new ArgumentNullException("prop");

            // No method is passed, so only the declaring type's generic arguments are searched for
            // the property type.
            prop.Type = ResolveIviNetTypeReference(prop.Type, (IviNetType)prop.ParentType, null);
            prop.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(prop.AssociatedRepeatedCapability);
            prop.IviCAttribute = ResolveIviCAttributeReference(prop.IviCAttribute);
            prop.IviCGetterFunction = ResolveIviCFunctionReference(prop.IviCGetterFunction);
            prop.IviCSetterFunction = ResolveIviCFunctionReference(prop.IviCSetterFunction);
            ResolveIviNetMethodAndPropertyBase(prop);
            // The getter and setter parameters are looked up inside their functions, so the
            // functions must be resolved first, as done just above.
            prop.IviCGetterParameter = ResolveIviCFunctionParameterReference(prop.IviCGetterParameter, prop.IviCGetterFunction);
            prop.IviCSetterParameter = ResolveIviCFunctionParameterReference(prop.IviCSetterParameter, prop.IviCSetterFunction);

            // resolve all methods that are implemented by this property
            for (int i = 0; i < prop.ImplementedInterfaceMembers.Count; i++)
            {
                // Resolve the name of the implemented interface
                IviNetInterface intf;
                string intfMemberName;
                // Each entry in ImplementedInterfaceMembers starts as a placeholder of which only
                // Name is used. It is replaced in place by the interface's member, so after the
                // loop the list holds the real members.
                this.BreakFullyQualifiedMemberNameIntoTypeAndMember(prop.ImplementedInterfaceMembers[i].Name, prop.ParentType, out intf, out intfMemberName);

                // Retrieve the properties object of the implemented interface and search for the
                // method or property that matches the current name.
                prop.ImplementedInterfaceMembers[i] = (IviNetTypeMember)SingleOrDefaultByName(intf.Properties, prop, intfMemberName);
                // A member that the interface does not declare stops the import. No entry is left
                // as an unresolved placeholder.
                if (prop.ImplementedInterfaceMembers[i] == null)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_InterfaceMemberMissing, intf.NamespaceQualifiedNameWithGenericArguments, prop.Name);
                    throw new XmlImportUnresolvedReferenceException(message);
                }
            }
        }

        /// <summary>
        /// This method resolves references in IVI.NET events. By default this method resolves
        /// each event of the list.
        /// </summary>
        /// <param name="events">The list of events that shall be resolved.</param>
        protected virtual void ResolveIviNetEvents(NamedItemCollection<IviNetEvent> events)
        {
            if (events == null)
                throw new ArgumentNullException("events");

            foreach (IviNetEvent evt in events)
            {
                ResolveIviNetEvent(evt);
            }
        }

        /// <summary>
        /// This method resolves references in IVI.NET event. By default this method resolves
        /// the event type and the delegate type reference. All members that
        /// implement this event are also updated accordingly. If you override 
        /// this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetEvent.
        /// </summary>
        /// <param name="evt">The event that shall be resolved.</param>
        protected virtual void ResolveIviNetEvent(IviNetEvent evt)
        {
            if (evt == null)
                throw new ArgumentNullException("evt");

            ResolveIviNetTypeMember(evt);
            // The resolved delegate must be an IviNetDelegate; otherwise the cast throws
            // InvalidCastException.
            evt.Delegate = (IviNetDelegate)ResolveIviNetTypeReference((IviNetType)evt.Delegate, (IviNetType)evt.ParentType, null);

            // resolve all members that are implemented by this event
            for (int i = 0; i < evt.ImplementedInterfaceMembers.Count; i++)
            {
                // Resolve the name of the implemented interface
                IviNetInterface intf;
                string intfMemberName;
                // The fully qualified name is split into the implemented interface and the member
                // name, relative to the event's parent type.
                this.BreakFullyQualifiedMemberNameIntoTypeAndMember(evt.ImplementedInterfaceMembers[i].Name, evt.ParentType, out intf, out intfMemberName);

                // Retrieve the events object of the implemented interface and search for the
                // event that matches the current name.
                evt.ImplementedInterfaceMembers[i] = intf.Events.SingleOrDefault(e => e.Name == intfMemberName);
                // As with properties, a missing interface event stops the import rather than
                // leaving the placeholder in the list.
                if (evt.ImplementedInterfaceMembers[i] == null)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_InterfaceEventMissing, intf.NamespaceQualifiedNameWithGenericArguments, evt.Name);
                    throw new XmlImportUnresolvedReferenceException(message);
                }
            }
        }

        /// <summary>
        /// This method resolves references in an IVI.NET type. By default this method resolves
        /// the type's parent type. If you 
        /// override this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetType.
        /// </summary>
        /// <param name="type">The type that shall be resolved.</param>
        protected virtual void ResolveIviNetType(IviNetType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // The type is flagged as resolved before its parent type is looked up. A reference
            // that leads back to this type therefore returns it as is instead of entering its
            // declaration again. Moving this line below the parent resolution lets a type whose
            // parent refers back to it recurse without end.
            type.IsResolved = true;
            // Generic constructed types keep the parent type given to them and are not added to
            // NestedTypes, so NestedTypes only lists declared types. Because the IsResolved guard
            // stops repeat processing, each type is added once.
            if (!type.IsGenericConstructedType)
            {
                type.ParentType = ResolveIviNetTypeReference(type.ParentType, type, null);
                if (type.ParentType != null)
                {
                    type.ParentType.NestedTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// This method resolves the base interfaces of an IVI.NET type member container and
        /// ensures that the type members of each base interface exist.
        /// If you override this method in an inherited class then make sure to 
        /// also call base.ResolveIviNetBaseInterfaces.
        /// </summary>
        /// <param name="type">The type that shall be resolved.</param>
        protected virtual void ResolveIviNetBaseInterfaces(IviNetTypeMemberContainer type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            for (int i = 0; i < type.BaseInterfaces.Count; i++)
            {
                type.BaseInterfaces[i] = (IviNetInterface)ResolveIviNetTypeReference((IviNetType)type.BaseInterfaces[i], type, null);
                // The base interface is resolved before its members are ensured, so
                // EnsureTypeMembersExist works on the resolved interface and not on a name
                // placeholder.
                type.BaseInterfaces[i].EnsureTypeMembersExist(Driver.IviNetTypeCache);
            }
        }

        /// <summary>
        /// This method resolves references in an IVI.NET interface. By default this method resolves
        /// all declared properties and methods. If you 
        /// override this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetInterface.
        /// </summary>
        /// <param name="intf">The interface that shall be resolved.</param>
        protected virtual void ResolveIviNetInterface(IviNetInterface intf)
        {
            if (intf == null)
                throw new ArgumentNullException("intf");
            // The guard prevents a second pass when an interface is reached again through a chain
            // of references.
            if (intf.IsResolved)
                return;

            ResolveIviNetTypeMemberContainer(intf);

            intf.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(intf.AssociatedRepeatedCapability);
            if (intf.AssociatedRepeatedCapability != null)
            {
                // For each property we must place the association to the repeated capability. That way
                // when building the prefixed generated names for the properties, the code generator can 
                // determine which capability to use.
                // To accomplish this, we go through all the properties of the base of intf and set their
                // repeated capability. Note that this does not set all the properties of intf but mainly
                // of the base of intf. The reason is that we do not have to do this for all the properties
                // of intf (only for those of the first derived class that has a repeated capability). 
                // This is mostly done for optimization purposes.
                IviNetInterface firstIntfWithRepeatedCapability = intf.GetAllBaseInterfaces().FirstOrDefault(i => i.AssociatedRepeatedCapability != null);
                if (firstIntfWithRepeatedCapability != null)
                {
                    NamedItemCollection<IviNetProperty> properties = firstIntfWithRepeatedCapability.Properties;
                    properties.ForEach(p => p.AssociatedRepeatedCapability = intf.AssociatedRepeatedCapability);
                }
            }

            // NOTE: We can't process the direct base interfaces here because the base interface might not be resolved yet.
            // Therefore the caller is responsible for resolving the direct base interfaces, e.g. by calling ResolveIviNetBaseInterfaces. 
        }

        /// <summary>
        /// This method resolves references in an IVI.NET struct. By default this method resolves
        /// all declared members. If you 
        /// override this method in an inherited class then make sure to also call 
        /// base.ResolveIviNetStruct.
        /// </summary>
        /// <param name="st">The struct that shall be resolved.</param>
        protected virtual void ResolveIviNetStruct(IviNetStruct st)
        {
            if (st == null)
                throw new ArgumentNullException("st");
            if (st.IsResolved)
                return;

            ResolveIviNetTypeMemberContainer(st);
        }

        /// <summary>
        /// This method resolves references in an IVI.NET enumeration. By default this method resolves
        /// all references to the enum's members and references to the enum's underlying type. 
        /// Any inherited method must call the base method.
        /// </summary>
        /// <param name="enm">The enumeration that shall be resolved.</param>
        protected virtual void ResolveIviNetEnum(IviNetEnum enm)
        {
            if (enm == null)
                throw new ArgumentNullException("enm");

            if (enm.IsResolved)
                return;

            // ResolveIviNetType marks the enum as resolved first, so a reference back to the enum
            // from its underlying type returns the enum itself.
            ResolveIviNetType(enm);
            enm.UnderlyingType = ResolveIviNetTypeReference(enm.UnderlyingType, enm, null);
            // The IVI-C enum must be resolved before the members, because each member looks up its
            // IVI-C member inside ParentEnum.IviCEnum.
            enm.IviCEnum = ResolveIviCEnumReference(enm.IviCEnum);
            foreach (IviNetEnumMember member in enm.Members)
            {
                ResolveIviNetEnumMember(member);
            }
        }

        /// <summary>
        /// This method resolves a reference in an IVI.NET enumeration member. By default this method resolves
        /// the references to the IVI-C enumeration member. This method must be overridden if you want other 
        /// members of the IVI.NET enumeration to be resolved. If you override this method 
        /// in an inherited class then make sure to also call base.ResolveIviNetEnumMember.
        /// </summary>
        /// <param name="member">The enumeration member that shall be resolved.</param>
        protected virtual void ResolveIviNetEnumMember(IviNetEnumMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // This relies on the parent enum's IviCEnum having been resolved already, as
            // ResolveIviNetEnum does before resolving its members.
            member.IviCEnumMember = ResolveIviCEnumMemberReference(member.IviCEnumMember, member.ParentEnum.IviCEnum);
        }

        /// <summary>
        /// This method resolves references in an IVI.NET delegate. By default this method resolves
        /// everything in the base class IviNetClass. 
        /// Any inherited method must call the base method.
        /// </summary>
        /// <param name="del">The delegate that shall be resolved.</param>
        protected virtual void ResolveIviNetDelegate(IviNetDelegate del)
        {
            if (del == null)
                throw new ArgumentNullException("del");

            // The guard returns early when the delegate is reached again through a chain of
            // references.
            if (del.IsResolved)
                return;

            ResolveIviNetClass(del);
        }

        /// <summary>
        /// This method resolves references in an IVI.NET exception.
        /// Any inherited method must call the base method.
        /// </summary>
        /// <param name="ex">The exception that shall be resolved.</param>
        protected virtual void ResolveIviNetException(IviNetException ex)
        {
            if (ex == null)
                throw new ArgumentNullException("ex");

            if (ex.IsResolved)
                return;

            ResolveIviNetClass(ex);
        }

        /// <summary>
        /// This method resolves the given reference. If the reference is already
        /// resolved then this method simply returns reference.
        /// If the reference is a string then this method behaves like
        /// ResolveIviNetTypeReference(string reference, IviNetType declaringType, IviNetMethod declaringMethod).
        /// If the reference is not a IVI.NET type at all then the method simply returns reference
        /// (even if it's null in which case it returns null of course).
        /// </summary>
        /// <param name="type">The type that shall be resolved or null in which case this method simply returns null.</param>
        /// <param name="declaringType">The type that declared type.</param>
        /// <param name="declaringMethod">The method that declared type (or null if type was declared by a property or a non-method type).</param>
        /// <returns>reference if type is null or already resolved. If type is a type reference then the resolved type.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">If the reference could not be resolved.</exception>
        protected virtual IviNetType ResolveIviNetTypeReference(IviNetType type, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            // Null and already resolved types pass through unchanged.
            if (type == null || type.IsResolved)
                return type;

            IIviNetTypeReference iviNetTypeRef = type as IIviNetTypeReference;
            // Only type references are looked up. Any other unresolved type is returned as is, and
            // processing its declaration is left to the caller.
            if (iviNetTypeRef == null)
                return type;

            string reference = iviNetTypeRef.Reference;
            return ResolveIviNetTypeReference(reference, declaringType, declaringMethod);
        }

        /// <summary>
        /// This method attempts to resolve the given reference to an IVI.NET type. 
        /// It performs various tasks to do this. First it checks if there is already 
        /// a resolved object for the reference in the Driver's type cache. This may
        /// actually happen if for example two properties use the same type or even if one
        /// property uses a type that is derived from another type, e.g. array or pointer.
        /// If there is no resolved object for the type yet this method processes the 
        /// class declaration for the type and all its (missing) base types.
        /// </summary>
        /// <param name="reference">The reference string for the type.</param>
        /// <param name="declaringType">The type that contains the reference.</param>
        /// <param name="declaringMethod">The method that contains the reference or null if the reference is not contained in a method.</param>
        /// <returns>The resolved type.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">If the reference could not be resolved.</exception>
        protected virtual IviNetType ResolveIviNetTypeReference(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");
            if (declaringType == null)
                throw new ArgumentNullException("declaringType");

            IviNetType type = null;

            // check if there is already a resolved object
            type = Driver.IviNetTypeCache.GetIviNetType(reference);
            // A type found in the driver's cache may be registered but not yet processed. Its
            // declaration is processed on first use, so the caller always gets a type whose
            // references are resolved.
            if (type != null)
            {
                if (!type.IsResolved)
                {
                    ResolveIviNetTypeDeclaration(type);
                }
            }
            else
            {
                type = IviNetTypeCache.GetIviNetSystemType(reference);

                // The lookup order decides precedence. A name found in the driver's cache or among
                // the system types is used before a generic parameter of the same name is
                // considered, and generic parameters come before repeated capability types.
                if (type == null)
                {
                    type = LookupIviNetGenericParameter(reference, declaringType, declaringMethod);
                    if (type == null)
                    {
                        type = Driver.IviNetTypeCache.GetIviNetRepeatedCapabilityType(reference, declaringType, declaringMethod);
                        if (type == null)
                        {
                            // Only the last suffix is peeled here, so the outermost construction
                            // is built first and the rest recurses through the Make methods.
                            // Example: "Int32[]&" becomes a by-ref of "Int32[]", which becomes an
                            // array of "Int32". "Foo[]*" is a pointer to an array, while "Foo*[]"
                            // is an array of pointers.
                            if (reference.EndsWith("[]", StringComparison.OrdinalIgnoreCase) ||
                                reference.EndsWith(",]", StringComparison.OrdinalIgnoreCase))
                            {
                                type = MakeIviNetArrayType(reference, declaringType, declaringMethod);
                            }
                            else if (reference.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                            {
                                type = MakeIviNetPointerType(reference, declaringType, declaringMethod);
                            }
                            else if (reference.EndsWith("&", StringComparison.OrdinalIgnoreCase))
                            {
                                type = MakeIviNetByRefType(reference, declaringType, declaringMethod);
                            }
                            else
                            {
                                // Here we have a typical generic reference, e.g. System.Collections.Generic.List`1<Foo>

                                // This is a special case because here we have a circular reference!
                                if (reference == declaringType.NamespaceQualifiedNameWithGenericArguments)
                                {
                                    // Do not search actively for this type! We are currently painstakingly resolving an interface, struct, class or delegate
                                    // that contains a property or method that has a circular reference to the interface, struct, claas or delegate itself. 
                                    // At the moment generic types are strictly created on the fly when we encounter the reference. But there is no written generic type for
                                    // the declaring type because we have not been able to resolve it yet.
                                    return declaringType;
                                }

                                // A reference without a backtick carries no generic arity. With
                                // every other kind of lookup already exhausted, it cannot be
                                // resolved.
                                if (!reference.Contains('`'))
                                {
                                    string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_UnresolvedXmlReference, reference);
                                    throw new XmlImportUnresolvedReferenceException(message);
                                }
                                type = MakeIviNetGenericType(reference, declaringType, declaringMethod);
                            }
                        }
                    }
                }
            }
            // Every branch that yields null ends in the same exception, so callers never receive
            // null from this method.
            if (type == null)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_UnresolvedXmlReference, reference);
                throw new XmlImportUnresolvedReferenceException(message);
            }
            return type;
        }

        /// <summary>
        /// Processes a type declaration to resolve the type. A call to this method is performed to ensure references
        /// are resolved for a resolved type or to force resolution of an unresolved type if the status of
        /// the type is unknown.
        /// </summary>
        /// <param name="type">The type.</param>
        private void ResolveIviNetTypeDeclaration(IviNetType type)
        {
            if (type.IsResolved)
                return;

            // Delegates and exceptions are tested before IviNetClass because both are handed to
            // ResolveIviNetClass, so they are classes too. Testing for the class first would skip
            // their own virtual resolve methods and their IsResolved guards.
            IviNetInterface intf = type as IviNetInterface;
            if (intf != null)
            {
                ResolveIviNetInterface(intf);
                return;
            }

            IviNetStruct st = type as IviNetStruct;
            if (st != null)
            {
                ResolveIviNetStruct(st);
                return;
            }

            IviNetDelegate del = type as IviNetDelegate;
            if (del != null)
            {
                ResolveIviNetDelegate(del);
                return;
            }

            IviNetException ex = type as IviNetException;
            if (ex != null)
            {
                ResolveIviNetException(ex);
                return;
            }

            IviNetClass cls = type as IviNetClass;
            if (cls != null)
            {
                ResolveIviNetClass(cls);
                return;
            }

            IviNetEnum enm = type as IviNetEnum;
            if (enm != null)
            {
                ResolveIviNetEnum(enm);
                return;
            }

            // Only interfaces, structs, delegates, exceptions, classes and enums have declarations
            // to process. Any other kind of type, e.g. a generic parameter, cannot be resolved
            // here.
            string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_UnresolvedXmlReference, type.Name);
            throw new XmlImportUnresolvedReferenceException(message);
        }

        /// <summary>
        /// This method checks if the name is the name of an IVI.NET generic parameter.
        /// </summary>
        /// <param name="name">The name of the generic parameter.</param>
        /// <param name="declaringType">The type that is declaring the generic parameter.</param>
        /// <param name="declaringMethod">The method that is declaring the generic parameter or null if the generic parameter is declared by a class, struct or interface.</param>
        protected virtual IviNetType LookupIviNetGenericParameter(string name, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (declaringType == null)
                throw new ArgumentNullException("declaringType");

            IviNetType result = null;
            if (declaringMethod != null)
                result = declaringMethod.GenericArguments.SingleOrDefault(p => p.Name == name);
            if (result == null)
                result = declaringType.GenericArguments.SingleOrDefault(p => p.Name == name);
            return result;
        }

        /// <summary>
        /// This method makes an IVI.NET array type from a name.
        /// </summary>
        /// <param name="reference">The name of the array type.</param>
        /// <param name="declaringType">The type that is declaring the type reference.</param>
        /// <param name="declaringMethod">The method that is declaring the type reference or null if the type reference is declared by a class, struct or interface.</param>
        /// <returns></returns>
        protected virtual IviNetType MakeIviNetArrayType(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");

            // Parse the array type declaration. We expect reference to be like INPUT*[], 
            // OUTPUT*[,] or OUTPUT*[,,].
            int posOfBracket = reference.LastIndexOf('[');
            if (posOfBracket < 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_ParseArrayDeclarationError, reference);
                throw new XmlImportUnresolvedReferenceException(message);
            }
            // Everything before the last '[' is the element type, including any '*'. Example:
            // "INPUT*[]" gives "INPUT*", which is resolved as a pointer type.
            string underlyingTypeRef = reference.Substring(0, posOfBracket);

            // The underlying type is resolved before the cache lookup. An unresolvable element
            // type therefore throws even when the constructed type is already cached, and the
            // element type's declaration is processed either way.
            IviNetType underlyingType = ResolveIviNetTypeReference(underlyingTypeRef, declaringType, declaringMethod);

            // An array type that is already constructed for this reference is reused, so the same
            // reference always yields the same object.
            IviNetType type = Driver.IviNetTypeCache.GetIviNetConstructedType(reference, declaringType, declaringMethod);
            if (type != null)
                return type;

            // Determine the number of dimensions
            string dimReference = reference.Substring(posOfBracket + 1);
            // The dimension count is the number of commas after the last '[' plus one. Example:
            // "X[,,]" leaves ",,]", two commas, three dimensions. "X[]" leaves "]", no commas, one
            // dimension. "X[][]" splits at the last '[' into an array of the array type "X[]".
            int numDims = dimReference.Count(c => c == ',') + 1;

            type = underlyingType.MakeArrayType(Driver.IviNetTypeCache, numDims);
            return type;
        }

        /// <summary>
        /// This method makes an IVI.NET pointer type from a name.
        /// </summary>
        /// <param name="reference">The name of the pointer type.</param>
        /// <param name="declaringType">The type that is declaring the type reference.</param>
        /// <param name="declaringMethod">The method that is declaring the type reference or null if the type reference is declared by a class, struct or interface.</param>
        /// <returns></returns>
        protected virtual IviNetType MakeIviNetPointerType(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");

            // Parse the pointer type declaration. We expect reference to be like INPUT*, 
            string underlyingTypeRef = reference.Substring(0, reference.Length - 1);

            IviNetType underlyingType = ResolveIviNetTypeReference(underlyingTypeRef, declaringType, declaringMethod);

            IviNetType type = Driver.IviNetTypeCache.GetIviNetConstructedType(reference, declaringType, declaringMethod);
            if (type != null)
                return type;

            type = underlyingType.MakePointerType(Driver.IviNetTypeCache);
            return type;
        }

        /// <summary>
        /// This method makes an IVI.NET ref/out type from a name.
        /// </summary>
        /// <param name="reference">The name of the ref type.</param>
        /// <param name="declaringType">The type that is declaring the type reference.</param>
        /// <param name="declaringMethod">The method that is declaring the type reference or null if the type reference is declared by a class, struct or interface.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ByRef")]
        protected virtual IviNetType MakeIviNetByRefType(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");

            // Parse the ref type declaration. We expect reference to be like OUTPUT&, 
            string underlyingTypeRef = reference.Substring(0, reference.Length - 1);

            IviNetType underlyingType = ResolveIviNetTypeReference(underlyingTypeRef, declaringType, declaringMethod);

            IviNetType type = Driver.IviNetTypeCache.GetIviNetConstructedType(reference, declaringType, declaringMethod);
            if (type != null)
                return type;

            type = underlyingType.MakeByRefType(Driver.IviNetTypeCache);
            return type;
        }

        /// <summary>
        /// This method makes an IVI.NET generic type from a name. The name is the fully qualified namespace name
        /// and must end with an arity declaration, e.g. this method cannot resolve the OuterClass+InnerClass
        /// name because it does not contain the number of generic arguments. On the other hand it can handle
        /// System.Collections.Generic.List`1[System.Int32].
        /// </summary>
        /// <param name="reference">The name of the type.</param>
        /// <param name="declaringType">The type that is declaring the type reference.</param>
        /// <param name="declaringMethod">The method that is declaring the type reference or null if the type reference is declared by a class, struct or interface.</param>
        /// <returns></returns>
        protected virtual IviNetType MakeIviNetGenericType(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");
            if (declaringType == null)
                throw new ArgumentNullException("declaringType");

            // Parse the generic type declaration. We expect reference to be like
            // System.Collections.Generic.List`1[System.Int32]
            ClrTypeReference parsedTypeRef = null;
            if (!ClrTypeReference.TryParse(reference, out parsedTypeRef))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_ParseArrayDeclarationError, reference);
                throw new XmlImportUnresolvedReferenceException(message);
            }

            // This will cause the generic type definition to be declared if needed
            IviNetType typeDefinition = ResolveIviNetTypeReference(parsedTypeRef.AssemblyQualifiedName, declaringType, declaringMethod);
            if (typeDefinition == null)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.IviXmlImport_UnresolvedXmlReference, parsedTypeRef.AssemblyQualifiedName);
                throw new XmlImportUnresolvedReferenceException(message);
            }

            // If the constructed type is already cached, the arguments are not resolved again.
            IviNetType type = Driver.IviNetTypeCache.GetIviNetConstructedType(reference, declaringType, declaringMethod);
            if (type != null)
                return type;

            List<IviNetType> args = new List<IviNetType>();
            foreach (ClrTypeReference argument in parsedTypeRef.GenericArguments)
            {
                // The argument is either a generic type parameter (e.g. T) or
                // a closed generic type (e.g. System.Collections.Generic.List`1[[System.String, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]])
                IviNetType argumentType = LookupIviNetGenericParameter(argument.Name, declaringType, declaringMethod);
                if (argumentType == null)
                    argumentType = ResolveIviNetTypeReference(argument.AssemblyQualifiedNameWithGenericArguments, declaringType, declaringMethod);
                args.Add(argumentType);
            }

            // The cache is checked a second time because resolving the arguments can itself
            // construct and cache this same reference, e.g. when an argument refers back to the
            // generic type. Without this check a second, distinct object would be built for one
            // reference.
            type = Driver.IviNetTypeCache.GetIviNetConstructedType(reference, declaringType, declaringMethod);
            if (type != null)
                return type;

            type = typeDefinition.MakeGenericType(Driver.IviNetTypeCache, args);
            // Important but a bit unintuitive: We must set IsResolved to false here, otherwise the 
            // following ResolveIviNetTypeDeclaration call will do nothing...
            // Reason: In ResolveIviNetTypeReference we create a type however this does not indicate by itself that the type
            // declaration will be processed (analyzed to resolve all references in the type declaration, type list, members, methods, parameters etc.).
            // The caller must do this if it is important, unless the caller knows that the type declaration was already processed of course.
            type.IsResolved = false;
            // The new constructed type is processed immediately, so its members refer to resolved
            // types before it is returned.
            ResolveIviNetTypeDeclaration(type);

            return type;
        }

        /// <summary>
        /// This method resolves references to repeated capabilities in the repeated capability tree.
        /// </summary>
        protected virtual void ResolveRepeatedCapabilityReferences()
        {
            foreach (RepeatedCapability cap in Driver.RepeatedCapabilities)
            {
                // Each Parent is replaced in place, so after the loop the tree links to the
                // capability objects instead of references.
                cap.Parent = ResolveRepeatedCapabilityReference(cap.Parent);
            }
        }

        /// <summary>
        /// This method resolves all IVI-COM type library references.
        /// </summary>
        protected virtual void ResolveIviComTypeLibraryReferences(IviComTypeLibrary typeLib)
        {
            if (typeLib == null)
                throw new ArgumentNullException("typeLib");

            // Resolve all referenced type libraries
            for (int i = 0; i < typeLib.ReferencedTypeLibraries.Count; i++)
            {
                // Each entry is replaced in place. A reference that is already resolved is kept as
                // it is.
                typeLib.ReferencedTypeLibraries[i] = ResolveIviComTypeLibraryReference(typeLib.ReferencedTypeLibraries[i]);
            }

            // Resolve the error and warning codes enum
            if (typeLib.ErrorAndWarningCodesEnum != null)
                ResolveIviComEnum(typeLib.ErrorAndWarningCodesEnum);

            // Resolve all classes
            foreach (IviComClass cls in typeLib.Classes)
            {
                ResolveIviComClass(cls);
            }

            // Resolve all enumerations
            foreach (IviComEnum en in typeLib.Enums)
            {
                ResolveIviComEnum(en);
            }

            // Resolve all interfaces
            foreach (IviComInterface intf in typeLib.Interfaces)
            {
                ResolveIviComInterface(intf);
            }

            // The library is registered as resolved only after all its parts have resolved. If any
            // step throws, it stays unregistered, and IsIviComTypeLibraryResolved keeps reporting
            // it as unresolved.
            Driver.IviComTypeCache.AddResolvedIviComTypeLibrary(typeLib);
        }

        /// <summary>
        /// This method resolves a reference to an IVI-COM type library and returns the resolved type library
        /// or the original reference if refTypeLib is not an instance of IviComUnresolvedTypeLibrary.
        /// </summary>
        /// <param name="refTypeLib">The reference that shall be resolved.</param>
        /// <returns>The resolved type library.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">If the reference could not be resolved.</exception>
        protected virtual IviComTypeLibrary ResolveIviComTypeLibraryReference(IviComTypeLibrary refTypeLib)
        {
            if (refTypeLib == null)
                throw new ArgumentNullException("refTypeLib");

            // If the reference to a type library is already resolved then we return that directly,
            // otherwise we resolve the reference.
            IviComUnresolvedTypeLibrary typeLib = refTypeLib as IviComUnresolvedTypeLibrary;
            // Anything other than an IviComUnresolvedTypeLibrary is taken to be resolved already
            // and is returned unchanged.
            if (typeLib == null)
                return refTypeLib;

            IviComTypeLibrary result = null;
            // An imported library is loaded by UUID and version and then registered both as known
            // and as resolved. Its references are not run through
            // ResolveIviComTypeLibraryReferences here.
            if (typeLib.IsImported)
            {
                // We have to import the type library first 
                result = new IviComTypeLibraryImporter().Import(refTypeLib.LibraryUuid, refTypeLib.VersionMajor, refTypeLib.VersionMinor);
                result.IsImported = true;
                Driver.IviComTypeCache.AddIviComTypeLibrary(result);
                Driver.IviComTypeCache.AddResolvedIviComTypeLibrary(result);
            }
            else
            {
                // Look for an already resolved type library with the correct name
                result = Driver.IviComTypeCache.GetIviComTypeLibrary(refTypeLib.Name);

                // If necessary, actively recurse into a dependent type library to resolve it correctly. 
                // Note that circular dependencies between type libraries (i.e. infinite recursion) are not checked for and not supported.
                if (result != null && !Driver.IviComTypeCache.IsIviComTypeLibraryResolved(result))
                    ResolveIviComTypeLibraryReferences(result);
            }

            return result;
        }
        #endregion

    }

}

using System;
using System.Globalization;
using System.Xml.Serialization;
#if CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    /// <summary>
    /// Base class for IVI driver XML importers.
    /// </summary>
    public abstract partial class XmlImporterBase
    {
        #region Protected Methods

        #region ResolveIviCom Methods

        /// <summary>
        /// Resolve internal references in an IVI-COM class.
        /// </summary>
        /// <param name="cls">The IVI-COM class.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cls"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComClass(IviCom.IviComClass cls)
        {
            if (cls == null)
                throw new ArgumentNullException(Resources.clsIviComClass);

            for (int i = 0; i < cls.BaseInterfaces.Count; i++)
                cls.BaseInterfaces[i] = ResolveIviComInterfaceReference(cls.BaseInterfaces[i]);

            cls.DefaultInterface = ResolveIviComInterfaceReference(cls.DefaultInterface);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM enumeration.
        /// </summary>
        /// <param name="enm">The IVI-COM enumeration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="enm"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComEnum(IviCom.IviComEnum enm)
        {
            if (enm == null)
                throw new ArgumentNullException(Resources.enmIviComEnum);

            enm.IviCEnum = ResolveIviCEnumReference(enm.IviCEnum);

            foreach (IviCom.IviComEnumMember member in enm.Members)
                ResolveIviComEnumMember(member);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM enumeration member.
        /// </summary>
        /// <param name="member">The IVI-COM enumeration member.</param>
        /// <exception cref="ArgumentNullException"><paramref name="member"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComEnumMember(IviCom.IviComEnumMember member)
        {
            if (member == null)
                throw new ArgumentNullException(Resources.memberIviComEnumMember);

            member.IviCEnumMember = ResolveIviCEnumMemberReference(member.IviCEnumMember, member.ParentEnum.IviCEnum);
            member.IviCError = ResolveIviCErrorReference(member.IviCError);
            member.IviCWarning = ResolveIviCWarningReference(member.IviCWarning);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM interface.
        /// </summary>
        /// <param name="intf">The IVI-COM interface.</param>
        /// <exception cref="ArgumentNullException"><paramref name="intf"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComInterface(IviCom.IviComInterface intf)
        {
            if (intf == null)
                throw new ArgumentNullException(Resources.intfIviComInterface);

            intf.BaseInterface = ResolveIviComInterfaceReference(intf.BaseInterface);
            intf.ReplacedInterface = ResolveIviComInterfaceReference(intf.ReplacedInterface);
            ResolveIviComMethods(intf.Methods);
            ResolveIviComProperties(intf.Properties);
        }

        #endregion ResolveIviCom Methods

        #region ResolveIviC Methods

        /// <summary>
        /// Resolve internal references in the IVI metadata library.
        /// </summary>
        /// <param name="library">The IVI metadata library.</param>
        /// <param name="typeLib">The IVI-COM type library containing the standard error and warning enumeration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="library"/> is <see langword="null"/> -or-
        ///    <paramref name="typeLib"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCLibraryReferences(IviC.IviCLibrary library, IviCom.IviComTypeLibrary typeLib)
        {
            if (library == null)
                throw new ArgumentNullException(Resources.libraryIviCLibrary);
            if (typeLib == null)
                throw new ArgumentNullException(Resources.typeLibIviComTypeLibrary);

            ResolveIviCBranch(library.RootNode);

            foreach (IviC.IviCEnum enm in library.Enums)
                ResolveIviCEnum(enm);

            foreach (IviC.IviCError err in library.Errors)
                ResolveIviCError(err, typeLib);

            foreach (IviC.IviCWarning warn in library.Warnings)
                ResolveIviCWarning(warn, typeLib);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C enumeration.
        /// </summary>
        /// <param name="enm">The IVI-C enumeration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="enm"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCEnum(IviC.IviCEnum enm)
        {
            if (enm == null)
                throw new ArgumentNullException(Resources.enmIviCEnum);

            enm.IviComEnum = ResolveIviComEnumReference(enm.IviComEnum);
            enm.IviSpecification = ResolveIviSpecificationReference(enm.IviSpecification);

            foreach (IviC.IviCEnumMember member in enm.Members)
                ResolveIviCEnumMember(member, enm);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C enumeration member.
        /// </summary>
        /// <param name="member">The IVI-C enumeration member.</param>
        /// <param name="parentEnum">The parent IVI-C enumeration containing the member.</param>
        /// <exception cref="ArgumentNullException"><paramref name="member"/> is <see langword="null"/> -or-
        ///    <paramref name="parentEnum"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCEnumMember(IviC.IviCEnumMember member, IviC.IviCEnum parentEnum)
        {
            if (member == null)
                throw new ArgumentNullException(Resources.memberIviCEnumMember);
            if (parentEnum == null)
                throw new ArgumentNullException(Resources.parentEnumIviCEnum);

            member.IviComEnumMember = ResolveIviComEnumMemberReference(member.IviComEnumMember, parentEnum.IviComEnum);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C error.
        /// </summary>
        /// <param name="err">The IVI-C error.</param>
        /// <param name="typeLib">The IVI-COM type library containing the standard error and warning enumeration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="err"/> is <see langword="null"/> -or-
        ///    <paramref name="typeLib"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCError(IviC.IviCError err, IviCom.IviComTypeLibrary typeLib)
        {
            if (err == null)
                throw new ArgumentNullException(Resources.errIviCError);
            if (typeLib == null)
                throw new ArgumentNullException(Resources.typeLibIviComTypeLibrary);

            err.IviComEnumMember = ResolveIviComEnumMemberReference(err.IviComEnumMember, typeLib.ErrorAndWarningCodesEnum);
            err.IviSpecification = ResolveIviSpecificationReference(err.IviSpecification);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C warning.
        /// </summary>
        /// <param name="warn">The IVI-C warning.</param>
        /// <param name="typeLib">The IVI-COM type library containing the standard error and warning enumeration.</param>
        /// <exception cref="ArgumentNullException"><paramref name="warn"/> is <see langword="null"/> -or-
        ///    <paramref name="typeLib"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCWarning(IviC.IviCWarning warn, IviCom.IviComTypeLibrary typeLib)
        {
            if (warn == null)
                throw new ArgumentNullException(Resources.warnIviCWarning);
            if (typeLib == null)
                throw new ArgumentNullException(Resources.typeLibIviComTypeLibrary);

            warn.IviComEnumMember = ResolveIviComEnumMemberReference(warn.IviComEnumMember, typeLib.ErrorAndWarningCodesEnum);
            warn.IviSpecification = ResolveIviSpecificationReference(warn.IviSpecification);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C library branch.
        /// </summary>
        /// <param name="branch">The IVI-C branch.</param>
        /// <exception cref="ArgumentNullException"><paramref name="branch"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCBranch(IviC.IviCBranchNode branch)
        {
            if (branch == null)
                throw new ArgumentNullException(Resources.branchIviCBranchNode);

            branch.IviSpecification = ResolveIviSpecificationReference(branch.IviSpecification);

            foreach (IviC.IviCBranchNode childBranch in branch.Branches)
                ResolveIviCBranch(childBranch);

            foreach (IviC.IviCAttribute attr in branch.Attributes)
                ResolveIviCAttribute(attr);

            foreach (IviC.IviCFunction func in branch.Functions)
                ResolveIviCFunction(func);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C library attribute.
        /// </summary>
        /// <param name="attr">The IVI-C attribute.</param>
        /// <exception cref="ArgumentNullException"><paramref name="attr"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCAttribute(IviC.IviCAttribute attr)
        {
            if (attr == null)
                throw new ArgumentNullException(Resources.attrIviCAttribute);

            attr.Type = ResolveIviCTypeReference(attr.Type);
            attr.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(attr.AssociatedRepeatedCapability);
            attr.IviComProperty = ResolveIviComPropertyReference(attr.IviComProperty);
            attr.IviSpecification = ResolveIviSpecificationReference(attr.IviSpecification);
            attr.CapabilityGroup = ResolveCapabilityGroupReference(attr.CapabilityGroup);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C library function.
        /// </summary>
        /// <param name="func">The IVI-C function.</param>
        /// <exception cref="ArgumentNullException"><paramref name="func"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCFunction(IviC.IviCFunction func)
        {
            if (func == null)
                throw new ArgumentNullException(Resources.funcIviCFunction);

            func.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(func.AssociatedRepeatedCapability);
            func.IviComMethodOrProperty = ResolveIviComMethodOrPropertyReference(func.IviComMethodOrProperty);
            func.IviSpecification = ResolveIviSpecificationReference(func.IviSpecification);
            func.CapabilityGroup = ResolveCapabilityGroupReference(func.CapabilityGroup);

            foreach (IviC.IviCFunctionParameter param in func.Parameters)
                ResolveIviCFunctionParameter(func, param);
        }

        /// <summary>
        /// Resolve internal references in an IVI-C library function parameter.
        /// </summary>
        /// <param name="func">The parent IVI-C function of the parameter.</param>
        /// <param name="param">The IVI-C function parameter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="func"/> is <see langword="null"/> -or-
        ///    <paramref name="param"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviCFunctionParameter(IviC.IviCFunction func, IviC.IviCFunctionParameter param)
        {
            if (func == null)
                throw new ArgumentNullException(Resources.funcIviCFunction);
            if (param == null)
                throw new ArgumentNullException(Resources.paramIviCFunctionParameter);

            param.Type = ResolveIviCTypeReference(param.Type);
            param.BufferSizeParameter = ResolveIviCFunctionParameterReference(param.BufferSizeParameter, func);
            param.ActualSizeParameter = ResolveIviCFunctionParameterReference(param.ActualSizeParameter, func);
            param.IviComParameter = ResolveIviComParameterReference(param.IviComParameter, func.IviComMethodOrProperty);
        }

        #endregion ResolveIviC Methods

        #region ResolveCom Methods

        /// <summary>
        /// Resolve internal references in an IVI-COM method collection.
        /// </summary>
        /// <param name="methods">The IVI-COM method collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="methods"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComMethods(NamedItemCollection<IviCom.IviComMethod> methods)
        {
            if (methods == null)
                throw new ArgumentNullException(Resources.methodsIviComMethodCollection);

            foreach (IviCom.IviComMethod method in methods)
                ResolveIviComMethod(method);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM method.
        /// </summary>
        /// <param name="meth">The IVI-COM method.</param>
        /// <exception cref="ArgumentNullException"><paramref name="meth"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComMethod(IviCom.IviComMethod meth)
        {
            if (meth == null)
                throw new ArgumentNullException(Resources.methIviComMethod);

            meth.ReturnValueType = ResolveIviComTypeReference(meth.ReturnValueType);
            meth.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(meth.AssociatedRepeatedCapability);
            meth.CapabilityGroup = ResolveCapabilityGroupReference(meth.CapabilityGroup);
            meth.IviCFunction = ResolveIviCFunctionReference(meth.IviCFunction);
            meth.ReturnValueIviCParameter = ResolveIviCFunctionParameterReference(meth.ReturnValueIviCParameter, meth.IviCFunction);

            foreach (IviCom.IviComParameter param in meth.Parameters)
                ResolveIviComParameter(meth, param);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM method parameter.
        /// </summary>
        /// <param name="meth">The IVI-COM parent method of the parameter.</param>
        /// <param name="param">The IVI-COM parameter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="meth"/> is <see langword="null"/> -or-
        ///    <paramref name="param"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComParameter(IviCom.IviComMethod meth, IviCom.IviComParameter param)
        {
            if (meth == null)
                throw new ArgumentNullException(Resources.methIviComMethod);
            if (param == null)
                throw new ArgumentNullException(Resources.paramIviComParameter);

            param.Type = ResolveIviComTypeReference(param.Type);
            param.IviCParameter = ResolveIviCFunctionParameterReference(param.IviCParameter, meth.IviCFunction);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM property collection.
        /// </summary>
        /// <param name="properties">The IVI-COM property collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="properties"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComProperties(NamedItemCollection<IviCom.IviComProperty> properties)
        {
            if (properties == null)
                throw new ArgumentNullException(Resources.propertiesIviComPropertyCollection);

            foreach (IviCom.IviComProperty prop in properties)
                ResolveIviComProperty(prop);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM property.
        /// </summary>
        /// <param name="prop">The IVI-COM property.</param>
        /// <exception cref="ArgumentNullException"><paramref name="prop"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComProperty(IviCom.IviComProperty prop)
        {
            if (prop == null)
                throw new ArgumentNullException(Resources.propIviComProperty);

            prop.Type = ResolveIviComTypeReference(prop.Type);
            prop.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference(prop.AssociatedRepeatedCapability);
            prop.IviCAttribute = ResolveIviCAttributeReference(prop.IviCAttribute);
            prop.IviCGetterFunction = ResolveIviCFunctionReference(prop.IviCGetterFunction);
            prop.IviCSetterFunction = ResolveIviCFunctionReference(prop.IviCSetterFunction);
            prop.IviCGetterParameter = ResolveIviCFunctionParameterReference(prop.IviCGetterParameter, prop.IviCGetterFunction);
            prop.IviCSetterParameter = ResolveIviCFunctionParameterReference(prop.IviCSetterParameter, prop.IviCSetterFunction);

            foreach (IviCom.IviComParameter param in prop.Parameters)
                ResolveIviComParameter(prop, param);

            for (int i = 0; i < prop.Cache.Invalidators.Count; i++)
                prop.Cache.Invalidators[i] = (IStateCacheInvalidator)ResolveIviComMethodOrPropertyReference((IviCom.IviComMethodAndPropertyBase)prop.Cache.Invalidators[i]);
        }

        /// <summary>
        /// Resolve internal references in an IVI-COM property parameter.
        /// </summary>
        /// <param name="prop">The IVI-COM parent property of the parameter.</param>
        /// <param name="param">The IVI-COM parameter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="prop"/> is <see langword="null"/> -or-
        ///    <paramref name="param"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">An unresolved reference was found.</exception>
        protected virtual void ResolveIviComParameter(IviCom.IviComProperty prop, IviCom.IviComParameter param)
        {
            if (prop == null)
                throw new ArgumentNullException(Resources.propIviComProperty);
            if (param == null)
                throw new ArgumentNullException(Resources.paramIviComParameter);

            param.Type = ResolveIviComTypeReference(param.Type);
            param.IviCGetterParameter = ResolveIviCFunctionParameterReference(param.IviCGetterParameter, prop.IviCGetterFunction);
            param.IviCSetterParameter = ResolveIviCFunctionParameterReference(param.IviCSetterParameter, prop.IviCSetterFunction);
        }

        #endregion ResolveCom Methods

        #region ResolveReference Methods

        #region ResolveIviCom Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-COM parameter.
        /// </summary>
        /// <param name="unresolvedParameter">The unresolved IVI-COM parameter.</param>
        /// <param name="methOrProp">The IVI-COM method or property containing the parameter.</param>
        /// <returns>The IVI-COM parameter or <see langword="null"/> if no parameter was specified.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="methOrProp"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the parameter.</exception>
        #if CODE_ANALYSIS
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        #endif
        protected virtual IviCom.IviComParameter ResolveIviComParameterReference(IviCom.IviComParameter unresolvedParameter, IviCom.IviComMethodAndPropertyBase methOrProp)
        {
            IviCom.IviComParameter resolvedParameter = null;

            if (unresolvedParameter != null && Driver.IviCom != null)
            {
                if (methOrProp == null)
                    throw new ArgumentNullException(Resources.parentMethodOrPropertyIviComParameter);

                resolvedParameter = methOrProp.Parameters[unresolvedParameter.Name];

                if (resolvedParameter == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedComParameter, new object[] { unresolvedParameter.Name, methOrProp.Name }));
            }

            return resolvedParameter;
        }

        #endregion ResolveIviCom Reference Methods

        #region ResolveIviC Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-C parameter.
        /// </summary>
        /// <param name="unresolvedParameter">The unresolved IVI-C parameter.</param>
        /// <param name="func">The IVI-C function containing the parameter.</param>
        /// <returns>The IVI-C parameter or <see langword="null"/> if no parameter was specified.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="func"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the parameter.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        #endif
        protected virtual IviC.IviCFunctionParameter ResolveIviCFunctionParameterReference(IviC.IviCFunctionParameter unresolvedParameter, IviC.IviCFunction func)
        {
            IviC.IviCFunctionParameter resolvedParameter = null;

            if (unresolvedParameter != null && Driver.IviC != null)
            {
                if (func == null)
                    throw new ArgumentNullException(Resources.funcIviCFunction);

                resolvedParameter = func.Parameters[unresolvedParameter.Name];

                if (resolvedParameter == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedParameter, new object[] { unresolvedParameter.Name, func.Name }));
            }

            return resolvedParameter;
        }

        #endregion ResolveIviC Reference Methods

        #region ResolveIviCom Method and Property Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-COM method or a property based on its <see cref="IviCom.IviComMethodAndPropertyBase.Name"/> property.
        /// </summary>
        /// <param name="unresolvedMethOrProp">The unresolved IVI-COM method or property.</param>
        /// <returns>The IVI-COM method or property.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the method or property.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        #endif
        protected virtual IviCom.IviComMethodAndPropertyBase ResolveIviComMethodOrPropertyReference(IviCom.IviComMethodAndPropertyBase unresolvedMethOrProp)
        {
            IviCom.IviComMethodAndPropertyBase resolvedMethOrProp = null;

            if (unresolvedMethOrProp != null && Driver.IviCom != null)
            {
                resolvedMethOrProp = ResolveIviComMethodOrPropertyReference(unresolvedMethOrProp.Name);

                if (resolvedMethOrProp == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedMethodOrProp, unresolvedMethOrProp.Name));
            }

            return resolvedMethOrProp;
        }

        /// <summary>
        /// Resolves a reference to an IVI-COM property.  The property is located based on its <see cref="IviCom.IviComMethodAndPropertyBase.Name"/> property.
        /// </summary>
        /// <param name="unresolvedProp">The unresolved IVI-COM property.</param>
        /// <returns>The IVI-COM property.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the property.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        #endif
        protected virtual IviCom.IviComProperty ResolveIviComPropertyReference(IviCom.IviComProperty unresolvedProp)
        {
            IviCom.IviComProperty resolvedProp = null;

            if (unresolvedProp != null && Driver.IviCom != null)
            {
                IviCom.IviComMethodAndPropertyBase methOrProp = ResolveIviComMethodOrPropertyReference(unresolvedProp.Name);
                resolvedProp = methOrProp as IviCom.IviComProperty;

                if (resolvedProp == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedProp, unresolvedProp.Name));
            }

            return resolvedProp;
        }

        /// <summary>
        /// Resolves a reference to an IVI-COM method.  The method is located based on its <see cref="IviCom.IviComMethodAndPropertyBase.Name"/> property.
        /// </summary>
        /// <param name="unresolvedMeth">The unresolved IVI-COM method.</param>
        /// <returns>The IVI-COM method.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the method.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        #endif
        protected virtual IviCom.IviComMethod ResolveIviComMethodReference(IviCom.IviComMethod unresolvedMeth)
        {
            IviCom.IviComMethod resolvedMeth = null;

            if (unresolvedMeth != null && Driver.IviCom != null)
            {
                IviCom.IviComMethodAndPropertyBase methOrProp = ResolveIviComMethodOrPropertyReference(unresolvedMeth.Name);
                resolvedMeth = methOrProp as IviCom.IviComMethod;

                if (resolvedMeth == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedMethodOrProp, unresolvedMeth.Name));
            }

            return resolvedMeth;
        }

        /// <summary>
        /// Resolves a reference to an IVI-COM enumeration.  The enumeration is located based on its <see cref="IviCom.IviComEnum.Name"/> property.
        /// </summary>
        /// <param name="unresolvedEnm">The unresolved IVI-COM enumeration.</param>
        /// <returns>The IVI-COM enumeration.</returns>
        /// <exception cref="Serialization.XmlImportUnresolvedReferenceException">Unable to find the enumeration.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        #endif
        protected virtual IviCom.IviComEnum ResolveIviComEnumReference(IviCom.IviComEnum unresolvedEnm)
        {
            IviCom.IviComEnum resolvedEnm = null;

            if (unresolvedEnm != null)
            {
                string typeName;
                string enumName;
                ParseIviComFullTypeName(unresolvedEnm.Name, out typeName, out enumName);

                if (typeName.Length > 0 && enumName.Length > 0)
                {
                    IviCom.IviComTypeLibrary typeLib = Driver.IviComTypeCache.GetRequiredTypeLibrary(typeName);

                    if (typeLib != null)
                    {
                        if (typeLib.ErrorAndWarningCodesEnum != null && typeLib.ErrorAndWarningCodesEnum.Name == enumName)
                            resolvedEnm = typeLib.ErrorAndWarningCodesEnum;
                        else
                            resolvedEnm = typeLib.Enums[enumName];
                    }
                }

                if (resolvedEnm == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedEnm, unresolvedEnm.Name));
            }

            return resolvedEnm;
        }

        #endregion ResolveIviCom Method and Property Reference Methods

        #region ResolveIviC Enumeration Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-C type.  The type is located based on its <see cref="IviC.IviCType.Name"/> property.
        /// </summary>
        /// <param name="unresolvedType">The unresolved IVI-C type.</param>
        /// <returns>The IVI-C type.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the type.</exception>
        protected virtual IviC.IviCType ResolveIviCTypeReference(IviC.IviCType unresolvedType)
        {
            IviC.IviCType resolvedType = null;

            if (unresolvedType != null && Driver.IviC != null)
            {
                resolvedType = IviC.IviCPrimitiveType.LookupByName(unresolvedType.Name);

                if (resolvedType == null)
                    resolvedType = Driver.IviC.Library.Enums[unresolvedType.Name];

                if (resolvedType == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedType, unresolvedType.Name));
            }

            return resolvedType;
        }

        /// <summary>
        /// Resolves a reference to an IVI-C enumeration.  The enumeration is located based on its <see cref="IviC.IviCEnum.Name"/> property.
        /// </summary>
        /// <param name="unresolvedEnum">The unresolved IVI-C enumeration.</param>
        /// <returns>The IVI-C enumeration.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the enumeration.</exception>
        #if CODE_ANALYSIS
        [SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        #endif
        protected virtual IviC.IviCEnum ResolveIviCEnumReference(IviC.IviCEnum unresolvedEnum)
        {
            IviC.IviCEnum resolvedEnum = null;

            if (unresolvedEnum != null && Driver.IviC != null)
            {
                resolvedEnum = Driver.IviC.Library.Enums[unresolvedEnum.Name];

                if (resolvedEnum == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedEnum, unresolvedEnum.Name));
            }

            return resolvedEnum;
        }

        /// <summary>
        /// Resolves a reference to an IVI-C enumeration member.  The enumeration member is located based on its <see cref="IviC.IviCEnumMember.Name"/> property.
        /// </summary>
        /// <param name="unresolvedMember">The unresolved IVI-C enumeration member.</param>
        /// <param name="parentEnum">The IVI-C enumeration that contains the member.</param>
        /// <returns>The IVI-C enumeration member.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="parentEnum"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the enumeration member.</exception>
        protected virtual IviC.IviCEnumMember ResolveIviCEnumMemberReference(IviC.IviCEnumMember unresolvedMember, IviC.IviCEnum parentEnum)
        {
            IviC.IviCEnumMember resolvedMember = null;

            if (unresolvedMember != null && Driver.IviC != null)
            {
                if (parentEnum == null)
                    throw new ArgumentNullException(Resources.parentEnumIviCEnum);
                
                resolvedMember = parentEnum.Members[unresolvedMember.Name];

                if (resolvedMember == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedMember, unresolvedMember.Name));
            }

            return resolvedMember;
        }

        #endregion ResolveIviC Enumeration Reference Methods

        #region ResolveIviC Error and Warning Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-C error.  The error is located based on its <see cref="IviC.IviCError.Name"/> property.
        /// </summary>
        /// <param name="unresolvedError">The unresolved IVI-C error.</param>
        /// <returns>The IVI-C error.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the error.</exception>
        protected virtual IviC.IviCError ResolveIviCErrorReference(IviC.IviCError unresolvedError)
        {
            IviC.IviCError resolvedError = null;

            if (unresolvedError != null && Driver.IviC != null)
            {
                resolvedError = Driver.IviC.Library.Errors[unresolvedError.Name];

                if (resolvedError == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedErr, unresolvedError.Name));
            }

            return resolvedError;
        }

        /// <summary>
        /// Resolves a reference to an IVI-C warning.  The warning is located based on its <see cref="IviC.IviCWarning.Name"/> property.
        /// </summary>
        /// <param name="unresolvedWarning">The unresolved IVI-C warning.</param>
        /// <returns>The IVI-C warning.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the warning.</exception>
        protected virtual IviC.IviCWarning ResolveIviCWarningReference(IviC.IviCWarning unresolvedWarning)
        {
            IviC.IviCWarning resolvedWarning = null;

            if (unresolvedWarning != null && Driver.IviC != null)
            {
                resolvedWarning = Driver.IviC.Library.Warnings[unresolvedWarning.Name];

                if (resolvedWarning == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedWarn, unresolvedWarning.Name));
            }

            return resolvedWarning;
        }

        #endregion ResolveIviC Error and Warning Reference Methods

        #region ResolveIviC Node Reference Methods

        /// <summary>
        /// Resolves a reference to an IVI-C attribute.  The attribute is located based on its <see cref="IviC.IviCAttribute.Name"/> property.
        /// </summary>
        /// <param name="unresolvedAttr">The unresolved IVI-C attribute.</param>
        /// <returns>The IVI-C attribute.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the attribute.</exception>
        protected virtual IviC.IviCAttribute ResolveIviCAttributeReference(IviC.IviCAttribute unresolvedAttr)
        {
            IviC.IviCAttribute resolvedAttr = null;

            if (unresolvedAttr != null && Driver.IviC != null)
            {
                resolvedAttr = Driver.IviC.Library.FindAttributeByName(unresolvedAttr.Name, false);

                if (resolvedAttr == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedAttr, unresolvedAttr.Name));
            }

            return resolvedAttr;
        }

        /// <summary>
        /// Resolves a reference to an IVI-C function.  The function is located based on its <see cref="IviC.IviCFunction.Name"/> property.
        /// </summary>
        /// <param name="unresolvedFunc">The unresolved IVI-C function.</param>
        /// <returns>The IVI-C function.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the function.</exception>
        protected virtual IviC.IviCFunction ResolveIviCFunctionReference(IviC.IviCFunction unresolvedFunc)
        {
            IviC.IviCFunction resolvedFunc = null;

            if (unresolvedFunc != null && Driver.IviC != null)
            {
                resolvedFunc = Driver.IviC.Library.FindFunctionByName(unresolvedFunc.Name, false);

                if (resolvedFunc == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedFunc, unresolvedFunc.Name));
            }

            return resolvedFunc;
        }

        #endregion ResolveIviC Node Reference Methods

        #region ResolveRepeatedCapability Reference Method

        /// <summary>
        /// Resolves a reference to an IVI-specified repeated capability.  The repeated capability is located based on its <see cref="RepeatedCapability.Name"/> property.
        /// </summary>
        /// <param name="unresolvedRepCap">The unresolved IVI-specified repeated capability.</param>
        /// <returns>The IVI-specified repeated capability.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the repeated capability.</exception>
        protected virtual RepeatedCapability ResolveRepeatedCapabilityReference(RepeatedCapability unresolvedRepCap)
        {
            RepeatedCapability resolvedRepCap = null;

            if (unresolvedRepCap != null)
            {
                resolvedRepCap = Driver.RepeatedCapabilities[unresolvedRepCap.Name];

                if (resolvedRepCap == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedRepCap, unresolvedRepCap.Name));
            }

            return resolvedRepCap;
        }

        #endregion ResolveRepeatedCapability Reference Method

        #region ResolveSpecification Reference Method

        /// <summary>
        /// Resolves a reference to an IVI specification.  The specification is located based on its <see cref="IviSpecificationInfo.Name"/> property.
        /// </summary>
        /// <param name="unresolvedSpecInfo">The unresolved IVI specification.</param>
        /// <returns>The IVI specification.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the specification.</exception>
        protected virtual IviSpecificationInfo ResolveIviSpecificationReference(IviSpecificationInfo unresolvedSpecInfo)
        {
            IviSpecificationInfo resolvedSpecInfo = null;

            if (unresolvedSpecInfo != null)
            {
                foreach (IviInstrumentClassInfo instrClass in Driver.IviInstrumentClasses)
                {
                    if (instrClass.Name == unresolvedSpecInfo.Name)
                    {
                        resolvedSpecInfo = instrClass;
                        break;
                    }
                }

                if (Driver.Lxi.IviLxiSync != null && Driver.Lxi.IviLxiSync.Name == unresolvedSpecInfo.Name)
                    resolvedSpecInfo = Driver.Lxi.IviLxiSync;

                if (resolvedSpecInfo == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedSpec, unresolvedSpecInfo.Name));
            }

            return resolvedSpecInfo;
        }

        #endregion ResolveSpecification Reference Method

        #region ResolveCapabilityGroup Reference Method

        /// <summary>
        /// Resolves a reference to an IVI capability group.  The capability group is located based on its <see cref="CapabilityGroup.Name"/> property.
        /// </summary>
        /// <param name="unresolvedCapabilityGroup">The unresolved IVI capability group.</param>
        /// <returns>The IVI capability group.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the capability group.</exception>
        protected virtual CapabilityGroup ResolveCapabilityGroupReference(CapabilityGroup unresolvedCapabilityGroup)
        {
            CapabilityGroup resolvedSpecInfo = null;

            if (unresolvedCapabilityGroup != null)
            {
                foreach (IviInstrumentClassInfo instrClass in Driver.IviInstrumentClasses)
                {
                    resolvedSpecInfo = instrClass.CapabilityGroups[unresolvedCapabilityGroup.Name];

                    if (resolvedSpecInfo != null)
                        break;
                }

                if (resolvedSpecInfo == null && Driver.Lxi != null && Driver.Lxi.IviLxiSync != null)
                    resolvedSpecInfo = Driver.Lxi.IviLxiSync.CapabilityGroups[unresolvedCapabilityGroup.Name];

                if (resolvedSpecInfo == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedCapabilityGroup, unresolvedCapabilityGroup.Name));
            }

            return resolvedSpecInfo;
        }

        /// <summary>
        /// Resolves a reference to an IVI-COM enumeration member.  The member is located based on its <see cref="IviCom.IviComEnumMember.Name"/> property.
        /// </summary>
        /// <param name="unresolvedMember">The unresolved IVI-COM enumeration member.</param>
        /// <param name="parentEnum">The IVI-COM enumeration that contains the member.</param>
        /// <returns>The IVI-COM enumeration member.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Unable to find the member.</exception>
        protected virtual IviCom.IviComEnumMember ResolveIviComEnumMemberReference(IviCom.IviComEnumMember unresolvedMember, IviCom.IviComEnum parentEnum)
        {
            IviCom.IviComEnumMember resolvedMember = null;

            if (unresolvedMember != null && Driver.IviCom != null)
            {
                string typeName;
                string enumName;
                string memberName;

                int dotIndex = unresolvedMember.Name.IndexOf('.');

                if (dotIndex >= 0)
                {
                    ParseIviComFullTypeMemberName(unresolvedMember.Name, out typeName, out enumName, out memberName);

                    IviCom.IviComTypeLibrary typeLib = Driver.IviComTypeCache.GetRequiredTypeLibrary(typeName);

                    if (typeLib != null)
                    {
                        parentEnum = null;

                        if (typeLib.ErrorAndWarningCodesEnum != null && typeLib.ErrorAndWarningCodesEnum.Name == enumName)
                            parentEnum = typeLib.ErrorAndWarningCodesEnum;
                        else
                            parentEnum = typeLib.Enums[enumName];
                    }
                }
                else
                {
                    memberName = unresolvedMember.Name;
                }

                if (parentEnum != null)
                    resolvedMember = parentEnum.Members[memberName];

                if (resolvedMember == null)
                    throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.unresolvedComEnumMember, unresolvedMember.Name));
            }

            return resolvedMember;
        }

        #endregion ResolveIviCom Enumeration Reference Methods

        #endregion ResolveReference Methods

        #endregion Protected Methods
    }
}

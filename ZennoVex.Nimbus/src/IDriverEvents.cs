using System;
using System.Collections.Generic;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Receives change notifications from the driver object model, grouped into general, IVI.NET,
    /// IVI-COM and IVI-C members.
    /// </summary>
    public interface IDriverEvents
    {
        /// <summary>
        /// Marks the start of a batch of changes. TransactionCompleted ends it.
        /// </summary>
        void TransactionStarted();
        /// <summary>
        /// aborted is true when the batch ended without being committed.
        /// </summary>
        void TransactionCompleted(bool aborted);
        /// <summary>
        /// Raised after the whole driver has been reloaded. Listeners should rebuild all cached
        /// state.
        /// </summary>
        void Reloaded(DriverBase driver);
        /// <summary>
        /// The previous name is passed because the driver already carries the new one.
        /// </summary>
        void DriverNameChanged(DriverBase driver, string oldName);
        void DriverVendorChanged();
        void IviCEnabledChanged(bool enabled);
        void IviCPrefixChanged(string prefix);
        void InstrumentClassAdded(InstrumentClassInfo instrClass);
        void InstrumentClassRemoved(InstrumentClassInfo instrClass);
        /// <summary>
        /// Receives the old flag set. The new set is read from the driver.
        /// </summary>
        void LxiCapabilitiesChanged(LxiCapabilities oldCapabilities);
        void InstrumentFamilyAdded(InstrumentFamily family);
        void InstrumentFamilyRemoved(InstrumentFamily family);
        /// <summary>
        /// Receives the old family name. The family object already holds the new one.
        /// </summary>
        void InstrumentFamilyNameChanged(InstrumentFamily family, string oldFamilyName);
        void InstrumentModelAdded(string model);
        void InstrumentModelRemoved(string model);
        /// <summary>
        /// Models are plain strings, so both the old and the new name are passed.
        /// </summary>
        void InstrumentModelNameChanged(string oldModel, string newModel);
        void DefaultInstrumentModelChanged();
        void RepeatedCapabilityAdded(RepeatedCapability repCap);
        void RepeatedCapabilityRemoved(RepeatedCapability repCap);
        void RepeatedCapabilityNameChanged(RepeatedCapability repCap);
        void RepeatedCapabilityDescriptionChanged(RepeatedCapability repCap);
        void RepeatedCapabilityParentChanged(RepeatedCapability repCap);
        void RepeatedCapabilityInfoChanged(RepeatedCapability repCap);
        /// <summary>
        /// field is one of the CustomFieldType keys.
        /// </summary>
        void HelpCustomFieldChanged(Entity entity, string @field);
        void HelpSummaryChanged(Entity entity);
        void GenerateSimulationCodeChanged(bool enabled);

        /// <summary>
        /// Each driver flavour has its own version notification.
        /// </summary>
        void IviNetDriverVersionChanged(Version version);
        void IviNetAssemblyNameChanged(IviNetAssembly asm);
        void IviNetAssemblyFileNameChanged(IviNetAssembly asm);
        void IviNetAssemblyNamespaceChanged(IviNetAssembly asm);
        void IviNetAssemblyReferenceAdded(IviNetAssembly asm);
        void IviNetAssemblyReferenceRemoved(IviNetAssembly asm);
        void IviNetTypeAdded(IviNetType type);
        void IviNetTypeRemoved(IviNetType type);
        void IviNetTypeNameChanged(IviNetType type);
        void IviNetTypePublishedChanged(IviNetType type);
        void IviNetTypeGenericParametersAdded(IviNetType type);
        void IviNetTypeGenericParametersRemoved(IviNetType type);
        /// <summary>
        /// Only the parameters that were renamed are listed, not all of them.
        /// </summary>
        void IviNetTypeGenericParameterNamesChanged(IviNetType type, IList<IviNetGenericParameter> renamedParams);
        void IviNetTypeGenericParameterOrderChanged(IviNetType type);
        void IviNetTypeInfoChanged(IviNetType type);
        /// <summary>
        /// The container is passed because one base interface can be shared by several types.
        /// </summary>
        void IviNetBaseInterfaceAdded(IviNetTypeMemberContainer type, IviNetInterface baseIntf);
        void IviNetBaseInterfaceRemoved(IviNetTypeMemberContainer type, IviNetInterface baseIntf);
        void IviNetBaseClassChanged(IviNetClass cls);
        void IviNetEnumAssociationChanged(IviNetEnum enm);
        void IviNetEnumMemberAdded(IviNetEnumMember member);
        void IviNetEnumMemberRemoved(IviNetEnumMember member);
        void IviNetEnumMemberNameChanged(IviNetEnumMember member);
        void IviNetEnumMemberValueChanged(IviNetEnumMember member);
        void IviNetEnumMemberPositionChanged(IviNetEnumMember member);
        void IviNetEnumMemberAssociationChanged(IviNetEnumMember member);
        void IviNetEnumMemberInfoChanged(IviNetEnumMember member);
        void IviNetMethodAdded(IviNetMethod meth);
        void IviNetMethodRemoved(IviNetMethod meth);
        void IviNetMethodNameChanged(IviNetMethod meth);
        void IviNetMethodReturnTypeChanged(IviNetMethod meth);
        void IviNetMethodGenericParametersAdded(IviNetMethod meth);
        void IviNetMethodGenericParametersRemoved(IviNetMethod meth);
        void IviNetMethodGenericParameterNamesChanged(IviNetMethod meth);
        void IviNetMethodGenericParameterOrderChanged(IviNetMethod meth);
        void IviNetMethodAssociationChanged(IviNetMethod meth);
        void IviNetMethodInfoChanged(IviNetMethod meth);
        void IviNetParameterAdded(IviNetParameter param);
        void IviNetParameterRemoved(IviNetParameter param);
        void IviNetParameterNameChanged(IviNetParameter param);
        void IviNetParameterTypeChanged(IviNetParameter param);
        void IviNetParameterDirectionChanged(IviNetParameter param);
        void IviNetParameterMoved(IviNetParameter param);
        void IviNetParameterInfoChanged(IviNetParameter param);
        void IviNetPropertyAdded(IviNetProperty prop);
        void IviNetPropertyRemoved(IviNetProperty prop);
        void IviNetPropertyNameChanged(IviNetProperty prop);
        void IviNetPropertyTypeChanged(IviNetProperty prop);
        void IviNetPropertyAccessChanged(IviNetProperty prop);
        void IviNetPropertyAssociationChanged(IviNetProperty prop);
        void IviNetPropertyInfoChanged(IviNetProperty prop);
        void IviNetEventAdded(IviNetEvent evt);
        void IviNetEventRemoved(IviNetEvent evt);
        void IviNetEventNameChanged(IviNetEvent evt);
        void IviNetEventTypeChanged(IviNetEvent evt);
        void IviNetEventAccessChanged(IviNetEvent evt);
        void IviNetEventAssociationChanged(IviNetEvent evt);
        void IviNetEventInfoChanged(IviNetEvent evt);

        /// <summary>
        /// The IVI-COM notifications start here.
        /// </summary>
        void IviComDriverVersionChanged(Version version);
        void IviComTypeLibraryAdded(IviComTypeLibrary typeLib);
        void IviComTypeLibraryRemoved(IviComTypeLibrary typeLib);
        void IviComClassAdded(IviComClass cls);
        void IviComClassRemoved(IviComClass cls);
        void IviComClassNameChanged(IviComClass cls);
        void IviComInterfaceAdded(IviComInterface intf);
        void IviComInterfaceRemoved(IviComInterface intf);
        void IviComInterfaceNameChanged(IviComInterface intf);
        void IviComInterfacePublishedChanged(IviComInterface intf);
        void IviComInterfaceInfoChanged(IviComInterface intf);
        void IviComEnumAdded(IviComEnum enm);
        void IviComEnumRemoved(IviComEnum enm);
        void IviComEnumNameChanged(IviComEnum enm);
        void IviComEnumAssociationChanged(IviComEnum enm);
        void IviComEnumInfoChanged(IviComEnum enm);
        void IviComEnumMemberAdded(IviComEnumMember member);
        void IviComEnumMemberRemoved(IviComEnumMember member);
        void IviComEnumMemberNameChanged(IviComEnumMember member);
        void IviComEnumMemberValueChanged(IviComEnumMember member);
        void IviComEnumMemberPositionChanged(IviComEnumMember member);
        void IviComEnumMemberAssociationChanged(IviComEnumMember member);
        void IviComEnumMemberInfoChanged(IviComEnumMember member);
        /// <summary>
        /// IVI-COM errors are represented as enum members, so they share a type with ordinary
        /// members.
        /// </summary>
        void IviComErrorAdded(IviComEnumMember member);
        void IviComErrorRemoved(IviComEnumMember member);
        void IviComErrorNameChanged(IviComEnumMember member);
        void IviComErrorCodeOffsetChanged(IviComEnumMember member);
        void IviComErrorAssociationChanged(IviComEnumMember member);
        void IviComErrorInfoChanged(IviComEnumMember member);
        void IviComMethodAdded(IviComMethod meth);
        void IviComMethodRemoved(IviComMethod meth);
        void IviComMethodNameChanged(IviComMethod meth);
        void IviComMethodReturnTypeChanged(IviComMethod meth);
        /// <summary>
        /// Passes both interfaces, because the method object already belongs to the target
        /// interface.
        /// </summary>
        void IviComMethodMoved(IviComMethod meth, IviComInterface sourceIntf, IviComInterface targetIntf);
        void IviComMethodAssociationChanged(IviComMethod meth);
        void IviComMethodInfoChanged(IviComMethod meth);
        void IviComParameterAdded(IviComParameter param);
        void IviComParameterRemoved(IviComParameter param);
        void IviComParameterNameChanged(IviComParameter param);
        void IviComParameterTypeChanged(IviComParameter param);
        void IviComParameterDirectionChanged(IviComParameter param);
        void IviComParameterMoved(IviComParameter param);
        void IviComParameterInfoChanged(IviComParameter param);
        void IviComPropertyAdded(IviComProperty prop);
        void IviComPropertyRemoved(IviComProperty prop);
        void IviComPropertyNameChanged(IviComProperty prop);
        void IviComPropertyTypeChanged(IviComProperty prop);
        void IviComPropertyAccessChanged(IviComProperty prop);
        /// <summary>
        /// Passes both interfaces, as with method moves.
        /// </summary>
        void IviComPropertyMoved(IviComProperty prop, IviComInterface sourceIntf, IviComInterface targetIntf);
        void IviComPropertyAssociationChanged(IviComProperty prop);
        void IviComPropertyInfoChanged(IviComProperty prop);
        /// <summary>
        /// IVI-COM warnings are enum members as well, like errors.
        /// </summary>
        void IviComWarningAdded(IviComEnumMember member);
        void IviComWarningRemoved(IviComEnumMember member);
        void IviComWarningNameChanged(IviComEnumMember member);
        void IviComWarningCodeOffsetChanged(IviComEnumMember member);
        void IviComWarningInfoChanged(IviComEnumMember member);
        void IviComWarningAssociationChanged(IviComEnumMember member);

        /// <summary>
        /// The IVI-C notifications start here.
        /// </summary>
        void IviCDriverVersionChanged(Version version);
        void IviCAttributeAdded(IviCAttribute attr);
        void IviCAttributeRemoved(IviCAttribute attr);
        void IviCAttributeNameChanged(IviCAttribute attr);
        void IviCAttributeDisplayNameChanged(IviCAttribute attr);
        void IviCAttributeLocationChanged(IviCAttribute attr);
        void IviCAttributeTypeChanged(IviCAttribute attr);
        void IviCAttributeAccessChanged(IviCAttribute attr);
        void IviCAttributePublishedChanged(IviCAttribute attr);
        void IviCAttributeInfoChanged(IviCAttribute attr);
        void IviCAttributeAssociationChanged(IviCAttribute attr);
        /// <summary>
        /// Excluded notifications exist only for IVI-C entities.
        /// </summary>
        void IviCAttributeExcludedChanged(IviCAttribute attr);
        /// <summary>
        /// Branches are nodes that group attributes in the IVI-C hierarchy.
        /// </summary>
        void IviCBranchAdded(IviCBranchNode branch);
        void IviCBranchRemoved(IviCBranchNode branch);
        void IviCBranchDisplayNameChanged(IviCBranchNode branch);
        void IviCBranchLocationChanged(IviCBranchNode branch);
        void IviCBranchInfoChanged(IviCBranchNode branch);
        void IviCEnumAdded(IviCEnum enm);
        void IviCEnumRemoved(IviCEnum enm);
        void IviCEnumNameChanged(IviCEnum enm);
        void IviCEnumInfoChanged(IviCEnum enm);
        void IviCEnumAssociationChanged(IviCEnum enm);
        void IviCEnumMemberAdded(IviCEnumMember member);
        void IviCEnumMemberRemoved(IviCEnumMember member);
        void IviCEnumMemberNameChanged(IviCEnumMember member);
        void IviCEnumMemberValueChanged(IviCEnumMember member);
        void IviCEnumMemberDisplayNameChanged(IviCEnumMember member);
        void IviCEnumMemberPositionChanged(IviCEnumMember member);
        void IviCEnumMemberInfoChanged(IviCEnumMember member);
        void IviCEnumMemberAssociationChanged(IviCEnumMember member);
        void IviCEnumMemberExcludedChanged(IviCEnumMember member);
        void IviCErrorAdded(IviCError err);
        void IviCErrorRemoved(IviCError err);
        void IviCErrorNameChanged(IviCError err);
        void IviCErrorCodeOffsetChanged(IviCError err);
        void IviCErrorInfoChanged(IviCError err);
        void IviCErrorAssociationChanged(IviCError err);
        void IviCErrorExcludedChanged(IviCError err);
        void IviCFunctionAdded(IviCFunction func);
        void IviCFunctionRemoved(IviCFunction func);
        void IviCFunctionNameChanged(IviCFunction func);
        void IviCFunctionDisplayNameChanged(IviCFunction func);
        void IviCFunctionLocationChanged(IviCFunction func);
        void IviCFunctionPublishedChanged(IviCFunction func);
        void IviCFunctionInfoChanged(IviCFunction func);
        void IviCFunctionAssociationChanged(IviCFunction func);
        void IviCFunctionExcludedChanged(IviCFunction func);
        void IviCFunctionParameterAdded(IviCFunctionParameter param);
        void IviCFunctionParameterRemoved(IviCFunctionParameter param);
        void IviCFunctionParameterNameChanged(IviCFunctionParameter param);
        void IviCFunctionParameterTypeChanged(IviCFunctionParameter param);
        void IviCFunctionParameterDirectionChanged(IviCFunctionParameter param);
        void IviCFunctionParameterMoved(IviCFunctionParameter param);
        void IviCFunctionParameterInfoChanged(IviCFunctionParameter param);
        void IviCWarningAdded(IviCWarning warn);
        void IviCWarningRemoved(IviCWarning warn);
        void IviCWarningNameChanged(IviCWarning warn);
        void IviCWarningCodeOffsetChanged(IviCWarning warn);
        void IviCWarningInfoChanged(IviCWarning warn);
        void IviCWarningAssociationChanged(IviCWarning warn);
        void IviCWarningExcludedChanged(IviCWarning warn);
    }
}

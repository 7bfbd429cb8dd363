/*
 * Declares a contract that groups property sources and is realized by property value owners.
 * Realizations are IContractRealizationData links to an IPropertyValueOwnerData, reached through
 * ContractRealizer and its Ensure/Get/Remove trio; each link holds RealizedContract and
 * ContractRealizer as its two ends.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IContractData'.
/// </summary>
public interface IContractData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
IOwnerScopeData, IScopeData, ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySources { get; }

    public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData { get; }

    public ICoreObjectWrapperCollection<IPropertyValueOwnerData> ContractRealizer { get; }

    public IContractRealizationData EnsureRoleContractRealizer(IPropertyValueOwnerData obj);

    public IContractRealizationData GetRoleContractRealizer(IPropertyValueOwnerData obj);

    public bool RemoveRoleContractRealizer(IPropertyValueOwnerData obj);

    /// <summary>
    /// Read-only collection of ISimpleConditionData connected to this contract.
    /// </summary>
    public ICoreObjectWrapperCollection<ISimpleConditionData> InSearchCondition { get; }

    public ICoreObjectWrapperCollection<IPropertySourceData> PropertySources { get; }
}

/*
 * Declares the record tying one contract property source and one property value owner to a
 * property value and an IUniqueContractPropertyValueData; IContractPropertySourceData returns it
 * from EnsureRolePropValueOwner and GetRolePropValueOwner.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IContractPropValueData'.
/// </summary>
public interface IContractPropValueData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public IContractPropertySourceData ContractPropertySource { get; set; }

    public IPropValueData PropValue { get; set; }

    public IPropertyValueOwnerData PropValueOwner { get; set; }

    public IUniqueContractPropertyValueData UniqueValue { get; set; }
}

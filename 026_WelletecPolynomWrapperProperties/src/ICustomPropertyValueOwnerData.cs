/*
 * Declares an owner that holds property values directly, one per property definition, through
 * IDirectPropValueData link records.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'ICustomPropertyValueOwnerData'.
/// </summary>
public interface ICustomPropertyValueOwnerData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData { get; }

    public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef { get; }

    /// <summary>
    /// Ensure and Get are keyed by the property definition and return the IDirectPropValueData
    /// link, whose DirectOwner is typed as this interface; Remove returns a bool.
    /// </summary>
    public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj);

    public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj);

    public bool RemoveRolePropDef(IPropertyDefinitionData obj);
}

/*
 * Declares the record linking a custom property value owner, a property definition, a property
 * value and a measure unit from the Measurements namespace.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDirectPropValueData'.
/// </summary>
public interface IDirectPropValueData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
ICoreObject, Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    public ICustomPropertyValueOwnerData DirectOwner { get; set; }

    public Welletec.Polynom.Wrapper.Measurements.IMeasureUnitData MeasureUnit { get; set; }

    public IPropertyDefinitionData PropDef { get; set; }

    public IPropValueData PropValue { get; set; }
}

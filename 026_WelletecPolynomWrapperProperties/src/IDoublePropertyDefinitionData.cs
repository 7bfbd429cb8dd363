/*
 * Declares a property definition for double values that inherits the full definition contract,
 * including cataloging, codes, names, siblings and conflicts, and adds only a measure entity. That
 * entity comes from the Measurements wrapper namespace, like the measure units on
 * IDirectPropValueData and IContractPropertySourceData.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

/// <summary>
/// Public interface for 'IDoublePropertyDefinitionData'.
/// </summary>
public interface IDoublePropertyDefinitionData : System.IEquatable<Welletec.Polynom.Engine.Common.Interfaces.IIdentificable>, 
IPropertyQualifierData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IPropertyDefinitionData, ICatalogedDefinitionData, 
IDefinitionData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, 
Welletec.Polynom.Wrapper.Common.IHavingSiblingsData, Welletec.Polynom.Wrapper.Common.IPersistentPublisherData, 
Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IStringAttributeOwnerData, 
Welletec.Polynom.Wrapper.Common.Extensions.IAbleToHaveConflictData, ICoreObject, 
Welletec.Polynom.Engine.Core.Interfaces.IAccessControlObject
{        
    /// <summary>
    /// A single settable reference rather than a collection, so each definition holds one measure
    /// entity at a time.
    /// </summary>
    public Welletec.Polynom.Wrapper.Measurements.IMeasureEntityData MeasureEntity { get; set; }
}

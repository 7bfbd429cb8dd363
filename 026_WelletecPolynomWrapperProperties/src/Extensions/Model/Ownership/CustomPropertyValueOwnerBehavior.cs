/*
 * Supplies shared property-value behavior for an owner object and works on the owner's stored data
 * through the properties registry. The direct property values and property definitions collections
 * are stored-collection members held by weak reference and obtained through the members factory on
 * each access. AssignPropertyValue creates a property for the not-linked qualifier of a contract
 * and definition, resolves a measure unit for double proxies, assigns the proxy and returns the
 * resulting value. The role property-definition methods pass the definition's data on to the
 * owner's data and wrap any direct value that comes back.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public abstract class CustomPropertyValueOwnerBehavior : ICustomPropertyValueOwnerBehavior
{
    private readonly IPropertyValueOwner _propertyValueOwner;
    private readonly IPropertiesModelRegistry _registry;

    protected CustomPropertyValueOwnerBehavior(IPropertyValueOwner propertyValueOwner, IPropertiesModelRegistry registry)
    {
        _propertyValueOwner = propertyValueOwner;
        _registry = registry;
        _membersFactory = _registry.CommonModelRegistry.MembersFactory;
    }

    private WeakReference<IStoredCollectionMember<IDirectPropValue>> _directPropValueDataMember;
    private WeakReference<IStoredCollectionMember<IPropertyDefinition>> _propDefMember;

    private readonly Polynom.Wrapper.Common.Extensions.Model.Members.IMembersFactory _membersFactory;

    public IModelCollection<IDirectPropValue> DirectPropValueData => 
        _membersFactory.EnsureStoredCollectionMember(ref _directPropValueDataMember, _propertyValueOwner.Data.DirectPropValueData, 
          this, nameof(DirectPropValueData)).Collection;

    /// <summary>
    /// Events are suppressed while the property is created (DefaultNoEvents). Proxies that are not
    /// double proxies are assigned with a null unit; for a double proxy the unit is looked up by id
    /// in the registry and cast, so the id must name a measure unit.
    /// </summary>
    public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, Contracts.IContract contract,
        IPropertyValueProxy proxy)
    {
        var property = _registry.OwnershipPackageRegistry.CreateProperty(_propertyValueOwner,
            _registry.OwnershipPackageRegistry.DetectNotLinkedPropertyQualifier(contract, propertyDefinition),
            OwnerProperties.OwnerPropertyOptions.DefaultNoEvents);
        IMeasureUnit measureUnit = null;

        if (proxy is DoublePropertyValueProxy doublePropertyValueProxy)
        {
            measureUnit = (IMeasureUnit)_registry.GetObject(doublePropertyValueProxy.MeasureUnitId);
        }

        property.Assign(proxy, measureUnit);
        return property.Value;
    }

    public IModelCollection<IPropertyDefinition> PropDef =>
        _membersFactory.EnsureStoredCollectionMember(ref _propDefMember, _propertyValueOwner.Data.PropDef, 
            this, nameof(PropDef)).Collection;

    public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
    {
        return _registry.OwnershipPackageRegistry.ModelObjectsFactory.
          CreateDirectPropValue(_propertyValueOwner.Data.EnsureRolePropDef(obj?.Data));
    }

    public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
    {
        return _registry.OwnershipPackageRegistry.ModelObjectsFactory.
            CreateDirectPropValue(_propertyValueOwner.Data.GetRolePropDef(obj?.Data));
    }

    /// <summary>
    /// Returns the owner data's result; a null definition is passed on as null data.
    /// </summary>
    public bool RemoveRolePropDef(IPropertyDefinition obj)
    {
        return _propertyValueOwner.Data.RemoveRolePropDef(obj?.Data);
    }
}

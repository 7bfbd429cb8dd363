/*
 * Wraps a data record that ties a property value to its direct owner, its property definition and
 * its measure unit. Each getter builds a model object from the stored data through the registry's
 * factories. Each setter stores the assigned object's Data, or null. Data change notifications are
 * turned into property-change events for the wrapper's own property names.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public class DirectPropValue : ModelObject, IDirectPropValue
{
    private readonly IPropertiesModelRegistry _registry;

    public DirectPropValue(IDirectPropValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        // Kept so the getters can turn stored data back into model objects through the registry's
        // factories.
        _registry = registry;
    }

    /// <summary>
    /// The cast cannot fail, because the constructor only accepts IDirectPropValueData.
    /// </summary>
    public new IDirectPropValueData Data => (IDirectPropValueData)base.Data;

    public IPropertyValueOwner DirectOwner
    {
        get { return (IPropertyValueOwner)_registry.ModelObjectsFactory.Create(Data.DirectOwner); }
        // Assigning null clears the stored owner instead of throwing.
        set { Data.DirectOwner = value?.Data; }
    }

    public IMeasureUnit MeasureUnit
    {
        get { return _registry.MeasurementsModelRegistry.ModelObjectsFactory.CreateMeasureUnit(Data.MeasureUnit); }
        set { Data.MeasureUnit = value?.Data; }
    }

    public IPropertyDefinition PropDef
    {
        get { return (IPropertyDefinition)_registry.ModelObjectsFactory.Create(Data.PropDef); }
        set { Data.PropDef = value?.Data; }
    }

    public IPropertyValue PropertyValue
    {
        get { return (IPropertyValue)_registry.ModelObjectsFactory.Create(Data.PropValue); }
        set { Data.PropValue = value?.Data; }
    }

    public void Delete()
    {
        Data.PrivateDelete();
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        // The base class handles its own members first, so this switch only adds the four link
        // properties.
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case nameof(DirectOwner):
                OnPropertyChanged(nameof(DirectOwner));
                break;
            case nameof(MeasureUnit):
                OnPropertyChanged(nameof(MeasureUnit));
                break;
            case nameof(PropDef):
                OnPropertyChanged(nameof(PropDef));
                break;
            // The data member is named PropValue but the wrapper exposes PropertyValue, so nameof
            // cannot be used here and a literal is matched instead.
            case "PropValue":
                OnPropertyChanged(nameof(PropertyValue));
                break;
        }
    }

    /// <summary>
    /// Only table property values are notified before removal; for any other value type this does
    /// nothing.
    /// </summary>
    public void PrepareDelete()
    {
        if(PropertyValue is ITablePropertyValue tablePropertyValue)
            tablePropertyValue.OnAssignedPropValueDeleted();
    }
}

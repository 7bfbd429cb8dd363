/*
 * Base for items of a simple row definition, each holding a non-null string Value stored in the
 * wrapped data object. Setting Value writes through to the data and then has the subclass refresh
 * its value hashes. A member-changed event for Value is re-raised as a property change.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.Exceptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;

public abstract class SimpleRowPropertyDefinitionItem : RowPropertyDefinitionItem, ISimpleRowPropertyDefinitionItem
{
    protected SimpleRowPropertyDefinitionItem(ISimpleRowPropertyDefinitionItemData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    protected new abstract ISimpleRowPropertyDefinition SimpleRowPropertyDefinition { get; }
    public new ISimpleRowPropertyDefinitionItemData Data => (ISimpleRowPropertyDefinitionItemData)base.Data;
    ISimpleRowPropertyDefinition ISimpleRowPropertyDefinitionItem.PropertyDefinition => SimpleRowPropertyDefinition;

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        if (memberName == nameof(Value))
            OnPropertyChanged(nameof(Value));
    }

    public string Value
    {
        get { return Data.Value; }
        set
        {
            // Null is rejected before the data is touched, so a failed set keeps the previous
            // value and hashes.
            if (value == null)
                throw new EnumItemCannotHaveNullValueException(StringResources.CannotHaveNullValueException);
            
            Data.Value = value;
            // Runs after the write so the hashes reflect the new value.
            UpdateValuesHashes();
        }
    }


    protected abstract void UpdateValuesHashes();
}

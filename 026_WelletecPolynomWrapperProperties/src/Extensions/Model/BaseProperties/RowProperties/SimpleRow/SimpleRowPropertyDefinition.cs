/*
 * Base for row property definitions whose items carry a string value. Subclasses supply the item
 * collection and the id-taking AddItem, and this class adds lookup by value and an overload that
 * generates the id.
 */
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using System;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;

public abstract class SimpleRowPropertyDefinition : RowPropertyDefinition, ISimpleRowPropertyDefinition
{
    protected SimpleRowPropertyDefinition(ISimpleRowPropertyDefinitionData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    public new ISimpleRowPropertyDefinitionData Data => (ISimpleRowPropertyDefinitionData)base.Data;

    protected abstract IModelCollection<ISimpleRowPropertyDefinitionItem> SimpleRowPropertyDefinitionItems { get; }
    IModelCollection<ISimpleRowPropertyDefinitionItem> ISimpleRowPropertyDefinition.Items => SimpleRowPropertyDefinitionItems;
    public ISimpleRowPropertyDefinitionItem FindItem(string value)
    {
        var items = SimpleRowPropertyDefinitionItems;
        // Returns the first item whose Value matches by ordinal, case-sensitive string equality,
        // so among duplicates the earliest wins. An empty collection or no match gives null.
        return items.Any() ? items.FirstOrDefault(item => item.Value == value) : null;
    }

    public ISimpleRowPropertyDefinitionItem AddItem(string item)
    {
        // Delegates to the abstract overload with a fresh id from CombGuidHelper.
        return AddItem(CombGuidHelper.NewGuid(), item);
    }

    public abstract ISimpleRowPropertyDefinitionItem AddItem(Guid id, string item);
}

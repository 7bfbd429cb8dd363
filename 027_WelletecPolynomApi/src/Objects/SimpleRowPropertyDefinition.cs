/*
 * Serves as the base for property definitions whose items are plain strings. The items are listed
 * as a managed collection, searched by Value, and added or removed through server calls.
 */
namespace Welletec.Polynom.Api.Objects;

using System.Linq;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

internal abstract class SimpleRowPropertyDefinition : RowPropertyDefinition, ISimpleRowPropertyDefinition
{
    private ManagedApiCollection? _items;

    protected SimpleRowPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IApiReadOnlyCollection<ISimpleRowPropertyDefinitionItem> Items => EnsureManagedCollection<ISimpleRowPropertyDefinitionItem>(Meta.SimpleRowPropertyDefinition.Items, ref _items)!;

    public bool Contains(string item)
    {
        // The collection must also be an IQueryable or the cast throws, and an item matches when
        // its Value equals the argument.
        return ((IQueryable<ISimpleRowPropertyDefinitionItem>)Items).Any(t => t.Value == item);
    }

    public ISimpleRowPropertyDefinitionItem AddItem(string item)
    {
        return ProxyClient.Execute<ISimpleRowPropertyDefinitionItem, ISimpleRowPropertyDefinition>(this, Meta.SimpleRowPropertyDefinition.AddItemByItem, [item])!;
    }

    public bool RemoveItem(string item)
    {
        // The bool is whatever the server returns for the removal.
        return ProxyClient.Execute<bool, ISimpleRowPropertyDefinition>(this, Meta.SimpleRowPropertyDefinition.RemoveItemByItem, [item]);
    }
}

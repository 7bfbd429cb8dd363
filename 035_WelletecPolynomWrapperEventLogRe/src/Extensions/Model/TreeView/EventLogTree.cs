/*
 * Virtual tree over the event-log root that supplies its own iterator and filter and picks display
 * text per node type.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView;

public class EventLogTree : CommonTree
{
    /// <summary>
    /// The root node is the registry's EventLogRoot; the filter receives this tree while it is
    /// still being constructed.
    /// </summary>
    public EventLogTree(IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry propertiesModelRegistry) : base(registry, subscriptionsManager, registry.EventLogRoot, registry.TicketsModelRegistry.CommonModelRegistry.ObjectIdGenerator, "EventLogTree")
    {
        Iterator = new EventLogTreeIterator(registry);
        EventLogFilter = new EventLogTreeFilter(registry, this, propertiesModelRegistry);
    }

    public override ITreeIterator Iterator { get; }

    public override CoreVirtualTreeFilter CoreFilter => EventLogFilter;

    public EventLogTreeFilter EventLogFilter { get; }

    /// <summary>
    /// Records show their message and transaction groups their name; other objects, such as groups
    /// that are not transactions, fall through to the base text.
    /// </summary>
    public override string GetDisplayValue(object @object)
    {
        switch (@object)
        {
            case IEventRecord record:
                return record.Message;

            case ITransactionRecordsGroup recordsGroup:
                return recordsGroup.Name;

            case IEventLogRoot root:
                return StringResources.Root;

            default:
                return base.GetDisplayValue(@object);
        }
    }
}

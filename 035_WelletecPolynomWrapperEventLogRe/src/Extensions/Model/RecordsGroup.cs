/*
 * Base for event-log groups: keeps the registry and exposes two stored collections, Children and
 * EventRecords, whose member objects come from the members factory and are remembered only through
 * weak references. Update refreshes whichever of those collections still exists.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

public abstract class RecordsGroup : ModelObject, IRecordsGroup
{
    protected readonly IEventLogRecordsModelRegistry Registry;

    /// <summary>
    /// Passed by ref to EnsureStoredCollectionMember, which can reuse the live member or store a
    /// new one; the weak reference does not keep the member alive.
    /// </summary>
    private WeakReference<IStoredCollectionMember<ITimedRecordsGroup>> _childrenMember;
    private WeakReference<IStoredCollectionMember<IEventRecord>> _eventRecordsMember;

    protected IMembersFactory MembersFactory => Registry.MembersFactory;

    protected RecordsGroup(IRecordsGroupData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
    {
        Registry = registry;
    }

    public new IRecordsGroupData Data => (IRecordsGroupData) base.Data;

    public IModelCollection<ITimedRecordsGroup> Children => MembersFactory.EnsureStoredCollectionMember<ITimedRecordsGroupData, ITimedRecordsGroup>(ref _childrenMember, Data.Children, this, "Children").Collection;

    public IModelCollection<IEventRecord> EventRecords => MembersFactory.EnsureStoredCollectionMember<IEventRecordData, IEventRecord>(ref _eventRecordsMember, Data.EventRecords, this, "EventRecords").Collection;

    /// <summary>
    /// A field that is still null or whose target has been collected is skipped, so only
    /// collections read earlier and still alive are refreshed.
    /// </summary>
    public virtual void Update()
    {
        if (_childrenMember is { } childrenMember
            && childrenMember.TryGetTarget(out var children))
        {
            children.Update();
        }

        if (_eventRecordsMember is { } eventRecordsMember
            && eventRecordsMember.TryGetTarget(out var eventRecords))
        {
            eventRecords.Update();
        }
    }
}

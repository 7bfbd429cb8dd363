/*
 * Wraps one stored event-log entry (an IEventRecordData) as a model object. Stored fields are read
 * and written straight through Data, while the user, logged object, standard reference and owning
 * records group are looked up through the registry on each read. Result and UserId are not stored
 * here: they are calculated members built lazily from the owning records group and depend on that
 * group's own members. SignAllDerived forces both to exist and subscribe, and
 * ProcessMemberChangedEvent turns data member changes into property-changed notifications.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

public class EventRecord : ModelObject, IEventRecord
{
    private readonly IEventLogRecordsModelRegistry _registry;

    /// <summary>
    /// Calculated members are created on first use and cached here, so each record holds at most
    /// one of each.
    /// </summary>
    private ICalculatedMember<int> _userIdMember;
    private ICalculatedMember<TransactionResultTypes> _resultMember;

    private IMembersFactory MembersFactory => _registry.MembersFactory;

    public EventRecord(IEventRecordData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    public new IEventRecordData Data => (IEventRecordData) base.Data;

    /// <summary>
    /// Built on first read from DeriveResult and SubscribeResult under the member name "Result",
    /// then reused.
    /// </summary>
    private ICalculatedMember<TransactionResultTypes> ResultMember => _resultMember ?? (_resultMember = MembersFactory.CreateCalculatedMember(this, DeriveResult, "Result", SubscribeResult));

    public TransactionResultTypes Result => ResultMember.Value;

    private ICalculatedMember<int> UserIdMember => _userIdMember ?? (_userIdMember = MembersFactory.CreateCalculatedMember(this, DeriveUserId, "UserId", SubscribeUserId));

    /// <summary>
    /// Reads the group's FastUserId directly rather than through the cached UserIdMember; a group
    /// not implementing IRecordWithUser throws InvalidCastException.
    /// </summary>
    public int FastUserId => ((IRecordWithUser) RecordsGroup).FastUserId;

    public int UserId => UserIdMember.Value;

    // An anonymous session's records carry no user (id 0).
    public IUser User => UserId == 0 ? null : _registry.TicketsModelRegistry.PropertiesModelRegistry.SecurityModelRegistry.GetUser(UserId);

    public DateTime DateTime
    {
        get => Data.DateTime;
        set => Data.DateTime = value;
    }

    public int LoggedObjectId
    {
        get => Data.LoggedObjectId;
        set => Data.LoggedObjectId = value;
    }

    public short LoggedTypeId
    {
        get => (short) Data.LoggedTypeId;
        set => Data.LoggedTypeId = value;
    }

    /// <summary>
    /// A LoggedTypeId of 0 marks a record that logs no object, so null is returned without a
    /// registry lookup.
    /// </summary>
    public IModelObject LoggedObject => LoggedTypeId == 0 ? null : ((IModelRegistry) _registry.TicketsModelRegistry).GetObject(LoggedTypeId, LoggedObjectId);

    public string Message
    {
        get => Data.Message;
        set => Data.Message = value;
    }

    public Guid ReferenceId
    {
        get => Data.ReferenceId;
        set => Data.ReferenceId = value;
    }

    /// <summary>
    /// Resolved from ReferenceId through the standard references registry on every read; nothing is
    /// cached here.
    /// </summary>
    public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference Reference
    {
        get => _registry.TicketsModelRegistry.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetStandardReference(ReferenceId);
    }

    public EventRecordTypes Type
    {
        get => Data.Type;
        set => Data.Type = value;
    }

    /// <summary>
    /// Each read asks ModelObjectsFactory for a wrapper of the stored group data; the setter keeps
    /// only value.Data, so passing null throws NullReferenceException.
    /// </summary>
    public IRecordsGroup RecordsGroup
    {
        get => (IRecordsGroup)_registry.ModelObjectsFactory.Create(Data.RecordsGroup);
        set => Data.RecordsGroup = value.Data;
    }

    /// <summary>
    /// A record in a transaction group takes that group's Result; a record in any group that is not
    /// an ITransactionRecordsGroup reports Commited.
    /// </summary>
    private TransactionResultTypes DeriveResult()
    {
        if (RecordsGroup is ITransactionRecordsGroup recordsGroup)
        {
            return ((IRecordWithResult) recordsGroup).Result;
        }

        return TransactionResultTypes.Commited;
    }

    private int DeriveUserId()
    {
        return ((IRecordWithUser) RecordsGroup).UserId;
    }

    /// <summary>
    /// Depends on the group's "Result" member only when the group implements IRecordWithResult;
    /// otherwise the list is empty.
    /// </summary>
    private IList<IPublisher> SubscribeResult()
    {
        var subscriptions = new List<IPublisher>();

        if (RecordsGroup is IRecordWithResult recordsGroup)
        {
            subscriptions.Add(new MemberProxy(recordsGroup, "Result", SubscriptionMode.Hard));
        }

        return subscriptions;
    }

    private IList<IPublisher> SubscribeUserId()
    {
        var subscriptions = new List<IPublisher>();

        if (RecordsGroup is IRecordWithUser recordsGroup)
        {
            subscriptions.Add(new MemberProxy(recordsGroup, "UserId", SubscriptionMode.Hard));
        }

        return subscriptions;
    }

    /// <summary>
    /// Reading ResultMember and UserIdMember creates them if needed, so both exist and are
    /// subscribed after this call.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();

        ResultMember.SubscribeValue();
        UserIdMember.SubscribeValue();
    }

    /// <summary>
    /// Stored members raise a property change under the same name; any other name is handled by the
    /// base only.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case "DateTime":
                OnPropertyChanged("DateTime");
                break;

            case "LoggedObjectId":
                OnPropertyChanged("LoggedObjectId");
                break;

            case "LoggedTypeId":
                OnPropertyChanged("LoggedTypeId");
                break;

            case "Message":
                OnPropertyChanged("Message");
                break;

            case "ReferenceId":
                OnPropertyChanged("ReferenceId");
                break;

            case "Type":
                OnPropertyChanged("Type");
                break;

            case "RecordsGroup":
                OnPropertyChanged("RecordsGroup");
                break;
        }
    }
}

/*
 * Represents a logged session: it stores the session's user, machine, module, id and outcome, and
 * supplies the user for the UserId calculated member defined in TimedRecordsGroup. Its transaction
 * groups are a second, typed view over the same Data.Children list that Children reads, kept in a
 * separate weak member. Update refreshes the inherited collections first and then that view.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

public class SessionRecordsGroup : TimedRecordsGroup, ISessionRecordsGroup
{
    private WeakReference<IStoredCollectionMember<ITransactionRecordsGroup>> _transactionRecordsGroupMember;

    public SessionRecordsGroup(ISessionRecordsGroupData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    public new ISessionRecordsGroupData Data => (ISessionRecordsGroupData) base.Data;

    /// <summary>
    /// The cast picks the IRecordsGroupData Children list, the same source as Children, exposed
    /// here as transaction groups under its own member name.
    /// </summary>
    public IModelCollection<ITransactionRecordsGroup> TransactionRecordsGroups => MembersFactory.EnsureStoredCollectionMember<ITimedRecordsGroupData, ITransactionRecordsGroup>(ref _transactionRecordsGroupMember, ((IRecordsGroupData) Data).Children, this, "TransactionRecordsGroups").Collection;

    public int CurrentUserId
    {
        get => Data.CurrentUserId;
        set => Data.CurrentUserId = value;
    }

    public string MachineName
    {
        get => Data.MachineName;
        set => Data.MachineName = value;
    }

    public string ModuleName
    {
        get => Data.ModuleName;
        set => Data.ModuleName = value;
    }

    public int SessionId
    {
        get => Data.SessionId;
        set => Data.SessionId = value;
    }

    public SessionResultTypes SessionResult
    {
        get => Data.SessionResult;
        set => Data.SessionResult = value;
    }

    public override void Update()
    {
        base.Update();

        if (_transactionRecordsGroupMember is { } transactionRecordsGroupMember
            && transactionRecordsGroupMember.TryGetTarget(out var member))
        {
            member.Update();
        }
    }

    /// <summary>
    /// Session-level UserId is simply CurrentUserId; transaction groups below reach it by reading
    /// their parent's UserId.
    /// </summary>
    protected override int DeriveUserId()
    {
        return CurrentUserId;
    }

    /// <summary>
    /// A single hard subscription, so the calculated UserId depends only on CurrentUserId.
    /// </summary>
    protected override IList<IPublisher> SubscribeUserId()
    {
        return new IPublisher[]
        {
            new MemberProxy(this, "CurrentUserId", SubscriptionMode.Hard)
        };
    }

    /// <summary>
    /// Session fields raise property changes under the same name after the timed and base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case "CurrentUserId":
                OnPropertyChanged("CurrentUserId");
                break;

            case "MachineName":
                OnPropertyChanged("MachineName");
                break;

            case "ModuleName":
                OnPropertyChanged("ModuleName");
                break;

            case "SessionId":
                OnPropertyChanged("SessionId");
                break;

            case "SessionResult":
                OnPropertyChanged("SessionResult");
                break;
        }
    }
}

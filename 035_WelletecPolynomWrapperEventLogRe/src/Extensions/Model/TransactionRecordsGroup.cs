/*
 * Represents a transaction inside a session or another transaction. It stores a TransactionResult,
 * exposes it through a calculated Result that subscribes to the stored member, and shows it as a
 * display name taken from the registry. Its UserId comes from the parent, so nested transactions
 * reach the session's CurrentUserId. Nested transactions are a typed view over Data.Children.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

public class TransactionRecordsGroup : TimedRecordsGroup, ITransactionRecordsGroup
{
    private WeakReference<IStoredCollectionMember<ITransactionRecordsGroup>> _transactionRecordsGroupsMember;
    private ICalculatedMember<TransactionResultTypes> _resultMember;

    public TransactionRecordsGroup(ITransactionRecordsGroupData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    /// <summary>
    /// Same Children list as the base, typed as transaction groups and held in a separate weak
    /// member.
    /// </summary>
    public IModelCollection<ITransactionRecordsGroup> TransactionRecordsGroups => MembersFactory.EnsureStoredCollectionMember<ITimedRecordsGroupData, ITransactionRecordsGroup>(ref _transactionRecordsGroupsMember, ((IRecordsGroupData) Data).Children, this, "TransactionRecordsGroups").Collection;

    public override void Update()
    {
        base.Update();

        if (_transactionRecordsGroupsMember is { } transactionRecordsGroupMember
            && transactionRecordsGroupMember.TryGetTarget(out var member))
        {
            member.Update();
        }

        // Result is refreshed only if it was created; the null-conditional call skips it
        // otherwise.
        _resultMember?.Update();
    }

    public new ITransactionRecordsGroupData Data => (ITransactionRecordsGroupData)base.Data;

    private ICalculatedMember<TransactionResultTypes> ResultMember => _resultMember ?? (_resultMember = MembersFactory.CreateCalculatedMember(this, DeriveResult, "Result", SubscribeResult));

    public TransactionResultTypes Result => ResultMember.Value;

    /// <summary>
    /// Undefined is shown with the opened display value; any value outside the three handled ones
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public string Name
    {
        get
        {
            switch (TransactionResult)
            {
                case TransactionResultTypes.Undefined:
                    return Registry.TransactionOpenedDisplayValue;
                case TransactionResultTypes.Commited:
                    return Registry.TransactionCommitedDisplayValue;
                case TransactionResultTypes.RolledBack:
                    return Registry.TransactionRolledBackDisplayValue;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public TransactionResultTypes TransactionResult
    {
        get => Data.TransactionResult;
        set => Data.TransactionResult = value;
    }

    private TransactionResultTypes DeriveResult()
    {
        return TransactionResult;
    }

    /// <summary>
    /// Example: a transaction under a transaction under a session with CurrentUserId 7 derives 7
    /// through two parent reads; a parent not implementing IRecordWithUser throws
    /// InvalidCastException.
    /// </summary>
    protected override int DeriveUserId()
    {
        return ((IRecordWithUser) Parent).UserId;
    }

    private IPublisher SubscribeResult()
    {
        return new MemberProxy(this, "TransactionResult", SubscriptionMode.Hard);
    }

    /// <summary>
    /// Subscribes to the parent's UserId only when the parent implements IRecordWithUser, otherwise
    /// returns an empty list.
    /// </summary>
    protected override IList<IPublisher> SubscribeUserId()
    {
        var subscriptions = new List<IPublisher>();

        if (Parent is IRecordWithUser recordsGroup)
        {
            subscriptions.Add(new MemberProxy(recordsGroup, "UserId", SubscriptionMode.Hard));
        }

        return subscriptions;
    }

    /// <summary>
    /// Creates and subscribes Result after the inherited UserId member.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();

        ResultMember.SubscribeValue();
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case "TransactionResult":
                OnPropertyChanged("TransactionResult");
                break;
        }
    }
}

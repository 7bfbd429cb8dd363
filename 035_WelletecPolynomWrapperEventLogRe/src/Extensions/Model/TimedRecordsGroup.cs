/*
 * Adds opening and closing times, a parent link, deletion and a calculated UserId to records
 * groups. The UserId member is built lazily from the abstract DeriveUserId and SubscribeUserId, so
 * each subclass decides where the user comes from. FastUserId calls DeriveUserId directly and
 * skips the cached member.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;

public abstract class TimedRecordsGroup : RecordsGroup, ITimedRecordsGroup
{
    private ICalculatedMember<int> _userIdMember;

    protected TimedRecordsGroup(ITimedRecordsGroupData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    public new ITimedRecordsGroupData Data => (ITimedRecordsGroupData) base.Data;

    /// <summary>
    /// Created on first read and cached; SignAllDerived reads it to subscribe.
    /// </summary>
    private ICalculatedMember<int> UserIdMember => _userIdMember ?? (_userIdMember = MembersFactory.CreateCalculatedMember(this, () => DeriveUserId(), "UserId", SubscribeUserId));

    public int FastUserId => DeriveUserId();

    public int UserId => UserIdMember.Value;

    // An anonymous session's records carry no user (id 0).
    public IUser User => UserId == 0 ? null : Registry.TicketsModelRegistry.PropertiesModelRegistry.SecurityModelRegistry.GetUser(UserId);

    protected abstract int DeriveUserId();

    protected abstract IList<IPublisher> SubscribeUserId();
    
    public DateTime ClosingDateTime
    {
        get => Data.ClosingDateTime;
        set => Data.ClosingDateTime = value;
    }

    public DateTime OpeningDateTime
    {
        get => Data.OpeningDateTime;
        set => Data.OpeningDateTime = value;
    }

    public IRecordsGroup Parent
    {
        // Parent wraps the stored parent data via ModelObjectsFactory on each read; the setter
        // stores only value.Data, so null throws NullReferenceException.
        get => (IRecordsGroup) Registry.ModelObjectsFactory.Create(Data.Parent);
        set => Data.Parent = value.Data;
    }

    /// <summary>
    /// Removal is done entirely by the data object; no model state here is changed.
    /// </summary>
    public void Delete()
    {
        Data.PrivateDelete();
    }

    public override void SignAllDerived()
    {
        base.SignAllDerived();

        UserIdMember.SubscribeValue();
    }

    /// <summary>
    /// Timed fields raise a property change of the same name after base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            case "ClosingDateTime":
                OnPropertyChanged("ClosingDateTime");
                break;

            case "OpeningDateTime":
                OnPropertyChanged("OpeningDateTime");
                break;

            case "Parent":
                OnPropertyChanged("Parent");
                break;
        }
    }
}

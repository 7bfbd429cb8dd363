/*
 * Wraps a stored group access right and keeps its three flags consistent: Read, ReadWrite and
 * CreatingDeleting. Each flag setter first checks the change against the parent right and clears
 * the same flag on child rights. It then adjusts the other flags on this right and reports the
 * change once to the owning group security. The CanChange values are lazily built calculated
 * members that mirror the parent right's matching flag and recompute when the parent publishes a
 * change. SignAllDerived forces all three of them to subscribe.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class GroupRightStorable : ModelObject, IGroupRightStorable
{
    #region Fields

    private readonly IPropertiesModelRegistry _registry;

    /// <summary>
    /// Created from this instance in the constructor; parent and child lookup, the hash reset and
    /// the reference-right lookup are all delegated to it.
    /// </summary>
    private readonly IStructureRightStorableBehavior _structureRightStorableBehavior;

    #endregion

    #region Members

    /// <summary>
    /// Set while a flag change is cascading to the other flags, so nested setter calls do not each
    /// report to the security storable; only the outermost change reports.
    /// </summary>
    private bool _notificationsAreDisabled;

    private ICalculatedMember<bool>? _canChangeCreatingDeletingMember;

    private ICalculatedMember<bool>? _canChangeReadMember;

    private ICalculatedMember<bool>? _canChangeReadWriteMember;

    #endregion

    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    public GroupRightStorable(IGroupRightStorableData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;

        _structureRightStorableBehavior = _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateStructureRightBehavior(this);
    }

    new public IGroupRightStorableData Data => (IGroupRightStorableData)base.Data;

    public void ResetUniqueColumnsHash()
    {
        _structureRightStorableBehavior.ResetUniqueColumnsHash();
    }

    public IStructureRightStorable? GetParentRight()
    {
        return _structureRightStorableBehavior.GetParentRight();
    }

    public IReferenceRight? GetReferenceRight(IReferenceSecurity referenceSecurity)
    {
        return _structureRightStorableBehavior.GetReferenceRight(referenceSecurity);
    }

    #region IStructureRightStorable

    IStructureRightData IStructureRightStorable.Data => Data;

    public Guid BigHash { get => Data.BigHash; set => Data.BigHash = value; }

    /// <summary>
    /// Built on first access with the ??= pattern, so the member and its subscriptions exist only
    /// once something reads the value or SignAllDerived runs.
    /// </summary>
    private ICalculatedMember<bool> CanChangeCreatingDeletingMember => _canChangeCreatingDeletingMember ?? (_canChangeCreatingDeletingMember = MembersFactory.CreateCalculatedMember(
            this,
            DeriveCanChangeCreatingDeleting,
            nameof(CanChangeCreatingDeleting),
            SubscribeCanChangeCreatingDeleting));

    public bool CanChangeCreatingDeleting => CanChangeCreatingDeletingMember.Value;

    private ICalculatedMember<bool> CanChangeReadMember => _canChangeReadMember ?? (_canChangeReadMember = MembersFactory.CreateCalculatedMember(
            this,
            DeriveCanChangeRead,
            nameof(CanChangeRead),
            SubscribeCanChangeRead));

    public bool CanChangeRead => CanChangeReadMember.Value;

    private ICalculatedMember<bool> CanChangeReadWriteMember => _canChangeReadWriteMember ?? (_canChangeReadWriteMember = MembersFactory.CreateCalculatedMember(
            this,
            DeriveCanChangeReadWrite,
            nameof(CanChangeReadWrite),
            SubscribeCanChangeReadWrite));

    public bool CanChangeReadWrite => CanChangeReadWriteMember.Value;

    public bool CreatingDeleting
    {
        get => Data.CreatingDeleting;
        set
        {
            var oldValue = CreatingDeleting;

            // The predicate dereferences the parent with ! safely, because BeforeSetValueInner
            // calls it only after checking that a parent right exists.
            Data.CreatingDeleting = BeforeSetValueInner(oldValue, value, right => right.CreatingDeleting = false, () => !_structureRightStorableBehavior.GetParentRight()!.CreatingDeleting);

            // Re-reads the stored value rather than trusting the assignment, so the cascade runs
            // only when the data actually changed.
            var newValue = CreatingDeleting;

            if (oldValue != newValue)
            {
                AfterValueChangedCreatingDeletingInner();
            }
        }
    }

    public int Hash { get => Data.Hash; set => Data.Hash = value; }

    public bool Read
    {
        get => Data.Read;
        set
        {
            var oldValue = Read;

            Data.Read = BeforeSetValueInner(oldValue, value, right => right.Read = false, () => !_structureRightStorableBehavior.GetParentRight()!.Read);

            var newValue = Read;

            if (oldValue != newValue)
            {
                AfterValueChangedReadInner();
            }
        }
    }

    public bool ReadWrite
    {
        get => Data.ReadWrite;
        set
        {
            var oldValue = ReadWrite;

            Data.ReadWrite = BeforeSetValueInner(oldValue, value, right => right.ReadWrite = false, () => !_structureRightStorableBehavior.GetParentRight()!.ReadWrite);

            var newValue = ReadWrite;

            if (oldValue != newValue)
            {
                AfterValueChangedReadWriteInner();
            }
        }
    }

    public IStructureSecurityStorable SecurityStorable 
    { 
        // Wraps Data.Security through the model factory on every access rather than caching it;
        // the setter stores value?.Data, so assigning null clears the link.
        get => (IStructureSecurityStorable)_registry.ModelObjectsFactory.Create(Data.Security);
        set => Data.Security = value?.Data;
    }

    public IRole Subject 
    { 
        get => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject); 
        set => Data.Subject = value?.Data;
    }

    public IList<IStructureRightStorable> ChildrenRights => _structureRightStorableBehavior.GetChildrenRights();

    /// <summary>
    /// Reports a conflict when this right grants a flag that its parent right lacks, for example
    /// ReadWrite true under a parent with ReadWrite false. A right with no parent never conflicts.
    /// </summary>
    public bool IsThereConflict()
    {
        var parentRight = _structureRightStorableBehavior.GetParentRight();
        if (parentRight is null) return false;

        if(CreatingDeleting && parentRight.CreatingDeleting is false) return true;

        if(ReadWrite && parentRight.ReadWrite is false) return true;

        if(Read && parentRight.Read is false) return true;

        return false;
    }

    public IAbleToHaveConflictData AbleToHaveConflictData => Data;

    public void CompleteCreate()
    {
        SecurityStorable.StructureSecurity.AddedRight(this);
    }

    public void Delete()
    {
        Data.PrivateDelete();
    }

    /// <summary>
    /// Publishers for CanChangeCreatingDeleting are whatever the behavior returns for tracking the
    /// parent-right lookup itself, plus a hard proxy on the parent's CreatingDeleting member.
    /// Either a new parent or a change to its flag triggers a recalculation.
    /// </summary>
    private IList<IPublisher> SubscribeCanChangeCreatingDeleting()
    {
        var publishers = new List<IPublisher>();

        var parentRightsPublishers = _structureRightStorableBehavior.SubscribeParentRightInner();
        if(parentRightsPublishers is not null)
        {
            publishers.AddRange(parentRightsPublishers);
        }

        var parentRight = _structureRightStorableBehavior.GetParentRight();

        if (parentRight is not null)
        {
            publishers.Add(new MemberProxy(
                parentRight,
                nameof(CreatingDeleting),
                SubscriptionMode.Hard));
        }

        return publishers;
    }

    private IList<IPublisher> SubscribeCanChangeRead()
    {
        var publishers = new List<IPublisher>();

        var parentRightsPublishers = _structureRightStorableBehavior.SubscribeParentRightInner();
        if (parentRightsPublishers is not null)
        {
            publishers.AddRange(parentRightsPublishers);
        }

        var parentRight = _structureRightStorableBehavior.GetParentRight();

        if (parentRight is not null)
        {
            publishers.Add(new MemberProxy(
                parentRight,
                nameof(Read),
                SubscriptionMode.Hard));
        }

        return publishers;
    }

    private IList<IPublisher> SubscribeCanChangeReadWrite()
    {
        var publishers = new List<IPublisher>();

        var parentRightsPublishers = _structureRightStorableBehavior.SubscribeParentRightInner();
        if (parentRightsPublishers is not null)
        {
            publishers.AddRange(parentRightsPublishers);
        }

        var parentRight = _structureRightStorableBehavior.GetParentRight();

        if (parentRight is not null)
        {
            publishers.Add(new MemberProxy(
                parentRight,
                nameof(ReadWrite),
                SubscriptionMode.Hard));
        }

        return publishers;
    }

    /// <summary>
    /// With no parent right this yields false, so a top-level right reports that none of its flags
    /// can be changed.
    /// </summary>
    private bool DeriveCanChangeCreatingDeleting()
    {
        var parentRight = _structureRightStorableBehavior.GetParentRight();

        return parentRight?.CreatingDeleting ?? false;
    }

    private bool DeriveCanChangeRead()
    {
        var parentRight = _structureRightStorableBehavior.GetParentRight();

        return parentRight?.Read ?? false;
    }

    private bool DeriveCanChangeReadWrite()
    {
        var parentRight = _structureRightStorableBehavior.GetParentRight();

        return parentRight?.ReadWrite ?? false;
    }

    #endregion

    #region ModelObject

    /// <summary>
    /// Maps stored data member names to the wrapper property names. Security surfaces as
    /// SecurityStorable; any other member name falls through without raising a property change
    /// here.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch(memberName)
        {
            case nameof(BigHash):
                OnPropertyChanged(nameof(BigHash));
                return;

            case nameof(GroupRight.CreatingDeleting):
                OnPropertyChanged(nameof(CreatingDeleting));
                return;

            case nameof(Hash):
                OnPropertyChanged(nameof(Hash));
                return;

            case nameof(GroupRight.Read):
                OnPropertyChanged(nameof(Read));
                return;

            case nameof(GroupRight.ReadWrite):
                OnPropertyChanged(nameof(ReadWrite));
                return;

            case nameof(GroupRight.Security):
                OnPropertyChanged(nameof(SecurityStorable));
                return;

            case nameof(GroupRight.Subject):
                OnPropertyChanged(nameof(Subject));
                return;
        }
    }

    #endregion

    #region IGroupRightStorable

    /// <summary>
    /// Returns the value to store. An unchanged value passes straight through. Lowering a flag
    /// always succeeds and first clears the same flag on every child right. Raising a flag throws
    /// CannotReduceSeverityException if there is no parent right or the parent lacks that flag.
    /// Example: Read false to true under a parent with Read false throws, and nothing is stored.
    /// </summary>
    private bool BeforeSetValueInner(bool oldValue, bool value, Action<IStructureRightStorable> updatingChildRightAction, Func<bool> thereIsTryToReduceSeverityPredicate)
    {
        if (oldValue == value) return value;

        if (value is false)
        {
            foreach (var childRight in ChildrenRights)
            {
                updatingChildRightAction(childRight);
            }

            return false;
        }

        if(_structureRightStorableBehavior.GetParentRight() is null || thereIsTryToReduceSeverityPredicate())
        {
            throw new Exceptions.CannotReduceSeverityException(StringResources.CannotReduceSeverityException);
        }

        return true;
    }
    
    /// <summary>
    /// Turning CreatingDeleting on also turns Read and then ReadWrite on. Each of those goes
    /// through its own setter and parent check, so the cascade can throw if the parent lacks them.
    /// Turning CreatingDeleting off leaves the other flags alone.
    /// </summary>
    private void AfterValueChangedCreatingDeletingInner()
    {
        Action? otherRightsUpdatingAction = null;

        otherRightsUpdatingAction = () =>
        {
            
            if (CreatingDeleting)
            {
                if (Read is false) Read = true;
                if (ReadWrite is false) ReadWrite = true;
            }

        };

        AfterValueChangedInner(otherRightsUpdatingAction);
    }

    /// <summary>
    /// Turning Read off also clears ReadWrite and CreatingDeleting. Example: all three true, then
    /// Read=false: Read is stored false and child Read flags are cleared. Next ReadWrite is set
    /// false, which itself clears CreatingDeleting. The later CreatingDeleting check finds it
    /// already false, and exactly one ChangedRight call follows.
    /// </summary>
    private void AfterValueChangedReadInner()
    {
        Action? otherRightsUpdatingAction = null;

        otherRightsUpdatingAction = () =>
        {
            if (Read is false)
            {
                if (ReadWrite) ReadWrite = false;
                if (CreatingDeleting) CreatingDeleting = false;
            }

        };

        AfterValueChangedInner(otherRightsUpdatingAction);
    }

    /// <summary>
    /// ReadWrite on implies Read on. ReadWrite off removes CreatingDeleting. Turning Read off or
    /// CreatingDeleting on is handled by the other two cascades.
    /// </summary>
    private void AfterValueChangedReadWriteInner()
    {
        Action? otherRightsUpdatingAction = null;

        otherRightsUpdatingAction = () =>
        {
            if (ReadWrite)
            {
                if (Read is false)
                {
                    Read = true;
                    return;
                }
            }
            else
            {
                if (CreatingDeleting) CreatingDeleting = false;
            }

        };

        AfterValueChangedInner(otherRightsUpdatingAction);
    }

    /// <summary>
    /// Runs the cascade with notifications suppressed. Only the call that found them enabled
    /// re-enables them, so nested calls triggered by the cascade skip the ChangedRight report. The
    /// outermost call then reports once, and it still restores the flag if the cascade throws.
    /// </summary>
    private void AfterValueChangedInner(Action otherRightsUpdatingAction)
    {
        var prevStateOfNotificationsAreDisabled = _notificationsAreDisabled;

        try
        {
            _notificationsAreDisabled = true;
            otherRightsUpdatingAction();
        }
        finally
        {
            if (prevStateOfNotificationsAreDisabled is false)
            {
                _notificationsAreDisabled = false;
            }
        }

        if (_notificationsAreDisabled is false)
        {
            ((IGroupSecurityStorable)SecurityStorable).ChangedRight(this);
        }
    }

    #endregion

    /// <summary>
    /// Reading each member property creates it if needed before subscribing, so after this all
    /// three CanChange values track their parent right.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();

        CanChangeCreatingDeletingMember.SubscribeValue();

        CanChangeReadMember.SubscribeValue();

        CanChangeReadWriteMember.SubscribeValue();
    }

}

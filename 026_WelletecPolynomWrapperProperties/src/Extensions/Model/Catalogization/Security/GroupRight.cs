/*
 * Group structure right that is either inherited from a parent security or overridden locally.
 * IsOverridden is a calculated member: true when RealRight belongs to this right's own Security.
 * Setting it adds or removes a local right and repoints RealRight. Each can-change check is ANDed
 * with IsOverridden, and every reverse-derive setter throws when the right is inherited. The
 * publisher lists gain IsOverridden so those checks recompute when it toggles.
 * OnParentRightChanged clears the local flags the parent no longer grants, or removes the right
 * when no parent right exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

/// <summary>
/// Право группы.
/// </summary>
public class GroupRight : StructureRight, IGroupRight
{
    /// <summary>
    /// Built lazily by IsOverriddenMember with derive, subscribe and reverse-derive delegates.
    /// </summary>
    private ICalculatedMember<bool>? _isOverriddenMember;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    /// <param name="registry">Регистратор.</param>
    public GroupRight(ISubscriptionsManager? subscriptionsManager, IPropertiesModelRegistry registry)
        : base(subscriptionsManager, registry, nameof(GroupRight))
    {
    }

    /// <summary>
    /// Writes to IsOverridden go through ReverseDeriveIsOverridden, and reads recompute when
    /// RealRight changes.
    /// </summary>
    private ICalculatedMember<bool> IsOverriddenMember =>
        _isOverriddenMember ??= MembersFactory.CreateCalculatedMember(
            this, DeriveIsOverridden, nameof(IsOverridden), SubscribeIsOverridden, ReverseDeriveIsOverridden);

    /// <summary>
    /// <inheritdoc cref="IGroupRight.IsOverridden"/>.
    /// </summary>
    public bool IsOverridden
    {
        get => IsOverriddenMember.Value;
        set => IsOverriddenMember.Value = value;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.DeriveCanChangeCreatingDeleting"/>.
    /// </summary>
    protected override bool DeriveCanChangeCreatingDeleting()
    {
        // Example: if the base check allows the change but the right is inherited, the result is
        // false.
        return base.DeriveCanChangeCreatingDeleting() && IsOverridden;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.DeriveCanChangeRead"/>.
    /// </summary>
    protected override bool DeriveCanChangeRead()
    {
        return base.DeriveCanChangeRead() && IsOverridden;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.DeriveCanChangeReadWrite"/>.
    /// </summary>
    protected override bool DeriveCanChangeReadWrite()
    {
        return base.DeriveCanChangeReadWrite() && IsOverridden;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.ReverseDeriveCreatingDeleting"/>.
    /// </summary>
    protected override bool ReverseDeriveCreatingDeleting(bool value)
    {
        // Throws before the base sets anything, so an inherited right stays untouched.
        CheckInheritance();
        return base.ReverseDeriveCreatingDeleting(value);
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.ReverseDeriveRead"/>.
    /// </summary>
    protected override bool ReverseDeriveRead(bool value)
    {
        CheckInheritance();
        return base.ReverseDeriveRead(value);
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.ReverseDeriveReadWrite"/>.
    /// </summary>
    protected override bool ReverseDeriveReadWrite(bool value)
    {
        CheckInheritance();
        return base.ReverseDeriveReadWrite(value);
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.SubscribeCanChangeCreatingDeleting"/>
    /// </summary>
    protected override IList<IPublisher> SubscribeCanChangeCreatingDeleting()
    {
        IList<IPublisher> publishers = base.SubscribeCanChangeCreatingDeleting();
        // Without this publisher the can-change flag would keep its old value after the right is
        // overridden or reverted.
        publishers.Add(new MemberProxy(this, nameof(IsOverridden)));
        return publishers;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.SubscribeCanChangeRead"/>
    /// </summary>
    protected override IList<IPublisher> SubscribeCanChangeRead()
    {
        IList<IPublisher> publishers = base.SubscribeCanChangeRead();
        publishers.Add(new MemberProxy(this, nameof(IsOverridden)));
        return publishers;
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.SubscribeCanChangeReadWrite"/>
    /// </summary>
    protected override IList<IPublisher> SubscribeCanChangeReadWrite()
    {
        IList<IPublisher> publishers = base.SubscribeCanChangeReadWrite();
        publishers.Add(new MemberProxy(this, nameof(IsOverridden)));
        return publishers;
    }

    private void CheckInheritance()
    {
        if (!IsOverridden)
        {
            // The exception message comes from the string resources.
            throw new CannotChangeInheritedRightException(StringResources.CannotChangeInheritedRightException);
        }
    }

    #region IsOverridden

    private bool DeriveIsOverriddenInner()
    {
        // Overridden means the security owning the real right is this right's own Security; a null
        // RealRight counts as inherited.
        return RealRight is not null && Equals(RealRight.SecurityStorable.StructureSecurity, Security);
    }

    private void ReverseDeriveIsOverriddenInner(bool value)
    {
        // Writing the current value is a no-op, so neither OverrideRight nor RemoveRightOverriding
        // runs.
        if (IsOverridden == value)
        {
            return;
        }

        if (value)
        {
            OverrideRight();
        }
        else
        {
            RemoveRightOverriding();
        }
    }

    private void OverrideRight()
    {
        if (IsOverridden)
        {
            throw new RightAlreadyOverriddenException(StringResources.RightAlreadyOverriddenException);
        }

        // With no live inherited right there is nothing to copy, and the right stays inherited.
        if (RealRight is null || !RealRight.IsAlive)
        {
            return;
        }

        // Adds a local right for the same subject and points RealRight at it, so
        // DeriveIsOverridden then yields true.
        IStructureRightStorable realRight = Security.AddRight(RealRight.Subject);
        RealRight = realRight;
    }

    private void RemoveRightOverriding()
    {
        if (!IsOverridden)
        {
            throw new RightMustBeOverriddenException(StringResources.RightMustBeOverriddenException);
        }

        if (RealRight is null)
        {
            return;
        }

        // Taken while RealRight is still the local right, because the next line removes that right
        // from Security.
        IStructureRightStorable? parentRight = RealRight.GetParentRight();
        Security.RemoveRight(RealRight.Subject);
        if (parentRight is not null && !parentRight.IsAlive)
        {
            throw new ArgumentException("parentRight");
        }

        // Pointing back at the parent's right makes IsOverridden false; a null parent leaves
        // RealRight null.
        RealRight = parentRight;
    }

    private bool ReverseDeriveIsOverridden(bool value)
    {
        ReverseDeriveIsOverriddenInner(value);
        // The value is applied in the call above; true is returned in every case.
        return true;
    }

    private bool DeriveIsOverridden()
    {
        return DeriveIsOverriddenInner();
    }

    /// <summary>
    /// <inheritdoc cref="StructureRight.SignAllDerived"/>
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();
        // The IsOverridden member is subscribed alongside the members the base class subscribes.
        IsOverriddenMember.SubscribeValue();
    }

    private IPublisher SubscribeIsOverridden()
    {
        // RealRight is the only input to DeriveIsOverridden, so it is the only publisher.
        return new MemberProxy(this, nameof(RealRight));
    }

    #endregion

    /// <summary>
    /// Only clears flags and never sets them. Example: parent Read false with local Read true gives
    /// Read false, while a local flag already false stays false.
    /// </summary>
    private void UpdateSeverityByParent()
    {
        IStructureRight? parentRight = ParentRight;
        if (parentRight is null)
        {
            return;
        }

        if (!parentRight.CreatingDeleting && CreatingDeleting)
        {
            CreatingDeleting = false;
        }

        if (!parentRight.Read && Read)
        {
            Read = false;
        }

        if (!parentRight.ReadWrite && ReadWrite)
        {
            ReadWrite = false;
        }
    }

    /// <summary>
    /// <inheritdoc cref="IGroupRight.OnParentRightChanged"/>
    /// </summary>
    public void OnParentRightChanged()
    {
        // Changes do not cascade onto a catalog's security.
        if (Security.RealSecurityStorable is ICatalogSecurityStorable)
        {
            // Не каскадируем на справочник.
            return;
        }

        if (ParentRight is null)
        {
            // With no matching parent right, this subject's right is removed from Security.
            Security?.RemoveRight(Subject);
            return;
        }

        UpdateSeverityByParent();
    }

    /// <summary>
    /// Реализация <see cref="ISecurityInheritor{TStructureRight}"/>.
    /// </summary>
    public IStructureRight? ParentRight
    {
        get
        {
            // Returns the right with the same subject in the parent security, or null when there
            // is no parent security. First throws if the parent has no right for that subject.
            IStructureSecurity? parentSecurity = Security.ParentSecurity;
            if (parentSecurity is null)
            {
                return null;
            }

            return parentSecurity.Rights
                .First(right => right.Subject == Subject);
        }
    }
}

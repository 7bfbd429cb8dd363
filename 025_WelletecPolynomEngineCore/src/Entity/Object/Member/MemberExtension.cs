/*
 * Validates writes to an object's members and raises their change events. Writes are rejected when
 * the owner is deleted or disconnected, then when the member is not writable. Value changes,
 * collection moves and resets become events on the owner or the member, and no event is emitted
 * while notifications are cancelled. A move in a many-to-many collection is repeated on the
 * matching association-class collection.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Specialized;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
  static class MemberExtension
  {
    #region object state

    /// <summary>
    /// The state is logged before the bare InvalidOperationException is thrown, so the log is the
    /// only record of why the object was rejected.
    /// </summary>
    static void CheckObjectState(this ICoreObject owner)
    {
      if (owner.IsDeleted || owner.IsDisconnected)
      {
        Logger.Current.Error($"[CheckObjectState] {owner} State = {owner.State}");
        throw new InvalidOperationException();
      }
    }

    #endregion

    /// <summary>
    /// The state check runs first, so a deleted owner throws InvalidOperationException even if
    /// write access would also be denied; checkAccess false skips only the rights check.
    /// </summary>
    public static void CheckChangeValue(this ICoreObject owner, IRunTimeClassifierMember member, bool checkAccess = true)
    {
      CheckObjectState(owner);
      if (checkAccess)
      {
        CheckAccessWrite(owner, member);
      }
    }

    /// <summary>
    /// The owner is cast to CoreObject, so any other ICoreObject implementation throws
    /// InvalidCastException here.
    /// </summary>
    public static void CheckAccessWrite(this ICoreObject owner, IRunTimeClassifierMember member)
    {
      if (!((CoreObject)owner).GetMemberAccessWrite(member))
      {
        throw new AccessWriteDeniedException();
      }
    }

    public static void NotifyValueChangedMember(this ICoreObject owner, IRunTimeClassifierMember member)
    {
      owner.NotifyValueChangedMember(member, null);
    }

    #region internal

    /// <summary>
    /// The public overload passes a null event, which yields a MemberChangedEvent with null args; a
    /// right change is emitted only when the right's value really differs.
    /// </summary>
    static void NotifyValueChangedMember(this ICoreObject owner, IRunTimeClassifierMember member, Event anEvent)
    {
      var args = (anEvent as CollectionChangedEvent)?.EventArgs;
      if (((CoreObject)owner).CancelNotifications)
        return;
      if (anEvent is RightChangedEvent rc)
      {
        if (rc.OldRight.Value != rc.NewRight.Value)
          owner.EmitEvent(anEvent);
      }
      else
      {
        var e = new MemberChangedEvent(member, args);
        owner.EmitEvent(e);
      }
    }

    #endregion

    public static void NotifyMoveCollectionChanged(this ICoreObject owner, IRunTimeRole memberInfo, CoreObjectIdentifier identifier, int oldIndex, int newIndex)
    {
      owner.NotifyMoveCollectionChanged(((CoreObject)owner).GetManyEndMember(memberInfo), identifier, oldIndex, newIndex);
    }

    public static void NotifyMoveCollectionChanged(this ICoreObject owner, IManyEndMember member, CoreObjectIdentifier identifier, int oldIndex, int newIndex)
    {
      // The move args take the new index before the old one: a move from 2 to 5 gives index 5 and
      // oldIndex 2.
      member.NotifyCollectionChanged(new(NotifyCollectionChangedAction.Move, identifier, newIndex, oldIndex));
      if (member is not IManyToManyEndMember)
        return;
      var acMember = RoleMemberExtension.GetAssociationClassEndMember(owner, ((IRoleMember)member).TypeInfo);
      // The association-class collection maps the moved end's identifier to its link object's
      // identifier; when one is found, that link gets the same move with the same indices.
      if (((IAssociationClassCollection)(object)acMember.InternalItems).TryGetValue(identifier, out CoreObjectIdentifier acIdentifier))
      {
        owner.NotifyMoveCollectionChanged(((IRoleMember)acMember).TypeInfo, acIdentifier, oldIndex, newIndex);
      }
    }

    public static void NotifyResetCollectionChanged(this IManyEndMember member)
    {
      member.NotifyCollectionChanged(new(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Null args are ignored, and nothing is emitted while the member's own notifications are
    /// cancelled.
    /// </summary>
    static void NotifyCollectionChanged(this IManyEndMember member, NotifyCollectionChangedEventArgs e)
    {
      if (e != null && !member.CancelNotifications)
      {
        member.EmitEvent(new CollectionChangedEvent(e));
      }
    }

  }
}

/*
 * Role helpers: a test for an empty reference, validation of an object before it is assigned to a
 * role, lookup of a role's association-class collection, and emission of role change events only
 * on valid owners.
 */
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Core.Resources;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
  static class RoleMemberExtension
  {
    public static bool IsNullValue(this ICoreObject owner, IRunTimeRole role)
    {
      return owner.GetMemberReference(role, true).IsEmpty;
    }

    /// <summary>
    /// This method returns true or throws and never returns false. Null is accepted as clearing the
    /// role. Otherwise the value must share the owner's object manager, must not be deleted, and
    /// must implement the role's classifier. A role with an association class can be assigned only
    /// while the owner is being created.
    /// </summary>
    public static bool CanAssignment(this ICoreObject owner, IRunTimeRole member, ICoreObject value)
    {
      if (value == null)
        return true;
      if (value.ObjectManager.Id != owner.ObjectManager.Id)
      {
        throw new CoreException(ErrorStrings.ObjectRefersToAnotherObjectSpace);
      }
      if (value is { InDeletedState: true })
      {
        // The exception carries the owner's identifier, not the value's.
        throw new InvalidObjectStateException(owner.Identifier);
      }
      if (!value.TypeInfo.IsImplements(member.Classifier))
      {
        throw new CoreException(ErrorStrings.ClassInheritance);
      }
      if (member.AssociationClassInfo == null)
        return true;
      if (owner.IsCreating)
        return true;

      throw new InvalidOperationException();
    }

    /// <summary>
    /// DataVault maps the role to the role leading to its association-class objects, and that
    /// role's many-end member is returned.
    /// </summary>
    public static IManyEndMember GetAssociationClassEndMember(this ICoreObject owner, IRunTimeRole role)
    {
      return ((CoreObject)owner).GetManyEndMember(DataVault.GetToAssociationClassRole(role));
    } 

    /// <summary>
    /// Works like NotifyValueChangedMember but also requires owner.IsValid. A right change is
    /// emitted only if its value differs, and any other event becomes a MemberChangedEvent that
    /// carries collection args when present.
    /// </summary>
    public static void EmitRoleEvent(this CoreObject owner, IRunTimeRole role, Event anEvent)
    {
      var args = (anEvent as CollectionChangedEvent)?.EventArgs;
      if (owner.CancelNotifications)
        return;
      if (anEvent is RightChangedEvent rc)
      {
        if (rc.OldRight.Value != rc.NewRight.Value && owner.IsValid)
        {
          owner.EmitEvent(anEvent);
        }
      }
      else
      {
        var e = new MemberChangedEvent(role, args);
        if (owner.IsValid)
        {
          owner.EmitEvent(e);
        }
      }
    }
  }
}

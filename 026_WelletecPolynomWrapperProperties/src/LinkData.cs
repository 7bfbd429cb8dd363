/*
 * Wraps one link object of the run-time model. Every property reads or writes a member of the
 * underlying CoreObject through a role, and each role is fetched by its position (0 to 6) in the
 * class's AllMembers list. Links to other LinkData objects in the source and destination
 * directions go through link-instance objects. The EnsureRole…, GetRole… and RemoveRole… helpers
 * resolve those objects for a given partner link, or delete them. No fields are kept here, so all
 * values live in the base object and each access goes through GetMemberValue or SetMemberValue.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Properties;

#nullable disable
namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Implements ILinkData and IOwnerScopeData. The state is whatever the base object holds for the
  /// run-time class passed to the constructor.
  /// </summary>
  public class LinkData : CoreObject, ILinkData, IOwnerScopeData
  {
    /// <summary>
    /// Protected, so only derived types call it. Without the last two arguments, the object is
    /// Persistent and starts in the Created state.
    /// </summary>
    protected LinkData(
      ICoreObjectManager objectManager,
      IRunTimeClass cls,
      CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      ObjectState state = ObjectState.Created)
      : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Public entry to the base class's PrivateDelete. It adds no checks of its own.
    /// </summary>
    public void Delete()
    {
      this.PrivateDelete();
    }

    /// <summary>
    /// Looks the classifier up by this CLR type on every call, so each role getter below repeats
    /// that lookup.
    /// </summary>
    public static IRunTimeClass RunTimeClass() => (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (LinkData));

    public static IRunTimeRole RoleScopeStoredCondition
    {
      get
      {
        // Index 0 of AllMembers. If the model adds or reorders members, this index and each one
        // below points at a different member, and the cast to IRunTimeRole can fail or yield the
        // wrong role.
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[0];
      }
    }

    public static IRunTimeRole RoleDstLink
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[1];
      }
    }

    public static IRunTimeRole RoleSrcLink
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[2];
      }
    }

    public static IRunTimeRole RoleLinkInstanceData_SrcLink
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[3];
      }
    }

    public static IRunTimeRole RoleLinkInstanceData_DstLink
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[4];
      }
    }

    public static IRunTimeRole RoleLinkedItem
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[5];
      }
    }

    public static IRunTimeRole RoleLinkDefEnd
    {
      get
      {
        return (IRunTimeRole) (object) ((IRunTimeClassifier) LinkData.RunTimeClass()).AllMembers[6];
      }
    }

    public ICoreObjectWrapperCollection<ILinkData> DstLink
    {
      get
      {
        // There is no setter. Destination links are added and removed one partner at a time
        // through EnsureRoleDstLink and RemoveRoleDstLink.
        return (ICoreObjectWrapperCollection<ILinkData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleDstLink);
      }
    }

    /// <summary>
    /// Uses the same role and partner as GetRoleDstLink, but goes through EnsureByRole instead of
    /// GetByRole. A result that is not an ILinkInstanceData throws InvalidCastException at the
    /// cast.
    /// </summary>
    public ILinkInstanceData EnsureRoleDstLink(ILinkData obj)
    {
      return (ILinkInstanceData) (object) this.EnsureByRole(LinkData.RoleDstLink, (ICoreObject) obj);
    }

    /// <summary>
    /// Returns the link-instance object that GetByRole finds for obj under the DstLink role.
    /// Callers must handle a null result, as RemoveRoleDstLink does.
    /// </summary>
    public ILinkInstanceData GetRoleDstLink(ILinkData obj)
    {
      return (ILinkInstanceData) (object) this.GetByRole(LinkData.RoleDstLink, (ICoreObject) obj);
    }

    public bool RemoveRoleDstLink(ILinkData obj)
    {
      ILinkInstanceData linkInstanceData = (ILinkInstanceData) (object) this.GetByRole(LinkData.RoleDstLink, (ICoreObject) obj);
      // Null means obj has no link instance under this role, so nothing is deleted and the caller
      // gets false. Otherwise the link-instance object is deleted, not obj itself.
      if (linkInstanceData == null)
        return false;
      ((ICoreObject) linkInstanceData).PrivateDelete();
      return true;
    }

    /// <summary>
    /// A single-valued role with a setter (index 6), unlike the DstLink and SrcLink collections.
    /// </summary>
    public ILinkDefinitionEndData LinkDefEnd
    {
      get
      {
        return (ILinkDefinitionEndData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkDefEnd);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkDefEnd, (object) value);
      }
    }

    public ILinkableData LinkedItem
    {
      get
      {
        return (ILinkableData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkedItem);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkedItem, (object) value);
      }
    }

    public ICoreObjectWrapperCollection<ILinkInstanceData> LinkInstanceData_DstLink
    {
      get
      {
        return (ICoreObjectWrapperCollection<ILinkInstanceData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkInstanceData_DstLink);
      }
    }

    public ICoreObjectWrapperCollection<ILinkInstanceData> LinkInstanceData_SrcLink
    {
      get
      {
        return (ICoreObjectWrapperCollection<ILinkInstanceData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleLinkInstanceData_SrcLink);
      }
    }

    public IStoredConditionData ScopeStoredCondition
    {
      get
      {
        return (IStoredConditionData) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleScopeStoredCondition);
      }
      set
      {
        this.SetMemberValue((IRunTimeClassifierMember) LinkData.RoleScopeStoredCondition, (object) value);
      }
    }

    /// <summary>
    /// Mirrors DstLink, but reads role index 2 instead of 1.
    /// </summary>
    public ICoreObjectWrapperCollection<ILinkData> SrcLink
    {
      get
      {
        return (ICoreObjectWrapperCollection<ILinkData>) (object) this.GetMemberValue((IRunTimeClassifierMember) LinkData.RoleSrcLink);
      }
    }

    public ILinkInstanceData EnsureRoleSrcLink(ILinkData obj)
    {
      return (ILinkInstanceData) (object) this.EnsureByRole(LinkData.RoleSrcLink, (ICoreObject) obj);
    }

    public ILinkInstanceData GetRoleSrcLink(ILinkData obj)
    {
      return (ILinkInstanceData) (object) this.GetByRole(LinkData.RoleSrcLink, (ICoreObject) obj);
    }

    /// <summary>
    /// Mirrors RemoveRoleDstLink for the SrcLink role. It returns true only when a link instance
    /// existed and was deleted.
    /// </summary>
    public bool RemoveRoleSrcLink(ILinkData obj)
    {
      ILinkInstanceData linkInstanceData = (ILinkInstanceData) (object) this.GetByRole(LinkData.RoleSrcLink, (ICoreObject) obj);
      if (linkInstanceData == null)
        return false;
      ((ICoreObject) linkInstanceData).PrivateDelete();
      return true;
    }
  }
}

/*
 * Exposes a stored object of the runtime class registered for MultiCatalogedItemData as typed C#
 * members. Static accessors fetch that runtime class on every call and pick attribute and role
 * descriptors from its AllMembers list by fixed position. Instance properties pass those
 * descriptors to the base GetMemberValue and SetMemberValue and cast what comes back. Roles that
 * have a link type also get Ensure, Get and Remove helpers, which work on the link object between
 * this item and another object rather than on that other object.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
  using System;
  using Welletec.Polynom.Engine;
  using Welletec.Polynom.Engine.Core.Entity;
  using Welletec.Polynom.Engine.Core.Entity.Object;
  using Welletec.Polynom.Engine.Core.Interfaces;
  using Welletec.Polynom.Engine.Runtimemodel;
  using Welletec.Polynom.Engine.Runtimemodel.Classes;
  using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
  using Welletec.Polynom.Engine.Common.Interfaces;
  using Welletec.Polynom.Engine.Common.Identificable;
  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Tools;
  using Welletec.Polynom.Wrapper.Security;
  
  ///generated source code
  public class MultiCatalogedItemData : CoreObject, IMultiCatalogedItemData
  {
    /// <summary>
    /// Protected, so only this class or derived types can build it; when no arguments say
    /// otherwise, the object is treated as persistent and new.
    /// </summary>
    protected MultiCatalogedItemData(
      ICoreObjectManager objectManager, 
      IRunTimeClass cls, 
      CoreObjectIdentifier identifier, 
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, 
      ObjectState state = ObjectState.New)
      : base(
        objectManager,
        cls,
        identifier,
        storageType,
        state)
    {
    }
    /// <summary>
    /// Makes the base PrivateDelete reachable through the public interface, adding no checks of its
    /// own.
    /// </summary>
    public void Delete()
    {
      base.PrivateDelete();
    }
     
    static public IRunTimeClass RunTimeClass()
    {
      // Runs again on every call, so each static accessor below repeats this lookup; a classifier
      // that is not an IRunTimeClass makes the cast throw.
      return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MultiCatalogedItemData));
    }
    static public IRunTimeAttribute AttributeId
    {
      get
      {
        // Every accessor here depends on a fixed index into AllMembers. Reordering the runtime
        // class's members returns a different descriptor or makes the cast throw.
        return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
      }
    }
    static public IRunTimeRole RoleLinks
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[1];
      }
    }
    static public IRunTimeRole RoleFavoritesStructureItem
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[2];
      }
    }
    static public IRunTimeRole RoleFavoritesStructureItemFavorite
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[3];
      }
    }
    static public IRunTimeRole RoleUserOptions
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[4];
      }
    }
    static public IRunTimeRole RoleUserRecent
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[5];
      }
    }
    static public IRunTimeRole RoleTicketsLog
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[6];
      }
    }
    static public IRunTimeRole RoleMultiCatalogedElement
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[7];
      }
    }
    static public IRunTimeRole RoleMultiCatalogNode
    {
      get
      {
        return (IRunTimeRole)RunTimeClass().AllMembers[8];
      }
    }
    public Guid Id
    {
      get
      {
        // Unboxing to Guid throws if the stored value is null or not a Guid.
        return (Guid)GetMemberValue(AttributeId);
      }
      set
      {
        SetMemberValue(AttributeId, value);
      }
    }
  
    public ICoreObjectWrapperCollection<IFavoritesStructureItemData> FavoritesStructureItem
    {
      get
      {
        return (ICoreObjectWrapperCollection<IFavoritesStructureItemData>)GetMemberValue(RoleFavoritesStructureItem);
      }
    }
    /// <summary>
    /// Casts whatever EnsureByRole returns for obj under this role to the link type
    /// IFavoritesStructureItemFavorite.
    /// </summary>
    public IFavoritesStructureItemFavorite EnsureRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
    {
      return (IFavoritesStructureItemFavorite)EnsureByRole(RoleFavoritesStructureItem, obj);
    }
    public IFavoritesStructureItemFavorite? GetRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
    {
      // Returns null when no link to obj exists, and RemoveRoleFavoritesStructureItem relies on
      // this.
      return (IFavoritesStructureItemFavorite?)GetByRole(RoleFavoritesStructureItem, obj);
    }
    public bool RemoveRoleFavoritesStructureItem(IFavoritesStructureItemData obj)
    {
      // Looks up the link object, not obj itself.
      var linkObj = (IFavoritesStructureItemFavorite?)GetByRole(RoleFavoritesStructureItem, obj);
      if (linkObj == null)
      {
        // With no link there is nothing to delete, so false is returned and nothing changes.
        return false;
      }
      // Only the link is deleted; obj stays in place.
      linkObj.PrivateDelete();
      return true;
    }
  
    public ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite> FavoritesStructureItemFavorite
    {
      get
      {
        return (ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite>)GetMemberValue(RoleFavoritesStructureItemFavorite);
      }
    }
  
    public ICoreObjectWrapperCollection<ILinkData> Links
    {
      get
      {
        return (ICoreObjectWrapperCollection<ILinkData>)GetMemberValue(RoleLinks);
      }
    }
    /// <summary>
    /// Single-valued role: the getter may return null, and the setter stores the given value for
    /// this role through SetMemberValue.
    /// </summary>
    public IGroupPropertyOwnerData? MultiCatalogedElement
    {
      get
      {
        return (IGroupPropertyOwnerData?)GetMemberValue(RoleMultiCatalogedElement);
      }
      set
      {
        SetMemberValue(RoleMultiCatalogedElement, value);
      }
    }
    public IMultiGroupData? MultiCatalogNode
    {
      get
      {
        return (IMultiGroupData?)GetMemberValue(RoleMultiCatalogNode);
      }
      set
      {
        SetMemberValue(RoleMultiCatalogNode, value);
      }
    }
  
    public ICoreObjectWrapperCollection<IUserOptionsData> UserOptions
    {
      get
      {
        return (ICoreObjectWrapperCollection<IUserOptionsData>)GetMemberValue(RoleUserOptions);
      }
    }
    /// <summary>
    /// The link type for this role is IUserRecent, the same type that the UserRecent collection
    /// holds.
    /// </summary>
    public IUserRecent EnsureRoleUserOptions(IUserOptionsData obj)
    {
      return (IUserRecent)EnsureByRole(RoleUserOptions, obj);
    }
    public IUserRecent? GetRoleUserOptions(IUserOptionsData obj)
    {
      return (IUserRecent?)GetByRole(RoleUserOptions, obj);
    }
    /// <summary>
    /// Follows the same pattern as RemoveRoleFavoritesStructureItem. It returns false when obj has
    /// no link and otherwise deletes only the IUserRecent link.
    /// </summary>
    public bool RemoveRoleUserOptions(IUserOptionsData obj)
    {
      var linkObj = (IUserRecent?)GetByRole(RoleUserOptions, obj);
      if (linkObj == null)
      {
        return false;
      }
      linkObj.PrivateDelete();
      return true;
    }
  
    public ICoreObjectWrapperCollection<IUserRecent> UserRecent
    {
      get
      {
        return (ICoreObjectWrapperCollection<IUserRecent>)GetMemberValue(RoleUserRecent);
      }
    }
  }
}

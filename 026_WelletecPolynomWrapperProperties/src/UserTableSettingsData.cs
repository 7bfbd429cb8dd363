/*
 * Extends the shared table-settings object with links to a structure item and to a user. Like the
 * sibling classes, it finds each member through the run-time classifier for its own type by
 * position in AllMembers. It reads and writes values through the engine's member-value calls.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Common.Interfaces;


namespace Welletec.Polynom.Wrapper.Properties
{
   using Common;

   using Welletec.Polynom.Wrapper.Security;



















  
     public class UserTableSettingsData : TableSettingsData, IUserTableSettingsData
{
 protected UserTableSettingsData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent , Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed)
    : base(objectManager, cls, identifier, storageType, state)
{
}


  /// <summary>
  /// Redeclared with new so that the role accessors below look up this type's classifier. The base
  /// accessors keep using the base type's classifier.
  /// </summary>
  public static new Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
  {
     return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserTableSettingsData));
  }

  public static new IRunTimeRole RolePropertyQualifier
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[0];
    }
  }
  public static new IRunTimeRole RoleTableColumnDefinitionData
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[1];
    }
  }
  /// <summary>
  /// Positions 2 and 3 follow the two inherited roles. Here position 2 is the structure item. In
  /// InheritableTableSettingsData, position 2 is the Inherit attribute and the structure item sits
  /// at 3.
  /// </summary>
  public static IRunTimeRole RoleStructureItem
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[2];
    }
  }
  public IStructureItemWithTableSettingsData StructureItem
  {
     get 
     {
         return (IStructureItemWithTableSettingsData)this.GetMemberValue(RoleStructureItem);
     }
    set
    {
       this.SetMemberValue(RoleStructureItem, value);
    }
  }
  public static IRunTimeRole RoleUser
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[3];
    }
  }
  public IUserData User
  {
     get 
     {
         return (IUserData)this.GetMemberValue(RoleUser);
     }
    set
    {
       this.SetMemberValue(RoleUser, value);
    }
  }
}

}

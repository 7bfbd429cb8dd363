/*
 * Base for table-settings objects built on the engine's CoreObject. It exposes two collection
 * roles, property qualifiers and column definitions, plus helpers that fetch or delete the column
 * definition tied to a given property qualifier. Every accessor finds its member in the run-time
 * classifier registered for this type, by index in AllMembers. Reads go through GetMemberValue, so
 * the state lives in the engine rather than in fields. Subclasses redeclare the static role
 * accessors with new so they resolve against their own classifier.
 */
using System;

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











  
     public abstract class TableSettingsData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ITableSettingsData
{
 /// <summary>
 /// Unless the caller says otherwise, a new object gets Persistent storage and Changed state.
 /// </summary>
 protected TableSettingsData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent , Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed)
    : base(objectManager, cls, identifier, storageType, state)
{
}


  /// <summary>
  /// Public entry point to the base PrivateDelete. RemoveRolePropertyQualifier uses the same call
  /// to delete a single column definition.
  /// </summary>
  public void Delete()
  {
    PrivateDelete();
  }
  public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
  {
     return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TableSettingsData));
  }
  public static IRunTimeRole RolePropertyQualifier
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[0];
    }
  }
  public static IRunTimeRole RoleTableColumnDefinitionData
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[1];
    }
  }
  /// <summary>
  /// There is no setter, so the collection object always comes from the engine.
  /// </summary>
  public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
  {
     get 
     {
         return (ICoreObjectWrapperCollection<IPropertyQualifierData>)this.GetMemberValue(RolePropertyQualifier);
     }

  }


  /// <summary>
  /// The property qualifier acts as the key. EnsureByRole is asked, under the PropertyQualifier
  /// role, for the entry matching obj, and the result is cast to the column-definition type.
  /// </summary>
  public ITableColumnDefinitionData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
  {
    return (ITableColumnDefinitionData) EnsureByRole(RolePropertyQualifier, obj);
  }

  public ITableColumnDefinitionData GetRolePropertyQualifier(IPropertyQualifierData obj)
  {
    return (ITableColumnDefinitionData) GetByRole(RolePropertyQualifier, obj);
  }

  /// <summary>
  /// A missing entry returns false and deletes nothing. Otherwise the found column definition is
  /// deleted through its own PrivateDelete.
  /// </summary>
  public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
  {
    ITableColumnDefinitionData item = (ITableColumnDefinitionData) GetByRole(RolePropertyQualifier, obj);
    if (item == null)
    {
      return false;
    }
    ((ICoreObject) item).PrivateDelete();
    return true;
  }


  public ICoreObjectWrapperCollection<ITableColumnDefinitionData> TableColumnDefinitionData
  {
     get 
     {
         return (ICoreObjectWrapperCollection<ITableColumnDefinitionData>)this.GetMemberValue(RoleTableColumnDefinitionData);
     }

  }



  
}

}

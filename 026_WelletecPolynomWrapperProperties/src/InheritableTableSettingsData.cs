/*
 * Adds an Inherit flag and a link to a structure item to the shared table-settings object. Each
 * typed member is found through the run-time classifier registered for this type, by its position
 * in AllMembers. The indices below must therefore follow that classifier's member order. Values
 * are read and written through the engine's GetMemberValue and SetMemberValue, so the class
 * declares no fields of its own.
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


   using Welletec.Polynom.Wrapper.Storage;




















  
     public class InheritableTableSettingsData : TableSettingsData, IInheritableTableSettingsData
{
 protected InheritableTableSettingsData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent , Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed)
    : base(objectManager, cls, identifier, storageType, state)
{
}


  /// <summary>
  /// Hides the base lookup so that the static role accessors in this class resolve against this
  /// type's classifier, not the base one. The factory is called on every access.
  /// </summary>
  public static new Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
  {
     return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(InheritableTableSettingsData));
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
  /// Position 2 is the first member after the two inherited roles, which keep positions 0 and 1
  /// here, as in the base class.
  /// </summary>
  public static IRunTimeAttribute AttributeInherit
  {
     get
     {
        return (IRunTimeAttribute)((IRunTimeClassifier) RunTimeClass()).AllMembers[2];
     }
  }
  public bool Inherit
  {
     get 
     {
         // The cast unboxes, so a null member value throws instead of reading as false.
         return (bool)this.GetMemberValue(AttributeInherit);
     }
    set 
     {
         this.SetMemberValue(AttributeInherit, value);
     }
  }
  public static IRunTimeRole RoleStructureItem
  {
    get
    {
       return (IRunTimeRole)((IRunTimeClassifier) RunTimeClass()).AllMembers[3];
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
}

}

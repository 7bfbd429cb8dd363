/*
 * Wraps a core object of the runtime class registered for SetPropertyValueData and exposes its
 * runtime-model members by position. Static accessors fetch the class's classifier and index into
 * AllMembers for one attribute and five roles. InnerItems is a collection of definition items
 * reached through link objects of type ISetPropertyValueItemData. The Ensure, Get and Remove
 * methods work on those links, keyed by a definition item. They mirror the methods on
 * SetPropertyDefinitionItemData, which key the same link type by a value object instead.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Wrapper.Common;
namespace Welletec.Polynom.Wrapper.Properties
{
/// <summary>
/// Derives from the simple row value. Its only constructor is protected and forwards every argument
/// unchanged, with persistent storage and synchronized state as defaults.
/// </summary>
public class SetPropertyValueData:SimpleRowPropertyValueData, ISetPropertyValueData{
// /Constructors/

protected SetPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Synchronized) : base (objectManager, cls, identifier, storageType, state) { }
// /Meta/

public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() => RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.SetPropertyValueData)) as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass;
/// <summary>
/// Positional lookup as in the sibling wrappers: index 0 is the only attribute. Every call
/// re-resolves RunTimeClass(), so a reordered classifier changes what each accessor returns.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
/// <summary>
/// Indices 1 to 3 are roles that have no instance property in this class.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValues => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[2] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValues => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[3] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// Used both by the InnerItems collection and by the link helpers below.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInnerItems => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[4] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// Backs the read-only SetPropertyValueItemData collection of link objects.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSetPropertyValueItemData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[5] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;

// /InnerItems/

public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData> InnerItems => GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueData.RoleInnerItems) as Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData>;



/// <summary>
/// Returns what EnsureByRole yields for obj under RoleInnerItems, cast to
/// ISetPropertyValueItemData, even though InnerItems itself holds definition items. A result of any
/// other type becomes null.
/// </summary>
public Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData EnsureRoleInnerItems(Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData obj){
return this.EnsureByRole(RoleInnerItems, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;}
/// <summary>
/// GetByRole counterpart, which gives null when no link to obj exists.
/// </summary>
public Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData GetRoleInnerItems(Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData obj){
return this.GetByRole(RoleInnerItems, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;}
/// <summary>
/// Returns false if no link for obj is found. Otherwise it deletes the link and returns true, and
/// PrivateDelete is never called on obj itself.
/// </summary>
public bool RemoveRoleInnerItems(Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData obj)
{
var _value = this.GetByRole(RoleInnerItems, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;
if(_value == null)
{return false;}
// Same deletion that SetPropertyValueItemData.Delete performs.
_value.PrivateDelete();
return true;}
// /SetPropertyValueItemData/

public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData> SetPropertyValueItemData => GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueData.RoleSetPropertyValueItemData) as Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData>;



}
}

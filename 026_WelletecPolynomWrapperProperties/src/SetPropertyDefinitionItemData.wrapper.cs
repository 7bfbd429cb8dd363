/*
 * Wraps a core object of the runtime class registered for SetPropertyDefinitionItemData and
 * exposes its members through runtime-model descriptors looked up by position. Static accessors
 * resolve the class's runtime classifier and take attributes or roles from AllMembers by index.
 * Instance members pass those descriptors to the base object's GetMemberValue and SetMemberValue,
 * or to its role helpers. PropertyDefinition is a single role that is read and written directly.
 * SetPropertyValues is managed through link objects of type ISetPropertyValueItemData, which can
 * be ensured, fetched or removed for each value object.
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
using Welletec.Polynom.Calc;
namespace Welletec.Polynom.Wrapper.Properties
{
/// <summary>
/// Extends the simple row item, whose AttributeValue sits at the same index 1 used here, and adds
/// three roles at indices 2 to 4.
/// </summary>
public class SetPropertyDefinitionItemData:SimpleRowPropertyDefinitionItemData, ISetPropertyDefinitionItemData{
// /Constructors/

protected SetPropertyDefinitionItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Synchronized) : base (objectManager, cls, identifier, storageType, state) { }
// /Meta/

public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() => RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.SetPropertyDefinitionItemData)) as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass;
/// <summary>
/// Each accessor calls RunTimeClass() anew and takes AllMembers at a fixed index, so it depends on
/// the classifier listing members in exactly this order. An entry of another kind gives null from
/// the as cast, and a null classifier throws on AllMembers. AttributeId and AttributeValue hide the
/// base class's statics of the same name, but only when reached through this class.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeValue => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
/// <summary>
/// The Ensure, Get and Remove methods below pass this role to the base lookup helpers.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSetPropertyValues => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[2] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// Backs the SetPropertyValueItemData collection, which this class only reads.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSetPropertyValueItemData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[3] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// Single-valued role behind the PropertyDefinition property.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyDefinition => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[4] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;

// /PropertyDefinition/

public Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionData PropertyDefinition
{
// Returns null both when the role is unset and when the stored object does not implement
// ISetPropertyDefinitionData.
get{ return GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyDefinitionItemData.RolePropertyDefinition) as Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionData;}
 // Hands the value, null included, straight to SetMemberValue with no check in this class.
 set{ SetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyDefinitionItemData.RolePropertyDefinition, value);}}

// /SetPropertyValueItemData/

public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData> SetPropertyValueItemData => GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyDefinitionItemData.RoleSetPropertyValueItemData) as Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData>;

// /SetPropertyValues/

public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData> SetPropertyValues => GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyDefinitionItemData.RoleSetPropertyValues) as Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData>;
/// <summary>
/// Passes obj to EnsureByRole under RoleSetPropertyValues and returns the result as the link type
/// whose two roles join this item to obj. A result of any other type becomes null.
/// </summary>
public Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData EnsureRoleSetPropertyValues(Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData obj){
return this.EnsureByRole(RoleSetPropertyValues, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;}
/// <summary>
/// Lookup only, through GetByRole, so a missing link gives null.
/// </summary>
public Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData GetRoleSetPropertyValues(Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData obj){
return this.GetByRole(RoleSetPropertyValues, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;}
/// <summary>
/// Removes the link between this item and obj, not obj itself, and returns false when there is
/// nothing to remove.
/// </summary>
public bool RemoveRoleSetPropertyValues(Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData obj)
{
// Same lookup as GetRoleSetPropertyValues, so a non-link result also counts as missing.
var _value = this.GetByRole(RoleSetPropertyValues, obj) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueItemData;
if(_value == null)
{return false;}
// Deletes the link through PrivateDelete, the same call its public Delete method makes.
_value.PrivateDelete();
return true;}
}
}

/*
 * Models the link object that joins one ISetPropertyValueData to one
 * ISetPropertyDefinitionItemData, with one single-valued role for each end, resolved by position
 * from the runtime classifier. The EnsureRole and GetRole helpers on both ends return instances of
 * this type, and their RemoveRole helpers delete them.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using System;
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
/// Inherits CoreObject directly, unlike the row-based wrappers, and declares accessors for just two
/// roles.
/// </summary>
public class SetPropertyValueItemData:Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ISetPropertyValueItemData{
// /Constructors/

protected SetPropertyValueItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Synchronized) : base (objectManager, cls, identifier, storageType, state) { }
// /Meta/

public void Delete() => this.PrivateDelete();
/// <summary>
/// Resolves the classifier for this exact type on each call. The role accessors below cast the
/// result and read AllMembers, so they fail if it is null.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() => RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.SetPropertyValueItemData)) as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass;
/// <summary>
/// Index 0 points back at the value object and index 1 at the definition item.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSetPropertyValues => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInnerItems => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
// /InnerItems/

public Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData InnerItems
{
// Null when unset or when the linked object is not a definition item.
get{ return GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueItemData.RoleInnerItems) as Welletec.Polynom.Wrapper.Properties.ISetPropertyDefinitionItemData;}
 // Writes the definition-item end; the value passes to SetMemberValue without a check.
 set{ SetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueItemData.RoleInnerItems, value);}}

// /SetPropertyValues/

public Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData SetPropertyValues
{
// Same cast rule as InnerItems, applied to the value-object end.
get{ return GetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueItemData.RoleSetPropertyValues) as Welletec.Polynom.Wrapper.Properties.ISetPropertyValueData;}
 set{ SetMemberValue(Welletec.Polynom.Wrapper.Properties.SetPropertyValueItemData.RoleSetPropertyValues, value);}}

}
}

/*
 * Abstract wrapper for simple row property definitions that adds only runtime-model metadata: a
 * RunTimeClass() lookup and nineteen static accessors. Each accessor takes an attribute or a role
 * from AllMembers by index. No instance members are declared here, so instance state and behaviour
 * come from RowPropertyDefinitionData and from subclasses. The accessors serve as descriptor keys,
 * in the same way the sibling wrappers pass theirs to GetMemberValue, SetMemberValue and the role
 * helpers.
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
/// Although the class is abstract, RunTimeClass() resolves the classifier registered for this type,
/// not for the concrete subclass in use.
/// </summary>
public abstract class SimpleRowPropertyDefinitionData:RowPropertyDefinitionData, ISimpleRowPropertyDefinitionData{
// /Constructors/

protected SimpleRowPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Synchronized) : base (objectManager, cls, identifier, storageType, state) { }
// /Meta/

public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() => RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.SimpleRowPropertyDefinitionData)) as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass;
/// <summary>
/// The list runs from index 0 to 18 and interleaves attributes and roles. Each accessor's declared
/// type must match the kind of member at its index, or the as cast returns null. Inserting a member
/// in the classifier shifts every later index.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
/// <summary>
/// Two roles at indices 2 and 3 sit between the attribute pair at 0 and 1 and AttributeDescription
/// at 4.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[2] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[3] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// Attribute at index 4; the next attribute, AttributeName, is at 13.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[4] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
/// <summary>
/// Indices 5 to 12 are all roles, so each uses the IRunTimeRole cast.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStringAttributes => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[5] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerNode => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[6] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// The two comparing-condition roles occupy adjacent indices 7 and 8.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionEnd => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[7] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[8] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwnerImpl => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[9] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[10] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureItemTableSettings => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[11] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTableColumnDefinitionData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[12] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// AttributeName is the last attribute in the list; every entry from 14 to 18 is a role.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[13] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValues => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[14] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertySources => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[15] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInSearchConditions => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[16] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
/// <summary>
/// RoleDirectOwner at 17 and RoleDirectPropValueData at 18 close the list, which assumes AllMembers
/// holds at least 19 entries.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectOwner => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[17] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[18] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole;
}
}

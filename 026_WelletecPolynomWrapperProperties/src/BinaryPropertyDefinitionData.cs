/*
 * Exposes a property-definition entity for binary data to the runtime model. Construction goes
 * through the base PropertyDefinitionData constructor. Static accessors resolve this type's
 * runtime class and pick out its attributes and roles by position. Each accessor calls
 * RunTimeClass() afresh, which asks RunTimeModelManagerFactory for the classifier registered for
 * this type, then indexes AllMembers and casts the entry to an attribute or a role. The indexes
 * tie this code to the order of members in that runtime class, so a reordered or shorter member
 * list gives the wrong member, an InvalidCastException or an out-of-range index.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Properties
{
public class BinaryPropertyDefinitionData : PropertyDefinitionData, IBinaryPropertyDefinitionData
{
	#region Constructors

	/// <summary>
	/// Protected, so outside code cannot construct it with new. When omitted, storage type defaults
	/// to Persistent and state defaults to Persisting.
	/// </summary>
	protected BinaryPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persisting)
		: base(objectManager, cls, identifier, storageType, state)
	{
		// The base constructor sets up all the state; nothing specific to binary definitions is
		// set up here.
		return;
	}
	#endregion

	#region Runtime Model

	public static IRunTimeClass RunTimeClass()
	{
		// The explicit cast assumes the classifier for this type is a class; if another kind of
		// classifier came back, the cast would throw InvalidCastException.
		return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BinaryPropertyDefinitionData));
	}

	/// <summary>
	/// Positions 0 to 18 follow the order of AllMembers. Attributes and roles are mixed in that one
	/// sequence, so each position must be cast to the interface that matches the member stored
	/// there.
	/// </summary>
	public static IRunTimeAttribute AttributeId { get => (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
	public static IRunTimeAttribute AttributeAbsoluteCode { get => (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
	public static IRunTimeRole RolePersistentSubscribers { get => (IRunTimeRole)RunTimeClass().AllMembers[2]; }
	public static IRunTimeRole RolePersistentSubscriptionData { get => (IRunTimeRole)RunTimeClass().AllMembers[3]; }
	public static IRunTimeAttribute AttributeDescription { get => (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
	public static IRunTimeRole RoleStringAttributes { get => (IRunTimeRole)RunTimeClass().AllMembers[5]; }
	public static IRunTimeRole RoleOwnerNode { get => (IRunTimeRole)RunTimeClass().AllMembers[6]; }
	public static IRunTimeRole RoleComparingConditionDefinitionEnd { get => (IRunTimeRole)RunTimeClass().AllMembers[7]; }
	public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier { get => (IRunTimeRole)RunTimeClass().AllMembers[8]; }
	public static IRunTimeRole RolePropValueOwnerImpl { get => (IRunTimeRole)RunTimeClass().AllMembers[9]; }
	public static IRunTimeRole RolePropertyImplementationData { get => (IRunTimeRole)RunTimeClass().AllMembers[10]; }
	public static IRunTimeRole RoleStructureItemTableSettings { get => (IRunTimeRole)RunTimeClass().AllMembers[11]; }
	public static IRunTimeRole RoleTableColumnDefinitionData { get => (IRunTimeRole)RunTimeClass().AllMembers[12]; }
	public static IRunTimeAttribute AttributeName { get => (IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
	public static IRunTimeRole RolePropValues { get => (IRunTimeRole)RunTimeClass().AllMembers[14]; }
	public static IRunTimeRole RoleInPropertySources { get => (IRunTimeRole)RunTimeClass().AllMembers[15]; }
	public static IRunTimeRole RoleInSearchConditions { get => (IRunTimeRole)RunTimeClass().AllMembers[16]; }
	public static IRunTimeRole RoleDirectOwner { get => (IRunTimeRole)RunTimeClass().AllMembers[17]; }
	public static IRunTimeRole RoleDirectPropValueData { get => (IRunTimeRole)RunTimeClass().AllMembers[18]; }

	#endregion
}
}

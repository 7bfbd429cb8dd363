/*
 * Wraps a stored binary property value as a runtime-model entity. Static accessors find the
 * attributes and roles of its runtime class by position in AllMembers. The typed properties read
 * and write through GetMemberValue and SetMemberValue, using those attributes. Each property
 * access resolves the runtime class again, so the member order in that class must match the
 * indexes used here.
 */
using System;

using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Properties
{
public class BinaryPropertyValueData : PropValueData, IBinaryPropertyValueData
{
	#region Constructors

	protected BinaryPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persisting)
		: base(objectManager, cls, identifier, storageType, state)
	{
		return;
	}
	#endregion

	#region Runtime Model

	public static IRunTimeClass RunTimeClass()
	{
		return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BinaryPropertyValueData));
	}

	/// <summary>
	/// This class declares no typed property for the hash attribute.
	/// </summary>
	public static IRunTimeAttribute AttributeHash { get => (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
	public static IRunTimeRole RolePropDef { get => (IRunTimeRole)RunTimeClass().AllMembers[1]; }
	public static IRunTimeRole RoleDirectPropValues { get => (IRunTimeRole)RunTimeClass().AllMembers[2]; }
	public static IRunTimeRole RoleContractPropValues { get => (IRunTimeRole)RunTimeClass().AllMembers[3]; }
	public static IRunTimeAttribute AttributeValue { get => (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
	public static IRunTimeAttribute AttributeSize { get => (IRunTimeAttribute)RunTimeClass().AllMembers[5]; }
	public static IRunTimeAttribute AttributeSignature { get => (IRunTimeAttribute)RunTimeClass().AllMembers[6]; }

	#endregion

	#region Properties

	/// <summary>
	/// The getters unbox the stored object. Signature and Size throw if the member value is null or
	/// of another type, while Value yields null for a null member value.
	/// </summary>
	public Guid Signature { get => (Guid)GetMemberValue(AttributeSignature); set => SetMemberValue(AttributeSignature, value); }
	public int Size { get => (int)GetMemberValue(AttributeSize); set => SetMemberValue(AttributeSize, value); }
	public byte[] Value { get => (byte[])GetMemberValue(AttributeValue); set => SetMemberValue(AttributeValue, value); }

	#endregion
}
}

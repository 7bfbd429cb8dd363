/*
 * Wraps a runtime-model object that ties one property value to a constrained property source, to
 * the owner of the value and to a unique-value record. Each property reads or writes its member
 * through the base class's GetMemberValue and SetMemberValue, passing a role that is looked up by
 * position in this runtime class's AllMembers list. The static role accessors resolve the runtime
 * class again on every read. The positions must therefore match the model's member order.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Значение свойства c ограничениями
	/// </summary>
	public class ContractPropValueData : CoreObject, IContractPropValueData
	{
		/// <summary>
		/// Источник свойства c ограничениями
		/// </summary>
		public IContractPropertySourceData ContractPropertySource
		{
			// An explicit interface cast lets a stored null pass through, but a stored object of
			// another type throws InvalidCastException.
			get { return (IContractPropertySourceData)GetMemberValue(RoleContractPropertySource); }
			set { SetMemberValue(RoleContractPropertySource, value); }
		}

		/// <summary>
		/// Значение свойства
		/// </summary>
		public IPropValueData PropValue
		{
			get { return (IPropValueData)GetMemberValue(RolePropValue); }
			set { SetMemberValue(RolePropValue, value); }
		}

		/// <summary>
		/// Владелец значения свойства заказчика
		/// </summary>
		public IPropertyValueOwnerData PropValueOwner
		{
			get { return (IPropertyValueOwnerData)GetMemberValue(RolePropValueOwner); }
			set { SetMemberValue(RolePropValueOwner, value); }
		}

		/// <summary>
		/// Уникальное свойства ограничения
		/// </summary>
		public IUniqueContractPropertyValueData UniqueValue
		{
			get { return (IUniqueContractPropertyValueData)GetMemberValue(RoleUniqueValue); }
			set { SetMemberValue(RoleUniqueValue, value); }
		}
		
		/// <summary>
		/// The constructor is protected, and storage type defaults to Persistent and state to New.
		/// </summary>
		protected ContractPropValueData (ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New):base(objectManager, cls, identifier, storageType, state) { }
		
		/// <summary>
		/// Makes the base class's PrivateDelete available publicly, with no checks or cleanup of
		/// its own.
		/// </summary>
		public void Delete()
		{
			base.PrivateDelete();
		}

		/// <summary>
		/// Asks the factory for the classifier on every call, so each role lookup below repeats
		/// this step.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ContractPropValueData)); }
		/// <summary>
		/// Indexes follow the model's member order (0 owner, 1 source, 2 unique value, 3 property
		/// value), not the order of the properties above, so reordering either side misroutes reads
		/// and writes.
		/// </summary>
		public static IRunTimeRole RolePropValueOwner { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
		public static IRunTimeRole RoleContractPropertySource { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
		public static IRunTimeRole RoleUniqueValue { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		public static IRunTimeRole RolePropValue { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
	}
}

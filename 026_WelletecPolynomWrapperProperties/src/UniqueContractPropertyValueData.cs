/*
 * Wraps the runtime-model record for a unique value of a constrained property. The record holds an
 * integer hash, a Guid signature, the constrained property source, a table property value, and a
 * collection of constrained value objects. ContractPropValueData reaches records of this type
 * through its UniqueValue property. Members are read and written through the base CoreObject using
 * attributes and roles fetched by fixed index from this class's runtime classifier. These indexes
 * must stay in step with the model's member order.
 */
using System;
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
	/// Значение уникального свойства ограничения
	/// </summary>
	public class UniqueContractPropertyValueData : CoreObject, IUniqueContractPropertyValueData
	{
		/// <summary>
		/// Хеш-код определения свойства
		/// </summary>
		public int Hash
		{
			// Unboxing fails on a null or non-int stored value, with NullReferenceException or
			// InvalidCastException.
			get { return (int)GetMemberValue(AttributeHash); }
			set { SetMemberValue(AttributeHash, value); }
		}
		
		/// <summary>
		/// Подпись
		/// </summary>
		public Guid Signature
		{
			// Guid is a value type, so a missing stored signature fails here with
			// NullReferenceException instead of returning an empty Guid.
			get { return (Guid)GetMemberValue(AttributeSignature); }
			set { SetMemberValue(AttributeSignature, value); }
		}

		/// <summary>
		/// ContractPropValueData
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValues
		{
			// Read-only, so the collection is only reachable through the getter and has no setter
			// to replace it.
			get { return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValues); }
		}
		
		/// <summary>
		/// Источник свойства
		/// </summary>
		public IContractPropertySourceData CustomizedPropertySource
		{
			// The property name differs from its type; it stores an IContractPropertySourceData
			// under the RoleCustomizedPropertySource role.
			get { return (IContractPropertySourceData)GetMemberValue(RoleCustomizedPropertySource); }
			set { SetMemberValue(RoleCustomizedPropertySource, value); }
		}
		/// <summary>
		/// Значения свойства ограничения
		/// </summary>
		public ITablePropertyValueData TablePropertyValue
		{
			get { return (ITablePropertyValueData)GetMemberValue(RoleTablePropertyValue); }
			set { SetMemberValue(RoleTablePropertyValue, value); }
		}
		
		/// <summary>
		/// The constructor is protected, and storage type defaults to Persistent and state to New.
		/// </summary>
		protected UniqueContractPropertyValueData (ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New):base(objectManager, cls, identifier, storageType, state) { }
		
		/// <summary>
		/// Forwards to the base deletion without first touching the linked values or the
		/// collection.
		/// </summary>
		public void Delete()
		{
			base.PrivateDelete();
		}

		/// <summary>
		/// Fetches the classifier for this concrete type on each call, so every accessor below pays
		/// for one lookup.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UniqueContractPropertyValueData)); }
		/// <summary>
		/// Indexes 0 and 1 are attributes (hash, signature) and 2 to 4 are roles (constrained
		/// values, source, table value); a cast to the wrong runtime member kind throws
		/// InvalidCastException.
		/// </summary>
		public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
		public static IRunTimeAttribute AttributeSignature { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
		public static IRunTimeRole RoleContractPropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		public static IRunTimeRole RoleCustomizedPropertySource { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
		public static IRunTimeRole RoleTablePropertyValue { get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; } }
	}
}

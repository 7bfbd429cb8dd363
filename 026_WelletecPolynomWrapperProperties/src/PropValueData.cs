/*
 * Defines the contract and abstract base for a property value object. The object carries an
 * integer hash and a reference to its property definition. It also exposes two collections that
 * hold the direct and the constrained values built on it. Every member is stored in the runtime
 * model and reached through a role or attribute taken by index from the classifier resolved for
 * PropValueData. Concrete subclasses inherit these index lookups unchanged.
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
	/// Значение свойства
	/// </summary>
	public interface IPropValueData : ICoreObject
	{
		/// <summary>
		/// Хеш-значение.
		/// </summary>
		int Hash { get; set; }


		/// <summary>
		/// The collection is read-only at this level, so the interface gives callers no way to
		/// replace the collection object itself.
		/// </summary>
		ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValues { get; }


		ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValues { get; }

		/// <summary>
		/// Определение свойства
		/// </summary>
		IPropertyDefinitionData PropDef { get; set; }


	}

	/// <summary>
	/// Значение свойства
	/// </summary>
	public abstract class PropValueData : CoreObject, IPropValueData
	{
		/// <summary>
		/// Хеш-значение.
		/// </summary>
		public int Hash
		{
			// Unboxing to int throws NullReferenceException if the member holds null, and
			// InvalidCastException if it holds a boxed value of another type.
			get { return (int)GetMemberValue(AttributeHash); }
			set{ SetMemberValue(AttributeHash, value); }
		}

		/// <summary>
		/// Ссылка на DirectPropValueData
		/// </summary>
		public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValues
		{
			// The cast expects the engine to store a wrapper collection for this role; a different
			// stored type fails at the cast.
			get { return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValues); }
		}

		/// <summary>
		/// Ссылка на ContractPropValueData
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValues
		{
			get { return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValues); }
		}

		/// <summary>
		/// Определение свойства
		/// </summary>
		public IPropertyDefinitionData PropDef
		{
			get { return (IPropertyDefinitionData)GetMemberValue(RolePropDef); }
			set { SetMemberValue(RolePropDef, value); }
		}


		/// <summary>
		/// The class is abstract and the constructor is protected, so instances come only through a
		/// derived type, with Persistent storage and New state unless the caller passes other
		/// values.
		/// </summary>
		protected PropValueData (ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New):base(objectManager, cls, identifier, storageType, state) { }
		
		public void Delete()
		{
			base.PrivateDelete();
		}

		/// <summary>
		/// Resolves the classifier for the abstract base type, so the indexes below are positions
		/// in the base class's member list even when a subclass instance calls them.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropValueData)); }
		/// <summary>
		/// Positions: 0 hash attribute, 1 definition role, 2 direct values, 3 constrained values.
		/// </summary>
		public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
		public static IRunTimeRole RolePropDef { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }
		public static IRunTimeRole RoleDirectPropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		public static IRunTimeRole RoleContractPropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }

	}
}

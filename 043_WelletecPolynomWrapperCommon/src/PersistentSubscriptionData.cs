/*
 * Wraps a runtime-model object that links a publisher to a subscriber, exposing the two roles as
 * typed properties. Each role getter asks RunTimeClass() for the classifier on every access and
 * takes the member at a fixed position in AllMembers (0 for publishers, 1 for subscribers), so
 * those indices rely on that member order. Reads and writes go through the base GetMemberValue and
 * SetMemberValue.
 */
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// Класс для сущности
	/// Сохраняемая подписка?
	public class PersistentSubscriptionData : CoreObject, IPersistentSubscriptionData
	{

		/// <summary>
		/// Protected, so code outside the class hierarchy cannot call new; the defaults describe a
		/// persistent, unchanged object.
		/// </summary>
		protected PersistentSubscriptionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
		{ }


		/// Удалить объект
		public void Delete()
		{
			base.PrivateDelete();
		}


		/// Получить время выполнения класс для типа данных
		public static IRunTimeClass RunTimeClass ()
		{
			// The classifier is looked up by this wrapper's own type and cast to IRunTimeClass.
			return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PersistentSubscriptionData));
		}


		/// Мета-роль для роли PersistentPublishers
		public static IRunTimeRole RolePersistentPublishers { get => (IRunTimeRole) ((IRunTimeClassifier) RunTimeClass()).AllMembers[0]; }

		/// Мета-роль для роли PersistentSubscribers
		public static IRunTimeRole RolePersistentSubscribers { get => (IRunTimeRole) ((IRunTimeClassifier) RunTimeClass()).AllMembers[1]; }


		#region Роль PersistentPublishers
		///  Источник роли


		public IPersistentPublisherData PersistentPublishers 
	    { 
			// A stored null passes the cast; a value of any other type throws
			// InvalidCastException.
			get => (IPersistentPublisherData) GetMemberValue(RolePersistentPublishers);
			set => SetMemberValue(RolePersistentPublishers, value);
		}
		#endregion

		#region Роль PersistentSubscribers
		///  Получатель роли


		public IPersistentSubscriberData PersistentSubscribers 
	    { 
			get => (IPersistentSubscriberData) GetMemberValue(RolePersistentSubscribers);
			set => SetMemberValue(RolePersistentSubscribers, value);
		}
		#endregion

	}
}

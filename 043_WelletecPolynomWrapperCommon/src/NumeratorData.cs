using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{
	/// Класс для сущности
	/// Нумератор
	public class NumeratorData : CoreObject, INumeratorData
	{

		protected NumeratorData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
		{ }


		/// Удалить объект
		public void Delete()
		{
			base.PrivateDelete();
		}


		/// Получить время выполнения класс для типа данных
		public static IRunTimeClass RunTimeClass ()
		{
			// The classifier is fetched again on every call, and every Attribute and Role accessor
			// calls this. Those accessors pick members by position in AllMembers, so Id,
			// NumberTemplate, CounterStartNumber and NumeratorOwner must stay at 0 to 3.
			return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(NumeratorData));
		}


		/// Мета-атрибут для свойства Id
		public static IRunTimeAttribute AttributeId { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[0]; }

		/// Мета-атрибут для свойства NumberTemplate
		public static IRunTimeAttribute AttributeNumberTemplate { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[1]; }

		/// Мета-атрибут для свойства CounterStartNumber
		public static IRunTimeAttribute AttributeCounterStartNumber { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[2]; }

		/// Мета-роль для роли NumeratorOwner
		public static IRunTimeRole RoleNumeratorOwner { get => (IRunTimeRole) ((IRunTimeClassifier) RunTimeClass()).AllMembers[3]; }


		#region свойство CounterStartNumber
		/// Стартовый номер счетчика
		/// Счетчик каждый раз увеличивается на 1 Values: возможное значение старшего

		public long CounterStartNumber 
		{ 
			// Unboxing needs exactly a boxed long. A boxed int throws InvalidCastException and
			// null throws NullReferenceException.
			get => (long) GetMemberValue(AttributeCounterStartNumber);
			set => SetMemberValue(AttributeCounterStartNumber, value);
		}
        #endregion


        #region свойство NumberTemplate
        /// Шаблон номера Номер распространяется на весь контейнер
        public string NumberTemplate 
		{ 
			get => (string) GetMemberValue(AttributeNumberTemplate);
			set => SetMemberValue(AttributeNumberTemplate, value);
		}
        #endregion

        #region свойство Id

        /// Идентификатор
        public Guid Id
        {
            // Same unboxing rule: only a boxed Guid is accepted and null throws.
            get => (Guid)GetMemberValue(AttributeId);
            set => SetMemberValue(AttributeId, value);
        }

        #endregion

        #region Роль NumeratorOwner
        /// Владелец нумератора Источник роли. MappingAllowed = GetAndSetObjectMapping

		public INumeratorOwnerData NumeratorOwner 
	    { 
			// A null role value passes through the cast as null. An object without this interface
			// throws.
			get => (INumeratorOwnerData) GetMemberValue(RoleNumeratorOwner);
			set => SetMemberValue(RoleNumeratorOwner, value);
		}
		#endregion

	}
}

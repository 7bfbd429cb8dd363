using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;


// ReSharper disable DoNotCallOverridableMethodsInConstructor
// ReSharper disable ClassNeverInstantiated.Global

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Клонированная реализация пользовательских свойств для концепта
	/// </summary>
    public class ConceptClonedImplData : CoreObject, IConceptClonedImplData
    {
		/// <summary>
		/// Конструктор. Вызывается только менеджером этого класса.
		/// </summary>
		/// <param name="objectManager">Менеджер этого класса</param>
		/// <param name="cls">Класс данного объекта</param>
		/// <param name="identifier">Идентификатор для данного объекта</param>
		/// <param name="storageType">Тип хранения (постоянный/временный)</param>
		/// <param name="state">Начальное состояние</param>
		protected ConceptClonedImplData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
        {}

		/// <summary>
		/// Удалить объект
		/// </summary>
        public void Delete()
        {
            // The deletion itself is done by the CoreObject base; this method only makes it
            // public.
            PrivateDelete();
        }

		/// <summary>
		/// Получить класс этого объекта
		/// </summary>
		/// <returns>Класс этого объекта</returns>
		public static IRunTimeClass RunTimeClass()
        {
			// The Role properties below take members by position: 0 original implementation, 1
			// cloned implementation, 2 original concept. The accessors further down are listed in
			// a different order than the members, so match them by index and not by their place in
			// the file.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ConceptClonedImplData));
        }

		/// <summary>
		/// Получить интерфейс для роли Оригинальная реализация в классе Клонированная реализация пользовательских свойств для концепта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleOriginImpl => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

		/// <summary>
		/// Получить интерфейс для роли Клон реализации контракта в классе Клонированная реализация пользовательских свойств для концепта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleClonedImpl => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

		/// <summary>
		/// Получить интерфейс для роли Концепт-оригинал в классе Клонированная реализация пользовательских свойств для концепта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleOriginConcept => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

		#region Доступ к ролям
		/// <summary>
		/// Клон реализации контракта, размещаемый в концепте
		/// обратное направление: Оригинальная реализация
		/// </summary>
        public IContractRealizationData ClonedImpl
        {
            // ClonedImpl and OriginImpl both hold IContractRealizationData, at indices 1 and 0. If
            // one accessor used the other's Role, the two ends would swap with no type error. An
            // unset role reads as null.
            get => (IContractRealizationData)GetMemberValue(RoleClonedImpl);
			set => SetMemberValue(RoleClonedImpl, value);
        }
		/// <summary>    
		/// Концепт-оригинал
		/// </summary>
        public IConceptData OriginConcept
        {
            // The concept is stored as its own role, separate from the implementation links.
            // Reading it does not derive it from OriginImpl.
            get => (IConceptData)GetMemberValue(RoleOriginConcept);
			set => SetMemberValue(RoleOriginConcept, value);
        }
		/// <summary>    
		/// В качестве значения свойства для реализации контракта указывается оригинальная реализация. Формулировка "Дочерние реализации контракта" не очень подходит, т.к. нижние реализации контракта могут не только расширять верхние реализации, но и дублировать их полностью.                                                                                                      Данная ассоциация должна восприниматься как двусторонняя.       
		/// Оригинальная реализация
		/// Реализованные интерфейсы объекта
		/// обратное направление: Клоны реализации контракта
		/// </summary>
        public IContractRealizationData OriginImpl
        {
            // A value that does not implement IContractRealizationData throws InvalidCastException
            // when read. Null is returned while the role is unset.
            get => (IContractRealizationData)GetMemberValue(RoleOriginImpl);
			set => SetMemberValue(RoleOriginImpl, value);
        }
		#endregion Доступ к ролям
	}
}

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
	/// Реализация пользовательского peквизита, описывающая возможные значения
	/// </summary>
    public class PropertyImplementationData : CoreObject, IPropertyImplementationData
    {
		/// <summary>
		/// Конструктор. Вызывается только менеджером этого класса.
		/// </summary>
		/// <param name="objectManager">Менеджер этого класса</param>
		/// <param name="cls">Класс данного объекта</param>
		/// <param name="identifier">Идентификатор для данного объекта</param>
		/// <param name="storageType">Тип хранения (постоянный/временный)</param>
		/// <param name="state">Начальное состояние</param>
		protected PropertyImplementationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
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
			// The Role properties below take members by position: 0 owner of the implementation, 1
			// property qualifier, 2 cloned implementations, 3 original implementation, 4
			// association member. A change in the model's member order shifts every accessor with
			// no compile-time error. Indices 2 and 3 are the two ends the documentation calls
			// reverse directions of one association, so mixing them up swaps the two ends.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropertyImplementationData));
        }

		/// <summary>
		/// Получить интерфейс для роли Владелец реализации свойства в классе Реализация пользовательского свойства, описывающая возможные значения (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RolePropValueOwnerImpl => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

		/// <summary>
		/// Получить интерфейс для роли Определение свойства в классе Реализация пользовательского свойства, описывающая возможные значения (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

		/// <summary>
		/// Получить интерфейс для роли Реализации пользовательского свойства, использующие данную в классе Реализация пользовательского свойства, описывающая возможные значения (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleClonedImpls => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

		/// <summary>
		/// Получить интерфейс для роли Оригинальная реализация в классе Реализация пользовательского свойства, описывающая возможные значения (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleOriginImpl => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

		/// <summary>
		/// Получить интерфейс для роли Член ассоциации в классе Реализация пользовательского свойства, описывающая возможные значения (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleLinkMember => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];

		#region Доступ к ролям
		/// <summary>
		/// Клонированные реализации пользовательских свойств.
		/// В качестве значения свойства для реализации пользовательского свойства указывается оригинальная реализация. Предполагается, что выбор конкретной реализации не будет определяться значением свойства, указанным здесь. 
		/// Формулировка "Дочерние реализации пользовательского свойства" не очень подходит, т.к. нижние реализации пользовательского свойства могут не только расширять верхние реализации,  но и дублировать их полностью. 
		/// Данная ассоциация должна восприниматься как двусторонняя. 
		/// обратное направление: Оригинальная реализация
		/// </summary>
        public ICoreObjectWrapperCollection<IPropertyImplementationData> ClonedImpls => (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RoleClonedImpls);
		/// <summary>
		/// Член ассоциации. Element of an association.
		/// обратное направление: Реализация члена ассоциации
		/// </summary>
        public ILinkInstanceData LinkMember
        {
            // An unset role casts to null. A stored object of another interface throws
            // InvalidCastException.
            get => (ILinkInstanceData)GetMemberValue(RoleLinkMember);
			set => SetMemberValue(RoleLinkMember, value);
        }
		/// <summary>
		/// Оригинальная реализация. Original implementation.
		/// обратное направление: Клонированные реализации пользовательских свойств
		/// </summary>
        public IPropertyImplementationData OriginImpl
        {
            // ClonedImpls has no setter, so in this class this setter is the only place the origin
            // link is assigned. Reading returns null for an implementation that is not a clone.
            get => (IPropertyImplementationData)GetMemberValue(RoleOriginImpl);
			set => SetMemberValue(RoleOriginImpl, value);
        }
		/// <summary>    
		/// Определение свойства объекта
		/// </summary>
        public IPropertyQualifierData PropertyQualifier
        {
            // The role is typed as IPropertyQualifierData, so values must implement that interface
            // to read back without InvalidCastException.
            get => (IPropertyQualifierData)GetMemberValue(RolePropertyQualifier);
			set => SetMemberValue(RolePropertyQualifier, value);
        }
		/// <summary>    
		/// Владелец реализации свойства
		/// </summary>
        public IPropertyValueOwnerData PropValueOwnerImpl
        {
            // The null and cast rules are the same as for LinkMember.
            get => (IPropertyValueOwnerData)GetMemberValue(RolePropValueOwnerImpl);
			set => SetMemberValue(RolePropValueOwnerImpl, value);
        }
		#endregion Доступ к ролям
	}
}

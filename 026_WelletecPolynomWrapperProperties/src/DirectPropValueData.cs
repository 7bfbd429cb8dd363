using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Measurements;


// ReSharper disable DoNotCallOverridableMethodsInConstructor
// ReSharper disable ClassNeverInstantiated.Global

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Значение для пользовательского свойства объекта данного объекта
	/// </summary>
    public class DirectPropValueData : CoreObject, IDirectPropValueData
    {
		/// <summary>
		/// Конструктор. Вызывается только менеджером этого класса.
		/// </summary>
		/// <param name="objectManager">Менеджер этого класса</param>
		/// <param name="cls">Класс данного объекта</param>
		/// <param name="identifier">Идентификатор для данного объекта</param>
		/// <param name="storageType">Тип хранения (постоянный/временный)</param>
		/// <param name="state">Начальное состояние</param>
		protected DirectPropValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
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
			// The Role properties below take members of this classifier by position: 0 owner, 1
			// property definition, 2 property value, 3 measure unit. If the member order in the
			// model changes, each accessor silently reads a different role and nothing fails at
			// compile time. Every Role access looks the classifier up again, because nothing is
			// cached in this class.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DirectPropValueData));
        }

		/// <summary>
		/// Получить интерфейс для роли Владелец в классе Значение для пользовательского свойства объекта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleDirectOwner => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

		/// <summary>
		/// Получить интерфейс для роли Определение свойства в классе Значение для пользовательского свойства объекта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RolePropDef => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

		/// <summary>
		/// Получить интерфейс для роли Значение свойства в классе Значение для пользовательского свойства объекта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RolePropValue => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

		/// <summary>
		/// Получить интерфейс для роли Единица измерения в классе Значение для пользовательского свойства объекта (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleMeasureUnit => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

		#region Доступ к ролям
		/// <summary>    
		/// Значение свойства для указанного объекта (Формулировка "Значения пользовательских свойств объекта")
		/// Дополнительные свойства.
		/// обратное направление: Владелец
		/// </summary>
        public ICustomPropertyValueOwnerData DirectOwner
        {
            // An unset role casts to null. A stored object that does not implement the interface
            // throws InvalidCastException here.
            get => (ICustomPropertyValueOwnerData)GetMemberValue(RoleDirectOwner);
			set => SetMemberValue(RoleDirectOwner, value);
        }
		/// <summary>    
		/// Единица измерения
		/// </summary>
        public IMeasureUnitData MeasureUnit
        {
            // The accessors are not in member order: MeasureUnit reads index 3, PropDef index 1,
            // PropValue index 2.
            get => (IMeasureUnitData)GetMemberValue(RoleMeasureUnit);
			set => SetMemberValue(RoleMeasureUnit, value);
        }
		/// <summary>    
		/// Определение свойства объекта
		/// </summary>
        public IPropertyDefinitionData PropDef
        {
            get => (IPropertyDefinitionData)GetMemberValue(RolePropDef);
			set => SetMemberValue(RolePropDef, value);
        }
		/// <summary>    
		/// Значение дополнительного свойства. (Формулировка "Значение пользовательского свойства объекта")
		/// Дополнительные свойства.
		/// обратное направление: Объект значений
		/// </summary>
        public IPropValueData PropValue
        {
            // The null and cast rules are the same as for DirectOwner. Nothing here checks that
            // the value fits the PropDef it is paired with.
            get => (IPropValueData)GetMemberValue(RolePropValue);
			set => SetMemberValue(RolePropValue, value);
        }
		#endregion Доступ к ролям
	}
}

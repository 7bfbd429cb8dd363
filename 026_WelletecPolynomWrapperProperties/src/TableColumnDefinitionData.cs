using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Определение колонки в таблице определений свойств.
	/// </summary>
    public class TableColumnDefinitionData : CoreObject, ITableColumnDefinitionData, IAbleToHaveIdData
    {
		/// <summary>
		/// Конструктор. Вызывается только менеджером этого класса.
		/// </summary>
		/// <param name="objectManager">Менеджер этого класса</param>
		/// <param name="cls">Класс данного объекта</param>
		/// <param name="identifier">Идентификатор для данного объекта</param>
		/// <param name="storageType">Тип хранения (постоянный/временный)</param>
		/// <param name="state">Начальное состояние</param>
		protected TableColumnDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New) : base(objectManager, cls, identifier, storageType, state)
        {}

		/// <summary>
		/// Удалить объект
		/// </summary>
        public void Delete()
        {
            PrivateDelete();
        }

		/// <summary>
		/// Получить класс этого объекта
		/// </summary>
		/// <returns>Класс этого объекта</returns>
		public static IRunTimeClass RunTimeClass()
        {
			// Members mix attributes and roles by position: 0 Id attribute, 1 table settings role,
			// 2 property qualifier role, 3 Width attribute, 4 inner measure unit role. The
			// attribute accessors cast to IRunTimeAttribute, so if an index pointed at a role it
			// would throw InvalidCastException on first use.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TableColumnDefinitionData));
        }

		/// <summary>
		/// Получить интерфейс для атрибута Id в классе Определение колонки в таблице определений свойств (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

		/// <summary>
		/// Получить интерфейс для роли Настройки таблицы в классе Определение колонки в таблице определений свойств (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleStructureItemTableSettings => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

		/// <summary>
		/// Получить интерфейс для роли Определение концепта в классе Определение колонки в таблице определений свойств (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

		/// <summary>
		/// Получить интерфейс для атрибута Width в классе Определение колонки в таблице определений свойств (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeAttribute AttributeWidth => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

		/// <summary>
		/// Получить интерфейс для роли Внутренняя единица измерения в классе Определение колонки в таблице определений свойств (вычисляет открытое соединение в онтологии)
		/// </summary>
		public static IRunTimeRole RoleInnerMeasureUnit => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];

		#region Доступ к атрибутам

		/// <summary>
		/// Ширина колонки
		/// </summary>
		public int Width
		{
			// This unboxes. A null stored value throws NullReferenceException instead of giving 0.
			// A value boxed as another numeric type, such as long or short, throws
			// InvalidCastException and is not converted.
			get => (int)GetMemberValue(AttributeWidth);
            // The value is stored boxed as int, which is the form the getter's unboxing expects.
            set => SetMemberValue(AttributeWidth, value);
        }

		#endregion

		/// <summary>
		/// Уникальный идентификатор
		/// </summary>
		public System.Guid Id
		{
			// The unboxing rules are the same as for Width. A missing value throws
			// NullReferenceException, and only a boxed Guid reads back.
			get => (System.Guid)GetMemberValue(AttributeId);
            set => SetMemberValue(AttributeId, value);
        }

		#region Доступ к ролям
		/// <summary>    
		/// Внутренняя единица измерения. Отображается и редактируется в клиенте, а в сервере всегда имеет выбранную через настройки единицу измерения. При смене настроек единиц измерения меняется и значения внутренних единиц измерения.
		/// </summary>
        public IMeasureUnitData InnerMeasureUnit
        {
            // This accessor reads and writes the stored reference as is. It does no unit
            // conversion itself.
            get => (IMeasureUnitData)GetMemberValue(RoleInnerMeasureUnit);
			set => SetMemberValue(RoleInnerMeasureUnit, value);
        }
		/// <summary>    
		/// Определение концепта. Property qualifier to which this table column is intended.
		/// </summary>
        public IPropertyQualifierData PropertyQualifier
        {
            // The role is typed as IPropertyQualifierData. An unset role reads as null, and an
            // object of another interface throws InvalidCastException.
            get => (IPropertyQualifierData)GetMemberValue(RolePropertyQualifier);
			set => SetMemberValue(RolePropertyQualifier, value);
        }
		/// <summary>    
		/// Настройки таблицы
		/// обратное направление: Определение колонки в таблице
		/// </summary>
        public ITableSettingsData StructureItemTableSettings
        {
            // The documentation names the reverse direction on the table settings side. Only this
            // end is accessed here, and an unset value reads as null.
            get => (ITableSettingsData)GetMemberValue(RoleStructureItemTableSettings);
			set => SetMemberValue(RoleStructureItemTableSettings, value);
        }
		#endregion Доступ к ролям
	}
}

using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Abstract metadata wrapper for a table-row property definition. Concrete row property kinds
	/// derive from it and pass their own runtime class to this constructor.
	/// </summary>
	public abstract class RowPropertyDefinitionData : PropertyDefinitionData, IRowPropertyDefinitionData
	{
		/// <summary>
		/// The defaults describe an object stored to the data layer in its actual state. Pass other
		/// values only for objects that differ from that.
		/// </summary>
		protected RowPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Actual)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Resolves the runtime class for this type itself, not for a derived one. The static
		/// accessors below therefore read this class's member list even when reached through a
		/// subclass.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Each accessor calls this again, so every member lookup goes through the factory.
			// Every accessor reads AllMembers by fixed position, so the runtime class must keep
			// its members in this order.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RowPropertyDefinitionData));
		}

		/// <summary>
		/// Идентификатор класса строки св-ва или элемента структуры таблицы
		/// </summary>
		public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
		/// <summary>
		/// Рекомендованный код св-ва
		/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
		/// <summary>
		/// Подписчики (кто подписан на св-во и может его изменить)
		/// </summary>
		public static IRunTimeRole RolePersistentSubscribers { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		/// <summary>
		/// Данные подписки на св-во
		/// </summary>
		public static IRunTimeRole RolePersistentSubscriptionData { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
		/// <summary>
		/// Содержит текст, описывающий план.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; } }
		/// <summary>
		/// Строковые атрибуты определения свойства
		/// </summary>
		public static IRunTimeRole RoleStringAttributes { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
		/// <summary>
		/// Элемент класса-владельца, в котором находится св-во
		/// </summary>
		public static IRunTimeRole RoleOwnerNode { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
		/// <summary>
		/// Концевые вершины определения условия сравнения
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; } }
		/// <summary>
		/// Определения свойств класса
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; } }
		/// <summary>
		/// Значения свойств-владельцев
		/// </summary>
		public static IRunTimeRole RolePropValueOwnerImpl { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; } }
		/// <summary>
		/// These three roles have no summary. Like the others, they are read by position: 10, 11
		/// and 12 of the member list.
		/// </summary>
		public static IRunTimeRole RolePropertyImplementationData { get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; } }
		public static IRunTimeRole RoleStructureItemTableSettings { get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; } }
		public static IRunTimeRole RoleTableColumnDefinitionData { get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; } }
		/// <summary>
		/// Наименование свойства
		/// </summary>
		public static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[13]; } }
		/// <summary>
		/// Значения свойства. Обратная сторона.
		/// </summary>
		public static IRunTimeRole RolePropValues { get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; } }
		/// <summary>
		/// Отчеты, таблицы и наборы данных, источниковыми объектами которых является объект
		/// </summary>
		public static IRunTimeRole RoleInPropertySources { get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; } }
		/// <summary>
		/// Элемент структуры строки таблицы, в который входит поисковое условие
		/// </summary>
		public static IRunTimeRole RoleInSearchConditions { get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; } }
		/// <summary>
		/// Владелец св-ва, часто бизнес-объетка
		/// </summary>
		public static IRunTimeRole RoleDirectOwner { get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; } }
		/// <summary>
		/// Значения атрибутов владельца
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData { get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; } }
	}
}

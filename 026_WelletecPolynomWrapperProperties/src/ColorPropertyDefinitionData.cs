/*
 * Describes the runtime-model layout of a colour-typed characteristic definition and adds no
 * instance data. Each static property fetches the class from the runtime classifier and picks one
 * member from AllMembers at a fixed position. There are 19 members in all, at indices 0 to 18, and
 * attributes and roles are mixed among them. The properties only return descriptors: reading or
 * writing values for them goes through the base class's member access. Nothing is cached, so every
 * access repeats the classifier lookup.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Engine.Common;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Wrapper.Common;
	using Welletec.Polynom.Wrapper.Measurements;
	using Welletec.Polynom.Wrapper.Properties;
	using Welletec.Polynom.Wrapper.Storage;

	public class ColorPropertyDefinitionData : PropertyDefinitionData, IColorPropertyDefinitionData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		protected ColorPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Existent)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		public static IRunTimeClass RunTimeClass()
		{
			// The typeof here is hard-coded, so a subclass calling RunTimeClass() still gets this
			// class's classifier rather than its own. The cast to IRunTimeClass throws
			// InvalidCastException if the registered classifier is another kind.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.ColorPropertyDefinitionData));
		}
		
		#region Runtime model info

		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// The positions are hard-wired. If the model's member order changes, a getter
				// returns a different member, or throws InvalidCastException when that member is
				// of the other kind.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		
		/// <summary>
		/// Уникальный код
		/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}
		
		/// <summary>
		/// Подписчики публикации
		/// </summary>
		public static IRunTimeRole RolePersistentSubscribers
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}
		
		/// <summary>
		/// Данные подписки
		/// </summary>
		public static IRunTimeRole RolePersistentSubscriptionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		
		/// <summary>
		/// Примечание
		/// </summary>
		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}
		
		/// <summary>
		/// Строковые значения
		/// </summary>
		public static IRunTimeRole RoleStringAttributes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}
		
		/// <summary>
		/// Хранилище звеньев
		/// </summary>
		public static IRunTimeRole RoleOwnerNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}
		
		/// <summary>
		/// Компоненты условий сравнения
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}
		
		/// <summary>
		/// Характеристики условий сравнения
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}
		
		/// <summary>
		/// Объекты-источники значений характеристик
		/// </summary>
		public static IRunTimeRole RolePropValueOwnerImpl
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}
		
		/// <summary>
		/// Реализация наследования характеристиких классов
		/// </summary>
		public static IRunTimeRole RolePropertyImplementationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}
		
		/// <summary>
		/// Настройки таблицы табличной формы объекта
		/// </summary>
		public static IRunTimeRole RoleStructureItemTableSettings
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}
		
		/// <summary>
		/// Определения колонок таблицы
		/// </summary>
		public static IRunTimeRole RoleTableColumnDefinitionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[12];
			}
		}
		
		/// <summary>
		/// Имя
		/// </summary>
		public static IRunTimeAttribute AttributeName
		{
			get
			{
				// AttributeName sits at index 13, after the run of roles from 5 to 12, so
				// attributes are not grouped together in AllMembers order.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[13];
			}
		}
		
		/// <summary>
		/// Значения характеристики
		/// </summary>
		public static IRunTimeRole RolePropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}
		
		/// <summary>
		/// Источники
		/// </summary>
		public static IRunTimeRole RoleInPropertySources
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}
		
		/// <summary>
		/// Условия поиска
		/// </summary>
		public static IRunTimeRole RoleInSearchConditions
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[16];
			}
		}
		
		/// <summary>
		/// Владелец
		/// </summary>
		public static IRunTimeRole RoleDirectOwner
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[17];
			}
		}
		
		/// <summary>
		/// Значения характеристики
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				// Index 18 is the highest position read here. An AllMembers collection with fewer
				// than 19 entries makes this getter throw an out-of-range exception.
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
		
		#endregion

	}
	
	
}

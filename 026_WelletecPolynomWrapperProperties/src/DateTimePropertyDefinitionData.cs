/*
 * Gives the runtime-model descriptors for a date-and-time characteristic definition. It adds no
 * stored state and no typed value property. Its static getters fetch this class from the runtime
 * classifier and index the AllMembers list at fixed positions 0 to 18. The layout matches the
 * colour definition wrapper index for index, with the same names at the same positions. Every
 * getter repeats the classifier lookup rather than caching it.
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

	public class DateTimePropertyDefinitionData : PropertyDefinitionData, IDateTimePropertyDefinitionData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		protected DateTimePropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Existent)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		public static IRunTimeClass RunTimeClass()
		{
			// Passing this exact type, rather than GetType(), ties every descriptor below to the
			// DateTimePropertyDefinitionData classifier, even when the call comes through a
			// subclass.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.DateTimePropertyDefinitionData));
		}
		
		#region Runtime model info

		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// Each getter calls RunTimeClass() again before indexing, so reading several
				// descriptors costs one classifier lookup apiece.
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
				// Roles and attributes alternate through the list, so each getter's cast must
				// agree with the kind of member at its index. A mismatch throws
				// InvalidCastException.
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
				// AttributeName at index 13 follows the block of roles from 5 to 12, so attribute
				// positions are not contiguous.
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
				// Index 18 is the highest position read. An AllMembers collection with fewer than
				// 19 entries makes this getter throw an out-of-range exception.
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
		
		#endregion

	}
	
	
}

using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Storage;



namespace Welletec.Polynom.Wrapper.Properties 
{
	/// <summary>
	/// Schema wrapper for an optic property definition. Each static accessor below fetches a member
	/// of this class's run-time classifier by position, so the slots 0 to 18 must follow the order
	/// of AllMembers for this class exactly.
	/// </summary>
	public class OpticPropertyDefinitionData : PropertyDefinitionData, IOpticPropertyDefinitionData
	{
		/// <summary>
		/// Protected, so instances are created through the object manager or by subclasses. Unless
		/// told otherwise, a new object starts with Persistent storage and the Alive state.
		/// </summary>
		protected OpticPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Alive) 
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Looks the classifier up again on every call and keeps nothing, so each accessor read
		/// costs one lookup.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(OpticPropertyDefinitionData));
		}

		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{ 
			get 
			{
				// The cast checks what kind of member sits in the slot. If the schema order shifts
				// and an attribute lands where a role is expected, or the reverse, this throws
				// InvalidCastException rather than returning the wrong member.
				return (IRunTimeAttribute)OpticPropertyDefinitionData.RunTimeClass().AllMembers[0];
			}
		}

		/// <summary>
		/// Абсолютный код
		/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyDefinitionData.RunTimeClass().AllMembers[1];
			}
		}

		/// <summary>
		/// Persistent подписчики
		/// </summary>
		public static IRunTimeRole RolePersistentSubscribers
		{ 
			get 
			{
				// Attributes and roles are mixed in slot order (0 and 1 are attributes, 2 and 3
				// are roles), so each accessor's return type depends on its slot, not on any
				// grouping.
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[2];
			}
		}

		/// <summary>
		/// Persistent информация о подписанных на свойство ресурсах
		/// </summary>
		public static IRunTimeRole RolePersistentSubscriptionData
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[3];
			}
		}

		/// <summary>
		/// Описание
		/// </summary>
		public static IRunTimeAttribute AttributeDescription
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyDefinitionData.RunTimeClass().AllMembers[4];
			}
		}

		/// <summary>
		/// Атрибуты
		/// </summary>
		public static IRunTimeRole RoleStringAttributes
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[5];
			}
		}

		/// <summary>
		/// Корневая таблица-владелец
		/// </summary>
		public static IRunTimeRole RoleOwnerNode
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[6];
			}
		}

		/// <summary>
		/// Тип объекта-сравнения
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[7];
			}
		}

		/// <summary>
		/// Qualifier-источник
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[8];
			}
		}

		/// <summary>
		/// Владелец
		/// </summary>
		public static IRunTimeRole RolePropValueOwnerImpl
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[9];
			}
		}

		/// <summary>
		/// Данные настроек значения
		/// </summary>
		public static IRunTimeRole RolePropertyImplementationData
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[10];
			}
		}

		/// <summary>
		/// Колонка таблицы
		/// </summary>
		public static IRunTimeRole RoleStructureItemTableSettings
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[11];
			}
		}

		/// <summary>
		/// Колонка таблицы
		/// </summary>
		public static IRunTimeRole RoleTableColumnDefinitionData
		{ 
			get 
			{
				// Slot 12 is a different role from slot 11 even though both have the same
				// description. Choose between them by name, not by description.
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[12];
			}
		}

		/// <summary>
		/// Наименование
		/// </summary>
		public static IRunTimeAttribute AttributeName
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyDefinitionData.RunTimeClass().AllMembers[13];
			}
		}

		/// <summary>
		/// Значения свойства
		/// </summary>
		public static IRunTimeRole RolePropValues
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[14];
			}
		}

		/// <summary>
		/// Источник свойства
		/// </summary>
		public static IRunTimeRole RoleInPropertySources
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[15];
			}
		}

		/// <summary>
		/// Применения критерия сравнения в поиска по строению
		/// </summary>
		public static IRunTimeRole RoleInSearchConditions
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[16];
			}
		}

		/// <summary>
		/// РазместившийПрямоеЗначениеСвойства
		/// </summary>
		public static IRunTimeRole RoleDirectOwner
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[17];
			}
		}

		/// <summary>
		/// ДанныеПрямогоЗначенияСвойства
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyDefinitionData.RunTimeClass().AllMembers[18];
			}
		}
	}
}

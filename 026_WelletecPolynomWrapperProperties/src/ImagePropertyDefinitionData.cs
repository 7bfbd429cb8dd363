using Welletec.Polynom.Engine.Common.Interfaces;
using System;

using Welletec.Polynom.Calc;

using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// ImagePropertyDefinitionData Class
	/// </summary>
	public class ImagePropertyDefinitionData : PropertyDefinitionData, IImagePropertyDefinitionData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="objectManager">Менеджер CoreObject'ов</param>
		/// <param name="cls">Класс</param>
		/// <param name="identifier">Идентификатор объекта в системе</param>
		/// <param name="storageType">Тип хранения объекта</param>
		/// <param name="state">Состояние</param>
		protected ImagePropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Loaded) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Метакласс
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Resolves the runtime class from this CLR type on every call. Each static accessor
			// below calls it, so each accessor goes back through the factory rather than using a
			// stored value.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ImagePropertyDefinitionData));
		}




		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			// Each accessor reads AllMembers at a fixed position, so these indexes must follow the
			// member order of the runtime class. If they drift, an accessor returns another
			// member. It can also throw InvalidCastException where an attribute sits at a role's
			// position, or the reverse.
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
		}

		/// <summary>
		/// Абсолютный код
		/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode
		{
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
		}

		/// <summary>
		/// Подписчик
		/// </summary>
		public static IRunTimeRole RolePersistentSubscribers
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
		}

		/// <summary>
		/// Данные подписки сохраняемого подписчика
		/// </summary>
		public static IRunTimeRole RolePersistentSubscriptionData
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
		}

		/// <summary>
		/// Примечание
		/// </summary>
		public static IRunTimeAttribute AttributeDescription
		{
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
		}

		/// <summary>
		/// Сторока параметров
		/// </summary>
		public static IRunTimeRole RoleStringAttributes
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
		}

		/// <summary>
		/// Владелец
		/// </summary>
		public static IRunTimeRole RoleOwnerNode
		{
			// A role can have the same position in the other property-definition classes, but each
			// accessor resolves against its own runtime class. An index here is only correct for
			// this type.
			get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
		}

		/// <summary>
		/// Условие сравнения(откуда мы ссылаемся (Начало))
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
		}

		/// <summary>
		/// Квалификатор
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
		}

		/// <summary>
		/// Владелец параметра
		/// </summary>
		public static IRunTimeRole RolePropValueOwnerImpl
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
		}

		/// <summary>
		/// Данные о параметре владеющем параметром
		/// </summary>
		public static IRunTimeRole RolePropertyImplementationData
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
		}

		/// <summary>
		/// Параметры обработки
		/// </summary>
		public static IRunTimeRole RoleStructureItemTableSettings
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; }
		}

		/// <summary>
		/// Определение колонки
		/// </summary>
		public static IRunTimeRole RoleTableColumnDefinitionData
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
		}
		
		/// <summary>
		/// Имя
		/// </summary>
		public static IRunTimeAttribute AttributeName
		{
			// Attributes and roles interleave in this list. A member inserted earlier shifts every
			// later position, including the role casts that follow.
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
		}
		

		/// <summary>
		/// Параметры
		/// </summary>
		public static IRunTimeRole RolePropValues
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; }
		}

		/// <summary>
		/// Используется в источниках
		/// </summary>
		public static IRunTimeRole RoleInPropertySources
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; }
		}

		/// <summary>
		/// Используется в условиях
		/// </summary>
		public static IRunTimeRole RoleInSearchConditions
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; }
		}


		/// <summary>
		/// Прямой владелец
		/// </summary>
		public static IRunTimeRole RoleDirectOwner
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; }
		}
		
		
		/// <summary>
		/// Прямые параметры графического изображения
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData
		{
			// This is the last position used here. Positions 0 to 18 match
			// DoublePropertyDefinitionData name for name, and that class adds its unit-of-measure
			// role at 19.
			get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; }
		}


	}
}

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
	/// DoublePropertyDefinitionData Class
	/// </summary>
	public class DoublePropertyDefinitionData : PropertyDefinitionData, IDoublePropertyDefinitionData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="objectManager">Менеджер CoreObject'ов</param>
		/// <param name="cls">Класс</param>
		/// <param name="identifier">Идентификатор объекта в системе</param>
		/// <param name="storageType">Тип хранения объекта</param>
		/// <param name="state">Состояние</param>
		protected DoublePropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Loaded) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Метакласс
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Resolves the runtime class from this CLR type on every call. Every accessor below
			// repeats this lookup before indexing.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DoublePropertyDefinitionData));
		}




		/// <summary>
		/// Идентификатор
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			// Positions 0 to 18 follow the same order and names as ImagePropertyDefinitionData,
			// but are read from this class's own runtime class. A wrong index returns another
			// member, or throws InvalidCastException when the member is not an attribute.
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
			// This attribute sits between roles. Moving or inserting a member before it shifts
			// every later index in this file, including the unit-of-measure role at 19.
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
		/// Прямые параметры вещественных чисел
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData
		{
			// This is the same position and name as the image definition's direct-value role.
			// Which values it links to depends on the runtime class resolved above, not on the
			// accessor name.
			get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; }
		}

		/// <summary>
		/// Объект-владелец единицы измерения
		/// </summary>
		public static IRunTimeRole RoleMeasureEntity
		{
			// Position 19 exists only in this class and is the last member. A member placed before
			// it in the runtime class would move it, and the cast would then fail or return the
			// wrong role.
			get { return (IRunTimeRole)RunTimeClass().AllMembers[19]; }
		}	
		
		/// <summary>
		/// Объект-владелец единицы измерения
		/// </summary>
		public new IMeasureEntityData MeasureEntity
		{
			// Marked new, so any inherited member of this name is hidden, and a caller typed as
			// the base class reaches that member, not this role. This is a reference cast, so an
			// unset role yields null. A stored object that is not an IMeasureEntityData throws
			// InvalidCastException.
			get { return (IMeasureEntityData)GetMemberValue(RoleMeasureEntity); }
			set { SetMemberValue(RoleMeasureEntity, value); }
		}
	}
}

using System;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// 
    /// <para>Язык: ru-RU</para>
    /// <para>Перечислимый параметр записи с наименованиями</para> 
    /// </summary>
/// <summary>
        /// 
        /// <para>Язык: en-US</para>
        /// <para>Enumerable row parameter with name</para> 
        /// </summary>
    public class EnumBoolPropertyDefinitionData: EnumWithDescriptionPropertyDefinitionData, IEnumBoolPropertyDefinitionData
    {
        #region constructors

        /// <summary>
        /// Базовый конструктор <see cref="EnumBoolPropertyDefinitionData" />
        /// </summary>
        /// <param name="objectManager">Менеджер объектов системы Полином</param>
        /// <param name="cls">runtime-класс объекта</param>
        /// <param name="identifier">Идентификатор объекта</param>
        /// <param name="storageType">Тип хранения объекта</param>
        /// <param name="state">Состояние объекта после инициализации</param>
        protected EnumBoolPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {}

        #endregion constructors

        #region static members

        /// <summary>
        /// Класс <see cref="EnumBoolPropertyDefinitionData" />
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            // Hides the base lookup so that positions 0 to 19 below index this class's own member
            // list. Each accessor calls it again on every read.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumBoolPropertyDefinitionData));
        }

	    /// <summary>
	    /// Идентификатор
	    /// </summary>
	    public static IRunTimeAttribute AttributeId
	    {
		    // AllMembers is read by position, so this wrapper depends on the model listing its
		    // members in exactly this order. If an attribute position holds a role, or the
		    // reverse, the cast throws InvalidCastException. If two members of the same kind swap
		    // places, nothing fails and the wrong member is returned.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Абсолютный (уникальный) код</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Absolute (unique) code</para> 
	    /// </summary>
	    public static IRunTimeAttribute AttributeAbsoluteCode
	    {
		    // Positions 0 and 1 are attributes and 2 and 3 are roles. Inserting a member anywhere
		    // in the model shifts every later index in this class.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Сохраняемые подписчики</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Persistent subscribers</para> 
	    /// </summary>
	    public static IRunTimeRole RolePersistentSubscribers
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Сохраняемые данные подписчиков</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Persistent subscription data</para> 
	    /// </summary>
	    public static IRunTimeRole RolePersistentSubscriptionData
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; }
	    }

	    /// <summary>
	    /// Описание
	    /// </summary>
	    public static IRunTimeAttribute AttributeDescription
	    {
		    // Attributes and roles are interleaved rather than grouped, so a member's kind cannot
		    // be inferred from its index. Each cast below must match the model entry at that
		    // position.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Строковые артибуты</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>String attributes</para> 
	    /// </summary>
	    public static IRunTimeRole RoleStringAttributes
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Родительский объект</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Parent object</para> 
	    /// </summary>
	    public static IRunTimeRole RoleOwnerNode
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Конец порции при инкрементном формировании</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>End of the portion in the case of the increment generation</para> 
	    /// </summary>
	    public static IRunTimeRole RoleComparingConditionDefinitionEnd
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Идентификатор параметра записи, меняющегося в порции данных при инкрементном формировании</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Identifier of the row parameter which is changing in the  portion of the data in the case of increment generation</para> 
	    /// </summary>
	    public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Владелец контейнера значений</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Owner of the container of values</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropValueOwnerImpl
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Данные, описывающие свойство объекта учета</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>The data, describing property of object accounting</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropertyImplementationData
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Настройки отображения колонок интерфейса</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Display settings of user interface columns</para> 
	    /// </summary>
	    public static IRunTimeRole RoleStructureItemTableSettings
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Описание колонки таблицы данных интерфейса</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Description of data table column of user interface</para> 
	    /// </summary>
	    public static IRunTimeRole RoleTableColumnDefinitionData
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12]; }
	    }

	    /// <summary>
	    /// Наименованиe
	    /// </summary>
	    public static IRunTimeAttribute AttributeName
	    {
		    // Position 13 is an attribute sitting between roles at 12 and 14. It is the only
		    // attribute after position 4.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[13]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Контейнер значений параметра записи</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Container of the values of row parameter</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropValues
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения параметра записи, являющегося источником параметра текущей записи</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Values of selected row parameter which is the source of the parameter of the current row</para> 
	    /// </summary>
	    public static IRunTimeRole RoleInPropertySources
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Условия поиска</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Search conditions</para> 
	    /// </summary>
	    public static IRunTimeRole RoleInSearchConditions
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Оболочка класса, задаваемого множеством значений</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>The case of the class, specified by the set of values</para> 
	    /// </summary>
	    public static IRunTimeRole RoleDirectOwner
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[17]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения свойства, задающие множество</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Values of the property, determining the set</para> 
	    /// </summary>
	    public static IRunTimeRole RoleDirectPropValueData
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[18]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения перечисления</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Values of enumeration</para> 
	    /// </summary>
	    public static IRunTimeRole RoleItems
	    {
		    // Position 19 is the last index used here and the one Items reads. If the model drops
		    // or moves it, Items breaks with it.
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[19]; }
	    }

        #endregion static members

        #region properties

        /// <summary>
		/// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения перечисления</para> 
        /// </summary>
/// <summary>
		/// 
		/// <para>Язык: en-US</para>
		/// <para>Values of enumeration</para> 
        /// </summary>
        public ICoreObjectWrapperCollection<IEnumBoolItemData> Items
        {
            // There is no setter, so this wrapper offers no way to replace the collection; changes
            // go through the returned object. A null from GetMemberValue passes through the cast
            // as null. A collection of another element type makes the cast throw
            // InvalidCastException.
            get { return (ICoreObjectWrapperCollection<IEnumBoolItemData>)GetMemberValue(RoleItems); }
        }

        #endregion properties
    }

}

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
    /// <para>Элемент перечисления с наименованием</para> 
    /// </summary>
/// <summary>
        /// 
        /// <para>Язык: en-US</para>
        /// <para>Element of enumeration with name</para> 
        /// </summary>
    public class EnumBoolItemData: EnumWithDescriptionItemData, IEnumBoolItemData
    {
        #region constructors

        /// <summary>
        /// Базовый конструктор <see cref="EnumBoolItemData" />
        /// </summary>
        /// <param name="objectManager">Менеджер объектов системы Полином</param>
        /// <param name="cls">runtime-класс объекта</param>
        /// <param name="identifier">Идентификатор объекта</param>
        /// <param name="storageType">Тип хранения объекта</param>
        /// <param name="state">Состояние объекта после инициализации</param>
        protected EnumBoolItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {}

        #endregion constructors

        #region static members

        /// <summary>
        /// Класс <see cref="EnumBoolItemData" />
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            // Hides the base lookup so the positions below index this class's list. That list
            // starts with Id, Description and Hash, unlike the definition class, where position 1
            // is the absolute code.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumBoolItemData));
        }

	    /// <summary>
	    /// Идентификатор
	    /// </summary>
	    public static IRunTimeAttribute AttributeId
	    {
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
	    }

	    /// <summary>
	    /// Описание
	    /// </summary>
	    public static IRunTimeAttribute AttributeDescription
	    {
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
	    }

	    /// <summary>
	    /// Хэш
	    /// </summary>
	    public static IRunTimeAttribute AttributeHash
	    {
		    // Positions 0 to 4 must be attributes and 5 and 6 must be roles. If the model's order
		    // changes, the casts throw InvalidCastException or silently read another member of the
		    // same kind.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Расширенный хэш</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Extended hash</para> 
	    /// </summary>
	    public static IRunTimeAttribute AttributeBigHash
	    {
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значение</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Value</para> 
	    /// </summary>
	    public static IRunTimeAttribute AttributeValue
	    {
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Определение свойства элемента перечисления</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Definition of the property of the enumeration element</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropertyDefinition
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения элемента</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Values of the element</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropValueEnum
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6]; }
	    }

        #endregion static members

        #region properties

        /// <summary>
		/// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значение</para> 
        /// </summary>
/// <summary>
		/// 
		/// <para>Язык: en-US</para>
		/// <para>Value</para> 
        /// </summary>
        public bool Value
        {
            // Unboxes directly to bool, so the model must store a bool here. A null member value
            // throws NullReferenceException. A value boxed as any other type throws
            // InvalidCastException.
            get { return (bool)GetMemberValue(AttributeValue); }
            set { SetMemberValue(AttributeValue, value); }
        }

        /// <summary>
		/// 
		/// <para>Язык: ru-RU</para>
		/// <para>Определение свойства элемента перечисления</para> 
        /// </summary>
/// <summary>
		/// 
		/// <para>Язык: en-US</para>
		/// <para>Definition of the property of the enumeration element</para> 
        /// </summary>
        public IEnumBoolPropertyDefinitionData PropertyDefinition
        {
            // A stored definition of another class makes this cast throw InvalidCastException; a
            // null link comes back as null.
            get { return (IEnumBoolPropertyDefinitionData)GetMemberValue(RolePropertyDefinition); }
            set { SetMemberValue(RolePropertyDefinition, value); }
        }

        /// <summary>
		/// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения элемента</para> 
        /// </summary>
/// <summary>
		/// 
		/// <para>Язык: en-US</para>
		/// <para>Values of the element</para> 
        /// </summary>
        public ICoreObjectWrapperCollection<IEnumBoolPropertyValueData> PropValueEnum
        {
            // Read-only: the element's values change through the returned collection, not by
            // replacing it. Each entry is an IEnumBoolPropertyValueData, whose Value role points
            // to an item like this one.
            get { return (ICoreObjectWrapperCollection<IEnumBoolPropertyValueData>)GetMemberValue(RolePropValueEnum); }
        }

        #endregion properties
    }

}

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
    /// <para>Значение простого перечислимого параметра записи</para> 
    /// </summary>
/// <summary>
        /// 
        /// <para>Язык: en-US</para>
        /// <para>The value of simple enumerable row parameter</para> 
        /// </summary>
    public class EnumBoolPropertyValueData: EnumWithDescriptionPropertyValueData, IEnumBoolPropertyValueData
    {
        #region constructors

        /// <summary>
        /// Базовый конструктор <see cref="EnumBoolPropertyValueData" />
        /// </summary>
        /// <param name="objectManager">Менеджер объектов системы Полином</param>
        /// <param name="cls">runtime-класс объекта</param>
        /// <param name="identifier">Идентификатор объекта</param>
        /// <param name="storageType">Тип хранения объекта</param>
        /// <param name="state">Состояние объекта после инициализации</param>
        protected EnumBoolPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {}

        #endregion constructors

        #region static members

        /// <summary>
        /// Класс <see cref="EnumBoolPropertyValueData" />
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            // Hides the base lookup. Positions 0 to 3 carry the same names as in
            // SimpleRowPropertyValueData, and position 4 adds the Value role.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumBoolPropertyValueData));
        }

	    /// <summary>
	    /// Хэш
	    /// </summary>
	    public static IRunTimeAttribute AttributeHash
	    {
		    // Members are read by position, so this class relies on the model keeping this order.
		    // A role at an attribute position, or the reverse, makes the cast throw
		    // InvalidCastException.
		    get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Определение свойства, задаваемого значением</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Definition of the property, specified by the value</para> 
	    /// </summary>
	    public static IRunTimeRole RolePropDef
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения параметра записи прямого типа</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Row parameter values of direct type</para> 
	    /// </summary>
	    public static IRunTimeRole RoleDirectPropValues
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; }
	    }

	    /// <summary>
	    /// 
		/// <para>Язык: ru-RU</para>
		/// <para>Значения параметра записи договорного типа</para> 
	    /// </summary>
/// <summary>
	    /// 
		/// <para>Язык: en-US</para>
		/// <para>Row parameter values of contract type</para> 
	    /// </summary>
	    public static IRunTimeRole RoleContractPropValues
	    {
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; }
	    }

	    /// <summary>
	    /// Значение
	    /// </summary>
	    public static IRunTimeRole RoleValue
	    {
		    // In EnumBoolItemData, Value is a bool attribute; here it is a role linking to an
		    // item, which is why the cast is to IRunTimeRole.
		    get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; }
	    }

        #endregion static members

        #region properties

        /// <summary>
        /// Значение
        /// </summary>
        public IEnumBoolItemData Value
        {
            // The stored value is an item object, not a bool; the item's own Value holds the yes
            // or no. A null link comes back as null, and an item of another class makes the cast
            // throw InvalidCastException.
            get { return (IEnumBoolItemData)GetMemberValue(RoleValue); }
            set { SetMemberValue(RoleValue, value); }
        }

        #endregion properties
    }

}

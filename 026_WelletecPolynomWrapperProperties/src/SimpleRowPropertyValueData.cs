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
    /// <para>Неполные данные значения простого строкового параметра записи</para> 
    /// </summary>
/// <summary>
        /// 
        /// <para>Язык: en-US</para>
        /// <para>Incomplete data of simple string property value</para> 
        /// </summary>
    public abstract class SimpleRowPropertyValueData: RowPropertyValueData, ISimpleRowPropertyValueData
    {
        #region constructors

        /// <summary>
        /// Базовый конструктор <see cref="SimpleRowPropertyValueData" />
        /// </summary>
        /// <param name="objectManager">Менеджер объектов системы Полином</param>
        /// <param name="cls">runtime-класс объекта</param>
        /// <param name="identifier">Идентификатор объекта</param>
        /// <param name="storageType">Тип хранения объекта</param>
        /// <param name="state">Состояние объекта после инициализации</param>
        protected SimpleRowPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {}

        #endregion constructors

        #region static members

        /// <summary>
        /// Класс <see cref="SimpleRowPropertyValueData" />
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            // Looks the classifier up by this exact type, and "new" hides the base lookup of the
            // same name. The accessors below therefore index this class's own member list.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SimpleRowPropertyValueData));
        }

	    /// <summary>
	    /// Хэш
	    /// </summary>
	    public static IRunTimeAttribute AttributeHash
	    {
		    // Members are fetched by position, and the classifier is resolved again on every read
		    // because nothing is cached here. Position 0 must hold an attribute. If the model's
		    // member order changes, the cast throws InvalidCastException or silently yields a
		    // different attribute.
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
		    // Positions 1 to 3 must be roles. EnumBoolPropertyValueData uses the same four
		    // positions for the same names, so both lists stay aligned only while the model keeps
		    // this order.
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

        #endregion static members
    }

}

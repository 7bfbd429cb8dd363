using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Определение свойства
    /// </summary>
    public abstract class PropertyDefinitionData : CatalogedDefinitionData, IPropertyDefinitionData
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        protected PropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Метод доступа к информации о runtime-классе
        /// </summary>
        public new static IRunTimeClass RunTimeClass()
        {
            // Resolves the classifier for this exact type, so every index below counts the members
            // of PropertyDefinitionData's own runtime class. The direct cast throws
            // InvalidCastException if the classifier is not an IRunTimeClass. Nothing here caches
            // the result, so each static accessor below calls this method again.
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropertyDefinitionData));
        }

        #region Описание runtime свойств класса

        /// <summary>
        /// Код
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                // Members are found by position in AllMembers, so each index is tied to the
                // runtime class's member order. If that order changes, the accessor returns a
                // different member. Because of 'as', a member of the wrong kind at the index
                // yields null instead of an exception.
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Абсолютный код
        /// </summary>
        public static IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                return RunTimeClass().AllMembers[1] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Постоянные подписчики
        /// </summary>
        public static IRunTimeRole RolePersistentSubscribers
        {
            get
            {
                // The role accessors use 'as IRunTimeRole', so an attribute at index 2 would come
                // back as null here.
                return RunTimeClass().AllMembers[2] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Данные постоянных подписок
        /// </summary>
        public static IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return RunTimeClass().AllMembers[3] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Описание
        /// </summary>
        public static IRunTimeAttribute AttributeDescription
        {
            get
            {
                return RunTimeClass().AllMembers[4] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Строковые атрибуты
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RoleStringAttributes
        {
            get
            {
                return RunTimeClass().AllMembers[5] as IRunTimeRole;
            }
        }

        /// <summary>
        /// свойство OwnerNode (владелец)
        /// </summary>
        public static IRunTimeRole RoleOwnerNode
        {
            get
            {
                return RunTimeClass().AllMembers[6] as IRunTimeRole;
            }
        }

        /// <summary>
        /// EndDefinition: Свойства - Объекты условий разбиения по значению
        /// </summary>
        public static IRunTimeRole RoleComparingConditionDefinitionEnd
        {
            get
            {
                return RunTimeClass().AllMembers[7] as IRunTimeRole;
            }
        }

        /// <summary>
        /// PropertyQualifier: Свойства - Объекты условий разбиения по значению
        /// </summary>
        public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                return RunTimeClass().AllMembers[8] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Объекты в которых используется данное свойство как заменяющее
        /// </summary>
        public static IRunTimeRole RolePropValueOwnerImpl
        {
            get
            {
                return RunTimeClass().AllMembers[9] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Реализация свойства
        /// </summary>
        public static IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return RunTimeClass().AllMembers[10] as IRunTimeRole;
            }
        }

        /// <summary>
        /// свойство StructureItemTableSettings (Параметры таблицы)
        /// </summary>
        public static IRunTimeRole RoleStructureItemTableSettings
        {
            get
            {
                return RunTimeClass().AllMembers[11] as IRunTimeRole;
            }
        }

        /// <summary>
        /// свойство TableColumnDefinitionData (Пользовательские колонки)
        /// </summary>
        public static IRunTimeRole RoleTableColumnDefinitionData
        {
            get
            {
                return RunTimeClass().AllMembers[12] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                // Name is index 13 here, but 0 in PropDefCatalogData and 1 in PropDefGroupData, so
                // indices cannot be copied between these classes.
                return RunTimeClass().AllMembers[13] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Значения свойства
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RolePropValues
        {
            get
            {
                return RunTimeClass().AllMembers[14] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Определения классификатора, содержащего данное свойство
        /// </summary>
        public static IRunTimeRole RoleInPropertySources
        {
            get
            {
                return RunTimeClass().AllMembers[15] as IRunTimeRole;
            }
        }

        /// <summary>
        /// принадлежит условиям
        /// </summary>
        public static IRunTimeRole RoleInSearchConditions
        {
            get
            {
                return RunTimeClass().AllMembers[16] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Объекты в которых используется данное свойство
        /// </summary>
        public static IRunTimeRole RoleDirectOwner
        {
            get
            {
                return RunTimeClass().AllMembers[17] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Значения обновляемые
        /// </summary>
        public static IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                return RunTimeClass().AllMembers[18] as IRunTimeRole;
            }
        }

        #endregion

        #region Реализация методов доступа к компонентам запускаемого класса

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get
            {
                // A null member value passes through the cast as null. A value of any non-string
                // type throws InvalidCastException.
                return (string)GetMemberValue(AttributeName);
            }
            set
            {
                // The value is written through whatever member AttributeName (index 13) resolves
                // to, so a shifted index writes to another member.
                SetMemberValue(AttributeName, value);
            }
        }
        /// <summary>
        /// EndDefinition: Свойства - Объекты условий разбиения по значению
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IComparingConditionDefinitionEndData> ComparingConditionDefinitionEnd
        {
            get
            {
                // The elements are the far-end IComparingConditionDefinitionEndData objects. The
                // Ensure/Get/Remove methods below take such an object and return an
                // IComparingConditionDefinitionPropertyQualifier instead.
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IComparingConditionDefinitionEndData>)GetMemberValue(RoleComparingConditionDefinitionEnd);
            }
        }

        /// <summary>
        /// EnsureRoleComparingConditionDefinitionEnd: Добавить в роль EndDefinition: Свойства - Объекты условий разбиения по значению
        /// </summary>
        public IComparingConditionDefinitionPropertyQualifier EnsureRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj)
        {
            // The method returns the object EnsureByRole gives for obj in this role, not obj
            // itself. The cast throws InvalidCastException if that object is not an
            // IComparingConditionDefinitionPropertyQualifier.
            return (IComparingConditionDefinitionPropertyQualifier)EnsureByRole(RoleComparingConditionDefinitionEnd, obj);
        }

        /// <summary>
        /// GetRoleComparingConditionDefinitionEnd: Доступ к значению роли "EndDefinition: Свойства - Объекты условий разбиения по значению"
        /// </summary>
        public IComparingConditionDefinitionPropertyQualifier GetRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj)
        {
            // Null passes through the cast, so callers get null when GetByRole finds nothing for
            // obj. The Remove method below relies on this.
            return (IComparingConditionDefinitionPropertyQualifier)GetByRole(RoleComparingConditionDefinitionEnd, obj);
        }

        /// <summary>
        /// RemoveRoleComparingConditionDefinitionEnd: Удалить значение роли "EndDefinition: Свойства - Объекты условий разбиения по значению"
        /// </summary>
        public bool RemoveRoleComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData obj)
        {
            // The lookup comes first so that a missing entry reports false instead of calling
            // PrivateDelete on null.
            IComparingConditionDefinitionPropertyQualifier res = (IComparingConditionDefinitionPropertyQualifier)GetByRole(RoleComparingConditionDefinitionEnd, obj);
            if (res == null) return false;
            // PrivateDelete runs on the object found for obj, never on obj itself.
            res.PrivateDelete();
            return true;
        }
        /// <summary>
        /// PropertyQualifier: Свойства - Объекты условий разбиения по значению
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IComparingConditionDefinitionPropertyQualifier> ComparingConditionDefinitionPropertyQualifier
        {
            get
            {
                // The elements share the type that the ComparingConditionDefinitionEnd Ensure/Get
                // methods return, but they are read through a separate role (index 8).
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IComparingConditionDefinitionPropertyQualifier>)GetMemberValue(RoleComparingConditionDefinitionPropertyQualifier);
            }
        }

        /// <summary>
        /// Объекты в режиме прямого доступа
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ICustomPropertyValueOwnerData> DirectOwner
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ICustomPropertyValueOwnerData>)GetMemberValue(RoleDirectOwner);
            }
        }

        /// <summary>
        /// Установить значение в роли DirectOwner: Объекты в режиме прямого доступа
        /// </summary>
        public IDirectPropValueData EnsureRoleDirectOwner(ICustomPropertyValueOwnerData obj)
        {
            // For an owner obj this returns an IDirectPropValueData, the element type of
            // DirectPropValueData (index 18), while the role used is DirectOwner (index 17).
            return (IDirectPropValueData)EnsureByRole(RoleDirectOwner, obj);
        }

        /// <summary>
        /// Получить значение в роли RoleDirectOwner: Объекты в режиме прямого доступа
        /// </summary>
        public IDirectPropValueData GetRoleDirectOwner(ICustomPropertyValueOwnerData obj)
        {
            // The method returns null when GetByRole finds no value for obj. A non-null result of
            // another type throws InvalidCastException.
            return (IDirectPropValueData)GetByRole(RoleDirectOwner, obj);
        }

        /// <summary>
        /// Удалить значение в роли DirectOwner: Объекты в режиме прямого доступа
        /// </summary>
        public bool RemoveRoleDirectOwner(ICustomPropertyValueOwnerData obj)
        {
            // Same pattern as RemoveRoleComparingConditionDefinitionEnd: it returns false and
            // deletes nothing when no value is found for obj. Otherwise it calls PrivateDelete on
            // the found IDirectPropValueData.
            IDirectPropValueData res = (IDirectPropValueData)GetByRole(RoleDirectOwner, obj);
            if (res == null) return false;
            res.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Прямые обновляемые значения свойства
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);
            }
        }

        /// <summary>
        /// Определения классификаторов
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertySourceData> InPropertySources
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertySourceData>)GetMemberValue(RoleInPropertySources);
            }
        }

        /// <summary>
        /// Условия, в которых используется свойство
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ISimpleConditionData> InSearchConditions
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ISimpleConditionData>)GetMemberValue(RoleInSearchConditions);
            }
        }

        /// <summary>
        /// Реализации свойства
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData);
            }
        }

        /// <summary>
        /// В каких значениях или представлениях заменяется
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertyValueOwnerData> PropValueOwnerImpl
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropertyValueOwnerData>)GetMemberValue(RolePropValueOwnerImpl);
            }
        }

        /// <summary>
        /// Установить значение в роли PropValueOwnerImpl: В каких значениях или представлениях заменяется
        /// </summary>
        public IPropertyImplementationData EnsureRolePropValueOwnerImpl(IPropertyValueOwnerData obj)
        {
            // The result is an IPropertyImplementationData, the element type of
            // PropertyImplementationData (index 10), keyed here by the value owner obj through
            // PropValueOwnerImpl (index 9).
            return (IPropertyImplementationData)EnsureByRole(RolePropValueOwnerImpl, obj);
        }

        /// <summary>
        /// Получить значение в роли RolePropValueOwnerImpl: В каких значениях или представлениях заменяется
        /// </summary>
        public IPropertyImplementationData GetRolePropValueOwnerImpl(IPropertyValueOwnerData obj)
        {
            return (IPropertyImplementationData)GetByRole(RolePropValueOwnerImpl, obj);
        }

        /// <summary>
        /// Удалить значение в роли PropValueOwnerImpl: В каких значениях или представлениях заменяется
        /// </summary>
        public bool RemoveRolePropValueOwnerImpl(IPropertyValueOwnerData obj)
        {
            // It returns false when nothing is found. A true result only means an implementation
            // was found for obj and PrivateDelete was called on it.
            IPropertyImplementationData res = (IPropertyImplementationData)GetByRole(RolePropValueOwnerImpl, obj);
            if (res == null) return false;
            res.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Значения свойства в таблицах (объекты, виды связи и значения)
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropValueData> PropValues
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IPropValueData>)GetMemberValue(RolePropValues);
            }
        }

        /// <summary>
        /// свойство StructureItemTableSettings (Параметры таблицы)
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ITableSettingsData> StructureItemTableSettings
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ITableSettingsData>)GetMemberValue(RoleStructureItemTableSettings);
            }
        }

        /// <summary>
        /// Установить значение в роли StructureItemTableSettings: свойство StructureItemTableSettings (Параметры таблицы)
        /// </summary>
        public ITableColumnDefinitionData EnsureRoleStructureItemTableSettings(ITableSettingsData obj)
        {
            // For a table settings object this returns an ITableColumnDefinitionData, the element
            // type of TableColumnDefinitionData (index 12), while the role used is
            // StructureItemTableSettings (index 11).
            return (ITableColumnDefinitionData)EnsureByRole(RoleStructureItemTableSettings, obj);
        }

        /// <summary>
        /// Получить значение в роли RoleStructureItemTableSettings: свойство StructureItemTableSettings (Параметры таблицы)
        /// </summary>
        public ITableColumnDefinitionData GetRoleStructureItemTableSettings(ITableSettingsData obj)
        {
            return (ITableColumnDefinitionData)GetByRole(RoleStructureItemTableSettings, obj);
        }

        /// <summary>
        /// Удалить значение в роли StructureItemTableSettings: свойство StructureItemTableSettings (Параметры таблицы)
        /// </summary>
        public bool RemoveRoleStructureItemTableSettings(ITableSettingsData obj)
        {
            // It deletes the found column definition, not the ITableSettingsData passed in. It
            // returns false and deletes nothing when GetByRole yields null.
            ITableColumnDefinitionData res = (ITableColumnDefinitionData)GetByRole(RoleStructureItemTableSettings, obj);
            if (res == null) return false;
            res.PrivateDelete();
            return true;
        }
        /// <summary>
        /// свойство TableColumnDefinitionData (Пользовательские колонки)
        /// </summary>
        /// <remarks>нет.</remarks>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ITableColumnDefinitionData> TableColumnDefinitionData
        {
            get
            {
                return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ITableColumnDefinitionData>)GetMemberValue(RoleTableColumnDefinitionData);
            }
        }

        #endregion
    }
}

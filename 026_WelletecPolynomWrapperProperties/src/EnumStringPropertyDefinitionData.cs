using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties;
/// <summary>
/// Перечислимый строковый тип
/// </summary>
public class EnumStringPropertyDefinitionData : EnumWithDescriptionPropertyDefinitionData, IEnumStringPropertyDefinitionData
{
    /// <summary>
    /// Protected, so instances come from the object manager or from a subclass, not from outside
    /// callers. The defaults describe an object that is persisted and unchanged. A caller building
    /// a transient or modified wrapper must pass those values explicitly. Every argument is
    /// forwarded unchanged to the base class, so any checks happen there and not here.
    /// </summary>
    protected EnumStringPropertyDefinitionData(ICoreObjectManager objectManager,
        IRunTimeClass cls,
        Engine.Common.Identificable.CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        ObjectState state = ObjectState.Unchanged)
        : base(objectManager, cls, identifier, storageType , state ) { }
	/// <summary>
    /// Описание элемента RunTimeClass свойства объекта «Класс runtime-модели 3D» для класса «Перечислимый строковый тип»
    /// </summary>
    public static IRunTimeClass RunTimeClass()
    {
        // typeof names this class itself rather than GetType(), so the lookup always returns the
        // descriptor for this enum string type, even when called from a subclass. Nothing is
        // cached: the factory is queried on every call, and every member property below calls this
        // method again. Hot code can fetch a member once and reuse it. The member properties index
        // AllMembers by position. Positions 0 to 18 repeat the base class exactly, with the same
        // members in the same order. RoleItems is appended at 19. If the runtime model adds,
        // removes or reorders members, these indices shift. A shifted slot then returns the wrong
        // member, or throws InvalidCastException where an attribute sits in a role's slot or the
        // reverse. Items reads through RoleItems and casts the result to the typed collection, so
        // it depends on slot 19 holding the items role.
        return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumStringPropertyDefinitionData));
    }
    /// <summary>
    /// Описание элемента RunTimeAttribute свойства объекта «Атрибут runtime-модели 3D» для атрибута «Идентификатор»
    /// </summary>
    public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
    /// <summary>
    /// Описание элемента RunTimeAttribute свойства объекта «Атрибут runtime-модели 3D» для атрибута «Абсолютный код»
    /// </summary>
    public static IRunTimeAttribute AttributeAbsoluteCode => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Подписчики постоянные»
    /// </summary>
    public static IRunTimeRole RolePersistentSubscribers => (IRunTimeRole)RunTimeClass().AllMembers[2];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Данные подписки постоянные»
    /// </summary>
    public static IRunTimeRole RolePersistentSubscriptionData => (IRunTimeRole)RunTimeClass().AllMembers[3];
    /// <summary>
    /// Описание элемента RunTimeAttribute свойства объекта «Атрибут runtime-модели 3D» для атрибута «Описание»
    /// </summary>
    public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Есть атрибуты строковые»
    /// </summary>
    public static IRunTimeRole RoleStringAttributes => (IRunTimeRole)RunTimeClass().AllMembers[5];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Элемент дерева-владелец»
    /// </summary>
    public static IRunTimeRole RoleOwnerNode => (IRunTimeRole)RunTimeClass().AllMembers[6];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Концы определения условия сравнения»
    /// </summary>
    public static IRunTimeRole RoleComparingConditionDefinitionEnd => (IRunTimeRole)RunTimeClass().AllMembers[7];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Классификация характеристики определения условия сравнения»
    /// </summary>
    public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier => (IRunTimeRole)RunTimeClass().AllMembers[8];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Владелец значения характеристики»
    /// </summary>
    public static IRunTimeRole RolePropValueOwnerImpl => (IRunTimeRole)RunTimeClass().AllMembers[9];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Данные реализации характеристики»
    /// </summary>
    public static IRunTimeRole RolePropertyImplementationData => (IRunTimeRole)RunTimeClass().AllMembers[10];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Настройки таблицы структурного элемента»
    /// </summary>
    public static IRunTimeRole RoleStructureItemTableSettings => (IRunTimeRole)RunTimeClass().AllMembers[11];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Данные определения колонки таблицы»
    /// </summary>
    public static IRunTimeRole RoleTableColumnDefinitionData => (IRunTimeRole)RunTimeClass().AllMembers[12];
    /// <summary>
    /// Описание элемента RunTimeAttribute свойства объекта «Атрибут runtime-модели 3D» для атрибута «Наименование»
    /// </summary>
    public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[13];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Значения характеристики»
    /// </summary>
    public static IRunTimeRole RolePropValues => (IRunTimeRole)RunTimeClass().AllMembers[14];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Участие в определениях характеристики»
    /// </summary>
    public static IRunTimeRole RoleInPropertySources => (IRunTimeRole)RunTimeClass().AllMembers[15];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Участие в условиях поиска»
    /// </summary>
    public static IRunTimeRole RoleInSearchConditions => (IRunTimeRole)RunTimeClass().AllMembers[16];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Владелец-элемент композиции»
    /// </summary>
    public static IRunTimeRole RoleDirectOwner => (IRunTimeRole)RunTimeClass().AllMembers[17];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Прямые значения в определении свойства»
    /// </summary>
    public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole)RunTimeClass().AllMembers[18];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Элементы»
    /// </summary>
    public static IRunTimeRole RoleItems => (IRunTimeRole)RunTimeClass().AllMembers[19];
    /// <summary>
    /// Элементы
    /// </summary>
    public ICoreObjectWrapperCollection<IEnumStringItemData> Items => (ICoreObjectWrapperCollection<IEnumStringItemData>)GetMemberValue( RoleItems);
}

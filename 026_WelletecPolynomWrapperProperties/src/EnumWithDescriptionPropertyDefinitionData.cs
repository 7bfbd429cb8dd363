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
/// Перечислимый тип с описаниями
/// </summary>
public abstract class EnumWithDescriptionPropertyDefinitionData : RowPropertyDefinitionData, IEnumWithDescriptionPropertyDefinitionData
{
    /// <summary>
    /// The class is abstract, so this constructor only runs while a concrete subclass, such as the
    /// enum string definition, is being built. Arguments go straight to RowPropertyDefinitionData
    /// with the same persisted and unchanged defaults.
    /// </summary>
    protected EnumWithDescriptionPropertyDefinitionData(ICoreObjectManager objectManager,
        IRunTimeClass cls,
        Engine.Common.Identificable.CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        ObjectState state = ObjectState.Unchanged)
        : base(objectManager, cls, identifier, storageType , state ) { }
	/// <summary>
    /// Описание элемента RunTimeClass свойства объекта «Класс runtime-модели 3D» для класса «Перечислимый тип с описаниями»
    /// </summary>
    public static IRunTimeClass RunTimeClass()
    {
        // This resolves the descriptor for this abstract class, not for the caller's concrete
        // type. Reading a member through this class name always uses this class's member list,
        // never a subclass's. Subclasses declare their own RunTimeClass and member properties for
        // that reason. The nineteen positions 0 to 18 must stay in step with the same positions in
        // every subclass. EnumStringPropertyDefinitionData repeats them unchanged and appends its
        // own member after them. If the runtime model inserts a member anywhere up to 18, every
        // later index shifts, here and in subclasses alike. A shifted slot then yields the wrong
        // member, or throws InvalidCastException where an attribute lands in a role's slot or the
        // reverse. Each accessor re-runs the factory lookup, so looping code can read a member
        // once and keep it.
        return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumWithDescriptionPropertyDefinitionData));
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
}

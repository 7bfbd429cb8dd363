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
/// Перечислимое строковое значение
/// </summary>

public class EnumStringPropertyValueData : EnumWithDescriptionPropertyValueData, IEnumStringPropertyValueData
{
    /// <summary>
    /// This has the same defaults as the definition wrapper: persisted and unchanged unless the
    /// caller says otherwise.
    /// </summary>
    protected EnumStringPropertyValueData(ICoreObjectManager objectManager,
        IRunTimeClass cls,
        Engine.Common.Identificable.CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        ObjectState state = ObjectState.Unchanged)
        : base(objectManager, cls, identifier, storageType , state ) { }
	/// <summary>
    /// Описание элемента RunTimeClass свойства объекта «Класс runtime-модели 3D» для класса «Перечислимое строковое значение»
    /// </summary>
    public static IRunTimeClass RunTimeClass()
    {
        // The descriptor is resolved fresh on each call from this exact type. The member
        // properties rely on AllMembers order: hash at 0, property definition at 1, and value at
        // 4.
        return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumStringPropertyValueData));
    }
    /// <summary>
    /// Описание элемента RunTimeAttribute свойства объекта «Атрибут runtime-модели 3D» для атрибута «Хэш-код значения»
    /// </summary>
    public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Определение характеристики»
    /// </summary>
    public static IRunTimeRole RolePropDef => (IRunTimeRole)RunTimeClass().AllMembers[1];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Прямые значения характеристик»
    /// </summary>
    public static IRunTimeRole RoleDirectPropValues => (IRunTimeRole)RunTimeClass().AllMembers[2];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Контрактные значения характеристик»
    /// </summary>
    public static IRunTimeRole RoleContractPropValues => (IRunTimeRole)RunTimeClass().AllMembers[3];
    /// <summary>
    /// Описание элемента RunTimeRole свойства объекта «Роль runtime-модели 3D» для роли «Значение»
    /// </summary>
    public static IRunTimeRole RoleValue => (IRunTimeRole)RunTimeClass().AllMembers[4];
    /// <summary>
    /// Значение
    /// </summary>
    public IEnumStringItemData Value
    {
        // A null reference passes through the cast as null. Any other object that is not an enum
        // string item throws InvalidCastException.
        get => (IEnumStringItemData)GetMemberValue( RoleValue);
        // This writes through the same slot 4 role that the getter reads, so the getter and setter
        // break together if the member order changes.
        set => SetMemberValue( RoleValue, value);
    }
}

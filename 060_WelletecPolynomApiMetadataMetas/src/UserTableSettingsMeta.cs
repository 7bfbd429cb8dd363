using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Параметры отображения пользовательского.
/// </summary>
public class UserTableSettingsMeta : TableSettingsMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Параметры отображения пользовательского" ("UserTableSettings").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    public UserTableSettingsMeta(ObjectType objectType) : base(objectType)
    {
        // The structure item is a role, and it is the only member this type adds to
        // TableSettingsMeta.
        StructureItem = RegisterAttributeMeta(nameof(StructureItem), MemberTypes.Role);
    }

    /// <summary>
    /// Структурный элемент.
    /// </summary>
    public AttributeMeta StructureItem { get; }
}

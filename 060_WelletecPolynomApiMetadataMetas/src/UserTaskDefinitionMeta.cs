using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Определение пользовательской задачи".
/// </summary>
public class UserTaskDefinitionMeta : BusinessProcessItemDefinitionMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Определение пользовательской задачи" ("UserTaskDefinition").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfAbleToHaveNameMeta">Интерфейс для аннотирования объекта, который может иметь имя, заданное в художественном представлении.</param>
    /// <param name="intfBusinessProcessItemDefinitionWithInputCommandMeta">Интерфейс для аннотирования определения элемента подборки с входящей командой.</param>
    public UserTaskDefinitionMeta(ObjectType objectType, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfBusinessProcessItemDefinitionWithInputCommandMeta intfBusinessProcessItemDefinitionWithInputCommandMeta) : base(objectType)
    {
        // The definition adds no members of its own; it only marks the type with these two
        // interfaces on top of BusinessProcessItemDefinitionMeta.
        RegisterInterface(intfAbleToHaveNameMeta);
        RegisterInterface(intfBusinessProcessItemDefinitionWithInputCommandMeta);
    }
}

using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс представления "Таблица, содержащая тексты формул синтаксиса, используемых для выбора экземпляров вызываемого представления".
/// </summary>
public class Viewpoint2dFactoryTableMeta : ViewpointFactoryTableMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Представление плоской модели" ("Viewpoint2dFactoryTable").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfConceptAppointerMeta">Интерфейс для аннотирования объекта, который имеет концепт.</param>
    /// <param name="intfAbleToHaveIdMeta">Интерфейс для аннотирования объекта, который может иметь идентификатор, заданный в художественном представлении.</param>
    /// <param name="intfDeleteableApiObjectMeta">Интерфейс для аннотирования объекта, для которого возможно удаление.</param>
    /// <param name="intfPropertyOwnerScopeMeta">Интерфейс для аннотирования объекта, который может владеть областью действия свойств.</param>
    public Viewpoint2dFactoryTableMeta(ObjectType objectType, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta) : base(objectType, intfConceptAppointerMeta, intfAbleToHaveIdMeta, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta)
    {
    }
}

using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Каталог представлений".
/// </summary>
public class ViewpointCatalogMeta : BaseCatalogMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Каталог представлений" ("ViewpointCatalog").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfConceptAppointerMeta">Интерфейс для аннотирования объекта, который имеет концепт.</param>
    /// <param name="intfAbleToHaveIdMeta">Интерфейс для аннотирования объекта, который может иметь идентификатор, заданный в художественном представлении.</param>
    /// <param name="intfViewpointGroupOwnerMeta">Интерфейс для аннотирования объекта, который может иметь в качестве владельца "Группу представлений".</param>
    /// <param name="intfBaseGroupOwnerMeta">Интерфейс для аннотирования объекта, который может являться владельцем "Группы (базовый тип)".</param>
    /// <param name="intfPropertyOwnerScopeMeta">Интерфейс для аннотирования объекта, который может владеть областью действия свойств.</param>
    /// <param name="intfCatalogWithSecurityMeta">Интерфейс для аннотирования объекта, который может обеспечивать управление безопасностью структурных элементов.</param>
    /// <param name="intfStructureItemWithSecurityMeta">Интерфейс для аннотирования объекта, который имеет владельца и групповую безопасность, а также возможность назначить специальные права.</param>
    /// <param name="intfFormulaAppointerMeta">Интерфейс для аннотирования объекта, который может назначать формулу для определения своего экземпляра.</param>
    /// <param name="intfStructureItemWithTableSettingsMeta">Класс конфигурации представления об объекте типа "(Интерфейс) структурный элемент с параметрами отображения таблицы".</param>
    /// <param name="intfAbleToHaveClassIdMeta">Интерфейс для аннотирования объекта, который может иметь объект-класс, содержащий его в своем составе.</param>
    /// <param name="intfAbleToHaveChangeableNameMeta">Интерфейс для аннотирования объекта, который может иметь имя, назначаемое пользователем.</param>
    /// <param name="intfAbleToHaveNameMeta">Интерфейс для аннотирования объекта, который может иметь имя, заданное в художественном представлении.</param>
    /// <param name="intfStructureItemMeta">Класс конфигурации представления об объекте типа "Интерфейс для аннотирования объекта, который является структурным элементом".</param>
    /// <param name="intfLocateableApiObjectMeta">Интерфейс для аннотирования объекта, который имеет полный путь в структуре с именованными элементами (catalog), начиная от корневого элемента.</param>
    public ViewpointCatalogMeta(ObjectType objectType, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfViewpointGroupOwnerMeta intfViewpointGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfCatalogWithSecurityMeta intfCatalogWithSecurityMeta, IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta, IntfFormulaAppointerMeta intfFormulaAppointerMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta, IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfStructureItemMeta intfStructureItemMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta) : base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
    {
        // Id, locate and name interfaces are passed to the base class, and the Id and name
        // interfaces are registered here a second time as well.
        RegisterInterface(intfConceptAppointerMeta);
        RegisterInterface(intfAbleToHaveIdMeta);
        RegisterInterface(intfViewpointGroupOwnerMeta);
        RegisterInterface(intfBaseGroupOwnerMeta);
        RegisterInterface(intfPropertyOwnerScopeMeta);
        RegisterInterface(intfCatalogWithSecurityMeta);
        RegisterInterface(intfStructureItemWithSecurityMeta);
        RegisterInterface(intfFormulaAppointerMeta);
        // Each interface is taken as a constructor argument, so one shared description is reused
        // by every type that registers it.
        RegisterInterface(intfStructureItemWithTableSettingsMeta);
        RegisterInterface(intfAbleToHaveClassIdMeta);
        RegisterInterface(intfAbleToHaveChangeableNameMeta);
        RegisterInterface(intfAbleToHaveNameMeta);
        RegisterInterface(intfStructureItemMeta);
        // Reference is a role to another object.
        Reference = RegisterAttributeMeta(nameof(Reference), MemberTypes.Role);
        // The operation name lists its inputs in order: name, icon code, Id and storage type.
        CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType = RegisterOperationMeta(nameof(CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType), OperationOptions.None);
    }

    /// <summary>
    /// Ссылка на атрибут.
    /// </summary>
    public AttributeMeta Reference { get; }

    public OperationMeta CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType { get; }
}

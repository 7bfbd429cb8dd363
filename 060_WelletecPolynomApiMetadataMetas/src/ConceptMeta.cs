namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Концепт.
  /// </summary>
  public class ConceptMeta : ApiObjectMeta
  {
    /// <summary>
    /// A concept carries ten interface metas. They are all registered before any of the concept's
    /// own members.
    /// </summary>
    public ConceptMeta(
        ObjectType objectType,
        IntfContractMeta intfContractMeta,
        IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
        IntfLinkScopeMeta intfLinkScopeMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta)
      : base(objectType)
    {
      // The order of registration follows the constructor parameters. Keep the two lists in step
      // when adding an interface.
      this.RegisterInterface(intfContractMeta);
      this.RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
      this.RegisterInterface(intfCodeableApiObjectMeta);
      this.RegisterInterface(intfAbleToHaveChangeableNameMeta);
      this.RegisterInterface(intfAbleToHaveNameMeta);
      this.RegisterInterface(intfAbleToHaveDescriptionMeta);
      this.RegisterInterface(intfAbleToHaveIdMeta);
      this.RegisterInterface(intfLinkScopeMeta);
      this.RegisterInterface(intfPropertyOwnerScopeMeta);
      this.RegisterInterface(intfDeleteableApiObjectMeta);
      // PropertySources and ConceptPropertySources are separate collections, each registered under
      // its own name.
      PropertySources = RegisterCollectionMeta("PropertySources");
      Appointers = RegisterCollectionMeta("Appointers");
      // SuperConcept is a single role, and SubConcepts is the collection going the other way.
      // Together they form the concept hierarchy.
      SuperConcept = RegisterAttributeMeta("SuperConcept", MemberTypes.Role);
      SubConcepts = RegisterCollectionMeta("SubConcepts");
      ConceptPropertySources = RegisterCollectionMeta("ConceptPropertySources");
      // Statistic is registered with no options. The operations registered here with
      // OperationOptions.None are the lookups, checks, Statistic and the subconcept creation.
      Statistic = RegisterOperationMeta("Statistic", OperationOptions.None);
      // AllSuperConcepts and AllSubConcepts sit alongside the direct SuperConcept and SubConcepts,
      // and each is registered under its own name.
      AllSuperConcepts = RegisterCollectionMeta("AllSuperConcepts");
      AllSubConcepts = RegisterCollectionMeta("AllSubConcepts");
      // There are three ways to look up a concept property source: by the source, by the
      // definition, or by the definition code.
      GetConceptPropertySourceByPropertySource = RegisterOperationMeta("GetConceptPropertySourceByPropertySource", OperationOptions.None);
      GetConceptPropertySourceByPropertyDefinition = RegisterOperationMeta("GetConceptPropertySourceByPropertyDefinition", OperationOptions.None);
      GetConceptPropertySourceByPropDefCode = RegisterOperationMeta("GetConceptPropertySourceByPropDefCode", OperationOptions.None);
      // IsKindOfByOtherConcept takes another concept as its parameter and is registered with no
      // options.
      IsKindOfByOtherConcept = RegisterOperationMeta("IsKindOfByOtherConcept", OperationOptions.None);
      GetAppointedConceptByGroup = RegisterOperationMeta("GetAppointedConceptByGroup", OperationOptions.None);
      // Creating a subconcept is not marked Unsafe, while DeleteWithSubConcepts below is.
      CreateSubConceptByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta("CreateSubConceptByNameAndCodeAndDescriptionAndIdAndStorageType", OperationOptions.None);
      // This deletes the concept together with its whole subtree, so it is marked Unsafe.
      DeleteWithSubConcepts = RegisterOperationMeta("DeleteWithSubConcepts", OperationOptions.Unsafe);
    }

    /// <summary>
    /// Характеристики концепта.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta PropertySources { get; }

    /// <summary>
    /// Назначения концепта.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Appointers { get; }

    /// <summary>
    /// Суперконцепт.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta SuperConcept { get; }

    /// <summary>
    /// Подконцепты.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta SubConcepts { get; }

    /// <summary>
    /// Источники характеристик концепта.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta ConceptPropertySources { get; }

    /// <summary>
    /// Рассчитать статистику.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta Statistic { get; }

    /// <summary>
    /// Все линии суперконцептов.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta AllSuperConcepts { get; }

    /// <summary>
    /// Все линии подконцептов.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta AllSubConcepts { get; }

    /// <summary>
    /// Получить характеристику концепта по источнику характеристик.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta GetConceptPropertySourceByPropertySource { get; }

    /// <summary>
    /// Получить характеристику концепта по определению характеристик с учетом наследования.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta GetConceptPropertySourceByPropertyDefinition { get; }

    /// <summary>
    /// Получить характеристику концепта по коду определения характеристики.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta GetConceptPropertySourceByPropDefCode { get; }

    /// <summary>
    /// Признак наличия линии наследования между указанным концептом, и другим указанным концептом.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta IsKindOfByOtherConcept { get; }

    /// <summary>
    /// Получить концепт, для которого указанная группа явно указана в назначениях.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta GetAppointedConceptByGroup { get; }

    /// <summary>
    /// Создать подконцепт по наименованию, коду, описанию, идентификатору и типу хранения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateSubConceptByNameAndCodeAndDescriptionAndIdAndStorageType { get; }

    /// <summary>
    /// Удалить концепт и подконцепты.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta DeleteWithSubConcepts { get; }
  }
}

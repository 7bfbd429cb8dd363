namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Метаинформация о классе концов определения условия сравнения.
  /// </summary>
  public class ComparingConditionDefinitionEndMeta : ApiObjectMeta
  {
    /// <summary>
    /// Each member is registered by name so generic access can find it. The string passed to each
    /// Register call must match the property name, or lookup by name fails.
    /// </summary>
    public ComparingConditionDefinitionEndMeta(ObjectType objectType)
      : base(objectType)
    {
      ComparingConditionDefinition = RegisterAttributeMeta("ComparingConditionDefinition", MemberTypes.Role);
      PropertyQualifiers = RegisterCollectionMeta("PropertyQualifiers");
      LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
      // Add and Remove change the qualifier chain and are marked Unsafe. The Can check only reads
      // it, so it is registered with no options.
      AddPropertyQualifierByPropertyQualifier = RegisterOperationMeta("AddPropertyQualifierByPropertyQualifier", OperationOptions.Unsafe);
      // This check runs without changing the object, so callers can test an addition before
      // committing to it.
      CanAddPropertyQualifierByPropertyQualifier = RegisterOperationMeta("CanAddPropertyQualifierByPropertyQualifier", OperationOptions.None);
      RemovePropertyQualifierByPropertyQualifier = RegisterOperationMeta("RemovePropertyQualifierByPropertyQualifier", OperationOptions.Unsafe);
    }

    /// <summary>
    /// Определение условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta ComparingConditionDefinition { get; }

    /// <summary>
    /// Коллекция квализаторов. Из квализаторов формируется путь к значению атрибута объекта. 
    /// Выбранное значение будет участвовать в сравнении по условию сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta PropertyQualifiers { get; }

    /// <summary>
    /// Ссылка на определение очередного определения условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta LinkDefinitionEnd { get; }

    /// <summary>
    /// Добавить к конечной цепочке определений квалификатора очередной квализатор по квализатору.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddPropertyQualifierByPropertyQualifier { get; }

    /// <summary>
    /// Сгенерировать данные по добавлению к конечной цепочке определений квалификатора очередного квализатора по квализатору.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta CanAddPropertyQualifierByPropertyQualifier { get; }

    /// <summary>
    /// Удалить из конечной цепочке определений квалификатора квализатор по квализатору.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemovePropertyQualifierByPropertyQualifier { get; }
  }
}

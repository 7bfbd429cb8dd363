namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Определение условия сравнения.
  /// </summary>
  public class ComparingConditionDefinitionMeta : ApiObjectMeta
  {
    /// <summary>
    /// The interfaces are passed in rather than created, so one interface meta instance can be
    /// shared by every class that registers it.
    /// </summary>
    public ComparingConditionDefinitionMeta(
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta)
      : base(objectType)
    {
      // Interfaces are registered before the class's own members. Keep this order when adding
      // more, so shared members come first for generic access.
      this.RegisterInterface(intfDeleteableApiObjectMeta);
      this.RegisterInterface(intfAbleToHaveChangeableNameMeta);
      this.RegisterInterface(intfAbleToHaveNameMeta);
      this.RegisterInterface(intfCodeableApiObjectMeta);
      Operation = RegisterAttributeMeta("Operation", MemberTypes.Attribute);
      Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
      // This is a stored attribute here. The IsMandatory on the comparing condition itself is
      // registered as derived, so the two are not interchangeable.
      IsMandatory = RegisterAttributeMeta("IsMandatory", MemberTypes.Attribute);
      LinkDefinition = RegisterAttributeMeta("LinkDefinition", MemberTypes.Role);
      Source = RegisterAttributeMeta("Source", MemberTypes.Role);
      // Source and Destination are the two ends of the definition, and both are registered as
      // roles (references to other objects).
      Destination = RegisterAttributeMeta("Destination", MemberTypes.Role);
      Metadata = RegisterAttributeMeta("Metadata", MemberTypes.Role);
      // CurrentType is derived. It is computed rather than stored, so it cannot be set through the
      // API.
      CurrentType = RegisterAttributeMeta("CurrentType", MemberTypes.DerivedAttribute);
    }

    /// <summary>
    /// Операция, на вхождение в результат которой проверяется значение атрибута объекта.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Operation { get; }

    /// <summary>
    /// Параметры вычислений.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Options { get; }

    /// <summary>
    /// Признак невозможности определения значения условия сравнения, если появилась пустая ссылка.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta IsMandatory { get; }

    /// <summary>
    /// Ссылка на концы определения условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta LinkDefinition { get; }

    /// <summary>
    /// Источник (конец определения условия сравнения).
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Source { get; }

    /// <summary>
    /// Приемник (конец определения условия сравнения).
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Destination { get; }

    /// <summary>
    /// Определения мета-информации условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Metadata { get; }

    /// <summary>
    /// Текущий тип.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta CurrentType { get; }
  }
}

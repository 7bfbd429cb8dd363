namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие сравнения.
  /// </summary>
  public class ComparingConditionMeta : ApiObjectMeta
  {
    /// <summary>
    /// The base for both comparing-condition kinds. Derived classes pass the name interface through
    /// and must not register it a second time.
    /// </summary>
    public ComparingConditionMeta(
        ObjectType objectType,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
      : base(objectType)
    {
      this.RegisterInterface(intfAbleToHaveNameMeta);
      // The definition and its end are roles, so a comparing condition points at shared
      // definitions rather than owning them.
      ComparingConditionDefinition = RegisterAttributeMeta("ComparingConditionDefinition", MemberTypes.Role);
      ComparingConditionDefinitionEnd = RegisterAttributeMeta("ComparingConditionDefinitionEnd", MemberTypes.Role);
      // IsEnabled and IsMandatory are both derived, so their values come from elsewhere and cannot
      // be written through this meta.
      IsEnabled = RegisterAttributeMeta("IsEnabled", MemberTypes.DerivedAttribute);
      IsMandatory = RegisterAttributeMeta("IsMandatory", MemberTypes.DerivedAttribute);
    }

    /// <summary>
    /// Определения условий сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta ComparingConditionDefinition { get; }

    /// <summary>
    /// Ссылка на конец определения условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta ComparingConditionDefinitionEnd { get; }

    /// <summary>
    /// Признак включенности условия сравнения при вычислении результата проверки условий определения выбора соответствия.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta IsEnabled { get; }

    /// <summary>
    /// Признак обязательности выполнения условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta IsMandatory { get; }
  }
}

namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие совместимости.
  /// </summary>
  public class CompatibilityConditionMeta : ConditionMeta
  {
    /// <summary>
    /// Interfaces are registered in ConditionMeta. This class adds only the link end and the
    /// comparing conditions.
    /// </summary>
    public CompatibilityConditionMeta(
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
      : base(objectType, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta, intfAbleToHaveIdMeta)
    {
      // The end is a role, so the object itself is referenced rather than copied.
      LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
      ComparingConditions = RegisterCollectionMeta("ComparingConditions");
    }

    /// <summary>
    /// Ссылка на концы определения условия сравнения.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta LinkDefinitionEnd { get; }

    /// <summary>
    /// Условия сравнения, определяющие результат для данного условия совместимости.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta ComparingConditions { get; }
  }
}

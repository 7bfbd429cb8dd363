/*
 * Describes the property-value variant of a compatibility condition. The deletable,
 * property-owner-scope and id interfaces go through the base chain to ConditionMeta, the two
 * value-owner interfaces are registered here afterwards, and a ComparingConditions collection is
 * registered last.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие совместимости для назначенных значений характеристик.
  /// </summary>
  public class CompatibilityConditionForPropValueMeta : CompatibilityConditionMeta
  {
    public CompatibilityConditionForPropValueMeta(
        ObjectType objectType,
        IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta,
        IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
      : base(objectType, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta, intfAbleToHaveIdMeta)
    {
      this.RegisterInterface(intfSinglePropertyValueOwnerMeta);
      this.RegisterInterface(intfPropertyValueOwnerMeta);
      // Registered as a collection meta rather than an attribute meta, so it describes a set of
      // comparing conditions instead of a single reference.
      ComparingConditions = RegisterCollectionMeta("ComparingConditions");
    }

    /// <summary>
    /// Условия сравнения, определяющие результат для данного условия совместимости.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.CollectionMeta ComparingConditions { get; }
  }
}

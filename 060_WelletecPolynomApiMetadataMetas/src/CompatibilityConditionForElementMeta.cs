/*
 * Describes the element variant of a compatibility condition: all three interface metas go through
 * the base chain to ConditionMeta, and this type then adds one Element member.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие совместимости для элементов соответствия.
  /// </summary>
  public class CompatibilityConditionForElementMeta : CompatibilityConditionMeta
  {
    public CompatibilityConditionForElementMeta(
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
      : base(objectType, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta, intfAbleToHaveIdMeta)
    {
      // Element is registered with the Role kind, as are the other references between objects in
      // these metas.
      Element = RegisterAttributeMeta("Element", MemberTypes.Role);
    }

    /// <summary>
    /// Элемент соответствия.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Element { get; }
  }
}

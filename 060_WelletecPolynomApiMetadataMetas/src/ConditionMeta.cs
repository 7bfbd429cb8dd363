/*
 * Describes the base condition type shared by the complex and compatibility condition metas: it
 * registers three interfaces and an Enabled attribute, which every subclass gets before adding its
 * own members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие выбора соответствия.
  /// </summary>
  public class ConditionMeta : ApiObjectMeta
  {
    public ConditionMeta(
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
      : base(objectType)
    {
      this.RegisterInterface(intfDeleteableApiObjectMeta);
      this.RegisterInterface(intfPropertyOwnerScopeMeta);
      this.RegisterInterface(intfAbleToHaveIdMeta);
      // Plain Attribute kind, unlike the derived IsEnabled on comparing conditions.
      Enabled = RegisterAttributeMeta("Enabled", MemberTypes.Attribute);
    }

    /// <summary>
    /// Условие включено.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Enabled { get; }
  }
}

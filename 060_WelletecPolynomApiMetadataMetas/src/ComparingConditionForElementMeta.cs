/*
 * Describes the element variant of a comparing condition; it adds nothing beyond what the base
 * constructor registers.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие сравнения для элементов соответствия.
  /// </summary>
  public class ComparingConditionForElementMeta : ComparingConditionMeta
  {
    public ComparingConditionForElementMeta(
        ObjectType objectType,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
      : base(objectType, intfAbleToHaveNameMeta)
    {
    }
  }
}

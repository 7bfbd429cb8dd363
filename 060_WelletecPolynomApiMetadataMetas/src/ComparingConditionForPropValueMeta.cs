/*
 * Describes the property-value variant of a comparing condition: the base constructor registers
 * the shared comparing-condition members first, then this type adds two value-owner interfaces and
 * a derived PropertyValue attribute.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
  /// <summary>
  /// Условие сравнения для значений характеристик.
  /// </summary>
  public class ComparingConditionForPropValueMeta : ComparingConditionMeta
  {
    public ComparingConditionForPropValueMeta(
        ObjectType objectType,
        IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta,
        IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
      : base(objectType, intfAbleToHaveNameMeta)
    {
      // The base call has already run, so these two interfaces are registered after the name
      // interface that ComparingConditionMeta registers.
      this.RegisterInterface(intfSinglePropertyValueOwnerMeta);
      this.RegisterInterface(intfPropertyValueOwnerMeta);
      PropertyValue = RegisterAttributeMeta("PropertyValue", MemberTypes.DerivedAttribute);
    }

    /// <summary>
    /// Значение характеристики.
    /// </summary>
    public Welletec.Polynom.Api.Metadata.Base.AttributeMeta PropertyValue { get; }
  }
}

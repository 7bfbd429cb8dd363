/*
 * Ties a comparing condition definition to a property value by references. Both references start
 * as new empty IdentifiableObject instances, with enabled and mandatory flags.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

public class ComparingConditionForPropValue
{
  public bool IsEnabled { get; set; }
  public bool IsMandatory { get; set; }
  public IdentifiableObject ComparingConditionDefinition { get; set; } = new IdentifiableObject();
  public IdentifiableObject PropertyValue { get; set; } = new IdentifiableObject();
}

/*
 * Leaf search condition given by references to a property definition, a target qualifier and a
 * value, with integer operation and option codes.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

public class SimpleCondition
{
  public IdentifiableObject PropertyDefinition { get; set; }
  public IdentifiableObject SearchConditionTargetQualifier { get; set; }
  public int Operation { get; set; }
  public int Options { get; set; }
  public IdentifiableObject Value { get; set; }
}

/*
 * Container node of the search condition tree. Its ComplexCondition holds further Condition
 * objects, so conditions nest recursively, and Enabled flags the node.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;
public class Condition
{
  public bool Enabled { get; set; }
  public SimpleCondition SimpleCondition { get; set; }
  public ComplexCondition ComplexCondition { get; set; }
  public CompatibilityConditionForPropValue CompatibilityConditionForPropValue { get; set; }
  public CompatibilityConditionForElement CompatibilityConditionForElement { get; set; }
}

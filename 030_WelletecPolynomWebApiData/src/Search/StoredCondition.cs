/*
 * Saved search: an owner scope, a value container created once with a getter only, and a root
 * complex condition initialized non-null.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using PropertyContainer;

public class StoredCondition
{
  public IdentifiableObject OwnerScope { get; set; }
  public AblePropertyValues Values { get; } = new();
  public ComplexCondition Condition { get; set; } = new();
}

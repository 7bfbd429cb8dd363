/*
 * For one element ID, lists which comparing condition definitions are enabled on a link definition
 * end.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

using System.Collections.Generic;

public class CompatibilityConditionForElement
{
  public IdentifiableObject LinkDefinitionEnd { get; set; }
  public int ElementId { get; set; }
  public List<IdentifiableObject> EnabledComparingConditionDefinitions { get; set; }
}

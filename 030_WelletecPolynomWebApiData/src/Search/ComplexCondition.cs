/*
 * Combines a list of Condition objects, joined according to the IntersectionType flag.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using System.Collections.Generic;

public class ComplexCondition
{
  public List<Condition> Conditions { get; set; }
  public bool IntersectionType { get; set; }
}

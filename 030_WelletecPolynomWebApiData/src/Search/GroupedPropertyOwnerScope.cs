/*
 * Recursive scope grouping: owner scopes plus nested groups combined by IntersectionType, with
 * both lists starting empty.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

using System.Collections.Generic;

public class GroupedPropertyOwnerScope
{
  public List<IdentifiableObject> OwnerScopes { get; set; } = [];
  public List<GroupedPropertyOwnerScope> GroupedOwnerScopes { get; set; } = [];
  public bool IntersectionType { get; set; }
}

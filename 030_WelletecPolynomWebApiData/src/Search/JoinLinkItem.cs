/*
 * Links found through one link definition end, as duplicate items, with original and checked
 * flags.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using System.Collections.Generic;

public class JoinLinkItem
{
  public IdentifiableObject LinkDefinitionEnd { get; set; }
  public List<DuplicateObjectItem> LinkedElements { get; set; }
  public bool IsOriginal { get; set; }
  public bool IsChecked { get; set; }
}

/*
 * Describes one comparison operation: an integer code, a display name, a null-value flag and its
 * allowed options.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using System.Collections.Generic;

public class CompareOperationMetadata
{
  public int Operation { get; set; }
  public bool IsNullValue { get; set; }
  public string DisplayName { get; set; }
  public List<CompareOptionMetadata> CompareOptionsMetadata { get; set; }
}

/*
 * Search metadata for a property: its data type, whether it can be compared, its display name and
 * its available compare operations.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Definition;

using System.Collections.Generic;

public class PropertyDefinitionMetadata
{
  public PropertyDataType PropertyType { get; set; }
  public bool IsComparable { get; set; }
  public List<CompareOperationMetadata> CompareOperationsMetadata { get; set; }
  public string DisplayName { get; set; }
}

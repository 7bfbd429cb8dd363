/*
 * Extends Condition, so it also carries Enabled and the nested condition slots. It adds concept
 * and property names, a full property definition, comparison metadata and a target qualifier.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using Definition;

public class SearchCondition : Condition
{
  public string ConceptName { get; set; }
  public string PropertyName { get; set; }
  public bool IsConceptedProperty { get; set; }
  public PropertyDefinitionWithItems PropertyDefinition { get; set; }
  public PropertyDefinitionMetadata DefinitionMetaData { get; set; }
  public IdentifiableObject SearchConditionTargetQualifier { get; set; }
}

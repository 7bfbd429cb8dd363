/*
 * Named search condition wrapping a property definition with items, which is created eagerly so it
 * is never null initially.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using Definition;

public class ComparingCondition : NamedObject
{
  public bool IsEnabled { get; set; }
  public bool IsMandatory { get; set; }
  public PropertyDefinitionWithItems PropertyDefinition { get; set; } = new();
}

/*
 * Property value item that adds a checked flag for join selection.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using ValueData;

public class JoinPropertyItem : PropertyValueItem
{
  public bool IsChecked { get; set; }
}

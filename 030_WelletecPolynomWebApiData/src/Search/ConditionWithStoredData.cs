namespace Welletec.Polynom.Web.Api.Data.Search;

using ValueData;

/// <summary>
/// Pairs a search condition with a saved property value and the chosen operation and option codes.
/// </summary>
public class ConditionWithStoredData
{
  public SearchCondition SearchCondition { get; set; }
  public PropertyValueData StoredValue { get; set; }
  public int SelectedOperation { get; set; }
  public int SelectedOptions { get; set; }
}

/*
 * Classifiable search result marked as original or checked among duplicates.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Classification;

public class SearchDuplicateItem : ClassifiableObject
{
	public bool IsOriginal { get; set; }
  public bool IsChecked { get; set; }
}

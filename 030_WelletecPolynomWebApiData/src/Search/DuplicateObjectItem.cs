/*
 * Identifiable object flagged as the original or as checked in a duplicate list.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

public class DuplicateObjectItem : IdentifiableObject
{
  public bool IsOriginal { get; set; }
  public bool IsChecked { get; set; }
}

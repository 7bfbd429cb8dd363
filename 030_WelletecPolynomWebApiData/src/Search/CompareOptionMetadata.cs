/*
 * One compare option: its integer code and the text shown for it.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

public class CompareOptionMetadata
{
  public int Option { get; set; }
  public string DisplayName { get; set; }
}

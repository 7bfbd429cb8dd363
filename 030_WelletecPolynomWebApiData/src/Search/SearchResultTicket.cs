/*
 * Ticket found by search, with icon code and color for IHaveIcon plus its number.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;
using Interfaces.Base;

public class SearchResultTicket : NamedObject, IHaveIcon
{
  public int IconCode { get; set; }
  public int IconColor { get; set; }
  public string Number { get; set; }
}

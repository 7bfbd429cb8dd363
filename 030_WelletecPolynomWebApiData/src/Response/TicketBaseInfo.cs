/*
 * Ticket summary: a named object with a string Number and an integer IconCode.
 */
namespace Welletec.Polynom.Web.Api.Data.Response;

using Base;

public class TicketBaseInfo : NamedObject
{
  public string Number { get; set; }

  public int IconCode { get; set; }
}

/*
 * Pairs a file name with a temporary file name; both start empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets;

public class TicketFileNameInfo : ITicketFileNameInfo
{
    public string FileName { get; set; } = string.Empty;
    public string TemporaryFileName { get; set; } = string.Empty;
}

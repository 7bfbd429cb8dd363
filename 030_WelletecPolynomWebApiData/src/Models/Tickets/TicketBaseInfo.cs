/*
 * Carries a ticket summary: an Id, a number, an icon code and an optional icon color.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets;

public class TicketBaseInfo : NamedObject, ITicketBaseInfo
{
    public string Id { get; set; }
    public string Number { get; set; }
    public int IconCode { get; set; }
    /// <summary>
    /// IconColor is nullable, so a missing color is kept apart from a color of 0.
    /// </summary>
    public int? IconColor { get; set; }

    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}

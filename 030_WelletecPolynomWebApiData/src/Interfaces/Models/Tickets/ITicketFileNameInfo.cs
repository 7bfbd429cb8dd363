/*
 * Pairs a file's name with the name of its temporary file within tickets.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// It has no base interface, so serializing it writes only these two names.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TicketFileNameInfo))]
public interface ITicketFileNameInfo
{
    /// <summary>
    /// Имя файла
    /// </summary>
    string FileName { get; set; }

    /// <summary>
    /// Имя временного файла
    /// </summary>
    string TemporaryFileName { get; set; }
}

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

/// <summary>
/// Интерфейс, описывающий заявку на формирование выборки объектов, предназначен для передачи от сервера клиенту и обратно
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.SearchResultTicket))]
public interface ISearchResultTicket : INamedObject, IHaveIcon
{
    /// <summary>
    /// Номер заявки
    /// </summary>
    string? Number { get; set; }
}
